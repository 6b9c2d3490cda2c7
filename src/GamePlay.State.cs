using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LannoLin.Controllers;

public partial class GamePlay : MonoBehaviour
{
	#region Declarations
	
	bool checkColumns = true;
    bool infect = true;
    bool boardGenerateMove = true;
    #region Helpers

    /// <summary>
    /// set the helpTouch
    /// </summary>
    [HideInInspector]
    public bool helpTouch = true;

    /// <summary>
    /// stick is used for now
    /// </summary>
    [HideInInspector]
    public bool isStickUsed = true;
    #endregion

    #region Measurment

    /// <summary>
    /// Declare the array of objective
    /// </summary>
    [HideInInspector]
    public bool[] objectives = new bool[5];
    #endregion

    #region Helper variable

    /// <summary>
    /// declare the totalMatchForOnfire;
    /// </summary>
    [HideInInspector]
    public int totalMatchForOnFire = 5;

    /// <summary>
    /// declare the randomColorName;
    /// </summary>
    [HideInInspector]
    public string randomColorForOnFireName = string.Empty;

    private int lastCandyBreak = -1;

    private int contCandyCount = 1;
    #endregion

    #region Power Variables

    [HideInInspector]
    public int bombMoves = 10;
    #endregion

    #region Integer Variables

    /// <summary>
    /// count the timeCounter
    /// </summary>
    [HideInInspector]
    public int timeCounter = -1;

    /// <summary>
    /// count the targetScore
    /// </summary>
    [HideInInspector]
    public int targetScore = -1;

    /// <summary>
    /// set moving mode
    /// </summary>
    [HideInInspector]
    public int MovingMode = -1;

    /// <summary>
    /// set the starTarget
    /// </summary>
    [HideInInspector]
    public int[] starTarget = new int[3];
    #endregion

    #region Float Variables

    /// <summary>
    /// declare the BlockMoveTime
    /// </summary>
    [HideInInspector]
    public float BlockMoveTime = 0.5f;

    /// <summary>
    /// declare the objectBaseScale at the show hint
    /// </summary>
    [HideInInspector]
    public float ObjectBaseScale = 0.79f;
    #endregion

    #region String Variables

    /// <summary>
    /// declare the extraTime Value at the normal level
    /// </summary>
    [HideInInspector]
    public string extraTime = "5";

    /// <summary>
    /// declare the extraMove Value at the normal level
    /// </summary>
    [HideInInspector]
    public string extraMove = "5";

    /// <summary>
    /// declare the Mode of the Level
    /// </summary>
    [HideInInspector]
    public string mode = "Moves";
    #endregion

    #region Boosted Mode

    #endregion

    #region BlockChecker Variable

    private List<int> completedPrincess = new List<int> ();

    /// <summary>
    /// declare the CompletedRinggg List
    /// </summary>
    private List<int> completedRinggg = new List<int> ();

    /// <summary>
    /// declare the ColumnRays List
    /// </summary>
    private List<int> colsWithRays = new List<int> ();

    /// <summary>
    /// declare the RowRays List
    /// </summary>
    private List<int> rowsWithRays = new List<int> ();

    /// <summary>
    /// declare the orderNo List
    /// </summary>
    [HideInInspector]
    public List<int> orderNo = new List<int> ();

    /// <summary>
    /// declare the orderCount List
    /// </summary>
    [HideInInspector]
    public List<int> orderCounts = new List<int> ();

    /// <summary>
    /// declare the topNo List
    /// </summary>
    [HideInInspector]
    public List<int> topNo = new List<int> ();

    /// <summary>
    /// declare the topCount List
    /// </summary>
    [HideInInspector]
    public List<int> topCounts = new List<int> ();

    /// <summary>
    /// declare the topInterval List
    /// </summary>
    [HideInInspector]
    public List<string> topInterval = new List<string> ();

    /// <summary>
    /// declare the topCounter List
    /// </summary>
    [HideInInspector]
    public List<string> topCounter = new List<string> ();

    /// <summary>
    /// declare tneh topCounter
    /// </summary>
    [HideInInspector]
    public List<int> topCounterId = new List<int> ();

    /// <summary>
    /// declare the swipeRowId List
    /// </summary>
    [HideInInspector]
    public List<int> swipeRowId = new List<int> ();

    /// <summary>
    /// declare the swipeRowDirection List
    /// </summary>
    [HideInInspector]
    public List<int> swipeRowDirection = new List<int> ();

    /// <summary>
    /// declare the swipeRowInterval List
    /// </summary>
    [HideInInspector]
    public List<int> swipeRowInterval = new List<int> ();

    /// <summary>
    /// declare the swipeColId List
    /// </summary>
    [HideInInspector]
    public List<int> swipeColId = new List<int> ();

