/*
 * Drives a fish's Animator: Start fires the entry trigger, and makeIdle spawns a blast effect from
 * the particle pool just left of and above the fish before switching to the idle trigger.
 */
using UnityEngine;
using System.Collections;
using LannoLin.Controllers;

public class BubbleFishFromOutSideAnim : MonoBehaviour
{
	public Animator FishAnimator;
	void Start ()
	{
		FishAnimator.SetTrigger ("flyForFromTop");
	}
	public void makeIdle ()
	{
	
		Transform ExplodHolder = ParticleSpawner.ParticlePool.Spawn ("6 layer fugga blast");
		ExplodHolder.position = new Vector3 (transform.position.x - 0.25f, transform.position.y + 0.2f, transform.position.z - 0.01f);
		FishAnimator.SetTrigger ("emptyAirNormal");
	}
	
	/// <summary>
	/// Must be started as a coroutine; it plays only while sound is enabled, waiting Delay seconds
	/// first when Delay is non-zero.
	/// </summary>
	IEnumerator PlayClip (AudioClip CurrentClip, float Delay = 0)
	{
			if (AudioManager.isSoundEnabled) {
					if (Delay != 0) {
							yield return new WaitForSeconds (Delay);
							GetComponent<AudioSource>().PlayOneShot (CurrentClip);
					} else {
							GetComponent<AudioSource>().PlayOneShot (CurrentClip);
					}
			}
	}
}
