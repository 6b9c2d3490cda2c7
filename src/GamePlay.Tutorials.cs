using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The in-level tutorials. Each Help* component teaches one move on one level: the level's board
/// starts it once the candies have landed, and the moves its hand shows finish its stages. The
/// taps on a tile GameProcess already answers (the stage checks in onTouchUpCoroutine); the swaps
/// and the remaining taps are answered here. While a tutorial shows a move, no other swap is taken.
/// </summary>
public partial class GamePlay : MonoBehaviour
{
	/// <summary>
	/// One move of a tutorial: the cells its hand shows (two for a swap, one for a tap) and what
	/// the move does to the tutorial (its stage field, then the finish method of that stage).
	/// </summary>
	class TutorialMove
	{
		public readonly int row1, col1, row2, col2;
		public readonly Action<GamePlay, Component> done;
		/// <summary>For a tap the tutorial shows without the overlay's hand: the stage it is taken at.</summary>
		public readonly Func<GamePlay, bool> when;

		public TutorialMove(int row1, int col1, int row2, int col2, Action<GamePlay, Component> done)
		{
			this.row1 = row1; this.col1 = col1; this.row2 = row2; this.col2 = col2;
			this.done = done;
		}

		/// <summary>A tap: row2/col2 are -1.</summary>
		public TutorialMove(int row, int col, Action<GamePlay, Component> done, Func<GamePlay, bool> when = null) : this(row, col, -1, -1, done)
		{
			this.when = when;
		}

		public bool IsTap { get { return row2 < 0; } }

		public bool Is(BlockManager a, BlockManager b)
		{
			if (IsTap)
				return b == null && At(a, row1, col1);
			return (At(a, row1, col1) && At(b, row2, col2)) || (At(a, row2, col2) && At(b, row1, col1));
		}

		static bool At(BlockManager b, int row, int col)
		{
			return b != null && b._RowID == row && b._ColumnID == col;
		}
	}

	/// <summary>
	/// The tutorial each level starts. Levels 1 and 2 teach the power candies a match makes (the
	/// hold-back in AddPowerEffectToProperCandy lets stripes come from level 1 on and wrappers and
	/// colour bombs from level 2 on); their tutorials go on by themselves (HelpMatch3 adds
	/// HelpMatch4, HelpMatchLT adds HelpMatch5). The boosters come from level 7, where the second
	/// tutorial start is logged (SP_Tutorial_Start_2). HelpTeddy has no level: its stages wait for
	/// taps on a teddy at [2][2] that are moves, and no piece of the board is a tapped teddy yet.
	/// </summary>
	static readonly Dictionary<int, Type> tutorialOfLevel = new Dictionary<int, Type>() {
		{ 1, typeof(HelpMatch3) },
		{ 2, typeof(HelpMatchLT) },
		{ 3, typeof(HelpMatchStripeWrap) },
		{ 4, typeof(HelpMatchMixture) },
		{ 5, typeof(HelpMatchToy) },
		{ 6, typeof(HelpObjectBreak) },
		{ 7, typeof(HelpBombPower) },
		{ 8, typeof(HelpGlassBreak) },
		{ 9, typeof(HelpHammerPower) },
		{ 10, typeof(HelpKeyLock) },
		{ 11, typeof(HelpCandyBug) },
		{ 12, typeof(HelpMatchSpider) },
		{ 13, typeof(HelpSwapPower) },
		{ 14, typeof(HelpApple) },
		{ 15, typeof(HelpBubbleFish) },
		{ 16, typeof(HelpMatchCrystalBall) },
		{ 17, typeof(HelpPositiveArea) },
		{ 19, typeof(HelpRocket) },
		{ 20, typeof(HelpTeleport) },
		{ 21, typeof(HelpBigBomb) },
		{ 22, typeof(HelpSixLayer) },
		{ 23, typeof(HelpFiveLayer) },
		{ 24, typeof(HelpFruitSlicer) },
		{ 25, typeof(HelpPowerCharger) },
		{ 26, typeof(HelpPowerBreaker) },
		{ 27, typeof(HelpSpreadObject) },
		{ 28, typeof(HelpSurpriseObject) },
	};

