/*
 * Rebuilds an objective list each time the object is enabled. It clones a template row for every
 * active child of the gameplay UI's objective container and copies that child's icon sprite and
 * count text. Only one instance survives, because extra copies destroy themselves in Awake.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelObjective : MonoBehaviour {
	public static LevelObjective instance;
	public Transform ObjectiveTemplate;
	/// <summary>
	/// Rows made by the last rebuild, destroyed before the next one so they don't pile up.
	/// </summary>
	private List<Transform> clones = new List<Transform>();


	// Use this for initialization
	void Awake () {
		if (instance == null) {
			instance = this;
		} else {
			Destroy(gameObject);
		}
	}

	void OnEnable () {
		ShowLevelObjective ();
	}

	private void ShowLevelObjective () {
		int i = 1;
		foreach (Transform c in clones) {
			// The null check skips rows that were already destroyed elsewhere.
			if (c != null) Destroy (c.gameObject);
		}
		clones.Clear ();
		foreach (Transform objective in GamePlayUI.instance.ObjectiveContainer) {
			if (objective.gameObject.activeSelf) {
				Transform tr = Instantiate(ObjectiveTemplate);
				clones.Add (tr);
				tr.SetParent (ObjectiveTemplate.parent);
				tr.name = objective.name;
				// Reparenting keeps the world transform by default, so the scale is reset to one.
				tr.localScale = Vector3.one;
				tr.Find ("img-objective").GetComponent <UnityEngine.UI.Image> ().sprite =
				    objective.Find ("img-objective").GetComponent <UnityEngine.UI.Image> ().sprite; 
				tr.Find ("txt-Count").GetComponent <UnityEngine.UI.Text> ().text =
				    objective.Find ("txt-Count").GetComponent <UnityEngine.UI.Text> ().text; 
				tr.gameObject.SetActive (true);
				i = i + 1;
			}
		}
	}
}
