/*
 * Declares the state of the GamePlay MonoBehaviour: a static instance slot, Inspector-assigned
 * audio clips plus one animation clip and one easing setting, and many flags, counters, interval
 * values and UI references. Public fields marked HideInInspector stay reachable from other scripts
 * and are still serialized by Unity, while the private ones start at their C# defaults (false, 0
 * or null) each time the component is created. The Debug and Random aliases below pick the
 * UnityEngine types, because the System.Diagnostics and System imports would otherwise make both
 * names ambiguous.
 */
using UnityEngine;
using System;
using DG.Tweening;
using UnityEngine.UI;
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;


public partial class GamePlay : MonoBehaviour
{
    /// <summary>
    /// Static, so one slot is shared by every GamePlay component and holds null until something
    /// assigns it; if the component it refers to is destroyed, Unity's overloaded equality reports
    /// the reference as null even though it still points to the object.
    /// </summary>
    public static GamePlay instance;

    #region  Audio Clip Variables

    /// <summary>
    /// An AnimationClip rather than an AudioClip despite its region name; like the clips below it
    /// is a public serialized field, so its value comes from the Inspector or from a runtime
    /// assignment.
    /// </summary>
    public AnimationClip CurrentAnim;
    /// <summary>
    /// Every public AudioClip here is serialized and set per scene or prefab in the Inspector; a
    /// clip that is never assigned there stays null.
    /// </summary>
    public AudioClip WrapperPowerGenerateClip;
    public AudioClip ChocolatePowerGenerateClip;
    public AudioClip StripePowerGenerateClip;
    public AudioClip WrapBlastClip;
    public AudioClip ButterflyAnimClip;
    public AudioClip ButterflyAnimClip2;
    public AudioClip MatchClip;
    public AudioClip MatchClipCollect;
    public AudioClip MatchClipFiveRemain;
    public AudioClip StripeBlastClip5;
    public AudioClip WrongMatchClip;
    public AudioClip LandClip;
    public AudioClip ShuffleClip;
    public AudioClip BambooBreak;
    public AudioClip collectPunch;
    /// <summary>
    /// collectPunch through collectPunch5 are six separate fields rather than an array, so any code
    /// choosing among them has to name each one.
    /// </summary>
    public AudioClip collectPunch1;
    public AudioClip collectPunch2;
    public AudioClip collectPunch3;
    public AudioClip collectPunch4;
    public AudioClip collectPunch5;
    public AudioClip introSound1;
    public AudioClip glassBreakDouble;
    public AudioClip glassBreakSingle;
    public AudioClip honeyCombBlastSound;
    public AudioClip honeyCombSplash;
    public AudioClip pipe1;
    public AudioClip pipe2;
    public AudioClip pipe3;
    public AudioClip surprisePowerGenerated;
    public AudioClip surprisePowerBoxBreak;
    public AudioClip surprisePowerTear;
    public AudioClip wallnutBreakFull;
    public AudioClip wallnutBreakHalf;
    public AudioClip webBlastLow;
    public AudioClip webBlastHigh;
    public AudioClip lightingSound;
    public AudioClip KeyHitLock;
    public AudioClip starApear;
    public AudioClip powerSound;
    public AudioClip shuffleDone;
    public AudioClip objectiveInst;
    public AudioClip lockMove;
    public AudioClip lockBlast;
    public AudioClip rainbowRotate;
    public AudioClip meteorSound;
    public AudioClip meteorHitBlast;
    public AudioClip shuffle1;
    public AudioClip shuffle2;

    public AudioClip potli1;
    public AudioClip potli2;

