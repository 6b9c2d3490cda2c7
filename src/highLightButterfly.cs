/*
 * Starting at Start, spawns a pooled "highlights" particle as a child of this object every six
 * seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class highLightButterfly : MonoBehaviour {

	// Use this for initialization

	void Start () {
		StartCoroutine("highLight");

	}

	IEnumerator highLight () {
		Transform highlightParticle = ParticleSpawner.ParticlePool.Spawn ("highlights");
		highlightParticle.parent = transform;
		// Placed at the object's centre, 0.01 lower on local z.
		highlightParticle.localPosition = new Vector3(0f, 0f, -0.01f);
		yield return new WaitForSeconds(6f);
		StartCoroutine("highLight");
	}
	/// <summary>
	/// Stops the loop and removes this component, so a later re-enable does not restart it.
	/// </summary>
	void OnDisable () {
		StopCoroutine("highLight");
		Destroy(gameObject.GetComponent<highLightButterfly>());
	}

}
