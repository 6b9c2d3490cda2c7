using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LannoLin.Controllers;

/// <summary>
/// What starts a level once GamePlayUI has spawned the GamePlay prefab: the board is read and
/// linked, then touches are taken. A touch that starts on a block and moves at least half a cell
/// towards a neighbour is a swipe and swaps the two candies; any other release goes through
/// onTouchUpCoroutine as a tap (buttons, armed powers, tile taps).
/// </summary>
public partial class GameProcess : MonoBehaviour {

	/// <summary>Block under the touch-down, while that touch may still become a swipe.</summary>
	BlockManager swipeStartBlock;
	Vector2 touchDownPos;
	/// <summary>Screen point of the last release, read by the powers that act on a tapped tile.</summary>
	Vector2 touchUpPos;
	/// <summary>True once the touch in progress has been used as a swipe.</summary>
	bool swipeHandled;
	bool touchDown;
	bool boardReady;

	void Awake () {
		instance = this;
		ccms = GetComponent<GamePlay>();
		// The prefab names its parts; a reference left empty there is found by name.
		if (gameBoard == null && transform.Find("Board") != null)
			gameBoard = transform.Find("Board").gameObject;
		if (gameBoard != null) {
			if (_BlockRoot == null) _BlockRoot = gameBoard.transform.Find("_BlockRoot");
			if (_CandyRoot == null) _CandyRoot = gameBoard.transform.Find("_CandyRoot");
			if (_GarbaseRoot == null) _GarbaseRoot = gameBoard.transform.Find("_GarbaseRoot");
			if (_Temp == null) _Temp = gameBoard.transform.Find("_Temp");
		}
		if (boardCam == null)
			boardCam = GetComponentInChildren<Camera>();
		if (GamePlayUI.instance != null) {
			if (power2 == null) power2 = GamePlayUI.instance.PowerPanel.transform.Find("btn2").gameObject;
			if (power3 == null) power3 = GamePlayUI.instance.PowerPanel.transform.Find("btn3").gameObject;
			if (power7 == null) power7 = GamePlayUI.instance.PowerPanel.transform.Find("btn4").gameObject;
			if (moveortimeCounter == null) moveortimeCounter = GamePlayUI.instance.MovePanel.transform.Find("txt_moves");
		}
	}

	/// <summary>
	/// Builds the board: the level file, the neighbour links (teleports read them), the teleport
	/// chains, then the boosts brought from the boost screen. Once the candies have landed the
	/// level's power and settings panels come out and the board takes touches.
	/// </summary>
	IEnumerator Start () {
		ccms.canBeSwiped = false;
		gameBoard.SetActive(false);
		yield return StartCoroutine(ReadLevel());
		GetAdjacentJellys();
		teleportSetUp();
		ccms.OnBoardReady();
		ccms.landingSound();
		yield return new WaitForSeconds(ccms.BlockMoveTime);
		yield return StartCoroutine(ccms.CallBoostPowers());
		GamePlayUI.instance.ShowPowerPanel();
		GamePlayUI.instance.ShowSettingPanel();
		boardReady = true;
		ccms.canBeSwiped = true;
		if (!ccms.mode.Equals("Moves"))
			ccms.startTimer();
		StartHint();
	}

	/// <summary>
	/// Reads the finger (or, with no touch, the left mouse button): a press, the drag while held,
	/// the release.
	/// </summary>
	void Update () {
		Vector2 pos;
		bool began, ended;
		if (Input.touchCount > 0) {
			Touch touch = Input.GetTouch(0);
			pos = touch.position;
			began = touch.phase == TouchPhase.Began;
			ended = touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled;
		} else {
			pos = Input.mousePosition;
			began = Input.GetMouseButtonDown(0);
			ended = Input.GetMouseButtonUp(0);
		}
		if (began)
			OnTouchDown(pos);
		// A drag becomes a swipe as soon as it has gone far enough, without waiting for the release.
		if (touchDown && swipeStartBlock != null && !swipeHandled)
			TrySwipe(pos);
		if (ended && touchDown)
			OnTouchUp(pos);
	}

