/*
 * Drives a frog Animator through jump, jump-over, face and continue-jump triggers.
 * JumpAnimationRunning is true from the start of a jump until half a second after the jump-over
 * trigger.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class s_frogAnimation : MonoBehaviour {

    public Animator FrogAnim;

    [HideInInspector]
    public List<s_frogAnimation> FrogObjects = new List<s_frogAnimation>();

    public bool JumpAnimationRunning;

    void Awake()
    {
        FrogAnim = GetComponent<Animator>();
    }

    public void StartJumpAnimation()
    {
        JumpAnimationRunning = true;
        FrogAnim.SetTrigger("Frog_Jump1");
    }

    /// <summary>
    /// Run this through StartCoroutine; it waits delay seconds before setting the jump-over
    /// trigger.
    /// </summary>
    public IEnumerator StartJumpOverAnimation(float delay = 0f)
    {
        yield return new WaitForSeconds(delay);

        FrogAnim.SetTrigger("Frog_JumpOver");

        yield return new WaitForSeconds(0.5f);
        JumpAnimationRunning = false;
    }

    public void StartFaceAnimation()
    {
        FrogAnim.SetTrigger("FaceAnimation");
    }

    public void StartJumpContinueAnimation()
    {
        FrogAnim.SetTrigger("Frog_continueJump");
    }
}
