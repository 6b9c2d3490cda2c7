/*
 * Drives the in-game UI around a level. It instantiates the GamePlay prefab, picks the episode
 * background, slides the settings and power panels, and routes level complete, fail, rescue and
 * quit events to the right screens. A single instance persists across scene loads: the instance
 * property finds it lazily, and Awake destroys any duplicates. The flags reset in
 * GamePlayObjectDestroy describe the running level. Many branches choose between normal screens
 * and tournament variants based on TournamentManager and the current special theme. Delayed steps
 * use string-based Invoke, so StartGameplay and OnLevelFail must keep these names.
 */
using System;
using System.Collections.Generic;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;

public class GamePlayUI : MonoBehaviour, INavigationController
{
    public GameObject SettingsPanel;
    public GameObject PowerPanel;
    public GameObject TopPanel;
    public GameObject MovePanel;

    public Transform ObjectiveContainer;
    public Transform ObjecticeContainerTemplate;
    public Transform ObjecticeContainerSingleTemplate;
    public Transform ObjecticeContainerDoubleTemplate;

    [HideInInspector] public bool isRescueStatus = false;
    [HideInInspector] public bool isGamePaused = false;
    [HideInInspector] public bool isGamePlay = false;
    [HideInInspector] public bool isHelpOnScreen = false;
    [HideInInspector] public bool isPowerInUse = false;
    [HideInInspector] public LevelDifficulty currentLevelDifficulty;
    [HideInInspector] public string levelType;
    [HideInInspector] public int totalMoves = -1;
    [HideInInspector] public int moveCount = -1;
    [HideInInspector] public bool isRescueDone;
    [HideInInspector] public bool HasWatchedVideoInRescue;
    [HideInInspector] public Text txtLevelScore;

    [HideInInspector] public List<PowerDetails> powerDetails = new List<PowerDetails>();
    public GameObject GamePlayRoot;

    public Transform GameObjetivetransform;
    public int TotalObj = 0;
    public int totalobjective;
    public bool isLevelComplete = false;

    private GameObject GamePlay1;
    public SpriteRenderer Background_Sprite;
    public SpriteRenderer Santa_Sprite;
    public Sprite[] BackgroundSprite;
    public Sprite[] SantaSprite;

    #region UNITY_UI_Toolkit

    /// <summary>
    /// Backing field for the singleton; it can be set either lazily by the getter or by Awake.
    /// </summary>
    private static GamePlayUI _instance;