    /// <summary>
    /// declare the swipeColDirection List
    /// </summary>
    [HideInInspector]
    public List<int> swipeColDirection = new List<int> ();

    /// <summary>
    /// declare the swipeColInterval List
    /// </summary>
    [HideInInspector]
    public List<int> swipeColInterval = new List<int> ();

    /// <summary>
    /// declare the affectedColumns List
    /// </summary>
    [HideInInspector]
    public List<int> affectedColumns = new List<int> ();

    /// <summary>
    /// declare the surprisePowerCount List
    /// </summary>
    [HideInInspector]
    public List<int> surprisePowerCountList = new List<int> ();

    /// <summary>
    /// declare the colorBlast key coubnt list
    /// </summary>
    [HideInInspector]
    public List<int> ColorBlastCountList = new List<int> ();

    /// <summary>
    /// declare the colorBlast key coubnt list
    /// </summary>
    [HideInInspector]
    public List<int> LockCountList = new List<int> ();

    /// <summary>
    /// declare the surprisePowerList for select power
    /// </summary>
    [HideInInspector]
    public List<int> surprisePowersList = new List<int> ();

    /// <summary>
    /// declare the surprisePowerProb for select power
    /// </summary>
    [HideInInspector]
    public List<float> surprisePowersProb = new List<float> ();

    [HideInInspector]
    public List<int> candyBagPowersList = new List<int> ();

    [HideInInspector]
    public List<float> candyBagPowersProb = new List<float> ();

    /// <summary>
    /// declare the posBugSurpriseList for select the posBugs replace
    /// </summary>
    [HideInInspector]
    public List<int> posBugSurprise = new List<int> ();

    /// <summary>
    /// declare the posBugSurpriseProb List
    /// </summary>
    [HideInInspector]
    public List<float> posBugSurpriseProb = new List<float> ();

    /// <summary>
    /// declare the negBugSurpriseList for select the negBugs replace
    /// </summary>
    [HideInInspector]
    public List<int> negBugSurprise = new List<int> ();

    /// <summary>
    /// declare the negBugSurpriseList for select the negBugs replace
    /// </summary>
    [HideInInspector]
    public List<float> negBugSurpriseProb = new List<float> ();

    /// <summary>
    /// declare the spiderSurpriseList for select the spider replace
    /// </summary>
    [HideInInspector]
    public List<int> spiderSurprise = new List<int> ();

    /// <summary>
    /// declare the spiderSurpriseProb List
    /// </summary>
    [HideInInspector]
    public List<float> spiderSurpriseProb = new List<float> ();
    #endregion

    #region BlockManager List

    /// <summary>
    /// declare the DowngradedBlocks List
    /// </summary>
    private List<BlockManager> downgradedBlocks = new List<BlockManager> ();

    /// <summary>
    /// declare the DowngradedSticks
    /// </summary>
    private List<StickManager> downgradedSticks = new List<StickManager> ();

    /// <summary>
    /// declare the EmptyBlockTopStack List
    /// </summary>
    private List<BlockManager> EmptyBlockTopStack = new List<BlockManager> ();

    /// <summary>
    /// declare the temporary the EmptyBlockTopStack List
    /// </summary>
    private List<BlockManager> EmptyBlockTopStackTemp = new List<BlockManager> ();

    /// <summary>
    /// affectedBlockTemporary list
    /// </summary>
    [HideInInspector]
    public List<BlockManager> affectedBlockTemp = new List<BlockManager> ();

    /// <summary>
    /// declare the MatchedBlocks List
    /// </summary>
    [HideInInspector]
    public List<BlockManager> matchedBlock = new List<BlockManager> ();

    /// <summary>
    /// declare the affectedBlocks.
    /// </summary>
    [HideInInspector]
	public List<BlockManager> affectedBlock = new List<BlockManager> ();

	/// <summary>
	/// declare Jilly Blocks List
	/// </summary>
	[HideInInspector]
	public List<BlockManager> InfectedBlocks = new List<BlockManager> ();

    /// <summary>
    /// Declare the Celss List
    /// </summary>
    [HideInInspector]
    public List<List<BlockManager>> _BlockList = new List<List<BlockManager>> ();

    /// <summary>
    /// declare the Princess List
    /// </summary>
    [HideInInspector]
    public List<List<BlockManager>> princessBlocks = new List<List<BlockManager>> ();

    /// <summary>
    /// Declare the princessBlocksList.
    /// </summary>
    [HideInInspector]
    public List<List<BlockManager>> princessBlocksList = new List<List<BlockManager>> ();

    /// <summary>
    /// declare the Ringggg List
    /// </summary>
    [HideInInspector]
    public List<List<BlockManager>> ringggBlocks = new List<List<BlockManager>> ();

    /// <summary>
    /// declare the ringggBlocks.List
    /// </summary>
    [HideInInspector]
    public List<List<BlockManager>> ringggBlocksList = new List<List<BlockManager>> ();
	#endregion
	#region StickManager List

