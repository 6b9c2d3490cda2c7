/*
 * Runs a two-step scripted tutorial on the gameplay board, overlaid on the UI canvas under a
 * single root object that this component creates and owns. Start builds step one: a dark backdrop,
 * highlighted cells pulled forward with masks behind them, colliders removed from chosen
 * neighbours, a localized help box, and a hand animation over the two cells meant to be swiped.
 * finish1Start2 undoes step one and starts Start2, which waits for the board to raise canBeSwiped
 * again before building step two the same way. finish2End undoes step two, clears helpIsOn, and
 * destroys the root and this component, so the calls must come in that order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using LannoLin.Controllers;

using UnityEngine.UI;

/// <summary>
/// The cell indices used below are fixed, so the component only lines up with a board layout that
/// matches them; every undo method restores exactly the cells its setup step changed.
/// </summary>
public class HelpMatchCrystalBall : MonoBehaviour {

	/// <summary>
	/// Scratch references reused for each cell as it is raised, lowered or has its collider
	/// changed; they hold no state between steps.
	/// </summary>
	private Transform block;
	private Transform candy;

	/// <summary>
	/// Holds only the most recently created mask; earlier masks are reached later only through
	/// helpRoot's children.
	/// </summary>
	private GameObject maskBg;

	/// <summary>
	/// Parent of every overlay object made here, so clearing its children removes a whole step's UI
	/// at once.
	/// </summary>
	private GameObject helpRoot;

	private GameObject hand;

	/// <summary>
	/// Set to the first two highlighted cells of each step and used only to place their masks.
	/// </summary>
	private Transform block1;
	private Transform block2;

	private Camera boardCam;

	/// <summary>
	/// Runs as a coroutine, so the two zero-second waits below push the hand animation and the
	/// swipe unlock to later frames.
	/// </summary>
	IEnumerator Start ()
	{
		boardCam = GameObject.Find ("Camera-Gameplay").GetComponent<Camera> ();
		// Overwrites the shared GamePlay.instance with the GamePlay component on this same object;
		// every _BlockList and canBeSwiped access below goes through it.
		GamePlay.instance = transform.GetComponent<GamePlay> ();

		helpRoot = new GameObject ("HelpMatchCrystalBall");
		helpRoot.AddComponent<RectTransform> ();

		// Throws if the canvas has no child named "GamePlay", because Find returns null and
		// .transform is then read on it.
		helpRoot.transform.SetParent (GameUIController.instance.UICanvas.transform.Find ("GamePlay").transform);
		// z of -401 within the canvas child sets the depth of the whole overlay; the child z
		// values below are relative to this root.
		helpRoot.transform.localPosition = new Vector3 (0f, 0f, -401f);
		helpRoot.transform.localScale = Vector3.one;



		// The PowerHide component is attached to the root here so it lives and dies with the
		// tutorial overlay.
		helpRoot.AddComponent<PowerHide> ();

		GameObject blackBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BlackBgHelp"));
		blackBg.transform.SetParent (helpRoot.transform);
		// The first assignment zeroes z while keeping anchored x and y; the next line then sets
		// local z to 160, which is the value that stays.
		blackBg.GetComponent<RectTransform> ().anchoredPosition3D=new Vector3(blackBg.GetComponent<RectTransform> ().anchoredPosition.x,blackBg.GetComponent<RectTransform> ().anchoredPosition.y,0);
		blackBg.transform.localPosition = new Vector3(blackBg.transform.localPosition.x ,blackBg.transform.localPosition.y ,160);

		//-----------------------------------------------------------------------------------------------------
		block1 = GamePlay.instance._BlockList [3] [2]._Block;
		// Moves the cell's block and its candy to z -1.33 from the 0 that finish1Start2 writes
		// back, so they stand out from the rest of the board.
		block1.localPosition = new Vector3 (block1.localPosition.x, block1.localPosition.y, -1.33f);
		candy =	GamePlay.instance._BlockList [3] [2]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -1.33f);

		// One mask per highlighted cell, placed at the cell's local x/y but in helpRoot's space
		// and at z -5.50; this pattern repeats for each of the five highlighted cells.
		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block1.localPosition.x, block1.localPosition.y , -5.50f);

		block2 = GamePlay.instance._BlockList [4] [1]._Block;
		block2.localPosition = new Vector3 (block2.localPosition.x, block2.localPosition.y, -1.33f);
		candy =	GamePlay.instance._BlockList [4] [1]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -1.33f);

		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block2.localPosition.x, block2.localPosition.y , -5.50f);

		block = GamePlay.instance._BlockList [4] [2]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -1.33f);
		candy =	GamePlay.instance._BlockList [4] [2]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -1.33f);

		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y , -5.50f);

		block = GamePlay.instance._BlockList [5] [2]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -1.33f);
		candy =	GamePlay.instance._BlockList [5] [2]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -1.33f);

		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -5.50f);

		block = GamePlay.instance._BlockList [6] [2]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -1.33f);
		candy =	GamePlay.instance._BlockList [6] [2]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -1.33f);

		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y , -5.50f);

		// Removes colliders from [3][2], [5][1], [5][2] and [6][2]; the two hand-animated cells
		// [4][1] and [4][2] keep theirs, and finish1Start2 re-adds exactly these four.
		block = GamePlay.instance._BlockList [3] [2]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());

		block = GamePlay.instance._BlockList [5] [1]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());

		block = GamePlay.instance._BlockList [5] [2]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());

		block = GamePlay.instance._BlockList [6] [2]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());

		//-----------------------------------------------------------------------------------------------------

		GameObject helpDialog = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/HelpBox1"));
		helpDialog.transform.SetParent (helpRoot.transform);
		// Initial placement; the orientation check below replaces the x/y with an anchored
		// position when the orientation matches a stored one.
		helpDialog.transform.localPosition = new Vector3 (0f, 350f, -7.6f);
		helpDialog.GetComponent<RectTransform> ().sizeDelta = new Vector2 (550f, 250f);

		// PLEASE UPDATE THE PROPER COORDINATE SYSTEM HERE AND ALL OTHER POINTS ON BlackBgHelp.cs IF YOU WANNA UPDATE THIS PANELS
		BlackBgHelp.instance.PortraitPosition = new Vector2 (-320, 400);
		// These stored positions are written onto the shared BlackBgHelp instance, so code there
		// reading them sees step one's values until Start2 replaces them.
		BlackBgHelp.instance.LandScapePosition = new Vector2 (-320, 100);


		// Only LandscapeLeft and Portrait are handled: LandscapeLeft puts the box at anchored
		// (-320, 100), Portrait at (-320, 400), and any other orientation leaves the (0, 350)
		// local placement from above.
		if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		} else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait) {
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}

		// Throws if the HelpBox1 prefab has no child named HelpText.
		Text helpText = helpDialog.transform.Find ("HelpText").GetComponent<Text> ();
		helpText.gameObject.GetComponent<RectTransform> ().sizeDelta = new Vector2 (450f, 200f);
		// The locale component is added before setTextWithID so the text is set through a key
		// rather than a literal string.
		helpText.gameObject.AddComponent<LocaleText_uGUI> ();
		helpText.setTextWithID ("txtHelpSnowGlobe1");



		// A zero-second wait still resumes on a later frame, giving the new UI objects a frame
		// before the hand animation starts.
		yield return new WaitForSeconds (0f);


		//--------------------------------------------------------------------------------------

		List<BlockManager> blockViewlist = new List<BlockManager> ();


		// The hand animation is given the two cells in this order, [4][1] then [4][2], which are
		// the highlighted cells that kept colliders.
		blockViewlist.Add (GamePlay.instance._BlockList [4] [1]);
		blockViewlist.Add (GamePlay.instance._BlockList [4] [2]);


		// Started by name on BlackBgHelp's own MonoBehaviour, so the animation runs under that
		// object and is not stopped by destroying this component.
		BlackBgHelp.instance.StartCoroutine ("HandAnim", blockViewlist);
		//--------------------------------------------------------------------------------------

		yield return new WaitForSeconds (0f);

		// Unlocks swiping only after the overlay and hand animation are in place.
		GamePlay.instance.canBeSwiped = true;


	}

	/// <summary>
	/// Ends step one and starts step two; it relies on Start having run, since it restores exactly
	/// the cells Start changed and Start2 uses helpRoot.
	/// </summary>
	public void  finish1Start2()
	{
		// Disabled on the shared instance before the overlay objects are torn down in Start2.
		BlackBgHelp.instance.BlackBgBlockDisable ();

		block = GamePlay.instance._BlockList [3] [2]._Block;
		// Returns each of the five step-one cells' block and candy to z 0, undoing the -1.33 lift.
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0f);
		candy =	GamePlay.instance._BlockList [3] [2]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0f);

		block = GamePlay.instance._BlockList [4] [1]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0f);
		candy =	GamePlay.instance._BlockList [4] [1]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0f);

		block = GamePlay.instance._BlockList [4] [2]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0f);
		candy =	GamePlay.instance._BlockList [4] [2]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0f);

		block = GamePlay.instance._BlockList [5] [2]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0f);
		candy =	GamePlay.instance._BlockList [5] [2]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0f);

		block = GamePlay.instance._BlockList [6] [2]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0f);
		candy =	GamePlay.instance._BlockList [6] [2]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0f);





		// Re-adds a 0.75 by 0.75 BoxCollider2D to the same four cells Start stripped; each
		// AddComponent is followed by GetComponent to set the size of the collider just added.
		block = GamePlay.instance._BlockList [3] [2]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);

		block = GamePlay.instance._BlockList [5] [1]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);

		block = GamePlay.instance._BlockList [5] [2]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);


		block = GamePlay.instance._BlockList [6] [2]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);

		// Started by name on this component, so it stops if this component is destroyed.
		StartCoroutine ("Start2");
	}


	/// <summary>
	/// Tears down step one's overlay, waits for the board to signal it can be swiped again, then
	/// builds step two.
	/// </summary>
	private IEnumerator Start2()
	{

		// Finds the backdrop by the "(Clone)" name Unity gives instantiated prefabs; renaming the
		// prefab breaks this lookup and the one below.
		Destroy (helpRoot.transform.Find ("BlackBgHelp(Clone)").gameObject);


		GameObject h = helpRoot.transform.Find ("HelpBox1(Clone)").gameObject;
		// The Animator is turned off so it does not keep driving the box's transform while iTween
		// shrinks it.
		h.GetComponent<Animator> ().enabled = false;

		// Shrinks toward x 0.05, y 0.15 over 0.25 seconds, but the 0.1-second wait below means the
		// box is destroyed about partway through the tween.
		iTween.ScaleTo (h, iTween.Hash ("x", 0.05f, "y", 0.15f, "time", 0.25f));

		yield return new WaitForSeconds(0.1f);

		 
		// Destroy is deferred to the end of the frame, so removing children while iterating
		// helpRoot's transform does not disturb the loop; helpRoot itself survives for step two.
		foreach(Transform child in helpRoot.transform)
		{
			Destroy(child.gameObject);
		}




		// Clears the flag and then waits for other code to set it true again; nothing in this
		// class sets it during the wait, so if it never becomes true, step two never appears.
		GamePlay.instance.canBeSwiped = false;


		//-------------------------------------------------
		while (!GamePlay.instance.canBeSwiped) { // ! important
			yield return null;
		}

		// Clears it again so swiping stays locked while step two is built, until the assignment at
		// the end of this method.
		GamePlay.instance.canBeSwiped = false;
		//-------------------------------------------------

		yield return new WaitForSeconds(0.1f);

		//--------------------------------------------------------------------------------------



		GameObject blackBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BlackBgHelp"));
		// A fresh backdrop for step two, positioned the same way as in Start, with local z ending
		// at 160.
		blackBg.transform.SetParent (helpRoot.transform);
		blackBg.GetComponent<RectTransform> ().anchoredPosition3D=new Vector3(blackBg.GetComponent<RectTransform> ().anchoredPosition.x,blackBg.GetComponent<RectTransform> ().anchoredPosition.y,0);
		blackBg.transform.localPosition = new Vector3(blackBg.transform.localPosition.x ,blackBg.transform.localPosition.y ,160);


		//-----------------------------------------------------------------------------------------------------
		block1 = GamePlay.instance._BlockList [4] [4]._Block;
		// Step two highlights [4][4], [5][4], [5][5] and [6][4], each lifted to z -1.33 with a
		// mask at z -5.50, mirroring step one.
		block1.localPosition = new Vector3 (block1.localPosition.x, block1.localPosition.y, -1.33f);
		candy =	GamePlay.instance._BlockList [4] [4]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -1.33f);

		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block1.localPosition.x, block1.localPosition.y , -5.50f);

		block2 = GamePlay.instance._BlockList [5] [4]._Block;
		block2.localPosition = new Vector3 (block2.localPosition.x, block2.localPosition.y, -1.33f);
		candy =	GamePlay.instance._BlockList [5] [4]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -1.33f);

		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block2.localPosition.x, block2.localPosition.y , -5.50f);

		block = GamePlay.instance._BlockList [5] [5]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -1.33f);
		candy =	GamePlay.instance._BlockList [5] [5]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -1.33f);

		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -5.50f);

		block = GamePlay.instance._BlockList [6] [4]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -1.33f);
		candy =	GamePlay.instance._BlockList [6] [4]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -1.33f);

		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y , -5.50f);



		// Removes colliders from [4][4], [4][5], [5][3], [6][4] and [6][5], leaving [5][4] and
		// [5][5], the hand-animated pair, with theirs; callfinish2End re-adds exactly these five.
		block = GamePlay.instance._BlockList [4] [4]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());

		block = GamePlay.instance._BlockList [4] [5]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());

		block = GamePlay.instance._BlockList [5] [3]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());

		block = GamePlay.instance._BlockList [6] [4]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());

		block = GamePlay.instance._BlockList [6] [5]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());

		//-------------------------------------------------------

		Transform Jelly_Outer = GamePlay.instance._BlockList [1] [3]._Block.transform.Find ("root/Jelly_Outer");
		// The Jelly_Outer child of seven fixed cells is moved to local z -0.3 for step two and set
		// back to -0.9 in callfinish2End; each lookup throws if the cell has no root/Jelly_Outer
		// child.
		Jelly_Outer.localPosition = new Vector3 (0f, 0f, -0.3f);

		Jelly_Outer = GamePlay.instance._BlockList [2] [2]._Block.transform.Find ("root/Jelly_Outer");
		Jelly_Outer.localPosition = new Vector3 (0f, 0f, -0.3f);

		Jelly_Outer = GamePlay.instance._BlockList [2] [4]._Block.transform.Find ("root/Jelly_Outer");
		Jelly_Outer.localPosition = new Vector3 (0f, 0f, -0.3f);

		Jelly_Outer = GamePlay.instance._BlockList [3] [1]._Block.transform.Find ("root/Jelly_Outer");
		Jelly_Outer.localPosition = new Vector3 (0f, 0f, -0.3f);

		Jelly_Outer = GamePlay.instance._BlockList [3] [5]._Block.transform.Find ("root/Jelly_Outer");
		Jelly_Outer.localPosition = new Vector3 (0f, 0f, -0.3f);

		Jelly_Outer = GamePlay.instance._BlockList [4] [0]._Block.transform.Find ("root/Jelly_Outer");
		Jelly_Outer.localPosition = new Vector3 (0f, 0f, -0.3f);

		Jelly_Outer = GamePlay.instance._BlockList [4] [6]._Block.transform.Find ("root/Jelly_Outer");
		Jelly_Outer.localPosition = new Vector3 (0f, 0f, -0.3f);


		//	--------------------------------

		GameObject helpDialog = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/HelpBox1"));
		// The box is 100 units taller than in step one (550 by 350) to fit the title, divider line
		// and icon added below.
		helpDialog.transform.SetParent (helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3 (0f, 350f, -7.6f);
		helpDialog.GetComponent<RectTransform> ().sizeDelta = new Vector2 (550f, 350); 
		// PLEASE UPDATE THE PROPER COORDINATE SYSTEM HERE AND ALL OTHER POINTS ON BlackBgHelp.cs IF YOU WANNA UPDATE THIS PANELS
		BlackBgHelp.instance.PortraitPosition = new Vector2 (-320, 350);
		BlackBgHelp.instance.LandScapePosition = new Vector2 (-200, 50);

		// Same orientation rule as step one with new anchors: LandscapeLeft gives (-200, 50),
		// Portrait gives (-320, 350), and other orientations keep the local placement.
		if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		} else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait) {
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}


		Text helpText = helpDialog.transform.Find ("HelpText").GetComponent<Text> ();
		helpText.gameObject.GetComponent<RectTransform> ().sizeDelta = new Vector2 (450f, 150f);
		helpText.gameObject.AddComponent<LocaleText_uGUI> ();
		helpText.setTextWithID ("txtHelpSnowGlobe2");
		// Text drops to local y -70 to sit below the title and line, which are placed near y 70
		// and y 5.
		helpText.transform.localPosition = new Vector3 (0, -70, -0.2f);

		// The line and title children exist in the prefab but are switched on only for this step.
		GameObject lineObj = helpDialog.transform.Find ("line").gameObject;
		lineObj.SetActive (true);
		lineObj.transform.localPosition = new Vector3 (0f, 5f, 0);



		// The circle is parented to the dialog, so it is destroyed along with the dialog when
		// helpRoot's children are cleared.
		GameObject helpCircle = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/HelpCircle"));
		helpCircle.transform.SetParent (helpDialog.transform);
		helpCircle.transform.localPosition = new Vector3 (-150f, 75f, 0);


		// Replaces the arrow1 image with a sprite from a sheet, then SetNativeSize resizes it to
		// that sprite's own pixel size.
		helpCircle.transform.Find ("arrow1").GetComponent<Image> ().sprite = SpriteLoader.GetSpriteFromSheet ("ObjectiveCollection_UI", "Christmas ball");
		helpCircle.transform.Find ("arrow1").GetComponent<Image> ().SetNativeSize ();


		GameObject HelpTitle = helpDialog.transform.Find ("HelpTitle").gameObject;
		HelpTitle.SetActive (true);
		HelpTitle.GetComponent<RectTransform> ().sizeDelta = new Vector2 (250f, 100f);
		HelpTitle.transform.localPosition = new Vector3 (50f, 70f, -0.02f);
		// helpText is reused here to point at the title's Text, so the key set below goes to the
		// title, not the body text.
		helpText = HelpTitle.GetComponent<Text> ();
		helpText.gameObject.AddComponent<LocaleText_uGUI> ();
		helpText.setTextWithID ("txtSnowGlobe");


		yield return new WaitForSeconds (0f);

		List<BlockManager> blockViewlist = new List<BlockManager> ();
		blockViewlist.Add (GamePlay.instance._BlockList [5] [4]);
		blockViewlist.Add (GamePlay.instance._BlockList [5] [5]);
		// The hand animation now targets [5][4] and [5][5], the cells that kept colliders in this
		// step.
		BlackBgHelp.instance.StartCoroutine ("HandAnim", blockViewlist);
		//--------------------------------------------------------------------------------------

		yield return new WaitForSeconds (0f);

		// Unlocks swiping for step two; finish2End is expected afterwards to tear it down.
		GamePlay.instance.canBeSwiped = true;

	}



	/// <summary>
	/// Public entry for ending the tutorial; the work runs in a coroutine because teardown waits
	/// 0.1 seconds before destroying objects.
	/// </summary>
	public void finish2End()
	{
		StartCoroutine ("callfinish2End");
	}

	private IEnumerator callfinish2End()
	{
		// Disables the shared backdrop state first, as finish1Start2 does for step one.
		BlackBgHelp.instance.BlackBgBlockDisable ();

		// Drops the four step-two cells' blocks and candies back to z 0.
		block = GamePlay.instance._BlockList [4] [4]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0f);
		candy =	GamePlay.instance._BlockList [4] [4]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0f);

		block = GamePlay.instance._BlockList [5] [4]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0f);
		candy =	GamePlay.instance._BlockList [5] [4]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0f);

		block = GamePlay.instance._BlockList [5] [5]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0f);
		candy =	GamePlay.instance._BlockList [5] [5]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0f);

		block = GamePlay.instance._BlockList [6] [4]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0f);
		candy =	GamePlay.instance._BlockList [6] [4]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0f);





		// Restores 0.75 by 0.75 colliders on the five cells Start2 stripped.
		block = GamePlay.instance._BlockList [4] [4]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);

		block = GamePlay.instance._BlockList [4] [5]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);

		block = GamePlay.instance._BlockList [5] [3]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);

		block = GamePlay.instance._BlockList [6] [4]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);

		block = GamePlay.instance._BlockList [6] [5]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);


		//-------------------------------------------------------

		Transform Jelly_Outer = GamePlay.instance._BlockList [1] [3]._Block.transform.Find ("root/Jelly_Outer");
		// Writes -0.9 back to the same seven Jelly_Outer children regardless of what z they held
		// before step two.
		Jelly_Outer.localPosition = new Vector3 (0f, 0f, -0.9f);

		Jelly_Outer = GamePlay.instance._BlockList [2] [2]._Block.transform.Find ("root/Jelly_Outer");
		Jelly_Outer.localPosition = new Vector3 (0f, 0f, -0.9f);

		Jelly_Outer = GamePlay.instance._BlockList [2] [4]._Block.transform.Find ("root/Jelly_Outer");
		Jelly_Outer.localPosition = new Vector3 (0f, 0f, -0.9f);

		Jelly_Outer = GamePlay.instance._BlockList [3] [1]._Block.transform.Find ("root/Jelly_Outer");
		Jelly_Outer.localPosition = new Vector3 (0f, 0f, -0.9f);

		Jelly_Outer = GamePlay.instance._BlockList [3] [5]._Block.transform.Find ("root/Jelly_Outer");
		Jelly_Outer.localPosition = new Vector3 (0f, 0f, -0.9f);

		Jelly_Outer = GamePlay.instance._BlockList [4] [0]._Block.transform.Find ("root/Jelly_Outer");
		Jelly_Outer.localPosition = new Vector3 (0f, 0f, -0.9f);

		Jelly_Outer = GamePlay.instance._BlockList [4] [6]._Block.transform.Find ("root/Jelly_Outer");
		Jelly_Outer.localPosition = new Vector3 (0f, 0f, -0.9f);

		//-------------------------------------------------------
		Destroy (helpRoot.transform.Find ("BlackBgHelp(Clone)").gameObject);

		// Same shrink as in Start2: the Animator is disabled, a 0.25-second scale tween starts,
		// and the box is destroyed after 0.1 seconds.
		GameObject h = helpRoot.transform.Find ("HelpBox1(Clone)").gameObject;
		h.GetComponent<Animator> ().enabled = false;

		iTween.ScaleTo (h, iTween.Hash ("x", 0.05f, "y", 0.15f, "time", 0.25f));

		// Cleared before the wait, so the game sees help as off from this frame on.
		GamePlay.instance.helpIsOn = false;

		yield return new WaitForSeconds(0.1f);



		//--------------------------------------------------------------

		foreach(Transform child in helpRoot.transform)
		{
			// Removes all remaining overlay children, including step two's masks, dialog and
			// circle.
			Destroy(child.gameObject);
		}

		// The root and this component are destroyed last, after every restore above, so running
		// the undo steps relies on this object still existing.
		Destroy (helpRoot);

		Destroy (this.transform.GetComponent<HelpMatchCrystalBall> ());
	}





}