	void OnTouchDown (Vector2 pos) {
		touchDown = true;
		touchDownPos = pos;
		swipeHandled = false;
		swipeStartBlock = null;
		doCheckMove = true;

		// The button under the press; the release must land on the same tag to fire it.
		uiTag = "Untagged";
		if (GameUIController.instance != null && GameUIController.instance.UICamera != null) {
			Ray uiRay = GameUIController.instance.UICamera.ScreenPointToRay(new Vector3(pos.x, pos.y, 0));
			RaycastHit2D uiHit = Physics2D.Raycast(new Vector2(uiRay.origin.x, uiRay.origin.y), new Vector2(uiRay.direction.x, uiRay.direction.y), 10, (1 << 9) | (1 << 13));
			if (uiHit.collider != null)
				uiTag = uiHit.transform.tag;
		}

		// A swipe needs a board with no power armed, so an armed power only sees taps.
		if (boardReady && !PowerArmed())
			swipeStartBlock = BlockAtScreenPoint(pos);
	}

	void OnTouchUp (Vector2 pos) {
		touchDown = false;
		touchUpPos = pos;
		if (!swipeHandled && swipeStartBlock != null)
			TrySwipe(pos);
		swipeStartBlock = null;
		if (swipeHandled) {
			// The release of a swipe is not also a tap.
			doCheckMove = false;
			uiTag = "Untagged";
			return;
		}
		if (boardReady)
			StartCoroutine(onTouchUpCoroutine(pos));
	}

	/// <summary>
	/// Swaps the touched candy with the neighbour the drag points to once the drag covers half a
	/// cell. Up is the previous row, since rows run down the screen.
	/// </summary>
	void TrySwipe (Vector2 pos) {
		Vector3 from = boardCam.ScreenPointToRay(new Vector3(touchDownPos.x, touchDownPos.y, 0)).origin;
		Vector3 to = boardCam.ScreenPointToRay(new Vector3(pos.x, pos.y, 0)).origin;
		float dx = to.x - from.x;
		float dy = to.y - from.y;
		float cell = ccms.ObjectBaseScale * Mathf.Abs(transform.lossyScale.x);
		if (Mathf.Max(Mathf.Abs(dx), Mathf.Abs(dy)) < cell * 0.5f)
			return;

		swipeHandled = true;
		BlockManager first = swipeStartBlock;
		BlockManager second;
		if (Mathf.Abs(dx) > Mathf.Abs(dy)) {
			second = dx > 0 ? first._RightAdjacentBlock : first._LeftAdjacentBlock;
			ccms.TouchSwipeDirection = 2;
		} else {
			second = dy > 0 ? first._UpAdjacentBlock : first._DownAdjacentBlock;
			ccms.TouchSwipeDirection = 1;
		}
		if (second != null && ccms.canBeSwiped && !GamePlayUI.instance.isGamePaused && InputController.canInput && !PowerArmed())
			ccms.SwipeBlocks(first, second);
	}

	bool PowerArmed () {
		return swapOnce || hammerPower || triggerPower || makeStripePower1 || makeStripePower2 || makeWrapPower || makeRainbowPower || tearSurprisePower || breakPower;
	}

	/// <summary>
	/// The block whose tile (layer 8, named "row_column") is under a screen point, or null.
	/// </summary>
	BlockManager BlockAtScreenPoint (Vector2 pos) {
		Ray ray = boardCam.ScreenPointToRay(new Vector3(pos.x, pos.y, 0));
		RaycastHit2D hit = Physics2D.Raycast(new Vector2(ray.origin.x, ray.origin.y), new Vector2(ray.direction.x, ray.direction.y), 10, 1 << 8);
		return hit.collider != null ? BlockOfTile(hit.transform.gameObject) : null;
	}

	BlockManager BlockOfTile (GameObject tile) {
		if (tile == null)
			return null;
		string[] rc = tile.name.Split('_');
		int row, col;
		if (rc.Length == 2 && int.TryParse(rc[0], out row) && int.TryParse(rc[1], out col)
		    && row >= 0 && row < ccms._BlockList.Count && col >= 0 && col < ccms._BlockList[row].Count
		    && ccms._BlockList[row][col]._Block == tile.transform)
			return ccms._BlockList[row][col];
		return null;
	}
}
