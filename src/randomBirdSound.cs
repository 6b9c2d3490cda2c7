/*
 * Plays one of four bird clips, chosen at random, at random intervals from Start onward. Each clip
 * plays only if sound effects are enabled at that moment.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class randomBirdSound : MonoBehaviour
{


    public AudioClip Bird1;
    public AudioClip Bird2;
    public AudioClip Bird3;
    public AudioClip Bird4;


    /// <summary>
    /// A nonzero Delay waits that many seconds before the one-shot; zero plays it at once.
    /// </summary>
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

    void Start()
    {
        StartCoroutine(playRandomSound());
    }

    IEnumerator playRandomSound()
    {

        // Integer Range excludes its maximum, so the wait is a whole 5 to 9 seconds.
        yield return new WaitForSeconds(Random.Range(5, 10));
        // This gives 1 to 4 in the same way, so exactly one branch below runs.
        int id = Random.Range(1, 5);
        if (id == 1)
        {
            StartCoroutine(PlayClip(Bird1));
        }
        else if (id == 2)
        {
            StartCoroutine(PlayClip(Bird2));
        }
        else if (id == 3)
        {
            StartCoroutine(PlayClip(Bird3));
        }
        else if (id == 4)
        {
            StartCoroutine(PlayClip(Bird4));
        }
        // Starting a fresh coroutine for the next round keeps the loop going.
        StartCoroutine(playRandomSound());
    }
}
