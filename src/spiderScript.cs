/*
 * Runs a Spine spider's animation cycle. It has an endless idle with an occasional eye movement, a
 * hit that leaves it dizzy, and laugh and jump sequences that switch to injured variants once it
 * has been hit. Public methods start a sequence on track 0. A completion listener added in Start
 * chains the follow-up animation and plays clips from spiderSounds through the gameplay UI's
 * AudioSource. resetSpiderHealth clears the injured flag and returns the spider to idle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class spiderScript : MonoBehaviour {

	Spine.Unity.SkeletonAnimation skeletonAnimation;
	/// <summary>
	/// Set by spiderHitAnim and cleared only by resetSpiderHealth. It selects the injured variants
	/// in spiderJumpAnimations.
	/// </summary>
	bool spiderInjured = false;
	/// <summary>
	/// The idle loop count at which the eye animation plays. Integer Range gives 1 to 9 at Start
	/// and 4 to 13 on each later pick.
	/// </summary>
	int loopsForEye = 1;
	// Use this for initialization
	void Start () {
		loopsForEye = UnityEngine.Random.Range(1,10);
		// The methods below use skeletonAnimation and the listener, so they must not run before
		// Start.
		skeletonAnimation = GetComponent<Spine.Unity.SkeletonAnimation>();
		skeletonAnimation.state.SetAnimation(0,"Idol Spider", true);
		skeletonAnimation.state.Complete += spiderAnimationsCompleteCallbacks;
		gameObject.GetComponent<Renderer>().enabled = true;
	}

	void OnDestroy () 
	{
		skeletonAnimation.state.Complete -= spiderAnimationsCompleteCallbacks;

	}

	/// <summary>
	/// A nonzero Delay waits that many seconds before the one-shot; zero plays it at once.
	/// </summary>
	public IEnumerator PlayClip (AudioClip CurrentClip, float Delay = 0) 
	{
		if(LannoLin.Controllers.AudioManager.isSoundEnabled){
			if (Delay != 0)
			{
				yield return new WaitForSeconds(Delay);
				GamePlayUI.instance.GetComponent<AudioSource>().PlayOneShot(CurrentClip);
			}
			else
			{
				GamePlayUI.instance.GetComponent<AudioSource>().PlayOneShot(CurrentClip);
			}
		}
	}

	/// <summary>
	/// On completion, the listener turns this into the looping Dizziness_Loop.
	/// </summary>
	public void spiderHitAnim () {
		skeletonAnimation.state.ClearTracks();
		skeletonAnimation.state.SetAnimation(0, "Spider Hit",false);
		StartCoroutine(PlayClip(spiderSounds.instance.spiderHit));
		spiderInjured = true;
	}
	/// <summary>
	/// Restarts the looping idle, which the listener watches to time the next eye movement.
	/// </summary>
	public void resetSpiderHealth () {
		spiderInjured = false;
		skeletonAnimation.state.ClearTracks();
		skeletonAnimation.state.SetAnimation(0, "Idol Spider", true );
	}

	/// <summary>
	/// Id 1 plays a laugh, and the listener then moves into the matching jump up. Id 2 jumps back
	/// and ends in idle, or in dizziness if injured. Id 3 jumps up directly. Any other id only
	/// clears the tracks. Both laughs use the same clip.
	/// </summary>
	public void spiderJumpAnimations (int id) {
		skeletonAnimation.state.ClearTracks();
		if(id == 1) {
			if(spiderInjured){
				skeletonAnimation.state.SetAnimation(0, "Spider laugh Injured", false );
				StartCoroutine(PlayClip(spiderSounds.instance.spiderLaugh1));
			} else {
				skeletonAnimation.state.SetAnimation(0, "Spider laugh", false );
				StartCoroutine(PlayClip(spiderSounds.instance.spiderLaugh1));
			}
		} else if(id == 2) {
			if(spiderInjured) {
				skeletonAnimation.state.ClearTracks();
				skeletonAnimation.state.SetAnimation(0, "jump_Reverse_injured", false );
			} else {
				skeletonAnimation.state.ClearTracks();
				skeletonAnimation.state.SetAnimation(0, "jump_Reverse", false );
			}
		}
		else if(id == 3) {
			if(spiderInjured) {
					skeletonAnimation.state.ClearTracks();
				skeletonAnimation.state.SetAnimation(0, "jump_up_injured", false );
			} else {
				skeletonAnimation.state.ClearTracks();
				skeletonAnimation.state.SetAnimation(0, "jump_up", false );
			}
		}

	}
	/// <summary>
	/// Picks the next step by comparing state.ToString() with the animation names set in this
	/// class. For example, if loopsForEye is 3, the third completed idle loop switches to the eye
	/// movement, whose completion restores the looping idle.
	/// </summary>
	void spiderAnimationsCompleteCallbacks (Spine.AnimationState state, int trackIndex, int loopCount) {
		if(state.ToString().Equals("Idol Spider")) {
			if(loopCount == loopsForEye) {
				// A new target is drawn each time, so eye movements come at uneven intervals.
				loopsForEye = UnityEngine.Random.Range(4,14);
				skeletonAnimation.state.ClearTracks();
				skeletonAnimation.state.SetAnimation(0, "Eyes Movemant Spider", false );
			}
		} else if(state.ToString().Equals("Eyes Movemant Spider")) {
			skeletonAnimation.state.ClearTracks();
			skeletonAnimation.state.SetAnimation(0, "Idol Spider", true );
		} else if(state.ToString().Equals("Spider Hit")) {
			skeletonAnimation.state.ClearTracks();
			skeletonAnimation.state.SetAnimation(0, "Dizziness_Loop", true );
		} else if(state.ToString().Equals("Spider laugh")) {
			skeletonAnimation.state.ClearTracks();
			skeletonAnimation.state.SetAnimation(0, "jump_up", false );
		} else if(state.ToString().Equals("Spider laugh Injured")) {
			skeletonAnimation.state.ClearTracks();
			skeletonAnimation.state.SetAnimation(0, "jump_up_injured", false );
			
		} else if(state.ToString().Equals("jump_Reverse")) {
			skeletonAnimation.state.ClearTracks();
			skeletonAnimation.state.SetAnimation(0, "Idol Spider", true );

		} else if(state.ToString().Equals("jump_Reverse_injured")) {
			skeletonAnimation.state.ClearTracks();
			skeletonAnimation.state.SetAnimation(0, "Dizziness_Loop", true );

		} else if(state.ToString().Equals("jump_up") || state.ToString().Equals("jump_up_injured")) {
			// Jumps up end here with the move sound, and no further animation is queued.
			StartCoroutine(PlayClip(spiderSounds.instance.onePlaceToAnother));
		}
	}

}
