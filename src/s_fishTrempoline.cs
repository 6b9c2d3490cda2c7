/*
 * This coroutine must be started by the caller. It sets the restart trigger on the block's
 * Fish_Trempoline(Clone) child Animator, then sets the jump trigger 0.1 s later, and does nothing
 * if that child is missing.
 */
using UnityEngine;
using System.Collections;

public class s_fishTrempoline : MonoBehaviour {

    public BlockManager b;

    public IEnumerator callTrempolineAnimation()
    {
        if (b != null && b._Block.transform != null && b._Block.transform.Find("Fish_Trempoline(Clone)") != null)
        {
            b._Block.transform.Find("Fish_Trempoline(Clone)").GetComponent<Animator>().SetTrigger("TrempolineRestart");
            yield return new WaitForSeconds(0.1f);
            b._Block.transform.Find("Fish_Trempoline(Clone)").GetComponent<Animator>().SetTrigger("TrempolineJump");

        }
    }
}