	/// <summary>
	/// declare the group Of Stick List 
	/// </summary>
	[HideInInspector]
	public List<StickManager> groupOfStick = new List<StickManager> ();
	#endregion

	#region GameObjectList
	/// <summary>
	/// declare the lockContainer game object
	/// </summary>
	private List<GameObject> LockContainer = new List<GameObject> ();

    /// <summary>
    /// Declare the bugContainers container.
    /// </summary>
    private List<GameObject> bugContainer = new List<GameObject> ();

    /// <summary>
    /// Declare the spider container.
    /// </summary>
    private List<GameObject> spiderContainer = new List<GameObject> ();

    /// <summary>
    /// declare the bubble Fish container
    /// </summary>
    private List<GameObject> bubbleFishContainer = new List<GameObject> ();

    /// <summary>
    ///Declare the eggsContainer
    /// </summary>
    private List<GameObject> eggContainer = new List<GameObject> ();

    /// <summary>
    /// declare the AllBomb Counter container.
    /// </summary>
    private List<GameObject> allBombCounter = new List<GameObject> ();

    /// <summary>
    /// declare the colorBlast container.
    /// </summary>
    private List<GameObject> colorBlastContainer = new List<GameObject> ();

    /// <summary>
    /// declare the surprisePowerCandy container.
    /// </summary>
    private List<GameObject> surprisePowerCandyContainer = new List<GameObject> ();

    /// <summary>
    /// declare the rainbow container.
    /// </summary>
    private List<GameObject> rainbowList = new List<GameObject> ();

    /// <summary>
    /// declare the generateColorBlast container.
    /// </summary>
    private List<GameObject> generateColorBlast = new List<GameObject> ();

    /// <summary>
    /// declare the locksReadyToBlast  container.
    /// </summary>
    private List<GameObject> locksReadyToBlast = new List<GameObject> ();

    /// <summary>
    /// declare the generateSurprisePower container.
    /// </summary>
    private List<GameObject> generateSurprisePower = new List<GameObject> ();

    /// <summary>
    /// declare the destroyedObject container.
    /// </summary>
    private List<GameObject> destroyedObject = new List<GameObject> ();

    /// <summary>
    /// Declare the Game Object List for Garbage.
    /// </summary>
    [HideInInspector]
    public List<GameObject> _GarbageList = new List<GameObject> ();

    /// <summary>
    /// Declare the Game Object List for Static Asset.
    /// </summary>
    [HideInInspector]
    public List<GameObject> _StaticList = new List<GameObject> ();

    /// <summary>
    /// declare the fishObjects 
    /// </summary>
    [HideInInspector]
    public List<FishAnimation> FishObjects = new List<FishAnimation>();

    /// <summary>
    /// declare the FrogTongue Objects
    /// </summary>
    [HideInInspector]
    public List<s_frogAnimation> FrogObjects = new List<s_frogAnimation>();

    /// <summary>
    /// declare the rocket
    /// </summary>
    [HideInInspector]
    public List<int> RocketDirList = new List<int>();
    #endregion

    #region Value Changer
    /// <summary>
    /// declare the OnFire extraValue
    /// </summary>
    [HideInInspector]
    public float extraOnFireFill = 1;

    /// <summary>
    /// declare the scaleVal
    /// </summary>
    [HideInInspector]
    public float scaleVal = 1;
    #endregion

    #region String 
    /// <summary>
    /// declare the string normalMoveCount
    /// </summary>
    [HideInInspector]
    public String normalMoveCount = "-1";

    /// <summary>
    /// declare the string blueMoveCount
    /// </summary>
    [HideInInspector]
    public String blueMoveCount = "-1";

    /// <summary>
    /// declare the string orangeMoveCount
    /// </summary>
    [HideInInspector]
    public String orangeMoveCount = "-1";

    /// <summary>
    /// declare the string purpleMoveCount
    /// </summary>
    [HideInInspector]
    public String purpleMoveCount = "-1";

    /// <summary>
    /// declare the string yellowMoveCount
    /// </summary>
    [HideInInspector]
    public String yellowMoveCount = "-1";

    /// <summary>
    /// declare the string greenMoveCount
    /// </summary>
    [HideInInspector]
    public String greenMoveCount = "-1";

    /// <summary>
    /// declare the string redMoveCount
    /// </summary>
    [HideInInspector]
    public String redMoveCount = "-1";

    /// <summary>
    /// declare the string pinkMoveCount
    /// </summary>
    [HideInInspector]
    public String pinkMoveCount = "-1";

    /// <summary>
    /// declare the string normalHcCount
    /// </summary>
    [HideInInspector]
    public String normalHcCount = "-1";

    /// <summary>
    /// declare the string blueHcCount
    /// </summary>
    [HideInInspector]
    public String blueHcCount = "-1";

