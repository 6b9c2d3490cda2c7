/*
 * Drives a fish Animator with triggers that depend on health: 3, 2 and 1 select the Normal, Circle
 * and Red variants of the fill, empty and shoot triggers. hitEvent sets health from outside.
 * fishLand also spawns a pooled blast particle beside the fish.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class bubbleFishScript : MonoBehaviour {
	/// <summary>
	/// Starts at 3. A value outside 1 to 3 makes the action methods fire no trigger.
	/// </summary>
	int health =3;
	public Animator FishAnimator;
	bool isLastShoot = false;
	IEnumerator PlayClip(AudioClip CurrentClip, float Delay = 0)
	{
		if(LannoLin.Controllers.AudioManager.isSoundEnabled){
			if (Delay != 0)
			{
				yield return new WaitForSeconds(Delay);
				GetComponent<AudioSource>().PlayOneShot(CurrentClip);
		
			}
			else
			{
				GetComponent<AudioSource>().PlayOneShot(CurrentClip);
			}
		}



	}
	public void hitEvent (int hitCount) {
		
		// Health is taken as given, not decremented, and a count of 3 sets no idle trigger.
		health = hitCount;
		if(health==2)
			FishAnimator.SetTrigger("idleCircle");
			
		else if(health==1)
			FishAnimator.SetTrigger("idleRed");
		
	}
	public void makeReadyForFly(){
		
		if(health==1)
		FishAnimator.SetTrigger("fillAirRed");
		else if(health==2)
		FishAnimator.SetTrigger("fillAirCircle");
		else if(health==3)
		FishAnimator.SetTrigger("fillAirNormal");
	}
	public void fishLand() {
		Transform blast= ParticleSpawner.ParticlePool.Spawn ("6 layer fugga blast");
		// The blast sits 0.25 left of the fish, 0.2 above it and 0.01 lower on z.
		blast.position = new Vector3(transform.position.x - 0.25f, transform.position.y + 0.2f, transform.position.z - 0.01f);
		if(health==1)
		FishAnimator.SetTrigger("emptyAirRed");
		else if(health==2)
		FishAnimator.SetTrigger("emptyAirCircle");
		else if(health==3)
		FishAnimator.SetTrigger("emptyAirNormal");
	}
	public void generateSmallBubble(bool isLast = false) {
		// Stores the flag passed in; the trigger chosen does not depend on it.
		isLastShoot = isLast;
		if(health==1)
		FishAnimator.SetTrigger("shootRed");
		else if(health==2)
		FishAnimator.SetTrigger("shootCircle");
		else if(health==3)
		FishAnimator.SetTrigger("shootNormal");
	}
}