	/// <summary>
	/// The moves the tutorials wait for that GameProcess does not answer. A move whose stage field
	/// GameProcess reads next sets it first (stage 2 is the tap GameProcess then waits for).
	/// </summary>
	static readonly Dictionary<Type, TutorialMove[]> tutorialMoves = new Dictionary<Type, TutorialMove[]>() {
		{ typeof(HelpMatch3), new TutorialMove[] {
			new TutorialMove(1, 4, 2, 4, (g, h) => { g.helpMatch3Stage = 0; ((HelpMatch3)h).finish1Start2(); }) } },
		{ typeof(HelpMatch4), new TutorialMove[] {
			new TutorialMove(2, 4, 3, 4, (g, h) => { g.helpMatch4Stage = 2; ((HelpMatch4)h).finish1Start2(); }) } },
		{ typeof(HelpMatchLT), new TutorialMove[] {
			new TutorialMove(0, 1, 1, 1, (g, h) => { g.helpMatchLTStage = 2; ((HelpMatchLT)h).finish1Start2(); }) } },
		{ typeof(HelpMatch5), new TutorialMove[] {
			new TutorialMove(6, 3, 7, 3, (g, h) => { g.helpMatch5Stage = 2; ((HelpMatch5)h).finish1Start2(); }),
			new TutorialMove(7, 3, 7, 2, (g, h) => { g.helpMatch5Stage = 0; ((HelpMatch5)h).finish4End(); }) } },
		{ typeof(HelpMatchStripeWrap), new TutorialMove[] {
			new TutorialMove(4, 4, 4, 3, (g, h) => ((HelpMatchStripeWrap)h).finish4End()) } },
		{ typeof(HelpMatchMixture), new TutorialMove[] {
			new TutorialMove(2, 5, 3, 5, (g, h) => { g.helpMatchMixtureStage = 2; ((HelpMatchMixture)h).finish1Start2(); }),
			new TutorialMove(5, 6, 5, 7, (g, h) => { g.helpMatchMixtureStage = 0; ((HelpMatchMixture)h).finish3Start4(); }) } },
		{ typeof(HelpMatchToy), new TutorialMove[] {
			new TutorialMove(1, 4, 2, 4, (g, h) => { g.helpMatchToyStage = 2; ((HelpMatchToy)h).finish1Start2(); }),
			new TutorialMove(1, 5, 1, 6, (g, h) => { g.helpMatchToyStage = 3; ((HelpMatchToy)h).finish2Start3(); }) } },
		{ typeof(HelpMatchSpider), new TutorialMove[] {
			new TutorialMove(4, 2, 4, 3, (g, h) => { g.helpSpiderStage = 2; ((HelpMatchSpider)h).finish1Start2(); }) } },
		{ typeof(HelpMatchCrystalBall), new TutorialMove[] {
			new TutorialMove(4, 1, 4, 2, (g, h) => { g.helpCrystalBall = 2; ((HelpMatchCrystalBall)h).finish1Start2(); }),
			new TutorialMove(5, 4, 5, 5, (g, h) => { g.helpCrystalBall = 0; ((HelpMatchCrystalBall)h).finish2End(); }) } },
		{ typeof(HelpBubbleFish), new TutorialMove[] {
			new TutorialMove(2, 0, 2, 1, (g, h) => ((HelpBubbleFish)h).finish1Start2()),
			new TutorialMove(3, 0, (g, h) => ((HelpBubbleFish)h).finish2Start3()) } },
		{ typeof(HelpCandyBug), new TutorialMove[] {
			new TutorialMove(2, 2, 2, 3, (g, h) => { g.helpCandyBug = 2; ((HelpCandyBug)h).finish1Start2(); }),
			new TutorialMove(4, 3, 4, 4, (g, h) => { g.helpCandyBug = 3; ((HelpCandyBug)h).finish2Start3(); }),
			new TutorialMove(6, 3, 6, 4, (g, h) => { g.helpCandyBug = 0; ((HelpCandyBug)h).finish3End(); }) } },
		{ typeof(HelpKeyLock), new TutorialMove[] {
			new TutorialMove(1, 1, 2, 1, (g, h) => { g.helpKeyLockStage = 2; ((HelpKeyLock)h).finish1Start2(); }),
			new TutorialMove(7, 5, 8, 5, (g, h) => ((HelpKeyLock)h).finish2End()) } },
		{ typeof(HelpGlassBreak), new TutorialMove[] {
			new TutorialMove(1, 4, 2, 4, (g, h) => ((HelpGlassBreak)h).finishThisHelp()) } },
		{ typeof(HelpObjectBreak), new TutorialMove[] {
			new TutorialMove(1, 3, 2, 3, (g, h) => ((HelpObjectBreak)h).finish1Start2()) } },
		{ typeof(HelpPositiveArea), new TutorialMove[] {
			new TutorialMove(3, 4, 4, 4, (g, h) => { g.helpPositiveArea = 0; ((HelpPositiveArea)h).finish1Start2(); }) } },
		{ typeof(HelpFiveLayer), new TutorialMove[] {
			new TutorialMove(3, 5, 3, 6, (g, h) => ((HelpFiveLayer)h).finish1Start2()) } },
		{ typeof(HelpFruitSlicer), new TutorialMove[] {
			new TutorialMove(2, 5, 2, 4, (g, h) => ((HelpFruitSlicer)h).finish1Start2()) } },
		{ typeof(HelpPowerCharger), new TutorialMove[] {
			new TutorialMove(0, 4, 1, 4, (g, h) => ((HelpPowerCharger)h).finish1Start2()) } },
		{ typeof(HelpPowerBreaker), new TutorialMove[] {
			new TutorialMove(3, 4, 4, 4, (g, h) => ((HelpPowerBreaker)h).finish1Start2()),
			new TutorialMove(4, 4, (g, h) => ((HelpPowerBreaker)h).finish2Start3()) } },
		{ typeof(HelpBigBomb), new TutorialMove[] {
			new TutorialMove(7, 4, 6, 4, (g, h) => { g.helpBigBombStage = 2; ((HelpBigBomb)h).finish1Start2(); }),
			new TutorialMove(4, 2, 4, 1, (g, h) => { g.helpBigBombStage = 0; ((HelpBigBomb)h).finish2Start3(); }) } },
		{ typeof(HelpApple), new TutorialMove[] {
			new TutorialMove(6, 1, 6, 2, (g, h) => { g.helpApple = 5; ((HelpApple)h).finish4Start5(); }) } },
		{ typeof(HelpRocket), new TutorialMove[] {
			new TutorialMove(2, 4, 3, 4, (g, h) => { g.helpRocketStage = 2; ((HelpRocket)h).finish1Start2(); }) } },
		{ typeof(HelpSixLayer), new TutorialMove[] {
			new TutorialMove(1, 4, 1, 5, (g, h) => ((HelpSixLayer)h).finish1Start2()),
			new TutorialMove(1, 5, 2, 5, (g, h) => ((HelpSixLayer)h).finish3End()) } },
		{ typeof(HelpSpreadObject), new TutorialMove[] {
			new TutorialMove(2, 4, 3, 4, (g, h) => ((HelpSpreadObject)h).finish1Start2()) } },
		{ typeof(HelpSurpriseObject), new TutorialMove[] {
			new TutorialMove(4, 4, 4, 5, (g, h) => { g.helpSurpriseObject = 2; ((HelpSurpriseObject)h).finish1Start2(); }) } },
		{ typeof(HelpTeddy), new TutorialMove[] {
			new TutorialMove(2, 2, 3, 2, (g, h) => { g.helpTeddyStage = 7; ((HelpTeddy)h).finish4Start5(); }),
			new TutorialMove(3, 4, 4, 4, (g, h) => ((HelpTeddy)h).finish5Start6()) } },
		{ typeof(HelpSwapPower), new TutorialMove[] {
			new TutorialMove(1, 2, (g, h) => { g.helpPowerSwapStage = 3; ((HelpSwapPower)h).secondHandCall(); }, g => g.helpPowerSwapStage == 2),
			new TutorialMove(5, 3, (g, h) => { g.helpPowerSwapStage = 4; ((HelpSwapPower)h).finishHelp1(); }, g => g.helpPowerSwapStage == 3) } },
		{ typeof(HelpTeleport), new TutorialMove[] {
			new TutorialMove(3, 0, 3, 1, (g, h) => { g.helpTeleportStage = 2; ((HelpTeleport)h).finish1Start2(); }),
			new TutorialMove(3, 5, 3, 6, (g, h) => { g.helpTeleportStage = 0; ((HelpTeleport)h).finish2End(); }) } },
	};

