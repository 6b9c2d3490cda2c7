using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using LannoLin.Controllers;

/// <summary>
/// Objective counting and the level's end: the collected candies and pieces counted against the
/// level's orders, the objective slots kept up to date, the stars, and the decision that the
/// level is won (objectives met) or lost (out of moves or time, or a bomb gone off).
/// </summary>
public partial class GamePlay : MonoBehaviour
{
	/// <summary>Candies already counted for their colour (a candy is counted once until recycled).</summary>
	HashSet<GameObject> countedCandies = new HashSet<GameObject>();
	HashSet<GameObject> countedNewCandies = new HashSet<GameObject>();

	/// <summary>
	/// Called by GameProcess once the board is built: the objective slots and stars start from the
	/// level's values.
	/// </summary>
	public void OnBoardReady()
	{
		ObjectiveRootContainer = GamePlayUI.instance.ObjectiveContainer;
		RefreshObjectives();
		starBarFill();
	}

	#region Counters

	/// <summary>
	/// Counts a cleared candy for its colour's order (colour N is order N-1). showCollect is false
	/// for power pieces counted as they go off.
	/// </summary>
	void UpdateCandyCounter(BlockManager b, bool showCollect = true)
	{
		if (b == null || b._Candy == null || countedCandies.Contains(b._Candy))
			return;
		int colour;
		if (b._Candy.name.Length < 7 || !int.TryParse(b._Candy.name.Substring(6, 1), out colour))
			return;
		countedCandies.Add(b._Candy);
		switch (colour) {
		case 1: candy1Counter++; break;
		case 2: candy2Counter++; break;
		case 3: candy3Counter++; break;
		case 4: candy4Counter++; break;
		case 5: candy5Counter++; break;
		case 6: candy6Counter++; break;
		case 7: candy7Counter++; break;
		}
	}

	/// <summary>Counts a power piece (stripe, wrapper, colour bomb, special) that went off.</summary>
	void UpdateNewCandyCounter(BlockManager b, bool showCollect = true)
	{
		if (b == null || b._Candy == null || countedNewCandies.Contains(b._Candy))
			return;
		countedNewCandies.Add(b._Candy);
		newCandyCounter++;
	}

	/// <summary>
	/// How much of an order has been collected: 0 to 6 the candy colours, 7 to 16 the power combos,
	/// 17 to 36 the pieces, as setOrderSprite shows them.
	/// </summary>
	int OrderCollected(int orderId)
	{
		int[] counts = {
			candy1Counter, candy2Counter, candy3Counter, candy4Counter, candy5Counter, candy6Counter, candy7Counter,
			stripeStripe, stripeWrap, stripeChoc, stripeSpec, wrapWrap, wrapChoc, wrapSpec, chocChoc, chocSpec, specSpec,
			stripeCounter, wrapCounter, chocolateCounter, surprisePowerCandyCounter, ObjectBreakCounter, colorBlastCounter,
			keyCounter, lockCounter, specialCounter, bugPosCounter, bugNegCounter, eggPosCounter, eggNegCounter,
			objBCounter, objACounter, sixLayerCounter, ringggCounter, parachuteCounter, candyBagCounter, bubbleFishCounter
		};
		return orderId >= 0 && orderId < counts.Length ? counts[orderId] : 0;
	}

	/// <summary>
	/// Writes what is left of each objective into its slot ("txt-Count"); a finished one shows its
	/// tick ("img-status").
	/// </summary>
	void RefreshObjectives()
	{
		if (GamePlayUI.instance == null || GamePlayUI.instance.ObjectiveContainer == null)
			return;
		foreach (Transform slot in GamePlayUI.instance.ObjectiveContainer) {
			if (!slot.gameObject.activeSelf)
				continue;
			int left = -1;
			// -1 marks a slot that is not an objective of this level.
			if (slot.name == "ObjJelly")
				left = Mathf.Max(0, jellyCounter);
			else if (slot.name == "ObjStone")
				left = Mathf.Max(0, stoneCounter);
			else if (slot.name == "ObjPrincess")
				left = Mathf.Max(0, princessCounter);
			else if (slot.name == "ObjIng")
				left = Mathf.Max(0, ingCounter);
			else if (slot.name.StartsWith("img-gameobjective-")) {
				int id;
				if (int.TryParse(slot.name.Substring("img-gameobjective-".Length), out id) && orderNo.Contains(id))
					left = Mathf.Max(0, orderCounts[orderNo.IndexOf(id)] - OrderCollected(id));
			}
			if (left == -1)
				continue;
			left = Mathf.Max(0, left);
			Transform count = slot.Find("txt-Count");
			if (count != null)
				count.GetComponent<Text>().text = left.ToString();
			Transform status = slot.Find("img-status");
			if (status != null)
				status.gameObject.SetActive(left == 0);
		}
	}

