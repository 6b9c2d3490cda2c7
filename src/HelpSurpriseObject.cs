/*
 * Runs a two-step tutorial for the surprise object on a fixed board layout. Start builds a help
 * root under the gameplay canvas, dims the board, pulls cells [2][4], [3][4], [4][4] and [4][5]
 * forward with masks, and removes colliders from seven cells around them. It then shows the first
 * localized dialog and starts a hand animation. finish1Start2 undoes the cell changes and runs
 * Start2, which clears the first dialog, waits for GamePlay.canBeSwiped to turn true, and shows a
 * second dialog whose OK button appears half a second later. A tap on that button, caught through
 * the Gesture up events, runs callMe to tear everything down and remove this component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;
using DG.Tweening;

public class HelpSurpriseObject:MonoBehaviour
{
	/// <summary>
	/// Scratch reference reused for each cell whose block is moved or whose collider is removed or
	/// re-added.
	/// </summary>
	private Transform block;
    /// <summary>
    /// Candy transform of the cell being processed, reused the same way as block.
    /// </summary>
    private Transform candy;
	/// <summary>
	/// Holds only the latest BgBoxMask instance; every mask is parented to helpRoot and goes away
	/// with it.
	/// </summary>
	private GameObject maskBg;
    /// <summary>
    /// Parent of every help object this component creates, so Start2, GenerateOkBtn and callMe can
    /// find pieces by clone name and clear them by destroying its children.
    /// </summary>
    private GameObject helpRoot;
	private Transform block1;
	private Transform block2;
	/// <summary>
	/// Camera whose screen rays are used in OnTouchUpEvent to hit the OK button.
	/// </summary>
	Camera boardCam;

	/// <summary>
	/// Runs as a coroutine so that the hand animation and the canBeSwiped change happen on later
	/// frames, after the dialog is built.
	/// </summary>
	IEnumerator Start()
	{
		// Requires an active object named Camera-Gameplay that has a Camera, since the lookup is
		// by name.
		boardCam = GameObject.Find("Camera-Gameplay").GetComponent<Camera>();

		// Takes GamePlay from this same GameObject, so this component must sit on the object that
		// carries GamePlay.
		GamePlay.instance = transform.GetComponent<GamePlay>();
        
		helpRoot = new GameObject("HelpSurpriseObject");
        helpRoot.AddComponent<RectTransform>();
        // The root hangs under the canvas child named GamePlay; the z of -401 sets the depth of
        // the whole help layer inside it.
        helpRoot.transform.SetParent(GameUIController.instance.UICanvas.transform.Find("GamePlay").transform);

        helpRoot.transform.localPosition = new Vector3(0,0,-401);
        helpRoot.transform.localScale  = Vector3.one;
		helpRoot.AddComponent<PowerHide> ();

        GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
        blackBg.transform.SetParent(helpRoot.transform);
        // Only z is zeroed here; the prefab's anchored x and y are kept.
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);
        var tempV3 = blackBg.transform.Find("BlackBg").localPosition;
        blackBg.transform.Find("BlackBg").localPosition = new Vector3(tempV3.x, tempV3.y, -1.1f); // BG behind block
        blackBg.transform.localPosition = new Vector3(blackBg.transform.localPosition.x, blackBg.transform.localPosition.y, 160); // BG infront Candy
        
        /** set Help Mask Bg for row 3  */

		block1 = GamePlay.instance._BlockList[2][4]._Block; // blocklist [row][column] 

		// Each highlighted cell gets block and candy at z -2 and a BgBoxMask at its x and y with z
		// -5.5; finish1Start2 sets these block and candy z values back to 0.
		block1.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -2);
		candy = GamePlay.instance._BlockList [2][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2);

		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block1.localPosition.x, block1.localPosition.y, -5.5f);


		/** set Help Mask Bg for column blocks in 4th row */

		block = GamePlay.instance._BlockList[3][4]._Block;

		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
		candy = GamePlay.instance._BlockList [3][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2);

		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -5.5f);

		block = GamePlay.instance._BlockList[4][4]._Block;

		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
		candy = GamePlay.instance._BlockList [4][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2);

		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -5.5f);

		block = GamePlay.instance._BlockList[4][5]._Block;

		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
		candy = GamePlay.instance._BlockList [4][5]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2);

		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -5.5f);

		// Seven cells lose their BoxCollider2D: [2][4], [3][4], [3][5], [4][3], [4][6], [5][4] and
		// [5][5]. Cells [4][4] and [4][5], the pair the hand animation points at, keep theirs, and
		// finish1Start2 adds the removed ones back.
		block = GamePlay.instance._BlockList[2][4]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());

		block = GamePlay.instance._BlockList[3][4]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());

		block = GamePlay.instance._BlockList[3][5]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());

		block = GamePlay.instance._BlockList[4][3]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());

		block = GamePlay.instance._BlockList[4][6]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());

		block = GamePlay.instance._BlockList[5][4]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());

		block = GamePlay.instance._BlockList[5][5]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		
		
        // The local position set here only remains for orientations other than LandscapeLeft and
        // Portrait; those two overwrite the anchored position below.
        GameObject helpDialog = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
        helpDialog.transform.SetParent(helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3(0, 350, -7.6f);
        helpDialog.GetComponent<RectTransform>().sizeDelta = new Vector2(550, 300);
		// Height over width: 2340x1080 gives about 2.17, above 1.9, so the portrait y is 400,
		// while 1920x1080 gives about 1.78, so y is 300.
		float screenAspect = (float)Screen.height / (float)Screen.width;
        if (screenAspect > 1.9)
        {
            BlackBgHelp.instance.PortraitPosition = new Vector2(-330, 400);
        }
        else
        {
            BlackBgHelp.instance.PortraitPosition = new Vector2(-330, 300);
        }

        // These positions live on the BlackBgHelp singleton and stay there until Start2 replaces
        // them.
        BlackBgHelp.instance.LandScapePosition = new Vector2(-230, -350);
        if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
        }
        else if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;

        }

        // Start2 rebuilds the same child layout, differing only in the text ID and the positions.
        Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
        helpText.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -30);
        helpText.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(500, 170);
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        helpText.setTextWithID("SurpriseObjectHelp1");

        GameObject lineObj = helpDialog.transform.Find("line").gameObject;
        lineObj.transform.localPosition = new Vector3(0, 70, 0);
        lineObj.SetActive(true);

        GameObject HelpTitle = helpDialog.transform.Find("HelpTitle").gameObject;
        HelpTitle.SetActive(true);
        HelpTitle.GetComponent<RectTransform>().sizeDelta = new Vector2(450, 50);
        HelpTitle.transform.localPosition = new Vector3(0, 100, -0.02f);
        helpText = HelpTitle.GetComponent<Text>();
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        helpText.setTextWithID("SurpriseObjectName");

		// A zero-second WaitForSeconds still suspends the coroutine, so the hand animation starts
		// on a later frame than the dialog setup.
		yield return new WaitForSeconds(0f);

		/** show help hand animation over block */
		List<BlockManager> blockViewlist =new List<BlockManager>();
		blockViewlist.Add( GamePlay.instance._BlockList[4][4]);
		blockViewlist.Add( GamePlay.instance._BlockList[4][5]);
		// Started by name on the BlackBgHelp instance, so it runs on that object rather than this
		// one; it receives cells [4][4] and [4][5].
		BlackBgHelp.instance.StartCoroutine ("HandAnim", blockViewlist);

		yield return new WaitForSeconds(0f);
		// Set last, after another frame, so it turns true only once the whole first step is in
		// place.
		GamePlay.instance.canBeSwiped = true;
	}

	/// <summary>
	/// Ends step one: it calls BlackBgBlockDisable, returns the four highlighted cells to z 0,
	/// re-adds colliders to the seven cells stripped in Start, then starts Start2.
	/// </summary>
	public void finish1Start2()
	{
		BlackBgHelp.instance.BlackBgBlockDisable ();

		block = GamePlay.instance._BlockList[2][4]._Block;

		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList [2][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

		block = GamePlay.instance._BlockList[3][4]._Block;

		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList [3][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

		block = GamePlay.instance._BlockList[4][4]._Block;

		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList [4][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

		block = GamePlay.instance._BlockList[4][5]._Block;

		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList [4][5]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);



		block = GamePlay.instance._BlockList[2][4]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		// Re-added colliders are 0.75 by 0.75, whatever size they had before Start removed them.
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);


		block = GamePlay.instance._BlockList[3][4]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

		block = GamePlay.instance._BlockList[3][5]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

		block = GamePlay.instance._BlockList[4][3]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

		block = GamePlay.instance._BlockList[4][6]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

		block = GamePlay.instance._BlockList[5][4]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

		block = GamePlay.instance._BlockList[5][5]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

		// Start2 needs helpRoot to still hold the first BlackBgHelp and HelpBox1 clones, because
		// it finds them by name.
		StartCoroutine ("Start2");
	}

	IEnumerator Start2()
	{
		// Relies on the clone names Unity gives instantiated prefabs; if either object is missing,
		// Find returns null and the call throws.
		Destroy (helpRoot.transform.Find ("BlackBgHelp(Clone)").gameObject);

		GameObject h = helpRoot.transform.Find ("HelpBox1(Clone)").gameObject;
		h.GetComponent<Animator>().enabled = false;
		// The shrink is set to take 0.25 s, but the children are destroyed after 0.1 s, so the
		// dialog is gone partway through it.
		iTween.ScaleTo(h, iTween.Hash("x", 0.05f, "y", 0.15f, "time", 0.25f));

		yield return new WaitForSeconds(0.1f);
		// Destroy takes effect at the end of the frame, so destroying children inside this loop
		// does not change the set being iterated.
		foreach (Transform child in helpRoot.transform)
		{
			Destroy(child.gameObject);
		}



		// Clears the flag, polls each frame until other code sets it true, then clears it again so
		// that it stays false until GenerateOkBtn sets it.
		GamePlay.instance.canBeSwiped = false;

		while (!GamePlay.instance.canBeSwiped)
		{
			yield return null;
		}
		GamePlay.instance.canBeSwiped = false;

		yield return new WaitForSeconds(0.1f);


		// The second dialog reuses Start's prefabs and layout with other positions; this
		// background root is not moved to z 160.
		GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
		blackBg.transform.SetParent(helpRoot.transform);
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);
		var tempV3 = blackBg.transform.Find("BlackBg").localPosition;
		blackBg.transform.Find("BlackBg").localPosition = new Vector3(tempV3.x, tempV3.y, -1.1f); // BG behind block

		GameObject helpDialog = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
		helpDialog.transform.SetParent(helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3(0, 350, -7.6f);
		helpDialog.GetComponent<RectTransform>().sizeDelta = new Vector2(550, 300);

		float screenAspect = (float)Screen.height / (float)Screen.width;
		// Both branches give (-330, 60), so here the aspect ratio does not change the portrait
		// position.
		if (screenAspect > 1.9)
		{
			BlackBgHelp.instance.PortraitPosition = new Vector2(-330, 60);
		}
		else
		{
			BlackBgHelp.instance.PortraitPosition = new Vector2(-330, 60);
		}

		BlackBgHelp.instance.LandScapePosition = new Vector2(-230, -80);
		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		}
		else if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;

		}


		Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
		helpText.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -30);
		helpText.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(500, 170);
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		helpText.setTextWithID("SurpriseObjectHelp2");

		GameObject lineObj = helpDialog.transform.Find("line").gameObject;
		lineObj.transform.localPosition = new Vector3(0, 70, 0);
		lineObj.SetActive(true);

		GameObject HelpTitle = helpDialog.transform.Find("HelpTitle").gameObject;
		HelpTitle.SetActive(true);
		HelpTitle.GetComponent<RectTransform>().sizeDelta = new Vector2(450, 50);
		HelpTitle.transform.localPosition = new Vector3(0, 100, -0.02f);
		helpText = HelpTitle.GetComponent<Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		helpText.setTextWithID("SurpriseObjectName");



		yield return new WaitForSeconds(0);


		// The OK button arrives 0.5 s after the second dialog, and GenerateOkBtn then sets
		// canBeSwiped back to true.
		Invoke ("GenerateOkBtn", 0.5f);	
	}

	/// <summary>
	/// Places the OK button inside the second HelpBox1 clone; the first clone was destroyed frames
	/// earlier, so Find returns the new one. OnTouchUpEvent matches this button by its clone name.
	/// </summary>
	void GenerateOkBtn()
	{
		GameObject helpOkBtn = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/btnPurple"));
		helpOkBtn.transform.SetParent(helpRoot.transform.Find("HelpBox1(Clone)").transform);
		helpOkBtn.transform.localPosition = new Vector3(0, -240, 0);
		helpOkBtn.transform.localScale = new Vector3(1.5f,1.5f,1);
		GameObject helpOkBtnTxt = helpOkBtn.transform.Find("btnTxt").gameObject;
		Text helpBtnText = helpOkBtnTxt.GetComponent<Text>();
		helpBtnText.gameObject.AddComponent<LocaleText_uGUI>();
		helpBtnText.setTextWithID("ok");
		GamePlay.instance.canBeSwiped = true;
	}

	void OnEnable()
	{
		// The touch-up and mouse-up events both route to the same handler.
		Gesture.onTouchUpE += new Gesture.TouchUpHandler(OnTouchUpEvent);
		Gesture.onMouse1UpE += new Gesture.Mouse1UpHandler(OnTouchUpEvent);
	}
	void OnDisable()
	{
		
		GamePlay.instance.helpSurpriseObject = 0;
		// Removing a newly built delegate still detaches the handler, because C# delegates compare
		// equal by target and method.
		Gesture.onTouchUpE -= new Gesture.TouchUpHandler(OnTouchUpEvent);
		Gesture.onMouse1UpE -= new Gesture.Mouse1UpHandler(OnTouchUpEvent);
	}
	void OnTouchUpEvent(Vector2 pos)
	{
		// The 3D ray origin and direction are narrowed to Vector2 for Physics2D, with distance 10;
		// only colliders on layer 8 are hit.
		Ray ray = boardCam.ScreenPointToRay(pos);
		RaycastHit2D ht = Physics2D.Raycast(ray.origin, ray.direction, 10, 1 << 8);
		if (ht.collider != null)
		{			
			// Only the OK button clone responds, and only while InputController allows input. The
			// 0.5 s input pause is longer than callMe's 0.3 s and 0.1 s waits together.
			if (ht.transform.name.Equals ("btnPurple(Clone)" ) && InputController.canInput) {
				
				InputController.Instance.DisableInputForDelay (0.5f);
				GamePlay.instance.helpSurpriseObject = 0;
				GameUIController.instance.OnButtonTap(ht.transform, true);
				StartCoroutine("callMe");
			}
		}
	}
	/// <summary>
	/// Tears down step two: after 0.3 s it removes the dark background, shrinks the dialog and
	/// clears helpIsOn, then after 0.1 s destroys every child, helpRoot and this component.
	/// </summary>
	IEnumerator callMe()
	{
        yield return new WaitForSeconds(0.3f);

		Destroy (helpRoot.transform.Find ("BlackBgHelp(Clone)").gameObject);

		GameObject h = helpRoot.transform.Find ("HelpBox1(Clone)").gameObject;
		h.GetComponent<Animator>().enabled = false;
		iTween.ScaleTo(h, iTween.Hash("x", 0.05f, "y", 0.15f, "time", 0.25f));

		GamePlay.instance.helpIsOn = false;
		yield return new WaitForSeconds(0.1f);

		foreach (Transform child in helpRoot.transform)
		{
			Destroy(child.gameObject);
		}

		Destroy (helpRoot); 
		// Destroying this component triggers OnDisable, which resets helpSurpriseObject and
		// removes the gesture handlers.
		Destroy(gameObject.transform.GetComponent<HelpSurpriseObject>());
    }

}
