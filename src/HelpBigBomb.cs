/*
 * Runs a two-step guided lesson over the live board, spotlighting chosen cells against a dark
 * background. Start builds a root object under the UI canvas. It moves the taught cells and their
 * candies to new depths with a mask at each, strips colliders from neighbouring cells, shows a
 * localized, orientation-placed dialog and starts a hand animation on the swap pair. finish1Start2
 * undoes step one and hands off to Start2, which rebuilds the same scene for a second pair;
 * finish2Start3 undoes that, and finishHelp starts callMe, which tears everything down. A touch-up
 * handler raycasts into the board and reacts to one named button.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using System.Security.Cryptography;

public class HelpBigBomb : MonoBehaviour {
	/// <summary>
	/// Scratch reference reused for whichever board cell is being edited; it only ever holds the
	/// last cell touched.
	/// </summary>
	private Transform block;
	/// <summary>
	/// Scratch reference to the candy transform of the cell just edited, reassigned for each cell.
	/// </summary>
	private Transform candy;
	/// <summary>
	/// Last mask instantiated; earlier masks stay reachable only as children of helpRoot.
	/// </summary>
	private GameObject maskBg;
	/// <summary>
	/// Parent of every object this lesson creates, so ending a step means destroying its children,
	/// and the final step destroys it whole.
	/// </summary>
	private GameObject helpRoot;
	/// <summary>
	/// First cell of the current step's swap pair: [7][4] in step one, [4][2] in step two.
	/// </summary>
	private Transform block1;
	/// <summary>
	/// Second cell of the pair: [6][4] in step one, [4][1] in step two.
	/// </summary>
	private Transform block2;
	/// <summary>
	/// Camera that turns touch positions into rays in OnTouchUpEvent; assigned in Start.
	/// </summary>
	private Camera boardCam;

	// Use this for initialization
	IEnumerator Start () {
        // Unity runs Start as a coroutine because it returns IEnumerator, so the setup below
        // happens in one frame and the hand animation begins only after the yields further down.
        boardCam = GameObject.Find("Camera-Gameplay").GetComponent<Camera>();
        // GamePlay.instance is taken from this same object, so the component must sit beside a
        // GamePlay component; every _BlockList lookup below depends on it.
        GamePlay.instance = transform.GetComponent<GamePlay>();

		helpRoot = new GameObject("HelpBigBomb");
		helpRoot.AddComponent<RectTransform>();
		helpRoot.transform.SetParent(LannoLin.Controllers.GameUIController.instance.UICanvas.transform.Find("GamePlay").transform);
		// Local z and scale are set after parenting because SetParent keeps the world placement by
		// default, which would otherwise carry the canvas scale into the local values.
		helpRoot.transform.localPosition = new Vector3(0 , 0 , -401 );
		helpRoot.transform.localScale = Vector3.one;
		helpRoot.AddComponent<PowerHide>();
		

		GameObject blackBg = (GameObject)Instantiate( Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
		blackBg.transform.SetParent(helpRoot.transform);
		// Both writes change only depth: x and y stay where the prefab put them, and the next line
		// settles local z at 160.
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0f) ;
		blackBg.transform.localPosition = new Vector3(blackBg.transform.localPosition.x , blackBg.transform.localPosition.y , 160 );

		// Each spotlighted cell gets the same three moves: the block goes to local z -1.62, its
		// candy to -1.33, and a BgBoxMask is placed at the block's local x,y at z -5.5. [7][4] and
		// [6][4] form the swap pair, and [6][3] and [6][5] are shown with them.
		block1 = GamePlay.instance._BlockList[7][4]._Block;
		block1.localPosition = new Vector3(block1.localPosition.x,block1.localPosition.y,-1.62f);
		candy = GamePlay.instance._BlockList[7][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-1.33f);

		maskBg = (GameObject)Instantiate( Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block1.localPosition.x , block1.localPosition.y , -5.5f );

		block2 = GamePlay.instance._BlockList[6][4]._Block;
		block2.localPosition = new Vector3(block2.localPosition.x,block2.localPosition.y,-1.62f);
		candy = GamePlay.instance._BlockList[6][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-1.33f);

		maskBg = (GameObject)Instantiate( Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block2.localPosition.x , block2.localPosition.y , -5.5f );

		block = GamePlay.instance._BlockList[6][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-1.62f);
		candy = GamePlay.instance._BlockList[6][3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-1.33f);

		maskBg = (GameObject)Instantiate( Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x , block.localPosition.y , -5.5f );

		block = GamePlay.instance._BlockList[6][5]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-1.62f);
		candy = GamePlay.instance._BlockList[6][5]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-1.33f);

		maskBg = (GameObject)Instantiate( Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x , block.localPosition.y , -5.5f );

		// Cells [1][1], [3][3] and [6][6] are moved only to -1.44 with no candy moved, yet each
		// still gets a mask.
		block = GamePlay.instance._BlockList[1][1]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-1.44f);

		maskBg = (GameObject)Instantiate( Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x , block.localPosition.y , -5.5f );

		block = GamePlay.instance._BlockList[3][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-1.44f);

		maskBg = (GameObject)Instantiate( Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x , block.localPosition.y , -5.5f );

		block = GamePlay.instance._BlockList[6][6]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-1.44f);

		maskBg = (GameObject)Instantiate( Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x , block.localPosition.y , -5.5f );

		// With their BoxCollider2D removed, the four cells beside the pair are no longer hit by 2D
		// raycasts during this step; finish1Start2 adds colliders back. Destroy takes effect at
		// the end of the frame.
		block = GamePlay.instance._BlockList[6][3]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());

		block = GamePlay.instance._BlockList[6][5]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());

		block = GamePlay.instance._BlockList[7][3]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());

		block = GamePlay.instance._BlockList[7][5]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());

		GameObject helpDialog = (GameObject)Instantiate( Resources.Load("Prefabs/GamePlay/HelpBox1"));
		helpDialog.transform.SetParent(helpRoot.transform);
		// The dialog first takes local (0, 320, -7.6) and a 500 by 250 size; the branch below may
		// then replace its anchored position.
		helpDialog.transform.localPosition = new Vector3(0 , 320 , -7.6f);
		helpDialog.GetComponent<RectTransform>().sizeDelta = new Vector2(500, 250);
		// Both candidate positions are written to BlackBgHelp.instance before one is chosen. In
		// Portrait the anchoredPosition becomes (-320, 400), in LandscapeLeft (-100, 115), and any
		// other orientation keeps the placement set above.
		BlackBgHelp.instance.PortraitPosition = new Vector2(-320, 400);
		BlackBgHelp.instance.LandScapePosition = new Vector2(-100, 115);
		if(OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft){
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		}
		else if(OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait){
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}
		// Find returns null when the prefab has no child named HelpText, and .gameObject would
		// then throw.
		GameObject helptextObj = helpDialog.transform.Find("HelpText").gameObject;
		Text helpText = helptextObj.GetComponent<Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		// The text is set through an ID rather than literally; step two uses this same ID.
		helpText.setTextWithID("txt_help_bigbomb_1");

		// WaitForSeconds(0) still suspends until a later frame, so the dialog and masks exist for
		// at least a frame before the hand animation starts.
		yield return new WaitForSeconds(0);
		List<BlockManager> blockViewlist = new List<BlockManager>();
		blockViewlist.Add(GamePlay.instance._BlockList[7][4]);
		blockViewlist.Add(GamePlay.instance._BlockList[6][4]);
		// HandAnim runs on BlackBgHelp.instance, not on this component, with the swap pair as its
		// argument; being started by name, it can also be stopped by name.
		BlackBgHelp.instance.StartCoroutine("HandAnim", blockViewlist);
		yield return new WaitForSeconds(0);
		// Swiping is switched on only after the hand animation has started; Start2 switches it off
		// again during the hand-over.
		GamePlay.instance.canBeSwiped = true;
		

	}

	/// <summary>
	/// Undoes step one: every cell Start moved goes back to local z 0, and the four neighbour cells
	/// get fresh 0.75 by 0.75 BoxCollider2D components. Start2 is then started, and it needs
	/// Start's helpRoot and its children to still exist.
	/// </summary>
	public void finish1Start2(){
		BlackBgHelp.instance.BlackBgBlockDisable();
		block = GamePlay.instance._BlockList[7][4]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);
		candy = GamePlay.instance._BlockList[7][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);


		block = GamePlay.instance._BlockList[6][4]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);
		candy = GamePlay.instance._BlockList[6][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);

		block = GamePlay.instance._BlockList[6][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);
		candy = GamePlay.instance._BlockList[6][3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);

		block = GamePlay.instance._BlockList[6][5]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);
		candy = GamePlay.instance._BlockList[6][5]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);

		block = GamePlay.instance._BlockList[1][1]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);

		block = GamePlay.instance._BlockList[3][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);

		block = GamePlay.instance._BlockList[6][6]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);

		// Each restored collider is sized explicitly to 0.75 by 0.75 local units.
		block = GamePlay.instance._BlockList[6][3]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f , 0.75f);

		block = GamePlay.instance._BlockList[6][5]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f , 0.75f);

		block = GamePlay.instance._BlockList[7][3]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f , 0.75f);

		block = GamePlay.instance._BlockList[7][5]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f , 0.75f);

		StartCoroutine("Start2");
	}

	/// <summary>
	/// Find relies on Unity naming instantiated prefabs with a "(Clone)" suffix; if the background
	/// is not a child of helpRoot, .gameObject throws.
	/// </summary>
	IEnumerator Start2(){
		
		Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
		GameObject h = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
		// The Animator is disabled so it can't write transform values while iTween shrinks the box
		// to 0.05 by 0.15 over 0.25 s.
		h.GetComponent<Animator>().enabled = false;
		iTween.ScaleTo( h, iTween.Hash("x",0.05f,"y",0.15f, "time" , 0.25f));
		yield return new WaitForSeconds(0.1f);

		// The remaining children are destroyed 0.1 s in, while the 0.25 s shrink is still running.
		// Destroying inside the foreach is fine because Destroy only takes effect at frame end,
		// and helpRoot itself survives for step two.
		foreach( Transform t in helpRoot.transform ){
			Destroy(t.gameObject);
		}

		// Swipes are blocked before waiting on InputController.canInput, which is polled once per
		// frame; if it never turns true, step two never appears.
		GamePlay.instance.canBeSwiped = false;
		while(LannoLin.Controllers.InputController.canInput == false){
			yield return null;
		}
		GamePlay.instance.canBeSwiped = false;
		yield return new WaitForSeconds(0);
		GameObject blackBg = (GameObject)Instantiate( Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
		blackBg.transform.SetParent(helpRoot.transform);
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0f) ;
		blackBg.transform.localPosition = new Vector3(blackBg.transform.localPosition.x , blackBg.transform.localPosition.y , 160 );

		// Step two repeats the spotlight recipe for pair [4][2] and [4][1], with [3][2] and [5][2]
		// also shown; here the side cells differ in the first index rather than the second.
		block1 = GamePlay.instance._BlockList[4][2]._Block;
		block1.localPosition = new Vector3(block1.localPosition.x,block1.localPosition.y,-1.62f);
		candy = GamePlay.instance._BlockList[4][2]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-1.33f);

		maskBg = (GameObject)Instantiate( Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block1.localPosition.x , block1.localPosition.y , -5.5f );

		block2 = GamePlay.instance._BlockList[4][1]._Block;
		block2.localPosition = new Vector3(block2.localPosition.x,block2.localPosition.y,-1.62f);
		candy = GamePlay.instance._BlockList[4][1]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-1.33f);

		maskBg = (GameObject)Instantiate( Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block2.localPosition.x , block2.localPosition.y , -5.5f );

		block = GamePlay.instance._BlockList[3][2]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-1.62f);
		candy = GamePlay.instance._BlockList[3][2]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-1.33f);

		maskBg = (GameObject)Instantiate( Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x , block.localPosition.y , -5.5f );

		block = GamePlay.instance._BlockList[5][2]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-1.62f);
		candy = GamePlay.instance._BlockList[5][2]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-1.33f);

		maskBg = (GameObject)Instantiate( Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x , block.localPosition.y , -5.5f );

		// The three -1.44 cells are moved again, but unlike step one they get no masks.
		block = GamePlay.instance._BlockList[1][1]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-1.44f);

		block = GamePlay.instance._BlockList[3][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-1.44f);

		block = GamePlay.instance._BlockList[6][6]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-1.44f);

		// The colliders removed here are on [3][2], [5][2], [3][1] and [5][1], around the second
		// pair.
		block = GamePlay.instance._BlockList[3][2]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());

		block = GamePlay.instance._BlockList[5][2]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());

		block = GamePlay.instance._BlockList[3][1]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());

		block = GamePlay.instance._BlockList[5][1]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());

		GameObject helpDialog = (GameObject)Instantiate( Resources.Load("Prefabs/GamePlay/HelpBox1"));
		helpDialog.transform.SetParent(helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3(0 , 320 , -7.6f);
		helpDialog.GetComponent<RectTransform>().sizeDelta = new Vector2(500, 250);
		BlackBgHelp.instance.PortraitPosition = new Vector2(-320, 400);
		BlackBgHelp.instance.LandScapePosition = new Vector2(-100, 115);
		if(OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft){
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		}
		else if(OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait){
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}
		// The same text ID as step one is used.
		Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		helpText.setTextWithID("txt_help_bigbomb_1");


		yield return new WaitForSeconds(0);
		List<BlockManager> blockViewlist = new List<BlockManager>();
		blockViewlist.Add(GamePlay.instance._BlockList[4][2]);
		blockViewlist.Add(GamePlay.instance._BlockList[4][1]);
		BlackBgHelp.instance.StartCoroutine("HandAnim", blockViewlist);
		yield return new WaitForSeconds(0);
		GamePlay.instance.canBeSwiped = true;
		
	}

	/// <summary>
	/// Reverses Start2: all cells it moved return to z 0 and the four neighbours get 0.75 by 0.75
	/// colliders again, then finishHelp is started by name.
	/// </summary>
	public void finish2Start3(){
		BlackBgHelp.instance.BlackBgBlockDisable();
		block = GamePlay.instance._BlockList[4][2]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);
		candy = GamePlay.instance._BlockList[4][2]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);


		block = GamePlay.instance._BlockList[4][1]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);
		candy = GamePlay.instance._BlockList[4][1]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);

		block = GamePlay.instance._BlockList[3][2]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);
		candy = GamePlay.instance._BlockList[3][2]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);

		block = GamePlay.instance._BlockList[5][2]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);
		candy = GamePlay.instance._BlockList[5][2]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);

		block = GamePlay.instance._BlockList[1][1]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);

		block = GamePlay.instance._BlockList[3][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);

		block = GamePlay.instance._BlockList[6][6]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);

		block = GamePlay.instance._BlockList[3][2]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f , 0.75f);

		block = GamePlay.instance._BlockList[5][2]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f , 0.75f);

		block = GamePlay.instance._BlockList[3][1]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f , 0.75f);

		block = GamePlay.instance._BlockList[5][1]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f , 0.75f);

		StartCoroutine("finishHelp");
	
	}

	/// <summary>
	/// Ends the lesson by starting callMe as a coroutine.
	/// </summary>
	public void finishHelp(){
		StartCoroutine("callMe");

	}

	/// <summary>
	/// Shrinks and removes the last dialog with the same 0.1 s timing as Start2, then destroys
	/// helpRoot and this component.
	/// </summary>
	IEnumerator callMe(){
		Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
		GameObject h = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
		h.GetComponent<Animator>().enabled = false;
		iTween.ScaleTo( h, iTween.Hash("x",0.05f,"y",0.15f, "time" , 0.25f));

		// helpIsOn is cleared at once, before the 0.1 s wait, so GamePlay treats the help as over
		// while the box is still shrinking.
		GamePlay.instance.helpIsOn = false;
		yield return new WaitForSeconds(0.1f);
		
		foreach( Transform t in helpRoot.transform ){
			Destroy(t.gameObject);
		}
		Destroy(helpRoot);
		// Destroying this component triggers OnDisable, which removes the gesture subscriptions.
		Destroy(transform.GetComponent<HelpBigBomb>());

	}
	
	/// <summary>
	/// Waits 1.2 s of scaled time, sets the button to scale 1.1, then ping-pongs it between 1.1 and
	/// 1 every second, ignoring Time.timeScale, until the tween is stopped or the object destroyed.
	/// </summary>
	IEnumerator okAnim(GameObject okBtn){
		yield return new WaitForSeconds(1.2f);
		okBtn.transform.localScale = new Vector3(1.1f,1.1f,okBtn.transform.localScale.z);
		iTween.ScaleTo(okBtn,iTween.Hash("x",1f,"y" , 1f, "time" , 1f , "ignoretimescale" , true, "looptype", iTween.LoopType.pingPong));
	}
	
	void EnableOkBtn(GameObject okBtn){
		
		// Tweens the button to x and y scale 1 over 0.4 s, unaffected by Time.timeScale; z is left
		// as it is.
		iTween.ScaleTo( okBtn, iTween.Hash("x",1,"y" , 1, "time" , 0.4f , "ignoretimescale" , true));
		
	}
	
	void OnEnable () { 
		// Touch-up and the mouse event share one handler. Subscribing here and unsubscribing in
		// OnDisable keeps the pair balanced, so a disabled component gets no callbacks.
		Gesture.onTouchUpE += OnTouchUpEvent;
        Gesture.onMouse1UpE += OnTouchUpEvent;
    }
	/// <summary>
	/// This function is called when the behaviour becomes disabled () or inactive.
	/// </summary>
	void OnDisable()
	{
		// These static events would otherwise keep calling this handler after the component is
		// gone, so each line must match one in OnEnable.
		Gesture.onTouchUpE -= OnTouchUpEvent;
        Gesture.onMouse1UpE -= OnTouchUpEvent;
    }

	/// <summary>
	/// Casts from the board camera through the touch point for at most 10 units, against layer 8
	/// only (1 &lt;&lt; 8 = 256). A hit counts only if the object is named exactly
	/// "btnPurple(Clone)" and swiping is on. Input is then locked for 0.5 s, helpSurprisePowerStage
	/// is set to 4, and finish3Start4 is invoked by name after the same 0.5 s.
	/// </summary>
	void OnTouchUpEvent (Vector2 pos) {
        Ray ray = boardCam.ScreenPointToRay(pos);
        RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, 10, 1 << 8);
        if (hit.collider != null)
        {
			if(hit.transform.name.Equals ("btnPurple(Clone)") && GamePlay.instance.canBeSwiped){		
				LannoLin.Controllers.InputController.instance.DisableInputForDelay(0.5f);
				GamePlay.instance.helpSurprisePowerStage = 4;
				Invoke("finish3Start4", 0.5f);
			}
		}     
	}

}
