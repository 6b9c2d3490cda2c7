/*
 * Runs a three-stage match tutorial on the gameplay board from a component on the same object as
 * GamePlay. Start builds the first overlay under a new helpRoot UI node. It lifts six board cells
 * in z and masks them, removes colliders from nearby cells, shows localized text and starts a hand
 * animation. Other code then calls finish1Start2 and finish2Start3; each undoes its stage's board
 * changes and starts the next coroutine. That coroutine clears the overlay, waits for
 * GamePlay.canBeSwiped to be set true elsewhere, and builds the next stage. Stage three ends on a
 * tap (OnTouchUpEvent) or the back button, which destroy the overlay and this component and attach
 * HelpMatch5.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;

public class HelpMatchLT : MonoBehaviour, INavigationController
{
	/// <summary>
	/// Scratch transform reused for whichever grid cell is being changed; only its latest value
	/// matters.
	/// </summary>
	Transform block;

	/// <summary>
	/// Scratch reference to the candy of the cell being changed, reassigned before each use.
	/// </summary>
	Transform candy;

	/// <summary>
	/// Holds only the most recent BgBoxMask; earlier masks are reached later as children of
	/// helpRoot.
	/// </summary>
	GameObject maskBg;
	/// <summary>
	/// Parent of every overlay object, so a stage can be cleared by destroying its children or the
	/// node itself.
	/// </summary>
	GameObject helpRoot;
	GameObject hand;
	Transform block1;
	Transform block2;

	/// <summary>
	/// Camera used in OnTouchUpEvent to turn screen touches into rays.
	/// </summary>
	Camera boardCam;
	/// <summary>
	/// Set only in Start3, so tapping the dark background ends the tutorial in the last stage only;
	/// cleared once the finish path starts.
	/// </summary>
	bool tapToDone;
	/// <summary>
	/// Guards against running the finish sequence twice when a tap and the back button, or repeated
	/// taps, arrive close together.
	/// </summary>
	bool finishHelpcalled = false;
	/// <summary>
	/// Unity runs this Start as a coroutine, so the board and UI setup happens before the first
	/// yield and the hand animation starts on a later frame.
	/// </summary>
	IEnumerator Start()
	{
		boardCam = GameObject.Find ("Camera-Gameplay").GetComponent <Camera >();
		// Overwrites the shared GamePlay.instance with the GamePlay on this object, which every
		// _BlockList lookup below relies on.
		GamePlay.instance = this.transform.GetComponent<GamePlay>();
		helpRoot = new GameObject("HelpMatchLT");
		helpRoot.AddComponent<RectTransform >();
		// Parented under the "GamePlay" child of the UI canvas; if that child is missing, Find
		// returns null and this line throws.
		helpRoot.transform.SetParent (GameUIController.instance.UICanvas.transform.Find ("GamePlay").transform);
		helpRoot.transform.localPosition = new Vector3 (0f, 0f, -401f);
		helpRoot.transform.localScale = new Vector3 (1f, 1f, 1f);
		GameObject blackBg =  (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp" ));
		blackBg.transform.SetParent(helpRoot.transform);
		// Zeroes the anchored z first, then the next line sets local z to 160, keeping the dark
		// background behind the dialog at z -7.6.
		blackBg.GetComponent<RectTransform>().anchoredPosition3D= new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x,blackBg.GetComponent<RectTransform>().anchoredPosition.y,0);
		blackBg.transform.localPosition = new Vector3(blackBg.transform.localPosition.x,blackBg.transform.localPosition.y ,160);




		// Cell [0][1] is the first of six cells moved from z 0 to -1.33; finish1Start2 puts each
		// one back to 0.
		block1 = GamePlay.instance._BlockList [0] [1]._Block;
		block1.localPosition = new Vector3 (block1.localPosition.x, block1.localPosition.y, -1.33f);
		candy = GamePlay.instance._BlockList [0] [1]._Candy.transform;

		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -1.33f);



		// Each lifted cell gets its own BgBoxMask at the cell's x,y and z -5.5 under helpRoot.
		maskBg =  (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask" ));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block1.localPosition.x,block1.localPosition.y ,-5.5f);


		block2 = GamePlay.instance._BlockList [1] [1]._Block;
		block2.localPosition = new Vector3 (block2.localPosition.x, block2.localPosition.y, -1.33f);
		candy = GamePlay.instance._BlockList [1] [1]._Candy.transform;

		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -1.33f);



		maskBg =  (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask" ));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block2.localPosition.x,block2.localPosition.y ,-5.5f);

		block = GamePlay.instance._BlockList [1] [0]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -1.33f);
		candy = GamePlay.instance._BlockList [1] [0]._Candy.transform;

		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -1.33f);

		maskBg =  (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask" ));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x,block.localPosition.y ,-5.5f);

		block = GamePlay.instance._BlockList [1] [2]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -1.33f);
		candy = GamePlay.instance._BlockList [1] [2]._Candy.transform;

		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -1.33f);

		maskBg =  (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask" ));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x,block.localPosition.y ,-5.5f);


		block = GamePlay.instance._BlockList [2] [1]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -1.33f);
		candy = GamePlay.instance._BlockList [2] [1]._Candy.transform;

		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -1.33f);

		maskBg =  (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask" ));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x,block.localPosition.y ,-5.5f);

		block = GamePlay.instance._BlockList [3] [1]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -1.33f);
		candy = GamePlay.instance._BlockList [3] [1]._Candy.transform;

		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -1.33f);

		maskBg =  (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask" ));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x,block.localPosition.y ,-5.5f);

		//-------BoxCollider2D remove-------
		block = GamePlay.instance._BlockList [2] [1]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());

		block = GamePlay.instance._BlockList [3] [1]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());

		block = GamePlay.instance._BlockList [1] [0]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());

		block = GamePlay.instance._BlockList [1] [2]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());

		block = GamePlay.instance._BlockList [0] [0]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());

		block = GamePlay.instance._BlockList [0] [2]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());

		// The clone keeps the name "HelpBox1(Clone)", which Start2 and callMe use to find it
		// again.
		GameObject helpDialog =  (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1" ));
		helpDialog.transform.SetParent(helpRoot.transform);


		helpDialog.transform.localPosition = new Vector3(0,350,-7.6f);

		helpDialog.GetComponent<RectTransform>().sizeDelta = new Vector2 (550, 250);

		// Both positions are stored on BlackBgHelp before picking one here; an orientation that is
		// neither Landscape nor Portrait leaves the dialog at the localPosition set above.
		BlackBgHelp.instance.PortraitPosition = new Vector2(-320,400);
		BlackBgHelp.instance.LandScapePosition = new Vector2(-320,-300);
		if(OrientationDetector.instance.currentOrientation == ScreenOrientation.Landscape){
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;

		}
		else if(OrientationDetector.instance.currentOrientation== ScreenOrientation.Portrait){
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}

		Text helpText = helpDialog.transform.Find ("HelpText").GetComponent<Text>();
		helpText.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2 (425, 200);
		// LocaleText_uGUI is added before the text is set from the "helpMatch_LT_1" key.
		helpText.gameObject.AddComponent<LocaleText_uGUI>();

		LocalizationExtention.setTextWithID(helpText,"helpMatch_LT_1");

		// WaitForSeconds(0) still resumes on a later frame, so the hand animation starts after the
		// overlay has been built.
		yield return new WaitForSeconds(0);
		List<BlockManager> blockViewlist = new List <BlockManager>();
		blockViewlist.Add(GamePlay.instance._BlockList [0] [1]);
		blockViewlist.Add(GamePlay.instance._BlockList [1] [1]);
		BlackBgHelp.instance.StartCoroutine("HandAnim",blockViewlist);
		yield return new WaitForSeconds(0);

		// Enabling swipes last keeps the player from moving candies until the first stage is fully
		// shown.
		GamePlay.instance.canBeSwiped = true;
	}

	/// <summary>
	/// Ends stage one: puts the six lifted cells back to z 0, gives the six cells whose colliders
	/// Start removed a new 0.75 by 0.75 BoxCollider2D, then starts Start2.
	/// </summary>
	public void finish1Start2(){
		BlackBgHelp.instance.BlackBgBlockDisable();

		block = GamePlay.instance._BlockList [0] [1]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList [0] [1]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0);

		block = GamePlay.instance._BlockList [1] [1]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList [1] [1]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0);

		block = GamePlay.instance._BlockList [1] [0]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList [1] [0]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0);

		block = GamePlay.instance._BlockList [1] [2]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList [1] [2]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0);

		block = GamePlay.instance._BlockList [2] [1]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList [2] [1]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0);

		block = GamePlay.instance._BlockList [3] [1]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList [3] [1]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0);



		block = GamePlay.instance._BlockList [2] [1]._Block;
		// AddComponent followed by GetComponent assumes Start already destroyed this cell's
		// collider; if one were still present, GetComponent could return that one.
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size  = new Vector2 (0.75f,0.75f);

		block = GamePlay.instance._BlockList [3] [1]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size  = new Vector2 (0.75f,0.75f);

		block = GamePlay.instance._BlockList [1] [0]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size  = new Vector2 (0.75f,0.75f);

		block = GamePlay.instance._BlockList [1] [2]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size  = new Vector2 (0.75f,0.75f);

		block = GamePlay.instance._BlockList [0] [0]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size  = new Vector2 (0.75f,0.75f);

		block = GamePlay.instance._BlockList [0] [2]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size  = new Vector2 (0.75f,0.75f);

		// Started by name, so StopCoroutine("Start2") can stop it; the string must match the
		// method name.
		StartCoroutine ("Start2");
	}
	/// <summary>
	/// Builds stage two once the board reports it can be swiped again; it reuses helpRoot, which
	/// stays alive between stages.
	/// </summary>
	IEnumerator Start2()
	{
		// Assumes both stage-one children still exist; callMe is the version that checks for null.
		Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
		GameObject h = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
		h.GetComponent<Animator>().enabled = false;
		// Shrinks the dialog towards 0.05 by 0.15 over 0.25 s; the Animator is turned off first so
		// the tween sets the scale.
		iTween.ScaleTo(h,iTween.Hash("x",0.05f,"y",0.15f,"time",0.25f));
		yield return new WaitForSeconds(0.1f);

		// Clears every remaining stage-one child, the masks included, after 0.1 s, while the 0.25
		// s shrink tween is still running.
		foreach (Transform child in helpRoot.transform) {
			Destroy (child.gameObject);
		}
		
		// Sets the flag false and then polls once per frame until other code sets it true, so
		// stage two waits for the board to become swipeable again.
		GamePlay.instance.canBeSwiped = false;
		while(!GamePlay.instance.canBeSwiped)
		{
			yield return null;
		}

		// Swipes stay off while stage two is built; they are turned back on at the end of this
		// coroutine.
		GamePlay.instance.canBeSwiped = false;

		yield return new WaitForSeconds(0.1f);


		GameObject blackBg =  (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp" ));
		blackBg.transform.SetParent(helpRoot.transform);
		blackBg.GetComponent<RectTransform>().anchoredPosition3D= new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x,blackBg.GetComponent<RectTransform>().anchoredPosition.y,0);
		blackBg.transform.localPosition = new Vector3(blackBg.transform.localPosition.x,blackBg.transform.localPosition.y ,160);


		GameObject helpDialog =  (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1" ));
		helpDialog.transform.SetParent(helpRoot.transform);
		// This localPosition is replaced by the anchoredPosition chosen below when the orientation
		// is Landscape or Portrait.
		helpDialog.transform.localPosition = new Vector3(0,320,-7.6f);
		helpDialog.GetComponent<RectTransform>().sizeDelta = new Vector2 (520, 350);


		BlackBgHelp.instance.PortraitPosition = new Vector2(-320,400);
		// Only the landscape anchor differs from stage one: (-25,-305) instead of (-320,-300).
		BlackBgHelp.instance.LandScapePosition = new Vector2(-25,-305);
		if(OrientationDetector.instance.currentOrientation == ScreenOrientation.Landscape){
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;

		}
		else if(OrientationDetector.instance.currentOrientation== ScreenOrientation.Portrait){
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}

		GameObject helptextObj = helpDialog.transform.Find ("HelpText").gameObject;
		Text helpText = helptextObj.GetComponent<Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		LocalizationExtention.setTextWithID(helpText,"helpMatch_LT_2");
		helptextObj.GetComponent<RectTransform>().sizeDelta = new Vector2 (450, 150);
		// The text is moved down by 80 to make room for the title and the circle added above it.
		helptextObj.transform.localPosition = new Vector3 (0,-80, -0.2f);

		GameObject lineObj = helpDialog.transform.Find ("line").gameObject;
		lineObj.SetActive (true);



		GameObject  helpCircle =  (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpCircle" ));
		helpCircle.transform.SetParent(helpDialog.transform);
		helpCircle.transform.localPosition = new Vector3(-150,75,0);
		// Swaps the circle's "arrow1" image for a sprite from the "ObjectiveCollection_UI" sheet
		// before the title is filled in.
		helpCircle.transform.Find ("arrow1").GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "Candy_5_Wrapper");

		GameObject  HelpTitle =  helpDialog.transform.Find ("HelpTitle").gameObject;
		HelpTitle.SetActive (true);
		HelpTitle.GetComponent<RectTransform>().sizeDelta = new Vector2 (350, 100);
		HelpTitle.transform.localPosition = new Vector3 (80,70,-0.02f);
		// helpText is reused to hold the title's Text, which gets the "helpMatch_LT_0" key.
		helpText = HelpTitle.GetComponent<Text>();

		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		LocalizationExtention.setTextWithID(helpText,"helpMatch_LT_0");

		// Stage two highlights only cell [3][1]; finish2Start3 puts it back to z 0.
		block = GamePlay.instance._BlockList [3] [1]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -1.33f);
		candy = GamePlay.instance._BlockList [3] [1]._Candy.transform;

		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -1.33f);

		maskBg =  (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask" ));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x,block.localPosition.y ,-5.5f);

		//-------BoxCollider2D remove-------
		block = GamePlay.instance._BlockList [2] [1]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());

		block = GamePlay.instance._BlockList [4] [1]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());

		block = GamePlay.instance._BlockList [3] [0]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());

		block = GamePlay.instance._BlockList [3] [2]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());

		yield return new WaitForSeconds(0);
		List<BlockManager> blockViewlist = new List <BlockManager>();
		blockViewlist.Add(GamePlay.instance._BlockList [3] [1]);
		// The hand animation gets a one-element list, pointing only at [3][1].
		BlackBgHelp.instance.StartCoroutine("HandAnim",blockViewlist);

		yield return new WaitForSeconds(0);

		GamePlay.instance.canBeSwiped = true;

	}

	/// <summary>
	/// Ends stage two: puts [3][1] back to z 0, restores the four neighbour colliders at 0.75 by
	/// 0.75, then starts Start3.
	/// </summary>
	public void finish2Start3(){

		BlackBgHelp.instance.BlackBgBlockDisable();
		block = GamePlay.instance._BlockList [3] [1]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList [3] [1]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0);



		block = GamePlay.instance._BlockList [2] [1]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size  = new Vector2 (0.75f,0.75f);

		block = GamePlay.instance._BlockList [4] [1]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size  = new Vector2 (0.75f,0.75f);

		block = GamePlay.instance._BlockList [3] [0]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size  = new Vector2 (0.75f,0.75f);

		block = GamePlay.instance._BlockList [3] [2]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size  = new Vector2 (0.75f,0.75f);



		StartCoroutine ("Start3");

	}


	/// <summary>
	/// Final stage: sets tapToDone first, clears the stage-two overlay as Start2 does, waits for
	/// the board, then shows the power-up dialog without a hand animation.
	/// </summary>
	IEnumerator Start3(){
		tapToDone = true;
		Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
		GameObject h = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
		h.GetComponent<Animator>().enabled = false;
		iTween.ScaleTo(h,iTween.Hash("x",0.05f,"y",0.15f,"time",0.25f));
		yield return new WaitForSeconds(0.1f);

		foreach (Transform child in helpRoot.transform) {
			Destroy (child.gameObject);
		}

		GamePlay.instance.canBeSwiped = false;
		while(!GamePlay.instance.canBeSwiped)
		{
			yield return null;
		}

		GamePlay.instance.canBeSwiped = false;

		yield return new WaitForSeconds(0.1f);
		// Swipes are turned on here, before the dialog appears, because OnTouchUpEvent only
		// finishes the tutorial while canBeSwiped is true.
		GamePlay.instance.canBeSwiped = true;
		GameObject blackBg =  (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp" ));
		blackBg.transform.SetParent(helpRoot.transform);
		blackBg.GetComponent<RectTransform>().anchoredPosition3D= new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x,blackBg.GetComponent<RectTransform>().anchoredPosition.y,0);
		blackBg.transform.localPosition = new Vector3(blackBg.transform.localPosition.x,blackBg.transform.localPosition.y ,160);


		GameObject helpDialog =  (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpPowerBox" ));
		// Renamed so callMe's lookup of "HelpBox1(Clone)" also finds and shrinks this dialog.
		helpDialog.name = "HelpBox1(Clone)";
		// Pushed onto StackManager here; finishThisHelp pops it.
		StackManager.instance.PushScreen (helpDialog);

		helpDialog.transform.SetParent(helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3(150,300,-7.6f);

		// The second assignment wins, so the dialog starts at (0,320,-7.6) unless an orientation
		// branch below replaces it.
		helpDialog.transform.localPosition = new Vector3(0,320,-7.6f);


		BlackBgHelp.instance.PortraitPosition = new Vector2(-320,0);
		BlackBgHelp.instance.LandScapePosition = new Vector2(-320,-100);

		// Shows the dialog's "BombHelp" child, which is set active here.
		GameObject helpTextObj2 =   helpDialog.transform.Find ("BombHelp").gameObject;
		helpTextObj2.SetActive (true);

		if(OrientationDetector.instance.currentOrientation == ScreenOrientation.Landscape){
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;

		}
		else if(OrientationDetector.instance.currentOrientation== ScreenOrientation.Portrait){
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}
	}


	/// <summary>
	/// Null-tolerant teardown used by both finish paths: removes the dark background if present,
	/// shrinks the dialog if present, then after 0.1 s destroys every child of helpRoot.
	/// </summary>
	IEnumerator callMe()
	{
		Transform bgT = helpRoot.transform.Find("BlackBgHelp(Clone)");
		if (bgT != null)
			Destroy(bgT.gameObject);
		Transform hT = helpRoot.transform.Find("HelpBox1(Clone)");
		if (hT != null) {
			GameObject h = hT.gameObject;
			h.GetComponent<Animator>().enabled = false;
			iTween.ScaleTo(h,iTween.Hash("x",0.05f,"y",0.15f,"time",0.25f));
		}
		yield return new WaitForSeconds(0.1f);

		foreach (Transform child in helpRoot.transform) {
			Destroy (child.gameObject);
		}

	}



	/// <summary>
	/// Tweens the given button to full scale over 0.4 s with ignoretimescale set, so the tween runs
	/// even when the time scale is 0.
	/// </summary>
	void EnableOkBtn(GameObject okBtn)
	{
		iTween.ScaleTo (okBtn, iTween.Hash ("x",1,"y",1,"time",0.4f,"ignoretimescale",true));
	}

	/// <summary>
	/// Touch-up and mouse-button-up events both go to the same handler; OnDisable removes exactly
	/// these two handlers.
	/// </summary>
	void OnEnable()
	{
		Gesture.onTouchUpE += OnTouchUpEvent;
		Gesture.onMouse1UpE += OnTouchUpEvent;
	}

	void OnDisable()
	{
		Gesture.onTouchUpE -= OnTouchUpEvent;
		Gesture.onMouse1UpE -= OnTouchUpEvent;
	}

	/// <summary>
	/// Finishes the tutorial when a release lands on the purple button or, once tapToDone is set,
	/// on the dark background, but only while canBeSwiped is true.
	/// </summary>
	void OnTouchUpEvent(Vector2 pos)
	{
		Ray ray = boardCam.ScreenPointToRay(pos);
		// Casts up to 10 units along the camera ray, against colliders on layer 8 only, because
		// the mask 1 << 8 has just that bit set.
		RaycastHit2D hit = Physics2D.Raycast(ray.origin,ray.direction,10,1 << 8);

		if(hit.collider != null){
			// Matches exact GameObject names, so a renamed prefab or a different clone suffix
			// would not match.
			if(hit.transform.name.Equals("btnPurple(Clone)") || (tapToDone && hit.transform.name.Equals("BlackBg"))){
				if (GamePlay.instance.canBeSwiped) {
					tapToDone = false;
					// Blocks input for 0.5 s so further taps cannot land while the overlay is torn
					// down.
					InputController.instance.DisableInputForDelay(0.5f);
					GamePlay.instance.helpMatchLTStage = 0;
					StartCoroutine ("callMe");
					// callMe and finishThisHelp both wait 0.1 s; finishThisHelp then destroys
					// helpRoot as a whole, so all children go even if callMe has not finished.
					StartCoroutine ("finishThisHelp");
				}
			}
		}
	}
	/// <summary>
	/// Returns true in every case, including repeat presses after the finish has started; only the
	/// first press starts teardown.
	/// </summary>
	public bool OnBackButton()
	{
		if(!finishHelpcalled){
			GamePlay.instance.helpMatchLTStage = 0;
			finishHelpcalled = true;
			StartCoroutine ("callMe");
			StartCoroutine ("finishThisHelpCalled");
		}


		return true;

	}
	/// <summary>
	/// Back-button finish: turns swipes off, waits 0.1 s, then destroys the overlay and this
	/// component and adds HelpMatch5 with helpMatch5Stage set to 1.
	/// </summary>
	IEnumerator finishThisHelpCalled(){
		GamePlay.instance.helpMatchLTStage = 0;
		finishHelpcalled = true;

		GamePlay.instance.canBeSwiped = false;

		yield return new WaitForSeconds(0.1f);
		Destroy(helpRoot);
		// Destroying this component takes effect at the end of the frame, so the next lines in
		// this coroutine still run.
		Destroy (transform.GetComponent<HelpMatchLT>());
		GamePlay.instance.helpMatch5Stage = 1;
		transform.gameObject.AddComponent<HelpMatch5>();
	}
	/// <summary>
	/// Tap finish: checks the same finishHelpcalled flag as OnBackButton, so it does nothing if the
	/// back button already started a finish, and pops the screen Start3 pushed before handing off
	/// to HelpMatch5.
	/// </summary>
	IEnumerator finishThisHelp(){
		if(!finishHelpcalled){
			GamePlay.instance.helpMatchLTStage = 0;
			StackManager.instance.PopScreeen ();
			finishHelpcalled = true;

			GamePlay.instance.canBeSwiped = false;

			yield return new WaitForSeconds(0.1f);
			Destroy(helpRoot);
			Destroy (transform.GetComponent<HelpMatchLT>());
			GamePlay.instance.helpMatch5Stage = 1;
			transform.gameObject.AddComponent<HelpMatch5>();
		}
	}
}
