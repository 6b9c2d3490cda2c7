using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LannoLin.Controllers;
using UnityEngine.UI;

/// <summary>
/// The move cycle: a swipe swaps two candies and CheckMatchingForSwipedBlocks resolves it; the
/// matched groups are cleared by UpdateMatchBlocks; CheckAllAffectedColumns refills the columns;
/// CheckMatchingAutoUpdatedBlocks clears what the falling candies line up, until the board is
/// still; afterMove then ends the move (level result, hint, input back on).
/// </summary>
public partial class GamePlay : MonoBehaviour
{
	[HideInInspector]
	public int helpSurpriseObject;

	/// <summary>Tags of pieces fixed to their cell: they never fall and are never swapped.</summary>
	static readonly List<string> fixedTags = new List<string>() { "23", "15", "24", "25", "26", "21", "18" };
	/// <summary>Tags of pieces that line up by colour (name) with their neighbours.</summary>
	static readonly List<string> matchableTags = new List<string>() { "0", "1", "2", "3", "5", "6", "7", "12", "13", "14", "16", "17", "19", "22", "25", "26" };
	/// <summary>Tags of the pieces a tap sets off.</summary>
	static readonly List<string> tapTags = new List<string>() { "1", "2", "3", "20", "27" };

	/// <summary>How each queued block is hurt when cleared: the third argument of addToMatchedBlock.</summary>
	Dictionary<BlockManager, int> matchedBlast = new Dictionary<BlockManager, int>();
	/// <summary>Whether each queued block came from the player's swap.</summary>
	Dictionary<BlockManager, bool> matchedFromSwap = new Dictionary<BlockManager, bool>();
	/// <summary>Set when a move is counted, cleared by afterMove.</summary>
	bool moveCounted;
	/// <summary>Extra refill passes in the current move (bounded, so an unfillable column cannot loop).</summary>
	int refillPasses;

	#region Swap

	/// <summary>A cell whose candy can be picked up by a swipe.</summary>
	public bool IsSwappable(BlockManager b)
	{
		return b != null && b._Candy != null && b._Candy.activeSelf && b._BlockType > 41 && b._BlockType < 48 && !fixedTags.Contains(b._Candy.tag);
	}

	/// <summary>A cell whose candy goes off when tapped.</summary>
	public bool IsTriggerable(BlockManager b)
	{
		return b != null && b._Candy != null && b._BlockType > 38 && b._BlockType < 48 && tapTags.Contains(b._Candy.tag);
	}

	/// <summary>
	/// A swipe from first to its neighbour second: both candies must be movable and no stick may
	/// lie between them.
	/// </summary>
	public void SwipeBlocks(BlockManager first, BlockManager second)
	{
		if (!canBeSwiped || !IsSwappable(first) || !IsSwappable(second) || !first._AdjacentBlocks.Contains(second))
			return;
		if (isStickUsed && StickInbetween(first, second))
			return;
		if (!TutorialAllowsSwipe(first, second)) return;
		StartCoroutine(SwipeThisCandys(first, second, true, true));
	}

	/// <summary>
	/// Swaps the candies of two cells. With checkMatch the swap is then resolved (doReSwipe: swap
	/// back when nothing matches); without it this is the swap back, and input comes back on.
	/// </summary>
	public IEnumerator SwipeThisCandys(BlockManager first, BlockManager second, bool checkMatch, bool doReSwipe)
	{
		canBeSwiped = false;
		gameProcess.StopHint();
		GameObject firstCandy = first._Candy;
		GameObject secondCandy = second._Candy;
		float time = BlockMoveTime / 2f;
		MoveObjectToBlock(firstCandy, second, time);
		MoveObjectToBlock(secondCandy, first, time);
		first._Candy = secondCandy;
		second._Candy = firstCandy;
		yield return new WaitForSeconds(time);
		if (checkMatch) {
			// Columns left marked by the last move's refill do not count as cleared by this swap.
			affectedColumns.Clear();
			yield return StartCoroutine(CheckMatchingForSwipedBlocks(new List<BlockManager>() { first, second }, doReSwipe));
		} else {
			yield return new WaitForSeconds(0.05f);
			canBeSwiped = true;
			gameProcess.StartHint();
		}
	}

	#endregion

	#region Match finding

