/*
 * Animator state behaviour that ends the star sequence at the earned star count. Entering a state
 * tagged star1, star2 or star3 that matches the count sets StarValue to 0. Each state exit plays
 * the object's clip when sound is on and resets the matching star's rotation. The Animator is
 * disabled once StarValue is 0.
 */
using LannoLin.Controllers;
using UnityEngine;

public class LevelCompleteStarAnimation : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        var starValue = 0;
        // Under a special theme, the star count comes from the tournament popup's levData instead
        // of LevelComplete's.
        if (UserProfile.instance.GetCurrentRunningSpecialTheme() != string.Empty)
        {
            starValue = LevelTournament10_LevelComplete.levData.LevelStar;
        }
        else
        {
            starValue = LevelComplete.levData.LevelStar;
        }

        if (stateInfo.IsTag("star1") && starValue == 1)
        {
            animator.SetInteger("StarValue", 0);
        }
        if (stateInfo.IsTag("star2") && starValue == 2)
        {
            animator.SetInteger("StarValue", 0);
        }
        if (stateInfo.IsTag("star3") && starValue == 3)
        {
            animator.SetInteger("StarValue", 0);
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (AudioManager.isSoundEnabled && animator.transform.audioSource() != null)
        {
            animator.transform.audioSource().PlayOneShot(animator.transform.audioSource().clip);
        }
        if (stateInfo.IsTag("star1"))
        {
            animator.transform.Find("star-1/star-active").eulerAngles = Vector3.zero;
        }
        if (stateInfo.IsTag("star2"))
        {
            animator.transform.Find("star-2/star-active").eulerAngles = Vector3.zero;
        }
        if (stateInfo.IsTag("star3"))
        {
            animator.transform.Find("star-3/star-active").eulerAngles = Vector3.zero;
        }
        // The Animator is disabled here to freeze the earned stars. LevelComplete.OnEnable enables
        // it again.
        if (animator.GetInteger("StarValue") == 0)
        {
            animator.enabled = false;
        }
    }
}
