/*
 * Restarts the sprite animator's default clip each time the object is enabled.
 */
using UnityEngine;

public class Santa3StarAnim : MonoBehaviour {

	tk2dSpriteAnimator anim;

	public AudioClip a_whistle;
	// Use this for initialization
	void OnEnable () {
		anim = GetComponent<tk2dSpriteAnimator>();
		anim.Play();
	}
	
}
