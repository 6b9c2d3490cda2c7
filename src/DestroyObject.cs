/*
 * Each time the object is enabled, restarts a coroutine that either returns it to the particle
 * pool under the pool root or destroys it, depending on DoDespawn.
 */
using UnityEngine;
using System.Collections;

public class DestroyObject : MonoBehaviour
{
	public float Delay = 0.01f;
	public bool DoDespawn = true;
	void OnEnable ()
	{
		StopCoroutine ("DespawnObject");
		StartCoroutine ("DespawnObject");
	}
	
	IEnumerator DespawnObject ()
	{		
		// Yielding a plain float resumes on the next frame; the Delay value is passed on to
		// Despawn.
		yield return Delay;
		if (DoDespawn) {
				ParticleSpawner.ParticlePool.Despawn (this.transform, Delay);
				this.transform.parent = ParticleSpawner.PartiplePoolRoot;
		} else {
				Destroy (gameObject);
		}
	}
	
}
