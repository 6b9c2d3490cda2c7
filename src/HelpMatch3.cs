/*
 * Runs one tutorial step on the match-3 board. Start builds an overlay under the GamePlay UI
 * canvas, sets a depth on the cells [1][4], [2][4], [2][3] and [2][5] and on their candies, puts a
 * mask tile at each of those cells and removes the colliders of the cells around the pair. It then
 * shows a localized help box and starts a hand animation on BlackBgHelp. finish1Start2 undoes the
 * depth and collider changes and starts finishThisHelp, which clears the overlay, waits until
 * GamePlay.instance.canBeSwiped turns true again, and then replaces this component with
 * HelpMatch4.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;
public class HelpMatch3 : MonoBehaviour
{
	/// <summary>
	/// Scratch reference that is reassigned for each cell in turn. After Start it points at [3][4];
	/// after finish1Start2 it also points at [3][4].
	/// </summary>
	private Transform block;

	/// <summary>
	/// Scratch reference to the candy of the cell being processed.
	/// </summary>
	private Transform candy;

	/// <summary>
	/// Holds only the last mask created. The earlier masks are reachable only as children of
	/// helpRoot.
	/// </summary>
	private GameObject maskBg;

	/// <summary>
	/// Parent of every overlay object. finishThisHelp destroys its children first and then the root
	/// itself.
	/// </summary>
	private GameObject helpRoot;

	/// <summary>
	/// Cell [1][4], the first cell of the hinted pair. It also gives the position of that cell's
	/// mask.
	/// </summary>
	private Transform block1;

	/// <summary>
	/// Cell [2][4], the second cell of the hinted pair, directly next to block1 in the block list.
	/// </summary>
	private Transform block2;

	/// <summary>
	/// Camera that OnTouchUpEvent uses to turn screen positions into rays.
	/// </summary>
	private Camera boardCam;

	/// <summary>
	/// Coroutine that builds the whole overlay in one frame and then enables swiping two yields
	/// later.
	/// </summary>
	private IEnumerator Start()
	{
		this.boardCam = GameObject.Find("Camera-Gameplay").GetComponent<Camera>();
		// Reads GamePlay from this same GameObject, so this component must be added next to
		// GamePlay.
		GamePlay.instance = base.transform.GetComponent<GamePlay>();
		this.helpRoot = new GameObject("HelpMatch3");
		this.helpRoot.AddComponent<RectTransform>();
		this.helpRoot.transform.SetParent(GameUIController.instance.UICanvas.transform.Find("GamePlay").transform);
		// Sets the root's depth so the whole overlay sits at one fixed z. The children's z values
		// below are offsets from it.
		this.helpRoot.transform.localPosition = new Vector3(0f, 0f, -401f);
		this.helpRoot.transform.localScale = Vector3.one;
		GameObject blackBg = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
		blackBg.transform.SetParent(this.helpRoot.transform);
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0f);
		// Background at z 160 in root space, while the masks use -5.5 and the dialog -7.6, so the
		// three layers keep a fixed depth order.
		blackBg.transform.localPosition = new Vector3(blackBg.transform.localPosition.x, blackBg.transform.localPosition.y, 160f);
		this.block1 = GamePlay.instance._BlockList[1][4]._Block;
		// Changes the cell's depth from the board default; finish1Start2 sets it back to 0.
		this.block1.localPosition = new Vector3(this.block1.localPosition.x, this.block1.localPosition.y, -1.33f);
		this.candy = GamePlay.instance._BlockList[1][4]._Candy.transform;
		this.candy.localPosition = new Vector3(this.candy.localPosition.x, this.candy.localPosition.y, -1.33f);
		this.maskBg = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		this.maskBg.transform.SetParent(this.helpRoot.transform);
		// Copies the cell's local x and y into helpRoot space, so the mask lands over the cell
		// only if both spaces share the same origin and scale.
		this.maskBg.transform.localPosition = new Vector3(this.block1.localPosition.x, this.block1.localPosition.y, -5.5f);
		this.block2 = GamePlay.instance._BlockList[2][4]._Block;
		this.block2.localPosition = new Vector3(this.block2.localPosition.x, this.block2.localPosition.y, -1.33f);
		this.candy = GamePlay.instance._BlockList[2][4]._Candy.transform;
		this.candy.localPosition = new Vector3(this.candy.localPosition.x, this.candy.localPosition.y, -1.33f);
		this.maskBg = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		this.maskBg.transform.SetParent(this.helpRoot.transform);
		this.maskBg.transform.localPosition = new Vector3(this.block2.localPosition.x, this.block2.localPosition.y, -5.5f);
		this.block = GamePlay.instance._BlockList[2][3]._Block;
		this.block.localPosition = new Vector3(this.block.localPosition.x, this.block.localPosition.y, -1.33f);
		this.candy = GamePlay.instance._BlockList[2][3]._Candy.transform;
		this.candy.localPosition = new Vector3(this.candy.localPosition.x, this.candy.localPosition.y, -1.33f);
		this.maskBg = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		this.maskBg.transform.SetParent(this.helpRoot.transform);
		this.maskBg.transform.localPosition = new Vector3(this.block.localPosition.x, this.block.localPosition.y, -5.5f);
		this.block = GamePlay.instance._BlockList[2][5]._Block;
		this.block.localPosition = new Vector3(this.block.localPosition.x, this.block.localPosition.y, -1.33f);
		this.candy = GamePlay.instance._BlockList[2][5]._Candy.transform;
		this.candy.localPosition = new Vector3(this.candy.localPosition.x, this.candy.localPosition.y, -1.33f);
		this.maskBg = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		this.maskBg.transform.SetParent(this.helpRoot.transform);
		this.maskBg.transform.localPosition = new Vector3(this.block.localPosition.x, this.block.localPosition.y, -5.5f);
		// Removes the colliders of the six cells next to [1][4] or [2][4]: [2][3], [2][5], [1][3],
		// [1][5], [0][4] and [3][4]. Around the pair, only the pair itself keeps colliders.
		this.block = GamePlay.instance._BlockList[2][3]._Block;
		UnityEngine.Object.Destroy(this.block.GetComponent<BoxCollider2D>());
		this.block = GamePlay.instance._BlockList[2][5]._Block;
		UnityEngine.Object.Destroy(this.block.GetComponent<BoxCollider2D>());
		this.block = GamePlay.instance._BlockList[1][3]._Block;
		UnityEngine.Object.Destroy(this.block.GetComponent<BoxCollider2D>());
		this.block = GamePlay.instance._BlockList[1][5]._Block;
		UnityEngine.Object.Destroy(this.block.GetComponent<BoxCollider2D>());
		this.block = GamePlay.instance._BlockList[0][4]._Block;
		UnityEngine.Object.Destroy(this.block.GetComponent<BoxCollider2D>());
		this.block = GamePlay.instance._BlockList[3][4]._Block;
		UnityEngine.Object.Destroy(this.block.GetComponent<BoxCollider2D>());
		GameObject helpDialog = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
		helpDialog.transform.SetParent(this.helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3(0f, 320f, -7.6f);
		helpDialog.GetComponent<RectTransform>().sizeDelta = new Vector2(500f, 250f);
		// Both layouts are stored on the BlackBgHelp singleton. Only Landscape and Portrait are
		// handled here; any other orientation leaves the anchored position unchanged.
		BlackBgHelp.instance.PortraitPosition = new Vector2(-320f, 400f);
		BlackBgHelp.instance.LandScapePosition = new Vector2(-320f, -300f);
		if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Landscape)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		}
		else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}
		Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
		helpText.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(400f, 200f);
		// The LocaleText_uGUI component is added before setTextWithID is called, so the text is
		// set by ID right after the component exists.
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		helpText.setTextWithID("helpMatch_3");
		// A zero-second wait still yields until a later frame, so the lines below run after the
		// overlay has been built.
		yield return new WaitForSeconds(0f);
		List<BlockManager> blocks = new List<BlockManager>();
		blocks.Add(GamePlay.instance._BlockList[1][4]);
		blocks.Add(GamePlay.instance._BlockList[2][4]);
		// Started on BlackBgHelp by name, so the animation runs on that object, not on this
		// component. It receives the two hinted cells.
		BlackBgHelp.instance.StartCoroutine("HandAnim", blocks);
		yield return new WaitForSeconds(0f);
		GamePlay.instance.canBeSwiped = true;
	}

	/// <summary>
	/// Undoes Start in reverse: depths go back to 0 and the six removed colliders are re-added as
	/// 0.75 by 0.75 boxes. Then the overlay is torn down.
	/// </summary>
	public void finish1Start2()
	{
		// Called first, before the board is restored.
		BlackBgHelp.instance.BlackBgBlockDisable();
		this.block = GamePlay.instance._BlockList[1][4]._Block;
		this.block.localPosition = new Vector3(this.block.localPosition.x, this.block.localPosition.y, 0f);
		this.candy = GamePlay.instance._BlockList[1][4]._Candy.transform;
		this.candy.localPosition = new Vector3(this.candy.localPosition.x, this.candy.localPosition.y, 0f);
		this.block = GamePlay.instance._BlockList[2][4]._Block;
		this.block.localPosition = new Vector3(this.block.localPosition.x, this.block.localPosition.y, 0f);
		this.candy = GamePlay.instance._BlockList[2][4]._Candy.transform;
		this.candy.localPosition = new Vector3(this.candy.localPosition.x, this.candy.localPosition.y, 0f);
		this.block = GamePlay.instance._BlockList[2][3]._Block;
		this.block.localPosition = new Vector3(this.block.localPosition.x, this.block.localPosition.y, 0f);
		this.candy = GamePlay.instance._BlockList[2][3]._Candy.transform;
		this.candy.localPosition = new Vector3(this.candy.localPosition.x, this.candy.localPosition.y, 0f);
		this.block = GamePlay.instance._BlockList[2][5]._Block;
		this.block.localPosition = new Vector3(this.block.localPosition.x, this.block.localPosition.y, 0f);
		this.candy = GamePlay.instance._BlockList[2][5]._Candy.transform;
		this.candy.localPosition = new Vector3(this.candy.localPosition.x, this.candy.localPosition.y, 0f);
		this.block = GamePlay.instance._BlockList[2][3]._Block;
		// AddComponent creates the collider with default values, so the size has to be set
		// afterwards.
		this.block.gameObject.AddComponent<BoxCollider2D>();
		this.block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		this.block = GamePlay.instance._BlockList[2][5]._Block;
		this.block.gameObject.AddComponent<BoxCollider2D>();
		this.block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		this.block = GamePlay.instance._BlockList[1][3]._Block;
		this.block.gameObject.AddComponent<BoxCollider2D>();
		this.block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		this.block = GamePlay.instance._BlockList[1][5]._Block;
		this.block.gameObject.AddComponent<BoxCollider2D>();
		this.block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		this.block = GamePlay.instance._BlockList[0][4]._Block;
		this.block.gameObject.AddComponent<BoxCollider2D>();
		this.block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		this.block = GamePlay.instance._BlockList[3][4]._Block;
		this.block.gameObject.AddComponent<BoxCollider2D>();
		this.block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		base.StartCoroutine("finishThisHelp");
	}

	private void EnableOkBtn(GameObject okBtn)
	{
		// Grows the button to full x and y scale over 0.4 s. Because timescale is ignored, it also
		// animates while the game is paused.
		iTween.ScaleTo(okBtn, iTween.Hash("x", 1, "y", 1, "time", 0.4f, "ignoretimescale", true));
	}

	/// <summary>
	/// Events are subscribed here and unsubscribed in OnDisable, so the handler is detached when
	/// the component is disabled or destroyed.
	/// </summary>
	private void OnEnable()
	{
		Gesture.onTouchUpE += OnTouchUpEvent;
		Gesture.onMouse1UpE += OnTouchUpEvent;
	}

	private void OnDisable()
	{
		Gesture.onTouchUpE -= OnTouchUpEvent;
		Gesture.onMouse1UpE -= OnTouchUpEvent;
	}

	private void OnTouchUpEvent(Vector2 pos)
	{
		// Casts a 2D ray of length 10 from the board camera through the touch point, limited to
		// layer mask 256.
		Ray ray = this.boardCam.ScreenPointToRay(pos);
		RaycastHit2D raycastHit2D = Physics2D.Raycast(ray.origin, ray.direction, 10f, 256);
		// Reacts only to an object named "btnPurple(Clone)", and only while swiping is enabled. It
		// then blocks input for half a second.
		if (raycastHit2D.collider != null && raycastHit2D.transform.name.Equals("btnPurple(Clone)") && GamePlay.instance.canBeSwiped)
		{
			InputController.instance.DisableInputForDelay(0.5f);
			GamePlay.instance.canBeSwiped = true;
		}
	}

	/// <summary>
	/// Shrinks and removes the help box, then waits for a swipe handshake before handing over to
	/// HelpMatch4.
	/// </summary>
	private IEnumerator finishThisHelp()
	{
		UnityEngine.Object.Destroy(this.helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
		GameObject helpBox = this.helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
		// The Animator is turned off so it no longer drives the box's transform while iTween
		// shrinks it.
		helpBox.GetComponent<Animator>().enabled = false;
		iTween.ScaleTo(helpBox, iTween.Hash("x", 0.05f, "y", 0.15f, "time", 0.25f));
		// The wait of 0.1 s is shorter than the 0.25 s tween, so the box is destroyed before the
		// shrink finishes.
		yield return new WaitForSeconds(0.1f);
		foreach (Transform child in this.helpRoot.transform)
		{
			// Destroy is deferred to the end of the frame, so destroying children during this loop
			// does not disturb the iteration.
			UnityEngine.Object.Destroy(child.gameObject);
		}
		// Sets the flag to false and then polls each frame until other code sets canBeSwiped back
		// to true.
		GamePlay.instance.canBeSwiped = false;
		while (!GamePlay.instance.canBeSwiped)
		{
			yield return null;
		}
		GamePlay.instance.canBeSwiped = false;
		yield return new WaitForSeconds(0.1f);
		GamePlay.instance.canBeSwiped = true;
		UnityEngine.Object.Destroy(this.helpRoot);
		// Destroying this component is deferred to the end of the frame, so the next two lines
		// still run in this step before the coroutine stops.
		UnityEngine.Object.Destroy(base.transform.GetComponent<HelpMatch3>());
		GamePlay.instance.helpMatch4Stage = 1;
		base.transform.gameObject.AddComponent<HelpMatch4>();
	}
}