    /// <summary>
    /// declare the string orangeHcCount
    /// </summary>
    [HideInInspector]
    public String orangeHcCount = "-1";

    /// <summary>
    /// declare the string purpleHcCount
    /// </summary>
    [HideInInspector]
    public String purpleHcCount = "-1";

    /// <summary>
    /// declare the string yellowHcCount
    /// </summary>
    [HideInInspector]
    public String yellowHcCount = "-1";

    /// <summary>
    /// declare the string greenHcCount
    /// </summary>
    [HideInInspector]
    public String greenHcCount = "-1";

    /// <summary>
    /// declare the string redHcCount
    /// </summary>
    [HideInInspector]
    public String redHcCount = "-1";

    /// <summary>
    /// declare the string pinkHcCount
    /// </summary>
    [HideInInspector]
    public String pinkHcCount = "-1";

    /// <summary>
    /// declare the string normalGiftCount
    /// </summary>
    [HideInInspector]
    public String normalGiftCount = "-1";

    /// <summary>
    /// declare the string blueGiftCount
    /// </summary>
    [HideInInspector]
    public String blueGiftCount = "-1";

    /// <summary>
    /// declare the string orangeGiftCount
    /// </summary>
    [HideInInspector]
    public String orangeGiftCount = "-1";

    /// <summary>
    /// declare the purpleGiftCount
    /// </summary>
    [HideInInspector]
    public String purpleGiftCount = "-1";

    /// <summary>
    /// declare the string yellowGiftCount
    /// </summary>
    [HideInInspector]
    public String yellowGiftCount = "-1";

    /// <summary>
    /// declare the string greenGiftCount
    /// </summary>
    [HideInInspector]
    public String greenGiftCount = "-1";

    /// <summary>
    /// declare the string redGiftCount
    /// </summary>
    [HideInInspector]
    public String redGiftCount = "-1";

    /// <summary>
    /// declare the string pinkGiftCount
    /// </summary>
    [HideInInspector]
    public String pinkGiftCount = "-1";

    /// <summary>
    /// declare the string normalTimeCount
    /// </summary>
    [HideInInspector]
    public String normalTimeCount = "-1";

    /// <summary>
    /// declare the string blueTimeCount
    /// </summary>
    [HideInInspector]
    public String blueTimeCount = "-1";

    /// <summary>
    /// declare the string orangeTimeCount
    /// </summary>
    [HideInInspector]
    public String orangeTimeCount = "-1";

    /// <summary>
    /// declare the string purpleTimeCount
    /// </summary>
    [HideInInspector]
    public String purpleTimeCount = "-1";

    /// <summary>
    /// declare the string yellowTimeCount
    /// </summary>
    [HideInInspector]
    public String yellowTimeCount = "-1";

    /// <summary>
    /// declare the string greenTimeCount
    /// </summary>
    [HideInInspector]
    public String greenTimeCount = "-1";

    /// <summary>
    /// declare the string redTimeCount
    /// </summary>
    [HideInInspector]
    public String redTimeCount = "-1";

    /// <summary>
    /// declare the string pinkTimeCount
    /// </summary>
    [HideInInspector]
    public String pinkTimeCount = "-1";

    /// <summary>
    /// declare the string frogMoveCount
    /// </summary>
    [HideInInspector]
    public String frogMoveCount = "-1";

    /// <summary>
    /// declare the string normalLockCount
    /// </summary>
    [HideInInspector]
    public String normalLockCount = "-1";

    /// <summary>
    /// declare the string blueLockCount
    /// </summary>
    [HideInInspector]
    public String blueLockCount = "-1";

    /// <summary>
    /// declare the string orangeLockCount
    /// </summary>
    [HideInInspector]
    public String orangeLockCount = "-1";

    /// <summary>
    /// declare the string purpleLockCount
    /// </summary>
    [HideInInspector]
    public String purpleLockCount = "-1";

    /// <summary>
    /// declare the string yellowLockCount
    /// </summary>
    [HideInInspector]
    public String yellowLockCount = "-1";

    /// <summary>
    /// declare the string greenLockCount
    /// </summary>
    [HideInInspector]
    public String greenLockCount = "-1";

    /// <summary>
    /// declare the string redLockCount
    /// </summary>
    [HideInInspector]
    public String redLockCount = "-1";

    /// <summary>
    /// declare the string pinkLockCount
    /// </summary>
    [HideInInspector]
    public String pinkLockCount = "-1";

    /// <summary>
    /// declare the spider interval
    /// </summary>
    [HideInInspector]
    public int topSpiderInterval = 1;

    /// <summary>
    /// declare the fishInterval
    /// </summary>
    [HideInInspector]
    public int topBubbleFishInterval = 1;
    #endregion

