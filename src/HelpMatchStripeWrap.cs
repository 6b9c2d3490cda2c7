/*
 * A Unity component that runs a two-step board tutorial on top of GamePlay. Start builds an
 * overlay under the GamePlay UI node, pulls the candies at cells [4][4] and [4][3] to a separate z
 * depth with a mask behind each, strips the colliders of six neighbouring cells, starts the hand
 * animation and then enables swiping. The public finish4End call restores the depths and colliders
 * and moves on to Start3, which clears the overlay, waits for canBeSwiped to turn true again and
 * shows a second dialog. A tap on BlackBg, or the back button, then tears the help down, and
 * finishHelpcalled keeps that teardown to a single run.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;
using UnityEngine.UI;
using LannoLin.Controllers;
using LannoLin;
using DG.Tweening;


public class HelpMatchStripeWrap : MonoBehaviour, INavigationController {

	/// <summary>
	/// Scratch reference, reassigned to each grid cell's block in turn.
	/// </summary>
	private Transform block;
	private Transform candy;
	/// <summary>
	/// Holds only the most recently created mask; both masks are parented to helpRoot and are
	/// removed with it.
	/// </summary>
	private GameObject maskBg;
	private GameObject helpRoot;
	private Transform block1;
	private Transform block2;
	private Camera boardCam;
	/// <summary>
	/// Set true by Start3 to let OnTouchUpEvent react; cleared on the first accepted tap so
	/// finishThisHelp is scheduled only once.
	/// </summary>
	private bool tapToDone = false;
	/// <summary>
	/// Shared guard for finishThisHelp and OnBackButton, so whichever runs first does the teardown
	/// and the other does nothing.
	/// </summary>
	private bool finishHelpcalled=false;
	IEnumerator Start()
	{
		boardCam = GameObject.Find ("Camera-Gameplay").GetComponent<Camera> ();
		// Overwrites the GamePlay singleton with the GamePlay on this same object, so this
		// component must sit next to it.
		GamePlay.instance = transform.GetComponent<GamePlay>();
		helpRoot = new GameObject ("HelpMatchStripeWrap");
		helpRoot.AddComponent<RectTransform> ();
		helpRoot.transform.SetParent(GameUIController.instance.UICanvas.transform.Find("GamePlay").transform);
		helpRoot.transform.localPosition = new Vector3 (0, 0, -401);
		helpRoot.transform.localScale = Vector3.one;
		helpRoot.AddComponent<PowerHide> ();

		GameObject blackBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BlackBgHelp"));
		blackBg.transform.SetParent (helpRoot.transform);
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3 (blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0f);
		// This localPosition write replaces the z of 0 set on the line before with 160.
		blackBg.transform.localPosition = new Vector3 (blackBg.transform.localPosition.x, blackBg.transform.localPosition.y, 160f);

		GameObject helpDialog = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/HelpBox1"));
		helpDialog.transform.SetParent (helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3 (0, 320, -7.6f);
		helpDialog.GetComponent<RectTransform> ().sizeDelta = new Vector2 (500, 250);

		// Stored on BlackBgHelp and then applied here by orientation; any orientation other than
		// LandscapeRight or Portrait keeps the prefab's own position.
		BlackBgHelp.instance.PortraitPosition = new Vector2 (-320, 400);
		BlackBgHelp.instance.LandScapePosition = new Vector2 (-320, -320);

		if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeRight) {
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		}
		else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait) {
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}


		Text helpText = (Text)helpDialog.transform.Find ("HelpText").GetComponent<Text> ();
		helpText.transform.GetComponent<RectTransform> ().sizeDelta = new Vector2 (425, 200);
		helpText.gameObject.AddComponent<LocaleText_uGUI> ();

		helpText.setTextWithID ("helpMatch_2power");

		// The two highlighted cells are moved to z -1.33, and callMe later puts both block and
		// candy back to z 0.
		block1 =GamePlay.instance._BlockList [4] [4]._Block;
		block1.localPosition = new Vector3 (block1.localPosition.x, block1.localPosition.y, -1.33f);
		candy = GamePlay.instance._BlockList [4] [4]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -1.33f);
		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block1.localPosition.x, block1.localPosition.y, -5.5f);

		block2 =GamePlay.instance._BlockList [4] [3]._Block;
		block2.localPosition = new Vector3 (block2.localPosition.x, block2.localPosition.y, -1.33f);
		candy = GamePlay.instance._BlockList [4] [3]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -1.33f);
		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block2.localPosition.x, block2.localPosition.y, -5.5f);

		// Removing these six neighbours' colliders means no raycast can hit them, so only the
		// highlighted pair responds; callMe adds them back at size 0.75.
		block =GamePlay.instance._BlockList [4] [2]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());

		block =GamePlay.instance._BlockList [3] [3]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());

		block =GamePlay.instance._BlockList [3] [4]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());

		block =GamePlay.instance._BlockList [4] [5]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());

		block =GamePlay.instance._BlockList [5] [4]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());

		block =GamePlay.instance._BlockList [5] [3]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());

		// Yields so the hand animation and swipe enabling happen in a later frame, after the setup
		// above.
		yield return new WaitForSeconds (0);

		List<BlockManager> blockViewlist = new List<BlockManager> ();
		blockViewlist.Add (GamePlay.instance._BlockList [4] [4]); 
		blockViewlist.Add (GamePlay.instance._BlockList [4] [3]);  
		// Started by name on BlackBgHelp's own instance, so the coroutine runs on that object, not
		// on this one.
		BlackBgHelp.instance.StartCoroutine ("HandAnim", blockViewlist);

		yield return new WaitForSeconds (0);
		GamePlay.instance.canBeSwiped = true;
	}
	/// <summary>
	/// Public entry for the first step's completion; starts callMe by name.
	/// </summary>
	public void finish4End(){
		StartCoroutine ("callMe");
	}
	IEnumerator callMe()
	{
		// BlackBgHelp's block overlay is disabled first, and 0.1 s later every z change and
		// collider removal made in Start is undone cell by cell.
		BlackBgHelp.instance.BlackBgBlockDisable();
		yield return new WaitForSeconds (0.1f);
		block =GamePlay.instance._BlockList [4] [4]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList [4] [4]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0);
		block =GamePlay.instance._BlockList [4] [3]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList [4] [3]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0);
		block =GamePlay.instance._BlockList [4] [2]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2(0.75f,0.75f);

		block =GamePlay.instance._BlockList [3] [3]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2(0.75f,0.75f);

		block =GamePlay.instance._BlockList [3] [4]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2(0.75f,0.75f);

		block =GamePlay.instance._BlockList [4] [5]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2(0.75f,0.75f);

		block =GamePlay.instance._BlockList [5] [4]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2(0.75f,0.75f);

		block =GamePlay.instance._BlockList [5] [3]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2(0.75f,0.75f);

		StartCoroutine ("Start3");
	}
	IEnumerator Start3()
	{		
		tapToDone=true;
		// Removes the first background, then shrinks the dialog with iTween; its Animator is
		// disabled first so it cannot override the tweened scale.
		Destroy (helpRoot.transform.Find ("BlackBgHelp(Clone)").gameObject);
		GameObject g=helpRoot.transform.Find ("HelpBox1(Clone)").gameObject;
		g.GetComponent<Animator> ().enabled=false;
		iTween.ScaleTo (g, iTween.Hash ("x", 0.05f, "y", 0.15f, "time", 0.25f));
		yield return new WaitForSeconds (0.1f);
		// Runs 0.1 s later, after the shrink has started, and deletes everything left under
		// helpRoot, including the masks.
		foreach (Transform child in helpRoot.transform)
		{
			Destroy (child.gameObject);
		}

		// Clears canBeSwiped and blocks until other code sets it true again, then holds it false
		// for another 0.1 s before enabling it.
		GamePlay.instance.canBeSwiped = false;
		while (!GamePlay.instance.canBeSwiped) {
			yield return null;
		}
		GamePlay.instance.canBeSwiped = false;
		yield return new WaitForSeconds (0.1f);
		GamePlay.instance.canBeSwiped = true;

		GameObject blackBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BlackBgHelp"));
		blackBg.transform.SetParent (helpRoot.transform);
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3 (blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0f);
		blackBg.transform.localPosition = new Vector3 (blackBg.transform.localPosition.x, blackBg.transform.localPosition.y, 160f);

		GameObject helpDialog = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/HelpPowerBox"));
		// Renamed to the first dialog's name and pushed on StackManager; finishThisHelp's
		// PopScreeen takes it off again.
		helpDialog.name="HelpBox1(Clone)";
		LannoLin.Controllers.StackManager.instance.PushScreen (helpDialog);
		helpDialog.transform.SetParent (helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3 (150, 300, -7.6f);
		// Replaces the position set on the line before, so (0, 320) is what stands before the
		// anchored position below.
		helpDialog.transform.localPosition = new Vector3 (0, 320, -7.6f);

		BlackBgHelp.instance.PortraitPosition = new Vector2 (-320, 0);
		BlackBgHelp.instance.LandScapePosition = new Vector2 (-320, -100);

		// The prefab's PowerComboHelp child is switched on, so this dialog shows that content.
		helpDialog.transform.Find ("PowerComboHelp").gameObject.SetActive (true);

		if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeRight) {
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		}
		else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait) {
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}	
	}

	/// <summary>
	/// Touch-up and mouse-up both route to OnTouchUpEvent; OnDisable removes the same handlers.
	/// </summary>
	void OnEnable()
	{ 
		Gesture.onTouchUpE += OnTouchUpEvent; 
		Gesture.onMouse1UpE += OnTouchUpEvent; 
	}

	void OnDisable () {
		Gesture.onTouchUpE -= OnTouchUpEvent;
		Gesture.onMouse1UpE -= OnTouchUpEvent;

	}
	/// <summary>
	/// Casts from the gameplay camera through the release point, up to distance 10, against layer
	/// mask 256, which is 1 &lt;&lt; 8 and so layer 8 only. The tap counts only after Start3 has
	/// set tapToDone, only on an object named BlackBg, and only while canBeSwiped is true. Input is
	/// then blocked for 0.5 s, and finishThisHelp runs after the same delay.
	/// </summary>
	private void OnTouchUpEvent(Vector2 pos)
	{ 
		Ray ray = boardCam.ScreenPointToRay(pos);
		RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, 10f, 256); 

		if (hit.collider != null) {
			if(tapToDone==true)
			{
				if(hit.transform.name.Equals("BlackBg"))
				{
					if (GamePlay.instance.canBeSwiped == true) {

						tapToDone=false;
						InputController.instance.DisableInputForDelay (0.5f);
						Invoke ("finishThisHelp", 0.5f);

					}
				}
			}				
		}					
	}
	/// <summary>
	/// Back-button handler. It resets helpMatchStripeWrapStage and helpMatch4Stage, destroys the
	/// overlay, clears helpIsOn and removes this component, all only on the first call. It returns
	/// true every time.
	/// </summary>
	public bool OnBackButton(){
		if(finishHelpcalled==false){
			GamePlay.instance.helpMatchStripeWrapStage = 0;
			finishHelpcalled=true;
			GamePlay.instance.helpMatch4Stage = 0;

			Destroy (helpRoot);

			GamePlay.instance.helpIsOn = false;
			Destroy (transform.GetComponent<HelpMatchStripeWrap>());	
		}
		return true;	
	}

	/// <summary>
	/// Ends the help after an accepted tap. It pops the screen pushed in Start3, destroys the
	/// overlay, clears helpIsOn and removes this component.
	/// </summary>
	public void finishThisHelp(){
		if(finishHelpcalled==false){
			GamePlay.instance.helpMatchStripeWrapStage = 0;
			StackManager.instance.PopScreeen ();
			finishHelpcalled=true;
			Destroy (helpRoot);
			GamePlay.instance.helpIsOn = false;
			Destroy (transform.GetComponent<HelpMatchStripeWrap>());	
		}
	}
}
