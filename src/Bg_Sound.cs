/*
 * Plays looping background music on the attached AudioSource, switching between a main-menu clip
 * and an episode clip only while music is enabled in the audio manager. Clip changes on a playing
 * source go through FadeSound, which lowers the volume, swaps the clip and raises the volume
 * again. StopSound cuts playback at once, whatever the music setting.
 */
using UnityEngine;
using System.Collections;

public class Bg_Sound : MonoBehaviour {
	public AudioClip mainMenuSound, EpisodeSound;
	/// <summary>
	/// Set by the first object to wake; later copies leave it unchanged.
	/// </summary>
	public static Bg_Sound instance;
    private AudioSource currentAudio;

	void Awake () {
		if (instance == null) {
			instance = this;
		} 
        currentAudio = GetComponent <AudioSource>();
        currentAudio.loop = true;
	}

	/// <summary>
	/// When nothing is playing yet, the clip starts directly at the current volume, with no fade.
	/// </summary>
	public void StartmainmenuSound () {
		if (LannoLin.Controllers.AudioManager.isMusicEnabled) {
            if(currentAudio.isPlaying)
                StartCoroutine(FadeSound(mainMenuSound));
            else
            {
                currentAudio.clip = mainMenuSound;
                currentAudio.Play();
            }
        }
	}

    /// <summary>
    /// Volume falls to 0 over 0.5 s, the clip is swapped after a matching 0.5 s wait, then volume
    /// rises to 1 over 0.5 s, so a switch takes about one second.
    /// </summary>
    IEnumerator FadeSound(AudioClip audioToPlay)
    {
        iTween.ValueTo(gameObject, iTween.Hash("from", currentAudio.volume, "to", 0f, "time", 0.5f, "onupdate", (System.Action<object>)(newVal =>
        {
            currentAudio.volume = (float)newVal;
        })));
        yield return new WaitForSeconds(0.5f);
        currentAudio.clip = audioToPlay;
        currentAudio.Play();
        iTween.ValueTo(gameObject, iTween.Hash("from", currentAudio.volume, "to", 1f, "time", 0.5f, "onupdate", (System.Action<object>)(newVal =>
        {
            currentAudio.volume = (float)newVal;
        })));
    }
    public void StartEpisodeSound () {
        if(LannoLin.Controllers.AudioManager.isMusicEnabled)
            StartCoroutine(FadeSound(EpisodeSound));
    }

    public void StopSound () {
        currentAudio.Stop();
    }
}
