/*
 * Plays the attached AudioSource every time the object is enabled, if sound effects are on.
 */
using UnityEngine;

public class playBugIdleSound : MonoBehaviour
{
    void OnEnable()
    {
        if(LannoLin.Controllers.AudioManager.isSoundEnabled){
            GetComponent<AudioSource>().Play();
        }
    }

}
