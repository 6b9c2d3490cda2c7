/*
 * Holds the spider sound clips behind a static instance. The first object to wake sets the
 * instance, and later ones leave it unchanged. The spider scripts read their clips from it when
 * they play sounds.
 */
using UnityEngine;

public class spiderSounds : MonoBehaviour
{
#region Singleton Class : spiderSounds

	public static spiderSounds instance;

	void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
	}

	#endregion

	#region Audio Clips

	public AudioClip spiderDeath;
	public AudioClip spiderLaugh1;
	public AudioClip spiderHit;
	public AudioClip onePlaceToAnother;
	public AudioClip webRelease, webBreak;
	public AudioClip spiderEntryOnWeb;
	public AudioClip spiderBoardHit;
	public AudioClip spiderMerryChristmas;

	#endregion
}
