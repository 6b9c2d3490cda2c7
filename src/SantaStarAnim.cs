using UnityEngine;

/// <summary>
/// The Santa figure on the gameplay top panel. Idle loops its default animation.
/// </summary>
public class SantaStarAnim : MonoBehaviour {

	Animator anim;

	public void SantaIdleAnimation () {
		if (anim == null)
			anim = GetComponent<Animator>();
		// The idle state is the Animator's default one; with no Animator the sprite stays still.
		if (anim != null)
			anim.SetTrigger("idle");
	}
}