	/// <summary>
	/// True when the cell's candy is named name (colour pieces share "Candy_N"; pieces whose name
	/// carries a "," suffix match nothing) and sits where it can line up.
	/// </summary>
	bool AddToListIfValidAndMatch(BlockManager b, string name)
	{
		return b != null && b._Candy != null && b._Candy.activeSelf && b._BlockType > 38 && b._BlockType < 48
			&& matchableTags.Contains(b._Candy.tag) && b._Candy.name.Equals(name);
	}

	/// <summary>
	/// The runs of equal candies through b, without b: one list for the row and one for the column,
	/// each only when it holds two or more (so b completes three or more). Two lists make an L or
	/// T; a list of 3 is a line of four, 4 a line of five.
	/// </summary>
	List<List<BlockManager>> GetAllMatchedAdjacentCandys(BlockManager b)
	{
		List<List<BlockManager>> result = new List<List<BlockManager>>();
		if (b == null || b._Candy == null || !AddToListIfValidAndMatch(b, b._Candy.name))
			return result;
		string name = b._Candy.name;
		List<BlockManager> row = new List<BlockManager>();
		for (BlockManager x = b._LeftAdjacentBlock; AddToListIfValidAndMatch(x, name); x = x._LeftAdjacentBlock)
			row.Add(x);
		for (BlockManager x = b._RightAdjacentBlock; AddToListIfValidAndMatch(x, name); x = x._RightAdjacentBlock)
			row.Add(x);
		List<BlockManager> column = new List<BlockManager>();
		for (BlockManager x = b._UpAdjacentBlock; AddToListIfValidAndMatch(x, name); x = x._UpAdjacentBlock)
			column.Add(x);
		for (BlockManager x = b._DownAdjacentBlock; AddToListIfValidAndMatch(x, name); x = x._DownAdjacentBlock)
			column.Add(x);
		if (row.Count >= 2)
			result.Add(row);
		if (column.Count >= 2)
			result.Add(column);
		return result;
	}

	/// <summary>
	/// A swap that would line up three, as the two cells of the swap, or null when the board has
	/// none.
	/// </summary>
	public List<BlockManager> FindPossibleMove()
	{
		foreach (List<BlockManager> rows in _BlockList) {
			foreach (BlockManager b in rows) {
				foreach (BlockManager n in new BlockManager[] { b._RightAdjacentBlock, b._DownAdjacentBlock }) {
					if (!IsSwappable(b) || !IsSwappable(n) || (isStickUsed && StickInbetween(b, n)))
						continue;
					// Power pairs always do something.
					if (tapTags.Contains(b._Candy.tag) && tapTags.Contains(n._Candy.tag))
						return new List<BlockManager>() { b, n };
					GameObject t = b._Candy;
					b._Candy = n._Candy;
					n._Candy = t;
					bool found = GetAllMatchedAdjacentCandys(b).Count > 0 || GetAllMatchedAdjacentCandys(n).Count > 0;
					n._Candy = b._Candy;
					b._Candy = t;
					if (found)
						return new List<BlockManager>() { b, n };
				}
			}
		}
		return null;
	}

	#endregion

	#region Clearing

	/// <summary>
	/// Queues blocks for UpdateMatchBlocks. isMatch marks a group made by the player's swap;
	/// blastType says how the tiles are hurt: AdjacentBlast.ADD wears the tile and splashes its
	/// neighbours, 2 (a power's blast) wears the tile only, 0 leaves the tiles (already worn).
	/// </summary>
	void addToMatchedBlock(List<BlockManager> blocks, bool isMatch, int blastType)
	{
		if (isMatch)
			FillOnFireBar(blocks);
		foreach (BlockManager b in blocks) {
			if (b == null)
				continue;
			if (!matchedBlock.Contains(b))
				matchedBlock.Add(b);
			matchedBlast[b] = blastType;
			matchedFromSwap[b] = isMatch;
		}
	}

