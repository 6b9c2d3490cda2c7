using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The editor's state: the statics other screens read, the scene references, the screen flags and
/// every value the three windows edit and CoroutineLoadLevel fills. Index tables are sized for the
/// highest index their users touch; list fields that the loader writes by index are pre-filled
/// with the "-1" (unused) marker the editor uses elsewhere.
/// </summary>
public partial class GameEditor : MonoBehaviour {

	// Creator mode: off unless something explicitly turns it on. Purchases are granted in creator
	// mode (InAppDataManager), so no default, setting or start turns it on.
	public static bool withCreator = false;
	// Levels come from this device (bundled / persistentDataPath) rather than the creators' server.
	public static bool localPath = true;
	public static bool enableSortFlow = false;
	public static string UserName = string.Empty;

	// Scene references.
	public GameObject BlockContainer;
	public GameObject CandyContainer;
	public GameObject ExtraContainer;
	public GameObject InnerGridContainer;
	public GameObject InnerGridID;
	public GameObject blockScroll;
	public GameObject candyScroll;
	public GameObject idsTxt;
	public GameObject objectRoot;
	public GameObject objectRoot1;
	public GameObject SelectedObjectText;
	public GameObject SelectedObjectText1;
	public GameObject Block;
	public GameObject Candy;
	public tk2dSpriteCollectionData baseCollection;

	// Which screen is up.
	public bool blockScreen = true;
	public bool candyScreen;
	public bool moveCandyScreen;
	public bool stickScreen;
	public bool bugScreen;
	public bool objectiveScreen;
	public bool personScreen;
	public bool posAreaScreen;
	public bool extraScreen;
	public int layer = 256;
	public float scrollLimit = 21f;

	// Grid layout.
	public float BlockPosition_X = -7f;
	public float BlockPosition_Y = 1.2f;
	public float InnerBlockPosition_X = 1.5f;
	public float InnerBlockPosition_Y = 4.5f;
	public int CurrentAddedColumn;
	public int CurrentAddedRow;
	public string NoOfRows = "0";
	public string NoOfColumns = "0";
	public string Colors = string.Empty;
	public string author = string.Empty;

	// Sticks: six parallel lists, entry n of each describes stick n.
	public List<string> stickBlock1RowId = Enumerable.Repeat("-1", 200).ToList();
	public List<string> stickBlock1ColId = Enumerable.Repeat("-1", 200).ToList();
	public List<string> stickBlock2RowId = Enumerable.Repeat("-1", 200).ToList();
	public List<string> stickBlock2ColId = Enumerable.Repeat("-1", 200).ToList();
	public List<bool> isStickBreakable = Enumerable.Repeat(false, 200).ToList();
	public List<string> stickBreakCount = Enumerable.Repeat("0", 200).ToList();
	public bool stickWindowGenerated;
	public int currentDisplayBoardStick = 1;
	public bool breakV;
	public bool breakH;
	public bool NonbreakV;
	public bool NonbreakH;
	public int breakCountForStick = 1;

	// Objectives and level settings.
	public bool score;
	public bool jelly;
	public bool order;
	public bool stone;
	public bool princess;
	public bool ingredient;
	public string targetScore = string.Empty;
	public string targetIngredient = string.Empty;
	public string ingredientExitCol = string.Empty;
	public string ingredientEntryCol = string.Empty;
	public bool[] Orders = new bool[128];
	public string[] OrdersCount = Enumerable.Repeat(string.Empty, 128).ToArray();
	public string[] OrdersProb = Enumerable.Repeat(string.Empty, 128).ToArray();
	public bool onFireOne;
	public bool onFireTwo;
	public string totalMatchForOnFire = string.Empty;
	public string star1 = string.Empty;
	public string star2 = string.Empty;
	public string star3 = string.Empty;
	public bool moves;
	public bool time;
	public string modeText = string.Empty;
	public string moveORtime = string.Empty;
	public string rocketDir = string.Empty;
	public string rockMove = string.Empty;
	public string surprisePowerCount = string.Empty;
	public string colorBlastCount = string.Empty;
	public string lockCounter = string.Empty;
	public string extraTime = string.Empty;
	public string extraMove = string.Empty;
	public List<string> teleportBlocks = new List<string>();

	// Princess shapes and rings (padded to 16 by the loader).
	public List<string> princessX = new List<string>();
	public List<string> princessY = new List<string>();
	public List<string> princessRow = new List<string>();
	public List<string> princessCol = new List<string>();
	public bool[] customDesign = new bool[16];
	public List<bool> flipShape = new List<bool>();
	public bool fillPrincess;
	public bool isPrincessObj;
	public bool doubleLayerPrincess;
	public List<string> ringggX = new List<string>();
	public List<string> ringggY = new List<string>();
	public List<string> ringggRow = new List<string>();
	public List<string> ringggCol = new List<string>();
	public bool[] customRinggg = new bool[16];
	public bool ringggUsed;

