/*
 * Fires the Animator's disco ball trigger at random intervals, repeating forever through a
 * coroutine that restarts itself.
 */
using UnityEngine;
using System.Collections;

public class s_discoball : MonoBehaviour {


	// Use this for initialization
	void Start () {
		StartCoroutine ("StartAnimation");
	}

	IEnumerator StartAnimation()
	{
		// The integer Range excludes its maximum, so each wait is 4 to 9 seconds.
		yield return new WaitForSeconds(UnityEngine.Random.Range (4, 10));
		GetComponent<Animator> ().SetTrigger ("StartDiscoBallAnimation");
		StopCoroutine ("StartAnimation");
		StartCoroutine ("StartAnimation");

	}
}
