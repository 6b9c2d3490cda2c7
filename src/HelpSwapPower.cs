/*
 * Runs a scripted tutorial for the swap power over the gameplay board, in three dialog steps.
 * Start builds a UI root under the canvas with a dark overlay and a hint dialog, opens the power
 * panel and points a hand at its btn4 button. The public methods rely on state left by the step
 * before: finish1Start2 needs the hand from handAnim, secondHandCall needs the hand and dialog
 * built by Start2, and finishHelp needs the hand again before swapDone waits on the board and
 * shows the last dialog with an OK button. A touch-up raycast that hits that button runs callMe,
 * which clears the help flags, re-enables btn2 to btn4 and destroys both the UI root and this
 * component. The steps share helpRoot, hand and GamePlay.instance.canBeSwiped, and find their UI
 * by the "(Clone)" names Unity gives instantiated prefabs.
 */
using System.Collections;
using System.Collections.Generic;
using LannoLin.Controllers;
using UnityEngine;
using LannoLin;
using UnityEngine.UI;
using DG.Tweening;


/// <summary>
/// Must sit on the same GameObject as GamePlay, since Start takes GamePlay from its own transform
/// and callMe removes this component from it.
/// </summary>
public class HelpSwapPower : MonoBehaviour
{
	/// <summary>
	/// Scratch reference reused for each neighbouring cell whose collider is removed or restored;
	/// it carries nothing between steps.
	/// </summary>
	Transform block;
	/// <summary>
	/// Candy of the cell currently being moved in depth; overwritten by Start2, secondHandCall and
	/// finishHelp in turn.
	/// </summary>
	Transform candy;
	/// <summary>
	/// Only the latest mask; the one from Start2 stays under helpRoot after secondHandCall
	/// overwrites this field, and is removed with the other children of helpRoot.
	/// </summary>
	GameObject maskBg;
	/// <summary>
	/// Parent of every overlay, dialog and mask the tutorial creates, so each step clears the
	/// screen by destroying its children.
	/// </summary>
	GameObject helpRoot;
	/// <summary>
	/// Pointer taken from the current dialog's handParent child and moved onto a button or cell;
	/// set to null each time it is destroyed.
	/// </summary>
	GameObject hand;
	/// <summary>
	/// Cell [1][2], highlighted in the first swap step.
	/// </summary>
	Transform block1;
	/// <summary>
	/// Cell [5][3], highlighted in the second swap step.
	/// </summary>
	Transform block2;
	/// <summary>
	/// Turns touch positions into rays in OnTouchUpEvent.
	/// </summary>
	Camera boardCam;
	
	void Start()
	{
		boardCam = GameObject.Find ("Camera-Gameplay").GetComponent<Camera> ();
		// Points the shared GamePlay.instance at the component on this GameObject, so every later
		// GamePlay.instance use refers to it.
		GamePlay.instance = transform.GetComponent<GamePlay>();
		
		helpRoot = new GameObject("HelpSwapPower");
		helpRoot.AddComponent<RectTransform>();
		helpRoot.transform.SetParent(GameUIController.instance.UICanvas.transform.Find("GamePlay").transform);
		
		helpRoot.transform.localPosition = new Vector3(0,0,-401f);
		helpRoot.transform.localScale = Vector3.one;
		
		helpRoot.AddComponent<PowerHide>();
		
		GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp")); 
		blackBg.transform.SetParent(helpRoot.transform);
		// Zeroes the anchored z, then puts the overlay at local z 101 while the dialog below sits
		// at -7.6; Start2 repeats this, swapDone uses 160.
		blackBg.GetComponent<RectTransform>().anchoredPosition3D  = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x,blackBg.GetComponent<RectTransform>().anchoredPosition.y,0);
		blackBg.transform.localPosition = new Vector3(blackBg.transform.localPosition.x,blackBg.transform.localPosition.y,101f);
		
