/*
 * Keeps one popup sound player in the static instance, destroying later copies; each method plays
 * its clip at once or after a delay.
 */
using UnityEngine;

public class PopUpAudio : MonoBehaviour {


	public AudioClip PopupSound;
	public AudioClip PopupButtonSound;

	public static PopUpAudio instance;

	void Awake()
	{
		if(instance == null)
		{
			instance = this;
		}
		else
		{
			Destroy(gameObject);
		}
	}

	public void PlayPopupSound(float delay = 0f)
	{
		if(delay > 0)
		{
			// Delayed play uses the source's own clip, so a later delayed call replaces it.
			GetComponent<AudioSource>().clip = PopupSound;
			GetComponent<AudioSource>().PlayDelayed(delay);
		}
		else
		{
			GetComponent<AudioSource>().PlayOneShot(PopupSound);
		}
	}

	public void PlayPopupButtonSound(float delay = 0f)
	{
		if(delay > 0)
		{
			GetComponent<AudioSource>().clip = PopupButtonSound;
			GetComponent<AudioSource>().PlayDelayed(delay);
		}
		else
		{
			GetComponent<AudioSource>().PlayOneShot(PopupButtonSound);
		}
	}
}
