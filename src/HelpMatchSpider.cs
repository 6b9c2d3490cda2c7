/*
 * Runs a two-stage guided tutorial on the game board from a component on the same object as
 * GamePlay. Start builds stage one: it lifts five cells and their candies, puts a mask on each
 * under a dark overlay, strips colliders from six bordering cells, shows a hint box with a hand
 * animation, then allows swiping. Other code calls finish1Start2, which restores those cells and
 * runs Start2. Start2 waits for canBeSwiped to be set true elsewhere, then builds stage two and, a
 * second later, an OK button. Tapping that button leads to finish2End, which restores the cells,
 * destroys the helpRoot hierarchy and removes this component.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using LannoLin.Controllers;

public class HelpMatchSpider: MonoBehaviour
{
	/// <summary>
	/// Scratch reference reused for each block being lifted, restored or stripped of its collider;
	/// its value only matters between adjacent statements.
	/// </summary>
	private Transform block;
	/// <summary>
	/// Scratch reference to the candy transform of the cell currently being lifted or restored.
	/// </summary>
	private Transform candy;
	/// <summary>
	/// Holds only the most recently created mask; earlier masks are reached as helpRoot's children
	/// when a stage is torn down.
	/// </summary>
	private GameObject maskBg;
	/// <summary>
	/// Parent of every overlay, mask, dialog and button this class creates, so clearing a stage
	/// means destroying its children.
	/// </summary>
	private GameObject helpRoot;
	private Transform block1;
	/// <summary>
	/// Set to the first lifted cell of each stage and used to place that cell's mask.
	/// </summary>
	private Transform block2;
	/// <summary>
	/// Camera that turns tap positions into rays; it is found by name in Start.
	/// </summary>
	private Camera boardCam;

	public HelpMatchSpider()
	{

	}
	/// <summary>
	/// Both gesture events route to the same handler, and OnDisable removes the handler from both.
	/// </summary>
	void OnEnable () {
		Gesture.onTouchUpE += OnTouchUpEvent;
		Gesture.onMouse1UpE += OnTouchUpEvent;
	}
	/// <summary>
	/// Also runs when callfinish2End destroys this component, which resets helpSpiderStage and
	/// unhooks the gesture handlers.
	/// </summary>
	void OnDisable(){
		GamePlay.instance.helpSpiderStage = 0;
		Gesture.onTouchUpE -= OnTouchUpEvent;
		Gesture.onMouse1UpE -= OnTouchUpEvent;
	}
	/// <summary>
	/// Casts a 2D ray from the board camera through the released point against layer 8 only, up to
	/// 10 units. Only a hit on the OK button instance, named with Unity's (Clone) suffix, ends the
	/// tutorial, and only while InputController allows input.
	/// </summary>
	void OnTouchUpEvent(Vector2 pos){
		Ray castPoint = boardCam.ScreenPointToRay(pos);
		RaycastHit2D hit;

		hit = Physics2D.Raycast (castPoint.origin, castPoint.direction, 10f, 1<<8);

		if (hit.collider != null) {
			if (hit.transform.name.Equals("btnPurple(Clone)") && InputController.canInput == true) {

				// The 0.5 s input lock matches the delay before finish2End runs.
				InputController.instance.DisableInputForDelay (0.5f);
				GameUIController.instance.OnButtonTap (null, true);
				GamePlay.instance.helpSpiderStage = 0;
				Invoke ("finish2End", 0.5f);

			}
		}
	}	

	/// <summary>
	/// Runs as a coroutine so the hand animation and the swipe enable happen on later frames, after
	/// stage one's objects exist.
	/// </summary>
	IEnumerator Start()
	{
		boardCam = GameObject.Find ("Camera-Gameplay").GetComponent<Camera> ();
		// Points the shared GamePlay.instance at the GamePlay component on this same object; every
		// _BlockList lookup below depends on it.
		GamePlay.instance = transform.GetComponent<GamePlay> ();
		helpRoot = new GameObject("HelpMatchSpider");
		helpRoot.AddComponent<RectTransform> ();
		// helpRoot hangs under the canvas's GamePlay child at local z -401, and its children's
		// local z values are relative to it.
		helpRoot.transform.SetParent (GameUIController.instance.UICanvas.transform.Find ("GamePlay").transform);
		helpRoot.transform.localPosition = new Vector3 (0, 0, -401);
		helpRoot.transform.localScale = Vector3.one;
		helpRoot.AddComponent<PowerHide>();
		GameObject blackBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BlackBgHelp"));
		blackBg.transform.SetParent (helpRoot.transform);
		// The final local z of the overlay is 160 relative to helpRoot.
		blackBg.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (blackBg.GetComponent<RectTransform> ().anchoredPosition.x, blackBg.GetComponent<RectTransform> ().anchoredPosition.y, 0);
		blackBg.transform.localPosition = new Vector3 (blackBg.transform.localPosition.x, blackBg.transform.localPosition.y, 160);

		// Lifts the stage-one cells [3][2], [4][2], [4][3], [5][2] and [6][2], block and candy, to
		// local z -1.33, with a mask at each cell's x,y and z -5.5 under helpRoot. finish1Start2
		// sets exactly these five back to z 0.
		block2 = GamePlay.instance._BlockList[3][2]._Block;
		block2.localPosition = new Vector3(block2.localPosition.x,block2.localPosition.y,-1.33f);
		candy = GamePlay.instance._BlockList[3][2]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-1.33f);
		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block2.localPosition.x, block2.localPosition.y, -5.5f);

		block = GamePlay.instance._BlockList[4][2]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-1.33f);
		candy = GamePlay.instance._BlockList[4][2]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-1.33f);
		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -5.5f);


		block = GamePlay.instance._BlockList[4][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-1.33f);
		candy = GamePlay.instance._BlockList[4][3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-1.33f);
		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -5.5f);


		block = GamePlay.instance._BlockList[5][2]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-1.33f);
		candy = GamePlay.instance._BlockList[5][2]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-1.33f);
		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -5.5f);


		block = GamePlay.instance._BlockList[6][2]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-1.33f);
		candy = GamePlay.instance._BlockList[6][2]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-1.33f);
		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -5.5f);

		// Removes the BoxCollider2D from six cells bordering the lifted group ([2][2], [3][3],
		// [4][1], [4][4], [5][1], [5][3]), so 2D raycasts cannot hit them during this stage.
		// finish1Start2 adds them back at 0.75 x 0.75.
		block = GamePlay.instance._BlockList[2][2]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());
		block = GamePlay.instance._BlockList[3][3]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());
		block = GamePlay.instance._BlockList[4][1]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());
		block = GamePlay.instance._BlockList[4][4]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());
		block = GamePlay.instance._BlockList[5][1]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());
		block = GamePlay.instance._BlockList[5][3]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());

		// Hint box is sized 550 x 250 at local (0, 350, -7.6). Its anchored position then comes
		// from BlackBgHelp by orientation; in any orientation other than LandscapeLeft or Portrait
		// it keeps the local position set here.
		GameObject helpDialog = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/HelpBox1"));
		helpDialog.transform.SetParent (helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3 (0, 350, -7.6f);
		helpDialog.GetComponent<RectTransform> ().sizeDelta = new Vector2 (550, 250);
		// Written to BlackBgHelp, not only applied to this box; Start2 later overwrites the
		// landscape value with (-200, 80).
		BlackBgHelp.instance.PortraitPosition = new Vector2 (-320, 250);
		BlackBgHelp.instance.LandScapePosition = new Vector2 (-320, 130);
		if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		} else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait) {
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}

		Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text> ();
		helpText.gameObject.GetComponent<RectTransform> ().sizeDelta = new Vector2 (450, 200);
		// The text is set by ID after LocaleText_uGUI is added to the same object.
		helpText.gameObject.AddComponent<LocaleText_uGUI> ();
		helpText.setTextWithID("txtHintSpider");

		// A zero-second wait still yields to a later frame, so the hand animation starts after the
		// objects above are in place.
		yield return new WaitForSeconds (0);
		// The hand animation gets cells [4][2] and [4][3]. The coroutine is started by name on
		// BlackBgHelp, so it runs on that object, and a wrong name would only show up at runtime.
		List<BlockManager> blockViewlist = new List<BlockManager> ();
		blockViewlist.Add (GamePlay.instance._BlockList [4] [2]);				
		blockViewlist.Add (GamePlay.instance._BlockList [4] [3]);		
		BlackBgHelp.instance.StartCoroutine ("HandAnim", blockViewlist);

		yield return new WaitForSeconds (0);
		// Swiping is allowed only once the overlay and hint are shown; Start2 later reuses this
		// flag as its signal to continue.
		GamePlay.instance.canBeSwiped = true;


	}	
	/// <summary>
	/// Called from outside this class to end stage one. It drops the five lifted cells back to z 0,
	/// restores colliders on the six border cells and hands off to Start2. The masks and dialog are
	/// left for Start2 to remove.
	/// </summary>
	public void finish1Start2(){
		BlackBgHelp.instance.BlackBgBlockDisable ();
		block = GamePlay.instance._BlockList[3][2]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);
		candy = GamePlay.instance._BlockList[3][2]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);
		block = GamePlay.instance._BlockList[4][2]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);
		candy = GamePlay.instance._BlockList[4][2]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);
		block = GamePlay.instance._BlockList[4][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);
		candy = GamePlay.instance._BlockList[4][3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);

		block = GamePlay.instance._BlockList[5][2]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);
		candy = GamePlay.instance._BlockList[5][2]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);
		block = GamePlay.instance._BlockList[6][2]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);
		candy = GamePlay.instance._BlockList[6][2]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);

		// Each restored collider is 0.75 x 0.75 in the block's local units, sized through
		// GetComponent after AddComponent.
		block = GamePlay.instance._BlockList[2][2]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size =new Vector2 (0.75f,0.75f); ;
		block = GamePlay.instance._BlockList[3][3]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size =new Vector2 (0.75f,0.75f); ;
		block = GamePlay.instance._BlockList[4][1]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size =new Vector2 (0.75f,0.75f); ;
		block = GamePlay.instance._BlockList[4][4]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size =new Vector2 (0.75f,0.75f); ;
		block = GamePlay.instance._BlockList[5][1]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size =new Vector2 (0.75f,0.75f); ;
		block = GamePlay.instance._BlockList[5][3]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size =new Vector2 (0.75f,0.75f); ;
		StartCoroutine ("Start2");

	}

	/// <summary>
	/// Stage two. It first shrinks and clears stage one's UI, then waits for another swipe signal
	/// from GamePlay before building the new overlay.
	/// </summary>
	IEnumerator Start2()
	{		     

		// The overlay is destroyed at once. The help box is found by its (Clone) name and its
		// Animator is switched off, leaving iTween as the only thing scaling it. The box shrinks
		// to 0.05 x 0.15 over 0.25 s.
		Destroy (helpRoot.transform.Find ("BlackBgHelp(Clone)").gameObject);
		GameObject h = helpRoot.transform.Find ("HelpBox1(Clone)").gameObject;
		h.GetComponent<Animator> ().enabled = false;
		iTween.ScaleTo (h, iTween.Hash ("x", .05f, "y", .15f, "time", .25f));

		// After 0.1 s, before the 0.25 s tween ends, every child of helpRoot is destroyed, masks
		// and the shrinking box included; helpRoot itself stays for stage two.
		yield return new WaitForSeconds (0.1f);
		foreach (Transform bg in helpRoot.transform) {
			Destroy (bg.gameObject);
		}


		// The flag is cleared and then polled once per frame. Nothing in this class sets it true
		// during the loop, so stage two starts only when other code sets canBeSwiped back to true.
		// It is cleared again right after, keeping swiping off while stage two is built.
		GamePlay.instance.canBeSwiped = false;

		while (GamePlay.instance.canBeSwiped == false){
			yield return null;
		}
		GamePlay.instance.canBeSwiped = false;

		yield return new WaitForSeconds (0.1f);

		GameObject blackBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BlackBgHelp"));
		blackBg.transform.SetParent (helpRoot.transform);
		blackBg.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (blackBg.GetComponent<RectTransform> ().anchoredPosition.x, blackBg.GetComponent<RectTransform> ().anchoredPosition.y, 0);
		blackBg.transform.localPosition = new Vector3 (blackBg.transform.localPosition.x, blackBg.transform.localPosition.y, 160);
		// Lifts the stage-two cells [6][2], [6][3], [7][0], [7][2] and [7][3], each with a mask,
		// using the same z values as stage one.
		block2 = GamePlay.instance._BlockList[6][2]._Block;
		block2.localPosition = new Vector3(block2.localPosition.x,block2.localPosition.y,-1.33f);
		candy = GamePlay.instance._BlockList[6][2]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-1.33f);
		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block2.localPosition.x, block2.localPosition.y, -5.5f);
		block = GamePlay.instance._BlockList[6][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-1.33f);
		candy = GamePlay.instance._BlockList[6][3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-1.33f);
		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -5.5f);

		block = GamePlay.instance._BlockList[7][0]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-1.33f);
		candy = GamePlay.instance._BlockList[7][0]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-1.33f);
		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -5.5f);
		block = GamePlay.instance._BlockList[7][2]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-1.33f);
		candy = GamePlay.instance._BlockList[7][2]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-1.33f);
		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -5.5f);
		block = GamePlay.instance._BlockList[7][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-1.33f);
		candy = GamePlay.instance._BlockList[7][3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-1.33f);
		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -5.5f);

		// This box is taller than stage one's (550 x 350). Its text moves down to y -70, leaving
		// room above for the divider line, the icon circle and the title.
		GameObject helpDialog = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/HelpBox1"));
		helpDialog.transform.SetParent (helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3 (0, 350, -7.6f);
		helpDialog.GetComponent<RectTransform> ().sizeDelta = new Vector2 (550, 350);
		BlackBgHelp.instance.PortraitPosition = new Vector2 (-320, 250);
		BlackBgHelp.instance.LandScapePosition = new Vector2 (-200, 80);
		if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		} else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait) {
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}
		Text helpText = helpDialog.transform.Find ("HelpText").GetComponent<Text> ();
		helpText.gameObject.GetComponent<RectTransform> ().sizeDelta = new Vector2 (450, 130);
		helpText.gameObject.AddComponent<LocaleText_uGUI> ();
		helpText.setTextWithID("txtHelpSpider");
		helpText.transform.localPosition = new Vector3( 0, -70f, -0.2f);

		GameObject lineObj = helpDialog.transform.Find ("line").gameObject;
		lineObj.SetActive (true);
		lineObj.transform.localPosition = new Vector3 (0, 5, 0);

		// The icon circle is parented to the dialog, so it is destroyed with it. Its arrow1 image
		// gets the spider sprite from the ObjectiveCollection_UI sheet at native size.
		GameObject helpCircle =(GameObject) (Instantiate (Resources.Load ("Prefabs/GamePlay/HelpCircle")));
		helpCircle.transform.SetParent (helpDialog.transform);
		helpCircle.transform.localPosition = new Vector3 (-150, 75, 0);
		helpCircle.transform.Find("arrow1").GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI","spider");
		helpCircle.transform.Find("arrow1").GetComponent<Image>().SetNativeSize();

		GameObject HelpTitle = helpDialog.transform.Find ("HelpTitle").gameObject;
		HelpTitle.SetActive (true);
		HelpTitle.GetComponent<RectTransform>().sizeDelta =new Vector2(350,100);
		HelpTitle.transform.localPosition = new Vector3( 70, 70, -0.02f);
		helpText = HelpTitle.GetComponent<Text> ();
		helpText.gameObject.AddComponent<LocaleText_uGUI> ();
		helpText.setTextWithID("txtGrumpySpider");
		// Swiping is enabled again, and the OK button that OnTouchUpEvent waits for appears only
		// after one second.
		GamePlay.instance.canBeSwiped = true;
		Invoke ("GenerateOkBtn", 1f);

	}
	/// <summary>
	/// Builds the OK button inside the stage-two help box at (0, -240), scaled 1.5. Instantiate
	/// names it btnPurple(Clone), the exact name OnTouchUpEvent checks. A tap registers only if the
	/// prefab's 2D collider is on layer 8.
	/// </summary>
	void GenerateOkBtn(){

		GameObject okButton = (GameObject) (Instantiate(Resources.Load("Prefabs/GamePlay/btnPurple")));
		okButton.transform.SetParent (helpRoot.transform.Find("HelpBox1(Clone)").transform);
		okButton.transform.localPosition = new Vector3(0,-240,0);
		okButton.transform.localScale=new Vector3(1.5f,1.5f,1f);
		GameObject btext = okButton.transform.Find ("btnTxt").gameObject;
		Text btextT = btext.GetComponent<Text> ();
		btextT.gameObject.AddComponent<LocaleText_uGUI> ();
		btextT.setTextWithID("ok");

	}
	/// <summary>
	/// Invoke calls a method by name, and calling the iterator method directly would not run its
	/// body, so this wrapper starts it as a coroutine.
	/// </summary>
	public void finish2End(){
		StartCoroutine ("callfinish2End");
	}
	/// <summary>
	/// Final teardown. It drops the stage-two cells and [7][1] to z 0, then shrinks and clears the
	/// UI the same way Start2 does. It then marks help as off and destroys helpRoot and this
	/// component.
	/// </summary>
	IEnumerator callfinish2End(){
		block = GamePlay.instance._BlockList[6][2]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);
		candy = GamePlay.instance._BlockList[6][2]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);
		block = GamePlay.instance._BlockList[6][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);
		candy = GamePlay.instance._BlockList[6][3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);
		block = GamePlay.instance._BlockList[7][0]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);
		candy = GamePlay.instance._BlockList[7][0]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);
		block = GamePlay.instance._BlockList[7][1]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);
		candy = GamePlay.instance._BlockList[7][1]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);
		block = GamePlay.instance._BlockList[7][2]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);
		candy = GamePlay.instance._BlockList[7][2]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);
		block = GamePlay.instance._BlockList[7][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);
		candy = GamePlay.instance._BlockList[7][3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);
		Destroy (helpRoot.transform.Find ("BlackBgHelp(Clone)").gameObject);
		GameObject h = helpRoot.transform.Find ("HelpBox1(Clone)").gameObject;
		h.GetComponent<Animator> ().enabled = false;
		iTween.ScaleTo (h, iTween.Hash ("x", .05f, "y", .15f, "time", .25f));
		// helpIsOn is cleared before the 0.1 s wait, so GamePlay sees help as finished while the
		// box is still shrinking.
		GamePlay.instance.helpIsOn = false;
		yield return new WaitForSeconds (0.1f);
		foreach (Transform bg in helpRoot.transform) {
			Destroy (bg.gameObject);
		}
		// helpRoot is destroyed after its children. Removing this component last also triggers
		// OnDisable, which resets helpSpiderStage and unsubscribes the tap handler.
		Destroy (helpRoot);
		Destroy (transform.GetComponent<HelpMatchSpider> ());
	}

}
