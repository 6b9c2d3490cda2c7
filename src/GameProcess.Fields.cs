using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The state GameProcess's partials use: the board's roots and camera, the colour seeding of
/// ReadLevel, the ring and princess layouts, the armed powers and the touch in progress.
/// </summary>
public partial class GameProcess : MonoBehaviour {

	public static GameProcess instance;

	/// <summary>The GamePlay component on the same object; GameProcess builds, GamePlay runs.</summary>
	[HideInInspector]
	public GamePlay ccms;

	#region Board objects (set on the GamePlay prefab)
	public Camera boardCam;
	public GameObject gameBoard;
	public Transform _BlockRoot;
	public Transform _CandyRoot;
	public Transform _GarbaseRoot;
	public Transform _Temp;
	#endregion

	#region Gameplay screen objects (found on GamePlayUI when the board wakes)
	/// <summary>The moves (or time) label the move fish fly to.</summary>
	[System.NonSerialized]
	public Transform moveortimeCounter;
	/// <summary>Power buttons: 2 bomb, 3 hammer, 7 swap; each has "count", "count_bg" and "add_power".</summary>
	[System.NonSerialized]
	public GameObject power2;
	[System.NonSerialized]
	public GameObject power3;
	[System.NonSerialized]
	public GameObject power7;
	#endregion

	#region Level reading
	int index;
	bool continueLoop;
	int[] RandomCandySeed;
	int TotalColors;
	float ObjectMovePosition_X;
	float ObjectMovePosition_Y;
	// Flat board indices (row * columns + column) whose colour the level fixes.
	List<int> candy1 = new List<int>();
	List<int> candy2 = new List<int>();
	List<int> candy3 = new List<int>();
	List<int> candy4 = new List<int>();
	List<int> candy5 = new List<int>();
	List<int> candy6 = new List<int>();
	List<int> candy7 = new List<int>();
	List<int> sameCandy = new List<int>();
	[HideInInspector]
	public List<int> ColorComb = new List<int>();
	List<float> ColorCombProb = new List<float>();
	List<float> orderProb = new List<float>();
	List<int> ringggX = new List<int>();
	List<int> ringggY = new List<int>();
	List<int> ringggShapeIds = new List<int>();
	List<int> ringggCol = new List<int>();
	List<int> princessX = new List<int>();
	List<int> princessY = new List<int>();
	List<int> princessShapeIds = new List<int>();
	List<int> princessCol = new List<int>();
	List<bool> flipShapeX = new List<bool>();
	bool doubleLayerPrincess;
	bool isPrincessObjective;
	/// <summary>Teleports in entry/exit pairs, as the level's teleportBlocks gives them.</summary>
	List<BlockManager> teleportObjectsPair = new List<BlockManager>();
	#endregion

	#region Powers
	bool hammerPower;
	bool swapOnce;
	bool canRevertSwapPower;
	bool triggerPower;
	bool makeStripePower1;
	bool makeStripePower2;
	bool makeWrapPower;
	bool makeRainbowPower;
	bool tearSurprisePower;
	bool breakPower;
	bool reduceEnergyPower;
	#endregion

	#region Touch
	/// <summary>Tag of the UI button under the touch-down; "Untagged" when none.</summary>
	string uiTag = "Untagged";
	/// <summary>Set on touch-down, cleared when the release is handled.</summary>
	bool doCheckMove;
	#endregion

	#region Level result
	[HideInInspector]
	public bool levelResultCalled;
	[HideInInspector]
	public int isRescueUsedCount;
	[HideInInspector]
	public bool showGUI;
	#endregion
}