    #region Teleport Variables
    public List<List<BlockManager>> teleportColumns = new List<List<BlockManager> > ();
    public List<List<BlockManager>> teleportObjectsList = new List<List<BlockManager> > ();
    #endregion

    #region Power Variables

    public List<List<BlockManager>> positiveAreas = new List<List<BlockManager> > ();

    /// <summary>
    /// declare the posAreaPowerList
    /// </summary>
    [HideInInspector]
    public List<int> posAreaPowersList = new List<int> ();

    /// <summary>
    /// declare the posAreaPowerProb List
    /// </summary>
    [HideInInspector]
    public List<float> posAreaPowersProb = new List<float> ();
    #endregion
    #endregion
    #region Variables	
    #region Bool

    private bool shouldCallBoostPowers = true;

    #endregion

    #region Int List

    private List<int> fromTopIdToFall = new List<int> ();

    #endregion

    #region GameObjects List

    private List<GameObject> affectedEggInThisMove = new List<GameObject> ();
    #endregion

    #region BlockManager List


    private List<BlockManager> cloudLayerDowngraded = new List<BlockManager> ();
    #endregion

    #region Bool

    private bool playLandSound = true;
    #endregion

    #region Int List

    private List<int> doneRingggs = new List<int> ();
    #endregion

    #region Particle System Variables


    #endregion

    #region Vector2

    #endregion

    #region Float
    private float speedCount = 0.6f;
    #endregion

    #region Int List

    #endregion

    #region Int
    private int fishCollectCombo = 1;
    #endregion

    #region GameObject List

    private List<GameObject> bugsNotToReset = new List<GameObject> ();
    #endregion

    #region BlockManager List

    private List<BlockManager> objectDList = new List<BlockManager> ();
    #endregion

    #region Float Variables

    private float movepos = 0.15f;

    private float animTime = 0.5f;

    private float scaleTime = 1f;
    #endregion

    #region String Variables

    private string easeString1 = iTween.EaseType.easeInBack + string.Empty;

    private string easeString2 = iTween.EaseType.linear + string.Empty;
    #endregion

    #region BlockManager List

    private List<BlockManager> checkedForAdding = new List<BlockManager> ();
    #endregion

    #region Int List

    private List<int> columnWithUpdate = new List<int> ();
    #endregion

    #region GameObject List

    private List<GameObject> DoneTeleportForThisCol = new List<GameObject> ();
    #endregion

    #region Int List

    private List<int> doneFromTopForMove = new List<int> ();
    #endregion

    #region Int List

    private List<int> _col_1_List = new List<int> ();
    #endregion

    #region Float
    /// <summary>
    /// decalare the onfire normal time
    /// </summary>
    private float onFireTime = 7;

    /// <summary>
    /// declare the onFireIn app time
    /// </summary>
    private float onFireInAppTime = 4;
    #endregion

    #region BlockManager List

    /// <summary>
    /// declare the IngExitList
    /// </summary>
    [HideInInspector]
    public List<BlockManager> ingExit = new List<BlockManager> ();

    /// <summary>
    /// declare the IngEntryColumns List
    /// </summary>
    [HideInInspector]
    public List<int> ingEntryColumns = new List<int> ();

    /// <summary>
    /// GameObject List for the ingridient list
    /// </summary>
    private List<GameObject> ingList = new List<GameObject> ();

    /// <summary>
    /// GameObject List for the ingridient list
    /// </summary>
    private List<GameObject> ingReadyToGet = new List<GameObject> ();
    #endregion

    #region Bool

    private bool frogfaceanimationcalled = true;
    #endregion

    #region GameObject Variables

    private List<GameObject> objAList = new List<GameObject> ();
    #endregion

    #region GameObject List

    private List<GameObject> readyBubbleFish = new List<GameObject> ();
    #endregion

    #region Int

    private int bubbleObjectsToGenerate = 2;
    #endregion
    #region Int

    [HideInInspector]
    public int powerUseMultiplier = 1;
    #endregion
    #endregion