		GameObject helpDialog = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1")); 
		helpDialog.transform.SetParent(helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3(0,320f,-7.6f);
		helpDialog.GetComponent<RectTransform>().sizeDelta = new Vector2(360f,150f);
		
		// Both positions are stored on BlackBgHelp.instance, then one is applied for LandscapeLeft
		// or Portrait; any other orientation keeps the localPosition (0, 320) set above, since
		// anchoredPosition is never written.
		BlackBgHelp.instance.PortraitPosition = new Vector2(-320f,400);
		BlackBgHelp.instance.LandScapePosition = new Vector2(-330f,80);
		
		if(OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		}
		else if(OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}
		
		GameObject helptextObj = helpDialog.transform.Find("HelpText").gameObject;
		Text helpText = helptextObj.GetComponent<Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		helpText.setTextWithID ("helpMatch_Hammer_1");
		// showPower fires at 0.4 s, before handAnim's first 0.5 s wait ends, so the power panel is
		// shown before handAnim brings it forward and looks up btn4.
		GamePlay.instance.canBeSwiped = true;
		Invoke("showPower",0.4f);
		StartCoroutine(handAnim(helpDialog));
	}
	
	void showPower()
	{
		GamePlayUI.instance.ShowPowerPanel();
	}
		
	IEnumerator handAnim(GameObject helpDialog)
	{
		yield return new WaitForSeconds(0.5f);
		// Moves the power panel to the end of its parent's children so it draws after its
		// siblings.
		GamePlayUI.instance.PowerPanel.transform.SetAsLastSibling();
		hand = helpDialog.transform.Find("handParent").gameObject;
		yield return new WaitForSeconds(1f);
		if(hand!=null)
		{
			hand.SetActive(true);
			// The hand becomes a child of the panel's btn4 and sits at (75, -10) from that
			// button's anchor.
			hand.transform.SetParent(GamePlayUI.instance.PowerPanel.transform.Find("btn4"));
			hand.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(75,-10);
		}
		GamePlay.instance.canBeSwiped = true;
	}
	/// <summary>
	/// Ends the first step: removes the hand from btn4 and starts Start2 by name. hand must already
	/// be set, which handAnim does 0.5 s after Start.
	/// </summary>
	public void finish1Start2()
	{
		Destroy(hand.gameObject);
		hand = null;

		StartCoroutine("Start2");
	}

	IEnumerator Start2()
	{
		GamePlayUI.instance.HidePowerPanel();
		Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
		GameObject helpDialog = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;

		// The Animator is switched off so only the iTween tween drives the dialog's scale as it
		// shrinks to 0.05 x 0.15 over 0.25 s.
		helpDialog.GetComponent<Animator>().enabled = false;
		iTween.ScaleTo(helpDialog,iTween.Hash("x",0.05f,"y",0.15f,"time",0.25f));// scaling from the existing ui to empty object scale
		yield return new WaitForSeconds(0.1f);
		
		// Runs after 0.1 s, before the 0.25 s shrink ends; Destroy only takes effect at the end of
		// the frame, so removing children here does not disturb the loop.
		foreach (Transform child in helpRoot.transform)
		{
			GameObject.Destroy(child.gameObject);
		}
		
		// Yields at least one frame, by which time the deferred destroys above have gone through.
		yield return new WaitForSeconds(0.0f);
		
		GamePlay.instance.canBeSwiped = true;
		
		GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp")); 
		blackBg.transform.SetParent(helpRoot.transform);
		blackBg.GetComponent<RectTransform>().anchoredPosition3D  = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x,blackBg.GetComponent<RectTransform>().anchoredPosition.y,0);
		blackBg.transform.localPosition = new Vector3(blackBg.transform.localPosition.x,blackBg.transform.localPosition.y,101f);
		