	/// <summary>
	/// Clears everything queued by addToMatchedBlock: the tiles lose a layer, then each candy is
	/// destroyed (power pieces set off their blasts). The per-blast guards are reset at the end.
	/// </summary>
	public IEnumerator UpdateMatchBlocks(int specialCase, bool fromFunction)
	{
		if (matchedBlock.Count == 0)
			yield break;
		List<BlockManager> blocks = new List<BlockManager>(matchedBlock);
		matchedBlock.Clear();
		haveMatch = true;
		StartCoroutine(PlayClip(MatchClip, 0f));
		foreach (BlockManager b in blocks) {
			int blast = matchedBlast.ContainsKey(b) ? matchedBlast[b] : 2;
			bool fromSwap = matchedFromSwap.ContainsKey(b) && matchedFromSwap[b];
			if (blast != 0)
				DowngradeBlockEnergy(b, blast == (int)AdjacentBlast.ADD, fromSwap);
		}
		matchedBlast.Clear();
		matchedFromSwap.Clear();
		foreach (BlockManager b in blocks) {
			yield return StartCoroutine(DestroyThisCandy(b, specialCase, fromFunction));
		}
		destroyedObject.Clear();
		downgradedBlocks.Clear();
		downgradedSticks.Clear();
		RefreshObjectives();
		// Gifts whose counter ran out open into their power; locks whose keys have all come
		// blast, and their cells refill with the rest.
		if (generateSurprisePower.Count > 0)
			yield return StartCoroutine(OpenReadyGifts());
		if (locksReadyToBlast.Count > 0)
			yield return StartCoroutine(BlastReadyLocks());
	}

	/// <summary>
	/// A gift hit MultiMatch times opens where it stands into a power picked by the level's
	/// SurprisePowerList / SurprisePowerProb odds.
	/// </summary>
	IEnumerator OpenReadyGifts()
	{
		foreach (GameObject gift in new List<GameObject>(generateSurprisePower)) {
			generateSurprisePower.Remove(gift);
			BlockManager b = GetBlockFromCandy(gift);
			if (b == null || gift.tag != "12")
				continue;
			surprisePowerCandyContainer.Remove(gift);
			gift.tag = "0";
			surprisePowerCandyCounter++;
			openedGift();
			Transform blast = ParticleSpawner.ParticlePool.Spawn("gift" + gift.name.Substring(6, 1));
			blast.position = new Vector3(gift.transform.position.x, gift.transform.position.y, gift.transform.position.z - 1f);
			yield return StartCoroutine(AddPowerEffectToCandy(b, PickPower(surprisePowersList, surprisePowersProb), false, -1, true, false, 0));
		}
	}

	/// <summary>
	/// A power from a level's list by its odds (percent, cumulative); with no odds a random one of
	/// the list, with no list a random power 1 to 4.
	/// </summary>
	int PickPower(List<int> powers, List<float> odds)
	{
		float roll = UnityEngine.Random.Range(0, 100);
		float sum = 0f;
		for (int k = 0; k < odds.Count && k < powers.Count; k++) {
			sum += odds[k];
			if (roll < sum)
				return powers[k];
		}
		return powers.Count > 0 ? powers[UnityEngine.Random.Range(0, powers.Count)] : UnityEngine.Random.Range(1, 5);
	}

	/// <summary>
	/// Locks whose LockCounter keys have all arrived (their "main" is gone) blast once the last
	/// key has landed: each counts for the lock objective and is cleared from its cell.
	/// </summary>
	IEnumerator BlastReadyLocks()
	{
		yield return new WaitForSeconds(0.5f);
		List<BlockManager> cells = new List<BlockManager>();
		foreach (GameObject l in new List<GameObject>(locksReadyToBlast)) {
			locksReadyToBlast.Remove(l);
			LockContainer.Remove(l);
			BlockManager b = GetBlockFromCandy(l);
			if (b == null || l.tag != "15")
				continue;
			lockCounter++;
			l.tag = "0";
			StartCoroutine(PlayClip(KeyHitLock, 0f));
			cells.Add(b);
		}
		if (cells.Count == 0)
			yield break;
		addToMatchedBlock(cells, false, 2);
		yield return StartCoroutine(UpdateMatchBlocks(0, false));
	}

	/// <summary>
	/// The power pieces (or plain candies) of the given cells go off as a power's blast: used by
	/// tile taps and the hammer.
	/// </summary>
	public IEnumerator BlastBlocks(List<BlockManager> blocks)
	{
		matchStage = true;
		addToMatchedBlock(blocks, false, 2);
		yield return StartCoroutine(UpdateMatchBlocks(0, false));
		// A tapped cell whose candy was only hit (a counter went down) still counts as changed.
		foreach (BlockManager b in blocks)
			if (!affectedColumns.Contains(b._ColumnID))
				affectedColumns.Add(b._ColumnID);
	}