	void updateJellyTxt()
	{
		RefreshObjectives();
	}

	void updateStoneTxt()
	{
		RefreshObjectives();
	}

	/// <summary>The walnut crack sound, once per move.</summary>
	void stoneBroked()
	{
		if (!wallnutBreakHalfDone) {
			wallnutBreakHalfDone = true;
			StartCoroutine(PlayClip(wallnutBreakHalf, 0f));
		}
	}

	/// <summary>
	/// A walnut (stone) layer breaks; full is the last layer, which frees the cell's candy.
	/// </summary>
	IEnumerator WallNutDestroyCall(BlockManager b, bool full)
	{
		if (full && !wallnutBreakFullDone) {
			wallnutBreakFullDone = true;
			StartCoroutine(PlayClip(wallnutBreakFull, 0f));
		}
		Transform particle = ParticleSpawner.ParticlePool.Spawn("glass break");
		particle.position = new Vector3(b._Block.position.x, b._Block.position.y, b._Block.position.z - 1f);
		yield return null;
	}

	/// <summary>
	/// A spider web laid over a jelly cell tears with the jelly layer under it.
	/// </summary>
	void SpiderWebDestroy(BlockManager b, int layers)
	{
		Transform web = b._Block.Find("spiderWeb");
		if (web == null)
			return;
		Transform particle = ParticleSpawner.ParticlePool.Spawn("spider_web_break");
		particle.position = new Vector3(b._Block.position.x, b._Block.position.y, b._Block.position.z - 1f);
		StartCoroutine(PlayClip(layers > 1 ? webBlastHigh : webBlastLow, 0f));
		Destroy(web.gameObject);
	}

	/// <summary>A six-layer piece takes its hitCount-th hit; at six it is gone.</summary>
	void sixLayerHitAnim(BlockManager b, int hitCount)
	{
		AudioClip[] clips = { slLayer1, slLayer2, slLayer3, slLayer4, slLayer5, slLayer6 };
		StartCoroutine(PlayClip(clips[Mathf.Clamp(hitCount, 1, 6) - 1], 0f));
		Transform layer = b._BlockOuterSprite.transform.Find("sixLayerObj");
		if (layer == null)
			return;
		if (hitCount >= 6)
			Destroy(layer.gameObject);
		else
			iTween.PunchScale(layer.gameObject, iTween.Hash("x", 0.2f, "y", 0.2f, "time", 0.3f));
	}

	void openedGift()
	{
		StartCoroutine(PlayClip(surprisePowerBoxBreak, 0f));
		RefreshObjectives();
	}

	void rainbowUsedWithoutTap()
	{
		rainbowUsedWithoutTapInLevel = true;
	}

	/// <summary>A cloud's parachute, freed by its last layer, is collected.</summary>
	IEnumerator CollectParachute(BlockManager b)
	{
		StartCoroutine(PlayClip(XmasBallGoing, 0f));
		yield return new WaitForSeconds(0.5f);
		cloudLayerDowngraded.Remove(b);
		RefreshObjectives();
	}

	/// <summary>A burst candy bag goes to its portal; its shock effect is removed afterwards.</summary>
	IEnumerator CollectCandyBag(BlockManager b, GameObject shock)
	{
		StartCoroutine(PlayClip(CandyBagGoingToPortal, 0f));
		yield return new WaitForSeconds(1f);
		if (shock != null)
			Destroy(shock);
		RefreshObjectives();
	}

	/// <summary>
	/// Ingredients (fish) that have reached an exit cell are collected: queued to be cleared, one
	/// fewer left to bring down. True when some were.
	/// </summary>
	bool CollectIngredients()
	{
		List<BlockManager> arrived = new List<BlockManager>();
		foreach (BlockManager b in ingExit) {
			if (b._Candy != null && b._Candy.tag == "16") {
				ingList.Remove(b._Candy);
				ingCounter--;
				arrived.Add(b);
			}
		}
		if (arrived.Count == 0)
			return false;
		StartCoroutine(PlayClip(IngCollectSound, 0f));
		addToMatchedBlock(arrived, false, 0);
		return true;
	}

	/// <summary>
	/// A new candy dropping into an entry column becomes the next ingredient while the level still
	/// has ingredients to bring down and none is on the board.
	/// </summary>
	bool ShouldDropIngredient(int column)
	{
		return objectives.Length > 5 && objectives[5] && ingList.Count == 0 && ingDropped < totalIng && ingEntryColumns.Contains(column);
	}

	int ingDropped;

	/// <summary>The dragon (on-fire) bar fill as a whole percentage.</summary>
	int getPercentOfVal(float val)
	{
		return Mathf.Clamp(Mathf.RoundToInt(val * 100f), 0, 100);
	}