	/// <summary>
	/// Waits for GameProcess to build the board and land its candies (it keeps swiping off until
	/// then), and starts the level's tutorial.
	/// </summary>
	IEnumerator Start()
	{
		yield return null;
		while (!canBeSwiped)
			yield return null;
		StartTutorial();
	}

	/// <summary>
	/// Adds the level's Help component to this object, with its stage at 1. Tutorials run on the
	/// levels of the map only, while help is on, and (as the boost screen's help) while the level
	/// is the newest one unlocked: a level played again after it was passed shows none.
	/// </summary>
	void StartTutorial()
	{
		Type help;
		if (!Constants.showHelp || UserProfile.instance.GetCurrentRunningSpecialTheme() != string.Empty)
			return;
		if (UserProfile.CurrentLevel != UserProfile.LastUnlokedLevel)
			return;
		if (!tutorialOfLevel.TryGetValue(UserProfile.CurrentLevel, out help))
			return;
		helpLevel = true;
		helpIsOn = true;
		SetTutorialStage(help, 1);
		gameObject.AddComponent(help);
		Gesture.onTouchDownE += OnTutorialTap;
		Gesture.onMouse1DownE += OnTutorialTap;
	}

	/// <summary>
	/// The stage field a tutorial and GameProcess read. A booster tutorial also unlocks its power,
	/// since its button only answers for an unlocked power (GamePlayUI.OnWrapPowerClick and the
	/// others).
	/// </summary>
	void SetTutorialStage(Type help, int stage)
	{
		if (help == typeof(HelpMatch3)) helpMatch3Stage = stage;
		else if (help == typeof(HelpMatch4)) helpMatch4Stage = stage;
		else if (help == typeof(HelpMatchLT)) helpMatchLTStage = stage;
		else if (help == typeof(HelpMatch5)) helpMatch5Stage = stage;
		else if (help == typeof(HelpMatchStripeWrap)) helpMatchStripeWrapStage = stage;
		else if (help == typeof(HelpMatchMixture)) helpMatchMixtureStage = stage;
		else if (help == typeof(HelpMatchToy)) helpMatchToyStage = stage;
		else if (help == typeof(HelpMatchSpider)) helpSpiderStage = stage;
		else if (help == typeof(HelpMatchCrystalBall)) helpCrystalBall = stage;
		else if (help == typeof(HelpCandyBug)) helpCandyBug = stage;
		else if (help == typeof(HelpKeyLock)) helpKeyLockStage = stage;
		else if (help == typeof(HelpGlassBreak)) helpGlassBreakStage = stage;
		else if (help == typeof(HelpObjectBreak)) helpObjectBreakStage = stage;
		else if (help == typeof(HelpPositiveArea)) helpPositiveArea = stage;
		else if (help == typeof(HelpBigBomb)) helpBigBombStage = stage;
		else if (help == typeof(HelpRocket)) helpRocketStage = stage;
		else if (help == typeof(HelpSixLayer)) helpSixLayerStage = stage;
		else if (help == typeof(HelpSurpriseObject)) helpSurpriseObject = stage;
		else if (help == typeof(HelpTeddy)) helpTeddyStage = stage;
		else if (help == typeof(HelpTeleport)) helpTeleportStage = stage;
		else if (help == typeof(HelpBombPower)) {
			helpBombPowerStage = stage;
			UserProfile.instance.SetPowerStatus(1, 1);
		} else if (help == typeof(HelpHammerPower)) {
			helpHammerPowerStage = stage;
			UserProfile.instance.SetPowerStatus(2, 1);
		} else if (help == typeof(HelpSwapPower)) {
			helpPowerSwapStage = stage;
			UserProfile.instance.SetPowerStatus(3, 1);
		}
	}

