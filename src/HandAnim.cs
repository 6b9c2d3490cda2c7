/*
 * Runs a repeating drag hint: the hand is shown pressed at block1 plus an offset, slid to block2
 * over one second, then shown lifted and moved by the release offset over half a second, and that
 * tween's completion message names handDragAnim, returning to the drag step. Each step checks hand
 * first, so a destroyed hand stops the sequence.
 */
using UnityEngine;
using System.Collections;

public class HandAnim : MonoBehaviour {

	private GameObject hand;
	private float xValue;
	private float yValue;
	private float releaseX;
	private float releaseY;

	Transform block1;
	Transform block2;

	public void StartHandAnim(Transform block1, Transform block2, GameObject hand, float xValue = 0, float yValue = 0, float releaseX = 0, float releaseY = 0)
	{
		this.hand = hand;
		this.xValue = xValue;
		this.yValue = yValue;
		this.releaseX = releaseX;
		this.releaseY = releaseY;

		this.block1 = block1;
		this.block2 = block2;

		StartCoroutine(handDragAnim());
	}

	void handReleaseAnim()
	{
		if(hand!=null)
		{
			hand.GetComponent<tk2dSprite>().SetSprite("Hand_-Up");
			iTween.MoveTo(hand, iTween.Hash("x", hand.transform.localPosition.x +releaseX, "y", hand.transform.localPosition.y +releaseY, "time", 0.5f, "easeType", iTween.EaseType.linear, "oncompletetarget", gameObject, "oncomplete", "handDragAnim","ignoretimescale",true));
		}
	}


	IEnumerator handDragAnim()
	{
		// Scaling the wait by Time.timeScale keeps the pause near 0.5 real seconds while the game
		// runs slowed; the tweens themselves ignore time scale.
		yield return new WaitForSeconds(0.5f*Time.timeScale);
		if(hand!=null)
		{
			hand.GetComponent<tk2dSprite>().SetSprite("Hand_ down");
			hand.transform.localPosition = new Vector3(block1.transform.localPosition.x +xValue, block1.transform.localPosition.y +yValue, -8f);
			iTween.MoveTo(hand, iTween.Hash("x", block2.transform.localPosition.x +xValue, "y", block2.transform.localPosition.y +yValue, "time", 1f, "easeType", iTween.EaseType.linear, "oncompletetarget", gameObject, "oncomplete", "handReleaseAnim","ignoretimescale",true));
		}

	}

}
