/*
 * Runs a two-step scripted tutorial on the board. Start builds an overlay under the UI canvas,
 * lifts one pair of cells and two nearby cells with masks behind them, removes nearby colliders,
 * shows a localized hint and starts the hand animation. Outside code calls finish1Start2, which
 * undoes that and runs Start2 to rebuild the overlay around a second pair once input is allowed.
 * Outside code then calls finish2End, which undoes step two. finishThisHelp then waits for
 * canBeSwiped before clearing helpIsOn, resetting helpKeyLockStage and destroying the overlay and
 * this component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Must sit on the same GameObject as GamePlay, because Start fetches it with GetComponent.
/// finish1Start2 and finish2End use the ccms and helpRoot that Start sets, so neither may be called
/// before Start has run.
/// </summary>
public class HelpKeyLock : MonoBehaviour
{
	/// <summary>
	/// Scratch references reused by every highlight and restore step; after each step they point
	/// only at the last cell handled.
	/// </summary>
	Transform block;
	Transform candy;
	/// <summary>
	/// Only the most recently created BgBoxMask is held here; every mask is parented to helpRoot
	/// and goes away when its children are cleared.
	/// </summary>
	GameObject maskBg;

	/// <summary>
	/// Parent of every overlay object this component creates, so clearing its children removes a
	/// whole step's overlay at once.
	/// </summary>
	GameObject helpRoot;

	GamePlay ccms;

	/// <summary>
	/// The two cells of the swipe pair for the current step: [1][1] and [2][1] in step one, [7][5]
	/// and [8][5] in step two.
	/// </summary>
	Transform block1;
	Transform block2;

	/// <summary>
	/// Unity runs this coroutine once at startup. It builds step one and sets canBeSwiped to true
	/// only at the end, after the hint and the hand animation are in place.
	/// </summary>
	IEnumerator Start ()
	{
		ccms = transform.GetComponent <GamePlay> ();

		helpRoot = new GameObject ("HelpKeyLock");
		helpRoot.AddComponent <RectTransform> ();
		// Needs a child named GamePlay under the UI canvas; if Find returns null, SetParent leaves
		// the overlay root at the scene root.
		helpRoot.transform.SetParent (LannoLin.Controllers.GameUIController.instance.UICanvas.transform.Find ("GamePlay"));
		helpRoot.transform.localPosition = new Vector3 (0, 0, -401);
		helpRoot.transform.localScale = Vector3.one;

		helpRoot.AddComponent <PowerHide> ();

		GameObject blackBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BlackBgHelp"));
		blackBg.transform.SetParent (helpRoot.transform);
		// Both this line and the next write the same z axis, so the final local z of the
		// background is 160.
		blackBg.GetComponent <RectTransform> ().anchoredPosition3D = new Vector3 (blackBg.GetComponent <RectTransform> ().anchoredPosition.x, blackBg.GetComponent <RectTransform> ().anchoredPosition.y, 0);
		blackBg.transform.localPosition = new Vector3 (blackBg.transform.localPosition.x, blackBg.transform.localPosition.y, 160);



		// Each of the four cells below gets the same treatment: block to z -1.62 and candy to z
		// -1.33, keeping x and y, plus a BgBoxMask at the block's x and y with z -5.5.
		// finish1Start2 puts block and candy back to z 0.
		block1 = ccms._BlockList [1] [1]._Block;
		block1.localPosition = new Vector3 (block1.localPosition.x, block1.localPosition.y, -1.62f);
		candy = ccms._BlockList [1] [1]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -1.33f);


		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block1.localPosition.x, block1.localPosition.y, -5.5f);

		block2 = ccms._BlockList [2] [1]._Block;
		block2.localPosition = new Vector3 (block2.localPosition.x, block2.localPosition.y, -1.62f);
		candy = ccms._BlockList [2] [1]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -1.33f);


		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block2.localPosition.x, block2.localPosition.y, -5.5f);

		block = ccms._BlockList [2] [0]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -1.62f);
		candy = ccms._BlockList [2] [0]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -1.33f);


		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -5.5f);

		block = ccms._BlockList [2] [2]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -1.62f);
		candy = ccms._BlockList [2] [2]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -1.33f);


		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -5.5f);


		// Removes the 2D colliders from [2][0], [2][2], [1][0], [0][1], [1][2] and [3][1]. These
		// are the cells one step away from [1][1] or [2][1]; the pair itself keeps its colliders.
		// finish1Start2 adds colliders back.
		block = ccms._BlockList [2] [0]._Block;
		Destroy (block.GetComponent <BoxCollider2D> ());


		block = ccms._BlockList [2] [2]._Block;
		Destroy (block.GetComponent <BoxCollider2D> ());

		block = ccms._BlockList [1] [0]._Block;
		Destroy (block.GetComponent <BoxCollider2D> ());

		block = ccms._BlockList [0] [1]._Block;
		Destroy (block.GetComponent <BoxCollider2D> ());

		block = ccms._BlockList [1] [2]._Block;
		Destroy (block.GetComponent <BoxCollider2D> ());

		block = ccms._BlockList [3] [1]._Block;
		Destroy (block.GetComponent <BoxCollider2D> ());

		GameObject helpDialog = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
		helpDialog.transform.SetParent(helpRoot.transform);
		// This local position stays only when the orientation is neither LandscapeLeft nor
		// Portrait; those two cases overwrite it through anchoredPosition below.
		helpDialog.transform.localPosition = new Vector3(0, 350, -7.6f);
		helpDialog.GetComponent <RectTransform> ().sizeDelta = new Vector2 (550,250);

		// Stored on the shared BlackBgHelp instance as well as applied here; Start2 later writes
		// its own landscape value (-80 instead of -300).
		BlackBgHelp.instance.PortraitPosition = new Vector2 (-320, 400);
		BlackBgHelp.instance.LandScapePosition = new Vector2 (-320, -300);

		if(OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		}
		else if(OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}

		// Needs a child named HelpText on the HelpBox1 prefab. The locale component is added
		// first, then setTextWithID is given the key helpLK4.
		Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
		helpText.gameObject.GetComponent<RectTransform> ().sizeDelta = new Vector2 (425,200);
		helpText.gameObject.AddComponent <LocaleText_uGUI> ();
		helpText.setTextWithID ("helpLK4");
		// A zero-second wait still suspends the coroutine until a later frame, so the hand
		// animation starts after the overlay exists.
		yield return new WaitForSeconds (0f);
		List<BlockManager> blockViewlist = new List<BlockManager> ();

		blockViewlist.Add (GamePlay.instance._BlockList [1] [1]);
		blockViewlist.Add (GamePlay.instance._BlockList [2] [1]);

		// Started by name on BlackBgHelp, so the coroutine belongs to that object, not this one,
		// and receives the pair as its argument.
		BlackBgHelp.instance.StartCoroutine ("HandAnim", blockViewlist);

		yield return new WaitForSeconds (0f);
		GamePlay.instance.canBeSwiped = true;
	}

	/// <summary>
	/// Ends step one: hides the black background block, returns the four lifted cells to z 0 and
	/// gives the six neighbour cells new 0.75 by 0.75 colliders. Start2 then replaces the overlay.
	/// </summary>
	public void finish1Start2()
	{
		BlackBgHelp.instance.BlackBgBlockDisable ();


		block = ccms._BlockList [1] [1]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0);
		candy = ccms._BlockList [1] [1]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0);

		block = ccms._BlockList [2] [1]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0);
		candy = ccms._BlockList [2] [1]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0);

		block = ccms._BlockList [2] [0]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0);
		candy = ccms._BlockList [2] [0]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0);

		block = ccms._BlockList [2] [2]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0);
		candy = ccms._BlockList [2] [2]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0);


		block = ccms._BlockList [2] [0]._Block;
		block.gameObject.AddComponent <BoxCollider2D> ();
		block.gameObject.GetComponent <BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);

		block = ccms._BlockList [2] [2]._Block;
		block.gameObject.AddComponent <BoxCollider2D> ();
		block.gameObject.GetComponent <BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);

		block = ccms._BlockList [1] [0]._Block;
		block.gameObject.AddComponent <BoxCollider2D> ();
		block.gameObject.GetComponent <BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);

		block = ccms._BlockList [0] [1]._Block;
		block.gameObject.AddComponent <BoxCollider2D> ();
		block.gameObject.GetComponent <BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);

		block = ccms._BlockList [1] [2]._Block;
		block.gameObject.AddComponent <BoxCollider2D> ();
		block.gameObject.GetComponent <BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);

		block = ccms._BlockList [3] [1]._Block;
		block.gameObject.AddComponent <BoxCollider2D> ();
		block.gameObject.GetComponent <BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);
		StartCoroutine ("Start2");
	}

	/// <summary>
	/// Tears down the step-one overlay, then builds step two with the same pattern as Start, but
	/// around [7][5] and [8][5].
	/// </summary>
	IEnumerator Start2()
	{
		// Finds both objects by their Instantiate names with the "(Clone)" suffix; if either is
		// already gone, Find returns null and this line or the next throws.
		Destroy (helpRoot.transform.Find ("BlackBgHelp(Clone)").gameObject);
		GameObject h = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
		h.GetComponent <Animator> ().enabled = false;

		// The tween would shrink the box to 0.05 by 0.15 over 0.25 s, but the children are
		// destroyed after 0.1 s, so only the start of the shrink is seen.
		iTween.ScaleTo (h, iTween.Hash ("x", (float)0.05, "y", (float)0.15, "time", (float)0.25));
		yield return new WaitForSeconds (0.1f);
		// Clears every child, including the masks and the shrinking box; helpRoot itself is kept
		// and reused for step two.
		foreach (Transform child in helpRoot.transform) {
			Destroy (child.gameObject);
		}
		// Swiping stays blocked while the loop polls each frame until InputController.canInput is
		// true.
		GamePlay.instance.canBeSwiped = false;

		while (!LannoLin.Controllers.InputController.canInput) {
			yield return null;
		}


		// Set to false again after the wait, so swiping is still blocked while step two is built.
		GamePlay.instance.canBeSwiped = false;
		yield return new WaitForSeconds (0.1f);


		GameObject blackBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BlackBgHelp"));
		blackBg.transform.SetParent (helpRoot.transform);
		blackBg.GetComponent <RectTransform> ().anchoredPosition3D = new Vector3 (blackBg.GetComponent <RectTransform> ().anchoredPosition.x, blackBg.GetComponent <RectTransform> ().anchoredPosition.y, 0);
		blackBg.transform.localPosition = new Vector3 (blackBg.transform.localPosition.x, blackBg.transform.localPosition.y, 160);


		GameObject helpDialog = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
		helpDialog.transform.SetParent(helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3(0, 320, -7.6f);
		helpDialog.GetComponent <RectTransform> ().sizeDelta = new Vector2 (500,250);
		BlackBgHelp.instance.PortraitPosition = new Vector2 (-320, 400);
		BlackBgHelp.instance.LandScapePosition = new Vector2 (-320, -80);

		if(OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		}
		else if(OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}

		Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
		helpText.transform.GetComponent <RectTransform> ().sizeDelta = new Vector2 (425,200);
		helpText.gameObject.AddComponent <LocaleText_uGUI> ();
		helpText.setTextWithID ("helpLK3");
		// Step-two highlight: [7][5], [8][5], [8][4] and [8][3] get the same z values and masks as
		// in Start.
		block1 = ccms._BlockList [7] [5]._Block;
		block1.localPosition = new Vector3 (block1.localPosition.x, block1.localPosition.y, -1.62f);
		candy = ccms._BlockList [7] [5]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -1.33f);


		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block1.localPosition.x, block1.localPosition.y, -5.5f);

		block2 = ccms._BlockList [8] [5]._Block;
		block2.localPosition = new Vector3 (block2.localPosition.x, block2.localPosition.y, -1.62f);
		candy = ccms._BlockList [8] [5]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -1.33f);


		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block2.localPosition.x, block2.localPosition.y, -5.5f);

		block = ccms._BlockList [8] [4]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -1.62f);
		candy = ccms._BlockList [8] [4]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -1.33f);


		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -5.5f);


		block = ccms._BlockList [8] [3]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -1.62f);
		candy = ccms._BlockList [8] [3]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -1.33f);


		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent (helpRoot.transform);
		maskBg.transform.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -5.5f);

		// Removes colliders from [8][4], [8][3], [7][4], [7][6] and [6][5]; finish2End adds them
		// back.
		block = ccms._BlockList [8] [4]._Block;
		Destroy (block.GetComponent <BoxCollider2D> ());


		block = ccms._BlockList [8] [3]._Block;
		Destroy (block.GetComponent <BoxCollider2D> ());

		block = ccms._BlockList [7] [4]._Block;
		Destroy (block.GetComponent <BoxCollider2D> ());

		block = ccms._BlockList [7] [6]._Block;
		Destroy (block.GetComponent <BoxCollider2D> ());

		block = ccms._BlockList [6] [5]._Block;
		Destroy (block.GetComponent <BoxCollider2D> ());
		// One frame passes before the hand animation starts on the new pair, as in Start.
		yield return new WaitForSeconds (0f);

		List<BlockManager> blockViewlist = new List<BlockManager> ();

		blockViewlist.Add (GamePlay.instance._BlockList [7] [5]);
		blockViewlist.Add (GamePlay.instance._BlockList [8] [5]);

		BlackBgHelp.instance.StartCoroutine ("HandAnim", blockViewlist);

		yield return new WaitForSeconds (0f);
		// Swiping is enabled again only once step two is fully set up.
		GamePlay.instance.canBeSwiped = true;
	}

	/// <summary>
	/// Ends step two: hides the black background block, returns the four lifted cells to z 0 and
	/// re-adds the five colliders. It then starts callMe and finishThisHelp by name, and the two
	/// run side by side.
	/// </summary>
	public void finish2End()
	{
		BlackBgHelp.instance.BlackBgBlockDisable ();

		block = ccms._BlockList [7] [5]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0);
		candy = ccms._BlockList [7] [5]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0);

		block = ccms._BlockList [8] [5]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0);
		candy = ccms._BlockList [8] [5]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0);

		block = ccms._BlockList [8] [4]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0);
		candy = ccms._BlockList [8] [4]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0);

		block = ccms._BlockList [8] [3]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0);
		candy = ccms._BlockList [8] [3]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0);


		block = ccms._BlockList [8] [4]._Block;
		block.gameObject.AddComponent <BoxCollider2D> ();
		block.gameObject.GetComponent <BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);

		block = ccms._BlockList [8] [3]._Block;
		block.gameObject.AddComponent <BoxCollider2D> ();
		block.gameObject.GetComponent <BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);

		block = ccms._BlockList [7] [4]._Block;
		block.gameObject.AddComponent <BoxCollider2D> ();
		block.gameObject.GetComponent <BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);

		block = ccms._BlockList [7] [6]._Block;
		block.gameObject.AddComponent <BoxCollider2D> ();
		block.gameObject.GetComponent <BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);

		block = ccms._BlockList [6] [5]._Block;
		block.gameObject.AddComponent <BoxCollider2D> ();
		block.gameObject.GetComponent <BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);
		StartCoroutine ("callMe");

		StartCoroutine("finishThisHelp");
	}

	/// <summary>
	/// Same teardown as the opening of Start2 (remove background, shrink the box, clear the
	/// children after 0.1 s), with no new step built afterwards.
	/// </summary>
	IEnumerator callMe()
	{
		Destroy (helpRoot.transform.Find ("BlackBgHelp(Clone)").gameObject);
		GameObject h = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
		h.GetComponent <Animator> ().enabled = false;

		iTween.ScaleTo (h, iTween.Hash ("x", (float)0.05, "y", (float)0.15, "time", (float)0.25));
		yield return new WaitForSeconds (0.1f);
		foreach (Transform child in helpRoot.transform) {
			Destroy (child.gameObject);
		}
	}

	/// <summary>
	/// Final cleanup. It waits for a signal from other code, then clears the help state and removes
	/// the overlay and this component.
	/// </summary>
	IEnumerator finishThisHelp()
	{
		// After setting the flag to false, the loop polls every frame and exits only when other
		// code sets canBeSwiped back to true.
		GamePlay.instance.canBeSwiped = false;

		while (!GamePlay.instance.canBeSwiped) {
			yield return null;
		}

		GamePlay.instance.helpIsOn = false;
		// Swiping is blocked for 0.1 s and then enabled again before the teardown.
		GamePlay.instance.canBeSwiped = false;
		yield return new WaitForSeconds (0.1f);
		GamePlay.instance.canBeSwiped = true;

		// Destroy takes effect at the end of the frame, so the stage reset below still runs.
		// Removing the component also ends any of its coroutines still running.
		Destroy (helpRoot);
		Destroy (transform.GetComponent <HelpKeyLock> ());

		GamePlay.instance.helpKeyLockStage = 0;
	}
}