	/// <summary>The tutorial on this object (a chained one included), or null.</summary>
	Component CurrentTutorial()
	{
		foreach (Type help in tutorialMoves.Keys) {
			Component c = GetComponent(help);
			if (c != null)
				return c;
		}
		foreach (Type help in tutorialOfLevel.Values) {
			Component c = GetComponent(help);
			if (c != null)
				return c;
		}
		return null;
	}

	/// <summary>
	/// The cells the tutorial's hand shows, while its overlay is up; null when it shows none.
	/// </summary>
	List<BlockManager> TutorialHandBlocks()
	{
		if (BlackBgHelp.instance == null || !BlackBgHelp.instance.gameObject.activeInHierarchy)
			return null;
		return BlackBgHelp.instance.handBlocks;
	}

	/// <summary>
	/// Decides a swipe while a tutorial is on (called as the swap starts). With the tutorial's
	/// overlay up only the swap its hand shows is taken, and taking it finishes that stage; with no
	/// tutorial, or between its stages, every swap is taken.
	/// </summary>
	public bool TutorialAllowsSwipe(BlockManager first, BlockManager second)
	{
		Component help = CurrentTutorial();
		if (help == null || BlackBgHelp.instance == null || !BlackBgHelp.instance.gameObject.activeInHierarchy)
			return true;
		List<BlockManager> hand = TutorialHandBlocks();
		if (hand == null || hand.Count != 2 || !((hand[0] == first && hand[1] == second) || (hand[0] == second && hand[1] == first)))
			return false;
		TutorialMove move = FindTutorialMove(help, first, second);
		if (move != null)
			move.done(this, help);
		return true;
	}

