using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The board's geometry and its candy pool: the areas a power blast covers, the cells of a colour,
/// new candies dropped into emptied columns and cleared candies returned to the pool.
/// </summary>
public partial class GamePlay : MonoBehaviour
{
	#region Blast areas

	/// <summary>
	/// The cells a line blast from b covers: 1 its row, 2 its column, 3 both, 4 the three rows
	/// around it, 5 the three columns around it, 6 the 3x3 square around it. b's own piece turns
	/// plain so it is cleared as part of its blast; the tiles of the cells lose a layer.
	/// </summary>
	List<BlockManager> GetEntireLineByBlock(BlockManager b, int mode)
	{
		List<BlockManager> result = new List<BlockManager>();
		if (mode == 6)
			return GetSquareMatrix(b, 3);
		int rowSpan = (mode == 4) ? 1 : 0;
		int colSpan = (mode == 5) ? 1 : 0;
		for (int r = 0; r < TotalRowCount; r++) {
			for (int c = 0; c < TotalColumnCount; c++) {
				bool inRow = Mathf.Abs(r - b._RowID) <= rowSpan && (mode == 1 || mode == 3 || mode == 4);
				bool inColumn = Mathf.Abs(c - b._ColumnID) <= colSpan && (mode == 2 || mode == 3 || mode == 5);
				if (inRow || inColumn)
					result.Add(_BlockList[r][c]);
			}
		}
		MakeCentrePlain(b);
		HitTiles(result);
		return result;
	}

	/// <summary>
	/// The size x size square centred on b (5 for a wrapper, 3 for its small blast). With
	/// includeCentre b's own piece turns plain and is cleared with the square; with hitTiles the
	/// tiles of the square lose a layer.
	/// </summary>
	List<BlockManager> GetSquareMatrix(BlockManager b, int size, bool includeCentre = true, bool hitTiles = true)
	{
		List<BlockManager> result = new List<BlockManager>();
		int half = size / 2;
		for (int r = b._RowID - half; r <= b._RowID + half; r++) {
			for (int c = b._ColumnID - half; c <= b._ColumnID + half; c++) {
				if (r < 0 || c < 0 || r >= TotalRowCount || c >= TotalColumnCount)
					continue;
				if (!includeCentre && r == b._RowID && c == b._ColumnID)
					continue;
				result.Add(_BlockList[r][c]);
			}
		}
		if (includeCentre)
			MakeCentrePlain(b);
		if (hitTiles)
			HitTiles(result);
		return result;
	}

	/// <summary>
	/// The colour bomb's own colour: every cell holding a candy of b's colour, b included (its
	/// piece turns plain so it goes with them).
	/// </summary>
	List<BlockManager> GetAllSameTypedObject(BlockManager b)
	{
		if (b == null || b._Candy == null)
			return new List<BlockManager>();
		MakeCentrePlain(b);
		return GetAllSameTypedObject(b._Candy.name.Substring(0, 7));
	}

	/// <summary>
	/// Every cell whose candy is named candyName ("Candy_N": the plain, striped and wrapped candies
	/// of colour N). Their tiles lose a layer.
	/// </summary>
	List<BlockManager> GetAllSameTypedObject(string candyName)
	{
		List<BlockManager> result = new List<BlockManager>();
		foreach (List<BlockManager> rows in _BlockList)
			foreach (BlockManager x in rows)
				if (x._Candy != null && x._BlockType > 38 && x._BlockType < 48 && x._Candy.name.Equals(candyName))
					result.Add(x);
		HitTiles(result);
		return result;
	}

	/// <summary>A power piece whose blast is starting becomes a plain candy of its colour.</summary>
	void MakeCentrePlain(BlockManager b)
	{
		if (b != null && b._Candy != null) {
			b._Candy.tag = "0";
			int comma = b._Candy.name.IndexOf(',');
			if (comma >= 0)
				b._Candy.name = b._Candy.name.Remove(comma);
		}
	}

	void HitTiles(List<BlockManager> blocks)
	{
		foreach (BlockManager x in blocks)
			DowngradeBlockEnergy(x, false, false);
	}

	BlockManager GetBlockFromCandy(GameObject candy)
	{
		foreach (List<BlockManager> rows in _BlockList)
			foreach (BlockManager x in rows)
				if (x._Candy == candy)
					return x;
		return null;
	}