    public AudioClip merryChristmas;
    public AudioClip satisfaction1;
    public AudioClip snowman;
    public AudioClip checkedd;
    public AudioClip shuffleTextSound;
    public AudioClip girlThink;
    public AudioClip objGoingOnTop;
    public AudioClip BirdCollect1;
    public AudioClip BirdCollect2;
    public AudioClip BirdCollect3;
    public AudioClip BirdGoingUp1;
    public AudioClip BirdGoingUp2;
    public AudioClip BirdGoingUp3;
    public AudioClip partyTime;
    public AudioClip goodBugHitSound;
    public AudioClip badBugHitSound;
	public AudioClip slLayer1;
	public AudioClip slLayer2;
	public AudioClip slLayer3;
	public AudioClip slLayer4;
	public AudioClip slLayer5;
	public AudioClip slLayer6;
	public AudioClip powerBackgroundSound;
	public AudioClip gameplayBackgroundSound;
	public AudioClip wobbleToyPlateBreak;
	public AudioClip wobbleToyCollect;
	public AudioClip CannonFireSound;
	public AudioClip CannonBallMovingSound;
	public AudioClip BakeIngredientSound;
	public AudioClip IngCollectSound;
	public AudioClip ringggBulbBlink;
	public AudioClip ringggBlast;
	public AudioClip ringggPowerGenerate;
	public AudioClip SwapPowerTap;
	public AudioClip SwapPowerSwap;
	public AudioClip XmasGlassBreak12;
	public AudioClip XmasGlassBreak3;
	public AudioClip XmasBallGoing;
	public AudioClip CandyBagMatch;
	public AudioClip CandyBagGoingToPortal;
	public AudioClip CandyBagShock;
	public AudioClip CandyBagDown;
	public AudioClip positiveAreaPowerGeneration;
	public AudioClip bubbleFishBlowingBubble;
	public AudioClip bubbleFishLayerBreak;
	public AudioClip bubbleFishBubblePop;
	public AudioClip bubbleFishBubbleAttack;
	public AudioClip bubbleFishHit;
	public AudioClip bubbleFishKilled;
	public AudioClip bubbleFishLayerMake;
	public AudioClip cookieDrag;
	public AudioClip movePlusSound1;
	public AudioClip movePlusSound2;
	/// <summary>
	/// The easing enum from the iTween library; being public and visible, it is chosen in the
	/// Inspector, and until then it holds the enum member whose value is zero.
	/// </summary>
	public iTween.EaseType easeType;

    #endregion

    #region  Variables

    /// <summary>
    /// Private and without SerializeField, so none of these fields are stored in scene or prefab
    /// data; each starts as false, 0 or null on every new component.
    /// </summary>
    private bool finishMoveCalled;
    private GameObject rays;
    private bool checkAgainAfterMove;
    private bool keepOn;
    private bool ping;
    private bool shownBlackBg;
    private bool matchStage;
    [HideInInspector]
    public bool alternateLevelLoaded;
    private Transform ObjectiveRootContainer;
    [HideInInspector]
    public bool canBeSwiped;
    [HideInInspector]
    public bool noMatchCase;
    [HideInInspector]
    public bool fillPrincess;
    [HideInInspector]
    public int totalJelly;
    [HideInInspector]
    public int totalStone;
    [HideInInspector]
    public int totalPrincess;
    [HideInInspector]
    public int totalIng;
    [HideInInspector]
    public bool gameOver;
    [HideInInspector]
    public bool gameComplete;
    [HideInInspector]
    public bool sugerCrushComplete;
    [HideInInspector]
    public bool askedOnce;
    [HideInInspector]
    public int jellyCounter;
    [HideInInspector]
    public int stoneCounter;
    [HideInInspector]
    public int princessCounter;
    [HideInInspector]
    public int ingCounter;
    [HideInInspector]
    public int onFireCounter;
    [HideInInspector]
    public int onFireCondition;
    [HideInInspector]
    public int randomColorForOnFire;
    /// <summary>
    /// Private, unserialized counters, so each begins at 0 whenever the component is created.
    /// </summary>
    private int newCandyCounter;
    private int candy1Counter;
    private int candy2Counter;
    private int candy3Counter;
    private int candy4Counter;
    private int candy5Counter;
    private int candy6Counter;
    private int candy7Counter;
    /// <summary>
    /// One int for each unordered pair among stripe, wrap, choc and spec, each kind paired with
    /// itself too: four kinds give 4 + 3 + 2 + 1 = 10 fields, ending at specSpec.
    /// </summary>
    private int stripeStripe;
    private int stripeWrap;
    private int stripeChoc;
    private int stripeSpec;
    private int wrapWrap;
    private int wrapChoc;
    private int wrapSpec;
    private int chocChoc;
    private int chocSpec;
    private int specSpec;
    private int stripeCounter;
    private int wrapCounter;
    private int chocolateCounter;
    private int surprisePowerCandyCounter;
    private int ObjectBreakCounter;
    private int specialCounter;
    private int colorBlastCounter;
    private int keyCounter;
    private int lockCounter;
    private int bugPosCounter;
    private int bugNegCounter;
    private int eggPosCounter;
    private int eggNegCounter;
    private int objBCounter;
    private int objACounter;
    private int sixLayerCounter;
    private int ringggCounter;
    private int parachuteCounter;
    private int candyBagCounter;
    private int bubbleFishCounter;
    private int candy1Display;
    private int candy2Display;
    private int candy3Display;
    private int candy4Display;
    private int candy5Display;
    private int candy6Display;
    private int candy7Display;
    /// <summary>
    /// These first four help stage ints are private, while most help stage fields after them are
    /// public and hidden, so only the latter can be read or written by other scripts.
    /// </summary>
    private int helpMatch3Stage;
    private int helpMatchJellyStage;
    private int helpJellyStage;
    private int helpColorBlastStage;
    [HideInInspector]
    public int helpObjectBreakStage;
    [HideInInspector]
    public int helpKeyLockStage;
    [HideInInspector]
    public int helpApple;
    [HideInInspector]
    public int helpGlassBreakStage;
    [HideInInspector]
    public int helpSixLayerStage;
    [HideInInspector]
    public int helpTeddyStage;
    [HideInInspector]
    public int helpRocketStage;
    [HideInInspector]
    public int helpBigBombStage;
    [HideInInspector]
    public int helpMatchToyStage;
    [HideInInspector]
    public int helpDragonStage;
    [HideInInspector]
    public int helpBugStage;
    [HideInInspector]
    public int helpDevilStage;
    [HideInInspector]
    public int helpCrystalBall;
    [HideInInspector]
    public int helpSpiderStage;
    [HideInInspector]
    public int helpCandyBug;
    [HideInInspector]
    public int helpPositiveArea;
    private int contPowerCount;
    private int moveTimeCounter;
    [HideInInspector]
    public int TotalColumnCount;
    [HideInInspector]
    public int TotalRowCount;
    [HideInInspector]
    public int TouchSwipeDirection;
    [HideInInspector]
    public int rockInterval;
    [HideInInspector]
    public int posBugInterval;
    [HideInInspector]
    public int negBugInterval;
    [HideInInspector]
    public int spiderInterval;
    [HideInInspector]
    public int levelScore;
    [HideInInspector]
    public int helpSurprisePowerStage;
    [HideInInspector]
    public int helpMatch4Stage;
    [HideInInspector]
    public int helpMatchLTStage;
    [HideInInspector]
    public int helpBombPowerStage;
    [HideInInspector]
    public int helpHammerPowerStage;
    [HideInInspector]
    public int helpMatchStripeWrapStage;
    [HideInInspector]
    public int helpMatchMixtureStage;
    [HideInInspector]
    public int helpMatchGiftStage;
    /// <summary>
    /// Private, unlike the public help stage fields around it, so other scripts cannot reach it.
    /// </summary>
    private int helpTeleportStage;
    [HideInInspector]
    public bool helpMatchStripeWrapBool;
    [HideInInspector]
    public int helpMatchSpecialWrap;
    [HideInInspector]
    public int helpRainbowMatchStage;
    [HideInInspector]
    public int helpPowerSwapStage;
    [HideInInspector]
    public int helpPowerTriggerStage;
    [HideInInspector]
    public int helpPowerWrapStage;
    [HideInInspector]
    public int helpPowerOpenGiftStage;
    [HideInInspector]
    public int helpPowerShuffleStage;
    [HideInInspector]
    public int helpPowerOnFireStage;
    [HideInInspector]
    public int helpPowerRainbowStage;
    [HideInInspector]
    public int helpMatch5Stage;

