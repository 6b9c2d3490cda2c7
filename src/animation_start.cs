/*
 * Enables the Animator a set delay after each activation, and on deactivation stops the Animator
 * and makes the Image fully transparent.
 */
using UnityEngine;

public class animation_start : MonoBehaviour {

	public float DelayTime;

    void AnimatorStart()
    {
        GetComponent<Animator>().enabled = true;
    }

    void OnEnable()
    {
        CancelInvoke("AnimatorStart");

        Invoke("AnimatorStart", DelayTime);
    }

    void OnDisable()
    {
        GetComponent<Animator>().enabled = false; 
        GetComponent<UnityEngine.UI.Image>().color = new Color(1, 1, 1, 0); 
    }
}
