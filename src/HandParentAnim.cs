/*
 * Animates a tutorial hand, the child named hand, under one shared instance; Awake keeps the first
 * instance and destroys later copies. Each public method is a coroutine that callers must start:
 * it swaps between the down and up sprites, moves the hand with iTween, waits in steps scaled by
 * GamePlay.TimeDecreaseFactor, and then starts itself again so the gesture repeats until
 * RemoveHandAnim destroys the object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class handParentAnim : MonoBehaviour 
{
		public Sprite handDownSprite;
		public Sprite handUpSprite;
		/// <summary>
		/// HandAnim repeats while this is below 6 and otherwise destroys the object.
		/// </summary>
		int count = 0;
		/// <summary>
		/// Looked up again by name at the start of every run of each animation.
		/// </summary>
		GameObject hand;

		public static handParentAnim instance;
		void Awake ()
		{
				if (instance == null) {
						instance = this;
				}else {
						Destroy (this.gameObject);
						return;
				}
		}

		/// <summary>
		/// One cycle: press with the ring shown, lift, slide 0.3 right and 0.3 down in local space,
		/// slide back, then hide the ring. With TimeDecreaseFactor at 1 the waits add up to 0.5 +
		/// 0.3 + 0.7 + 0.8 = 2.3 seconds. The bm argument is only passed on to the next cycle.
		/// </summary>
		public IEnumerator HandAnim (Transform bm)
		{
				hand = transform.Find ("hand").gameObject;
				hand.SetActive (true);
				hand.GetComponent<SpriteRenderer> ().sprite = handDownSprite;
				
				(hand.transform.Find ("ring")).gameObject.SetActive (true);
				
				yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 0.5f);

				hand.GetComponent<SpriteRenderer> ().sprite = handUpSprite;
				yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 0.3f);

				iTween.MoveTo (hand, iTween.Hash ("x", hand.transform.localPosition.x + 0.3f, "y", hand.transform.localPosition.y - 0.3f, "time", GamePlay.TimeDecreaseFactor * 0.2f, "easeType", iTween.EaseType.linear, "isLocal", true));

				yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 0.7f);
				
				// The 0.7 wait outlasts the 0.2 first move, so this reads the moved position and
				// returns the hand to where it started.
				iTween.MoveTo (hand, iTween.Hash ("x", hand.transform.localPosition.x - 0.3f, "y", hand.transform.localPosition.y + 0.3f, "time", GamePlay.TimeDecreaseFactor * 0.2f, "easeType", iTween.EaseType.linear, "isLocal", true));

				yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 0.8f);
				
				(hand.transform.Find ("ring")).gameObject.SetActive (false);
		
				if (this.gameObject != null && count < 6) {
						StartCoroutine (HandAnim (bm));
				} else {
						Destroy (this.gameObject);
				}
		}

		/// <summary>
		/// Places the hand beside the first block, presses, slides to BM's block, lifts, presses
		/// again, then hops across entries 1 onward, pulsing each candy before it restarts with the
		/// same arguments.
		/// </summary>
		public IEnumerator HandAnimWithList (List<BlockManager> blockViewlist,BlockManager BM)
		{
				hand = transform.Find ("hand").gameObject;
				hand.SetActive (true);
				// With an empty list, or a first entry without a candy, placement is skipped and
				// the gesture plays from the hand's current position.
				if (hand != null && blockViewlist.Count > 0 && blockViewlist[0]._Candy != null) {

						hand.gameObject.SetActive (true);
					hand.transform.position = new Vector3 (blockViewlist [0]._Block.transform.position.x + 0.3f, blockViewlist [0]._Block.transform.position.y - 0.3f, 0
						);
						hand.transform.localPosition = new Vector3 (hand.transform.localPosition.x, hand.transform.localPosition.y, 0);
			
				}
			float delayTime = 0.15f;
						yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * delayTime);
		if (hand != null) {
				hand.GetComponent<SpriteRenderer> ().sprite = handDownSprite;
				yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 0.3f);
			if (blockViewlist!=null && hand!=null) {
				// This move runs in world space because isLocal is not set, matching the blocks'
				// world positions.
				iTween.MoveTo (hand, iTween.Hash ("x", BM._Block.position.x + 0.3f, "y",
		                            BM._Block.position.y - 0.3f, "time", GamePlay.TimeDecreaseFactor * 0.3f, "easeType", iTween.EaseType.linear));
			}
				yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 0.3f);
				if (hand != null) {
						hand.GetComponent<SpriteRenderer> ().sprite = handUpSprite;
				}

				yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 0.5f);
				hand.GetComponent<SpriteRenderer> ().sprite = handDownSprite;
				yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * delayTime);

				for(int i = 1; i < blockViewlist.Count; i++) {
				if (blockViewlist[i]._Candy != null && hand != null) {
							// This overload follows each candy's position, while the
							// single-argument overload follows each block's position.
							iTween.MoveTo (hand, iTween.Hash ("x", blockViewlist [i]._Candy.transform.position.x + 0.3f, "y",  blockViewlist[i]._Candy.transform.position.y - 0.3f,
					                            "time", GamePlay.TimeDecreaseFactor * delayTime, "easeType", iTween.EaseType.linear));  
				}
				yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * delayTime);
						if (blockViewlist [i]._Candy != null) {
								// The second tween is delayed by one step, so the candy grows to
								// 1.2 over delayTime and then shrinks back to 1 over the next
								// step.
								iTween.ScaleTo (blockViewlist [i]._Candy, iTween.Hash ("x", 1.2f, "y", 1.2f, "time", GamePlay.TimeDecreaseFactor * delayTime));
								iTween.ScaleTo (blockViewlist [i]._Candy, iTween.Hash ("x", 1f, "y", 1f, "delay", GamePlay.TimeDecreaseFactor * delayTime, "time", GamePlay.TimeDecreaseFactor * delayTime));  
						}
				}
			if (hand != null) {
					hand.GetComponent<SpriteRenderer> ().sprite = handUpSprite;
				}
				yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 0.35f);

				yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 0.5f);
				
				if (hand != null) {
						StartCoroutine (HandAnimWithList (blockViewlist, BM));
				}
		}
		}

		/// <summary>
		/// Variant with no target block: after the first press it goes straight to hopping across
		/// entries 1 onward.
		/// </summary>
		public IEnumerator HandAnimWithList (List<BlockManager> blockViewlist)
		{
				hand = transform.Find ("hand").gameObject;
				hand.SetActive (true);
				if (hand != null && blockViewlist.Count > 0 && blockViewlist[0]._Candy != null) {

						hand.gameObject.SetActive (true);
				hand.transform.position = new Vector3 (blockViewlist [0]._Block.transform.position.x + 0.3f, blockViewlist [0]._Block.transform.position.y - 0.3f, 0
						);
						hand.transform.localPosition = new Vector3 (hand.transform.localPosition.x, hand.transform.localPosition.y, 0);
			
				}
			float delayTime = 0.15f;
						yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * delayTime);
		if (hand != null) {
				hand.GetComponent<SpriteRenderer> ().sprite = handDownSprite;
				yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * delayTime);

				for(int i = 1; i < blockViewlist.Count; i++) {
				if (blockViewlist[i]._Candy != null && hand != null) {
							iTween.MoveTo (hand, iTween.Hash ("x", blockViewlist [i]._Block.transform.position.x + 0.3f, "y",  blockViewlist[i]._Block.transform.position.y - 0.3f,
					                            "time", GamePlay.TimeDecreaseFactor * delayTime, "easeType", iTween.EaseType.linear));  
				}
				yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * delayTime);
						if (blockViewlist [i]._Candy != null) {
								iTween.ScaleTo (blockViewlist [i]._Candy, iTween.Hash ("x", 1.2f, "y", 1.2f, "time", GamePlay.TimeDecreaseFactor * delayTime));
								iTween.ScaleTo (blockViewlist [i]._Candy, iTween.Hash ("x", 1f, "y", 1f, "delay", GamePlay.TimeDecreaseFactor * delayTime, "time", GamePlay.TimeDecreaseFactor * delayTime));  
						}
				}
			if (hand != null) {
					hand.GetComponent<SpriteRenderer> ().sprite = handUpSprite;
				}
				yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 0.35f);

				yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 0.5f);
				
				if (hand != null) {
						StartCoroutine ("HandAnimWithList", (blockViewlist));
				}
		}
		}

		/// <summary>
		/// Destroying the object also stops any hand coroutines still running on it.
		/// </summary>
		public IEnumerator RemoveHandAnim (float afterTime)
		{
				yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * afterTime);
				Destroy (this.gameObject);
		}
}