    public static GamePlayUI instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<GamePlayUI>();
            }

            return _instance;
        }
    }

    private void Awake()
    {
        if (_instance != null)
        {
            // A second GamePlayUI on another object destroys itself, and the first one keeps the
            // slot.
            if (_instance.gameObject != this.gameObject)
            {
                Destroy(gameObject);
                return;
            }
        }

        _instance = FindObjectOfType<GamePlayUI>();
        DontDestroyOnLoad(this.gameObject);
    }

    #endregion

    /// <summary>
    /// Picks one background sprite and one Santa sprite per episode. A level that is an exact
    /// multiple of EpisodeTotalLevels belongs to the previous episode: with 20 levels per episode,
    /// level 40 gives 40/20 - 1 = 1, while level 41 gives 2. Indices above 10 wrap modulo 11, so 11
    /// maps to 0, and levels beyond TotalLevels use 0. Both sprite arrays need entries up to the
    /// largest index reached.
    /// </summary>
    void SetBackgroundSprite()
    {
        int index = 0;
        int countMinus = 0;
        if ((UserProfile.CurrentLevel % UserProfile.EpisodeTotalLevels) == 0)
        {
            countMinus = -1;
        }

        index = UserProfile.CurrentLevel / UserProfile.EpisodeTotalLevels + countMinus;

        if (index > 10)
        {
            index = index % 11;
        }

        if (UserProfile.CurrentLevel > UserProfile.TotalLevels)
        {
            index = 0;
        }

        Background_Sprite.sprite = BackgroundSprite[index];
        Santa_Sprite.sprite = SantaSprite[index];
    }

    /// <summary>
    /// True only while the settings panel is shown; ShowSettingPanel and HideSettingPanel keep it
    /// in step.
    /// </summary>
    bool backEnabled = false;

    /// <summary>
    /// Always returns false; during gameplay, with the settings panel shown, it triggers the
    /// settings main button with true.
    /// </summary>
    public bool OnBackButton()
    {
        if (isGamePlay && backEnabled)
        {
            SettingsPanel.GetComponent<SettingsPanelGameplay>().OnSettingsMainButtonPressed(true);
        }

        return false;
    }

    void OnEnable()
    {
        StartGameplay();
        // Allows the tournament rescue offer once per enable of this screen; both OpenRescueScreen
        // and OnDisable clear it.
        doShowTournamentRescue = true;
    }

    [HideInInspector] public bool doShowTournamentRescue;

    private void StartGameplay()
    {
        // Loads the GamePlay prefab from Resources and places it under the GamePlayContent child
        // at a fixed local depth.
        GamePlay1 = (GameObject)(Instantiate(Resources.Load("GamePlay")));
        GamePlay1.transform.parent = transform.Find("GamePlayContent").transform;
        GamePlay1.transform.localScale = Vector3.one;
        GamePlay1.transform.localPosition = new Vector3(0, 0, 2.272f);
        GamePlay1.name = "GamePlay";
        GameObjetivetransform = ObjectiveContainer;
        HidePowerPanel();
        HideSettingPanel();
        SetBackgroundSprite();
        // In creator mode, every direct child whose name contains Help is destroyed, and the level
        // score text is shown starting at 0.
        if (GameEditor.withCreator)
        {
            foreach (Transform child in transform)
            {
                if (child.name.Contains("Help"))
                {
                    Destroy(child.gameObject);
                }
            }

            TopPanel.transform.Find("txt_LevelScore").gameObject.SetActive(true);
            txtLevelScore = TopPanel.transform.Find("txt_LevelScore").GetComponent<Text>();
            txtLevelScore.text = "0";
        }
    }

    void OnDisable()
    {
        doShowTournamentRescue = false;
    }

    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            // Sending the app to the background opens the settings panel, unless the game is
            // already paused.
            if (!isGamePaused)
            {
                SettingsPanelGameplay.instance.OnSettingsMainButtonPressed(false);
            }
        }
    }

    public void GamePlayObjectDestroy()
    {
        // Flags are reset only when a GamePlay object exists, so a second call does nothing.
        if (GamePlay1 != null)
        {
            isLevelComplete = false;
            TotalObj = totalobjective = 0;
            isRescueStatus = false;
            isGamePaused = false;
            isGamePlay = false;
            isHelpOnScreen = false;
            Destroy(GamePlay1);
            GamePlay1 = null;
        }
    }

    public void ResetGames()
    {
        HidePowerPanel();
        HideSettingPanel();
        GamePlayObjectDestroy();
        // The new GamePlay object is created 0.5 s later, after the old one has been destroyed.
        Invoke("StartGameplay", 0.5f);
    }

    public void OpenRescueScreen()
    {
        // The tournament rescue screen is offered only when all of these hold: no special theme is
        // running, the offer is still allowed, the tournament blast counter is positive, a
        // tournament is available and unfinished, and the TournamentShowRescue preference is 0.
        // The early return skips the normal rescue.
        if (UserProfile.instance.GetCurrentRunningSpecialTheme() == string.Empty
            && doShowTournamentRescue && GamePlay.instance.TournamentBlastCounter > 0
            && Singleton<TournamentController>.Instance.isTournamentAvailable &&
            !Singleton<TournamentController>.Instance.isTournamentCompleted &&
            PlayerPrefs.GetInt("TournamentShowRescue", 0) == 0)
        {
            doShowTournamentRescue = false;
            StackManager.instance.SpawnUIScreen("TournamentRescueScreen", false);
            return;
        }

        if (!Singleton<TournamentManager>.Instance.IsTournamentLevelRunning)
        {
            StackManager.instance.SpawnUIScreen("Rescue", false, 0.7f, false);
        }
        else
        {
            // Inside a tournament level, the Level_10 tournament gets its own objective-video
            // rescue, and any other tournament uses the Level_5 version.
            if (Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Contains(TournamentTypes.Level_10))
            {
                StackManager.instance.SpawnUIScreen("Rescue-Objective-Video-Level_10", false, 0.7f, false);
            }
            else
            {
                StackManager.instance.SpawnUIScreen("Rescue-Objective-Video-Level_5", false, 0.7f, false);
            }
        }
    }

    public void OnLevelComplete(LevelData levData)
    {
        GameUIController.instance.PauseBackgroundSound();

        if (Singleton<TournamentManager>.Instance.IsTournamentLevelRunning == false)
        {
            StackManager.instance.SpawnUIScreen("LevelComplete", false, 0.7f, false);
            LevelComplete.levData = levData;
        }
        else if (Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Contains(TournamentTypes.Level_10) &&
                 (UserProfile.CurrentLevel < Singleton<LevelTournamentManager>.Instance.CurrentTournamentDetails
                     .totalLevels))
        {
            // Level_10 tournament levels before the tournament's last level show the tournament's
            // level-complete screen.
            StackManager.instance.SpawnUIScreen("LevelTournament_10_LevelComplete", false, 0.7f, false);
            LevelTournament10_LevelComplete.levData = levData;
            isPowerInUse = false;
        }
        else
        {
            // The remaining case covers the last level of a Level_10 tournament and any other
            // tournament; the screen popped here is hidden at the end.
            GameObject parentScreen = StackManager.instance.PopScreeen();
            isPowerInUse = false;


            // Progress advances only when the level just won is the last unlocked one, and it
            // stops at totalLevels: with totalLevels 10, progress 9 becomes 10 and sets both the
            // current and last unlocked level to 10, while progress 10 stays unchanged.
            if (UserProfile.CurrentLevel == UserProfile.Theme_LastUnlokedLevel)
            {
                Singleton<LevelTournamentManager>.Instance.SetLevelStatus(UserProfile.CurrentLevel, true);

                if (Singleton<LevelTournamentManager>.Instance.CurrentLevelProgress <
                    Singleton<LevelTournamentManager>.Instance.CurrentTournamentDetails.totalLevels)
                {
                    Singleton<LevelTournamentManager>.Instance.CurrentLevelProgress++;
                    UserProfile.SetCurrentLevel(Singleton<LevelTournamentManager>.Instance.CurrentLevelProgress);
                    UserProfile.SetThemeLastUnlokedLevel(Singleton<LevelTournamentManager>.Instance
                        .CurrentLevelProgress);
                    EpisodeScreenManager.instance.EpisodeData._callBoostScreen = true;
                    EpisodeScreenManager.instance.EpisodeData._unlockLevel = true;
                }
            }

            instance.GamePlayObjectDestroy();
            InputController.instance.DisableInputForDelay(0.5f);
            // Adds one life and refreshes the life timer before the episode screen is spawned.
            Singleton<LifeController>.Instance.AddLife(1, false);
            Singleton<LifeController>.Instance.RefreshTimerData();
            StackManager.instance.SpawnUIScreen("EpisodeScreen", true, 1f, false);
            OrientationDetector.instance.UnlockOrientation(true);
            parentScreen.SetActive(false);
        }

        HidePowerPanel();
        HideSettingPanel();
    }

    public void OnLevelFail()
    {
        GameUIController.instance.PauseBackgroundSound();

        // Outside a special theme, the normal fail screen is shown. In a Level_5 tournament, its
        // progress is deleted before its fail screen appears, and any other tournament gets the
        // Level_10 fail screen.
        if (UserProfile.instance.GetCurrentRunningSpecialTheme() == string.Empty)
        {
            StackManager.instance.SpawnUIScreen("LevelFail", false, 0.7f, false);
        }
        else
        {
            if (Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Contains(TournamentTypes.Level_5))
            {
                UserProfile.instance.DeleteLevelProgress_Tournament(TournamentTypes.Level_5, true);
                StackManager.instance.SpawnUIScreen("LevelTournament_5_LevelFailed", false, 0.7f, false);
            }
            else
            {
                StackManager.instance.SpawnUIScreen("LevelTournament_10_LevelFailed", false, 0.7f, false);
            }
        }
    }

    public void RemoveGameObjective()
    {
        StackManager.instance.OnBackButtonPressed(true);
    }

    public void OnGameRescueFinished(bool result = false)
    {
        // If the rescue is neither reported nor marked successful, the level fails after 0.4 s.
        // The flag is reset either way.
        if (result == false && isRescueStatus == false)
        {
            Invoke("OnLevelFail", 0.4f);
        }

        isRescueStatus = false;
    }

    public void ShowSettingPanel()
    {
        backEnabled = true;
        // Both panels slide by restarting the DOTween animation with id GP-1 to show and GP-0 to
        // hide.
        this.SettingsPanel.GetComponent<DG.Tweening.DOTweenAnimation>().DORestartById("GP-1");
    }

    public void HideSettingPanel()
    {
        backEnabled = false;
        this.SettingsPanel.GetComponent<SettingsPanelGameplay>().DeactivateSettingsPanel();
        this.SettingsPanel.GetComponent<DG.Tweening.DOTweenAnimation>().DORestartById("GP-0");
    }

    public void ShowPowerPanel()
    {
        this.PowerPanel.GetComponent<DG.Tweening.DOTweenAnimation>().DORestartById("GP-1");
    }

    public void HidePowerPanel()
    {
        this.PowerPanel.GetComponent<DG.Tweening.DOTweenAnimation>().DORestartById("GP-0");
    }

    public void OnQuitButtonPressed()
    {
        this.SettingsPanel.GetComponent<SettingsPanelGameplay>().OnSettingsMainButtonPressed(true);
        instance.isGamePaused = true;
        // Quitting pauses the game through the settings button, then asks for confirmation on
        // either a tournament-specific screen or the normal one.
        if (UserProfile.instance.GetCurrentRunningSpecialTheme() != string.Empty)
        {
            if (Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Contains(TournamentTypes.Level_5))
            {
                StackManager.instance.SpawnUIScreen("LevelTournament_5_QuitConfirm", false);
            }
            else
            {
                StackManager.instance.SpawnUIScreen("LevelTournament_10_QuitConfirm", false);
            }
        }
        else
        {
            StackManager.instance.SpawnUIScreen("QuitConfirm-Level", false, 0.7f, false);
        }
    }


    public void OnLevelQuit(float delay)
    {
        Invoke("OnLevelFail", delay);
    }

    #region POWER

    /// <summary>
    /// Each power button forwards the tap only when UserProfile reports that power's status as 1;
    /// the ids sent to GameProcess differ from the status ids.
    /// </summary>
    public void OnWrapPowerClick()
    {
        if (GamePlayRoot != null)
        {
            if (UserProfile.instance.GetPowerStatus(1) == 1)
                GamePlayRoot.GetComponent<GameProcess>().OnPowerTapUI(2);
        }
    }

    public void OnHammerPowerClick()
    {
        if (GamePlayRoot != null)
        {
            if (UserProfile.instance.GetPowerStatus(2) == 1)
                GamePlayRoot.GetComponent<GameProcess>().OnPowerTapUI(3);
        }
    }

    public void OnSwapPowerClick()
    {
        if (GamePlayRoot != null)
        {
            if (UserProfile.instance.GetPowerStatus(3) == 1)
                GamePlayRoot.GetComponent<GameProcess>().OnPowerTapUI(7);
        }
    }

    public void OpenPowerpurchase()
    {
        GamePlayRoot.GetComponent<GameProcess>().showShop(0);
    }

    public void OnPowerPurchaseClick()
    {
        // The spawned purchase screen is reparented under this UI.
        GameObject newRef = StackManager.instance.SpawnUIScreen("PowerPurchase", false, 0f, false);
        newRef.transform.parent = transform;
    }

    #endregion

    public void setGamePowerTextCount(int powerId)
    {
        // Handles only powerId 1 to 3, which map to btn2 to btn4 and copy the count into
        // GameUIController; other ids are not handled.
        int powerCount = UserProfile.instance.GetPowerCount(powerId);
        Transform b = null;
        if (powerId == 1)
        {
            b = PowerPanel.transform.Find("btn2");
            GameUIController.instance.WrapPowerCount = powerCount;
        }

        if (powerId == 2)
        {
            b = PowerPanel.transform.Find("btn3");
            GameUIController.instance.HammerPowerCount = powerCount;
        }

        if (powerId == 3)
        {
            b = PowerPanel.transform.Find("btn4");
            GameUIController.instance.SwapPowerCount = powerCount;
        }

        Transform bg = b.Find("count_bg");
        Transform powerAdd = b.Find("add_power");
        // A count of 0 swaps the count badge for the add-power button; the count text is updated
        // either way.
        if (powerCount == 0)
        {
            bg.gameObject.SetActive(false);
            powerAdd.gameObject.SetActive(true);
            b.transform.Find("count").gameObject.SetActive(false);
        }
        else
        {
            bg.gameObject.SetActive(true);
            powerAdd.gameObject.SetActive(false);
            b.transform.Find("count").gameObject.SetActive(true);
        }

        b.transform.Find("count").GetComponent<Text>().text = powerCount.ToString();
    }
}
