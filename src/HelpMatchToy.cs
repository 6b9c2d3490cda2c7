/*
 * Runs a three-stage scripted board tutorial on top of the GamePlay component on the same object.
 * Each stage adds a dark backdrop and mask objects under one helpRoot, lifts chosen block and
 * candy transforms to z -1.33, and strips BoxCollider2D from chosen neighbouring cells. It then
 * starts BlackBgHelp's HandAnim on the target cells and sets GamePlay.canBeSwiped to true. Outside
 * code calls finish1Start2, finish2Start3 and finish3Start4 in that order; each undoes its stage
 * and starts the next coroutine, which waits until canBeSwiped is set true again. A layer-8 touch
 * on "btnPurple(Clone)" while canBeSwiped is true instead restores every touched cell and tears
 * down the whole tutorial.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using LannoLin.Controllers;

public class HelpMatchToy : MonoBehaviour
{
	/// <summary>
	/// Scratch references that are overwritten for each cell a stage touches; they hold only the
	/// most recently handled cell or mask.
	/// </summary>
	private Transform block;
	private Transform candy;
	private GameObject maskBg;
	private GameObject helpRoot;
	private GameObject hand;
	/// <summary>
	/// The first two lifted cells of the current stage, written in Start and Start2; nothing in
	/// this class reads them back.
	/// </summary>
	private Transform block1;
	private Transform block2;
	/// <summary>
	/// Camera used by OnTouchUpEvent to turn screen positions into rays; it is assigned at the top
	/// of Start.
	/// </summary>
	private Camera boardCam;

    // Use this for initialization
    IEnumerator Start ()
	{
		boardCam = GameObject.Find ("Camera-Gameplay").GetComponent<Camera> ();
		// Overwrites the static GamePlay.instance with the GamePlay on this same GameObject, so
		// this component must sit next to GamePlay.
		GamePlay.instance=transform.GetComponent<GamePlay>();
		// Every overlay object of every stage is parented under this root, so the stage coroutines
		// can clear a stage by destroying its children and finishThisHelp can remove everything by
		// destroying it.
		helpRoot = new GameObject("HelpMatchToy");
		helpRoot.AddComponent<RectTransform>();
		helpRoot.transform.SetParent(GameUIController.instance.UICanvas.transform.Find("GamePlay").transform);
		helpRoot.transform.localPosition = new Vector3(0,0,-401);
		helpRoot.transform.localScale = Vector3.one;
		helpRoot.AddComponent<PowerHide>();

		// Unity names the instance "BlackBgHelp(Clone)", and Start2, Start3 and callMe look it up
		// by that exact name to destroy it.
		GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
		blackBg.transform.SetParent(helpRoot.transform);
		// Sets the anchored z to 0 with x and y kept; the next line then overwrites local z with
		// 160, so the final local z is 160.
		blackBg.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (blackBg.GetComponent<RectTransform> ().anchoredPosition.x, blackBg.GetComponent<RectTransform> ().anchoredPosition.y, 0);
		blackBg.transform.localPosition = new Vector3(blackBg.transform.localPosition.x,blackBg.transform.localPosition.y,160);
		///removing collides...

		block1=GamePlay.instance._BlockList[1][4]._Block;
		// Lifts the cell's block and its candy to local z -1.33; every finishXStartY method and
		// RestoreBoard set the same transforms back to z 0.
		block1.localPosition=new Vector3(block1.localPosition.x,block1.localPosition.y,-1.33f);
		candy=GamePlay.instance._BlockList[1][4]._Candy.transform;
		candy.localPosition=new Vector3(candy.localPosition.x,candy.localPosition.y,-1.33f);
		// One mask per lifted cell, placed at that block's local x and y inside helpRoot at z
		// -5.5; masks are only removed when helpRoot's children are cleared.
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition=new Vector3(block1.localPosition.x,block1.localPosition.y,-5.5f);

		block2=GamePlay.instance._BlockList[2][4]._Block;
		block2.localPosition=new Vector3(block2.localPosition.x,block2.localPosition.y,-1.33f);
		candy=GamePlay.instance._BlockList[2][4]._Candy.transform;
		candy.localPosition=new Vector3(candy.localPosition.x,candy.localPosition.y,-1.33f);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition=new Vector3(block2.localPosition.x,block2.localPosition.y,-5.5f);

		block=GamePlay.instance._BlockList[2][3]._Block;
		block.localPosition=new Vector3(block.localPosition.x,block.localPosition.y,-1.33f);
		candy=GamePlay.instance._BlockList[2][3]._Candy.transform;
		candy.localPosition=new Vector3(candy.localPosition.x,candy.localPosition.y,-1.33f);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition=new Vector3(block.localPosition.x,block.localPosition.y,-5.5f);

		block=GamePlay.instance._BlockList[2][2]._Block;
		block.localPosition=new Vector3(block.localPosition.x,block.localPosition.y,-1.33f);
		candy=GamePlay.instance._BlockList[2][2]._Candy.transform;
		candy.localPosition=new Vector3(candy.localPosition.x,candy.localPosition.y,-1.33f);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition=new Vector3(block.localPosition.x,block.localPosition.y,-5.5f);



		// Removes BoxCollider2D from seven cells: every orthogonal neighbour of the pair
		// (1,4)/(2,4) except each other, plus (2,2). finish1Start2 adds colliders back to exactly
		// these seven cells.
		block=GamePlay.instance._BlockList[0][4]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());

		block=GamePlay.instance._BlockList[1][3]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());

		block=GamePlay.instance._BlockList[1][5]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());

		block=GamePlay.instance._BlockList[2][5]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());

		block=GamePlay.instance._BlockList[3][4]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block=GamePlay.instance._BlockList[2][2]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block=GamePlay.instance._BlockList[2][3]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
	
		// Stage 1 dialog is 500 by 250 at local (0,320,-7.6); Start2 and callMe find it by the
		// name "HelpBox1(Clone)".
		GameObject helpDialog = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
		helpDialog.transform.SetParent(helpRoot.transform);
		helpDialog.transform.localPosition=new Vector3(0,320,-7.6f);
		helpDialog.GetComponent<RectTransform>().sizeDelta = new Vector2 (500.0f,250.0f);

		// These positions are stored on BlackBgHelp.instance rather than used only here; Start3
		// writes the same values again.
		BlackBgHelp.instance.PortraitPosition=new Vector2(-320, 400);
		BlackBgHelp.instance.LandScapePosition=new Vector2(-620, -320);
		// Only LandscapeLeft and Portrait are handled; under any other orientation the dialog
		// keeps the local position set above.
		if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft) 
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		} 
		else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait) 
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}


		Text helpText =helpDialog.transform.Find("HelpText").GetComponent<Text>();
		helpText.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(425.0f, 200.0f);
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		// The text comes from the localisation key "helpToy1" via the LocaleText_uGUI component
		// added on the line before.
		helpText.setTextWithID("helpToy1");
		// Suspends the coroutine once before the hand animation starts, after all overlay setup
		// has been done.
		yield return new WaitForSeconds(0f);
		// The two cells passed here are the pair that the hand animation is given for this stage.
		List<BlockManager> blockViewlist=new List<BlockManager>();
		blockViewlist.Add(GamePlay.instance._BlockList[1][4]);
		blockViewlist.Add(GamePlay.instance._BlockList[2][4]);
		// HandAnim is started on BlackBgHelp.instance, so it runs on that object and
		// StopAllCoroutines in this class does not stop it.
		BlackBgHelp.instance.StartCoroutine("HandAnim",blockViewlist);
		yield return new WaitForSeconds(0f);
		// Enables swiping and also arms the skip check in OnTouchUpEvent, which ignores the button
		// while this flag is false.
		GamePlay.instance.canBeSwiped=true;

	}


	/// <summary>
	/// Scales the given object to 1 on x and y over 0.4 s; ignoretimescale keeps it running when
	/// Time.timeScale is 0.
	/// </summary>
	private void EnableOkBtn(GameObject okBtn)
	{
		iTween.ScaleTo(okBtn,iTween.Hash("x",1,"y",1,"time",0.4f,"ignoretimescale",true));
	}



	/// <summary>
	/// Ends stage 1 and starts stage 2: resets the four lifted cells to z 0, gives the seven
	/// stripped cells back a 0.75 by 0.75 collider, then starts Start2.
	/// </summary>
	public void finish1Start2()
	{
		BlackBgHelp.instance.BlackBgBlockDisable();
		block=GamePlay.instance._BlockList[1][4]._Block;
		block.localPosition=new Vector3(block.localPosition.x,block.localPosition.y,0);
		candy=GamePlay.instance._BlockList[1][4]._Candy.transform;
		candy.localPosition=new Vector3(candy.localPosition.x,candy.localPosition.y,0);


		block=GamePlay.instance._BlockList[2][4]._Block;
		block.localPosition=new Vector3(block.localPosition.x,block.localPosition.y,0);
		candy=GamePlay.instance._BlockList[2][4]._Candy.transform;
		candy.localPosition=new Vector3(candy.localPosition.x,candy.localPosition.y,0);
		block=GamePlay.instance._BlockList[2][3]._Block;
		block.localPosition=new Vector3(block.localPosition.x,block.localPosition.y,0);
		candy=GamePlay.instance._BlockList[2][3]._Candy.transform;
		candy.localPosition=new Vector3(candy.localPosition.x,candy.localPosition.y,0);
		block=GamePlay.instance._BlockList[2][2]._Block;
		block.localPosition=new Vector3(block.localPosition.x,block.localPosition.y,0);
		candy=GamePlay.instance._BlockList[2][2]._Candy.transform;
		candy.localPosition=new Vector3(candy.localPosition.x,candy.localPosition.y,0);


		// AddComponent gives each cell a new BoxCollider2D, and GetComponent then fetches the
		// first one to resize it to 0.75 by 0.75, the size RestoreBoard also uses.
		block=GamePlay.instance._BlockList[0][4]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size=new Vector2(0.75f,0.75f);

		block=GamePlay.instance._BlockList[1][3]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size=new Vector2(0.75f,0.75f);

		block=GamePlay.instance._BlockList[1][5]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size=new Vector2(0.75f,0.75f);

		block=GamePlay.instance._BlockList[2][5]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size=new Vector2(0.75f,0.75f);

		block=GamePlay.instance._BlockList[3][4]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size=new Vector2(0.75f,0.75f);

		block=GamePlay.instance._BlockList[2][2]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size=new Vector2(0.75f,0.75f);
		block=GamePlay.instance._BlockList[2][3]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size=new Vector2(0.75f,0.75f);
		// Started by name, so StopAllCoroutines in OnTouchUpEvent can stop it.
		StartCoroutine("Start2");
	}


	/// <summary>
	/// Clears stage 1's overlay, waits for the next swipe signal, then builds stage 2, which has a
	/// backdrop and masks but no dialog.
	/// </summary>
	IEnumerator Start2()
	{
		// Destroys the backdrop first; Find returns its transform by the clone name given at
		// instantiation.
		Destroy (helpRoot.transform.Find ("BlackBgHelp(Clone)").gameObject);
		GameObject h=helpRoot.transform.Find ("HelpBox1(Clone)").gameObject;
		// The Animator is switched off so it does not fight the iTween scale that follows.
		h.GetComponent<Animator> ().enabled = false;
		// Shrinks the dialog to 0.05 by 0.15 over 0.25 s; the loop below destroys it after only
		// 0.1 s, while the tween is still running.
		iTween.ScaleTo (h, iTween.Hash ("x", .05f, "y", .15f, "time", .25f));
		yield return new WaitForSeconds (0.1f);
		// Unity's Destroy takes effect at the end of the frame, so destroying children while
		// iterating the transform does not disturb the loop.
		foreach (Transform child in helpRoot.transform) {
			GameObject.Destroy (child.gameObject);
		}
		// Handshake: the flag is cleared here and the loop waits until some other code sets it
		// true; it is then cleared again so stage 2 starts with swiping off.
		GamePlay.instance.canBeSwiped=false;
		while (GamePlay.instance.canBeSwiped==false) 
		{
			yield return null;
		}
		GamePlay.instance.canBeSwiped=false;
		yield return new WaitForSeconds (0.1f);
		//Second stage;

		GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
		// Same backdrop setup as stage 1, ending at local z 160.
		blackBg.transform.SetParent(helpRoot.transform);
		blackBg.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (blackBg.GetComponent<RectTransform> ().anchoredPosition.x, blackBg.GetComponent<RectTransform> ().anchoredPosition.y, 0);
		blackBg.transform.localPosition = new Vector3(blackBg.transform.localPosition.x,blackBg.transform.localPosition.y,160);



		///second stage..
		///removing collides...

		block1=GamePlay.instance._BlockList[1][5]._Block;
		// Stage 2 lifts five cells: the pair (1,5)/(1,6) and the cells (0,5), (2,5) and (3,5).
		block1.localPosition=new Vector3(block1.localPosition.x,block1.localPosition.y,-1.33f);
		candy=GamePlay.instance._BlockList[1][5]._Candy.transform;
		candy.localPosition=new Vector3(candy.localPosition.x,candy.localPosition.y,-1.33f);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition=new Vector3(block1.localPosition.x,block1.localPosition.y,-5.5f);

		block2=GamePlay.instance._BlockList[1][6]._Block;
		block2.localPosition=new Vector3(block2.localPosition.x,block2.localPosition.y,-1.33f);
		candy=GamePlay.instance._BlockList[1][6]._Candy.transform;
		candy.localPosition=new Vector3(candy.localPosition.x,candy.localPosition.y,-1.33f);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition=new Vector3(block2.localPosition.x,block2.localPosition.y,-5.5f);

		block=GamePlay.instance._BlockList[0][5]._Block;
		block.localPosition=new Vector3(block.localPosition.x,block.localPosition.y,-1.33f);
		candy=GamePlay.instance._BlockList[0][5]._Candy.transform;
		candy.localPosition=new Vector3(candy.localPosition.x,candy.localPosition.y,-1.33f);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition=new Vector3(block.localPosition.x,block.localPosition.y,-5.5f);

		block=GamePlay.instance._BlockList[2][5]._Block;
		block.localPosition=new Vector3(block.localPosition.x,block.localPosition.y,-1.33f);
		candy=GamePlay.instance._BlockList[2][5]._Candy.transform;
		candy.localPosition=new Vector3(candy.localPosition.x,candy.localPosition.y,-1.33f);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition=new Vector3(block.localPosition.x,block.localPosition.y,-5.5f);

		block=GamePlay.instance._BlockList[3][5]._Block;
		block.localPosition=new Vector3(block.localPosition.x,block.localPosition.y,-1.33f);
		candy=GamePlay.instance._BlockList[3][5]._Candy.transform;
		candy.localPosition=new Vector3(candy.localPosition.x,candy.localPosition.y,-1.33f);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition=new Vector3(block.localPosition.x,block.localPosition.y,-5.5f);


		// Strips six colliders: (1,4), (0,5), (2,5), (0,6), (2,6) and (3,5). finish2Start3 re-adds
		// exactly these six.
		block=GamePlay.instance._BlockList[1][4]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());

		block=GamePlay.instance._BlockList[0][5]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());

		block=GamePlay.instance._BlockList[2][5]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());

		block=GamePlay.instance._BlockList[0][6]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());

		block=GamePlay.instance._BlockList[2][6]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block=GamePlay.instance._BlockList[3][5]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());

		yield return new WaitForSeconds(0f);
		// The hand animation is given the pair (1,5) and (1,6).
		List<BlockManager> blockViewlist=new List<BlockManager>();
		blockViewlist.Add(GamePlay.instance._BlockList[1][5]);
		blockViewlist.Add(GamePlay.instance._BlockList[1][6]);
		BlackBgHelp.instance.StartCoroutine("HandAnim",blockViewlist);
		yield return new WaitForSeconds(0f);
		// Re-enables swiping once the stage is ready, as at the end of Start.
		GamePlay.instance.canBeSwiped=true;
	}




	/// <summary>
	/// Ends stage 2 and starts stage 3: resets stage 2's five lifted cells to z 0, restores its six
	/// colliders at 0.75 by 0.75, then starts Start3.
	/// </summary>
	public void finish2Start3()
	{
		BlackBgHelp.instance.BlackBgBlockDisable();
		block=GamePlay.instance._BlockList[1][5]._Block;
		block.localPosition=new Vector3(block.localPosition.x,block.localPosition.y,0);
		candy=GamePlay.instance._BlockList[1][5]._Candy.transform;
		candy.localPosition=new Vector3(candy.localPosition.x,candy.localPosition.y,0);

		block=GamePlay.instance._BlockList[1][6]._Block;
		block.localPosition=new Vector3(block.localPosition.x,block.localPosition.y,0);
		candy=GamePlay.instance._BlockList[1][6]._Candy.transform;
		candy.localPosition=new Vector3(candy.localPosition.x,candy.localPosition.y,0);
		block=GamePlay.instance._BlockList[0][5]._Block;
		block.localPosition=new Vector3(block.localPosition.x,block.localPosition.y,0);
		candy=GamePlay.instance._BlockList[0][5]._Candy.transform;
		candy.localPosition=new Vector3(candy.localPosition.x,candy.localPosition.y,0);
		block=GamePlay.instance._BlockList[2][5]._Block;
		block.localPosition=new Vector3(block.localPosition.x,block.localPosition.y,0);
		candy=GamePlay.instance._BlockList[2][5]._Candy.transform;
		candy.localPosition=new Vector3(candy.localPosition.x,candy.localPosition.y,0);
		block=GamePlay.instance._BlockList[3][5]._Block;
		block.localPosition=new Vector3(block.localPosition.x,block.localPosition.y,0);
		candy=GamePlay.instance._BlockList[3][5]._Candy.transform;
		candy.localPosition=new Vector3(candy.localPosition.x,candy.localPosition.y,0);

		// This re-adds the six colliders stripped in Start2; the five lifted cells above are reset
		// in the same call, so stage 3 begins from the normal board state.
		block=GamePlay.instance._BlockList[1][4]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size=new Vector2(0.75f,0.75f);

		block=GamePlay.instance._BlockList[0][5]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size=new Vector2(0.75f,0.75f);

		block=GamePlay.instance._BlockList[2][5]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size=new Vector2(0.75f,0.75f);

		block=GamePlay.instance._BlockList[0][6]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size=new Vector2(0.75f,0.75f);

		block=GamePlay.instance._BlockList[2][6]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size=new Vector2(0.75f,0.75f);

		block=GamePlay.instance._BlockList[3][5]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size=new Vector2(0.75f,0.75f);

		StartCoroutine("Start3");
	}


	/// <summary>
	/// Stage 2 created no dialog, so unlike Start2 this only destroys the backdrop before clearing
	/// helpRoot and waiting for the swipe signal.
	/// </summary>
	IEnumerator Start3()
	{
	
		Destroy (helpRoot.transform.Find ("BlackBgHelp(Clone)").gameObject);
		yield return new WaitForSeconds (0.1f);
		// Removes stage 2's masks; Destroy is deferred to the end of the frame, as in Start2.
		foreach (Transform child in helpRoot.transform) {
			GameObject.Destroy (child.gameObject);
		}
		// Same handshake as in Start2: stage 3 is built only after other code sets canBeSwiped
		// true, and it starts with the flag cleared.
		GamePlay.instance.canBeSwiped=false;
		while (GamePlay.instance.canBeSwiped==false) 
		{
			yield return null;
		}
		GamePlay.instance.canBeSwiped=false;

		yield return new WaitForSeconds (0.1f);

		//Third stage;

		GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
		blackBg.transform.SetParent(helpRoot.transform);
		blackBg.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (blackBg.GetComponent<RectTransform> ().anchoredPosition.x, blackBg.GetComponent<RectTransform> ().anchoredPosition.y, 0);
		blackBg.transform.localPosition = new Vector3(blackBg.transform.localPosition.x,blackBg.transform.localPosition.y,160);

		///removing collides...

		block=GamePlay.instance._BlockList[3][3]._Block;
		// Stage 3 lifts two cells, (3,3) and (3,5); (3,5) was also lifted in stage 2 and was reset
		// to z 0 by finish2Start3.
		block.localPosition=new Vector3(block.localPosition.x,block.localPosition.y,-1.33f);
		candy=GamePlay.instance._BlockList[3][3]._Candy.transform;
		candy.localPosition=new Vector3(candy.localPosition.x,candy.localPosition.y,-1.33f);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition=new Vector3(block.localPosition.x,block.localPosition.y,-5.5f);
		block=GamePlay.instance._BlockList[3][5]._Block;
		block.localPosition=new Vector3(block.localPosition.x,block.localPosition.y,-1.33f);
		candy=GamePlay.instance._BlockList[3][5]._Candy.transform;
		candy.localPosition=new Vector3(candy.localPosition.x,candy.localPosition.y,-1.33f);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition=new Vector3(block.localPosition.x,block.localPosition.y,-5.5f);

		// Stage 3 dialog is wider than stage 1's (550 instead of 500) and shows the key
		// "helpToy2".
		GameObject helpDialog = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
		helpDialog.transform.SetParent(helpRoot.transform);
		helpDialog.transform.localPosition=new Vector3(0,320,-7.6f);
		helpDialog.GetComponent<RectTransform>().sizeDelta = new Vector2 (550.0f,250.0f);

	BlackBgHelp.instance.PortraitPosition=new Vector2(-320, 400);
		BlackBgHelp.instance.LandScapePosition=new Vector2(-620, -320);
		// Same orientation rule as Start: only LandscapeLeft and Portrait move the dialog.
		if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft) 
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		} 
		else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait) 
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}
		GameObject helptextObj=helpDialog.transform.Find("HelpText").gameObject;
		Text helpText =helptextObj.GetComponent<Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		helpText.setTextWithID("helpToy2");
		// The text rect is resized after the text is set; it is 450 by 150 here against 425 by 200
		// in stage 1.
		helptextObj.GetComponent<RectTransform>().sizeDelta = new Vector2(450.0f, 150.0f);


		// Strips the four orthogonal neighbours of (3,5): (2,5), (3,4), (3,6) and (4,5);
		// finish3Start4 restores exactly these four.
		block=GamePlay.instance._BlockList[2][5]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());

		block=GamePlay.instance._BlockList[3][4]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());

		block=GamePlay.instance._BlockList[3][6]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());

		block=GamePlay.instance._BlockList[4][5]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());


		yield return new WaitForSeconds(0f);
		// Only one cell is passed to HandAnim in this stage, (3,5).
		List<BlockManager> blockViewlist=new List<BlockManager>();
		blockViewlist.Add(GamePlay.instance._BlockList[3][5]);
		BlackBgHelp.instance.StartCoroutine("HandAnim",blockViewlist);
		yield return new WaitForSeconds(0f);
		// Turns swiping on after the stage is ready, as in the first two stages.
		GamePlay.instance.canBeSwiped=true;

	}


	/// <summary>
	/// Ends stage 3 and the whole tutorial: resets the two lifted cells, restores the four
	/// colliders, then starts the overlay fade and schedules teardown.
	/// </summary>
	public void finish3Start4()
	{
		BlackBgHelp.instance.BlackBgBlockDisable();
		block=GamePlay.instance._BlockList[3][3]._Block;
		block.localPosition=new Vector3(block.localPosition.x,block.localPosition.y,0);
		candy=GamePlay.instance._BlockList[3][3]._Candy.transform;
		candy.localPosition=new Vector3(candy.localPosition.x,candy.localPosition.y,0);
		block=GamePlay.instance._BlockList[3][5]._Block;
		block.localPosition=new Vector3(block.localPosition.x,block.localPosition.y,0);
		candy=GamePlay.instance._BlockList[3][5]._Candy.transform;
		candy.localPosition=new Vector3(candy.localPosition.x,candy.localPosition.y,0);

		block=GamePlay.instance._BlockList[2][5]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size=new Vector2(0.75f,0.75f);

		block=GamePlay.instance._BlockList[3][4]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size=new Vector2(0.75f,0.75f);

		block=GamePlay.instance._BlockList[3][6]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size=new Vector2(0.75f,0.75f);

		block=GamePlay.instance._BlockList[4][5]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size=new Vector2(0.75f,0.75f);

		// Resets the stage counter on GamePlay, as the skip path in OnTouchUpEvent also does.
		GamePlay.instance.helpMatchToyStage=0;

		// callMe clears the overlay after 0.1 s, and finishThisHelp runs 0.6 s after this call, so
		// the overlay is already cleared before helpRoot itself is destroyed.
		StartCoroutine("callMe");
		Invoke ("finishThisHelp",0.6f);
	}



	/// <summary>
	/// Closing step of the normal path: removes the backdrop, shrinks the stage 3 dialog, clears
	/// GamePlay.helpIsOn, then destroys helpRoot's children after 0.1 s.
	/// </summary>
	IEnumerator callMe()
	{
	
		Destroy (helpRoot.transform.Find ("BlackBgHelp(Clone)").gameObject);
		GameObject h=helpRoot.transform.Find ("HelpBox1(Clone)").gameObject;
		h.GetComponent<Animator> ().enabled = false;
		iTween.ScaleTo (h, iTween.Hash ("x", .05f, "y", .15f, "time", .25f));
		// helpIsOn is cleared before the wait, so GamePlay sees the tutorial as off while the
		// dialog is still shrinking.
		GamePlay.instance.helpIsOn=false;
		yield return new WaitForSeconds (0.1f);
		foreach (Transform child in helpRoot.transform) {
			GameObject.Destroy (child.gameObject);
		}
	}

	/// <summary>
	/// Subscribes one handler to both the touch-up and the mouse-button-up gesture events, so touch
	/// and mouse input follow the same path.
	/// </summary>
	void OnEnable()
	{
		Gesture.onTouchUpE +=new Gesture.TouchUpHandler(OnTouchUpEvent);
		Gesture.onMouse1UpE +=new Gesture.Mouse1UpHandler(OnTouchUpEvent);
	}

	/// <summary>
	/// Removing with a new delegate works because C# delegate equality compares target and method.
	/// Unity also calls OnDisable when finishThisHelp destroys this component, which unhooks the
	/// handlers.
	/// </summary>
	void OnDisable()
	{
		Gesture.onTouchUpE -=new Gesture.TouchUpHandler(OnTouchUpEvent);
		Gesture.onMouse1UpE -=new Gesture.Mouse1UpHandler(OnTouchUpEvent);

	}

	/// <summary>
	/// Skip handler. It raycasts the release point into the board and ends the tutorial at any
	/// stage if the hit object is the expected button and swiping is currently allowed.
	/// </summary>
	void OnTouchUpEvent(Vector2 pos)
	{
		Ray r=boardCam.ScreenPointToRay(pos);
		// The ray reaches a distance of 10 and tests only colliders on layer 8 (mask 1<<8 = 256).
		RaycastHit2D hit = Physics2D.Raycast(r.origin, r.direction,10,1<<8);
		if (hit.collider!=null) {
			// Matches the object's exact instance name, including Unity's "(Clone)" suffix.
			if (hit.transform.name.Equals("btnPurple(Clone)")) 
			{
				// canBeSwiped is false during the handshake waits in Start2 and Start3, so a skip
				// is ignored between stages.
				if(GamePlay.instance.canBeSwiped)
				{
					// Input is blocked for 0.5 s, the same delay as the teardown scheduled below.
					InputController.instance.DisableInputForDelay (0.5f);
				
					GamePlay.instance.helpMatchToyStage=0;
					// Stops Start, Start2, Start3 and callMe on this component so no later stage
					// can rebuild the overlay; HandAnim runs on BlackBgHelp and is not stopped
					// here.
					StopAllCoroutines();
					// Skipping can happen at any stage, so RestoreBoard resets every cell that any
					// stage touches, not only those of the current one.
					RestoreBoard();
					GamePlay.instance.helpIsOn=false;
					// The overlay objects stay visible until finishThisHelp destroys helpRoot 0.5
					// s later.
					Invoke ("finishThisHelp",0.5f);
				}
			}
		}


	}

	/// <summary>
	/// Undoes every stage at once by resetting z for each cell any stage lifts and adding a
	/// collider to each cell any stage strips, whatever stage was reached.
	/// </summary>
	private void RestoreBoard()
	{
		// Union of the cells lifted in all three stages; (3,5) is lifted in stages 2 and 3 but
		// listed once, since resetting z twice changes nothing.
		int[,] lifted = {{1,4},{2,4},{2,3},{2,2},{1,5},{1,6},{0,5},{2,5},{3,5},{3,3}};
		for (int i = 0; i < lifted.GetLength(0); i++)
		{
			block=GamePlay.instance._BlockList[lifted[i,0]][lifted[i,1]]._Block;
			block.localPosition=new Vector3(block.localPosition.x,block.localPosition.y,0);
			candy=GamePlay.instance._BlockList[lifted[i,0]][lifted[i,1]]._Candy.transform;
			candy.localPosition=new Vector3(candy.localPosition.x,candy.localPosition.y,0);
		}
		// Union of all 14 cells stripped in any stage; (2,5) and (3,4) are stripped in more than
		// one stage but appear once.
		int[,] stripped = {{0,4},{1,3},{1,5},{2,5},{3,4},{2,2},{2,3},{1,4},{0,5},{0,6},{2,6},{3,5},{3,6},{4,5}};
		for (int i = 0; i < stripped.GetLength(0); i++)
		{
			block=GamePlay.instance._BlockList[stripped[i,0]][stripped[i,1]]._Block;
			// The null check keeps cells whose collider an earlier finishXStartY already restored,
			// or that the current stage never stripped, from getting a second collider.
			if (block.GetComponent<BoxCollider2D>()==null)
			{
				block.gameObject.AddComponent<BoxCollider2D>().size=new Vector2(0.75f,0.75f);
			}
		}
	}

	/// <summary>
	/// Final teardown on both paths. Destroying helpRoot removes any remaining overlay, and
	/// destroying this component ends its coroutines and triggers OnDisable, which unhooks the
	/// gesture handlers.
	/// </summary>
	public void finishThisHelp()
	{
		Destroy (helpRoot);
		Destroy (transform.GetComponent<HelpMatchToy> ());
	}


}
