/*
 * Drives a fish's Animator and its sounds. The Animator is switched on half a second after start.
 * StartFishAnimation fires FishAnim1 after a random 4 to 8 second wait, waits out the clip, fires
 * StopFishAnim and repeats. StopCurrentAnimation cancels a pending StartAnimation invoke and that
 * loop. All sounds share one AudioSource and play only while sound is enabled.
 */
using UnityEngine;
using System.Collections;
using LannoLin.Controllers;
using System.Collections.Generic;

public class FishAnimation : MonoBehaviour
{  
	public Animator FishAnim;

	public AudioClip[] Fish_Love;
	public AudioClip Fish_hook;
	public AudioClip Fish_Move;
	
	void Awake()
	{
		FishAnim = GetComponent<Animator>();
	}
	IEnumerator Start()
	{
		yield return new WaitForSeconds(0.5f);
		GetComponent<Animator>().enabled = true; 
	}
	void StartAnimation()
	{
		StartCoroutine("StartFishAnimation");
	}
	IEnumerator StartFishAnimation()
	{
		yield return new WaitForSeconds(Random.Range(4,9));
		FishAnim.SetTrigger("FishAnim1");
		yield return new WaitForSeconds(0.1f);
		// Waits 0.1 seconds, then the length of the clip playing on layer 0.
		yield return new WaitForSeconds(FishAnim.GetCurrentAnimatorClipInfo(0)[0].clip.length);
		StopCoroutine("StartFishAnimation");
		FishAnim.SetTrigger("StopFishAnim");
		StartCoroutine("StartFishAnimation");
	}
	
	public void StopCurrentAnimation()
	{
		if(IsInvoking("StartAnimation"))
		{
			CancelInvoke("StartAnimation");
		}
		StopCoroutine("StartFishAnimation");
		FishAnim.SetTrigger("StopFishAnim");
		FishAnim.ResetTrigger("FishAnim1");
	}
	
	public void CallFishLoveSound(int Id)
	{
		if (gameObject.activeInHierarchy)
		{
			StartCoroutine("PlayFishLoveSound", Id);
		}
	}
	
	public IEnumerator PlayFishLoveSound(int id)
	{	
		// Out-of-range ids are clamped: with three clips, -2 plays index 0 and 7 plays index 2.
		if( id < 0)
			id = 0;
		if( id > Fish_Love.Length - 1)
			id = Fish_Love.Length - 1;
		
		yield return new WaitForSeconds(0.5f);
		{
			if (AudioManager.isSoundEnabled)
			{
				GetComponent<AudioSource>().clip = Fish_Love[id];
				GetComponent<AudioSource>().Play();
			}
		}
	}
	
	public void PlayFishHookSound()
	{
		if (AudioManager.isSoundEnabled)
		{
			// Stops whatever the shared source is playing before the hook sound.
			if(GetComponent<AudioSource>().isPlaying)
			{
				GetComponent<AudioSource>().Stop();
			}
			GetComponent<AudioSource>().PlayOneShot(Fish_hook);
		}	
	}
	
	public void StartVerticleMoveAnimation()
	{
		if (AudioManager.isSoundEnabled)
		{
			if(GetComponent<AudioSource>().isPlaying)
			{
				GetComponent<AudioSource>().Stop();
			}
			GetComponent<AudioSource>().PlayOneShot(Fish_Move);
		}	
		FishAnim.SetTrigger("FishMoveAnim");
	}

}