	/// <summary>
	/// True when a stick stops a candy sliding diagonally between two cells: both two-step paths
	/// around the corner are crossed by a stick.
	/// </summary>
	bool checkForStickBlock(BlockManager a, BlockManager b)
	{
		if (a == null || b == null)
			return false;
		if (StickInbetween(a, b))
			return true;
		BlockManager viaRow = _BlockList[a._RowID][b._ColumnID];
		BlockManager viaColumn = _BlockList[b._RowID][a._ColumnID];
		bool rowBlocked = StickInbetween(a, viaRow) || StickInbetween(viaRow, b);
		bool columnBlocked = StickInbetween(a, viaColumn) || StickInbetween(viaColumn, b);
		return rowBlocked && columnBlocked;
	}

	public bool checkForGiftOnBoard()
	{
		foreach (List<BlockManager> rows in _BlockList)
			foreach (BlockManager x in rows)
				if (x._Candy != null && x._Candy.tag == "12")
					return true;
		return false;
	}

	#endregion

	#region Candy pool

	/// <summary>
	/// A candy for an emptied cell: the level's fixed drop order (sCandy) first, then a random one
	/// from the pool, whose make-up follows the level's colour odds.
	/// </summary>
	GameObject TakeCandyFromPool()
	{
		GameObject candy = null;
		if (_StaticList.Count > 0) {
			candy = _StaticList[0];
			_StaticList.RemoveAt(0);
		} else if (_GarbageList.Count > 0) {
			int i = Random.Range(0, _GarbageList.Count);
			candy = _GarbageList[i];
			_GarbageList.RemoveAt(i);
		} else {
			int colour = gameProcess.ColorComb.Count > 0 ? gameProcess.ColorComb[Random.Range(0, gameProcess.ColorComb.Count)] : Random.Range(1, 8);
			candy = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/Candy_" + colour));
			iTween.Init(candy);
			candy.name = "Candy_" + colour;
			candy.tag = "0";
		}
		candy.transform.parent = gameProcess._CandyRoot;
		candy.transform.localScale = Vector3.one;
		candy.SetActive(true);
		return candy;
	}

	/// <summary>
	/// New candies for the empty cells of a column (EmptyBlocks[0] the lowest). They drop in from
	/// just above the highest of them, in order. A teleport column (teleportIndex 0 or more) feeds
	/// them in at the top of its path, through its portals.
	/// </summary>
	void AddNewCandy(List<BlockManager> EmptyBlocks, int teleportIndex)
	{
		if (EmptyBlocks.Count == 0)
			return;
		List<BlockManager> path = teleportIndex >= 0 ? teleportColumns[teleportIndex] : null;
		BlockManager entry = path != null ? path[0] : EmptyBlocks[EmptyBlocks.Count - 1];
		for (int i = 0; i < EmptyBlocks.Count; i++) {
			BlockManager target = EmptyBlocks[i];
			GameObject candy = TakeCandyFromPool();
			if (ShouldDropIngredient(entry._ColumnID))
				GenerateIng(candy, target);
			else if (fromTopIdToFall.Count > 0)
				DropFromTop(candy);
			Vector3 top = entry._Block.localPosition;
			candy.transform.localPosition = new Vector3(top.x, top.y + ObjectBaseScale * (i + 1), 0);
			List<BlockManager> exits = new List<BlockManager>();
			if (path != null) {
				int targetIndex = path.IndexOf(target);
				for (int j = 0; j < teleportObjectsList[teleportIndex].Count; j++) {
					BlockManager exit = teleportObjectsList[teleportIndex][j];
					int at = path.IndexOf(exit);
					if (j % 2 != 0 && at > 0 && at <= targetIndex)
						exits.Add(exit);
				}
			}
			if (exits.Count > 0) {
				AddCandyToPositionThroughTeleport(candy, target, teleportIndex, exits, BlockMoveTime);
			} else {
				MoveObjectToBlock(candy, target, BlockMoveTime, 0);
				target._Candy = candy;
			}
			if (!affectedBlock.Contains(target))
				affectedBlock.Add(target);
		}
		if (playLandSound)
			StartCoroutine(PlayClip(LandClip, BlockMoveTime));
	}

	#region From top

	/// <summary>
	/// FromTop: after every Interval-th counted move, the next candy to drop in is the level's
	/// piece No, until Counts of it have dropped.
	/// </summary>
	void QueueFromTop()
	{
		for (int k = 0; k < topNo.Count && k < topCounts.Count; k++) {
			int interval;
			if (k >= topInterval.Count || !int.TryParse(topInterval[k], out interval) || interval < 1)
				interval = 1;
			if (topCounts[k] > 0 && moveTimeCounter % interval == 0 && !fromTopIdToFall.Contains(topNo[k]))
				fromTopIdToFall.Add(topNo[k]);
		}
	}

