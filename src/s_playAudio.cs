/*
 * When enabled and sound is on, plays a clip on the object's AudioSource in one of several modes:
 * one-shot, delayed single play, plain play, or repeated one-shots. Disabling stops the repeats.
 */
using UnityEngine;
using System.Collections;
using LannoLin.Controllers;

public class s_playAudio : MonoBehaviour {
    public AudioClip audioClip;
	public bool PlayAudio=true;
    public bool loopingEnabled = false;

    public bool PlayOneShot = false;
    public float PlayDelay=0;
    public float AudioDelay=0;
    public float startDelay = 0; 
    void OnEnable()
    {
        if (GetComponent<AudioSource>() != null && AudioManager.isSoundEnabled == true)
        {
            GetComponent<AudioSource>().loop = loopingEnabled;

            if (PlayOneShot == true)
            {
                GetComponent<AudioSource>().PlayOneShot(audioClip);
            }
            else
            {
                GetComponent<AudioSource>().loop = loopingEnabled;
                // A nonzero PlayDelay plays the clip once after that many seconds, even when
                // PlayAudio is false.
                if (PlayDelay != 0)
                {
                    GetComponent<AudioSource>().clip = audioClip;
                    GetComponent<AudioSource>().PlayDelayed(PlayDelay);
                }
                else if(PlayAudio==true)
                {
                    GetComponent<AudioSource>().clip = audioClip;
                    // When AudioDelay is above 0, the clip repeats as one-shots every AudioDelay
                    // seconds, so looping on the source is switched off.
                    if (AudioDelay > 0)
                    {
                        GetComponent<AudioSource>().loop = false;
                        StartCoroutine("OnStartDelay",startDelay);
                    }
                    else
                        GetComponent<AudioSource>().Play();
                }
            }
        }
    }
    IEnumerator OnStartDelay(float StartDelay)
    {
        yield return new WaitForSeconds(StartDelay);
        // The first repeat comes 0.1 s after the wait; for example, startDelay 2 and AudioDelay 3
        // give plays at 2.1, 5.1 and 8.1 s.
        InvokeRepeating("PlayAudioWithDelay", 0.1f, AudioDelay);
    }
    void OnDisable()
    {
        CancelInvoke("PlayAudioWithDelay");
    }

    void PlayAudioWithDelay()
    {
        GetComponent<AudioSource>().PlayOneShot(GetComponent<AudioSource>().clip);
    }

    public void PlayAudioTrempoline()
    {
        if (AudioManager.isSoundEnabled)
        {
        }
    }

    int i;
    public void PlayAudioFish()
    {
        if (AudioManager.isSoundEnabled)
        {
            // The counter is kept across calls, so the first call is skipped, the second plays,
            // and the pattern continues.
            i++;
            if(i%2==0)
              GetComponent<AudioSource>().PlayOneShot(audioClip);
        }
    }
}