	TutorialMove FindTutorialMove(Component help, BlockManager a, BlockManager b)
	{
		TutorialMove[] moves;
		if (!tutorialMoves.TryGetValue(help.GetType(), out moves))
			return null;
		foreach (TutorialMove move in moves)
			if (move.Is(a, b))
				return move;
		return null;
	}

	/// <summary>
	/// A tap on the tile a tutorial waits for, where GameProcess does not answer it (its stage
	/// checks cover the others): the one tile the overlay's hand shows, or the tile of the stage the
	/// tutorial is at. It is taken as the finger goes down, so the stage is finished before the
	/// release sets the tile off. The handler goes with the tutorial.
	/// </summary>
	void OnTutorialTap(Vector2 pos)
	{
		Component help = this != null ? CurrentTutorial() : null;
		if (help == null) {
			Gesture.onTouchDownE -= OnTutorialTap;
			Gesture.onMouse1DownE -= OnTutorialTap;
			return;
		}
		TutorialMove[] moves;
		if (!canBeSwiped || gameProcess == null || !tutorialMoves.TryGetValue(help.GetType(), out moves))
			return;
		Ray ray = gameProcess.boardCam.ScreenPointToRay(pos);
		RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, 10f, 1 << 8);
		if (hit.collider == null)
			return;
		List<BlockManager> hand = TutorialHandBlocks();
		foreach (TutorialMove move in moves) {
			if (!move.IsTap || move.row1 >= _BlockList.Count || move.col1 >= _BlockList[move.row1].Count)
				continue;
			BlockManager b = _BlockList[move.row1][move.col1];
			if (b._Block != hit.transform)
				continue;
			bool shown = move.when != null ? move.when(this) : (hand != null && hand.Count == 1 && hand[0] == b);
			if (shown) {
				move.done(this, help);
				return;
			}
		}
	}
}
