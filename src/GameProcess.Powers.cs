using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using LannoLin.Controllers;

/// <summary>
/// What an armed power does with the tile tapped next, the tile taps with no power armed, the
/// idle hint, and the layout helpers ReadLevel calls.
/// </summary>
public partial class GameProcess : MonoBehaviour {

	/// <summary>First tile picked by the swap power, waiting for its neighbour.</summary>
	BlockManager swapFirstBlock;
	GameObject hintedCandy1;
	GameObject hintedCandy2;

	/// <summary>
	/// Ends the armed power: flags off, its button animation stopped, the multiplier back to 1.
	/// </summary>
	void EndPower (GameObject powerButton) {
		hammerPower = swapOnce = canRevertSwapPower = triggerPower = false;
		makeStripePower1 = makeStripePower2 = makeWrapPower = makeRainbowPower = false;
		tearSurprisePower = breakPower = reduceEnergyPower = false;
		swapFirstBlock = null;
		if (powerButton != null)
			ccms.endPowerBtnAnim(powerButton);
		StartCoroutine(ccms.endTapToGeneratePowerAnim());
		GamePlayUI.instance.isPowerInUse = false;
	}

	//POWER 3 (and the breaker): the tapped tile loses its candy and one layer.
	IEnumerator HammerPower (bool usePower) {
		BlockManager b = BlockAtScreenPoint(touchUpPos);
		if (!usePower || b == null || b._BlockType < 2) {
			// A tap off the board leaves the power armed.
			doCheckMove = true;
			yield break;
		}
		ccms.canBeSwiped = false;
		StopHint();
		EndPower(power3);
		StartCoroutine(ccms.PlayClip(ccms.powerSound, 0f));
		yield return StartCoroutine(ccms.BlastBlocks(new List<BlockManager>() { b }));
		ccms.powerUseMultiplier = 1;
		yield return StartCoroutine(ccms.CheckAllAffectedColumns(true, false));
	}

	/// <summary>
	/// Trigger power: the tapped power candy goes off without spending a move.
	/// </summary>
	IEnumerator TriggerPower () {
		BlockManager b = BlockAtScreenPoint(touchUpPos);
		if (b == null || b._Candy == null || !ccms.IsTriggerable(b)) {
			doCheckMove = true;
			yield break;
		}
		ccms.canBeSwiped = false;
		StopHint();
		EndPower(null);
		yield return StartCoroutine(ccms.BlastBlocks(new List<BlockManager>() { b }));
		ccms.powerUseMultiplier = 1;
		yield return StartCoroutine(ccms.CheckAllAffectedColumns(true, false));
	}

	/// <summary>
	/// Makes the tapped plain candy a power: 1 and 2 the stripes, 3 the wrapper (bomb button), 4
	/// the colour bomb.
	/// </summary>
	void MakePower (int powerType) {
		BlockManager b = BlockAtScreenPoint(touchUpPos);
		if (b == null || b._Candy == null || b._Candy.tag != "0" || b._BlockType < 42 || b._BlockType > 47) {
			doCheckMove = true;
			return;
		}
		StopHint();
		EndPower(powerType == 3 ? power2 : null);
		ccms.powerUseMultiplier = 1;
		StartCoroutine(MakePowerRun(b, powerType));
	}

	IEnumerator MakePowerRun (BlockManager b, int powerType) {
		ccms.canBeSwiped = false;
		yield return StartCoroutine(ccms.AddPowerEffectToCandy(b, powerType, false, -1, true, false));
		ccms.canBeSwiped = true;
		StartHint();
	}

	/// <summary>
	/// Scissor power: the tapped gift opens into its power.
	/// </summary>
	void tearThisSurprisePower () {
		BlockManager b = BlockAtScreenPoint(touchUpPos);
		if (b == null || b._Candy == null || b._Candy.tag != "12") {
			doCheckMove = true;
			return;
		}
		StopHint();
		EndPower(null);
		ccms.canBeSwiped = false;
		ccms.scissorPowerUsedInLevel = true;
		StartCoroutine(ccms.tearSurprisePower(b));
	}

	/// <summary>
	/// Swap power: two taps on candies swap them, match or not.
	/// </summary>
	IEnumerator swappingProcess () {
		BlockManager b = BlockAtScreenPoint(touchUpPos);
		doCheckMove = true;
		if (b == null || !ccms.IsSwappable(b))
			yield break;
		if (swapFirstBlock == null || swapFirstBlock == b) {
			swapFirstBlock = b;
			// Once a tile is picked the power can no longer be refunded.
			canRevertSwapPower = false;
			StartCoroutine(ccms.PlayClip(ccms.SwapPowerTap, 0f));
			yield break;
		}
		BlockManager first = swapFirstBlock;
		StopHint();
		EndPower(power7);
		StartCoroutine(ccms.PlayClip(ccms.SwapPowerSwap, 0f));
		yield return StartCoroutine(ccms.SwipeThisCandys(first, b, true, false));
	}