    #region Methods
    /// <summary>
    /// Method to play the landing sound on board creation
    /// </summary>
    public void landingSound ()
    {
        StartCoroutine (PlayClip (LandClip, 0f));
    }
    public void saveDragonBar ()
    {
    }
    /// <summary>
    /// Method to score anim
    /// </summary>
    /// <param  ="score">score value</param>
    /// <param  ="pos">Vecto2 position value</param>
    public void scoreAnim (string score, Vector3 pos, int colorId = -1)
    {
        GameObject tempAnimTxt = (GameObject)ParticleSpawner.ParticlePool.Spawn ("scoreTxt").gameObject;
        tempAnimTxt.transform.position = new Vector3 (pos.x, pos.y + 0.2f,
            tempAnimTxt.transform.position.z);
        tempAnimTxt.GetComponent<scoreFadeOutAnim> ().startAnimation (score, colorId);
    }
    /// <summary>
    /// Method to aw the gameplay
    /// </summary>
    void Awake ()
    {
        if (instance == null) {
            instance = this;
        } else {
            Destroy (this.gameObject);
        }
        gameProcess = transform.GetComponent<GameProcess> ();

        
    }
    void OnEnable()
    {
        episodeNo = Mathf.CeilToInt(UserProfile.CurrentLevel / 25.0f);
        if (episodeNo > 22)
        {
            episodeNo = 0;
        }
        GamePlayUI.instance.GamePlayRoot = gameObject;
        GamePlayUI.instance.isGamePlay = true;
        GamePlayUI.instance.isGamePaused = false;
        LannoLin.Controllers.GameUIController.instance.isGamePlay = true;
        santaAnim = GamePlayUI.instance.TopPanel.transform.Find ("Santa").GetComponent<SantaStarAnim> ();
        santaAnim.SantaIdleAnimation ();
        InputController.instance.DisableInputForDelay(3f);
    }
    void OnDisable()
    {
        if (GameUIController.instance != null)
        {
            GameUIController.instance.isGamePlay = false;
        }
        ShowTournamentParticle = false;
    }
    IEnumerator startPositiveAreaAnim ()
    {
        yield return new WaitForSeconds (5f);
        yield return StartCoroutine (blinkPositiveArea ());
        StartCoroutine (startPositiveAreaAnim ());
    }

    IEnumerator blinkPositiveArea (bool togather = false)
    {
        foreach (var posBlockList in positiveAreas) {
            foreach (BlockManager posBlock in posBlockList) {
                var glow = posBlock._Block.transform.Find ("positive_glow");
                glow.gameObject.SetActive (false);
                glow.gameObject.SetActive (true);
                if (!togather) {
                    yield return new WaitForSeconds (0.1f);
                }
            }
        }
    }

