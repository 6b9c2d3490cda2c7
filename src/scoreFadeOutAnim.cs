/*
 * Animates a score popup. It rises 0.8 units over 0.65 s while a value running from 1 to 0 over
 * 0.85 s is sent to updateScoreOpecity. The object goes back to the particle pool 0.75 s after it
 * starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class scoreFadeOutAnim : MonoBehaviour {


	public void startAnimation (string score, int colorId = -1) {
		iTween.MoveBy(gameObject, iTween.Hash("y", 0.8f, "time",time , "easetype", "linear"));
		iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", (time + 0.2f), "easetype", "linear", "onupdate", "updateScoreOpecity", "onupdatetarget", gameObject));

		StartCoroutine(destroythis());
	}

	float fValue (float f) {
		return (float)f / 255.0f;
	}

	IEnumerator destroythis () {
		yield return new WaitForSeconds(time + 0.1f);	
		ParticleSpawner.ParticlePool.Despawn(transform);

	}
	void updateScoreOpecity (float alpha) {
	}
	/// <summary>
	/// Base duration; the value tween adds 0.2 s to it and the despawn delay adds 0.1 s.
	/// </summary>
	private float time = 0.65f;


	
}