	/// <summary>
	/// A tap with no power armed: a power candy on the tile goes off, as a move.
	/// </summary>
	IEnumerator triggerThis (GameObject tile) {
		BlockManager b = BlockOfTile(tile);
		if (b == null || b._Candy == null || !ccms.IsTriggerable(b)) {
			doCheckMove = true;
			yield break;
		}
		ccms.canBeSwiped = false;
		StopHint();
		yield return StartCoroutine(ccms.BlastBlocks(new List<BlockManager>() { b }));
		ccms.updateMovesCountText(true);
		yield return StartCoroutine(ccms.CheckAllAffectedColumns(true, false));
	}

	//POWER 8: the full on-fire bar makes every score count five times for a while.
	void TriggerOnFirePower () {
		if (ccms.onFireBarFull && !ccms.onFireOn && ccms.canBeSwiped) {
			InputController.instance.AddButtonTouchEffect(GamePlayUI.instance.PowerPanel, true);
			ccms.onFireUsedInLevel = true;
			GameUIController.instance.LogFlurryEvent("Level_Status_After_Power_Used", "7_Power_and_Onfire_Using_In_Level", "OnFire");
			ccms.StartCoroutine(ccms.onFireRun());
		}
	}

	//POWER 9: arms the scissors while a gift is on the board; a second tap disarms them.
	void TriggerScissorPower () {
		if (tearSurprisePower) {
			EndPower(null);
			StartHint();
		} else if (!GamePlayUI.instance.isPowerInUse && ccms.canBeSwiped && ccms.checkForGiftOnBoard()) {
			tearSurprisePower = true;
			GamePlayUI.instance.isPowerInUse = true;
			StopHint();
			ccms.startTapToGeneratePowerAnim(3);
		}
	}

	/// <summary>
	/// Opens the power shop; 1 bomb, 2 hammer, 3 swap (0 keeps the shop's default page).
	/// </summary>
	public void showShop (int powerId) {
		GameObject screen = StackManager.instance.SpawnUIScreen("PowerPurchase", false, 0f, false);
		screen.transform.parent = GamePlayUI.instance.transform;
		if (powerId > 0)
			screen.GetComponent<PowerPurchase>().Power_Id = powerId;
	}

	/// <summary>
	/// After five idle seconds the two candies of a possible swap wobble until the next touch.
	/// </summary>
	public void StartHint () {
		StopHint();
		if (ccms != null && !ccms.gameOver && !ccms.gameComplete)
			StartCoroutine("HintAfterDelay");
	}

	public void StopHint () {
		StopCoroutine("HintAfterDelay");
		if (hintedCandy1 != null) iTween.Stop(hintedCandy1);
		if (hintedCandy2 != null) iTween.Stop(hintedCandy2);
		if (hintedCandy1 != null) hintedCandy1.transform.localScale = Vector3.one;
		if (hintedCandy2 != null) hintedCandy2.transform.localScale = Vector3.one;
		hintedCandy1 = hintedCandy2 = null;
	}

	IEnumerator HintAfterDelay () {
		yield return new WaitForSeconds(5f);
		while (!ccms.canBeSwiped || GamePlayUI.instance.isGamePaused)
			yield return new WaitForSeconds(1f);
		List<BlockManager> move = ccms.FindPossibleMove();
		if (move == null)
			yield break;
		hintedCandy1 = move[0]._Candy;
		hintedCandy2 = move[1]._Candy;
		iTween.ScaleTo(hintedCandy1, iTween.Hash("x", 1.15f, "y", 1.15f, "time", 0.4f, "loopType", iTween.LoopType.pingPong));
		iTween.ScaleTo(hintedCandy2, iTween.Hash("x", 1.15f, "y", 1.15f, "time", 0.4f, "loopType", iTween.LoopType.pingPong));
	}

	/// <summary>
	/// Nine-column boards sit a little higher so the objective bar clears them.
	/// </summary>
	void setBoardCamPos (bool nineColumns) {
		Vector3 p = boardCam.transform.localPosition;
		boardCam.transform.localPosition = new Vector3(0, nineColumns ? -0.2f : 0f, p.z);
	}

