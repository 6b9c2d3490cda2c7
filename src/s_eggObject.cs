/*
 * Each public method plays its own clip once through the attached AudioSource. It does so only
 * while AudioManager.isSoundEnabled is true.
 */
using UnityEngine;

public class s_eggObject : MonoBehaviour 
{
	public AudioClip EggShaking;
	public AudioClip Appear;

		public void PlayShakingSound()
		{
				if (LannoLin.Controllers.AudioManager.isSoundEnabled) 
				{
						GetComponent<AudioSource> ().PlayOneShot (EggShaking);
				}
		}

		public void PlayAppearSound()
		{
				if (LannoLin.Controllers.AudioManager.isSoundEnabled) 
				{
						GetComponent<AudioSource> ().PlayOneShot (Appear);
				}
		}
}
