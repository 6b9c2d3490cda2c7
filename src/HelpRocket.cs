/*
 * Runs a three-step on-board tutorial for the rocket piece and removes itself when it ends. Start
 * builds an overlay under the GamePlay UI canvas with a dark background, a localized dialog, and
 * masks behind a cross of lifted cells. It also strips colliders from nearby cells, then points a
 * hand at two cells and allows swipes. finish1Start2 and finish2Start3 are public and must be
 * called from outside in that order. Each one drops the previous step's cells back to z 0, re-adds
 * the colliders it removed, and starts a coroutine that clears helpRoot and builds the next step.
 * The last step shows an OK button; a tap on it resets the help stage and destroys the overlay and
 * this component.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using LannoLin.Controllers;
using LannoLin;

public class HelpRocket : MonoBehaviour
{
	/// <summary>
	/// Scratch reference reassigned for each cell lifted, reset or given a collider, so after any
	/// step it only holds the last cell touched.
	/// </summary>
	private Transform block;
	/// <summary>
	/// Scratch reference to the candy of whichever cell was handled last; reused the same way as
	/// block.
	/// </summary>
	private Transform candy;
	/// <summary>
	/// Holds only the most recently created mask; earlier masks are reachable only as children of
	/// helpRoot, which is how they get removed.
	/// </summary>
	private GameObject maskBg;
	/// <summary>
	/// Container for every overlay object. Destroying its children tears down one step, and
	/// destroying it ends the tutorial.
	/// </summary>
	private GameObject helpRoot;
	/// <summary>
	/// GamePlay component on the same GameObject, assigned in Start. Start2, Start3, finish2Start3
	/// and the touch handler read the board through it, so they rely on Start having run.
	/// </summary>
	private GamePlay ccms;
	private GameObject hand;

	/// <summary>
	/// The two cells, [3][4] and [2][4], that step one lifts first. They are also passed, in the
	/// other order, to the hand animation.
	/// </summary>
	private Transform block1;
	private Transform block2;
	/// <summary>
	/// Found by name at the top of Start; OnTouchUpEvent casts rays through it.
	/// </summary>
	private Camera boardCam;
	
	/// <summary>
	/// Runs as a Unity coroutine. Everything before the first yield executes on the component's
	/// first frame, so the overlay, lifted cells and collider changes are all in place before the
	/// hand animation starts.
	/// </summary>
	private IEnumerator Start ()
	{
		boardCam = GameObject.Find("Camera-Gameplay").GetComponent<Camera>();
		ccms = (GamePlay)transform.GetComponent(typeof(GamePlay));
		helpRoot = new GameObject("HelpRocket");
		helpRoot.AddComponent<RectTransform>();
		// The root is parented under the canvas child named "GamePlay" and pushed to local z -401.
		// Every later overlay object is positioned relative to it.
		helpRoot.transform.SetParent(GameUIController.instance.UICanvas.transform.Find("GamePlay").transform);
		helpRoot.transform.localPosition = new Vector3(0f, 0f, -401);
		helpRoot.transform.localScale = Vector3.one;
		helpRoot.AddComponent<PowerHide>();

		
		GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
		blackBg.transform.SetParent(helpRoot.transform);
		// The first assignment zeroes the anchored z, but the next line overrides the z with 160.
		// The background therefore ends at 160 while the dialog sits at -7.6 in the same parent.
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);
		blackBg.transform.localPosition = new Vector3(blackBg.transform.localPosition.x, blackBg.transform.localPosition.y, 160);
		
		GameObject helpDialog = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/HelpBox1"));
		helpDialog.transform.SetParent (helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3(0f,350f,-7.6f);
		// This size is overwritten to 520 by 330 after the text is set, so only the later value
		// remains.
		helpDialog.GetComponent<RectTransform>().sizeDelta = new Vector2(550,250);

		// Both positions are stored on the BlackBgHelp singleton. Only the one matching the
		// current orientation is applied below; in any other orientation the dialog keeps the
		// localPosition set above.
		BlackBgHelp.instance.PortraitPosition = new Vector2(-320,400);
		BlackBgHelp.instance.LandScapePosition = new Vector2(-143,-340);

		if(OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		}
		else
		if(OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}
		
		
		Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
		helpText.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(425,200);
		// The localization component is added before setTextWithID is called with the key, so the
		// key is resolved through that component.
		helpText.gameObject.AddComponent<LocaleText_uGUI> ();
		helpText.setTextWithID ("helpRocket1_1");
		helpDialog.GetComponent<RectTransform>().sizeDelta = new Vector2(520,330);
		
		helpText.transform.localPosition = new Vector3(0,-60,-0.2f);
		GameObject lineObj = helpDialog.transform.Find("line").gameObject;
		lineObj.SetActive(true);
		lineObj.transform.localPosition = new Vector3(0,26,0);
		
		GameObject helpCircle = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/HelpCircle"));
		helpCircle.transform.SetParent (helpDialog.transform);
		helpCircle.transform.localPosition = new Vector3(-170,80,0);
		helpCircle.transform.Find("arrow1").GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI","rocket");

		GameObject HelpTitle = helpDialog.transform.Find("HelpTitle").gameObject;
		HelpTitle.SetActive(true);
		HelpTitle.GetComponent<RectTransform>().sizeDelta = new Vector2(350,100);
		HelpTitle.transform.localPosition = new Vector3(50,80,-0.02f);
		// helpText is reused here for the title's Text, so the body text is not touched again
		// after this point.
		helpText = HelpTitle.GetComponent<Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI> ();
		helpText.setTextWithID ("helpRocket0");
		
		block1 = GamePlay.instance._BlockList[3][4]._Block;
		// Cell blocks are pulled to z -1.62 and candies to -1.33, while each mask goes to -5.5 at
		// the block's x and y. This is the same layering for every highlighted cell except [4][4].
		block1.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y,-1.62f);
		candy = GamePlay.instance._BlockList[3][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y,-1.33f);

		
		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y,-5.5f);
		
		
		
		// Step one lifts five cells in a plus shape centred on [3][4]: [3][4], [2][4], [3][3],
		// [3][5] and [4][4].
		block2 = GamePlay.instance._BlockList[2][4]._Block;
		block2.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y,-1.62f);
		candy = GamePlay.instance._BlockList[2][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y,-1.33f);
		
		
		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y,-5.5f);
		
		
		block = GamePlay.instance._BlockList[3][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y,-1.62f);
		candy = GamePlay.instance._BlockList[3][3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y,-1.33f);
		
		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y,-5.5f);
		
		
		block = GamePlay.instance._BlockList[3][5]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y,-1.62f);
		candy = GamePlay.instance._BlockList[3][5]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y,-1.33f);
		
		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y,-5.5f);
		
		
		block = GamePlay.instance._BlockList[4][4]._Block;
		// Unlike the other four cells, the block at [4][4] uses -1.33, the same z as its candy.
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y,-1.33f);
		candy = GamePlay.instance._BlockList[4][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y,-1.33f);
		
		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y,-5.5f);
		

		// Colliders are destroyed on [3][3], [3][5], [2][5], [1][4] and [2][3]. finish1Start2
		// re-adds colliders on exactly these five cells, so the two lists must be changed
		// together.
		block = GamePlay.instance._BlockList [3] [3]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());

		block = GamePlay.instance._BlockList [3] [5]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());

		block = GamePlay.instance._BlockList [2] [5]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());

		block = GamePlay.instance._BlockList [1] [4]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());

		block = GamePlay.instance._BlockList [2] [3]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());



		BlackBgHelp.instance.BlackBgBlockDisable();

		// A zero-second wait still suspends the coroutine to a later frame, so the hand animation
		// starts after the collider removals and background disable above.
		yield return new WaitForSeconds (0);
		List<BlockManager> blockViewlist = new List<BlockManager> ();
		blockViewlist.Add (GamePlay.instance._BlockList [2] [4]);
		blockViewlist.Add (GamePlay.instance._BlockList [3] [4]);
		
		// Started by name on the BlackBgHelp object, so that coroutine runs under that object's
		// lifetime rather than this component's.
		BlackBgHelp.instance.StartCoroutine("HandAnim",blockViewlist);

		yield return new WaitForSeconds (0);
		// Swiping is enabled only after a second deferred frame, once the hand animation has been
		// started.
		GamePlay.instance.canBeSwiped = true;
	}
	
	
	
	/// <summary>
	/// Ends step one: it reverses Start's z changes and collider removals on the same cells, then
	/// starts Start2.
	/// </summary>
	public void finish1Start2()
	{
		BlackBgHelp.instance.BlackBgBlockDisable();

		block = GamePlay.instance._BlockList[3][4]._Block;
		// Writing -0 gives z 0, returning each block and candy to the board plane from the -1.62
		// or -1.33 it was lifted to.
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y,-0);
		candy = GamePlay.instance._BlockList[3][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y,-0);
		
		
		block = GamePlay.instance._BlockList[2][4]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y,-0);
		candy = GamePlay.instance._BlockList[2][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y,-0);
		
		
		
		block = GamePlay.instance._BlockList[3][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y,-0);
		candy = GamePlay.instance._BlockList[3][3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y,-0);
		
		
		
		block = GamePlay.instance._BlockList[3][5]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y,-0);
		candy = GamePlay.instance._BlockList[3][5]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y,-0);
		
		block = GamePlay.instance._BlockList[4][4]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y,-0);
		candy = GamePlay.instance._BlockList[4][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y,-0);


		block = GamePlay.instance._BlockList [3] [3]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		// Each re-added collider is a 0.75 by 0.75 box. Start only destroyed the existing
		// colliders, so their earlier size is not read back.
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2(0.75f, 0.75f);
		
		block = GamePlay.instance._BlockList [3] [5]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2(0.75f, 0.75f);
		
		block = GamePlay.instance._BlockList [2] [5]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2(0.75f, 0.75f);
		
		block = GamePlay.instance._BlockList [1] [4]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2(0.75f, 0.75f);
		
		block = GamePlay.instance._BlockList [2] [3]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2(0.75f, 0.75f);
		// Started by string name, which is also the name StopCoroutine would need.
		StartCoroutine ("Start2");
	}
	/// <summary>
	/// Tears down step one's overlay and builds step two. The dialog build matches Start except for
	/// the body key "helpRocket1" and which cells are lifted and blocked.
	/// </summary>
	private IEnumerator Start2 ()
	{
		Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
		GameObject h = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
		// The Animator is disabled so it does not drive the dialog's scale while iTween shrinks it
		// to 0.05 by 0.15 over 0.25 s.
		h.GetComponent<Animator>().enabled = false;
		
		iTween.ScaleTo(h, iTween.Hash("x", 0.05f, "y", 0.15f , "time", 0.25f));
		yield return new WaitForSeconds(0.1f);
		// Children are destroyed after 0.1 s, before the 0.25 s shrink completes. Destroy takes
		// effect at the end of the frame, so iterating helpRoot's children while destroying them
		// is allowed.
		foreach (Transform child in helpRoot.transform) {
			Destroy(child.gameObject);
		}
		
		GamePlay.instance.canBeSwiped = false;
		
		// Polls each frame until InputController reports input is allowed again, keeping swipes
		// off meanwhile. canBeSwiped is then set false once more after the wait.
		while(!InputController.canInput) {
			yield return null;
		}
		
		GamePlay.instance.canBeSwiped = false;
		
		yield return new WaitForSeconds(0.1f);
		
		GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
		blackBg.transform.SetParent(helpRoot.transform);
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);
		blackBg.transform.localPosition = new Vector3(blackBg.transform.localPosition.x, blackBg.transform.localPosition.y, 160);
		
		GameObject helpDialog = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/HelpBox1"));
		helpDialog.transform.SetParent (helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3(0f,350f,-7.6f);
		helpDialog.GetComponent<RectTransform>().sizeDelta = new Vector2(550,250);

		BlackBgHelp.instance.PortraitPosition = new Vector2(-320,400);
		BlackBgHelp.instance.LandScapePosition = new Vector2(-143,-340);

		if(OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		}
		else
		if(OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}
		
		Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
		helpText.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(425,200);
		helpText.gameObject.AddComponent<LocaleText_uGUI> ();
		helpText.setTextWithID ("helpRocket1");
		helpDialog.GetComponent<RectTransform>().sizeDelta = new Vector2(520,330);
		
		helpText.transform.localPosition = new Vector3(0,-60,-0.2f);
		GameObject lineObj = helpDialog.transform.Find("line").gameObject;
		lineObj.SetActive(true);
		lineObj.transform.localPosition = new Vector3(0,26,0);
		
		GameObject helpCircle = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/HelpCircle"));
		helpCircle.transform.SetParent (helpDialog.transform);
		helpCircle.transform.localPosition = new Vector3(-170,80,0);
		helpCircle.transform.Find("arrow1").GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI","rocket");

		GameObject HelpTitle = helpDialog.transform.Find("HelpTitle").gameObject;
		HelpTitle.SetActive(true);
		HelpTitle.GetComponent<RectTransform>().sizeDelta = new Vector2(350,100);
		HelpTitle.transform.localPosition = new Vector3(50,80,-0.02f);
		helpText = HelpTitle.GetComponent<Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI> ();
		helpText.setTextWithID ("helpRocket0");
		
		// Step two lifts [4][4] at -1.33 and [4][3] at -1.62, each with a mask, and the hand is
		// pointed only at [4][3].
		block = ccms._BlockList [4] [4]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y,-1.33f);
		candy = ccms._BlockList [4] [4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y,-1.33f);
		
		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y,-5.5f);
		
		block = ccms._BlockList [4] [3]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y,-1.62f);
		candy = ccms._BlockList [4] [3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y,-1.33f);
		
		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y,-5.5f);
		

		// Colliders are removed from [4][2] and [3][3]; finish2Start3 restores exactly these two.
		block = ccms._BlockList [4] [2]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());

		block = ccms._BlockList [3] [3]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());

		yield return new WaitForSeconds (0);

		List<BlockManager> blockViewlist = new List<BlockManager> ();
		blockViewlist.Add (GamePlay.instance._BlockList [4] [3]);

		BlackBgHelp.instance.StartCoroutine("HandAnim",blockViewlist);

		yield return new WaitForSeconds (0);
		GamePlay.instance.canBeSwiped = true;
	}
	
	/// <summary>
	/// Ends step two: it resets [4][4] and [4][3] to z 0, restores the two removed colliders at
	/// 0.75 size, and starts Start3.
	/// </summary>
	public void finish2Start3()
	{
		BlackBgHelp.instance.BlackBgBlockDisable();


		block = ccms._BlockList[4][4]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y,-0);
		candy = ccms._BlockList[4][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y,-0);
		
		
		block = ccms._BlockList[4][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y,-0);
		candy = ccms._BlockList[4][3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y,-0);
		
		
		block = ccms._BlockList [4] [2]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2(0.75f, 0.75f);
		
		block = ccms._BlockList [3] [3]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2(0.75f, 0.75f);
		StartCoroutine ("Start3");
	}
	/// <summary>
	/// Builds the final step. It enables swipes right after the 0.1 s wait, before the new overlay
	/// exists, lifts only [4][4] with no mask, and shows a text-only dialog with an OK button.
	/// </summary>
	private IEnumerator Start3 ()
	{
		Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
		GameObject h = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
		h.GetComponent<Animator>().enabled = false;
		
		iTween.ScaleTo(h, iTween.Hash("x", 0.05f, "y", 0.15f , "time", 0.25f));
		yield return new WaitForSeconds(0.1f);
		foreach (Transform child in helpRoot.transform) {
			Destroy(child.gameObject);
		}
		
		GamePlay.instance.canBeSwiped = false;
		
		while(!InputController.canInput) {
			yield return null;
		}
		
		GamePlay.instance.canBeSwiped = false;
		
		yield return new WaitForSeconds(0.1f);
		GamePlay.instance.canBeSwiped = true;
		
		GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
		blackBg.transform.SetParent(helpRoot.transform);
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);
		blackBg.transform.localPosition = new Vector3(blackBg.transform.localPosition.x, blackBg.transform.localPosition.y, 160);
		
		block = ccms._BlockList [4] [4]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y,-1.33f);
		candy = ccms._BlockList [4] [4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y,-1.33f);
		
		GameObject helpDialog = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/HelpBox1"));
		helpDialog.transform.SetParent (helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3(0f,350f,-7.6f);
		// This dialog is taller (370) than the earlier steps' 250 and keeps that size. The
		// landscape position here is (-570, -30) instead of (-143, -340).
		helpDialog.GetComponent<RectTransform>().sizeDelta = new Vector2(550,370);

		BlackBgHelp.instance.PortraitPosition = new Vector2(-320,400);
		BlackBgHelp.instance.LandScapePosition = new Vector2(-570,-30);

		if(OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		}
		else
		if(OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}
		
		
		Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
		helpText.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(425,200);
		helpText.gameObject.AddComponent<LocaleText_uGUI> ();
		helpText.setTextWithID ("helpRocket2");
		helpText.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,-60);
		// The "tag" child is shown in place of the line, circle and title used in the first two
		// steps.
		GameObject tagObj = helpDialog.transform.Find("tag").gameObject;
		tagObj.SetActive(true);
		tagObj.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,100);

		// The button is created 0.5 s later. It is parented by looking up the dialog by name, so
		// the dialog must still be under helpRoot by then.
		Invoke ("GenerateOkBtn", 0.5f);
	}
	
	/// <summary>
	/// Adds a scaled-up OK button inside the step-three dialog. OnTouchUpEvent recognises it only
	/// by the instance name "btnPurple(Clone)" that Instantiate gives it.
	/// </summary>
	private void GenerateOkBtn ()
	{
		GameObject okBtn = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/btnPurple"));
		okBtn.transform.SetParent (helpRoot.transform.Find("HelpBox1(Clone)").transform);
		okBtn.transform.localPosition = new Vector3 (0, -240, 0);
		okBtn.transform.localScale = new Vector3 (1.5f, 1.5f, 1f);
		
		GameObject okBtnTxtObj = okBtn.transform.Find("btnTxt").gameObject;
		Text okBtnTxt = okBtnTxtObj.GetComponent<Text> ();
		okBtnTxt.gameObject.AddComponent<LocaleText_uGUI> ();
		okBtnTxt.setTextWithID ("ok");
	}
	
	private void EnableOkBtn (GameObject okBtn)
	{
		// Scales the button to 1 over 0.4 s with ignoretimescale set, so the tween still runs if
		// time scale is 0.
		iTween.ScaleTo (okBtn, iTween.Hash ("x", 1, "y", 1, "time", 0.4f, "ignoretimescale", true));
	}
	
	private void OnEnable()
	{
		// Touch-up and mouse-up gestures both route to the same handler, so taps and clicks behave
		// alike.
		Gesture.onTouchUpE += new Gesture.TouchUpHandler(OnTouchUpEvent);
		Gesture.onMouse1UpE += new Gesture.Mouse1UpHandler(OnTouchUpEvent);
	}
	private void OnDisable()
	{
		// Unsubscribing with a new delegate instance works because C# delegate equality compares
		// target and method, not the instance.
		Gesture.onTouchUpE -= new Gesture.TouchUpHandler(OnTouchUpEvent);
		Gesture.onMouse1UpE -= new Gesture.Mouse1UpHandler(OnTouchUpEvent);
	}
	
	/// <summary>
	/// Acts only on a release over the OK button while canBeSwiped is true. Releases anywhere else,
	/// including over the board, are ignored here.
	/// </summary>
	void OnTouchUpEvent(Vector2 pos)
	{
		
		Ray ray = boardCam.ScreenPointToRay(pos);
		// Casts a 2D ray from the camera ray's origin along its direction, up to distance 10,
		// using layer mask 256. The first collider hit decides the outcome.
		RaycastHit2D hit2d = Physics2D.Raycast((Vector2)ray.origin, (Vector2)ray.direction, 10f, 256);
		if (hit2d.collider != null && hit2d.transform.name.Equals("btnPurple(Clone)") && GamePlay.instance.canBeSwiped ) 
		{

			// Input is blocked for 0.5 s and the tap goes to the UI controller with a null sender.
			// helpRocketStage is zeroed through ccms, and finishThisHelp zeroes it again through
			// GamePlay.instance.
			InputController.instance.DisableInputForDelay(0.5f);
			GameUIController.instance.OnButtonTap (null, true);
			ccms.helpRocketStage = 0;
			// callMe and finishThisHelp run side by side: one clears the overlay and the help
			// flag, the other destroys helpRoot and this component.
			StartCoroutine("callMe");

			StartCoroutine ("finishThisHelp");

			
		}
	}

	/// <summary>
	/// Repeats the step teardown for the final dialog and clears helpIsOn immediately, before its
	/// 0.1 s wait.
	/// </summary>
	private IEnumerator callMe()
	{
		Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
		GameObject h = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
		h.GetComponent<Animator>().enabled = false;
		
		iTween.ScaleTo(h, iTween.Hash("x", 0.05f, "y", 0.15f , "time", 0.25f));
		GamePlay.instance.helpIsOn = false;
		yield return new WaitForSeconds(0.1f);
		foreach (Transform child in helpRoot.transform) {
			Destroy(child.gameObject);
		}
	}

	private IEnumerator finishThisHelp()
	{
		// canBeSwiped is cleared, then restored after the same 0.1 s wait that callMe uses. This
		// component and helpRoot are then queued for destruction, which also stops any of its
		// coroutines still running.
		GamePlay.instance.canBeSwiped = false;
		
		GamePlay.instance.canBeSwiped = false;
		
		yield return new WaitForSeconds(0.1f);

		GamePlay.instance.canBeSwiped = true;

		Destroy (helpRoot);
		Destroy (transform.GetComponent<HelpRocket> ());
		GamePlay.instance.helpRocketStage = 0;
	
	}
}