    /// <summary>
    /// Not serialized, so it is null until code assigns it, and anything reached through it needs
    /// that assignment first.
    /// </summary>
    private GameProcess gameProcess;

    [HideInInspector]
    public int starsInLevel;

    #region New Level Objective Coding

    /// <summary>
    /// These UI references are private and unserialized, so none can be wired in the Inspector;
    /// each stays null until code assigns it.
    /// </summary>
    private GameObject BlackBgDynamic;
    private Transform scoreProgress; // score bar
    private Text ingTxt;
    private Text princessTxt; // princess objective text
    private Text jellyTxt; // jelly or strawberry Text
    private Text stoneTxt; // stone Text
    /// <summary>
    /// Text is the uGUI component from UnityEngine.UI; these fields default to null like the others
    /// in this region.
    /// </summary>
    private Text candy1Txt;
    private Text candy2Txt;
    private Text candy3Txt;
    private Text candy4Txt;
    private Text candy5Txt;
    private Text candy6Txt;
    private Text candy7Txt;
    private Text stripeStripeTxt;
    private Text stripeWrapTxt;
    private Text stripeChocTxt;
    private Text stripeSpecTxt;
    private Text wrapWrapTxt;
    private Text wrapChocTxt;
    private Text wrapSpecTxt;
    private Text chocChocTxt;
    private Text chocSpecTxt;
    private Text specSpecTxt;
    private Text stripeTxt;
    private Text wrapTxt;
    private Text chocTxt;
    private Text surPowTxt;
    private Text objBreakTxt;
    private Text colBlastTxt;
    private Text keyTxt;
    private Text lockTxt;
    private Text specTxt;
    private Text bugPosTxt;
    private Text bugNegTxt;
    private Text eggPosTxt;
    private Text eggNegTxt;
    private Text objBTxt;
    private Text objATxt;
    private Text sixLayerTxt;
    private Text ringggTxt;
    private Text parachuteTxt;
    private Text candyBagTxt;
    private Text bubbleFishTxt;