	/// <summary>
	/// Cells of a custom ring (RingSizeRow of 100 or more): shapes 1 and 2 cover 2x2 cells, shape
	/// 3 covers 3x3, from RingBlockX/Y as the top-left cell.
	/// </summary>
	void CustomRinggg (int shapeId, int i, List<List<int>> rowList, List<List<int>> colList) {
		int size = shapeId == 3 ? 3 : 2;
		for (int r = 0; r < size; r++)
			for (int c = 0; c < size; c++)
				AddShapeCell(ringggX[i] + r, ringggY[i] + c, i, rowList, colList);
	}

	/// <summary>
	/// Cells of a custom princess shape, row by row, from PrincessBlockX/Y as the top-left of its
	/// bounding box. The order is the order of the glass sprites ReadLevel lays on them.
	/// </summary>
	void CustomPrincess (int shapeId, int i, List<List<int>> rowList, List<List<int>> colList) {
		int[][] shapes = new int[][] {
			new int[] {},
			new int[] {0,0, 0,1, 1,0, 1,1},
			new int[] {0,1, 1,0, 1,1, 1,2, 2,1},
			new int[] {0,2, 1,1, 1,2, 1,3, 2,0, 2,1, 2,2, 2,3, 2,4},
			new int[] {0,0, 0,1, 0,2},
			new int[] {0,0, 1,0, 2,0},
			new int[] {0,0, 0,1, 0,2, 1,0, 1,1, 1,2},
			new int[] {0,0, 0,1, 1,0, 1,1, 2,0, 2,1},
			new int[] {0,1, 0,2, 1,0, 1,1, 1,2, 1,3, 2,0, 2,1, 2,2, 2,3, 3,1, 3,2},
			new int[] {0,2, 1,0, 1,1, 1,2, 1,3, 1,4, 2,2, 3,2, 4,2},
			new int[] {0,0, 0,3, 1,0, 1,1, 1,2, 1,3},
			new int[] {0,0, 1,0, 1,1},
			new int[] {0,1, 1,0, 1,1},
			new int[] {0,1, 0,2, 1,0, 1,1, 1,2, 1,3, 2,1, 2,2, 3,0, 3,1, 3,2, 3,3, 4,1, 4,2},
			new int[] {0,0, 0,1, 0,2, 0,3, 0,4, 1,0, 1,1, 1,2, 1,3, 1,4, 2,0, 2,1, 2,2, 2,3, 2,4, 3,1, 3,2, 3,3},
			new int[] {0,1, 1,1, 2,0, 2,1, 2,2, 3,1},
			new int[] {0,1, 1,1, 1,0},
			new int[] {0,0, 1,0, 1,1},
			new int[] {0,0, 1,0, 1,1, 2,0, 2,1, 3,0},
			new int[] {0,0, 1,0}
		};
		if (shapeId <= 0 || shapeId >= shapes.Length)
			return;
		int[] cells = shapes[shapeId];
		for (int k = 0; k < cells.Length; k += 2)
			AddShapeCell(princessX[i] + cells[k], princessY[i] + cells[k + 1], i, rowList, colList);
	}

	void AddShapeCell (int row, int col, int i, List<List<int>> rowList, List<List<int>> colList) {
		if (row >= 0 && col >= 0 && row < ccms.TotalRowCount && col < ccms.TotalColumnCount) {
			rowList[i].Add(row);
			colList[i].Add(col);
		}
	}

	/// <summary>
	/// The objective icon of an order: 0 to 6 the candy colours, 7 to 16 the combos, 17 to 36 the
	/// special pieces (the same sheet names as the boost screen).
	/// </summary>
	void setOrderSprite (Transform t, int i) {
		string[] names = {
			"Candy_1", "Candy_2", "Candy_3", "Candy_4", "Candy_5", "Candy_6", "Candy_7",
			"Stripe-+-Stripe", "Stripe-+-Blast", "Stripe-+-Rainbow", "Stripe-+-Special", "Blast-+-Blast",
			"Blast-+-Rainbow", "Blast-+-Special", "Rainbow-+-Rainbow", "Rainbow-+-Special", "Special-+-Special",
			"objArrow", "objGranade", "butterfly", "objSurprisePower", "Licorice", "objHoneyComb", "objKey",
			"objLock", "SpecialCandy", "bugPositive", "bugNagative", "eggPositive", "eggNegative", "objObjectB",
			"objObjectA", "objSixLayer", "objRinggg", "Christmas ball", "objCandyBag", "objBubbleFish"
		};
		if (i >= 0 && i < names.Length)
			t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", names[i]);
	}

	/// <summary>
	/// Wire overlays are turned a random quarter so neighbouring wired tiles do not look alike.
	/// </summary>
	void RotateWiredBlock (GameObject wire) {
		wire.transform.localEulerAngles = new Vector3(0, 0, 90 * Random.Range(0, 4));
	}
}
