/*
 * Moves its parent onto a block's position and blocks swiping on the grandparent GamePlay. When
 * triggered, it shows a balloon, starts the GamePlay power coroutines and destroys the parent
 * after 1 s. Swiping is allowed again 0.8 s after the trigger.
 */
using UnityEngine;

public class s_sciessorPower : MonoBehaviour {


	public BlockManager b;
	private Vector3 positionToMove;
    public float AspectDifference = 1;

	public void StartItweenAnimation()
	{
		if(b!=null)
		{
			GamePlay GP=transform.parent.parent.GetComponent<GamePlay>();
			GP.canBeSwiped=false;
			positionToMove=b._Block.transform.position;
			iTween.MoveTo(transform.parent.gameObject,iTween.Hash("x",positionToMove.x*AspectDifference+.56f,"y",positionToMove.y*AspectDifference,"time",.35f,"easeType",iTween.EaseType.linear));
		}
	}

	
	public void ActivateParticle()
	{
		transform.parent.Find("surprise balloon").gameObject.SetActive(true);
		GamePlay GP=transform.parent.parent.GetComponent<GamePlay>();
		StartCoroutine(GP.endTapToGeneratePowerAnim());
		StartCoroutine(GP.tearSurprisePower(b));
		Destroy(transform.parent.gameObject,1);
		GP.StartCoroutine("playOriginalBgSound");
		// This fires before the 1 s destroy, so the parent chain still exists when x looks up
		// GamePlay.
		Invoke("x",0.80f);
	}
	private void x()
	{
		GamePlay GP=transform.parent.parent.GetComponent<GamePlay>();
		GP.canBeSwiped=true;
	}

}