    #endregion
    #endregion

    private GameObject objectiveInstruction;
    private bool skip;
    /// <summary>
    /// Public but hidden, so a reference to a SantaStarAnim can be assigned by other scripts or
    /// kept from serialized data, but not dragged in through the Inspector.
    /// </summary>
    [HideInInspector]
    public SantaStarAnim santaAnim;
    /// <summary>
    /// A float that defaults to 0 until assigned.
    /// </summary>
    [HideInInspector]
    public float aspectDiff;
    [HideInInspector]
    public bool helpLevel;
    [HideInInspector]
    public bool helpIsOn;

    private int starSet;

    [HideInInspector]
    public bool sugerCrushHelpDone;
    [HideInInspector]
    public bool rainbowUsedWithoutTapInLevel;
    private int episodeNo;
    private GameObject tornedo;
    [HideInInspector]
    public bool onFireBarFull;
    [HideInInspector]
    private Transform dragonBar; // for dragon
    /// <summary>
    /// TextMesh is the world-space text component, unlike the UI Text fields above, so it renders
    /// in the scene rather than on a Canvas.
    /// </summary>
    [HideInInspector]
    private TextMesh dragonBarValue; // for dragon
    [HideInInspector]
    public int topSpiderCounter;
    [HideInInspector]
    public int topSpiderAddMove;
    [HideInInspector]
    public int topSpiderAddCounter;
    /// <summary>
    /// Three ints with the same shape as the three topSpider fields above, all public, hidden and 0
    /// by default.
    /// </summary>
    [HideInInspector]
    public int topBubbleFishCounter;
    [HideInInspector]
    public int topBubbleFishAddMove;
    [HideInInspector]
    public int topBubbleFishAddCounter;
    [HideInInspector]
    public int bubbleFishInterval;
    /// <summary>
    /// Public and hidden, so other scripts can change it directly; it starts at 0 unless serialized
    /// data sets another value.
    /// </summary>
    [HideInInspector]
    public int TournamentBlastCounter;
    [HideInInspector]
    public bool ShowTournamentParticle;
    /// <summary>
    /// Private, so it resets to 0 for every new component.
    /// </summary>
    private int blast5x5Count;

    #region Additional Variables
    /// <summary>
    /// Public hidden bool, false by default; the private fields after it in this region are
    /// unserialized and start at false or 0.
    /// </summary>
    [HideInInspector]
    public bool satOnScreen;
    private bool isSantaAnimStart;
    private bool powerGenerated;
    private int matches;
    private bool webBlastLowDone;
    private bool webBlastHighDone;
    private bool wallnutBreakFullDone;
    private bool wallnutBreakHalfDone;
    private bool isWrapSoundCounterRunning;
    private bool haveMatch;
    private bool specialCaseCalled;
    private bool updatingInProgress;
    private bool splashDone;
    private int hitCount;
    private int wrapBlast;
    private int stripeBlast;
    private int spiderKilledInSingleMove;
    private int countForAdding;
    private int curruntCountForAdding;
    private int x;
    #endregion

    #region onFire

    [HideInInspector]
    public bool onFireOn;
    [HideInInspector]
    public bool onFireUsedInLevel;
    [HideInInspector]
    public bool instantOnFireUsedInLevel;
    [HideInInspector]
    public bool bombPowerUsedInLevel;
    [HideInInspector]
    public bool swapPowerUsedInLevel;
    [HideInInspector]
    public bool scissorPowerUsedInLevel;
    /// <summary>
    /// Private GameObject references, null until assigned in code; once the object behind one is
    /// destroyed, Unity's equality check treats the field as null.
    /// </summary>
    private GameObject dragonModel;
    private GameObject BlackBgForOnFire;
    private GameObject discoLights;
    private GameObject flashLT;
    private GameObject flashR;
    private GameObject glliter;
    private GameObject discoSound;
    private bool shuffling;
    private int soundnumber;
    private bool discoBallSoundDone;
    private bool IsEggAnimationCalled;
    private bool monsterOnBoard;
    private bool spiderLaugh;
    private bool angelMoveSoundPlayed;
    private bool devilMoveSoundPlayed;

    #endregion
    /// <summary>
    /// Private bool declared after the regions; it starts as false on each new component.
    /// </summary>
    private bool frogJumpCalled;
}