	/// <summary>A dropping candy becomes the next queued FromTop piece (one of each per move).</summary>
	void DropFromTop(GameObject candy)
	{
		int id = fromTopIdToFall[0];
		fromTopIdToFall.RemoveAt(0);
		int k = topNo.IndexOf(id);
		if (k < 0 || topCounts[k] <= 0 || doneFromTopForMove.Contains(id))
			return;
		topCounts[k]--;
		doneFromTopForMove.Add(id);
		MakeFromTopPiece(candy, id);
	}

	/// <summary>
	/// The FromTop piece ids: 4 special rock, 8 bomb, 9 time ball, 10 move fish, 12-18 colour
	/// blast and 19-25 gift of colours 1-7 (their counter from Counter, in order), 26-32 key of
	/// colours 1-7, 35 good bug, 36 bad bug, 45-51 candy bag of colours 1-7.
	/// </summary>
	void MakeFromTopPiece(GameObject candy, int id)
	{
		int counterIndex = topCounterId.IndexOf(id);
		string counter = counterIndex >= 0 && counterIndex < topCounter.Count ? topCounter[counterIndex] : null;
		if (id == 4)
			GenerateSpecialRock(candy);
		else if (id == 8)
			GenerateBomb(candy);
		else if (id == 9)
			GenerateTimeAddCandy(candy);
		else if (id == 10)
			GenerateMovesAddCandy(candy);
		else if (id >= 12 && id <= 18)
			GenerateColorBlastCandy(candy, id - 11);
		else if (id >= 19 && id <= 25)
			GenerateSurprisePowerCandy(candy, id - 18);
		else if (id >= 26 && id <= 32)
			GenerateKey(candy, id - 25);
		else if (id == 35)
			GenerateBug(candy, 1);
		else if (id == 36)
			GenerateBug(candy, 0);
		else if (id >= 45 && id <= 51)
			GenerateCandyBag(candy, id - 44);
		if (counter != null && candy.transform.Find("main") != null)
			candy.transform.Find("main").GetComponent<TextMesh>().text = counter;
	}

	#endregion

	/// <summary>One new candy for a cell a column rearrangement left empty and open to the top.</summary>
	void AddNewCandySideFill(BlockManager EmptyBlock)
	{
		if (EmptyBlock._Candy == null)
			AddNewCandy(new List<BlockManager>() { EmptyBlock }, -1);
	}

	/// <summary>
	/// Moves a board candy into the cell at (row, col), from above it when fromTop is set.
	/// </summary>
	void AddCandyToPosition(GameObject candy, int row, int col, bool fromTop, float time)
	{
		BlockManager target = _BlockList[row][col];
		if (fromTop) {
			Vector3 p = target._Block.localPosition;
			candy.transform.localPosition = new Vector3(p.x, p.y + ObjectBaseScale, 0);
		}
		MoveObjectToBlock(candy, target, time, 0);
		target._Candy = candy;
		if (!affectedBlock.Contains(target))
			affectedBlock.Add(target);
	}

	/// <summary>
	/// Returns a cleared candy to the pool once its clear animation has played: plain again (tag
	/// "0", name "Candy_N", plain sprite, no counters), hidden under the garbage root.
	/// </summary>
	IEnumerator RecycleThisCandy(GameObject candy)
	{
		yield return new WaitForSeconds(0.3f);
		if (candy == null)
			yield break;
		iTween.Stop(candy);
		foreach (Transform child in candy.transform) {
			if (addedCandyParts.Contains(child.name))
				Destroy(child.gameObject);
		}
		candy.tag = "0";
		int comma = candy.name.IndexOf(',');
		if (comma >= 0)
			candy.name = candy.name.Remove(comma);
		tk2dSprite sprite = candy.GetComponent<tk2dSprite>();
		if (sprite != null)
			sprite.spriteId = sprite.GetSpriteIdByName(candy.name.Substring(0, 7));
		if (candy.GetComponent<Renderer>() != null)
			candy.GetComponent<Renderer>().enabled = true;
		candy.transform.localScale = Vector3.one;
		candy.transform.localEulerAngles = Vector3.zero;
		candy.SetActive(false);
		candy.transform.parent = gameProcess._GarbaseRoot;
		destroyedObject.Remove(candy);
		countedCandies.Remove(candy);
		if (!_GarbageList.Contains(candy))
			_GarbageList.Add(candy);
	}

	/// <summary>Children the Generate* family adds to a candy; a recycled candy loses them.</summary>
	static readonly List<string> addedCandyParts = new List<string>() {
		"counter", "main", "hide", "health", "damage", "type", "direction", "fromGiftTear", "extraMove(Clone)",
		"Angle", "Devil", "SpiderObject", "circle", "CandyBag", "BubbleFish", "Fish_Candy"
	};

	#endregion
}
