/*
 * Plays the attached AudioSource once at Start, but only if sound effects are enabled in the audio
 * manager.
 */
using UnityEngine;

public class sceassorScript : MonoBehaviour
{



    // Use this for initialization
    void Start()
    {
        if(LannoLin.Controllers.AudioManager.isSoundEnabled){
            GetComponent<AudioSource>().Play();
        }
    }
}