    public void ResetAllVariables()
    {
        finishMoveCalled = false;
        checkAgainAfterMove = false;
        checkColumns = true;
        keepOn = false;
        infect = true;
        boardGenerateMove = true;
        ping = false;
        shownBlackBg = false;
        TournamentBlastCounter = 0;

	#region Helpers
	helpTouch = true;
        alternateLevelLoaded = false;
        canBeSwiped = false;
        noMatchCase = false;
        fillPrincess = false;
        gameOver = false;
        gameComplete = false;
        sugerCrushComplete = false;
        askedOnce = false;
        isStickUsed = true;
	#endregion

	#region Measurement
	objectives = new bool[5];
        totalJelly = 0;
        totalStone = 0;
        totalPrincess = 0;
        totalIng = 0;
        totalMatchForOnFire = 5;
	#endregion
	#region Variable for objectives
	jellyCounter = 0;
        stoneCounter = 0;
        princessCounter = 0;
        ingCounter = 0;
	#endregion

	#region Variable for Onfire
	onFireCounter = 0;
        onFireCondition = 0;
        randomColorForOnFire = 0;
        randomColorForOnFireName = string.Empty;
	#endregion

	#region Variable for objects
	newCandyCounter = 0;
        candy1Counter = 0;
        candy2Counter = 0;
        candy3Counter = 0;
        candy4Counter = 0;
        candy5Counter = 0;
        candy6Counter = 0;
        candy7Counter = 0;
	#endregion

	#region Rocket variables
	stripeStripe = 0;
        stripeWrap = 0;
        stripeChoc = 0;
        stripeSpec = 0;
	#endregion

	#region Bomb variables
	wrapWrap = 0;
        wrapChoc = 0;
        wrapSpec = 0;
	#endregion

	#region TeddyvBomb variables
	chocChoc = 0;
        chocSpec = 0;
	#endregion

	#region Rainbow Variables
	specSpec = 0;
	#endregion

	#region Counter tag
	stripeCounter = 0;
        wrapCounter = 0;
        chocolateCounter = 0;
        surprisePowerCandyCounter = 0;
        ObjectBreakCounter = 0;
        specialCounter = 0;
        colorBlastCounter = 0;
        keyCounter = 0;
        lockCounter = 0;
        bugPosCounter = 0;
        bugNegCounter = 0;
        eggPosCounter = 0;
        eggNegCounter = 0;
        objBCounter = 0;
        objACounter = 0;
        sixLayerCounter = 0;
	#endregion

	#region Txt String
	candy1Display = 0;
        candy2Display = 0;
        candy3Display = 0;
        candy4Display = 0;
        candy5Display = 0;
        candy6Display = 0;
        candy7Display = 0;
	#endregion

	#region helper Stages
	helpMatch3Stage = 0;
        helpMatchJellyStage = 0;
        helpJellyStage = 0;
        helpColorBlastStage = 0;
        helpObjectBreakStage = 0;
        helpKeyLockStage = 0;
        helpApple = 0;
        helpGlassBreakStage = 0;
        helpSixLayerStage = 0;
        helpTeddyStage = 0;
        helpRocketStage = 0;
        helpBigBombStage = 0;
        helpMatchToyStage = 0;
        helpCrystalBall = 0;
        helpSpiderStage = 0;
        helpCandyBug = 0;
        helpPositiveArea = 0;
        helpDragonStage = 0;
        helpBugStage = 0;
        helpDevilStage = 0;
        contPowerCount = 0;
        lastCandyBreak = -1;
        contCandyCount = 1;
	#endregion Helpers

	#region Variables to Swipe
	moveTimeCounter = 0;
        TotalColumnCount = 0;
        TotalRowCount = 0;
        TouchSwipeDirection = 0;
        bombMoves = 10;
        rockInterval = 0;
        posBugInterval = 0;
        negBugInterval = 0;
        levelScore = 0;
        GamePlayUI.instance.totalMoves = -1;
        timeCounter = -1;
	#endregion
	#region Helper Stage Counters
	helpSurprisePowerStage = 0;
        helpMatch4Stage = 0;
        helpMatchLTStage = 0;
        helpMatchStripeWrapStage = 0;
        helpMatchMixtureStage = 0;
        helpMatchGiftStage = 0;
        helpTeleportStage = 0;
        helpMatchSpecialWrap = 0;
        helpRainbowMatchStage = 0;
        helpPowerSwapStage = 0;
        helpPowerTriggerStage = 0;
        helpHammerPowerStage = 0;
        helpPowerWrapStage = 0;
        helpPowerOpenGiftStage = 0;
        helpPowerShuffleStage = 0;
        helpPowerOnFireStage = 0;
        helpPowerRainbowStage = 0;
        helpMatch5Stage = 0;
        targetScore = -1;
	#endregion	#region Modes
	MovingMode = -1;

        GamePlayUI.instance.moveCount = -1;
        starsInLevel = 0;
        starTarget = new int[3];
        ObjectBaseScale = 0.79f;
        extraTime = "5";
        extraMove = "5";
        mode = "Moves";
	#region Check Values
	rays = null;
        BlackBgDynamic = null;
        ObjectiveRootContainer = null;
        scoreProgress = null;

	#endregion Check Values
	#region	Image
	ingTxt = null;
        princessTxt = null;
        jellyTxt = null;
        stoneTxt = null;
        candy1Txt = null;
        candy2Txt = null;
        candy3Txt = null;
        candy4Txt = null;
        candy5Txt = null;
        candy6Txt = null;
        candy7Txt = null;
        stripeStripeTxt = null;
        stripeWrapTxt = null;
        stripeChocTxt = null;
        stripeSpecTxt = null;
        wrapWrapTxt = null;
        wrapChocTxt = null;
        wrapSpecTxt = null;
        chocChocTxt = null;
        chocSpecTxt = null;
        specSpecTxt = null;
        stripeTxt = null;
        wrapTxt = null;
        chocTxt = null;
        surPowTxt = null;
        objBreakTxt = null;
        colBlastTxt = null;
        keyTxt = null;
        lockTxt = null;
        specTxt = null;
        bugPosTxt = null;
        bugNegTxt = null;
        eggPosTxt = null;
        eggNegTxt = null;
        objBTxt = null;
        objATxt = null;
        sixLayerTxt = null;
        santaAnim = null;
	#endregion
	#region Float
	aspectDiff = 0;
        extraOnFireFill = 1;
	#endregion
	#region Bool and Others
	helpLevel = false;
        helpIsOn = false;
        scaleVal = 1;
        episodeNo = 0;
        onFireBarFull = false;
        dragonBar = null;
        dragonBarValue = null;
        normalMoveCount = "-1";
        blueMoveCount = "-1";
        orangeMoveCount = "-1";
        purpleMoveCount = "-1";
        yellowMoveCount = "-1";
        greenMoveCount = "-1";
        redMoveCount = "-1";
        pinkMoveCount = "-1";
        normalHcCount = "-1";
        blueHcCount = "-1";
        orangeHcCount = "-1";
        purpleHcCount = "-1";
        yellowHcCount = "-1";
        greenHcCount = "-1";
        redHcCount = "-1";
        pinkHcCount = "-1";
        normalGiftCount = "-1";
        blueGiftCount = "-1";
        orangeGiftCount = "-1";
        purpleGiftCount = "-1";
        yellowGiftCount = "-1";
        greenGiftCount = "-1";
        redGiftCount = "-1";
        pinkGiftCount = "-1";
        normalTimeCount = "-1";
        blueTimeCount = "-1";
        orangeTimeCount = "-1";
        purpleTimeCount = "-1";
        yellowTimeCount = "-1";
        greenTimeCount = "-1";
        redTimeCount = "-1";
        pinkTimeCount = "-1";
        frogMoveCount = "-1";
        normalLockCount = "-1";
        blueLockCount = "-1";
        orangeLockCount = "-1";
        purpleLockCount = "-1";
        yellowLockCount = "-1";
        greenLockCount = "-1";
        redLockCount = "-1";
        pinkLockCount = "-1";
        objectiveInstruction = null;
        skip = false;
        starSet = 0;
        sugerCrushHelpDone = false;

        playLandSound = true;
        rainbowUsedWithoutTapInLevel = false;
        tornedo = null;
        satOnScreen = false;
        powerGenerated = false;
        matches = 0;
        webBlastLowDone = false;
        webBlastHighDone = false;
        wallnutBreakFullDone = false;
        wallnutBreakHalfDone = false;
        haveMatch = false;
        splashDone = false;
        hitCount = 0;
        speedCount = 0.6f;
        fishCollectCombo = 1;
        movepos = 0.15f;
        animTime = 0.5f;
        scaleTime = 1;
        easeString1 = string.Empty + iTween.EaseType.easeInBack;
        easeString2 = string.Empty + iTween.EaseType.linear;
        countForAdding = 0;
        curruntCountForAdding = 0;
        x = 0;
	#endregion Bool
	#region Rainbow
	onFireOn = false;
        onFireUsedInLevel = false;
        instantOnFireUsedInLevel = false;
        bombPowerUsedInLevel = false;
        swapPowerUsedInLevel = false;
        scissorPowerUsedInLevel = false;
        onFireTime = 7;
        onFireInAppTime = 4;
        dragonModel = null;
        BlackBgForOnFire = null;
        discoLights = null;
        flashLT = null;
        flashR = null;
        glliter = null;
        discoSound = null;
        shuffling = false;
        soundnumber = 0;
        discoBallSoundDone = false;

        frogfaceanimationcalled = true;
        IsEggAnimationCalled = false;
        monsterOnBoard = false;
        angelMoveSoundPlayed = false;
        devilMoveSoundPlayed = false;
        frogJumpCalled = false;
        powerUseMultiplier = 1;
        ShowTournamentParticle = false;
        #endregion Rainbow
    }