	/// <summary>
	/// Stars earned so far: one for each of the level's Star scores reached; the score bar follows.
	/// </summary>
	void starBarFill()
	{
		int stars = 0;
		for (int i = 0; i < starTarget.Length; i++)
			if (starTarget[i] > 0 && levelScore >= starTarget[i])
				stars++;
		if (stars > starsInLevel) {
			starsInLevel = stars;
			StartCoroutine(PlayClip(starApear, 0f));
		}
		if (scoreProgress == null)
			scoreProgress = GamePlayUI.instance.TopPanel.transform.Find("Score-Bar/fill");
		if (scoreProgress != null && starTarget.Length > 2 && starTarget[2] > 0)
			scoreProgress.localScale = new Vector3(Mathf.Clamp01(levelScore / (float)starTarget[2]), 1f, 1f);
	}

	/// <summary>The on-fire power: every score counts five times for onFireTime seconds.</summary>
	public IEnumerator onFireRun()
	{
		onFireOn = true;
		onFireBarFull = false;
		onFireCounter = 0;
		yield return new WaitForSeconds(onFireTime);
		onFireOn = false;
	}

	/// <summary>
	/// A match the player made fills the on-fire bar: any match, or with onfireCondition 1 only a
	/// match of the level's on-fire colour. totalMatchForOnFire matches fill it.
	/// </summary>
	void FillOnFireBar(List<BlockManager> group)
	{
		if (onFireCondition == 0 || onFireOn || onFireBarFull || group.Count < 3)
			return;
		BlockManager first = group.Find(x => x != null && x._Candy != null);
		if (first == null)
			return;
		if (onFireCondition == 1 && first._Candy.name.Substring(0, 7) != "Candy_" + randomColorForOnFire)
			return;
		onFireCounter++;
		if (onFireCounter >= totalMatchForOnFire)
			onFireBarFull = true;
	}

	#endregion

	#region Level result

	/// <summary>
	/// True when every objective the level sets is met: the target score, all jelly, the orders,
	/// all stone, the birds (princess) and the ingredients.
	/// </summary>
	bool ObjectivesMet()
	{
		bool any = false;
		bool met = true;
		if (objectives.Length > 0 && objectives[0]) {
			any = true;
			met &= levelScore >= targetScore;
		}
		if (objectives.Length > 1 && objectives[1]) {
			any = true;
			met &= jellyCounter <= 0;
		}
		if (objectives.Length > 2 && objectives[2]) {
			any = true;
			for (int i = 0; i < orderNo.Count; i++)
				met &= OrderCollected(orderNo[i]) >= orderCounts[i];
		}
		if (objectives.Length > 3 && objectives[3]) {
			any = true;
			met &= stoneCounter <= 0;
		}
		if (objectives.Length > 4 && objectives[4]) {
			any = true;
			met &= princessCounter <= 0;
		}
		if (objectives.Length > 5 && objectives[5]) {
			any = true;
			met &= ingCounter <= 0;
		}
		// A level with no objective is won on its first star score.
		if (!any)
			return false;
		return met;
	}

	/// <summary>
	/// Decides the level at the end of a move: won when the objectives are met, lost when the moves
	/// (or the time) are used up first or a bomb went off. Returns true when the level has ended.
	/// </summary>
	public bool CheckLevelResult()
	{
		if (gameOver || gameComplete || (gameProcess != null && gameProcess.levelResultCalled))
			return true;
		bool outOfMoves = mode.Equals("Moves") ? GamePlayUI.instance.moveCount <= 0 : timeCounter <= 0;
		bool noObjective = true;
		foreach (bool o in objectives)
			if (o)
				noObjective = false;
		if (ObjectivesMet() || (noObjective && outOfMoves && levelScore >= starTarget[0])) {
			StartCoroutine(LevelWon());
			return true;
		}
		if (outOfMoves || bombExploded) {
			StartCoroutine(LevelLost());
			return true;
		}
		return false;
	}

