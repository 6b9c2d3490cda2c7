/*
 * Runs a one-time tutorial overlay for one power-up on the gameplay board, driven by the
 * GameObject that also holds GamePlay. The Start coroutine builds a UI root with a dark
 * background, a help dialog and a mask over each of five highlighted tiles. It sets the z of those
 * tiles and their candies to -2, removes the colliders from five other tiles, starts the hand
 * animation and then lets the player swipe. An external caller must later invoke finish1Start2,
 * which sets the z values back to 0, rebuilds the colliders and starts Start2. Start2 tears down
 * the overlay and removes this component.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LannoLin.Controllers;
using UnityEngine.UI;

// ReSharper disable once CheckNamespace
public class HelpPowerCharger : MonoBehaviour
{
	/// <summary>
	/// Reused as a scratch reference for whichever tile is being changed.
	/// </summary>
	private Transform block;
	/// <summary>
	/// Scratch reference, overwritten for each tile's candy.
	/// </summary>
	private Transform candy;
	/// <summary>
	/// Holds only the most recently created mask; the others are reached and destroyed through
	/// helpRoot's children in Start2.
	/// </summary>
	private GameObject maskBg;

	/// <summary>
	/// Parent of every object this tutorial creates, so Start2 can remove them all by destroying
	/// its children and then itself.
	/// </summary>
	private GameObject helpRoot;

	private Transform block1;
	private Transform block2;

	private Camera boardCam;


	// Use this for initialization
	private IEnumerator Start()
	{
		// Assigned here but not read again in this class.
		boardCam = GameObject.Find("Camera-Gameplay").GetComponent<Camera>();
		
		// Points the shared GamePlay singleton at this GameObject's GamePlay component, so every
		// later GamePlay.instance access reads this board.
		GamePlay.instance = transform.GetComponent<GamePlay>();

		// A plain GameObject gets a RectTransform so it can sit inside the uGUI canvas under the
		// "GamePlay" child.
		helpRoot = new GameObject("HelpPowerCharger");
		helpRoot.AddComponent<RectTransform>();
		helpRoot.transform.SetParent(GameUIController.instance.UICanvas.transform.Find("GamePlay").transform);
		helpRoot.transform.localPosition = new Vector3(0, 0, -401);
		helpRoot.transform.localScale = Vector3.one;

		helpRoot.AddComponent<PowerHide>();

		GameObject blackBg = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
		
		blackBg.transform.SetParent(helpRoot.transform);

		// Resets only the anchored z to 0 and keeps the prefab's x and y; the z of the
		// localPosition is then set to 160 separately below.
		blackBg.GetComponent<RectTransform>().anchoredPosition3D =
			new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x,
				blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);

		var posz1 = blackBg.transform.Find("BlackBg").localPosition;

		blackBg.transform.Find("BlackBg").localPosition = new Vector3(posz1.x, posz1.y, -1.1f);
		blackBg.transform.localPosition = new Vector3(blackBg.transform.localPosition.x, blackBg.transform.localPosition.y, 160);
		
		
		// Highlights tile [0][4]: its block and candy get a z of -2, and a mask is placed at the
		// block's x/y with a z of -5.5. The same three steps repeat for tiles [1][3], [1][4],
		// [1][5] and [3][4].
		block1 = GamePlay.instance._BlockList[0][4]._Block;
		block1.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -2f);
		candy = GamePlay.instance._BlockList[0][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2f);
		maskBg = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -5.5f);
	   
		block2 = GamePlay.instance._BlockList[1][3]._Block;
		block2.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -2f);
		candy = GamePlay.instance._BlockList[1][3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2f);
		maskBg = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -5.5f);
				
		block = GamePlay.instance._BlockList[1][4]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2f);
		candy = GamePlay.instance._BlockList[1][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2f);
		maskBg = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);
				
		block = GamePlay.instance._BlockList[1][5]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2f);
		candy = GamePlay.instance._BlockList[1][5]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2f);
		maskBg = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);
		
		block = GamePlay.instance._BlockList[3][4]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2f);
		candy = GamePlay.instance._BlockList[3][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2f);
		maskBg = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);
		
		// Removes the colliders from tiles [0][3], [0][5], [1][3], [1][5] and [2][4].
		// finish1Start2 adds colliders back to exactly these five tiles. Tiles [1][3] and [1][5]
		// are both highlighted and made non-clickable.
		block = GamePlay.instance._BlockList[0][3]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[0][5]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[1][3]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[1][5]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = GamePlay.instance._BlockList[2][4]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		
		GameObject helpDialog = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
		
		helpDialog.transform.SetParent(helpRoot.transform);
		// The dialog is parented under helpRoot first, so this position and size are relative to
		// that root.
		helpDialog.transform.localPosition = new Vector3(0, 350, -7.6f);
		helpDialog.GetComponent<RectTransform>().sizeDelta = new Vector2(550, 330);

		// Height divided by width, so taller portrait screens give larger values. For example,
		// 1080x2340 gives about 2.17, which is above 1.9 and selects (-330,-180). 1080x1920 gives
		// about 1.78 and selects (-330,-230).
		float screenAspect = (float) Screen.height / (float) Screen.width;
		
		if(screenAspect > 1.9)
		{			
			BlackBgHelp.instance.PortraitPosition = new Vector2(-330, -180);
		}
		else
		{
			BlackBgHelp.instance.PortraitPosition = new Vector2(-330, -230);
		}
		
		// Both positions are stored on BlackBgHelp so the orientation can be applied now and read
		// back from there.
		BlackBgHelp.instance.LandScapePosition = new Vector2(-230, -300);

		// Only LandscapeLeft and Portrait move the dialog; any other orientation keeps the
		// prefab's own anchored position.
		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		}
		else if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}

		Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
		helpText.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -40);
		helpText.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(450, 200);
		// The LocaleText_uGUI component is added before setTextWithID is called on the Text.
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		helpText.setTextWithID("PowerChargerHelp");
		

		var lineObj = helpDialog.transform.Find("line").gameObject;
		lineObj.transform.localPosition = new Vector3(0, 70, 0);
		lineObj.SetActive(true);


		var HelpTitle = helpDialog.transform.Find("HelpTitle").gameObject;
		HelpTitle.SetActive(true);
		HelpTitle.GetComponent<RectTransform>().sizeDelta = new Vector2(450, 50);
		HelpTitle.transform.localPosition = new Vector3(0, 110, -0.02f);
		// helpText is reused for the title, which gets its own LocaleText_uGUI and localization
		// ID.
		helpText = HelpTitle.GetComponent<Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		helpText.setTextWithID("PowerChargerName");
		
		
		// A zero-second wait still suspends the coroutine until a later frame, so the objects
		// created above exist before the hand animation starts.
		yield return new  WaitForSeconds(0);
		
		// Tiles [0][4] and [1][4] are passed to HandAnim, two of the five highlighted tiles.
		List<BlockManager> blockViewlist = new List<BlockManager>();
		blockViewlist.Add(GamePlay.instance._BlockList[0][4]);
		blockViewlist.Add(GamePlay.instance._BlockList[1][4]);
		
		// HandAnim is started by name on the BlackBgHelp instance, so it runs on that object and
		// not on this component.
		BlackBgHelp.instance.StartCoroutine("HandAnim", blockViewlist);
		
		yield return new WaitForSeconds(0);

		// Swiping is enabled only after the overlay and the animation have been set up.
		GamePlay.instance.canBeSwiped = true;
	}

	/// <summary>
	/// Sets the z of the five highlighted blocks and candies back to 0 and gives the five tiles
	/// stripped in Start new 0.75 by 0.75 colliders. It must run after Start, because Start2 looks
	/// up objects that Start created under helpRoot.
	/// </summary>
	public void finish1Start2()
	{
		BlackBgHelp.instance.BlackBgBlockDisable();
		
		block = GamePlay.instance._BlockList[0][4]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList[0][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
		
		block = GamePlay.instance._BlockList[1][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList[1][3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
		
		block = GamePlay.instance._BlockList[1][4]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList[1][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
		
		block = GamePlay.instance._BlockList[1][5]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList[1][5]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
		
		block = GamePlay.instance._BlockList[3][4]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList[3][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
		
		block = GamePlay.instance._BlockList[0][3]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);	
		block = GamePlay.instance._BlockList[0][5]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		block = GamePlay.instance._BlockList[1][3]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		block = GamePlay.instance._BlockList[1][5]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		block = GamePlay.instance._BlockList[2][4]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		
		// Start2 is started by name, so renaming that method would stop it from being found.
		StartCoroutine("Start2");
	}
	
	private IEnumerator Start2(){
		// Finds objects by the "(Clone)" suffix Unity adds to instantiated prefabs. If an object
		// is not found, .gameObject throws.
		Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);

		var helpDialog = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
		
		// The Animator is disabled so it cannot write the dialog's scale while iTween shrinks it
		// over 0.25 seconds.
		helpDialog.GetComponent<Animator>().enabled = false;
		iTween.ScaleTo(helpDialog,iTween.Hash("x", 0.05f, "y", 0.15f, "time", 0.25f));

		// helpIsOn is cleared before the wait, so gameplay sees the help as finished while the
		// dialog is still shrinking.
		GamePlay.instance.helpIsOn = false;
		yield return new WaitForSeconds(0.1f);
		
		// Unity defers Destroy to the end of the frame, so the children can be destroyed while the
		// loop is still enumerating them.
		foreach (Transform child in helpRoot.transform) {
			Destroy(child.gameObject);
		}
		
		Destroy(helpRoot);
		// Only this component is removed; the GameObject and its GamePlay component stay.
		Destroy(transform.GetComponent<HelpPowerCharger>());
		
	}
}
