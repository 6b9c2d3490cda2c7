/*
 * Drives the level map screen. When it is enabled, it works out which episode holds the last
 * unlocked level and subscribes to gift-event, tournament, trophy and orientation events. It then
 * starts StateManager, which loads level data and picks either the per-episode map or a themed
 * tournament map. StateManager marks each level node as enabled or locked with its stars and
 * number, moves the frame to the current level, and opens at most one queued popup. The
 * EpisodeData flags are shared by these coroutines and cleared by Resetdata once a pass finishes.
 * Gift boxes are placed after the map settles, and the tournament popup check runs after them.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LannoLin.Controllers;
using System.Linq;

/// <summary>
/// Scene component reached through the static instance. Most popup methods act only when
/// StackManager's top screen is this object (or is named "EpisodeScreen"), so popups are not
/// stacked over other screens.
/// </summary>
public class EpisodeScreenManager : MonoBehaviour
{
    /// <summary>
    /// Holds the current episode number and the _unlockLevel, _unlockEpisode, _callBoostScreen and
    /// _swapEpisode flags read across the state pass. It is replaced by a new object in Awake and
    /// again in LoadEpisodeDataIfNull when level data has to be loaded.
    /// </summary>
    public EpisodeLevelData EpisodeData;
    public List<EpisodeLevelPath> LevelPathData;
    /// <summary>
    /// Set only by the first Awake, so a later copy keeps the earlier one as instance.
    /// SetLevelGiftboxesWithDelay, ControlPath and LoadEpisodeDataIfNull read EpisodeData through
    /// it.
    /// </summary>
    public static EpisodeScreenManager instance;
    /// <summary>
    /// SetEpisodeEnvironment rebinds both containers, either to the normal "EpisodeScreen-Content"
    /// tree or to a themed tournament tree. Node paths differ between them:
    /// "LevelContainer_Epi{n}/Level-{k}" on the normal map and "LevelContainer/Level-{k}" on the
    /// tournament map.
    /// </summary>
    public Transform _container_episodeContent;
    public Transform _container_episodeLevel;
    /// <summary>
    /// p_currentLevel is the highlight on the current node. FillData moves it under that node's
    /// enable panel, and StateManager moves it back under this transform before the content is
    /// rebuilt.
    /// </summary>
    public Transform p_levelUnlock, p_currentLevel;
    public Transform p_starParticle;

    /// <summary>
    /// The frame that travels along the level path. Its SetPositionForFrame, MoveToPath and
    /// SetFrameOnEpisodeUnlock coroutines are started by name on it and awaited here, so each step
    /// waits for the move to finish.
    /// </summary>
    public EpisodeScreenFrameMove _movingObject;
    /// <summary>
    /// When true, LevelUnlockAnimation scrolls the normal map to the current level. Awake sets it
    /// to true.
    /// </summary>
    public bool isCalledLevelAnimation = true;
    public Sprite img_currentLevel,img_unlockedLevel;
    public Sprite[] star;
    public Sprite Paging_disable, paging_enable;
    public Transform Paging_panel;
    public Transform NextButtonPress, PreviousButtonPress;

    /// <summary>
    /// Gift boxes spawned by SetLevelGiftboxesWithDelay. SetLevelGiftboxes destroys every entry
    /// before placing a new set.
    /// </summary>
    List<GameObject> levelGiftBoxes = new List<GameObject>();
    /// <summary>
    /// Together with isFromGamePlay, selects the spot-ad and theme-sale branch in OtherPopupCode.
    /// </summary>
    public bool isSpotAdVisible;
    public GameObject targetObj;
    /// <summary>
    /// Cleared at the end of OpenBoostScreen, OtherPopupCode and OnDisable. While set,
    /// LevelUnlockAnimation scrolls to the level just played rather than snapping to the top.
    /// </summary>
    public bool isFromGamePlay;
    /// <summary>
    /// While true, ControlPath leaves MovingObject where it is. Each unlock animation pass sets it
    /// back to false.
    /// </summary>
    public bool isForFrame;
    /// <summary>
    /// Instantiated by SetNewParent as the "photo" and "photo_chk" markers used to measure where
    /// each path segment ends.
    /// </summary>
    public Transform PathTemplate;

    public Transform btn_5LevelTournament;
    public Transform btn_10LevelTournament;
    public Transform btn_TrophyTournament;

    /// <summary>
    /// Number of tournament levels to roll back. A value above zero sends StateManager into
    /// ResetLevelProgressForEvent, and AfterResetLevelProgress sets it back to 0 so the next pass
    /// takes the normal path.
    /// </summary>
    public int ResetEventProgress = 0;
    public AudioClip EventCheckMarkLevelAudio;

    public AudioClip LifeParticleSound, LifeParticleSound_1;

    /// <summary>
    /// Copied from TournamentManager.IsTournamentLevelRunning at the start of each StateManager
    /// pass. While true, gift events and gift boxes are suppressed, and so are the tournament
    /// start, close and win screens raised through this class.
    /// </summary>
    public bool isEventLevel;

    /// <summary>
    /// True while gift boxes are being placed. TournamentController_OnTournamentScreenStatus
    /// ignores events during that time.
    /// </summary>
    private bool isGiftAnimationRunning;
    /// <summary>
    /// Guard that lets only one event scroll tween run at a time. OnEventSAcrollComplete releases
    /// it about one second after the tween starts.
    /// </summary>
    private bool ScrollCalled;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        // A fresh data object on every Awake, so no flags survive from an earlier instance.
        EpisodeData = new EpisodeLevelData();
        isCalledLevelAnimation = true; 
    }

    void OnEnable()
    {
        // The episode number must be set before StateManager starts, because FillData,
        // SetLevelGiftboxesWithDelay and ControlPath index containers by it.
        EpisodeData._currentEpisodeNumber = UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.LastUnlokedLevel);
        isGiftAnimationRunning = false;
        // Orientation stays locked until an unlock animation ends, when StateManager,
        // AfterResetLevelProgress or StartEpisodeAfterUnlockAnimation call UnlockOrientation.
        OrientationDetector.instance.LockOrientation();
        if (_container_episodeLevel.Find("border-epi2") != null)
        {
            _container_episodeLevel.Find("border-epi2").GetComponent<EnableEpisodes>().EnableLowerEpisodes();
        }


        // StartCoroutine runs StateManager up to its first yield right away. Input is therefore
        // already disabled before the event handlers below are attached.
        StartCoroutine(StateManager());

        LevelGiftEventController.OnLevelGiftEventStarted += LevelGiftEventController_OnLevelGiftEventStarted;
        LevelGiftEventController.OnLevelGiftEventCompleted += HandleOnLevelGiftEventCompleted;
        LevelTournamentManager.OnTournamentStartEvent += LevelTournamentManager_OnTournamentStartEvent;
        OrientationDetector.OnOrientationChanged += OnOrientationChangedEvent;
        TrophyTournamentManager.TrophyTournamentStartStopEvent += TrophyTournamentManager_TrophyTournamentStartStopEvent;
        // Applies the trophy tournament's current state at once. The subscription alone only
        // reports later start and stop changes.
        TrophyTournamentManager_TrophyTournamentStartStopEvent(Singleton<TrophyTournamentManager>.Instance.isTrophyRunning);

        // At most one level tournament button is shown, and Level_5 takes precedence over
        // Level_10. Both buttons are hidden when no tournament is active or its timer has run out.
        if(Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Count>0 && Singleton<LevelTournamentTimer>.Instance.RemainingTime>0)
        {
            if (Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Contains(TournamentTypes.Level_5))
                btn_5LevelTournament.gameObject.SetActive(true);
            else if (Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Contains(TournamentTypes.Level_10))
                btn_10LevelTournament.gameObject.SetActive(true);
        }
        else
        {
            btn_5LevelTournament.gameObject.SetActive(false);
            btn_10LevelTournament.gameObject.SetActive(false);
        }
        Bg_Sound.instance.StartEpisodeSound();

        // Subscribed last, and removed in OnDisable together with the other five handlers.
        TournamentController.OnTournamentScreenStatus += TournamentController_OnTournamentScreenStatus;
    }

    private void TrophyTournamentManager_TrophyTournamentStartStopEvent(bool status)
    {
        // The trophy button simply follows the running state passed by the event.
        btn_TrophyTournament.gameObject.SetActive(status);
    }

    private void OnOrientationChangedEvent(ScreenOrientation obj)
    {
        // Only the themed tournament map needs re-scrolling after a rotation. It is started by
        // name so it can also be stopped by name.
        if(isEventLevel)
            StartCoroutine("EventEpisodeScroll");
    }

    /// <summary>
    /// arg1 is not used. The buttons follow the current active tournament list, and both are hidden
    /// whenever status is false or no level tournament is running by name.
    /// </summary>
    public void LevelTournamentManager_OnTournamentStartEvent(TournamentTypes arg1, bool status)
    {
        if (Singleton<TournamentManager>.Instance.GetCurrentRunningLevelTournamentName()!=string.Empty)
        {
            if (status)
            {
                if (Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Contains(TournamentTypes.Level_5))
                    btn_5LevelTournament.gameObject.SetActive(true);
                else if (Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Contains(TournamentTypes.Level_10))
                    btn_10LevelTournament.gameObject.SetActive(true);
            }
            else
            {
                btn_5LevelTournament.gameObject.SetActive(false);
                btn_10LevelTournament.gameObject.SetActive(false);
            }
        }
        else
        {
            btn_5LevelTournament.gameObject.SetActive(false);
            btn_10LevelTournament.gameObject.SetActive(false);
        }

        // The start popup opens only when this screen is on top and the "LevelTournamentPopup" key
        // is absent. SetEpisodeEnvironment writes that key when it shows the tournament map, so
        // after that this popup no longer comes up from here.
        if (StackManager.instance.PeekScreen() != null &&  StackManager.instance.PeekScreen().name == transform.name && !PlayerPrefs.HasKey("LevelTournamentPopup") && Singleton<TournamentManager>.Instance.GetCurrentRunningLevelTournamentName() != string.Empty)
        {
            // Blocks taps for one second while the popup spawns.
            InputController.instance.DisableInputForDelay(1.0f);

            if (Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Contains(TournamentTypes.Level_5))
                StackManager.instance.SpawnUIScreen("LevelTournament_5_Start");
            else
                StackManager.instance.SpawnUIScreen("LevelTournament_10_Start");
        }
    }


    private void LevelGiftEventController_OnLevelGiftEventStarted()
    {
        // Requires this screen on top, no tournament map and no pending boost queue. Clearing
        // doShowStartScreen stops CheckForTournamentPopup, OpenBoostScreen and OtherPopupCode from
        // opening the same start screen again.
        if (StackManager.instance.PeekScreen() != null && StackManager.instance.PeekScreen().name == gameObject.name && !isEventLevel && !EpisodeData._callBoostScreen)
        {
            InputController.instance.EnableInput();
            Singleton<LevelGiftEventController>.Instance.doShowStartScreen = false;
            StackManager.instance.SpawnUIScreen("LevelGiftEventStart");
        }
    }

    private void HandleOnLevelGiftEventCompleted()
    {
        // Compares against the literal name "EpisodeScreen" rather than this object's name. Unlike
        // the close branch in OpenBoostScreen, doShowCloseScreen stays set here.
        if (StackManager.instance.PeekScreen() != null && StackManager.instance.PeekScreen().name == "EpisodeScreen" && !isEventLevel && !EpisodeData._callBoostScreen && Singleton<LevelGiftEventController>.Instance.doShowCloseScreen)
        {
            InputController.instance.DisableInputForDelay(1.0f);
            StackManager.instance.SpawnUIScreen("LevelGiftEventClose");
        }
    }

    /// <summary>
    /// Runs at the end of every SetLevelGiftboxesWithDelay call. When both are pending, the gift
    /// event start screen wins over the tournament start screen, and neither opens on the
    /// tournament map.
    /// </summary>
    public void CheckForTournamentPopup()
    {
        InputController.instance.DisableInputForDelay(1.5f);

        if (StackManager.instance.PeekScreen() != null && StackManager.instance.PeekScreen().name == transform.name)
        {
            if (Singleton<LevelGiftEventController>.Instance.doShowStartScreen && !isEventLevel)
            {
                Singleton<LevelGiftEventController>.Instance.doShowStartScreen = false;
                StackManager.instance.SpawnUIScreen("LevelGiftEventStart");
            }
            else if (Singleton<TournamentController>.Instance.doShowStartScreen && !isEventLevel)
            {
                ShowTournamentStartScreen();
            }
        }
    }

    /// <summary>
    /// Reruns the whole state pass half a second after being started, so the map is redrawn from
    /// current profile data.
    /// </summary>
    public IEnumerator callStatemanagerafterFBSync()
    {
        yield return new WaitForSeconds(0.5f);
        StartCoroutine(StateManager());
    }
    // Use this for initialization
    void Start()
    {
        // targetObj is used as a probe: it is moved to a level node's world position, and its
        // anchoredPosition then gives the scroll offset that brings that node into view.
        targetObj = transform.Find("EpisodeScreen-Content/targetObj").gameObject;

        // Theme sale needs last unlocked level above 2, a session count above DisplaySession, and
        // a shown-count (stored under the sale name plus "Count") below currentSaleCount.
        // OpenThemeSale checks the count again after the delay.
        if (UserProfile.LastUnlokedLevel > 2 && Paying_NonPayingMangaer.instance != null && Paying_NonPayingMangaer.instance.Session > Paying_NonPayingMangaer.instance.DisplaySession && PlayerPrefs.GetInt(UserProfile.instance.currentSale + "Count", 0) < UserProfile.instance.currentSaleCount)
        {
            Invoke("OpenThemeSale", 1.5f);
        }
    }


    void OpenThemeSale()
    {
        // Shows the sale only if this screen is still on top 1.5 seconds after Start.
        if (StackManager.instance.PeekScreen().name == this.name)
        {
            InputController.instance.DisableInputForDelay(1f);
            if (PlayerPrefs.GetInt(UserProfile.instance.currentSale + "Count", 0) < UserProfile.instance.currentSaleCount)
            {
                StackManager.instance.SpawnUIScreen("ThemeSale_Single");
            }
        }
    }

    void OnDisable()
    {
        // Resets the scroll: the container's tween end value and its position both go back to
        // (0,0), so the next open starts at the top of the map.
        EpisodeData._unlockLevel = false;
        if (_container_episodeLevel.GetComponent<DOTweenAnimation>() != null)
        {
            _container_episodeLevel.GetComponent<DOTweenAnimation>().endValueV3 = new Vector3(0f, 0f, 0f);
            _container_episodeLevel.GetComponent<DOTweenAnimation>().CreateTween();
        }
        _container_episodeLevel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
        isFromGamePlay = false;
        // Hides the current-level highlight, unlock and star effects so none stay visible on the
        // next open.
        hideAnims();

        // Removes exactly the six handlers added in OnEnable, so a disabled screen does not react
        // to events.
        LevelGiftEventController.OnLevelGiftEventStarted -= LevelGiftEventController_OnLevelGiftEventStarted;
        LevelGiftEventController.OnLevelGiftEventCompleted -= HandleOnLevelGiftEventCompleted;
        LevelTournamentManager.OnTournamentStartEvent -= LevelTournamentManager_OnTournamentStartEvent;
        OrientationDetector.OnOrientationChanged -= OnOrientationChangedEvent;
        TrophyTournamentManager.TrophyTournamentStartStopEvent -= TrophyTournamentManager_TrophyTournamentStartStopEvent;
        TournamentController.OnTournamentScreenStatus -= TournamentController_OnTournamentScreenStatus;
    }

    private void TournamentController_OnTournamentScreenStatus(TournamentController.TournamentScreen obj)
    {
        // Tournament screens are held back on the tournament map, while another screen is on top,
        // while a boost queue is pending, and while gift boxes are still animating.
        if (!isEventLevel && StackManager.instance.PeekScreen() != null && StackManager.instance.PeekScreen().name == "EpisodeScreen" && !EpisodeData._callBoostScreen && !isGiftAnimationRunning)
        {
            if (obj == TournamentController.TournamentScreen.Open)
            {
                ShowTournamentStartScreen();
            }
            else if (obj == TournamentController.TournamentScreen.Close)
            {
                ShowTournamentCloseScreen();
            }
            else if (obj == TournamentController.TournamentScreen.Win)
            {
                ShowTournamentCompleteScreen();
            }
        }
    }

    void ShowTournamentCompleteScreen()
    {
        // Tournament winner screen. Like the start and close variants below, it needs no pending
        // episode unlock, no tournament map and MainMenu or EpisodeScreen on top. Clearing
        // isRewardpopupViewed also makes OpenBoostScreen and OtherPopupCode skip their reward
        // branch until the flag is set again.
        if (!EpisodeData._unlockEpisode && !isEventLevel)
        {
            if ((StackManager.instance.PeekScreen().name == "MainMenu" || StackManager.instance.PeekScreen().name == "EpisodeScreen"))
            {
                Singleton<TournamentController>.Instance.isRewardpopupViewed = false;
                StackManager.instance.SpawnUIScreen("Tournament_Winner");
            }
        }
    }

    public void ShowTournamentStartScreen()
    {
        // Only the start screen leaves isRewardpopupViewed untouched.
        if (!EpisodeData._unlockEpisode && !isEventLevel)
        {
            if ((StackManager.instance.PeekScreen().name == "MainMenu" || StackManager.instance.PeekScreen().name == "EpisodeScreen"))
            {
                StackManager.instance.SpawnUIScreen("TournamentStartScreen");
            }
        }
    }

    public void ShowTournamentCloseScreen()
    {
        // Clears isRewardpopupViewed like the winner screen before spawning the closed screen.
        if (!EpisodeData._unlockEpisode && !isEventLevel)
        {
            if ((StackManager.instance.PeekScreen().name == "MainMenu" || StackManager.instance.PeekScreen().name == "EpisodeScreen"))
            {
                Singleton<TournamentController>.Instance.isRewardpopupViewed = false;
                StackManager.instance.SpawnUIScreen("TournamentClosedScreen");
            }
        }
    }


    /// <summary>
    /// Same scroll reset as OnDisable, but without the null check on DOTweenAnimation.
    /// </summary>
    public void SetNativeTrans()
    {
        _container_episodeLevel.GetComponent<DOTweenAnimation>().endValueV3 = new Vector3(0f, 0f, 0f);
        _container_episodeLevel.GetComponent<DOTweenAnimation>().CreateTween();
        _container_episodeLevel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
    }

    public IEnumerator StateManager()
    {
        // Input stays off for the whole pass. It comes back through the timed DisableInputForDelay
        // calls near the end, or through the gift box placement.
        InputController.instance.DisableInput();

        // Same button rule as OnEnable, applied again because StateManager can also start from
        // callStatemanagerafterFBSync.
        if (Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Count > 0 && Singleton<LevelTournamentTimer>.Instance.RemainingTime > 0)
        {
            if (Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Contains(TournamentTypes.Level_5))
                btn_5LevelTournament.gameObject.SetActive(true);
            else if (Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Contains(TournamentTypes.Level_10))
                btn_10LevelTournament.gameObject.SetActive(true);
        }
        else
        {
            btn_5LevelTournament.gameObject.SetActive(false);
            btn_10LevelTournament.gameObject.SetActive(false);
        }

        // Read once here so every later step in this pass sees the same value.
        isEventLevel = Singleton<TournamentManager>.Instance.IsTournamentLevelRunning;

        // Moves the highlight out of the content tree before SetEpisodeEnvironment, which may
        // destroy and replace that tree.
        p_currentLevel.transform.SetParent(transform);
        p_currentLevel.gameObject.SetActive(false);
        // Waits for level data and, on first launch, for the one-time flag setup before anything
        // is drawn.
        yield return StartCoroutine(LoadEpisodeDataIfNull());

        if (isEventLevel)
        {
            EpisodeScreen.instance.DisableButtonForTournament();
        }
        else
        {
            EpisodeScreen.instance.enableButtonsAfterTournament();
        }

        // Hides key animation and rays on each checkpoint below the current episode. Example: in
        // episode 3, i takes 1 and 2, so ChkPoint1 and ChkPoint2 are cleared.
        for (int i = 1; i < UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.LastUnlokedLevel); i++)
        {
            Transform checkPoint = _container_episodeLevel.Find("ChkPoint" + i);
            if (checkPoint != null)
            {
                if (checkPoint.Find("key animation") != null)
                {
                    checkPoint.Find("key animation").gameObject.SetActive(false);
                }
                if (checkPoint.Find("checkpoint-rays") != null)
                {
                    checkPoint.Find("checkpoint-rays").gameObject.SetActive(false);
                }
            }
        }

        // May swap in the tournament or normal content, cancel a stale episode unlock, or play the
        // episode unlock animation.
        yield return StartCoroutine(SetEpisodeEnvironment(EpisodeData._currentEpisodeNumber)); 

        bool TournamentCompleted = false;
        if (UserProfile.instance.GetCurrentRunningSpecialTheme() != string.Empty)
        {
            // Counts levels of the running theme that have a score above zero. With totalLevels 5,
            // reaching theme level 5 with 5 scored levels marks the tournament complete.
            int StarCount = UserProfile.ThemelevelDetails.FindAll(o => (o.LevelScore > 0 && o.Theme == UserProfile.instance.GetCurrentRunningSpecialTheme())).Count();
            int maxLevels = Singleton<LevelTournamentManager>.Instance.CurrentTournamentDetails.totalLevels;

            if (UserProfile.Theme_LastUnlokedLevel >=  maxLevels && StarCount>= maxLevels)
            {
                TournamentCompleted = true;
                // A completed tournament clears all unlock and boost flags, so the pass below only
                // places the frame and then shows the complete popup.
                EpisodeData._unlockLevel = false;
                EpisodeData._unlockEpisode = false;
                EpisodeData._callBoostScreen = false;
            }
        }

        // && binds tighter than ||, so the pass is entered on the normal map, on a tournament map
        // with time left, or on any completed tournament even after its timer ran out.
        if (!isEventLevel || (isEventLevel && Singleton<LevelTournamentTimer>.Instance.RemainingTime > 0 || TournamentCompleted))
        {
            // A tournament map with a pending rollback skips the fill and goes to the else branch.
            if (!isEventLevel || (isEventLevel && ResetEventProgress<=0))
            {
                // FillData runs synchronously. Yielding its int result only waits one frame.
                yield return FillData();

                // While an episode unlock is pending, this pass only draws the map; the frame
                // animation, popups and gift boxes are left out.
                if (!EpisodeData._unlockEpisode)
                {
                    if (!isEventLevel)
                    {
                        // Worked example with 20 levels per episode: LastUnlokedLevel 45 gives
                        // 45/20 + 1 = 3. The +1 is dropped when LastUnlokedLevel is an exact multiple
                        // of 20, because integer division already lands on the following episode.
                        int EpisodeUpdate = 1;
                        if(UserProfile.LastUnlokedLevel % UserProfile.EpisodeTotalLevels == 0)
                        {
                            EpisodeUpdate = 0;
                        }
                        int episodeNO = (UserProfile.LastUnlokedLevel / UserProfile.EpisodeTotalLevels) + EpisodeUpdate;

                        // Example: episodeNO 3 enables both sides of border-epi3 and the upper
                        // side of border-epi2. Episode 1 has no previous border.
                        if (_container_episodeLevel.Find("border-epi" + episodeNO) != null)
                        {
                            _container_episodeLevel.Find("border-epi" + episodeNO).GetComponent<EnableEpisodes>().EnableBothEpisodes();


                            if ((episodeNO - 1) > 0)
                                _container_episodeLevel.Find("border-epi" + (episodeNO - 1)).GetComponent<EnableEpisodes>().EnableUpperEpisodes();

                        }
                    }

                    // Popups wait until the frame has finished moving to the current level.
                    yield return StartCoroutine(LevelUnlockAnimation());
                    OrientationDetector.instance.UnlockOrientation();
                    isForFrame = false;
                    // A completed tournament shows only its complete popup. Otherwise
                    // _callBoostScreen, set when the player arrived through Next, picks the
                    // OpenBoostScreen queue over the OtherPopupCode queue.
                    if (!TournamentCompleted)
                    {
                        if (EpisodeData._callBoostScreen)
                        {
                            OpenBoostScreen();
                        }
                        else
                        {
                            OtherPopupCode();
                        }
                    }
                    else
                    {
                        StartCoroutine(CallLevelTournamentCompletePopup());
                    }
                    // Flags are cleared only after they have steered the animation and popup
                    // choice above.
                    Resetdata();
                    // Gift boxes appear at once (zero delay, no drop animation). Their coroutine
                    // ends with the tournament popup check.
                    if (!isEventLevel)
                        SetLevelGiftboxes(0f);

                }
                // Input returns one second after the pass ends.
                InputController.instance.DisableInputForDelay(1.0f);
            }
            else
            {
                if (isEventLevel)
                {
                    // Binds _movingObject to the tournament tree before the rollback. Yielding its
                    // bool waits one frame.
                    yield return SetRefrencesForEpsiodeContainer();
                    yield return StartCoroutine(ResetLevelProgressForEvent());
                    // Started without yield, so StateManager ends here while
                    // AfterResetLevelProgress finishes the redraw.
                    StartCoroutine(AfterResetLevelProgress(TournamentCompleted));
                }
            }
        }
        //Event level over
        else if (isEventLevel && Singleton<LevelTournamentTimer>.Instance.RemainingTime <= 0)
        {
            if (_container_episodeContent != null)
            {
                // When the tournament timer has run out, the content is shown and the closed popup
                // opens instead of any fill or animation.
                _container_episodeContent.gameObject.SetActive(true);
            }
            InputController.instance.DisableInputForDelay(1.0f);
            StackManager.instance.SpawnUIScreen("LevelTournament_Closed");
        }
    }

    IEnumerator ResetLevelProgressForEvent()
    {
        // The one-second wait comes before the scroll and frame moves start.
        yield return new WaitForSeconds(1.0f);
        StartCoroutine("EventEpisodeScroll");
        _movingObject.gameObject.SetActive(true);
        // The frame delay is 0.9 during the rollback, just under the one-second wait between
        // steps, and goes back to 1.5 after the loop.
        _movingObject.transform.GetComponent<EpisodeFrameCurve>().delay = 0.9f;
        // Walks down from the furthest level. Example: ResetEventProgress 3 locks Level-3 and
        // moves the frame to Level-2, then locks Level-2 and moves it to Level-1, then resets
        // Level-1. That is about two seconds of steps after the initial wait.
        for (int i = ResetEventProgress; i >= 1; i--)
        {
            Transform LevelObject = _container_episodeLevel.Find("LevelContainer/Level-" + i);

            if (i != 1)
            {

                // The pooled particle is kept inactive while it is reparented and zeroed, then
                // activated so it appears on this node.
                Transform deactivePaticle = ParticleSpawner.ParticlePool.Spawn("level_disactive");
                deactivePaticle.gameObject.SetActive(false);
                deactivePaticle.SetParent(LevelObject);
                deactivePaticle.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                deactivePaticle.localScale = Vector3.one;
                deactivePaticle.gameObject.SetActive(true);

                LevelObject.Find("disable").gameObject.SetActive(true);
                LevelObject.Find("enable").gameObject.SetActive(false);
                LevelObject.Find("enable").Find("star/star_1").gameObject.SetActive(false);
                LevelObject.Find("enable").Find("star/star_2").gameObject.SetActive(false);
                LevelObject.Find("enable").Find("star/star_3").gameObject.SetActive(false);

                Transform NextLevelObject = _container_episodeLevel.Find("LevelContainer/Level-" + (i-1));
                _movingObject.TransitObject(NextLevelObject.gameObject);
                if (AudioManager.isSoundEnabled && _container_episodeContent.GetComponent<AudioSource>() != null)
                {
                    _container_episodeContent.transform.audio_playOneShot(_container_episodeContent.GetComponent<AudioSource>().clip);
                }

                // One second per step gives each frame move time to play before the next level is
                // locked.
                yield return new WaitForSeconds(1.0f);

            }
            else
            {
                // Level 1 stays enabled but loses its stars and gets the current-level sprite, as
                // the restart point.
                LevelObject.Find("enable").Find("star/star_1").gameObject.SetActive(false);
                LevelObject.Find("enable").Find("star/star_2").gameObject.SetActive(false);
                LevelObject.Find("enable").Find("star/star_3").gameObject.SetActive(false);

                LevelObject.Find("enable").GetComponent<Image>().sprite = img_currentLevel;
            }
        }
        // Progress restarts at level 1. The retry counter in PlayerPrefs goes up by one and is
        // then pushed to the database.
        UserProfile.SetCurrentLevel(1);
        _movingObject.GetComponent<EpisodeFrameCurve>().delay = 1.5f;
        int retryCount = PlayerPrefs.GetInt("TournamentRetries");
        retryCount++;
        PlayerPrefs.SetInt("TournamentRetries", retryCount);
        Singleton<DataBaseManager>.Instance.UpdateUserTournamentRetries();

        yield return null;
    }

    IEnumerator AfterResetLevelProgress(bool TournamentCompleted)
    {
        // Cleared first so a later StateManager takes the normal path instead of rolling back
        // again.
        ResetEventProgress = 0;
        // Redraws the tournament nodes after the rollback, then repeats the tail of StateManager:
        // frame animation, popup choice, flag reset and gift boxes.
        yield return FillData();

        if (!EpisodeData._unlockEpisode)
        {
            int EpisodeUpdate = 1;

            if (UserProfile.CurrentLevel % UserProfile.EpisodeTotalLevels == 0)
            {
                EpisodeUpdate = 0;
            }
            yield return StartCoroutine(LevelUnlockAnimation());
            OrientationDetector.instance.UnlockOrientation();

            isForFrame = false;
            if (!TournamentCompleted)
            {

                if (EpisodeData._callBoostScreen)
                {
                    OpenBoostScreen();
                }
                else
                {
                    OtherPopupCode();
                }
            }
            else
            {
                StartCoroutine(CallLevelTournamentCompletePopup());
            }
            Resetdata();
            if (!isEventLevel)
                SetLevelGiftboxes(0f);

        }
        InputController.instance.DisableInputForDelay(1.0f);
    }

    IEnumerator CallLevelTournamentCompletePopup()
    {
        // The one-second wait lets the map settle before the completion popup spawns.
        yield return new WaitForSeconds(1.0f);
        InputController.instance.DisableInputForDelay(0.5f);
        GameObject TournamentCompletedScreen = null;

        // Level_5 picks the 5-level popup; any other active set falls back to the 10-level one.
        if (Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Contains(TournamentTypes.Level_5))
            TournamentCompletedScreen = StackManager.instance.SpawnUIScreen("LevelTournament_5_Complete");
        else
            TournamentCompletedScreen = StackManager.instance.SpawnUIScreen("LevelTournament_10_Complete");

        // Marks the spawned popup as the completion view when it carries a LevelTournament_Status.
        if (TournamentCompletedScreen.GetComponent<LevelTournament_Status>() != null)
        {
            TournamentCompletedScreen.GetComponent<LevelTournament_Status>().IsCompletePopup = true;
        }
    }

    public void SetLevelGiftboxes(float delay, bool doAnimateBoxes = false)
    {
        // Boxes from an earlier call are destroyed before the new set is placed.
        foreach (var item in levelGiftBoxes)
        {
            Destroy(item);
        }
        StartCoroutine(SetLevelGiftboxesWithDelay(delay, doAnimateBoxes));
    }

    public IEnumerator SetLevelGiftboxesWithDelay(float delay, bool doAnimateBoxes)
    {
        yield return new WaitForSeconds(delay);
        // Boxes are placed only on the normal map, when gift details exist, when the gift start
        // screen is no longer pending, and when the container exists. CheckForTournamentPopup runs
        // either way.
        if(!isEventLevel && Singleton<LevelGiftEventController>.Instance.lstLevelGiftDetails.Count > 0 && !Singleton<LevelGiftEventController>.Instance.doShowStartScreen && _container_episodeLevel != null)
        {
            InputController.instance.DisableInput();
            isGiftAnimationRunning = true;
            foreach (var data in Singleton<LevelGiftEventController>.Instance.lstLevelGiftDetails)
            {
                // Maps the gift level to the node after it. Example with 20 levels per episode and
                // current episode 2: Level 25 gives LevelCont 5 and node Level-6 in the episode of
                // level 26. Level 20 in episode 1 gives 21, which wraps to Level-1 of episode 2.
                int LevelCont = 1;
                if(data.Level >= UserProfile.EpisodeTotalLevels)
                {
                    LevelCont = data.Level - (UserProfile.EpisodeTotalLevels * (EpisodeData._currentEpisodeNumber - 1));
                }
                else
                {
                    LevelCont = data.Level;
                }

                int episodeNumber = UserProfile.instance.GetEpisodeNumberFromLevelNumber(data.Level + 1);
                int levelNumber = LevelCont + 1;
                if(levelNumber > UserProfile.EpisodeTotalLevels)
                {
                    levelNumber = levelNumber % UserProfile.EpisodeTotalLevels;
                }

                if(_container_episodeLevel.transform.Find("LevelContainer_Epi" + episodeNumber + "/Level-" + levelNumber) != null)
                {
                    // The prefab path depends on the gift type. The level suffix on the name tells
                    // boxes of different levels apart.
                    GameObject giftBox = StackManager.instance.SpawnPrefabFromResources("Prefabs/UIScreeens/LevelGiftBox_" + data.GiftType);
                    giftBox.name = giftBox.name + "-" + data.Level;
                    giftBox.transform.SetParent(_container_episodeLevel.transform.Find("LevelContainer_Epi" + episodeNumber));
                    // Boxes are drawn larger in portrait (1.5) than in landscape (1.25).
                    if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
                    {
                        giftBox.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
                    }
                    else
                    {
                        giftBox.transform.localScale = new Vector3(1.25f, 1.25f, 1.25f);
                    }
                    Vector3 pos = _container_episodeLevel.transform.Find("LevelContainer_Epi" + episodeNumber + "/Level-" + levelNumber).GetComponent<RectTransform>().anchoredPosition3D;
                    // Sits 75 units above the level node it belongs to.
                    pos.y += 75;
                    giftBox.GetComponent<RectTransform>().anchoredPosition3D = pos;
                    levelGiftBoxes.Add(giftBox);
                    if (doAnimateBoxes)
                    {
                        // With animation, each box drops from 2500 units above over 0.5 seconds
                        // after a 0.5-second delay. The 0.1-second wait staggers the boxes.
                        iTween.MoveFrom(giftBox, iTween.Hash("y", pos.y + 2500f, "time", 0.5f, "isLocal", true, "delay", 0.5f, "easeType", iTween.EaseType.linear, "oncomplete", "OnFallDownComplete", "oncompletetarget", giftBox));
                        yield return new WaitForSeconds(0.1f);
                    }
                    else
                    {
                        giftBox.GetComponent<LevelGiftButton>().SetIdleAnimation();
                    }
                    giftBox = null;
                }
            }


            int LevelNumber = 0;

            if (instance.EpisodeData._currentEpisodeNumber == 1)
            {
                LevelNumber = UserProfile.LastUnlokedLevel;
            }
            else
            {
                LevelNumber = UserProfile.LastUnlokedLevel - UserProfile.instance.AllEpisodeLastLevelDetails.Find(Details => Details._episodeNumber == instance.EpisodeData._currentEpisodeNumber - 1)._lastLevelNumber;
            }
            // Input and tournament screens come back only after every box is placed.
            InputController.instance.EnableInput();
            isGiftAnimationRunning = false;
        }
        CheckForTournamentPopup();
    }

    /// <summary>
    /// Rebuilds the end point of each level's path spline so the segment ends next to the following
    /// node. A marker is dropped at an offset on the next node and then reparented to the current
    /// node. Reparenting keeps its world position, so its new local position is that end point in
    /// the current node's space. Example: Level-4's next node is 5 (odd), so the marker goes at
    /// (70,10) on Level-5.
    /// </summary>
    IEnumerator SetNewParent()
    {
        for (int i = 1; i <= 6; i++)
        {
            // Covers episode containers 1 to 6. Every child must be named "Name-N" and carry a
            // BezierSpline, because its name is split and parsed.
            Transform level_data = _container_episodeLevel.Find("LevelContainer_Epi" + i.ToString());

            foreach (Transform Child_item in level_data)
            {
                BezierSpline s_path = Child_item.GetComponent<BezierSpline>();
                Vector3 first_point = s_path.GetControlPoint(3);
                first_point = s_path.GetControlPoint(3);
                string[] Parents_Split = Child_item.name.Split('-');

                int next_child = int.Parse(Parents_Split[1]) + 1;

                string Child_next = "Level-" + next_child.ToString();
                Transform Child_obj = level_data.Find(Child_next);
                if (Child_obj != null)
                {
                    Transform Objective = Instantiate(PathTemplate) as Transform;
                    Objective.SetParent(Child_obj);
                    Objective.name = "photo";
                    if (next_child % 2 != 0)
                    {
                        Objective.localPosition = new Vector3(70f, 10f, 0f);
                    }
                    else
                    {
                        Objective.localPosition = new Vector3(-70f, 10f, 0f);

                    }

                    Objective.localScale = Vector3.one;

                    // The short wait gives the new marker a frame to settle before it is
                    // reparented.
                    yield return new WaitForSeconds(0.01f);
                    if (Child_obj.Find("photo"))
                    {
                        Child_obj.Find("photo").SetParent(Child_item);

                    Objective.localScale = Vector3.one;
                    first_point = new Vector3(Child_item.Find("photo").localPosition.x, Child_item.Find("photo").localPosition.y, first_point.z);

                    // Control point 3 is the spline's end point. Its z is kept from the old point.
                    s_path.SetControlPoint(3, first_point);
                    }
                }
                else if (i <= 5)
                {
                    // The last node of episodes 1 to 5 ends at that episode's checkpoint instead,
                    // with a ±100 offset.
                    Child_obj = instance._container_episodeLevel.Find("ChkPoint" + i.ToString());

                    if (Child_obj.Find("photo") == null)
                    {
                        Transform Objective = Instantiate(PathTemplate) as Transform;
                        Objective.SetParent(Child_obj);
                        Objective.name = "photo";

                        if (next_child % 2 == 0)
                        {
                            Objective.localPosition = new Vector3(100f, 10f, 0f);
                        }
                        else
                        {
                            Objective.localPosition = new Vector3(-100f, 10f, 0f);

                        }

                        Objective.localScale = Vector3.one;
                        yield return new WaitForSeconds(0.01f);
                        Child_obj.Find("photo").SetParent(Child_item);

                        Objective.localScale = Vector3.one;
                        first_point = new Vector3(Child_item.Find("photo").localPosition.x, Child_item.Find("photo").localPosition.y, first_point.z);

                        s_path.SetControlPoint(3, first_point);
                    }
                }
            }
        }
        // Each checkpoint's spline ends at Level-1 of the next episode, using its own "photo_chk"
        // marker.
        for (int i = 1; i <= 5; i++)
        {

            Transform Chk_data = _container_episodeLevel.Find("ChkPoint" + i.ToString());
            BezierSpline s_path = Chk_data.GetComponent<BezierSpline>();
            Vector3 first_point = s_path.GetControlPoint(3);

            string next_level = "LevelContainer_Epi" + (i + 1).ToString();

            Transform Child_obj = _container_episodeLevel.Find(next_level + "/Level-1");

            Transform Objective = Instantiate(PathTemplate) as Transform;
            Objective.SetParent(Child_obj);
            Objective.name = "photo_chk";
            Objective.localPosition = new Vector3(70f, 10f, 0f);
            Objective.localScale = Vector3.one;
            yield return new WaitForSeconds(0.01f);
            if (Child_obj.Find("photo_chk"))
            {
                Child_obj.Find("photo_chk").SetParent(Chk_data);

                Objective.localScale = Vector3.one;
                first_point = new Vector3(Chk_data.Find("photo_chk").localPosition.x, Chk_data.Find("photo_chk").localPosition.y, first_point.z);

                s_path.SetControlPoint(3, first_point);
            }
        }
    }

    /// <summary>
    /// Restarts the path rebuild. Stopping by name works because SetNewParent is always started by
    /// name.
    /// </summary>
    public void ControlPath()
    {
        StopCoroutine("SetNewParent");
        if (!isForFrame)
        {
            Transform currentUnlockedLevel = _container_episodeLevel.Find("MovingObject");

			// Example: earlier episodes with 20 and 25 levels and last unlocked level 50 give node
			// Level-5 of the current episode.
			int previousLevels = UserProfile.instance.AllEpisodeLastLevelDetails.Where(details => details._episodeNumber < instance.EpisodeData._currentEpisodeNumber).Sum(details => details._totalLevelsInEpisode);


			int currentUnlockedLevelNumber = UserProfile.LastUnlokedLevel - previousLevels;
			Transform currentUnlockedLevelTransform = _container_episodeLevel.Find("LevelContainer_Epi" + instance.EpisodeData._currentEpisodeNumber + "/Level-" + currentUnlockedLevelNumber);

			BezierSpline s_path = currentUnlockedLevelTransform.GetComponent<BezierSpline>();
			// Puts MovingObject at the start of the current level's spline (t = 0).
			currentUnlockedLevel.position = s_path.GetPoint(0f);
		}
		for (int i = 1; i <= 6; i++)
        {
            Transform level_data = _container_episodeLevel.Find("LevelContainer_Epi" + i.ToString());


            foreach (Transform Child_item in level_data)
            {
                // Old markers are removed before SetNewParent creates new ones, so each node holds
                // only one.
                if (Child_item.Find("photo"))
                {
                    Destroy(Child_item.Find("photo").gameObject);
                }
            }
            if (i < 6)
            {
                Transform Chk_data = _container_episodeLevel.Find("ChkPoint" + i.ToString());

                if (Chk_data.Find("photo_chk"))
                {
                    Destroy(Chk_data.Find("photo_chk").gameObject);
                }
            }
        }
        StartCoroutine("SetNewParent");
    } 

    public void AfterUnlockAnimation()
    {
        // Setting _unlockLevel makes LevelUnlockAnimation run the frame move to the new level
        // instead of just placing it.
        EpisodeData._unlockLevel = true;
        StartCoroutine("StartEpisodeAfterUnlockAnimation");
    }

    IEnumerator StartEpisodeAfterUnlockAnimation()
    {
        InputController.instance.DisableInput();
        // Scrolls to the checkpoint that closes the previous episode. Landscape adds 150 to the
        // offset and portrait subtracts 250. Example: targetObj y = 3000 gives -3150 in landscape
        // and -2750 in portrait.
        Transform LevelObject = _container_episodeLevel.transform.Find("ChkPoint" + (EpisodeData._currentEpisodeNumber - 1));
        targetObj.transform.position = LevelObject.position;
        if ((OrientationDetector.instance.currentOrientation == ScreenOrientation.Landscape) || (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft) || (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeRight))
        {
            _container_episodeLevel.GetComponent<DOTweenAnimation>().endValueV3 = new Vector3(0f, -(targetObj.GetComponent<RectTransform>().anchoredPosition.y + 150f), 0f);
            _container_episodeLevel.GetComponent<DOTweenAnimation>().CreateTween();
            _container_episodeLevel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -(targetObj.GetComponent<RectTransform>().anchoredPosition.y + 150f));
        }
        else
        {
            _container_episodeLevel.GetComponent<DOTweenAnimation>().endValueV3 = new Vector3(0f, -(targetObj.GetComponent<RectTransform>().anchoredPosition.y - 250f), 0f);
            _container_episodeLevel.GetComponent<DOTweenAnimation>().CreateTween();
            _container_episodeLevel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -(targetObj.GetComponent<RectTransform>().anchoredPosition.y - 250f));
        }
        // The frame runs its episode unlock sequence before the regular level unlock animation.
        yield return _movingObject.StartCoroutine("SetFrameOnEpisodeUnlock", UserProfile.LastUnlokedLevel);
        yield return StartCoroutine(LevelUnlockAnimation());
        OrientationDetector.instance.UnlockOrientation();
        isForFrame = false;
        if (EpisodeData._callBoostScreen)
        {
            OpenBoostScreen();
        }
        // Only the boost queue runs here. Input is blocked for 1.5 seconds and the flags are
        // cleared.
        InputController.instance.DisableInputForDelay(1.5f);
        Resetdata();
        yield return new WaitForSeconds(0.5f);
        // _unlockEpisode is cleared again half a second later, after Resetdata.
        instance.EpisodeData._unlockEpisode = false;
    }


    void Resetdata()
    {
        // Clears all four pass flags. StateManager, AfterResetLevelProgress and
        // StartEpisodeAfterUnlockAnimation call it after the popup choice.
        EpisodeData._callBoostScreen = false;
        EpisodeData._swapEpisode = false;
        EpisodeData._unlockEpisode = false;
        EpisodeData._unlockLevel = false;
    }

    /// <summary>
    /// Called when a trophy or spot-ad popup closes: the popup queue goes on, ending with the level
    /// start when no popup is left.
    /// </summary>
    public void OnCallBoostEnable()
    {
        OpenBoostScreen();
    }

    /// <summary>
    /// Called when a trophy or spot-ad popup closes while no level start is pending.
    /// </summary>
    public void CallOtherPopupCodeFromTrophy()
    {
        OtherPopupCode();
    }

    void OpenBoostScreen()
    {
        // The queue runs only when this screen is on top, and opens at most one screen per call.
        // Order: level tournament start, gift start, gift close, gift reward, tournament reward,
        // tournament start, tournament close, update, and finally starting the next level.
        if (StackManager.instance.PeekScreen() != null && StackManager.instance.PeekScreen().name == this.name)
        {

            if (!PlayerPrefs.HasKey("LevelTournamentPopup") && Singleton<TournamentManager>.Instance.GetCurrentRunningLevelTournamentName() != string.Empty)
            {
                InputController.instance.DisableInputForDelay(1.0f);
                // Each gift branch clears its own flag and _callBoostScreen so the same screen is
                // not queued twice.
                EpisodeData._callBoostScreen = false;

                if (Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Contains(TournamentTypes.Level_5))
                    StackManager.instance.SpawnUIScreen("LevelTournament_5_Start");
                else
                    StackManager.instance.SpawnUIScreen("LevelTournament_10_Start");
            }
            else if (Singleton<LevelGiftEventController>.Instance.doShowStartScreen && !isEventLevel)
            {
                EpisodeData._callBoostScreen = false;
                InputController.instance.EnableInput();
                Singleton<LevelGiftEventController>.Instance.doShowStartScreen = false;
                StackManager.instance.SpawnUIScreen("LevelGiftEventStart");

            }
            else if (Singleton<LevelGiftEventController>.Instance.doShowCloseScreen && !isEventLevel)
            {
                EpisodeData._callBoostScreen = false;
                InputController.instance.EnableInput();
                Singleton<LevelGiftEventController>.Instance.doShowCloseScreen = false;
                StackManager.instance.SpawnUIScreen("LevelGiftEventClose");
            }
            else if (Singleton<LevelGiftEventController>.Instance.doShowRewardScreen && !isEventLevel)
            {
                EpisodeData._callBoostScreen = false;
                InputController.instance.EnableInput();
                Singleton<LevelGiftEventController>.Instance.doShowRewardScreen = false;
                StackManager.instance.SpawnUIScreen("LevelGiftEventWinner");
            }
            else if (Singleton<TournamentController>.Instance.doShowRewardScreen && Singleton<TournamentController>.Instance.isRewardpopupViewed)
            {
                ShowTournamentCompleteScreen();
            }
            else if (Singleton<TournamentController>.Instance.doShowStartScreen)
            {
                ShowTournamentStartScreen();
            }
            else if (Singleton<TournamentController>.Instance.doShowCloseScreen)
            {
                ShowTournamentCloseScreen();
            }
            else if (UserProfile.instance.doShowUpdateScreen)
            {
                InputController.instance.DisableInputForDelay(1.0f);
                StackManager.instance.SpawnUIScreen("GameUpdateScreen");
            }
            else
            {
                // With nothing left to show, the level that follows the completed one starts.
                transform.GetComponent<EpisodeScreen>().StartLevelFromLevelCompleted();
			}
        }
        // Cleared even when another screen was on top and nothing was shown.
        isFromGamePlay = false;
    }

    IEnumerator LoadEpisodeDataIfNull()
    {
        // An empty or missing level list triggers a load, then a fresh EpisodeData for the episode
        // of the last unlocked level.
        if (UserProfile.LevelDetails == null || UserProfile.LevelDetails.Count == 0)
        {
            yield return UserProfile.instance.LoadLevelData();
            instance.EpisodeData = new EpisodeLevelData();
            instance.EpisodeData._currentEpisodeNumber = UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.LastUnlokedLevel);
        }
        // Covers an EpisodeData left at episode 0.
        if (EpisodeData == null || EpisodeData._currentEpisodeNumber == 0)
        {
            EpisodeData = new EpisodeLevelData();
            EpisodeData._currentEpisodeNumber = UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.LastUnlokedLevel);
        }
        // Runs the first-launch setup while the stored value is 0 or 1, then stores 2 so later
        // passes skip it.
        if (PlayerPrefs.GetInt("FirstLevelOnLaunch", 0) <= 1)
        {
            PlayerPrefs.SetInt("FirstLevelOnLaunch", 2);
            SetReferencesForEpisodeOnFirstLaunch();
        }
        // A zero-second wait still resumes on a later frame.
        yield return new WaitForSeconds(0f);
    }

    void SetReferencesForEpisodeOnFirstLaunch()
    {
        // Forces episode 1. The flags are set only when the last unlocked level is within the
        // total.
        EpisodeData._currentEpisodeNumber = 1;
        if (UserProfile.LastUnlokedLevel <= UserProfile.TotalLevels)
        {
            // Example: CurrentLevel 1 with LastUnlokedLevel 2 sets _unlockLevel. pressedNext alone
            // also sets it once the last unlocked level is above 1.
            EpisodeData._unlockLevel = UserProfile.CurrentLevel < UserProfile.LastUnlokedLevel || (LevelComplete.pressedNext && UserProfile.LastUnlokedLevel > 1);
            EpisodeData._callBoostScreen = LevelComplete.pressedNext;
            // pressedNext is consumed here so it drives only one pass.
            LevelComplete.pressedNext = false;
            EpisodeData._swapEpisode = false;
            EpisodeData._unlockEpisode = false;
        }
    }

    void OtherPopupCode()
    {
        if (StackManager.instance.PeekScreen() != null && StackManager.instance.PeekScreen().name == this.name)
        {
            // This order is different from OpenBoostScreen: the update screen comes first, and
            // gift reward comes before gift close. Ads and sales come next, only after gameplay,
            // and the starter offer last.
            if (UserProfile.instance.doShowUpdateScreen)
            {
                InputController.instance.DisableInputForDelay(1.0f);
                StackManager.instance.SpawnUIScreen("GameUpdateScreen");
            }
            else if(!PlayerPrefs.HasKey("LevelTournamentPopup") && Singleton<TournamentManager>.Instance.GetCurrentRunningLevelTournamentName() != string.Empty)
            {
                InputController.instance.DisableInputForDelay(1.0f);

                if (Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Contains(TournamentTypes.Level_5))
                    StackManager.instance.SpawnUIScreen("LevelTournament_5_Start");
                else
                    StackManager.instance.SpawnUIScreen("LevelTournament_10_Start");
            }
            else if (Singleton<LevelGiftEventController>.Instance.doShowStartScreen && !isEventLevel)
            {
                InputController.instance.DisableInputForDelay(1.0f);
                Singleton<LevelGiftEventController>.Instance.doShowStartScreen = false;
                StackManager.instance.SpawnUIScreen("LevelGiftEventStart");

            }
            else if (Singleton<LevelGiftEventController>.Instance.doShowRewardScreen && !isEventLevel)
            {
                InputController.instance.DisableInputForDelay(1.0f);
                Singleton<LevelGiftEventController>.Instance.doShowRewardScreen = false;
                StackManager.instance.SpawnUIScreen("LevelGiftEventWinner");
            }
            else if (Singleton<LevelGiftEventController>.Instance.doShowCloseScreen && !isEventLevel)
            {
                InputController.instance.DisableInputForDelay(1.0f);
                Singleton<LevelGiftEventController>.Instance.doShowCloseScreen = false;
                StackManager.instance.SpawnUIScreen("LevelGiftEventClose");
            }
            else if (Singleton<TournamentController>.Instance.doShowRewardScreen && Singleton<TournamentController>.Instance.isRewardpopupViewed)
            {
                ShowTournamentCompleteScreen();
            }
            else if (Singleton<TournamentController>.Instance.doShowStartScreen)
            {
                ShowTournamentStartScreen();
            }
            else if (Singleton<TournamentController>.Instance.doShowCloseScreen)
            {
                ShowTournamentCloseScreen();
            }
            else if (isFromGamePlay && isSpotAdVisible)
            {
                SpotAdsManager.instance.DisplayIndexinScreen(false);
                if (PlayerPrefs.GetInt("ShowSpotAdBanner", 0) != -1 && SpotAdsManager.instance.DisplaySpotAdIndex != -1)
                {
                    // Writing -1 marks the spot ad as shown, so later returns fall through to the
                    // theme sale check.
                    PlayerPrefs.SetInt("ShowSpotAdBanner", -1);
                    StackManager.instance.SpawnUIScreen("SpotAdPopup_new");
                }
                else if (Paying_NonPayingMangaer.instance.Session > Paying_NonPayingMangaer.instance.DisplaySession && PlayerPrefs.GetInt(UserProfile.instance.currentSale + "Count", 0) < UserProfile.instance.currentSaleCount)
                {
                    StackManager.instance.SpawnUIScreen("ThemeSale_Single");
                }
            }
            else if (StartupOfferController.Instance.doShowOnEpisodeScreen)
            {
                StartupOfferController.Instance.ShowStartupOffer(true);
            }
            else
            {
                Invoke("CallStorySteps", 2.0f);
            }
        }
        isFromGamePlay = false;
    }

    IEnumerator OnWatchVideoComplete()
    {
        // Timeline: the effect spawns after 1 second, flies to the life counter for 0.5 seconds
        // after a 0.5-second delay, and is destroyed 1.2 seconds after spawning, once it has
        // arrived.
        InputController.instance.DisableInputForDelay(2.5f);
        yield return new WaitForSeconds(1.0f);
        GameObject plusOneLife = (GameObject)Instantiate(Resources.Load("plus-one_life"));
        plusOneLife.transform.SetParent(transform);
        plusOneLife.transform.localScale = Vector3.one;
        // Starts at the center of this screen.
        plusOneLife.transform.GetRectTransform().anchoredPosition = Vector2.zero;
        plusOneLife.gameObject.SetActive(true);
		if (AudioManager.isSoundEnabled)
			transform.audio_playOneShot(LifeParticleSound_1);

		InputController.instance.DisableInputForDelay(1.2f);

		// On arrival, 2 lives are added and the life timer refreshes, with the second sound.
		plusOneLife.transform.DOMove(transform.Find("Top-Panel/life-button-panel/btn-life/Image-heart/Text-LivesCount").position, 0.5f).SetDelay(0.5f).OnComplete(() => 
        { 
            Singleton<LifeController> .Instance.AddLife(2, false);
            Singleton<LifeController>.Instance.RefreshTimerData();
			if (AudioManager.isSoundEnabled)
				transform.audio_playOneShot(LifeParticleSound);
		});
        yield return new WaitForSeconds(1.2f);
        Destroy(plusOneLife.gameObject);
    }

    void CallStorySteps()
    { 
    }

    /// <summary>
    /// Fills the episode data.
    /// </summary>
    int FillData()
    {
        // Returns 0 in every case. The int only lets StateManager and AfterResetLevelProgress
        // yield it.
        List<LevelData> lstLevelDetails = new List<LevelData>();
        int RefIndex = 0;

        // Fills in the episode number if nothing has set it yet.
        if (EpisodeData._currentEpisodeNumber == 0)
        {
            EpisodeData._currentEpisodeNumber = UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.LastUnlokedLevel);
        }

        // The tournament map lists the running theme's levels; the normal map lists all levels.
        // Both are sorted by LevelNo.
        if (isEventLevel)
        {
            lstLevelDetails = UserProfile.ThemelevelDetails.FindAll(LevelDetails => LevelDetails.Theme == UserProfile.instance.GetCurrentRunningSpecialTheme()).OrderBy(o => o.LevelNo).ToList();
        }
        else if (UserProfile.LevelDetails != null && UserProfile.LevelDetails.Count > 0)
        {
            lstLevelDetails = UserProfile.LevelDetails.OrderBy(o => o.LevelNo).ToList();
        }

        int TotalEpisodeNumber = 0;

        if (!isEventLevel)
        {
            // The loop bound is the last level of the final episode, or the tournament's total
            // levels.
            TotalEpisodeNumber = UserProfile.instance.AllEpisodeLastLevelDetails.Find(Details => Details._episodeNumber == UserProfile.instance.TotalEpisodes)._lastLevelNumber;
        }
        else
        {
            TotalEpisodeNumber = Singleton<LevelTournamentManager>.Instance.CurrentTournamentDetails.totalLevels;
        }

        // i is a global level number, and RefIndex moves in step with it, so list entry k is drawn
        // on the node for level k+1. Nodes past the end of the list are shown locked and without a
        // number.
        for (int i = 1; i <= TotalEpisodeNumber; i++)
        {
            int progress = i;

            // Converts to a position inside the episode. Example: if episode 1 ends at 20, level
            // 23 maps to Epi2/Level-3.
            if (UserProfile.instance.GetEpisodeNumberFromLevelNumber(i) > 1)
            {
                int prevLevels = UserProfile.instance.AllEpisodeLastLevelDetails.Find(o => o._episodeNumber == UserProfile.instance.GetEpisodeNumberFromLevelNumber(i) - 1)._lastLevelNumber;
                progress = i - prevLevels;
            }

            Transform level_container = null;

            // During an event level, all levels live in a single "LevelContainer"
            // instead of per-episode containers. The slot index from above is then used as is.
            if (isEventLevel)
            {
                level_container = _container_episodeLevel.Find("LevelContainer/Level-" + (progress));
            }
            else
            {
                level_container = _container_episodeLevel.Find("LevelContainer_Epi" + UserProfile.instance.GetEpisodeNumberFromLevelNumber(i) + "/Level-" + (progress));
            }

            if (RefIndex < lstLevelDetails.Count)
            {
                // Status 0 shows the locked face and Status 1 the enabled face.
                level_container.Find("disable").gameObject.SetActive(lstLevelDetails[RefIndex].Status == 0 ? true : false);
                Transform enablePannel = level_container.Find("enable");
                enablePannel.gameObject.SetActive(lstLevelDetails[RefIndex].Status == 1 ? true : false);

                if (lstLevelDetails[RefIndex].Status == 1)
                {
                    int starCount = lstLevelDetails[RefIndex].LevelStar;
                    // Levels other than the last unlocked one show at least one star. Example:
                    // level 7 with 0 stars and last unlocked level 9 shows 1 star.
                    starCount = lstLevelDetails[RefIndex].LevelNo != UserProfile.LastUnlokedLevel ? starCount == 0 ? 1 : starCount : starCount;

                    // Past levels show their stars at full scale.
                    if (starCount != 0 && (lstLevelDetails[RefIndex].LevelNo < UserProfile.LastUnlokedLevel))
                    {
                        for (int j = 1; j <= 3; j++)
                        {
                            enablePannel.Find("star/star_" + j).gameObject.SetActive(j <= starCount ? true : false);
                            if (j <= starCount)
                            {
                                enablePannel.Find("star/star_" + j).transform.localScale = Vector3.one;
                            }
                        }
                        // During a level unlock, the level just finished keeps its stars active
                        // but scaled to zero, unless an episode unlock is also pending, which
                        // restores full scale.
                        if (EpisodeData._unlockLevel && lstLevelDetails[RefIndex].LevelNo == (UserProfile.LastUnlokedLevel - 1))
                        {

                            for (int j = 1; j <= 3; j++)
                            {
                                enablePannel.Find("star/star_" + j).gameObject.SetActive(j <= starCount ? true : false);
                                enablePannel.Find("star/star_" + j).transform.localScale = Vector3.zero;
                            }
                            if (EpisodeData._unlockEpisode)
                            {
                                for (int j = 1; j <= 3; j++)
                                {
                                    enablePannel.Find("star/star_" + j).gameObject.SetActive(j <= starCount ? true : false);
                                    if (j <= starCount)
                                    {
                                        enablePannel.Find("star/star_" + j).transform.localScale = Vector3.one;
                                    }
                                }
                            }
                        }
                    }
                    else if (starCount != 0 && lstLevelDetails[RefIndex].LevelNo == UserProfile.TotalLevels)
                    {
                        for (int j = 1; j <= 3; j++)
                        {
                            enablePannel.Find("star/star_" + j).gameObject.SetActive(j <= starCount ? true : false);
                            if (j <= starCount)
                            {
                                enablePannel.Find("star/star_" + j).transform.localScale = Vector3.one;
                            }
                        }
                    }
                    else
                    {
                        // The current level, and any level without stars, gets zero-scaled stars.
                        for (int j = 1; j <= 3; j++)
                        {
                            enablePannel.Find("star/star_" + j).transform.localScale = Vector3.zero;
                        }
                    }
                }
                level_container.Find("txt-level-" + progress).gameObject.SetActive(true);
                level_container.Find("txt-level-" + progress).GetComponent<Text>().text = "" + lstLevelDetails[RefIndex].LevelNo;
                // The current node is the last unlocked level, or on the tournament map
                // Theme_LastUnlokedLevel. The Level_10 tournament resizes sprites to their native
                // size.
                if ((!isEventLevel && lstLevelDetails[RefIndex].LevelNo == UserProfile.LastUnlokedLevel) || (isEventLevel && lstLevelDetails[RefIndex].LevelNo == UserProfile.Theme_LastUnlokedLevel))
                {
                    enablePannel.GetComponent<Image>().sprite = img_currentLevel;
                    if (Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Contains(TournamentTypes.Level_10))
                        enablePannel.GetComponent<Image>().SetNativeSize();
                    // The highlight sits on the current node's enable panel, slightly in front at
                    // z -2, with zero sizeDelta.
                    p_currentLevel.SetParent(enablePannel);
                    RectTransform t = p_currentLevel.GetComponent<RectTransform>();
                    t.anchoredPosition3D = new Vector3(0f, 0f, -2f);
                    t.localScale = Vector3.one;
                    t.sizeDelta = Vector3.zero;
                    // During an unlock, the highlight is hidden and the node drawn locked so
                    // LevelUnlockAnimation can reveal it. The game's final level is never treated
                    // this way.
                    bool showUnLockHighlight = EpisodeData._unlockLevel;
                        if (lstLevelDetails[RefIndex].LevelNo == UserProfile.TotalLevels)
                        {
                            showUnLockHighlight = false;
                        }
                        p_currentLevel.gameObject.SetActive(showUnLockHighlight ? false : true);

                    if (showUnLockHighlight)
                    {
                        level_container.Find("txt-level-" + progress).gameObject.SetActive(false);
                        enablePannel.gameObject.SetActive(false);
                        level_container.Find("disable").gameObject.SetActive(true);
                    }

                }
                else
                {
                    enablePannel.GetComponent<Image>().sprite = img_unlockedLevel;
                    if (Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Contains(TournamentTypes.Level_10))
                        enablePannel.GetComponent<Image>().SetNativeSize();
                }
            }
            else
            {
                level_container.Find("disable").gameObject.SetActive(true);
                level_container.Find("enable").gameObject.SetActive(false);
                level_container.Find("txt-level-" + progress).gameObject.SetActive(false);
            }
            // RefIndex advances even for nodes drawn as locked, keeping the list and the nodes
            // aligned.
            RefIndex++;
        }
        return 0;
    }

    IEnumerator SetEpisodeEnvironment(int EpisodeNumber)
    {
        // A pending episode unlock is dropped when the stored unlocked episode (default 1) already
        // reaches the current one. Example: stored 3 and current 2 clears both flags.
        if (PlayerPrefs.GetInt("unlockedEpisode", 1) >= EpisodeData._currentEpisodeNumber && EpisodeData._unlockEpisode == true)
        {
            EpisodeData._unlockEpisode = false;
            EpisodeData._unlockLevel = false;
        }
        if (!EpisodeData._unlockEpisode)
        {
            // Returning to the normal map destroys leftover tournament content and rebinds all
            // three references to the normal tree.
            if (_container_episodeContent.transform.name.Contains("EpisodeScreen-Content-1-Level_") && !isEventLevel)
            {
                Destroy(_container_episodeContent.gameObject);
                _container_episodeContent = transform.Find("EpisodeScreen-Content");
                _container_episodeLevel = _container_episodeContent.Find("Episode-Level-Data");
                _movingObject = _container_episodeLevel.Find("MovingObject").GetComponent<EpisodeScreenFrameMove>();
                _container_episodeContent.gameObject.SetActive(true);
            }
            else if (isEventLevel)
            {
                // Writing this key stops the level tournament start popup from opening in later
                // passes.
                PlayerPrefs.SetInt("LevelTournamentPopup", 1);
                _container_episodeContent.gameObject.SetActive(false);

                GameObject TournamentEpisodeObject = null;
                // Reuses existing themed content or spawns it from resources by theme name.
                if (transform.Find("EpisodeScreen-Content-1-" + UserProfile.instance.GetCurrentRunningSpecialTheme()) != null)
                {
                    TournamentEpisodeObject = transform.Find("EpisodeScreen-Content-1-" + UserProfile.instance.GetCurrentRunningSpecialTheme()).gameObject;
                }
                else
                {
                    TournamentEpisodeObject = StackManager.instance.SpawnPrefabFromResources("EpisodeScreen-Content-1-" + UserProfile.instance.GetCurrentRunningSpecialTheme());
                }

                TournamentEpisodeObject.transform.SetParent(transform);
                // Stretches the content to fill this screen. Making it the first sibling draws it
                // behind the other children.
                TournamentEpisodeObject.transform.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                TournamentEpisodeObject.transform.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
                TournamentEpisodeObject.transform.GetComponent<RectTransform>().anchorMin = Vector2.zero;
                TournamentEpisodeObject.transform.GetComponent<RectTransform>().anchorMax = Vector2.one;
                TournamentEpisodeObject.transform.GetComponent<RectTransform>().localScale = Vector3.one;
                TournamentEpisodeObject.transform.SetAsFirstSibling();

                _container_episodeContent = TournamentEpisodeObject.transform;
                _container_episodeLevel = _container_episodeContent.Find("EpisodeContainer");
                _movingObject = _container_episodeLevel.Find("LevelContainer/MovingObject").GetComponent<EpisodeScreenFrameMove>();
                _container_episodeContent.gameObject.SetActive(true);
            }
            else
            {
                _container_episodeContent = transform.Find("EpisodeScreen-Content");
                _container_episodeLevel = _container_episodeContent.Find("Episode-Level-Data");
                _movingObject = _container_episodeLevel.Find("MovingObject").GetComponent<EpisodeScreenFrameMove>();
                _container_episodeContent.gameObject.SetActive(true);
            }

            // Shows the ComingSoon screen once, two seconds later, when the stored value is 1.
            if (PlayerPrefs.GetInt("EpisodeUnlock", 0) == 1)
            {
                PlayerPrefs.SetInt("EpisodeUnlock", 2);
                Invoke("ComingSoonCalled", 2.0f);
            }
        }
        else if(!Constants.isBetaCopy)
        {
            // With an unlock still pending, the episode unlock animation plays instead of a
            // content rebind, except in a beta copy.
            yield return StartCoroutine(EpisodeUnlockAnimation(UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.LastUnlokedLevel)));
        }
    }

    void ComingSoonCalled()
    {
        StackManager.instance.SpawnUIScreen("ComingSoon");
    }

    bool SetRefrencesForEpsiodeContainer()
    {
        // Returns true only so StateManager can yield it.
        _movingObject = _container_episodeLevel.Find("LevelContainer/MovingObject").GetComponent<EpisodeScreenFrameMove>();
        return true;
    }

    IEnumerator EpisodeUnlockAnimation(int EpisodeNumber)
    {
        // Places the frame on the level before the last unlocked one and waits 1.5 seconds. The
        // EpisodeUnlock popup then receives the current episode number.
        yield return _movingObject.StartCoroutine("SetPositionForFrame", UserProfile.LastUnlokedLevel - 1);
        yield return new WaitForSeconds(1.5f);
        GameObject EpisodePopup = StackManager.instance.SpawnUIScreen("EpisodeUnlock");
        if (EpisodePopup)
        {
            EpisodePopup.GetComponent<EpisodeUnlock>().episodeToUnlock = EpisodeData._currentEpisodeNumber;
        }
    }

    IEnumerator LevelUnlockAnimation()
    {
        if (isEventLevel)
        {
            // The tournament map scrolls to its current level at the same time as the frame logic
            // below.
            StartCoroutine("EventEpisodeScroll");
        }
        int EpisodeNumberToCheck = UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.LastUnlokedLevel);
        EpisodeData._currentEpisodeNumber = EpisodeNumberToCheck;
		// Levels in all earlier episodes. Subtracting it from the last unlocked level gives the
		// node index within the episode.
		int previousLevels = UserProfile.instance.AllEpisodeLastLevelDetails.Where(details => details._episodeNumber < EpisodeNumberToCheck).Sum(details => details._totalLevelsInEpisode);
		hideAnims();
		// The highlight hidden here comes back two seconds later.
		Invoke("showAnims", 2.0f);

		// Example: earlier episodes total 45 levels and last unlocked level 50 gives node 5. On
		// the tournament map the theme level is used as is.
		int currentUnlockedLevelNumber = isEventLevel ? UserProfile.Theme_LastUnlokedLevel : UserProfile.LastUnlokedLevel - previousLevels;
		if (currentUnlockedLevelNumber > 0)
		{
			// The frame is placed only when the level lies inside the current episode or the
			// tournament's range. Otherwise it is hidden at the end.
			if ((!isEventLevel && UserProfile.LastUnlokedLevel <= UserProfile.instance.AllEpisodeLastLevelDetails.Find(details => details._episodeNumber == EpisodeData._currentEpisodeNumber)._lastLevelNumber) || (isEventLevel && UserProfile.Theme_LastUnlokedLevel <= Singleton<LevelTournamentManager>.Instance.CurrentTournamentDetails.totalLevels))
			{

				Transform currentUnlockedLevel = null;
				_movingObject.gameObject.SetActive(true);
				if (!isEventLevel)
				{
					currentUnlockedLevel = _container_episodeLevel.Find("LevelContainer_Epi" + EpisodeData._currentEpisodeNumber + "/Level-" + (currentUnlockedLevelNumber));

					// On return from gameplay after unlocking a new level, the map first scrolls
					// to the level just played.
					if (UserProfile.CurrentLevel < UserProfile.LastUnlokedLevel && isFromGamePlay && !EpisodeData._unlockEpisode)
					{
						// Example with 20 per episode: CurrentLevel 40 gives episode 3 and
						// remainder 0, which becomes episode 2, Level-20.
						int CurrentEpisode = (UserProfile.CurrentLevel / UserProfile.EpisodeTotalLevels) + 1;
						int CurrentLevelNumber = UserProfile.CurrentLevel % UserProfile.EpisodeTotalLevels;

						if (CurrentLevelNumber == 0)
						{
							CurrentEpisode -= 1;
							CurrentLevelNumber = UserProfile.EpisodeTotalLevels;
						}
						Transform unlockedLevelTransform = _container_episodeLevel.Find("LevelContainer_Epi" + CurrentEpisode + "/Level-" + CurrentLevelNumber);
						targetObj.transform.position = unlockedLevelTransform.transform.position;
						if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Landscape || OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft || OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeRight)
						{
							// Landscape adds 150 to the offset past level 2 and shows the top for
							// the first two levels.
							if (UserProfile.CurrentLevel > 2 || UserProfile.LastUnlokedLevel > 2)
							{
								_container_episodeLevel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -(targetObj.GetComponent<RectTransform>().anchoredPosition.y + 150f));
							}

							else
							{
								_container_episodeLevel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
							}
						}
						else
						{
							if (-targetObj.GetComponent<RectTransform>().anchoredPosition.y > 0f)
							{
								_container_episodeLevel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
							}
							else
							{
								_container_episodeLevel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -(targetObj.GetComponent<RectTransform>().anchoredPosition.y));
							}
						}
						// A target above the top gives a positive offset, which is clamped to 0.
						if (-targetObj.GetComponent<RectTransform>().anchoredPosition.y > 0f)
						{
							_container_episodeLevel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
						}
					}
					if (isCalledLevelAnimation)
					{
						// Snaps to the current level when not coming from gameplay, or when the
						// level just played is the last unlocked one.
						if (!isFromGamePlay || (UserProfile.LastUnlokedLevel == (UserProfile.CurrentLevel) && isFromGamePlay))
						{
							_container_episodeLevel.GetComponent<RectTransform>().anchoredPosition = new Vector2(_container_episodeLevel.GetComponent<RectTransform>().anchoredPosition.x, 0f);
							if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Landscape || OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft || OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeRight)
							{
								if (UserProfile.LastUnlokedLevel >= 0)
								{

									targetObj.transform.position = currentUnlockedLevel.transform.position;
									// Landscape scrolls only beyond level 2. An offset below
									// -75700 is replaced by -76450.
									if (UserProfile.CurrentLevel > 2 || UserProfile.LastUnlokedLevel > 2)
									{
										_container_episodeLevel.GetComponent<DOTweenAnimation>().endValueV3 = new Vector3(0f, -(targetObj.GetComponent<RectTransform>().anchoredPosition.y + 150f), 0f);
										_container_episodeLevel.GetComponent<DOTweenAnimation>().CreateTween();
										_container_episodeLevel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -(targetObj.GetComponent<RectTransform>().anchoredPosition.y + 150f));

										if (_container_episodeLevel.GetComponent<RectTransform>().anchoredPosition.y < -75700f)
										{
											_container_episodeLevel.GetComponent<DOTweenAnimation>().endValueV3 = new Vector3(0f, -(targetObj.GetComponent<RectTransform>().anchoredPosition.y + 150f), 0f);
											_container_episodeLevel.GetComponent<DOTweenAnimation>().CreateTween();
											_container_episodeLevel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -76450f);
										}
									}
									else
									{
										_container_episodeLevel.GetComponent<DOTweenAnimation>().endValueV3 = new Vector3(0f, 0f, 0f);
										_container_episodeLevel.GetComponent<DOTweenAnimation>().CreateTween();
										_container_episodeLevel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
									}
								}
							}
							else
							{

								targetObj.transform.position = currentUnlockedLevel.transform.position;
								// Portrait scrolls only from level 6 on. An offset below -75800 is
								// clamped to -75800.
								if (UserProfile.LastUnlokedLevel >= 6)
								{
									_container_episodeLevel.GetComponent<DOTweenAnimation>().endValueV3 = new Vector3(0f, -(targetObj.GetComponent<RectTransform>().anchoredPosition.y), 0f);
									_container_episodeLevel.GetComponent<DOTweenAnimation>().CreateTween();
									_container_episodeLevel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -(targetObj.GetComponent<RectTransform>().anchoredPosition.y));

									if (_container_episodeLevel.GetComponent<RectTransform>().anchoredPosition.y < -75800f)
									{
										_container_episodeLevel.GetComponent<DOTweenAnimation>().endValueV3 = new Vector3(0f, -(targetObj.GetComponent<RectTransform>().anchoredPosition.y), 0f);
										_container_episodeLevel.GetComponent<DOTweenAnimation>().CreateTween();
										_container_episodeLevel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -75800f);
									}
								}
								else
								{
									_container_episodeLevel.GetComponent<DOTweenAnimation>().endValueV3 = new Vector3(0f, 0f, 0f);
									_container_episodeLevel.GetComponent<DOTweenAnimation>().CreateTween();
									_container_episodeLevel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
								}
							}
						}

					}
				}
				else
				{
					currentUnlockedLevel = _container_episodeLevel.Find("LevelContainer/Level-" + (currentUnlockedLevelNumber));
				}
				// During an unlock, the node stays locked while the frame moves, then is revealed.
				// The first node of an episode has no incoming segment, so the frame is placed
				// instead of moved along a path.
				if (EpisodeData._unlockLevel)
				{
					currentUnlockedLevel.Find("disable").gameObject.SetActive(true);
					currentUnlockedLevel.Find("enable").gameObject.SetActive(false);
					currentUnlockedLevel.Find("txt-level-" + (currentUnlockedLevelNumber)).gameObject.SetActive(false);

					if (currentUnlockedLevelNumber == 1)
					{
						yield return _movingObject.StartCoroutine("SetPositionForFrame", UserProfile.LastUnlokedLevel);
					}
					else
					{
						yield return _movingObject.StartCoroutine("MoveToPath", (currentUnlockedLevelNumber));
					}
					currentUnlockedLevel.Find("txt-level-" + (currentUnlockedLevelNumber)).gameObject.SetActive(true);
					currentUnlockedLevel.Find("disable").gameObject.SetActive(false);
					currentUnlockedLevel.Find("enable").gameObject.SetActive(true);
				}
				else
				{
					// Without an unlock, the frame is placed straight on the last unlocked level,
					// or on the tournament's current progress, and the node is shown.
					int FramePositionLevel = isEventLevel ? Singleton<LevelTournamentManager>.Instance.CurrentLevelProgress : UserProfile.LastUnlokedLevel;
					yield return _movingObject.StartCoroutine("SetPositionForFrame", FramePositionLevel);
					currentUnlockedLevel.Find("disable").gameObject.SetActive(false);
					currentUnlockedLevel.Find("txt-level-" + (currentUnlockedLevelNumber)).gameObject.SetActive(true);
					currentUnlockedLevel.Find("enable").gameObject.SetActive(true);
				}
				// Skips the final line, so the frame stays visible.
				yield break;
			}
		}
		// With no valid current node, the frame is hidden.
		_movingObject.gameObject.SetActive(false);
	}

    public void hideAnims()
    {
        // Hides all three effects. showAnims brings back only the current-level highlight.
        p_currentLevel.gameObject.SetActive(false);
        p_levelUnlock.gameObject.SetActive(false);
        p_starParticle.gameObject.SetActive(false);
    }

    void showAnims()
    {
        p_currentLevel.gameObject.SetActive(true);
    }

    /// <summary>
    /// Called when [first application launch].
    /// </summary>
    public void OnFirstLaunch()
    {
        // Restarts every child tween with id "EPI-0".
        DOTweenAnimation[] animations = base.gameObject.GetComponentsInChildren<DOTweenAnimation>();
        foreach (DOTweenAnimation animation in animations)
        {
            animation.DORestartById("EPI-0");
        }
    }
    void EnableNavigationbutton()
    {
        // Scrolling comes back on. Next is hidden on the last episode and Previous on the first.
        transform.GetComponent<ScrollRect>().enabled = true;
        if (NextButtonPress != null)
        {
            NextButtonPress.gameObject.SetActive(!(EpisodeData._currentEpisodeNumber == UserProfile.instance.TotalEpisodes) ? true : false);
        }
        if (PreviousButtonPress != null)
        {
            PreviousButtonPress.gameObject.SetActive(!(EpisodeData._currentEpisodeNumber == 1) ? true : false);
        }
    }
    public void HighlightAnimation()
    {
        StartCoroutine("HighlightFirstLevel");
    }
    public IEnumerator HighlightFirstLevel()
    {
        // Addresses the node as "Level-" plus LastUnlokedLevel in the current episode container.
        // This matches only while that number equals the node's position, as in episode 1.
        EpisodeData._unlockLevel = true;
        Transform currentUnlockedLevel = _container_episodeLevel.Find("LevelContainer_Epi" + EpisodeData._currentEpisodeNumber + "/Level-" + UserProfile.LastUnlokedLevel);
        currentUnlockedLevel.Find("enable").gameObject.SetActive(false);
        currentUnlockedLevel.Find("txt-level-" + UserProfile.LastUnlokedLevel).gameObject.SetActive(false);
        currentUnlockedLevel.Find("disable").gameObject.SetActive(true);
        p_currentLevel.gameObject.SetActive(false);

        // The node stays locked until the frame arrives. Then _unlockLevel is cleared, the "EPI-1"
        // tweens restart, and navigation returns after half a second.
        yield return _movingObject.StartCoroutine("SetPositionForFrame", UserProfile.LastUnlokedLevel);
        EpisodeData._unlockLevel = false;
        DOTweenAnimation[] animations = gameObject.GetComponentsInChildren<DOTweenAnimation>();
        foreach (DOTweenAnimation animation in animations)
        {
            animation.DORestartById("EPI-1");
        }
        Invoke("EnableNavigationbutton", 0.5f);
    }

    public void SetPivotAndRelativePosition(Vector2 Position)
    {
        RectTransform rt = _container_episodeContent.GetComponent<RectTransform>();
        // Width and height are both scaled by localScale.x.
        Vector2 size = rt.sizeDelta * rt.localScale.x;
        Vector2 position = rt.anchoredPosition;
        Vector2 pivot = rt.pivot;

        // Edges of the rect in its parent's space. Example: size 1000x2000, pivot (0.5,0.5) and
        // position (0,0) give left -500, right 500, bottom -1000, top 1000.
        float right = (size.x * (1 - pivot.x)) + position.x;
        float left = position.x - (size.x * pivot.x);

        float top = (size.y * (1 - pivot.y)) + position.y;
        float bottom = position.y - (size.y * pivot.y);

        // Converts the point to a normalized pivot. In the example above, point (250,500) gives
        // (0.75,0.75). Setting anchoredPosition to the same point keeps the rect where it was, so
        // later scaling happens around that point.
        float xValue = (Position.x - left) / (right - left);
        float yValue = (Position.y - bottom) / (top - bottom); ;

        rt.pivot = new Vector2(xValue, yValue);
        rt.anchoredPosition = Position;
    }

    IEnumerator SwapEpisodes(GameObject LastContainer, int NewEpisodeNumber, bool ShowLoading = true)
    {
        // Reads the episode from the third dash-separated part of the content name. Example:
        // "EpisodeScreen-Content-2" gives 2. Nothing happens when it already matches.
        if (System.Convert.ToInt32(_container_episodeContent.name.Split('-')[2]) != NewEpisodeNumber)
        {
            if (ShowLoading)
            {
                yield return new WaitForSeconds(1.0f);
            }
            EpisodeData._currentEpisodeNumber = NewEpisodeNumber;

            Destroy(_container_episodeContent.gameObject);
        }
    }


    IEnumerator EventEpisodeScroll()
    {
        ScrollRect currentScrollrect = _container_episodeContent.Find("EpisodeContainer").GetComponent<ScrollRect>();
        Transform CurrentScrollContent = _container_episodeContent.Find("EpisodeContainer/EpisodeContent");
        // Acts only in LandscapeLeft. Every other orientation just stops any running scroll tween
        // and ScrollRect motion.
        if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            yield return new WaitForSeconds(0.5f);
            // Zero offsets stretch the container to its parent after the half-second wait.
            _container_episodeContent.Find("EpisodeContainer").transform.GetRectTransform().offsetMax = Vector2.zero;
            _container_episodeContent.Find("EpisodeContainer").transform.GetRectTransform().offsetMin = Vector2.zero;

            if (_container_episodeLevel != null && _container_episodeLevel.Find("LevelContainer/Level-" + UserProfile.Theme_LastUnlokedLevel) != null && !ScrollCalled)
            {
                ScrollCalled = true;
                iTween.Stop(CurrentScrollContent.gameObject);
                Vector3 CurrentPos = CurrentScrollContent.position;
                Transform unlockLevel = _container_episodeLevel.Find("LevelContainer/Level-" + UserProfile.Theme_LastUnlokedLevel);
                // The target moves the content by minus the level's world y, which brings that
                // level to world y 0. Direction is 1 when the level starts above 0 and -1 when it
                // starts below.
                float direction = CurrentPos.y > (CurrentPos.y - unlockLevel.transform.position.y) ? 1 : -1;
                CurrentPos.y = CurrentPos.y - unlockLevel.transform.position.y;
                iTween.ValueTo(CurrentScrollContent.gameObject, iTween.Hash("from", CurrentScrollContent.position, "to", CurrentPos, "time", 0.5f, "easetype", "linear", "onupdate", ((System.Action<System.Object>)(newVal =>
                {
                    // Stops the tween if the scroll passes its bounds and clamps
                    // normalizedPosition.y into 0..1. Otherwise it applies the tweened position.
                    if ((direction == -1f && currentScrollrect.normalizedPosition.y < 0.0f) || (direction == 1f && currentScrollrect.normalizedPosition.y > 1f))
                    {
                        iTween.Stop(CurrentScrollContent.gameObject);
                        currentScrollrect.normalizedPosition = new Vector2(currentScrollrect.normalizedPosition.x, (currentScrollrect.normalizedPosition.y < 0f ? 0f : (currentScrollrect.normalizedPosition.y >= 1f ? 1f : currentScrollrect.normalizedPosition.y)));
                    }
                    else
                        CurrentScrollContent.transform.position = (Vector3)newVal;
                }))));
                // Runs beside the 0.5-second tween and releases ScrollCalled when done.
                StartCoroutine(OnEventSAcrollComplete());
            }
        }
        else
        {
            iTween.Stop(CurrentScrollContent.gameObject);
            currentScrollrect.StopMovement();
        }
    }

    IEnumerator OnEventSAcrollComplete()
    {
        yield return new WaitForSeconds(0.5f);
        ScrollRect currentScrollrect = _container_episodeContent.Find("EpisodeContainer").GetComponent<ScrollRect>();
        // Resets x to 0 at 0.5 seconds and again at 1 second, keeping y, before allowing another
        // scroll.
        currentScrollrect.content.anchoredPosition = new Vector2(0f, currentScrollrect.content.anchoredPosition.y);
        yield return new WaitForSeconds(0.5f);
        currentScrollrect.content.anchoredPosition = new Vector2(0f, currentScrollrect.content.anchoredPosition.y);
        ScrollCalled = false;
    }
}