	/// <summary>
	/// The level is won: the score and stars are saved for the level (best of all plays) and the
	/// LevelComplete screen shows this play's score and stars.
	/// </summary>
	IEnumerator LevelWon()
	{
		gameComplete = true;
		canBeSwiped = false;
		gameProcess.levelResultCalled = true;
		gameProcess.StopHint();
		StopCoroutine("TimerTick");
		StartCoroutine(PlayClip(merryChristmas, 0f));
		int movesLeft = mode.Equals("Moves") ? GamePlayUI.instance.moveCount : timeCounter;
		yield return StartCoroutine(SugarCrush());
		sugerCrushComplete = true;
		starsInLevel = Mathf.Max(1, starsInLevel);

		string theme = UserProfile.instance.GetCurrentRunningSpecialTheme();
		LevelData saved = UserProfile.instance.GetLevelData(UserProfile.CurrentLevel, theme);
		if (saved == null) {
			UserProfile.instance.CreatenodeWithDefaultValue(UserProfile.CurrentLevel, theme);
			saved = UserProfile.instance.GetLevelData(UserProfile.CurrentLevel, theme);
		}
		LevelData played = new LevelData();
		played.LevelNo = UserProfile.CurrentLevel;
		played.LevelScore = levelScore;
		played.LevelStar = starsInLevel;
		played.RemainingMoves = movesLeft;
		played.CompTime = DateTime.UtcNow.ToString("yyyy-MM-dd HH':'mm':'ss");
		if (saved != null) {
			saved.LevelScore = Mathf.Max(saved.LevelScore, levelScore);
			saved.LevelStar = Mathf.Max(saved.LevelStar, starsInLevel);
			saved.RemainingMoves = played.RemainingMoves;
			saved.CompTime = played.CompTime;
			saved.LevelType = GamePlayUI.instance.levelType;
			UserProfile.instance.UpdateLevelData(saved, true, theme);
			if (Constants.AWSSync && UserProfile.instance.isInternetAvailable()) {
				Singleton<DataBaseManager>.Instance.UpdateUserLevelData(saved);
				Singleton<DataBaseManager>.Instance.UpdateUserProfileData();
			}
			played.Unique_Id = saved.Unique_Id;
			played.EpisodeNumber = saved.EpisodeNumber;
			played.StartTime = saved.StartTime;
		}

		yield return new WaitForSeconds(1f);
		GamePlayUI.instance.isLevelComplete = true;
		GamePlayUI.instance.OnLevelComplete(played);
	}

	/// <summary>
	/// The level is lost: the board stops and the rescue screen offers more moves; declining it
	/// leads to LevelFail.
	/// </summary>
	IEnumerator LevelLost()
	{
		gameOver = true;
		askedOnce = true;
		canBeSwiped = false;
		gameProcess.levelResultCalled = true;
		gameProcess.StopHint();
		// A bomb that went off is spent: after a rescue it does not end the level again.
		if (bombExploded)
			SpendGoneOffBombs();
		yield return new WaitForSeconds(0.5f);
		GamePlayUI.instance.OpenRescueScreen();
	}

	/// <summary>
	/// The bombs whose counter reached zero lose their counter and become plain candies.
	/// </summary>
	void SpendGoneOffBombs()
	{
		foreach (GameObject counter in new List<GameObject>(allBombCounter)) {
			if (counter == null || int.Parse(counter.GetComponent<TextMesh>().text) > 0)
				continue;
			allBombCounter.Remove(counter);
			GameObject bomb = counter.transform.parent.gameObject;
			Destroy(counter);
			bomb.tag = "0";
			tk2dSprite sprite = bomb.GetComponent<tk2dSprite>();
			if (sprite != null)
				sprite.spriteId = sprite.GetSpriteIdByName(bomb.name.Substring(0, 7));
		}
		bombExploded = false;
	}

	/// <summary>
	/// Sugar crush: when the level is won with moves left, each move left turns a random plain
	/// candy into a striped one, and then every power piece on the board goes off, for bonus
	/// points. A HelpSugerCrush on the board explains it first.
	/// </summary>
	IEnumerator SugarCrush()
	{
		if (!mode.Equals("Moves") || GamePlayUI.instance.moveCount <= 0)
			yield break;
		while (GetComponent<HelpSugerCrush>() != null)
			yield return null;
		yield return new WaitForSeconds(0.5f);
		while (GamePlayUI.instance.moveCount > 0) {
			List<BlockManager> plain = new List<BlockManager>();
			foreach (List<BlockManager> rows in _BlockList)
				foreach (BlockManager b in rows)
					if (IsSwappable(b) && b._Candy.tag == "0")
						plain.Add(b);
			if (plain.Count == 0)
				break;
			GamePlayUI.instance.moveCount--;
			updateMovesCountText(GamePlayUI.instance.moveCount);
			yield return StartCoroutine(AddPowerEffectToCandy(plain[UnityEngine.Random.Range(0, plain.Count)], UnityEngine.Random.Range(1, 3), false, -1, true, false, 0));
		}
		// Each pass sets off the power pieces on the board (a blast can make new ones fall in).
		for (int pass = 0; pass < 10; pass++) {
			List<BlockManager> powers = new List<BlockManager>();
			foreach (List<BlockManager> rows in _BlockList)
				foreach (BlockManager b in rows)
					if (IsTriggerable(b))
						powers.Add(b);
			if (powers.Count == 0)
				break;
			yield return StartCoroutine(BlastBlocks(powers));
			yield return StartCoroutine(CheckAllAffectedColumns(false, false));
		}
	}

	#endregion
}