	// Positive areas: 15 rectangles, "-1" = unused.
	public List<string> posAreaX = Enumerable.Repeat("-1", 15).ToList();
	public List<string> posAreaY = Enumerable.Repeat("-1", 15).ToList();
	public List<string> posAreaWidth = Enumerable.Repeat("-1", 15).ToList();
	public List<string> posAreaHeight = Enumerable.Repeat("-1", 15).ToList();
	public List<bool> PosAreaPowerList = new List<bool> { false, false, false, false };
	public List<string> PosAreaPowerProb = new List<string> { "-1", "-1", "-1", "-1" };
	public int y = 40;
	public bool gridGenerated;

	// Spawns from the top, swipes and colours (indexed by piece id, row, column or colour).
	public bool fromTop;
	public bool[] top = new bool[128];
	public string[] topCount = Enumerable.Repeat(string.Empty, 128).ToArray();
	public string[] topInterval = Enumerable.Repeat(string.Empty, 128).ToArray();
	public string[] topCounter = Enumerable.Repeat(string.Empty, 128).ToArray();
	public bool swipeRow;
	public bool[] swipeRowId = new bool[128];
	public string[] swipeRowDirection = Enumerable.Repeat(string.Empty, 128).ToArray();
	public string[] swipeRowInterval = Enumerable.Repeat(string.Empty, 128).ToArray();
	public bool swipeCol;
	public bool[] swipeColId = new bool[128];
	public string[] swipeColDirection = Enumerable.Repeat(string.Empty, 128).ToArray();
	public string[] swipeColInterval = Enumerable.Repeat(string.Empty, 128).ToArray();
	public bool MovingMode;
	public bool specifyColorToDisplay;
	public bool[] ColorToDisplay = new bool[8];
	public string[] ColorToDisplayProb = Enumerable.Repeat(string.Empty, 8).ToArray();

	// Power lists: surprise (7 slots), candy bag (4 slots).
	public List<bool> powerList = Enumerable.Repeat(false, 7).ToList();
	public List<string> powerProb = Enumerable.Repeat("-1", 7).ToList();
	public List<bool> candyBagPowerList = new List<bool> { false, false, false, false };
	public List<string> candyBagPowerProb = new List<string> { "-1", "-1", "-1", "-1" };

	// Bug window: surprise tables (index = surprise id) and their scroll positions.
	public bool PosBugProb;
	public bool NegBugProb;
	public bool spiderProb;
	public bool[] posBugSurprise = new bool[90];
	public string[] posBugSurpriseProb = Enumerable.Repeat(string.Empty, 90).ToArray();
	public bool[] negBugSurprise = new bool[30];
	public string[] negBugSurpriseProb = Enumerable.Repeat(string.Empty, 30).ToArray();
	public bool[] spiderSurprise = new bool[6];
	public string[] spiderSurpriseProb = Enumerable.Repeat(string.Empty, 6).ToArray();
	public Vector2 scrollPosition;
	public Vector2 scrollPosition1;
	public Vector2 scrollPosition2;
	public string posBugMove = string.Empty;
	public string negBugMove = string.Empty;
	public string spiderMove = string.Empty;
	public string bubbleFishMove = string.Empty;
	public bool SpiderFromTop;
	public string topSpiderCounter = string.Empty;
	public string topSpiderInterval = string.Empty;
	public string topSpiderAddMove = string.Empty;
	public bool BubbleFishFromTop;
	public string topBubbleFishCounter = string.Empty;
	public string topBubbleFishInterval = string.Empty;
	public string topBubbbleFishAddMove = string.Empty;

	// Per-colour counts of the positive bug's Move / HonCom / Gift / Time rows and the negative
	// bug's Lock rows.
	public string normalMoveCount = string.Empty, blueMoveCount = string.Empty, orangeMoveCount = string.Empty, purpleMoveCount = string.Empty;
	public string yellowMoveCount = string.Empty, greenMoveCount = string.Empty, redMoveCount = string.Empty, pinkMoveCount = string.Empty;
	public string normalHcCount = string.Empty, blueHcCount = string.Empty, orangeHcCount = string.Empty, purpleHcCount = string.Empty;
	public string yellowHcCount = string.Empty, greenHcCount = string.Empty, redHcCount = string.Empty, pinkHcCount = string.Empty;
	public string normalGiftCount = string.Empty, blueGiftCount = string.Empty, orangeGiftCount = string.Empty, purpleGiftCount = string.Empty;
	public string yellowGiftCount = string.Empty, greenGiftCount = string.Empty, redGiftCount = string.Empty, pinkGiftCount = string.Empty;
	public string normalTimeCount = string.Empty, blueTimeCount = string.Empty, orangeTimeCount = string.Empty, purpleTimeCount = string.Empty;
	public string yellowTimeCount = string.Empty, greenTimeCount = string.Empty, redTimeCount = string.Empty, pinkTimeCount = string.Empty;
	public string normalLockCount = string.Empty, blueLockCount = string.Empty, orangeLockCount = string.Empty, purpleLockCount = string.Empty;
	public string yellowLockCount = string.Empty, greenLockCount = string.Empty, redLockCount = string.Empty, pinkLockCount = string.Empty;
	public string frogMoveCount = string.Empty;
}
