/*
 * Offers two public methods, each playing one assigned clip as a one-shot on the attached
 * AudioSource. Nothing plays when sound effects are disabled or that clip is unassigned.
 */
using UnityEngine;

public class playAudios : MonoBehaviour
{
    public AudioClip audioClip;
    public AudioClip audioClip2;

    public void playClip()
    {
        if(LannoLin.Controllers.AudioManager.isSoundEnabled){
            if (audioClip != null)
            {
                GetComponent<AudioSource>().PlayOneShot(audioClip);
            }
        }
        
    }

    public void playClip2()
    {
        if(LannoLin.Controllers.AudioManager.isSoundEnabled){
            if (audioClip2 != null)
            {
                GetComponent<AudioSource>().PlayOneShot(audioClip2);
            }
        }
        
    }

}
