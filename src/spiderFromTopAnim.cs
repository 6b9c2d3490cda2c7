/*
 * Controls a Spine spider that drops in on a rope. Reaching a block hides the rope and plays the
 * entry jump, and jump id 2 plays a reverse jump. A completion listener, added in Start and
 * removed in OnDestroy, follows the reverse jump with a laugh and its sound, played on the
 * gameplay UI's AudioSource.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class spiderFromTopAnim : MonoBehaviour
{
    Spine.Unity.SkeletonAnimation skeletonAnimation;

    void Start()
    {
        skeletonAnimation = GetComponent<Spine.Unity.SkeletonAnimation>();
        // The methods below use skeletonAnimation, so they must not run before Start.
        skeletonAnimation.state.Complete += spiderAnimationsCompleteCallbacks;


    }

    void OnDestroy()
    {
        skeletonAnimation.state.Complete -= spiderAnimationsCompleteCallbacks;

    }

    public void spiderReachedOnBlock()
    {
        transform.Find("rope").gameObject.SetActive(false);
        spiderJumpAnimations(3);
    }

    /// <summary>
    /// Only ids 2 and 3 set a new animation on track 0; any other id just clears the tracks.
    /// </summary>
    public void spiderJumpAnimations(int id)
    {


        skeletonAnimation.state.ClearTracks();
        if (id == 2)
        {
            skeletonAnimation.state.ClearTracks();
            skeletonAnimation.state.SetAnimation(0, "jump_Reverse", false);
        }
        else if (id == 3)
        {
            skeletonAnimation.state.ClearTracks();
            skeletonAnimation.state.SetAnimation(0, "Entry_Animation_Jump", false);
        }
    }
    /// <summary>
    /// Checks the completed state's text; only a finished "jump_Reverse" leads anywhere.
    /// </summary>
    void spiderAnimationsCompleteCallbacks(Spine.AnimationState state, int trackIndex, int loopCount)
    {
        if (state.ToString().Equals("jump_Reverse"))
        {
            skeletonAnimation.state.SetAnimation(0, "Spider laugh", false);
            StartCoroutine(PlayClip(spiderSounds.instance.spiderLaugh1));
        }
    }


    /// <summary>
    /// Sound goes through GamePlayUI's AudioSource, not this object's; a nonzero Delay waits first.
    /// </summary>
    public IEnumerator PlayClip(AudioClip CurrentClip, float Delay = 0)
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


}
