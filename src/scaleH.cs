/*
 * Squeezes the object to 0.9 horizontal scale, then swings x between 1.1 and 0.9 every half second
 * while y stays at 1. Disabling stops the tweens and removes the component, so the effect does not
 * resume on re-enable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class scaleH : MonoBehaviour {

	IEnumerator Start () {
		iTween.ScaleTo(gameObject, iTween.Hash("x", 0.9f, "y", 1f, "time",0.1f , "easeType", iTween.EaseType.linear));
		// Waits just past the 0.1 s squeeze so the loop starts from 0.9.
		yield return new WaitForSeconds(0.11f);
		StartCoroutine(scaleAnim());


	}

	IEnumerator scaleAnim () {
		iTween.ScaleTo(gameObject, iTween.Hash("x", 1.1f, "y", 1f, "time",0.5f , "easeType", iTween.EaseType.linear));
		yield return new WaitForSeconds(0.5f);
        iTween.ScaleTo(gameObject, iTween.Hash("x", 0.9f, "y", 1f, "time",0.5f , "easeType", iTween.EaseType.linear));
		yield return new WaitForSeconds(0.5f);
		StartCoroutine(scaleAnim());
		
	}

	void OnDisable () {
		iTween.Stop(gameObject);
		Destroy(gameObject.GetComponent<scaleH>());
	}

}