		// Cell [1][2] moves to z -1.62 and its candy to -1.33; finishHelp later puts the block
		// back to 0 and the candy to -7.1.
		block1 = GamePlay.instance._BlockList[1][2]._Block;
		block1.localPosition = new Vector3(block1.localPosition.x,block1.localPosition.y,-1.62f);
		candy = GamePlay.instance._BlockList[1][2]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -1.3300f);
		// A mask is placed at the cell's x and y with z -5.5, under helpRoot.
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask")); 
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block1.localPosition.x,block1.localPosition.y,-5.5f);

		// Removes the colliders of the four cells that differ from [1][2] by one in a single
		// index, so touch raycasts can no longer land on them; finishHelp gives them new 0.75 x
		// 0.75 colliders.
		block = GamePlay.instance._BlockList[1][1]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[1][3]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[0][2]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[2][2]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		
		GameObject helpDialog1 = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1")); 
		helpDialog1.transform.SetParent(helpRoot.transform);
		helpDialog1.transform.localPosition = new Vector3(0,320f,-7.6f);
		// Larger box than the first step's 360 x 150, and a different landscape position, to fit
		// the title, icon and text.
		helpDialog1.GetComponent<RectTransform>().sizeDelta = new Vector2(520f,320f);
		
		BlackBgHelp.instance.PortraitPosition = new Vector2(-320f,400);
		BlackBgHelp.instance.LandScapePosition = new Vector2(-590f,-40);
		
		if(OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
		{
			helpDialog1.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		}
		else if(OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
		{
			helpDialog1.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}
		
		GameObject helptextObj = helpDialog1.transform.Find("HelpText").gameObject;
		Text helpText = helptextObj.GetComponent<Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		helpText.setTextWithID ("helpMatch_Swap_1");
		
		helptextObj.GetComponent<RectTransform>().sizeDelta = new Vector2(450f,150f);
		helptextObj.transform.localPosition = new Vector3(0f,-57f,-0.2f);
		
		GameObject lineObj = helpDialog1.transform.Find("line").gameObject;
		lineObj.SetActive(true);
		lineObj.transform.localPosition = new Vector3(0,23f,0f);
		
		// Adds the icon circle inside the dialog, with its arrow1 image set to the swap-power-icon
		// sprite from the GamePlayUI sheet.
		GameObject helpCircle = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpCircle"));
		helpCircle.transform.SetParent(helpDialog1.transform);
		helpCircle.transform.localPosition = new Vector3(-150f,83f,0f);
		helpCircle.transform.Find("arrow1").GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("GamePlayUI", "swap-power-icon");
		
		GameObject HelpTitle = helpDialog1.transform.Find("HelpTitle").gameObject;
		HelpTitle.SetActive(true);
		HelpTitle.GetComponent<RectTransform>().sizeDelta = new Vector2(350f,100f);
		HelpTitle.transform.localPosition = new Vector3(80f,78f,-0.02f);
		helpText = HelpTitle.GetComponent<Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		helpText.setTextWithID ("txtpowertitle_3");
		
		// After 1 s the hand is pinned to the centre of cell [1][2] and given local scale 0.01 on
		// each axis under that block.
		hand = helpDialog1.transform.Find("handParent").gameObject;
		yield return new WaitForSeconds(1f);
		if(hand!=null)
		{
			hand.SetActive(true);
			hand.transform.SetParent(block1);
			hand.transform.GetComponent<RectTransform>().anchoredPosition = new Vector3(0,0);
			hand.transform.localScale = new Vector3(0.01f,0.01f,0.01f);;
		}	
	}
	
	/// <summary>
	/// Second step: repeats the Start2 highlight for cell [5][3] and its four index neighbours
	/// [5][2], [5][4], [4][3] and [6][3], moves the hand there and changes the existing dialog's
	/// text to helpMatch_Swap_2 in place.
	/// </summary>
	public void secondHandCall()
	{
		block2 = GamePlay.instance._BlockList[5][3]._Block;
		block2.localPosition = new Vector3(block2.localPosition.x,block2.localPosition.y,-1.62f);
		candy = GamePlay.instance._BlockList[5][3]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -1.3300f);
		
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask")); 
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block2.localPosition.x,block2.localPosition.y,-5.5f);
		
		block = GamePlay.instance._BlockList[5][2]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[5][4]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[4][3]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[6][3]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		
		hand.transform.SetParent(block2);
		hand.transform.GetComponent<RectTransform>().anchoredPosition = new Vector3(0,0);
		
		// Looks the text up by path under the HelpBox1(Clone) that Start2 left in helpRoot.
		Text helpText = helpRoot.transform.Find("HelpBox1(Clone)/HelpText").GetComponent<Text>();
		helpText.setTextWithID ("helpMatch_Swap_2");
	}
	
	/// <summary>
	/// Queues finishHelp through Invoke with no delay instead of calling it directly.
	/// </summary>
	public void finishHelp1()
	{
		Invoke("finishHelp",0f);
	}

	
	/// <summary>
	/// Undoes both highlights: blocks back to z 0, candies to -7.1, and new 0.75 x 0.75 colliders
	/// on all eight neighbour cells from Start2 and secondHandCall, then starts swapDone.
	/// </summary>
	public void finishHelp()
	{
		Destroy(hand.gameObject);
		hand = null;
		block = GamePlay.instance._BlockList[1][2]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-0f);
		candy = GamePlay.instance._BlockList[1][2]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -7.1000f);
		
		block = GamePlay.instance._BlockList[5][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-0f);
		candy = GamePlay.instance._BlockList[5][3]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -7.1000f);
		
		block = GamePlay.instance._BlockList[5][2]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size  = new Vector2(0.75f,0.75f);
		block = GamePlay.instance._BlockList[5][4]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size  = new Vector2(0.75f,0.75f);
		block = GamePlay.instance._BlockList[4][3]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size  = new Vector2(0.75f,0.75f);
		block = GamePlay.instance._BlockList[6][3]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size  = new Vector2(0.75f,0.75f);
		
		block = GamePlay.instance._BlockList[1][1]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size  = new Vector2(0.75f,0.75f);
		block = GamePlay.instance._BlockList[1][3]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size  = new Vector2(0.75f,0.75f);
		block = GamePlay.instance._BlockList[0][2]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size  = new Vector2(0.75f,0.75f);
		block = GamePlay.instance._BlockList[2][2]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size  = new Vector2(0.75f,0.75f);
		
		StartCoroutine("swapDone");
	}
	
	IEnumerator swapDone()
	{
		Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
		GameObject helpDialog = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
		
		helpDialog.GetComponent<Animator>().enabled = false;
		iTween.ScaleTo(helpDialog,iTween.Hash("x",0.05f,"y",0.15f,"time",0.25f));// scaling from the existing ui to empty object scale
		yield return new WaitForSeconds(0.1f);
		
		foreach (Transform child in helpRoot.transform)
		{
			GameObject.Destroy(child.gameObject);
		}
		
		// canBeSwiped is cleared and polled each frame until other code sets it true again; only
		// then is it held false for another 0.1 s and finally set true.
		GamePlay.instance.canBeSwiped = false;
		
		while (!GamePlay.instance.canBeSwiped) { yield return null; }
		
		GamePlay.instance.canBeSwiped = false;//for raycast revert
		
		yield return new WaitForSeconds(0.1f);
		GamePlay.instance.canBeSwiped = true;
		
		GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp")); 
		blackBg.transform.SetParent(helpRoot.transform);
		blackBg.GetComponent<RectTransform>().anchoredPosition3D  = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x,blackBg.GetComponent<RectTransform>().anchoredPosition.y,0);
		// Same overlay setup as before, but at local z 160 instead of 101.
		blackBg.transform.localPosition = new Vector3(blackBg.transform.localPosition.x,blackBg.transform.localPosition.y,160f);
		
		GameObject helpDialog1 = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1")); 
		helpDialog1.transform.SetParent(helpRoot.transform);
		helpDialog1.transform.localPosition = new Vector3(0,320f,-7.6f);
		helpDialog1.GetComponent<RectTransform>().sizeDelta = new Vector2(550f,350f);
		
		BlackBgHelp.instance.PortraitPosition = new Vector2(-320f,400);
		BlackBgHelp.instance.LandScapePosition = new Vector2(-245f,75);
		
		if(OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
		{
			helpDialog1.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		}
		else if(OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
		{
			helpDialog1.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}
		
		GameObject helptextObj = helpDialog1.transform.Find("HelpText").gameObject;
		Text helpText = helptextObj.GetComponent<Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		helpText.setTextWithID ("helpMatch_Swap_3");
		
		helptextObj.GetComponent<RectTransform>().sizeDelta = new Vector2(450f,150f);
		helptextObj.transform.localPosition = new Vector3(0f,-80f,-0.2f);
		
		GameObject lineObj = helpDialog1.transform.Find("line").gameObject;
		lineObj.SetActive(true);
		
		GameObject helpCircle = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpCircle"));
		helpCircle.transform.SetParent(helpDialog1.transform);
		helpCircle.transform.localPosition = new Vector3(-150f,75f,0f);
		helpCircle.transform.Find("arrow1").GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("GamePlayUI", "swap-power-icon");
		
		GameObject HelpTitle = helpDialog1.transform.Find("HelpTitle").gameObject;
		HelpTitle.SetActive(true);
		HelpTitle.GetComponent<RectTransform>().sizeDelta = new Vector2(350f,100f);
		HelpTitle.transform.localPosition = new Vector3(80f,70f,-0.02f);
		helpText = HelpTitle.GetComponent<Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		helpText.setTextWithID ("txtpowertitle_3");


		// The OK button appears 0.5 s after this dialog is built.
		Invoke("GenerateOkBtn",0.5f);
	}
	
	/// <summary>
	/// Adds the OK button inside the current HelpBox1(Clone) at y -240 with scale 1.5 and localized
	/// text "ok"; OnTouchUpEvent recognises it by its btnPurple(Clone) name.
	/// </summary>
	void GenerateOkBtn()
	{
		GameObject btnPurple = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/btnPurple"));
		btnPurple.transform.SetParent(helpRoot.transform.Find("HelpBox1(Clone)").transform);
		btnPurple.transform.localPosition = new Vector3(0f,-240f,0);
		btnPurple.transform.localScale = new Vector3(1.5f,1.5f,1f);
		
		GameObject btnTxt = btnPurple.transform.Find("btnTxt").gameObject;
		Text btnText = btnTxt.GetComponent<Text>();
		btnText.gameObject.AddComponent<LocaleText_uGUI>();
		btnText.setTextWithID ("ok");
	}
	
	/// <summary>
	/// Final teardown, started from OnTouchUpEvent: shrinks the dialog the same way as the earlier
	/// steps, resets helpPowerSwapStage to 0 and helpIsOn to false, then clears helpRoot.
	/// </summary>
	IEnumerator callMe()
	{
		// Zero-second wait, so the teardown starts on a later frame rather than inside the touch
		// handler.
		yield return new WaitForSeconds(0f);
		Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
		GameObject helpDialog = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
		
		helpDialog.GetComponent<Animator>().enabled = false;
		iTween.ScaleTo(helpDialog,iTween.Hash("x",0.05f,"y",0.15f,"time",0.25f));// scaling from the existing ui to empty object scale
		
		GamePlay.instance.helpPowerSwapStage = 0;
		GamePlay.instance.helpIsOn = false;
		yield return new WaitForSeconds(0.1f);
		foreach (Transform child in helpRoot.transform)
		{
			GameObject.Destroy(child.gameObject);
		}
		
		// Turns btn2, btn3 and btn4 of the power panel back on.
		GamePlayUI.instance.PowerPanel.transform.Find("btn2").gameObject.SetActive(true);
		GamePlayUI.instance.PowerPanel.transform.Find("btn3").gameObject.SetActive(true);
		GamePlayUI.instance.PowerPanel.transform.Find("btn4").gameObject.SetActive(true);

		// Destroying this component also runs OnDisable, which resets helpPowerSwapStage once more
		// and unsubscribes the gesture handlers.
		Destroy(helpRoot);
		Destroy(transform.GetComponent<HelpSwapPower>());
	}
	
	#region detect swipe
	/// <summary>
	/// Subscribes the same handler to touch-up and mouse-up; OnDisable removes both, so re-enabling
	/// does not register them twice.
	/// </summary>
	private void OnEnable()
	{
		Gesture.onTouchUpE += OnTouchUpEvent;
		Gesture.onMouse1UpE += OnTouchUpEvent;
	}

	private void OnDisable()
	{
		GamePlay.instance.helpPowerSwapStage = 0;
		Gesture.onTouchUpE -= OnTouchUpEvent;
		Gesture.onMouse1UpE -= OnTouchUpEvent;
	}

	private void OnTouchUpEvent(Vector2 pos)
	{
		// Uses the gameplay camera found in Start, not the UI camera, to turn the screen position
		// into a ray.
		var ray = boardCam.ScreenPointToRay(pos);

		// Casts 10 units along the ray against layer 8 only (mask 1 << 8 = 256).
		var hit = Physics2D.Raycast(ray.origin, ray.direction, 10f, 1 << 8);

		// Only a hit whose name is btnPurple(Clone), made by GenerateOkBtn, counts, and only while
		// InputController.canInput is true.
		if (hit.collider != null && hit.transform.name.Equals("btnPurple(Clone)") && InputController.canInput)
		{
			// Pauses input for 0.5 s, longer than the 0.1 s callMe waits before clearing helpRoot,
			// then plays the button tap and starts callMe by name.
			InputController.instance.DisableInputForDelay(0.5f);
			GameUIController.instance.OnButtonTap(null, true);
			StartCoroutine("callMe");
		}
	}
	#endregion
}
