/*
 * Runs the episode map screen. On enable it subscribes to screen-stack, social login, orientation
 * and tournament events, restarts the "EPI-1" tweens, and schedules delayed setup of the player
 * avatar, the request badge and the checkpoint particles. OnDisable removes those handlers and
 * closes the settings panel if it is open. Most button handlers follow one pattern: check
 * InputController.canInput, block input briefly, then open a screen through StackManager, often
 * through a delayed Invoke. Level starts all go through OnLevelStart, which opens a boost screen
 * or the life refill screen depending on lives and tournament state.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Facebook.MiniJSON;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;
public class EpisodeScreen : MonoBehaviour, INavigationController
{
    public GameObject SettingsPanel;
    /// <summary>
    /// Parent of the "user_fb_Image" and "user_Image" children; the code shows one and hides the
    /// other to switch between the social profile photo and the default avatar.
    /// </summary>
    public Transform MoveingObject;

    public GameObject FBBadge;

    /// <summary>
    /// Static, so it is shared by all code reading EpisodeScreen.scrollDirection; only
    /// OnScrollDirection writes it, and only with the values 1 or -1.
    /// </summary>
    public static float scrollDirection = 1;

    /// <summary>
    /// Last position given to OnScrollDirection; it starts at zero, so the first call compares
    /// against the origin.
    /// </summary>
    Vector2 oldPos = Vector2.zero;

    Rect windowRect = new Rect(10, 50, 155, 180);

    /// <summary>
    /// The first orientation event after each enable only sets this flag and moves nothing;
    /// OnEnable clears it again.
    /// </summary>
    bool isGameStart;

    /// <summary>
    /// While true, orientation changes are ignored; OnEnable resets it to false.
    /// </summary>
    bool isGamedisable;

    /// <summary>
    /// Set by the first Awake only; a later EpisodeScreen leaves the existing reference in place,
    /// and nothing here clears it.
    /// </summary>
    public static EpisodeScreen instance = null;

    /// <summary>
    /// Set while the trophy screen was opened from this map's trophy button; the trophy screens
    /// read and clear it.
    /// </summary>
    public bool isTrophyBtnPressed;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    // Use this for initialization
    void OnEnable()
    {
        // Each handler added here is removed in OnDisable, so disabling and re-enabling the screen
        // does not stack duplicate handlers.
        StackManager.OnScreenStatusUpdatedEvent += OnScreenStatusUpdated;
        FacebookHelper.OnFBLoginResponse += HandleOnFBLoginResponse;
        FacebookHelper.OnFBLogoutResponse += HandleOnFBLogoutResponse;
        FacebookHelper.OnCheckAppRequest += HandleOnCheckAppRequest;
        // Re-enabled here because StartLevelFromLevelCompleted turns scrolling off before a level
        // starts.
        transform.Find("EpisodeScreen-Content").GetComponent<ScrollRect>().enabled = true;

        // Restarts every child tween with id "EPI-1"; OnScreenStatusUpdated plays "EPI-0" when
        // certain overlay screens open and "EPI-1" again when they close.
        DOTweenAnimation[] farray = gameObject.GetComponentsInChildren<DOTweenAnimation>();
        foreach (DOTweenAnimation f in farray)
        {
            f.DORestartById("EPI-1");
        }

        // The particles start after 1.5 s; the avatar and the app-request check each run 0.5 s
        // after enable.
        Invoke("StartParticles", 1.5f);

        Invoke("FacebookUserProfile", 0.5f);

        Invoke("UpdateFriendsdata", 0.5f);


        // The sale button is hidden once the PlayerPrefs count stored under the sale name plus
        // "Count" reaches currentSaleCount; for example, a stored 3 against a limit of 3 hides it.
        // The child is null-checked because it may be absent.
        if (PlayerPrefs.GetInt(UserProfile.instance.currentSale + "Count", 0) >= UserProfile.instance.currentSaleCount)
        {
            if (transform.Find("Top-Panel/btn-sale") != null)
            {
                transform.Find("Top-Panel/btn-sale").gameObject.SetActive(false);
            }
        }
        isGameStart = false;
        isGamedisable = false;
        OrientationDetector.OnOrientationChanged += HandleOnOrientationChanged;

        TournamentController.OnTournamentDataFetched += TournamentController_OnTournamentDataFetched;

        // The tournament button is shown only while the timer reports time left; afterwards
        // OnTournamentDataFetched keeps it in step with fetched data.
        if (Singleton<TournamentTimerController>.Instance.TournamentRemainingTime > 0)
        {
            btn_tournament.SetActive(true);
        }
        else {
            btn_tournament.SetActive(false);
        }
    }


    void TournamentController_OnTournamentDataFetched(bool status)
    {
        if (status)
        {
            btn_tournament.SetActive(true);
        }
        else {
            btn_tournament.SetActive(false);
        }
    }

    public GameObject btn_tournament;


    /// <summary>
    /// Plays the tap feedback, blocks input for 0.5 s and opens the tournament screen 0.4 s later
    /// through OnTournament.
    /// </summary>
    public void OnTournamentPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            GameUIController.instance.OnButtonTap(null, true);
            InputController.instance.DisableInputForDelay(0.5f);
            Invoke("OnTournament", 0.4f);
        }
    }
    void OnTournament()
    {
        // Spawns only if this screen is still on top of the stack when the delayed call fires, so
        // a screen opened during the 0.4 s gap stops it.
        if ((StackManager.instance.PeekScreen() != null) && StackManager.instance.PeekScreen().name == this.transform.name)
        {
            StackManager.instance.SpawnUIScreen("Tournament", false);
        }
    }

    /// <summary>
    /// Nudges the level list when the device rotates. LandscapeLeft moves it down 400 units only
    /// when LastUnlokedLevel is above 2; every other orientation moves it up 400 units. Both
    /// branches then clamp y, with 0 as the top bound. Example: y = -100 on a switch away from
    /// LandscapeLeft becomes 300, which clamps to 0.
    /// </summary>
    void HandleOnOrientationChanged(UnityEngine.ScreenOrientation obj)
    {
        if (!isGamedisable)
        {
            if (!isGameStart)
            {

                isGameStart = true;
            }
            else {
                GameObject Epi_con_master = transform.Find("EpisodeScreen-Content/Episode-Level-Data").gameObject;

                if (obj == UnityEngine.ScreenOrientation.LandscapeLeft)
                {
                    if (UserProfile.LastUnlokedLevel > 2)
                    {
                        Epi_con_master.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, Epi_con_master.GetComponent<RectTransform>().anchoredPosition.y - 400f);
                    }

                    if (Epi_con_master.GetComponent<RectTransform>().anchoredPosition.y > 0)
                    {
                        Epi_con_master.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
                    }
                    else if (Epi_con_master.GetComponent<RectTransform>().anchoredPosition.y < -75700)
                    {
                        Epi_con_master.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -76450);
                    }
                }
                else
                {
                    Epi_con_master.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, Epi_con_master.GetComponent<RectTransform>().anchoredPosition.y + 400f);

                    if (Epi_con_master.GetComponent<RectTransform>().anchoredPosition.y > 0)
                    {
                        Epi_con_master.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
                    }
                    else if (Epi_con_master.GetComponent<RectTransform>().anchoredPosition.y < -75800)
                    {
                        Epi_con_master.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -75800);
                    }
                }
            }
        }

    }

    void HandleOnFBLoginResponse()
    {
        // Waits 0.5 s before rebuilding the avatar, using the same delay as OnEnable.
        Invoke("FacebookUserProfile", 0.5f);
    }
    void HandleOnFBLogoutResponse()
    {
        // Refreshes the request badge from the current request list, then falls back to the
        // default avatar.
        HandleOnCheckAppRequest();
        MoveingObject.Find("user_fb_Image").gameObject.SetActive(false);
        MoveingObject.Find("user_Image").gameObject.SetActive(true);
    }


    void HandleOnCheckAppRequest()
    {
        // Hidden first so that an empty list leaves no stale badge; three pending requests, for
        // example, show the badge with "3".
        FBBadge.SetActive(false);
        if (FacebookHelper.instance.lstappRequestsData.Count > 0)
        {
            FBBadge.SetActive(true);

            FBBadge.transform.Find("txt-badge").GetComponent<Text>().text = FacebookHelper.instance.lstappRequestsData.Count.ToString();
        }
    }

    void UpdateFriendsdata()
    {
        // Starts a request check; HandleOnCheckAppRequest, subscribed to
        // FacebookHelper.OnCheckAppRequest, updates the badge when that event fires.
        FacebookHelper.instance.CheckAppRequest();
    }
    /// <summary>
    /// Hides the ad button, side panel, sale and inbox buttons and the settings panel, and stops
    /// the level animation flag; enableButtonsAfterTournament undoes these steps.
    /// </summary>
    public void DisableButtonForTournament()
    {
        transform.Find("btn-spotad").gameObject.SetActive(false);
        transform.Find("left-side-panel").gameObject.SetActive(false);
        transform.Find("Top-Panel/btn-sale").gameObject.SetActive(false);
        transform.Find("Top-Panel/btn-inbox").gameObject.SetActive(false);
        transform.Find("Settings-Panel").gameObject.SetActive(false);
        EpisodeScreenManager.instance.isCalledLevelAnimation = false;

    }
    public void enableButtonsAfterTournament()
    {
        transform.Find("btn-spotad").gameObject.SetActive(true);
        transform.Find("left-side-panel").gameObject.SetActive(true);
        // Applies the same sale limit rule as OnEnable, but also shows the sale button again while
        // the count is below the limit.
        if (PlayerPrefs.GetInt(UserProfile.instance.currentSale + "Count", 0) >= UserProfile.instance.currentSaleCount)
        {
            if (transform.Find("Top-Panel/btn-sale") != null)
            {
                transform.Find("Top-Panel/btn-sale").gameObject.SetActive(false);
            }
        }
        else {
            if (transform.Find("Top-Panel/btn-sale") != null)
            {
                transform.Find("Top-Panel/btn-sale").gameObject.SetActive(true);
            }
        }
        transform.Find("Top-Panel/btn-inbox").gameObject.SetActive(true);
        transform.Find("Settings-Panel").gameObject.SetActive(true);
        // The level animation flag is set back to true only 3 s after the buttons return.
        Invoke("EnableLevelAnimation",3f);

    }

    void EnableLevelAnimation()
    {
        EpisodeScreenManager.instance.isCalledLevelAnimation = true;
    }
    /// <summary>
    /// Finds the player's own entry in the server friend list by MeId. If its photo is loaded, the
    /// photo is shown in place of the default avatar. If not, a FacebookImageUpdator with the
    /// player's id is attached and the photo slot is shown. When the player is logged out, the list
    /// is empty or no entry matches, the default avatar is shown.
    /// </summary>
    void FacebookUserProfile()
    {
        bool isfbimageload = false;
        if (FacebookHelper.instance.isUserLoggedIn())
        {
            if (FacebookHelper.instance.lstServerFriendData.Count > 0)
            {
               
                var myData = FacebookHelper.instance.lstServerFriendData.FindIndex(f => f.id == FacebookHelper.instance.MeId);
                if (myData > -1)
                {
                    if (FacebookHelper.instance.lstServerFriendData[myData].isImageLoaded)
                    {
                        isfbimageload = true;
                       
                        MoveingObject.Find("user_fb_Image").GetComponent<Image>().sprite = FacebookHelper.instance.lstServerFriendData[myData].photoTexture;
                        MoveingObject.Find("user_fb_Image").gameObject.SetActive(true);
                        MoveingObject.Find("user_Image").gameObject.SetActive(false);
                    }
                    else
                    {
                       
                        isfbimageload = true;
                      
                        MoveingObject.Find("user_fb_Image").gameObject.AddComponent<FacebookImageUpdator>().Fb_Id = FacebookHelper.instance.MeId;
                        MoveingObject.Find("user_fb_Image").gameObject.SetActive(true);
                    }
                }
               
            }
        }

        if (!isfbimageload)
        {
            {
                MoveingObject.Find("user_fb_Image").gameObject.SetActive(false);
                MoveingObject.Find("user_Image").gameObject.SetActive(true);
            }
        }

    }

    /// <summary>
    /// Compares the new y with the previous one: 100 to 130 gives 1, while 130 to 100 or an
    /// unchanged y gives -1.
    /// </summary>
    public void OnScrollDirection(Vector2 newPos)
    {
        if (newPos.y - oldPos.y > 0)
        {
            scrollDirection = 1;
        }
        else
        {
            scrollDirection = -1;
        }
        oldPos = newPos;
    }
    void StartParticles()
    {
        // Sets the checkpoint effects before turning on the optional "Particles" child of the
        // level container.
        CheckPointParticle(true);
        if (EpisodeScreenManager.instance._container_episodeLevel.Find("Particles") != null)
        {
            EpisodeScreenManager.instance._container_episodeLevel.Find("Particles").gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Walks episodes 1 through the episode of TotalLevels. Checkpoints before the episode of
    /// LastUnlokedLevel have their rays and key animation hidden, while that episode and later ones
    /// have them shown. Example: last unlocked level in episode 3 of 5 turns ChkPoint1 and
    /// ChkPoint2 off and ChkPoint3 to ChkPoint5 on. Missing checkpoints or children are skipped.
    /// </summary>
    void CheckPointParticle(bool Enabled = false)
    {
        int epi_num = UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.LastUnlokedLevel);
        for (int i = 1; i <= UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.TotalLevels); i++)
        {
            if (i < epi_num)
            {
                Transform check = EpisodeScreenManager.instance._container_episodeLevel.Find("ChkPoint" + i.ToString());
                if (check != null && check.transform.Find("checkpoint-rays") != null)
                {
                    check.transform.Find("checkpoint-rays").gameObject.SetActive(false);
                }
                if (check != null && check.Find("key animation") != null)
                {
                    check.Find("key animation").gameObject.SetActive(false);
                }
            }
            else
            {
                Transform check = EpisodeScreenManager.instance._container_episodeLevel.Find("ChkPoint" + i.ToString());
                if (check != null && check.Find("key animation") != null)
                {
                    check.Find("key animation").gameObject.SetActive(true);
                }
                if (check != null && check.transform.Find("checkpoint-rays") != null)
                {
                    check.transform.Find("checkpoint-rays").gameObject.SetActive(true);
                }
            }
        }

    }

    void OnDisable()
    {
        OrientationDetector.OnOrientationChanged -= HandleOnOrientationChanged;

        StackManager.OnScreenStatusUpdatedEvent -= OnScreenStatusUpdated;
        FacebookHelper.OnCheckAppRequest -= HandleOnCheckAppRequest;
        FacebookHelper.OnFBLoginResponse -= HandleOnFBLoginResponse;
        FacebookHelper.OnFBLogoutResponse -= HandleOnFBLogoutResponse;
        // An open settings panel is closed with the same call the back button uses, so it does not
        // stay open while the screen is disabled.
        if (this.SettingsPanel.GetComponent<SettingsPanel>().isPanelOpen)
        {
            this.SettingsPanel.GetComponent<SettingsPanel>().OnSettingsMainButtonPressed(true);
        }

        TournamentController.OnTournamentDataFetched -= TournamentController_OnTournamentDataFetched;
    }

    /// <summary>
    /// Reacts to screens being pushed onto or removed from the stack. Only BoostScreen, ShopScreen,
    /// Facebook-Inbox and Life-Refill switch the map tweens between "EPI-0" and "EPI-1". The rest
    /// runs for any screen.
    /// </summary>
    void OnScreenStatusUpdated(bool isSpawned, string screenName)
    {

        if (isSpawned)
        {
            if (screenName == "BoostScreen" || screenName == "ShopScreen" || screenName == "Facebook-Inbox" || screenName == "Life-Refill")
            {
                DOTweenAnimation[] farray = gameObject.GetComponentsInChildren<DOTweenAnimation>();
                foreach (DOTweenAnimation f in farray)
                {
                    f.DORestartById("EPI-0");
                }
            }
        }
        else {
            if (screenName == "BoostScreen" || screenName == "ShopScreen" || screenName == "Facebook-Inbox" || screenName == "Life-Refill")
            {
                DOTweenAnimation[] farray = gameObject.GetComponentsInChildren<DOTweenAnimation>();
                foreach (DOTweenAnimation f in farray)
                {
                    f.DORestartById("EPI-1");
                }
            }
        }
        // Read after the tweens so the checks below see whichever screen is now on top.
        var screen = StackManager.instance.PeekScreen();

        if (!isSpawned)
        {
            // Runs the tournament close flow once: a special theme must be running, the level
            // tournament timer must be at or below zero, and this screen must be back on top.
            // Clearing DoCheckTournamentCloseFlow keeps it from running again on the next removal.
            if(StackManager.instance.DoCheckTournamentCloseFlow)
            if ((UserProfile.instance.GetCurrentRunningSpecialTheme() != string.Empty) && Singleton<LevelTournamentTimer>.Instance.RemainingTime <= 0 && screen != null && screen.name == this.transform.name)
            {
                InputController.instance.DisableInputForDelay(0.5f);
                EpisodeScreenManager.instance.LevelTournamentManager_OnTournamentStartEvent(Singleton<LevelTournamentManager>.Instance.CurrentTournamentDetails.tournamentType, false);
                StackManager.instance.DoCheckTournamentCloseFlow = false;
                StackManager.instance.SpawnUIScreen("LevelTournament_Closed");
            }
        }

        // Whenever this screen is on top again, the current-level marker is shown, reversing the
        // hide done in StartLevelFromLevelCompleted.
        if (screen != null && screen.name == this.transform.name)
        {
            EpisodeScreenManager.instance.p_currentLevel.gameObject.SetActive(true);
        }

    }

    /// <summary>
    /// Returns false after closing an open settings panel, and true otherwise.
    /// </summary>
    public bool OnBackButton()
    {
        if (this.SettingsPanel.GetComponent<SettingsPanel>().isPanelOpen)
        {

            this.SettingsPanel.GetComponent<SettingsPanel>().OnSettingsMainButtonPressed(true);
            return false;
        }
        return true;
    }

    public void OnLevelTournamentPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            GameUIController.instance.OnButtonTap(null, true);
            InputController.instance.DisableInputForDelay(0.5f);
            Invoke("OnLevelTournament", 0.4f);
        }
    }

    void OnLevelTournament()
    {
        // Repeats the on-top check because this runs 0.4 s after the tap.
        var screen = StackManager.instance.PeekScreen();
        if (screen != null && screen.name == this.transform.name)
        {
            // Records the click with the stored tournament id ("0" if none), starts the tournament
            // levels, and reloads the map through the StateManager coroutine behind a 1.5 s
            // loading screen.
            Singleton<DataBaseManager>.Instance.UpdateLevelTournamenrtButtonClick(PlayerPrefs.GetString("LevelTournamentId", "0"));
            Singleton<LevelTournamentManager>.Instance.StartTournamentLevels();
            GameUIController.instance.ShowLoadingScreen(1.5f);
            EpisodeScreenManager.instance.StartCoroutine("StateManager");
        }
    }

    public void OnTrophyTournamentPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            GameUIController.instance.OnButtonTap(null, true);
            InputController.instance.DisableInputForDelay(0.5f);
            // The flag is set before the trophy screen spawns so that screen can read it; unlike
            // the other buttons, there is no delay here.
            isTrophyBtnPressed = true;
            StackManager.instance.SpawnUIScreen("TrophyTournament");
        }
    }

    public void OnSaleButtonPressed()
    {
        if (InputController.canInput)
        {
            GameUIController.instance.OnButtonTap(null, true);
            InputController.instance.DisableInputForDelay(0.5f);
            OpenSaleShop();
        }
    }

    public void OnSpotAdPressed()
    {
        if (InputController.canInput)
        {
            GameUIController.instance.OnButtonTap(null, true);
            // Input is blocked for 1 s here, not the 0.5 s used elsewhere.
            InputController.instance.DisableInputForDelay(1f);
            OpenSpotAdBanner();
        }
    }

    /// <summary>
    /// Works out the level number. While a special theme runs, it comes from the button name with
    /// its first six characters removed, so a name ending in "12" after those six gives 12; the
    /// name must have at least six characters. Otherwise it is read from the button's Text label. A
    /// parse failure leaves 0, which starts nothing.
    /// </summary>
    public void OnLevelButtonPressed(Button levelButton)
    {
        bool isTournamentActive = UserProfile.instance.GetCurrentRunningSpecialTheme() == string.Empty ? false : true;

        int level = 0;

        if (isTournamentActive)
        {
            int.TryParse(levelButton.name.Remove(0, 6).ToString(), out level);
        }
        else {
            level = levelButton.GetComponent<Text>().text.TryParseInt(0);
        }

        if (InputController.canInput)
        {
            // During a tournament, only the level equal to CurrentLevelProgress can be started.
            if (!isTournamentActive || (isTournamentActive && level == Singleton<LevelTournamentManager>.Instance.CurrentLevelProgress))
            {
                if (level != 0)
                {
                    UserProfile.SetCurrentLevel(level);
                    if (InputController.canInput)
                    {
                        InputController.instance.DisableInputForDelay(0.5f);
                        GameUIController.instance.OnButtonTap(levelButton, true);
                        OnLevelStart();
                    }
                }
            }
        }

    }

    public void OnLifeButtonPressed(Button clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(clickedButton, true);
            OpenLifeScreen();
        }
    }

    public void OnCoinsButtonPressed(Button clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(clickedButton, true);
            OpenCoinsShop();
        }
    }


    public void OnInboxButtonPressed(Button clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(clickedButton, true);

            // Offline, the connection screen is spawned and marked as failed. Online, logged-in
            // players get the inbox and everyone else gets the login screen.
            if (GameUIController.instance.isInternetAvailable())
            {
                if (FacebookHelper.instance.isUserLoggedIn())
                {
                    OpenFacebookInbox();
                }
                else
                {
                    OpenFacebookLogin();
                }
            }
            else
            {
                GameObject activeScreen = StackManager.instance.SpawnUIScreen("Facebook-Connection", false, 1f, false);
                activeScreen.GetComponent<LoginToFacebook>().isConnectionFailed = true;
            }
        }
    }

    public void OnPreviousbuttonPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            // Unlike the other buttons, this one plays no tap feedback before the 0.4 s delay.
            Invoke("onpreviousButton", 0.4f);
        }
    }

    void onpreviousButton()
    {
        // Leaving a special-theme tournament resets the level to the last unlocked one, sets the
        // episode number to 0 and rebuilds the map behind a 1.5 s loading screen.
        if (UserProfile.instance.GetCurrentRunningSpecialTheme() != string.Empty)
        {

            transform.Find("EpisodeScreen-Content").GetComponent<ScrollRect>().enabled = true;
            Singleton<TournamentManager>.Instance.IsTournamentLevelRunning = false;
            UserProfile.SetCurrentLevel(UserProfile.LastUnlokedLevel);
            EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber = 0;
            GameUIController.instance.ShowLoadingScreen(1.5f);
            EpisodeScreenManager.instance.StartCoroutine("StateManager");
            EpisodeScreenManager.instance.isCalledLevelAnimation = true;
        }
        else if (StackManager.instance.PeekScreen() != null && StackManager.instance.PeekScreen().name == "ComingSoon")
        {
            // A ComingSoon screen on top is popped instead of changing episode.
            StackManager.instance.OnBackButtonPressed(true);
        }
        else if (EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber <= 1)
        {
            // Episode 1 is the floor; at or below it, the number is pinned to 1 and the map is not
            // rebuilt.
            EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber = 1;
        }
        else
        {
            // Example: episode 4 becomes 3, and StateManager rebuilds the map for it.
            EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber--;
            EpisodeScreenManager.instance.StartCoroutine("StateManager");
        }
    }

    /// <summary>
    /// Outside a special theme, map scrolling and the current-level marker are turned off.
    /// OnLevelStart runs 0.5 s later, and scrolling returns on the no-lives path or in OnEnable.
    /// </summary>
    public void StartLevelFromLevelCompleted()
    {
        InputController.instance.DisableInputForDelay(1f);
        if (UserProfile.instance.GetCurrentRunningSpecialTheme() == string.Empty)
        {
            transform.Find("EpisodeScreen-Content").GetComponent<ScrollRect>().enabled = false;
            EpisodeScreenManager.instance.p_currentLevel.gameObject.SetActive(false);
        }
        Invoke("OnLevelStart", 0.5f);
    }

    /// <summary>
    /// Needs at least one life. A running tournament level opens the Level_5 boost screen if that
    /// tournament type is active, and otherwise the 10 variant. A normal level opens BoostScreen
    /// after 0.4 s. With no lives, scrolling is restored and the life refill screen opens.
    /// </summary>
    void OnLevelStart()
    {
        EpisodeScreenManager.instance.isCalledLevelAnimation = true;
        if (Singleton<LifeController>.Instance.livesCount > 0)
        {
            if (Singleton<TournamentManager>.Instance.IsTournamentLevelRunning)
            {
                InputController.instance.DisableInputForDelay(0.5f);
                if (Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Contains(TournamentTypes.Level_5))
                {
                    StackManager.instance.SpawnUIScreen("LevelTournament_5_Boost");
                }
                else {
                    StackManager.instance.SpawnUIScreen("LevelTournament_10_Boost");
                }
            }
            else {
                Invoke("OpenBoostScreen", 0.4f);
            }
        }
        else
        {
            transform.Find("EpisodeScreen-Content").GetComponent<ScrollRect>().enabled = true;
            OpenLifeScreen();
        }
    }
    void LoadingTipsGame()
    {
        GameUIController.instance.ShowLoadingTipsScreen(1f);
    }

    /// <summary>
    /// Pushes the gameplay screen first, then disables this screen through StackManager.
    /// </summary>
    void StartGame()
    {
        StackManager.instance.SpawnUIScreen("GamePlay", false, 0.1f, true);
        StackManager.instance.DisableEpisodeScreen();
    }

    public void OpenBoostScreen()
    {
        StackManager.instance.SpawnUIScreen("BoostScreen", false, 0.7f, false);
    }
    void OpenLifeScreen()
    {
        StackManager.instance.SpawnUIScreen("Life-Refill");
    }

    void OpenSaleShop()
    {
        StackManager.instance.SpawnUIScreen("ThemeSale_paying_nonpaying");
    }
    void OpenSpotAdBanner()
    {
        StackManager.instance.SpawnUIScreen("TryOtherGameScreen");
    }
    void OpenCoinsShop()
    {
        StackManager.instance.SpawnUIScreen("ShopScreen");
    }
    void OpenFacebookInbox()
    {
        StackManager.instance.SpawnUIScreen("Facebook-Inbox");
    }
    void OpenFacebookLogin()
    {
        StackManager.instance.SpawnUIScreen("FacebookLogin_New");
    }

}