	/// <summary>
	/// Clears what the last refill lined up: every cell that received a candy (affectedBlock) or
	/// changed its tile (affectedBlockTemp) is checked, and each new group is cleared, making the
	/// same powers a swap would (four in a line a stripe along the line, L or T a wrapper, five a
	/// colour bomb). Then the columns refill again. When nothing lines up and finishMove is set,
	/// the move ends.
	/// </summary>
	IEnumerator CheckMatchingAutoUpdatedBlocks(bool finishMove, bool fromTapTeddy)
	{
		List<BlockManager> toCheck = new List<BlockManager>(affectedBlock);
		foreach (BlockManager b in affectedBlockTemp)
			if (!toCheck.Contains(b))
				toCheck.Add(b);
		affectedBlock.Clear();
		affectedBlockTemp.Clear();
		if (toCheck.Count > 0)
			yield return new WaitForSeconds(BlockMoveTime / 3f);

		matchStage = false;
		bool found = CollectIngredients();
		List<BlockManager> handled = new List<BlockManager>();
		foreach (BlockManager blockItem in toCheck) {
			if (handled.Contains(blockItem) || blockItem._Candy == null || blockItem._Candy.tag == "13")
				continue;
			List<List<BlockManager>> MatchBlockList = GetAllMatchedAdjacentCandys(blockItem);
			if (MatchBlockList.Count == 0)
				continue;
			bool alreadyCleared = false;
			foreach (List<BlockManager> list in MatchBlockList)
				foreach (BlockManager b in list)
					if (handled.Contains(b))
						alreadyCleared = true;
			if (alreadyCleared)
				continue;
			found = true;
			handled.Add(blockItem);
			foreach (List<BlockManager> list in MatchBlockList)
				handled.AddRange(list);
			if (MatchBlockList.Count == 2) {
				int power = (MatchBlockList[0].Count < 4 && MatchBlockList[1].Count < 4) ? (int)CandyType.NORMAL_WRAPPER : (int)CandyType.NORMAL_NEW;
				yield return StartCoroutine(AddPowerEffectToProperCandy(blockItem, power, true, MatchBlockList, (int)AdjacentBlast.ADD));
			} else if (MatchBlockList[0].Count == 3) {
				// A falling line has no swipe: a row gives the stripe a swipe along a row gives.
				int direction = MatchBlockList[0][0]._RowID == blockItem._RowID ? 2 : 1;
				yield return StartCoroutine(AddPowerEffectToProperCandy(blockItem, direction, true, MatchBlockList, (int)AdjacentBlast.ADD));
			} else if (MatchBlockList[0].Count == 4) {
				yield return StartCoroutine(AddPowerEffectToProperCandy(blockItem, (int)CandyType.NORMAL_NEW, true, MatchBlockList, (int)AdjacentBlast.ADD));
			} else {
				AddScore(60, blockItem._Block.position, blockItem._Candy.name.Substring(6, 1));
				MatchBlockList[0].Add(blockItem);
			}
			foreach (List<BlockManager> list in MatchBlockList)
				addToMatchedBlock(list, false, (int)AdjacentBlast.ADD);
		}

		if (found) {
			yield return StartCoroutine(UpdateMatchBlocks(0, false));
			yield return StartCoroutine(CheckAllAffectedColumns(finishMove, fromTapTeddy));
			yield break;
		}
		// A column still waiting for candies (a blast left it, or a side fill marked every column)
		// is refilled before the move ends; the board is still once no column has anything to move.
		bool pending = false;
		foreach (int column in affectedColumns)
			if (ColumnHaveUpdate(column))
				pending = true;
		if (pending && refillPasses < 5) {
			refillPasses++;
			yield return StartCoroutine(CheckAllAffectedColumns(finishMove, fromTapTeddy));
			yield break;
		}
		affectedColumns.Clear();
		if (finishMove)
			yield return StartCoroutine(afterMove(true, true));
	}

	#endregion

	#region Moves and end of move

	/// <summary>A move was made: one move fewer (in moves mode), shown on the move label.</summary>
	public void updateMovesCountText(bool moveDone)
	{
		if (!moveDone)
			return;
		moveCounted = true;
		moveTimeCounter++;
		QueueFromTop();
		if (mode.Equals("Moves")) {
			GamePlayUI.instance.moveCount = Mathf.Max(0, GamePlayUI.instance.moveCount - 1);
			updateMovesCountText(GamePlayUI.instance.moveCount);
		}
	}

	/// <summary>Shows count (moves or seconds left) on the move label; animate punches it.</summary>
	public void updateMovesCountText(int count, bool animate = false)
	{
		Transform label = gameProcess != null ? gameProcess.moveortimeCounter : null;
		if (label == null && GamePlayUI.instance.MovePanel != null)
			label = GamePlayUI.instance.MovePanel.transform.Find("txt_moves");
		if (label == null)
			return;
		label.GetComponent<Text>().text = count.ToString();
		if (animate)
			iTween.PunchScale(label.gameObject, iTween.Hash("x", 0.3f, "y", 0.3f, "time", 0.5f));
	}

