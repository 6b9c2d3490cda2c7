/*
 * Runs a three-step in-game tutorial on a fixed board layout, reading cells from
 * GamePlay.instance._BlockList by row and column. Start builds step one. The public finish1Start2,
 * finish2Start3 and finish4End each undo the previous step's changes and then start Start2, Start3
 * or callMe, so they must be called in that order. A step dims the screen, adds a HelpBox1 dialog
 * and a BgBoxMask for each highlighted cell under helpRoot, raises those cells and their candies
 * to z -1.33, strips BoxCollider2D from chosen nearby cells and starts BlackBgHelp's HandAnim.
 * GamePlay.instance.canBeSwiped stays false while a step is built and is set true at its end;
 * callMe restores the board, destroys helpRoot and removes this component.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using LannoLin.Controllers;

public class HelpMatch5 : MonoBehaviour
{
	/// <summary>
	/// Scratch reference reused for whichever cell is being raised, lowered or given a collider; no
	/// step relies on the value it held before.
	/// </summary>
	private Transform block;
	/// <summary>
	/// Scratch reference to the candy transform of the cell just handled, reused the same way as
	/// block.
	/// </summary>
	private Transform candy;
	/// <summary>
	/// Only the last mask created is kept here. Every mask is parented to helpRoot, so masks are
	/// removed together with helpRoot's children rather than through this field.
	/// </summary>
	private GameObject maskBg;
	/// <summary>
	/// Parent of every visual this tutorial creates. A step clears it by destroying its children,
	/// and callMe destroys it.
	/// </summary>
	private GameObject helpRoot;
	private GameObject hand;
	/// <summary>
	/// First and second highlighted cells of a step; each is used right away to place its mask at
	/// the cell's x and y.
	/// </summary>
	private Transform block1;
	private Transform block2;

	/// <summary>
	/// Builds step one: cells [6][3] and [7][3] are highlighted and the hand animates between them.
	/// </summary>
	private IEnumerator Start ()
	{
		// The flag is cleared on whatever instance was set before. The singleton is then pointed
		// at the GamePlay on this same GameObject, and every later GamePlay.instance read in this
		// class uses that object.
		GamePlay.instance.canBeSwiped = false;
		GamePlay.instance = transform.GetComponent<GamePlay> ();

		// helpRoot sits under the canvas child named GamePlay at local z -401 with unit scale, and
		// every later piece is placed in its local space. If that child is missing, Find returns
		// null and the chained .transform throws.
		helpRoot = new GameObject ("HelpMatch5");
		helpRoot.AddComponent<RectTransform> ();
		helpRoot.transform.SetParent (GameUIController.instance.UICanvas.transform.Find ("GamePlay").transform);
		helpRoot.transform.localPosition = new Vector3 (0, 0, -401);
		helpRoot.transform.localScale = Vector3.one;

		helpRoot.AddComponent<PowerHide> ();

		//BlackBg
		GameObject blackBg = Instantiate (Resources.Load ("Prefabs/GamePlay/BlackBgHelp")) as GameObject;
		blackBg.transform.SetParent (helpRoot.transform);
		// The anchored z is zeroed first, then the local z is set to 160. That keeps the dim layer
		// well apart along z from the raised cells (-1.33), the masks (-5.5) and the dialog
		// (-7.6).
		blackBg.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (blackBg.GetComponent<RectTransform> ().anchoredPosition.x, blackBg.GetComponent<RectTransform> ().anchoredPosition.y, 0);
		blackBg.transform.localPosition = new Vector3 (blackBg.transform.localPosition.x, blackBg.transform.localPosition.y, 160);



		GamePlay.instance.canBeSwiped = false;

		// Each highlighted cell follows one pattern: block and candy move to z -1.33 with x and y
		// kept, then a BgBoxMask is placed at the block's x and y at z -5.5. Six cells are handled
		// here, and finish1Start2 sets the same six back to z 0.
		block1 = GamePlay.instance._BlockList [6] [3]._Block;
		block1.localPosition = new Vector3 (block1.localPosition.x, block1.localPosition.y, -1.33f);
		candy = GamePlay.instance._BlockList [6] [3]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -1.33f);

		maskBg = Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask")) as GameObject;
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block1.localPosition.x, block1.localPosition.y, -5.5f);

		block2 = GamePlay.instance._BlockList [7] [3]._Block;
		block2.localPosition = new Vector3 (block2.localPosition.x, block2.localPosition.y, -1.33f);
		candy = GamePlay.instance._BlockList [7] [3]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -1.33f);

		maskBg = Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask")) as GameObject;
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block2.localPosition.x, block2.localPosition.y, -5.5f);


		block = GamePlay.instance._BlockList [7] [1]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -1.33f);
		candy = GamePlay.instance._BlockList [7] [1]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -1.33f);

		maskBg = Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask")) as GameObject;
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -5.5f);



		block = GamePlay.instance._BlockList [7] [2]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -1.33f);
		candy = GamePlay.instance._BlockList [7] [2]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -1.33f);

		maskBg = Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask")) as GameObject;
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -5.5f);

		block = GamePlay.instance._BlockList [7] [4]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -1.33f);
		candy = GamePlay.instance._BlockList [7] [4]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -1.33f);

		maskBg = Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask")) as GameObject;
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -5.5f);

		block = GamePlay.instance._BlockList [7] [5]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -1.33f);
		candy = GamePlay.instance._BlockList [7] [5]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -1.33f);

		maskBg = Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask")) as GameObject;
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -5.5f);

		// The group holds five cells, [6][3] and [7][1], [7][2], [7][4], [7][5]. [7][3] is left
		// out of it even though it was raised and masked above.
		List<BlockManager> blockList = new List<BlockManager> ();
		blockList.Add (GamePlay.instance._BlockList [6] [3]);
		blockList.Add (GamePlay.instance._BlockList [7] [1]);
		blockList.Add (GamePlay.instance._BlockList [7] [2]);
		blockList.Add (GamePlay.instance._BlockList [7] [4]);
		blockList.Add (GamePlay.instance._BlockList [7] [5]);
		BlackBgHelp.instance.ChangeColorOfGroup (blockList, 6);


		// Seven cells lose their BoxCollider2D. [6][2], [6][4] and [5][3] are three of [6][3]'s
		// four neighbours, so [7][3] is the only neighbour of [6][3] that keeps a collider.
		// finish1Start2 gives all seven back.
		block = GamePlay.instance._BlockList [7] [1]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());

		block = GamePlay.instance._BlockList [7] [2]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());

		block = GamePlay.instance._BlockList [7] [4]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());

		block = GamePlay.instance._BlockList [7] [5]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());

		block = GamePlay.instance._BlockList [6] [2]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());

		block = GamePlay.instance._BlockList [6] [4]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());

		block = GamePlay.instance._BlockList [5] [3]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());




		GameObject helpDialog = Instantiate (Resources.Load ("Prefabs/GamePlay/HelpBox1")) as GameObject;
		helpDialog.transform.SetParent (helpRoot.transform);
		// The dialog starts at local (0, 320) on z -7.6, in front of the masks. The orientation
		// checks below may then replace its x and y.
		helpDialog.transform.localPosition = new Vector3 (0, 320, -7.6f);
		helpDialog.GetComponent<RectTransform> ().sizeDelta = new Vector2 (500, 250);

		// Both positions are written to the shared BlackBgHelp instance before one is applied
		// here, and every step writes the same values again.
		BlackBgHelp.instance.PortraitPosition = new Vector2 (-320, 400);
		BlackBgHelp.instance.LandScapePosition = new Vector2 (-320, -50);

		// Only LandscapeLeft and Portrait move the dialog. Any other orientation, such as
		// LandscapeRight, keeps the local (0, 320) set above.
		if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft) {	
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		}

		if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait) {
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}

		// The text box is narrowed to 425 x 200 inside the 500 x 250 dialog. Its content comes
		// from the locale key helpMatch_5_1 through LocaleText_uGUI, which is added just before.
		Text helpText = helpDialog.transform.Find ("HelpText").GetComponent<Text> ();
		helpText.transform.GetComponent<RectTransform> ().sizeDelta = new Vector2 (425, 200);
		helpText.gameObject.AddComponent<LocaleText_uGUI> ();
		helpText.setTextWithID ("helpMatch_5_1");

		// A zero-second wait makes the coroutine resume on a later frame, so everything created
		// above exists before HandAnim is started.
		yield return new WaitForSeconds (0.0f);

		List<BlockManager> blockViewlist = new List<BlockManager> ();
		blockViewlist.Add (GamePlay.instance._BlockList [6] [3]);
		blockViewlist.Add (GamePlay.instance._BlockList [7] [3]);
		// HandAnim is started by name on BlackBgHelp, so it runs on that object and outlives this
		// component. The list gives the cells in order, here [6][3] then [7][3].
		BlackBgHelp.instance.StartCoroutine ("HandAnim", blockViewlist);

		yield return new WaitForSeconds (0.0f);

		// Input is enabled only after the whole step is built.
		GamePlay.instance.canBeSwiped = true;
	}

	/// <summary>
	/// Waits 1 s, adds another PowerHide to helpRoot, then after 0.1 s shows GamePlayUI's
	/// PowerPanel and SettingsPanel and re-enables swiping.
	/// </summary>
	private IEnumerator addHidePower ()
	{
		yield return new WaitForSeconds (1);
		helpRoot.AddComponent<PowerHide> ();
		yield return new WaitForSeconds (0.1f);
		GamePlayUI.instance.PowerPanel.SetActive (true);
		GamePlayUI.instance.SettingsPanel.SetActive (true);
		GamePlay.instance.canBeSwiped = true;
	}


	/// <summary>
	/// Undoes step one and starts step two. The six raised cells go back to z 0, and the seven
	/// cells Start stripped get a BoxCollider2D again.
	/// </summary>
	public void finish1Start2 ()
	{
		BlackBgHelp.instance.BlackBgBlockDisable ();

		block = GamePlay.instance._BlockList [6] [3]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList [6] [3]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0);

		block = GamePlay.instance._BlockList [7] [3]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList [7] [3]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0);

		block = GamePlay.instance._BlockList [7] [1]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList [7] [1]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0);

		block = GamePlay.instance._BlockList [7] [2]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList [7] [2]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0);

		block = GamePlay.instance._BlockList [7] [4]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList [7] [4]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0);

		block = GamePlay.instance._BlockList [7] [5]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList [7] [5]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0);

		// Every restored collider gets the same 0.75 x 0.75 size, whatever size it had before it
		// was removed.
		block = GamePlay.instance._BlockList [7] [1]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);

		block = GamePlay.instance._BlockList [7] [2]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);

		block = GamePlay.instance._BlockList [7] [4]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);

		block = GamePlay.instance._BlockList [7] [5]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);

		block = GamePlay.instance._BlockList [6] [2]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);

		block = GamePlay.instance._BlockList [6] [4]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);

		block = GamePlay.instance._BlockList [5] [3]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);

		StartCoroutine ("Start2");
	}

	/// <summary>
	/// Step two removes step one's visuals, waits for the player's move, then highlights [7][3]
	/// alone in a larger dialog that also shows a title, a line and a HelpCircle.
	/// </summary>
	private IEnumerator Start2 ()
	{
		// The lookup relies on Unity naming instantiated prefabs with a "(Clone)" suffix. If the
		// object is absent, Find returns null and .gameObject throws.
		Destroy (helpRoot.transform.transform.Find ("BlackBgHelp(Clone)").gameObject);

		GameObject h = helpRoot.transform.transform.Find ("HelpBox1(Clone)").gameObject;
		// The Animator is turned off so the iTween scale to 0.05 x 0.15 over 0.25 s is the only
		// thing changing the dialog.
		h.GetComponent<Animator> ().enabled = false;
		iTween.ScaleTo (h, iTween.Hash ("x", 0.05f, "y", 0.15f, "time", 0.25f));
		yield return new WaitForSeconds (0.1f);

		// Children are destroyed after 0.1 s, before the 0.25 s shrink finishes, so only part of
		// the shrink is seen. Unity defers Destroy to the end of the frame, which keeps this loop
		// over the children intact.
		foreach (Transform item in helpRoot.transform) {
			Destroy (item.gameObject);
		}

		// The flag is forced false, and the loop checks it every frame. It ends only when other
		// code sets canBeSwiped true, so step two is built only after that change.
		GamePlay.instance.canBeSwiped = false;
		while (GamePlay.instance.canBeSwiped == false) {
			yield return null;
		}


		// Input is blocked again while step two is being built.
		GamePlay.instance.canBeSwiped = false;


		yield return new WaitForSeconds (0.1f);


		//BlackBg

		GameObject blackBg = Instantiate (Resources.Load ("Prefabs/GamePlay/BlackBgHelp")) as GameObject;
		blackBg.transform.SetParent (helpRoot.transform);
		blackBg.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (blackBg.GetComponent<RectTransform> ().anchoredPosition.x, blackBg.GetComponent<RectTransform> ().anchoredPosition.y, 0);
		blackBg.transform.localPosition = new Vector3 (blackBg.transform.localPosition.x, blackBg.transform.localPosition.y, 160);


		GameObject helpDialog = Instantiate (Resources.Load ("Prefabs/GamePlay/HelpBox1")) as GameObject;
		helpDialog.transform.SetParent (helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3 (0, 320, -7.6f);
		// At 550 x 350 the dialog is larger than step one's 500 x 250, leaving room for the title
		// and circle placed below.
		helpDialog.GetComponent<RectTransform> ().sizeDelta = new Vector2 (550, 350);

		BlackBgHelp.instance.PortraitPosition = new Vector2 (-320, 400);
		BlackBgHelp.instance.LandScapePosition = new Vector2 (-320, -50);

		if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft) {	
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		}

		if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait) {
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}

		GameObject helptextObj = helpDialog.transform.Find ("HelpText").gameObject;
		Text helpText = helptextObj.GetComponent<Text> ();
		helpText.gameObject.AddComponent<LocaleText_uGUI> ();
		helpText.setTextWithID ("helpMatch_5_2");

		// The text is shrunk to 450 x 150 and moved down to y -80, which frees the upper part of
		// the dialog for the circle and title.
		helptextObj.GetComponent<RectTransform> ().sizeDelta = new Vector2 (450, 150);
		helptextObj.transform.localPosition = new Vector3 (0, -80, -0.2f);

		//////line
		GameObject lineObj = helpDialog.transform.Find ("line").gameObject;
		lineObj.SetActive (true);

		GameObject helpCircle = Instantiate (Resources.Load ("Prefabs/GamePlay/HelpCircle")) as GameObject;
		helpCircle.transform.SetParent (helpDialog.transform);
		// The circle sits at (-150, 75) in the dialog. Its arrow1 image is swapped for the
		// butterflyMain sprite from the ObjectiveCollection_UI sheet.
		helpCircle.transform.localPosition = new Vector3 (-150, 75, 0);
		helpCircle.transform.Find ("arrow1").GetComponent<Image> ().sprite = SpriteLoader.GetSpriteFromSheet ("ObjectiveCollection_UI", "butterflyMain");


		GameObject HelpTitle = helpDialog.transform.Find ("HelpTitle").gameObject;
		HelpTitle.SetActive (true);
		HelpTitle.GetComponent<RectTransform> ().sizeDelta = new Vector2 (350, 100);
		// The title is placed at (80, 70), to the right of the circle, and its text comes from the
		// key helpMatch_5_0.
		HelpTitle.transform.localPosition = new Vector3 (80, 70, -0.02f);
		helpText = HelpTitle.GetComponent<Text> ();
		helpText.gameObject.AddComponent<LocaleText_uGUI> ();
		helpText.setTextWithID ("helpMatch_5_0");


		// Only [7][3] is raised and masked in this step.
		block1 = GamePlay.instance._BlockList [7] [3]._Block;
		block1.localPosition = new Vector3 (block1.localPosition.x, block1.localPosition.y, -1.33f);
		candy = GamePlay.instance._BlockList [7] [3]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -1.33f);

		maskBg = Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask")) as GameObject;
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block1.localPosition.x, block1.localPosition.y, -5.5f);


		// [7][2], [7][4] and [6][3] are [7][3]'s neighbours in rows 6 and 7, and all three lose
		// their colliders. finish2Start3 restores exactly these three.
		block = GamePlay.instance._BlockList [7] [2]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());

		block = GamePlay.instance._BlockList [7] [4]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());


		block = GamePlay.instance._BlockList [6] [3]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());

		yield return new WaitForSeconds (0.0f);

		List<BlockManager> blockViewlist = new List<BlockManager> ();
		blockViewlist.Add (GamePlay.instance._BlockList [7] [3]);
		// With a single cell in the list, the hand is pointed at [7][3] alone.
		BlackBgHelp.instance.StartCoroutine ("HandAnim", blockViewlist);


		yield return new WaitForSeconds (0.0f);


		GamePlay.instance.canBeSwiped = true;
	}


	/// <summary>
	/// Undoes step two: [7][3] returns to z 0, the three colliders Start2 removed are re-added, and
	/// step three starts.
	/// </summary>
	public void finish2Start3 ()
	{
		BlackBgHelp.instance.BlackBgBlockDisable ();
		block = GamePlay.instance._BlockList [7] [3]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList [7] [3]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0);

		block = GamePlay.instance._BlockList [7] [2]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);

		block = GamePlay.instance._BlockList [7] [4]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);

		block = GamePlay.instance._BlockList [6] [3]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);

		StartCoroutine ("Start3");
	}

	/// <summary>
	/// Step three replaces step two's visuals and highlights [7][3] and [7][2]. Unlike Start2, it
	/// does not wait for a move before building.
	/// </summary>
	private IEnumerator Start3 ()
	{
		Destroy (helpRoot.transform.transform.Find ("BlackBgHelp(Clone)").gameObject);

		GameObject h = helpRoot.transform.transform.Find ("HelpBox1(Clone)").gameObject;
		h.GetComponent<Animator> ().enabled = false;
		iTween.ScaleTo (h, iTween.Hash ("x", 0.05f, "y", 0.15f, "time", 0.25f));
		yield return new WaitForSeconds (0.1f);

		foreach (Transform item in helpRoot.transform) {
			Destroy (item.gameObject);
		}


		// Input stays blocked until the end of this coroutine.
		GamePlay.instance.canBeSwiped = false;


		yield return new WaitForSeconds (0.1f);

		//BlackBg
		GameObject blackBg = Instantiate (Resources.Load ("Prefabs/GamePlay/BlackBgHelp")) as GameObject;
		blackBg.transform.SetParent (helpRoot.transform);
		blackBg.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (blackBg.GetComponent<RectTransform> ().anchoredPosition.x, blackBg.GetComponent<RectTransform> ().anchoredPosition.y, 0);
		blackBg.transform.localPosition = new Vector3 (blackBg.transform.localPosition.x, blackBg.transform.localPosition.y, 160);

		GameObject helpDialog = Instantiate (Resources.Load ("Prefabs/GamePlay/HelpBox1")) as GameObject;
		helpDialog.transform.SetParent (helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3 (0, 320, -7.6f);
		helpDialog.GetComponent<RectTransform> ().sizeDelta = new Vector2 (500, 250);

		BlackBgHelp.instance.PortraitPosition = new Vector2 (-320, 400);
		BlackBgHelp.instance.LandScapePosition = new Vector2 (-320, -50);

		if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft) {	
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		}

		if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait) {
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}

		Text helpText = helpDialog.transform.Find ("HelpText").GetComponent<Text> ();
		helpText.transform.GetComponent<RectTransform> ().sizeDelta = new Vector2 (425, 200);
		helpText.gameObject.AddComponent<LocaleText_uGUI> ();
		helpText.setTextWithID ("helpMatch_5_3");

		// Both [7][3] and [7][2] are raised to z -1.33 and masked; callMe later returns both to z
		// 0.
		block1 = GamePlay.instance._BlockList [7] [3]._Block;
		block1.localPosition = new Vector3 (block1.localPosition.x, block1.localPosition.y, -1.33f);
		candy = GamePlay.instance._BlockList [7] [3]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -1.33f);

		maskBg = Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask")) as GameObject;
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block1.localPosition.x, block1.localPosition.y, -5.5f);

		block2 = GamePlay.instance._BlockList [7] [2]._Block;
		block2.localPosition = new Vector3 (block2.localPosition.x, block2.localPosition.y, -1.33f);
		candy = GamePlay.instance._BlockList [7] [2]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -1.33f);

		maskBg = Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask")) as GameObject;
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block2.localPosition.x, block2.localPosition.y, -5.5f);



		// [7][2]'s neighbours [7][1] and [6][2] and [7][3]'s neighbours [7][4] and [6][3] lose
		// their colliders. Within rows 6 and 7, the only adjacent pair that still has colliders is
		// [7][2] and [7][3].
		block = GamePlay.instance._BlockList [7] [1]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());

		block = GamePlay.instance._BlockList [7] [4]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());


		block = GamePlay.instance._BlockList [6] [2]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());

		block = GamePlay.instance._BlockList [6] [3]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());

		yield return new WaitForSeconds (0.0f);

		List<BlockManager> blockViewlist = new List<BlockManager> ();
		blockViewlist.Add (GamePlay.instance._BlockList [7] [3]);
		blockViewlist.Add (GamePlay.instance._BlockList [7] [2]);
		// The hand runs from [7][3] to [7][2], in list order.
		BlackBgHelp.instance.StartCoroutine ("HandAnim", blockViewlist);

		yield return new WaitForSeconds (0.0f);

		GamePlay.instance.canBeSwiped = true;
	}


	/// <summary>
	/// Ends the tutorial by starting the callMe coroutine.
	/// </summary>
	public void finish4End ()
	{
		StartCoroutine ("callMe");
	}

	/// <summary>
	/// Shrinks the last dialog, clears helpIsOn, then destroys all tutorial visuals, restores the
	/// board and removes this component.
	/// </summary>
	private IEnumerator callMe ()
	{

		BlackBgHelp.instance.BlackBgBlockDisable ();


		Destroy (helpRoot.transform.transform.Find ("BlackBgHelp(Clone)").gameObject);


		GameObject h = helpRoot.transform.transform.Find ("HelpBox1(Clone)").gameObject;
		h.GetComponent<Animator> ().enabled = false;
		iTween.ScaleTo (h, iTween.Hash ("x", 0.05f, "y", 0.15f, "time", 0.25f));


		// helpIsOn is cleared before the 0.1 s wait, while the dialog is still shrinking.
		GamePlay.instance.helpIsOn = false;
		yield return new WaitForSeconds (0.1f);

		foreach (Transform item in helpRoot.transform) {
			Destroy (item.gameObject);
		}

		// After the children, helpRoot itself is destroyed, so nothing this tutorial created stays
		// under the canvas.
		Destroy (helpRoot);


		// The two cells raised in Start3 return to z 0.
		block = GamePlay.instance._BlockList [7] [3]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList [7] [3]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0);

		block = GamePlay.instance._BlockList [7] [2]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0);
		candy = GamePlay.instance._BlockList [7] [2]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0);

		// These are the four colliders Start3 removed, re-added at the same 0.75 x 0.75 size used
		// everywhere else.
		block = GamePlay.instance._BlockList [7] [1]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);

		block = GamePlay.instance._BlockList [7] [4]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);

		block = GamePlay.instance._BlockList [6] [2]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);

		block = GamePlay.instance._BlockList [6] [3]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);

		// Removing this component comes last, because destroying a MonoBehaviour stops the
		// coroutines running on it, including this one. HandAnim runs on BlackBgHelp and is not
		// affected.
		Destroy (this.transform.GetComponent<HelpMatch5> ());



	}
}