    public void ResetAllLists ()
    {
        completedPrincess.Clear ();
        colsWithRays.Clear ();
        rowsWithRays.Clear ();
        orderNo.Clear ();
        orderCounts.Clear ();
        topNo.Clear ();
        topCounts.Clear ();
        topInterval.Clear ();
        topCounter.Clear ();
        topCounterId.Clear ();
        swipeRowId.Clear ();
        swipeRowDirection.Clear ();
        swipeRowInterval.Clear ();
        swipeColId.Clear ();
        swipeColDirection.Clear ();
        swipeColInterval.Clear ();
        affectedColumns.Clear ();
        surprisePowerCountList.Clear ();
        ColorBlastCountList.Clear ();
        LockCountList.Clear ();
        surprisePowersList.Clear ();
        surprisePowersProb.Clear ();
        candyBagPowersList.Clear ();
        candyBagPowersProb.Clear ();
        posBugSurprise.Clear ();
        posBugSurpriseProb.Clear ();
        negBugSurprise.Clear ();
        negBugSurpriseProb.Clear ();
        downgradedBlocks.Clear ();
        downgradedSticks.Clear ();
        EmptyBlockTopStack.Clear ();
        EmptyBlockTopStackTemp.Clear ();
        affectedBlockTemp.Clear ();
        matchedBlock.Clear ();
        affectedBlock.Clear ();
		InfectedBlocks.Clear ();
        _BlockList.Clear ();
        princessBlocks.Clear ();
        princessBlocksList.Clear ();
        groupOfStick.Clear ();
        LockContainer.Clear ();
        bugContainer.Clear ();
        eggContainer.Clear ();
        allBombCounter.Clear ();
        colorBlastContainer.Clear ();
        surprisePowerCandyContainer.Clear ();
        rainbowList.Clear ();
        generateColorBlast.Clear ();
        locksReadyToBlast.Clear ();
        generateSurprisePower.Clear ();
        destroyedObject.Clear ();
        _GarbageList.Clear ();
        _StaticList.Clear ();
        FishObjects.Clear ();
        FrogObjects.Clear ();
        fromTopIdToFall.Clear ();
        affectedEggInThisMove.Clear ();
        bugsNotToReset.Clear ();
        objectDList.Clear ();
        checkedForAdding.Clear ();
        columnWithUpdate.Clear ();
        doneFromTopForMove.Clear ();
        _col_1_List.Clear ();
        ingExit.Clear ();
        ingEntryColumns.Clear ();
        ingList.Clear ();
        ingReadyToGet.Clear ();
        objAList.Clear ();
    }
    #endregion
}