	/// <summary>
	/// Time mode: one second off the clock per second while the level runs.
	/// </summary>
	public void startTimer()
	{
		StopCoroutine("TimerTick");
		if (!mode.Equals("Moves"))
			StartCoroutine("TimerTick");
	}

	IEnumerator TimerTick()
	{
		while (timeCounter > 0 && !gameOver && !gameComplete) {
			yield return new WaitForSeconds(1f);
			if (GamePlayUI.instance.isGamePaused || GamePlayUI.instance.isHelpOnScreen)
				continue;
			timeCounter--;
			updateMovesCountText(timeCounter);
		}
		// The clock has run out: the result waits for the board to be still.
		while (!canBeSwiped && !gameOver && !gameComplete)
			yield return new WaitForSeconds(0.2f);
		CheckLevelResult();
	}

	/// <summary>
	/// Ends a move or a power's effect. moveEffects lets the board react to a counted move
	/// (chocolate spreads unless some was cleared, bombs tick); checkResult decides the level
	/// (won, lost) or hands the board back to the player.
	/// </summary>
	IEnumerator afterMove(bool moveEffects, bool checkResult)
	{
		// A second call for a move already handed back (a combo's own refill ended it) is dropped.
		if (!moveEffects && canBeSwiped)
			yield break;
		if (moveEffects && moveCounted) {
			if (infect && InfectedBlocks.Count > 0)
				InfectBlocks();
			BombsTick();
		}
		moveCounted = false;
		refillPasses = 0;
		infect = true;
		destroyedObject.Clear();
		downgradedBlocks.Clear();
		downgradedSticks.Clear();
		DoneTeleportForThisCol.Clear();
		doneFromTopForMove.Clear();
		affectedEggInThisMove.Clear();
		cloudLayerDowngraded.Clear();
		fishCollectCombo = 1;
		spiderKilledInSingleMove = 0;
		webBlastLowDone = webBlastHighDone = false;
		wallnutBreakFullDone = wallnutBreakHalfDone = false;
		matchStage = false;
		haveMatch = false;
		RefreshObjectives();
		yield return new WaitForSeconds(0.1f);

		if (!checkResult)
			yield break;
		if (CheckLevelResult())
			yield break;
		if (FindPossibleMove() == null)
			yield return StartCoroutine(ShuffleBoard());
		canBeSwiped = true;
		gameProcess.StartHint();
	}

	/// <summary>
	/// Timed bombs (tag 5) count one move down; a bomb at zero ends the level.
	/// </summary>
	void BombsTick()
	{
		foreach (GameObject counter in new List<GameObject>(allBombCounter)) {
			if (counter == null)
				continue;
			TextMesh text = counter.GetComponent<TextMesh>();
			int left = int.Parse(text.text) - 1;
			text.text = Mathf.Max(0, left).ToString();
			if (left <= 0)
				bombExploded = true;
		}
	}

	bool bombExploded;

	/// <summary>
	/// Mixes the candies of the movable cells until the board has a move and no line of three.
	/// </summary>
	IEnumerator ShuffleBoard()
	{
		shuffling = true;
		List<BlockManager> cells = new List<BlockManager>();
		foreach (List<BlockManager> rows in _BlockList)
			foreach (BlockManager b in rows)
				if (IsSwappable(b) && b._Candy.tag == "0")
					cells.Add(b);
		List<GameObject> candies = new List<GameObject>();
		foreach (BlockManager b in cells)
			candies.Add(b._Candy);
		for (int attempt = 0; attempt < 50; attempt++) {
			ShuffleGenericList(candies);
			for (int i = 0; i < cells.Count; i++)
				cells[i]._Candy = candies[i];
			bool line = false;
			foreach (BlockManager b in cells)
				if (GetAllMatchedAdjacentCandys(b).Count > 0)
					line = true;
			if (!line && FindPossibleMove() != null)
				break;
		}
		StartCoroutine(PlayClip(ShuffleClip, 0f));
		foreach (BlockManager b in cells)
			MoveObjectToBlock(b._Candy, b, BlockMoveTime);
		yield return new WaitForSeconds(BlockMoveTime);
		shuffling = false;
	}

	#endregion
}
