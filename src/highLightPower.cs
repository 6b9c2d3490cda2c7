/*
 * Every five seconds, picks one random usable child button and pulses its scale three times. A
 * button is usable when its "count" child is active. "btn9" also needs
 * GamePlay.instance.checkForGiftOnBoard() to return true. When no button qualifies, the round only
 * waits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class highLightPower : MonoBehaviour {
	GamePlay ccms;

	// Use this for initialization

	void Start () {
		StartCoroutine("highLight");

	}

	IEnumerator highLight () {
		List<GameObject> canHighLight = new List<GameObject> ();
		foreach (Transform btn in transform) {
			if(btn.Find("count").gameObject.activeSelf) {
				if (btn.name.Equals ("btn9")) {
					if(GamePlay.instance.checkForGiftOnBoard()) {
						canHighLight.Add (btn.gameObject);
					}
				} else {
					canHighLight.Add (btn.gameObject);
				}
			}

		}
		//Shuffle
		if (canHighLight.Count> 0) {
			ShuffleGenericList<GameObject> (canHighLight);
			// Six tweens of 0.5 s each, every one delayed 0.5 s more than the last, take the
			// button to 1.1 and back three times over 3 s.
			iTween.ScaleTo (canHighLight [0], iTween.Hash ("x", 1.1f, "y", 1.1f, "time", 0.5f, "easeType", iTween.EaseType.linear));
			iTween.ScaleTo (canHighLight [0], iTween.Hash ("x", 1f, "y", 1f, "delay", 0.5f, "time", 0.5f, "easeType", iTween.EaseType.linear));
			iTween.ScaleTo (canHighLight [0], iTween.Hash ("x", 1.1f, "y", 1.1f, "delay", 1f, "time", 0.5f, "easeType", iTween.EaseType.linear));
			iTween.ScaleTo (canHighLight [0], iTween.Hash ("x", 1f, "y", 1f, "delay", 1.5f, "time", 0.5f, "easeType", iTween.EaseType.linear));
			iTween.ScaleTo (canHighLight [0], iTween.Hash ("x", 1.1f, "y", 1.1f, "delay", 2f, "time", 0.5f, "easeType", iTween.EaseType.linear));
			iTween.ScaleTo (canHighLight [0], iTween.Hash ("x", 1f, "y", 1f, "delay", 2.5f, "time", 0.5f, "easeType", iTween.EaseType.linear));
		}
		// The next round starts 5 s after the pulses began, leaving 2 s of rest after each 3 s
		// pulse.
		yield return new WaitForSeconds(5f);
		StartCoroutine("highLight");
	}

	/// <summary>
	/// Walks n from the end down to 0 and swaps position n with a random index from n to the last.
	/// For three items, n=2 keeps its item, n=1 takes index 1 or 2, and n=0 takes 0 to 2.
	/// </summary>
	private void ShuffleGenericList<T>(List<T> list)  {
		System.Random rng = new System.Random();        
		int n = list.Count;
		while (n >= 1) {
			
			n--;
			int k = rng.Next(n, list.Count);
			T value = list[k];
			list[k] = list[n];
			list[n] = value;
		}

	}
	void OnDisable () {
		StopCoroutine("highLight");
		Destroy(gameObject.GetComponent<highLightButterfly>());
	}

}
