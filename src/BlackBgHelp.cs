/*
 * Runs the dark tutorial overlay for help stages. While it is enabled, GamePlayUI reports help as
 * on screen and the overlay follows orientation changes. It lays itself out for the current
 * orientation and help stage, and loops a hand hint over the cells the player should tap or swap.
 * HandAnim takes the list of cells and restarts itself by name after each cycle until
 * BlackBgBlockDisable or OnDisable halts it. The hand object is shared by the coroutine, the
 * orientation handler and the teardown methods. OnDisable destroys the hand, so each step of the
 * coroutine re-checks it for null.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class BlackBgHelp : MonoBehaviour {

	/// <summary>
	/// Awake keeps the first instance and destroys the GameObject of any later copy.
	/// </summary>
	public static BlackBgHelp instance;
	public Sprite handDownSprite;
	/// <summary>
	/// The hand image's starting sprite, read in Start and put back after each press shown with
	/// handDownSprite.
	/// </summary>
	Sprite handUpSprite;
	public GameObject hand;
	/// <summary>
	/// Set once the hand is parented to a single tap cell, so later cycles skip re-parenting and
	/// repositioning; cleared by BlackBgBlockDisable.
	/// </summary>
	bool handActiveSelf = false;

	GameObject handImage;
	Vector3 handParentPos = Vector3.zero;

	/// <summary>
	/// Anchored positions given to the sibling HelpBox1(Clone) on a switch to portrait or
	/// landscape.
	/// </summary>
	[HideInInspector] public Vector2 PortraitPosition = Vector2.zero;
	[HideInInspector] public Vector2 LandScapePosition = Vector2.zero;
	/// <summary>The cells the hand shows: two for a swap, one for a tap; null once the stage is done.</summary>
	[HideInInspector] public List<BlockManager> handBlocks;

	void OnEnable()
	{
		GamePlayUI.instance.isHelpOnScreen = true;
		hand.transform.Find("handImage").gameObject.FadeOutAlpha(0.1f, 0);
		OrientationDetector.OnOrientationChanged += HandleOnOrientationChanged;
	}
	void Awake()
	{
		if(instance == null)
			instance = this;
		else Destroy(gameObject);
	}

	/// <summary>
	/// Looks up the sprite named by the first six characters of the candy object's name plus
	/// candyNo, then renames the object to match; cells without a candy are skipped. For Candy_2
	/// and candyNo 4 both become Candy_4.
	/// </summary>
	public void ChangeColorOfGroup (List<BlockManager> BMList, int candyNo) 
	{
		foreach(BlockManager BM in BMList) 
		{
			if(BM._Candy != null) {
				tk2dSprite sprite = BM._Candy.GetComponent<tk2dSprite>();
				sprite.spriteId = sprite.GetSpriteIdByName(sprite.name.Substring(0,6) + candyNo);
				BM._Candy.name = "Candy_" + candyNo;
			}
		}
	}

	public void HandleOnOrientationChanged(ScreenOrientation obj)
	{
		if(obj == ScreenOrientation.LandscapeRight)
		{
			transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 90));
			SetHelpBGPosition();
			
			// Find searches only direct children, so the hand is counter-rotated only while it
			// still hangs off this overlay and not off a tap cell.
			if(transform.Find(hand.name) != null)
			{
				hand.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -90));
			}
			if(transform.parent.Find("HelpBox1(Clone)") != null)
			{
				transform.parent.Find("HelpBox1(Clone)").GetComponent<RectTransform>().anchoredPosition = LandScapePosition;
			}
		}
		else
		{
			transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
			hand.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
			SetHelpBGPosition();
			if(transform.parent.Find("HelpBox1(Clone)") != null){
				transform.parent.Find("HelpBox1(Clone)").GetComponent<RectTransform>().anchoredPosition = PortraitPosition;
			}
		}
	}
	void OnDisable()
	{
		if(hand != null) 
		{
			hand.gameObject.SetActive(false);
			iTween.Stop(hand);
			Destroy(hand);
			hand = null;
		}
		// StopCoroutine with a string stops only coroutines started by name, such as HandAnim's
		// own restart.
		StopCoroutine("HandAnim");
		GamePlayUI.instance.isHelpOnScreen = false;
		OrientationDetector.OnOrientationChanged -= HandleOnOrientationChanged;
	}
	void Start () 
	{
		handUpSprite = hand.transform.Find("handImage").GetComponent<SpriteRenderer>().sprite;
		ScreenOrientation os = ScreenOrientation.Portrait;
		os = Screen.width > Screen.height ? ScreenOrientation.LandscapeRight : ScreenOrientation.Portrait;
		if(os == ScreenOrientation.LandscapeRight) 
		{
			transform.localPosition = new Vector2(-240f, 0);
			// The overlay turns 90 degrees and the hand turns back -90 so it stays upright on
			// screen.
			transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 90));
			if(transform.Find(hand.name) != null) 
			{
				hand.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -90));
			}
			SetHelpBGPosition();
		}
		else SetHelpBGPosition();
		// Stretches the parent over its container and pins both of this overlay's anchors to the
		// parent's bottom-left corner, so the anchored positions below are measured from that
		// corner.
		transform.parent.GetComponent<RectTransform>().anchorMin = Vector2.zero;
		transform.parent.GetComponent<RectTransform>().anchorMax = Vector2.one;
		transform.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2 (329, 580);
		transform.GetComponent<RectTransform>().anchorMin = Vector2.zero;
		transform.GetComponent<RectTransform>().anchorMax = Vector2.zero;

		// The overlay's z depends on the help stage: 101 for bomb, hammer or power swap help, 190
		// for stripe-wrap help, 160 otherwise; the power stages win if several are non-zero.
		if(GamePlay.instance.helpBombPowerStage != 0 || GamePlay.instance.helpHammerPowerStage != 0 || GamePlay.instance.helpPowerSwapStage != 0) 
		{
			transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(283.44f, 50, 101);
		}
		else if(GamePlay.instance.helpMatchStripeWrapStage != 0) 
		{
			transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(283.44f, 50, 190);
		}
		else transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(283.44f, 50, 160);
		transform.GetComponent<RectTransform>().localScale = new Vector3(113.6f, 113.6f, 113.6f);
	}

	/// <summary>
	/// Hides and halts the hand without destroying it, so a later HandAnim call can show it again
	/// and re-parent it.
	/// </summary>
	public void BlackBgBlockDisable () 
	{
		if(hand != null) 
		{
			hand.gameObject.SetActive(false);
			StopCoroutine("HandAnim");
		}
		if(hand != null) 
		{
			iTween.Stop(hand);
		}
		handActiveSelf = false;
		handBlocks = null;
	}

	/// <summary>
	/// One cycle: place the hand on the first cell, press it for a tap or slide to each further
	/// cell for a swap, lift, pause, restart. With TimeDecreaseFactor 1 a two-cell swap takes
	/// 0.25+0.25+0.25+0.35+0.5+1.5+0.5 = 3.6 seconds and a tap 3.35.
	/// </summary>
	public IEnumerator HandAnim(List<BlockManager> blockViewlist) 
	{		
		handBlocks = blockViewlist;
		// A swap never sets handActiveSelf, so every swap cycle snaps the hand back to the first
		// candy.
		if(hand != null && !handActiveSelf && blockViewlist.Count > 0 && blockViewlist[0]._Candy != null)
		{
			hand.gameObject.SetActive(true);
			handImage = hand.transform.Find("handImage").gameObject;
			if(blockViewlist.Count == 1) 
			{
				handActiveSelf = true;
				hand.transform.SetParent(blockViewlist[0]._Block);
				handImage.transform.localPosition = new Vector3(0.35f, -0.45f, -1);
			}					
			else if(!hand.transform.parent.name.Contains("BlackBgHelp"))
			{
				hand.transform.SetParent(transform);
				handImage.transform.localPosition = new Vector3(0.3f, -0.6f, -1);
			}
			// Places the hand at the first candy's world x and y, then zeroes its local z relative
			// to its new parent.
			hand.transform.position = new Vector3(blockViewlist[0]._Candy.transform.position.x, blockViewlist[0]._Candy.transform.position.y, 0);
			hand.transform.localPosition = new Vector3(hand.transform.localPosition.x, hand.transform.localPosition.y, 0);
			handImage.FadeInAlpha(0.2f, 1.0f);
		}
		float delayTime = 0.25f;
		yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * delayTime);
			
		// If the hand was destroyed during the wait, the coroutine ends without restarting.
		if(hand != null) 
		{ 
			if(blockViewlist.Count == 1) 
			{
				hand.transform.Find("handImage").GetComponent<SpriteRenderer>().sprite = handDownSprite;
			}
			yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * delayTime);
			
			for (int i = 1; i < blockViewlist.Count; i++) 
			{
				if(blockViewlist[i]._Candy != null && hand != null) 
				{ 
					// Each move lasts one delayTime and the loop waits the same, so the hand
					// reaches one cell before heading to the next.
					iTween.MoveTo(hand, iTween.Hash("x", blockViewlist [i]._Candy.transform.position.x , "y", blockViewlist [i]._Candy.transform.position.y, 
						"time" , GamePlay.TimeDecreaseFactor * delayTime, "easeType", iTween.EaseType.linear));
				}
				yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * delayTime);
			}
			
			if(hand != null) 
			{ 
				if(blockViewlist.Count == 1) 
				{ 
					// Tap only: nudges the image 0.3 right and 0.3 down locally to show a press;
					// the move after the pause undoes it.
					iTween.MoveTo(handImage, iTween.Hash("x",handImage.transform.localPosition.x + 0.3f ,"y", handImage.transform.localPosition.y - 0.3f, "time", GamePlay.TimeDecreaseFactor * delayTime, "easeType", iTween.EaseType.linear, "isLocal", true));
				}
				
				handImage.GetComponent<SpriteRenderer>().sprite = handUpSprite;
			}		
			yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.35f);
			if(hand != null && blockViewlist.Count > 1)
				handImage.FadeOutAlpha(0.3f, 0);

			yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.5f);
	
			yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 1.5f);

			if(blockViewlist.Count == 1 && hand != null) 
			{
				iTween.MoveTo(handImage, iTween.Hash("x", handImage.transform.localPosition.x - 0.3f ,"y", handImage.transform.localPosition.y + 0.3f, "time" , GamePlay.TimeDecreaseFactor * delayTime, "easeType", iTween.EaseType.linear, "isLocal", true));
			}

			yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.5f);

			// The restart goes through the string overload so the StopCoroutine calls can halt it.
			if (hand != null && blockViewlist != null && gameObject.activeSelf)
			{
				StartCoroutine("HandAnim", blockViewlist);
			}
		}
	}

	void SetHelpBGPosition()
	{
		// Only these levels change the BlackBg child; both orientation branches set its local z to
		// -1.2 and keep x and y.
		if(UserProfile.CurrentLevel == 5 || UserProfile.CurrentLevel == 11 || UserProfile.CurrentLevel == 31 || UserProfile.CurrentLevel == 151 || UserProfile.CurrentLevel == 111 || UserProfile.CurrentLevel == 326)
		{
			Transform blackBG = transform.Find("BlackBg");
			if(OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeRight)
			{
				if(blackBG != null)
				{
					Vector3 tempTansform = blackBG.localPosition;
					blackBG.localPosition = new Vector3(tempTansform.x, tempTansform.y, -1.2f);
				}
			}
			else
			{
				if(blackBG != null)
				{
					Vector3 tempTansform = blackBG.localPosition;
					blackBG.localPosition = new Vector3(tempTansform.x, tempTansform.y, -1.2f);
				}
			}
		}
	}
}
