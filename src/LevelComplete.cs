/*
 * Runs the level-complete popup. Each time it is enabled, it resets its per-showing state and
 * chooses which bottom buttons to show: next, share or rate. It also places the score and star
 * layout for tournament or normal play. Then it starts coroutines that play music, may show an
 * interstitial, and either show the score directly (editor mode) or advance progress and animate
 * the score. Update counts the shown score up while the animation window is open, and the star
 * Animator is driven from levData.LevelStar. The next, close and back paths each pop the screen
 * through StackManager. OnDisable releases the orientation lock, the audio and the login-response
 * handler added in OnEnable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;

public class LevelComplete : MonoBehaviour, INavigationController
{
    /// <summary>
    /// Set to false on every enable and to true only in OnNextButtonPressed, so any reader can tell
    /// whether the last showing was left through the next button.
    /// </summary>
    public static bool pressedNext;

    public Text txtScore;
    public Text levelTitle;
    public Animator StarAnimations;

    public GameObject SantaParticle1;
    public GameObject SantaParticle2;
    public GameObject FBShare;

    /// <summary>
    /// Copied from CurrentLevel in OnEnable, so the share message keeps naming the completed level
    /// even after the next or close handlers change CurrentLevel.
    /// </summary>
    private int FBLevelNo = 1;

    /// <summary>
    /// The number currently displayed during the count-up in Update. It is reset to 0 on each
    /// enable so the count starts from zero.
    /// </summary>
    private int CurrentScoreToUpdate;
    private bool EnableScoreAnimation;
    /// <summary>
    /// An absolute realtimeSinceStartup deadline, not a length. UpdateLevelData sets it to now plus
    /// 1.5 seconds.
    /// </summary>
    private float ScoreAnimationDuration;

    private bool isShareButtonClick;

    /// <summary>
    /// Set only when the frontier level was just unlocked. Every exit path checks it, calls
    /// LockOrientation(false) and clears it, so the release happens once.
    /// </summary>
    private bool IsScreenLock = false;

    /// <summary>
    /// Stays false until FadeBGSound has finished, and OnBackButton returns it as its result.
    /// </summary>
    private bool soundFadeComplete;

    [SerializeField] private RectTransform HippoContentRect;
    [SerializeField] private RectTransform StarContentRect;
    [SerializeField] private RectTransform TxtScoreRect;
    [SerializeField] private RectTransform LblScoreRect;
    [SerializeField] private Transform TournamentContent;

    /// <summary>
    /// Levels at which OtherPopUpCode opens the review screen. The last entry is TotalLevels, so
    /// the final level is included. Entries are removed from this instance's list once used.
    /// </summary>
    private readonly List<int> RateUsFrequency = new List<int> { 12, 33, 61, 86, 113, 137, 163, 190, 213, 245, 272, 307, 333, 353, 374, 399, 424,
                                                               457,497, 528, 562, UserProfile.TotalLevels };

    /// <summary>
    /// Runs on every showing. The button defaults are set first and then overridden by the rate and
    /// last-level rules, so that order must stay.
    /// </summary>
    private void OnEnable()
    {
        pressedNext = false;
        IsScreenLock = false;

        CurrentScoreToUpdate = 0;

        // Input is enabled and then blocked for four seconds further down, which keeps taps out
        // while the opening animations play.
        InputController.instance.EnableInput();

        isShareButtonClick = false;
        SantaParticle1.SetActive(true);
        SantaParticle2.SetActive(true);

        StarAnimations.enabled = true;
        // Restarts the star sequence, because LevelCompleteStarAnimation disables the Animator at
        // the end of the previous showing.
        StarAnimations.SetTrigger("ResetStars");
        // The ### placeholder in the localized title is replaced with the level number.
        levelTitle.setFormattedTextWithID("txt_levelComplete", new TextFormation("###", UserProfile.CurrentLevel.ToString()));

        FBLevelNo = UserProfile.CurrentLevel;

        // The buttons are found by hierarchy path, so renaming these objects breaks the lookups.
        Transform bottomPanel = transform.Find("LevelComplete-Content/MainContent/Bottom-Panel").transform;
        bottomPanel.Find("btn-next").gameObject.SetActive(true);
        bottomPanel.Find("btn-share").gameObject.SetActive(true);
        bottomPanel.Find("btn-rate").gameObject.SetActive(false);

        // Special-theme progress: when the completed level is the theme's last unlocked level and
        // below the tournament total, progress moves up by one and is saved. For example, progress
        // 4 of 10 on level 4 becomes 5.
        if (UserProfile.instance.GetCurrentRunningSpecialTheme() != string.Empty &&
            EpisodeScreenManager.instance != null &&
            UserProfile.CurrentLevel == UserProfile.Theme_LastUnlokedLevel &&
                 UserProfile.CurrentLevel < LevelTournamentManager.Instance.CurrentTournamentDetails.totalLevels)
        {
            EpisodeScreenManager.instance.EpisodeData._unlockLevel = true;
            LevelTournamentManager.Instance.CurrentLevelProgress++;
            UserProfile.SetThemeLastUnlokedLevel(LevelTournamentManager.Instance.CurrentLevelProgress);
        }

        // A PlayerPrefs flag keyed by level number makes the completion event fire only the first
        // time a level is completed on this device.
        if (PlayerPrefs.GetInt("HasLogged_completed_" + UserProfile.CurrentLevel, 0) == 0)
        {
            FlurryController.instance.LogFlurryEvent("Level_" + UserProfile.CurrentLevel + "_Completed");
            PlayerPrefs.SetInt("HasLogged_completed_" + UserProfile.CurrentLevel, 1);
        }

        var RateUsLevelList = new List<int> { 21, 46, 72, 95, 124, 149, 172, 232, 258 };

        // On these levels, when the player has not rated yet, the rate button takes the place of
        // share.
        if (RateUsLevelList.Contains(UserProfile.CurrentLevel) && PlayerPrefs.GetInt("RateUsDone", 0) == 0)
        {
            bottomPanel.Find("btn-rate").gameObject.SetActive(true);
            bottomPanel.Find("btn-share").gameObject.SetActive(false);
        }
        else if (UserProfile.CurrentLevel == UserProfile.TotalLevels)
        {
            // The final level has no next level, so next is hidden. Rate is added only if the
            // player has not rated yet.
            bottomPanel.Find("btn-next").gameObject.SetActive(false);
            if (PlayerPrefs.GetInt("RateUsDone", 0) == 0)
            {
                bottomPanel.Find("btn-rate").gameObject.SetActive(true);
            }
        }

        // Editor mode only shows the score. Normal play also advances progress, saves data and
        // animates the stars.
        if (GameEditor.withCreator)
        {
            StartCoroutine("UpdateLevelScore");
        }
        else
        {
            StartCoroutine("UpdateLevelData");
        }

        // Interstitials are considered only past level 10, on both the current and the last
        // unlocked level.
        if (UserProfile.CurrentLevel > 10 && UserProfile.LastUnlokedLevel > 10)
        {
            StartCoroutine("ShowInterstitial");
        }
        InputController.instance.DisableInputForDelay(4.0f);

        // Unsubscribed in OnDisable. The pairing keeps repeated showings from stacking handlers.
        FacebookHelper.OnFBLoginResponse += HandleOnFBLoginResponse;

        if (EpisodeScreenManager.instance != null && !GameEditor.withCreator && UserProfile.instance.GetCurrentRunningSpecialTheme() == string.Empty)
            EpisodeScreenManager.instance.isSpotAdVisible = true;

        StartCoroutine("BackgroundSound");

        // The popup object is reused, so both branches set every position explicitly. In
        // tournament play it also shows the tournament total; otherwise that panel is hidden.
        if (TournamentController.Instance.isTournamentStarted)
        {
            HippoContentRect.anchoredPosition = new Vector2(HippoContentRect.anchoredPosition.x, 160);
            StarContentRect.anchoredPosition = new Vector2(StarContentRect.anchoredPosition.x, -55);
            TxtScoreRect.anchoredPosition = new Vector2(TxtScoreRect.anchoredPosition.x, -45);
            LblScoreRect.anchoredPosition = new Vector2(LblScoreRect.anchoredPosition.x, -45);
            TournamentContent.gameObject.SetActive(true);
            TournamentContent.Find("Text").GetComponent<Text>().text = TournamentController.Instance.TournamentTotalScore.ToString();
        }
        else
        {
            HippoContentRect.anchoredPosition = new Vector2(HippoContentRect.anchoredPosition.x, 125);
            StarContentRect.anchoredPosition = new Vector2(StarContentRect.anchoredPosition.x, -100);
            TxtScoreRect.anchoredPosition = new Vector2(TxtScoreRect.anchoredPosition.x, -54);
            LblScoreRect.anchoredPosition = new Vector2(LblScoreRect.anchoredPosition.x, -54);
            TournamentContent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Waits half a second, then plays this object's AudioSource only when music is enabled.
    /// </summary>
    private IEnumerator BackgroundSound()
    {
        yield return new WaitForSeconds(0.5f);
        if (AudioManager.isMusicEnabled)
        {
            GetComponent<AudioSource>().Play();
        }
    }

    /// <summary>
    /// Editor path: shows 0, then after 1.5 seconds jumps straight to the final score with no
    /// count-up.
    /// </summary>
    public IEnumerator UpdateLevelScore()
    {
        txtScore.text = "0";
        yield return new WaitForSeconds(1.5f);
        txtScore.text = GamePlay.instance.levelScore.ToString();
    }

    private IEnumerator ShowInterstitial()
    {
        // Both levels are read before the wait, because UpdateLevelData may raise LastUnlokedLevel
        // during that second. The check below therefore shows ads only for first completions of
        // the frontier level, not for replays.
        int lastLevel = UserProfile.LastUnlokedLevel;
        int CurrentLevel = UserProfile.CurrentLevel;

        yield return new WaitForSeconds(1f);

        if (CurrentLevel >= lastLevel)
        {
            if (UserProfile.instance.isInternetAvailable())
            {
                if (AdMobController_Interstitial.Instance.isShowInterstitialInLevel() && AdMobController_Interstitial.Instance.IsAdAvailable())
                {
                    AdMobController_Interstitial.Instance.ShowInterstitial(CurrentLevel);
                }
            }
        }
    }

    public IEnumerator UpdateLevelData()
    {
        txtScore.text = "0";

        // The last level number of the episode that holds the current level. It is used below to
        // detect episode completion.
        int CurrentEpisodeLastLevel = UserProfile.instance.AllEpisodeLastLevelDetails.Find(Details => Details._episodeNumber == UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.CurrentLevel))._lastLevelNumber;

        // Only a first completion of the frontier level unlocks the next level.
        if (UserProfile.CurrentLevel == UserProfile.LastUnlokedLevel && !GameEditor.withCreator)
        {
            yield return new WaitForSeconds(1f);
            IsScreenLock = true;
            int lastunlockedLevel = UserProfile.CurrentLevel + 1;
            // Clamps to TotalLevels. For example, with 600 levels, 599 gives 600 and 600 gives
            // 601, which becomes 600. The branch below skips saving for the final level anyway.
            lastunlockedLevel = lastunlockedLevel >= UserProfile.TotalLevels ? UserProfile.TotalLevels : lastunlockedLevel;
            if (UserProfile.CurrentLevel != UserProfile.TotalLevels)
            {
                UserProfile.SetLastUnlokedLevel(lastunlockedLevel);

                if (EpisodeScreenManager.instance != null)
                {
                    EpisodeScreenManager.instance.EpisodeData._unlockLevel = true;
                }
            }
            else if (UserProfile.CurrentLevel == UserProfile.TotalLevels)
            {
                // On the final level a one-time PlayerPrefs flag hides the spot ad the first time
                // only.
                if (EpisodeScreenManager.instance != null && PlayerPrefs.GetInt("EpisodeUnlock", 0) == 0)
                {
                    EpisodeScreenManager.instance.isSpotAdVisible = false;
                    PlayerPrefs.SetInt("EpisodeUnlock", 1);
                }
            }
        }
        // Achievement ids 1, 2 and 3 are granted on levels 25, 100 and 50.
        if (UserProfile.CurrentLevel == 25)
        {
            GameServices.instance.UnlockAchievements(1);
        }
        else if (UserProfile.CurrentLevel == 100)
        {
            GameServices.instance.UnlockAchievements(2);
        }
        else if (UserProfile.CurrentLevel == 50)
        {
            GameServices.instance.UnlockAchievements(3);
        }
        // Finishing an episode's last level flags an episode unlock for the episode screen. When
        // this was the frontier level, LastUnlokedLevel was already advanced above, so the episode
        // number is that of the next level. The beta branch acts only on the final level, and the
        // other branch only on the others.
        if (UserProfile.CurrentLevel == CurrentEpisodeLastLevel && !GameEditor.withCreator)
        {
            if (Constants.isBetaCopy)
            {
                if (UserProfile.CurrentLevel == UserProfile.TotalLevels)
                {
                    if (EpisodeScreenManager.instance != null)
                    {
                        EpisodeScreenManager.instance.EpisodeData._unlockLevel = true;
                        EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber = UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.LastUnlokedLevel);
                        EpisodeScreenManager.instance.EpisodeData._unlockEpisode = true;
                        EpisodeScreenManager.instance.isSpotAdVisible = false;
                    }
                }
            }
            else
            {
                if (UserProfile.CurrentLevel != UserProfile.TotalLevels)
                {
                    if (EpisodeScreenManager.instance != null)
                    {
                        EpisodeScreenManager.instance.EpisodeData._unlockLevel = true;
                        EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber = UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.LastUnlokedLevel);
                        EpisodeScreenManager.instance.EpisodeData._unlockEpisode = true;
                        EpisodeScreenManager.instance.isSpotAdVisible = false;
                    }
                }
            }
        }
        yield return new WaitForSeconds(0.5f);

        // levData is a static set elsewhere. When it is null, saving and the score and star
        // animation are skipped.
        if (levData != null)
        {
            ServerDataManager.instance.SetUserLevelDataToXML(levData.LevelNo, levData.LevelScore);
            EnableScoreAnimation = true;
            // Update counts the score up until this deadline and then snaps to the final value.
            ScoreAnimationDuration = Time.realtimeSinceStartup + 1.5f;
            StarAnimations.SetInteger("StarValue", levData.LevelStar);
        }

        yield return new WaitForSeconds(1f);

        // The review prompt waits until the score and stars have had time to animate.
        OtherPopUpCode();
    }

    // show other pop-up
    private void OtherPopUpCode()
    {
        // Opens the review screen on listed levels until the player has rated. Removing the level
        // stops a repeat for this instance.
        if (RateUsFrequency.Contains(UserProfile.CurrentLevel) && PlayerPrefs.GetInt("RateUsDone", 0) == 0)
        {
            StackManager.instance.SpawnUIScreen("ReviewGame", false);
            RateUsFrequency.Remove(UserProfile.CurrentLevel);
        }
    }

    /// <summary>
    /// Action method when UI screen fully faded or full loaded(sprites and fonts)
    /// </summary>
    public void OnCompleteTransition()
    {
    }

    /// <summary>
    /// Action called when user press next button on UI screen
    /// </summary>
    /// <param name="clickedButton"></param>
    public void OnNextButtonPressed(Transform clickedButton)
    {
        // Ignored while input is blocked, for example during the four-second opening delay.
        if (InputController.canInput)
        {
            if (IsScreenLock)
            {
                IsScreenLock = false;
                OrientationDetector.instance.LockOrientation(false);
            }
            GamePlayUI.instance.GamePlayObjectDestroy();
            InputController.instance.DisableInput();
            pressedNext = true;
            if (EpisodeScreenManager.instance != null && !GameEditor.withCreator)
            {
                EpisodeScreenManager.instance.isSpotAdVisible = false;
                EpisodeScreenManager.instance.EpisodeData._callBoostScreen = true;
            }

            // Under a special theme the current level becomes the tournament progress. Otherwise
            // it moves up by one, capped at TotalLevels: with 600 levels, 599 becomes 600 and 600
            // stays.
            if (UserProfile.instance.GetCurrentRunningSpecialTheme() != string.Empty && LevelTournamentManager.Instance.CurrentLevelProgress <= LevelTournamentManager.Instance.CurrentTournamentDetails.totalLevels)
                UserProfile.SetCurrentLevel(LevelTournamentManager.Instance.CurrentLevelProgress);
            else if (UserProfile.CurrentLevel + 1 <= UserProfile.TotalLevels)
            {
                UserProfile.SetCurrentLevel(UserProfile.CurrentLevel + 1);
            }

            GameUIController.instance.OnButtonTap(clickedButton, true);
            // The half-second delay lets the button tap animation play before the screen is
            // popped.
            Invoke("OnClose", 0.5f);

            // In editor mode the game restarts straight away on the newly selected level.
            if (GameEditor.withCreator)
            {
                UserProfile.LevelName = UserProfile.CurrentLevel.ToString();
                GameUIController.instance.RestartGame();
            }
        }
    }

    public void OnrateClick(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            // Blocks input for the length of the tap animation, then opens the review page after
            // the same delay.
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(clickedButton, true);
            Invoke("Onrate", 0.5f);
        }
    }

    private void Onrate()
    {
        UserProfile.instance.OpenApplicationReviewPage();
    }

    // Update is called once per frame
    private void Update()
    {
        // Count-up: each frame the shown value moves a deltaTime fraction of the way to the score,
        // truncated to int. For example, from 0 toward 1000 with deltaTime 0.016 it shows 16. It
        // stops once the value reaches the score or the deadline passes.
        if (EnableScoreAnimation && CurrentScoreToUpdate < GamePlay.instance.levelScore)
        {
            if (Time.realtimeSinceStartup < ScoreAnimationDuration)
            {
                int score = (int)Mathf.Lerp(CurrentScoreToUpdate,
                    GamePlay.instance.levelScore, Time.deltaTime);
                txtScore.text = score.ToString();
                CurrentScoreToUpdate = score;
            }
            else
            {
                // Past the deadline the exact final score is written, and the animation is
                // switched off.
                EnableScoreAnimation = false;
                txtScore.text = GamePlay.instance.levelScore.ToString();
            }
        }
    }

    public void OnShareButtonPressed(Button clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(clickedButton, true);
            Invoke("ShareButtonClickCalled", 0.5f);
        }
    }

    void OnShareCompleted(bool isDone)
    {
    }

    /// <summary>
    /// Acts only when the login was started by the share button, and clears that flag either way.
    /// </summary>
    private void HandleOnFBLoginResponse()
    {
        if (isShareButtonClick)
        {
            Invoke("ShareDialogCalled", 0.5f);
        }
        isShareButtonClick = false;
    }

    /// <summary>
    /// There are three cases: offline opens the connection screen marked as failed; logged in opens
    /// the share dialog; otherwise it opens the login screen and remembers that a share is pending.
    /// </summary>
    private void ShareButtonClickCalled()
    {
        if (!UserProfile.instance.isInternetAvailable())
        {
            GameObject connectionFailedObj = StackManager.instance.SpawnUIScreen("Facebook-Connection", false, 0.5f, false);
            connectionFailedObj.GetComponent<LoginToFacebook>().isConnectionFailed = true;
        }
        else if (FacebookHelper.instance.isUserLoggedIn())
        {
            Invoke("ShareDialogCalled", 0.5f);
        }
        else
        {
            isShareButtonClick = true;
            StackManager.instance.SpawnUIScreen("Facebook-Connection", false, 0.5f, false);
        }
    }

    private void ShareDialogCalled()
    {
        // Login is checked again because this runs after a delay, and the session may have
        // changed.
        if (FacebookHelper.instance.isUserLoggedIn())
        {
            string postURL = ServerSettings.Host + "/serverdata/christmascookies/Images/Banner.jpg";
            string applicationURL = "https://play.google.com/store/apps/details?id=com.lannolin.christmascookie";

            FacebookHelper.instance.PostMessageDialog(applicationURL, "Level " + FBLevelNo.ToString() + " Completed", postURL,
                    "I've completed level " + FBLevelNo.ToString() + " in Christmas Cookie by RV AppStudios!"
                , OnShareCompleted);
        }
        isShareButtonClick = false;
    }

    /// <summary>
    /// The first call starts the fade and returns false. The fade coroutine pops the screen itself
    /// when it finishes.
    /// </summary>
    public bool OnBackButton()
    {
        if (!soundFadeComplete)
        {
            StartCoroutine(FadeBGSound());
        }
        return soundFadeComplete;
    }

    private IEnumerator FadeBGSound()
    {
        var currentAudio = GetComponent<AudioSource>();
        // The volume is tweened to 0 over 0.5 seconds, and the wait below lasts just as long.
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", currentAudio.volume,
            "to", 0f,
            "time", 0.5f,
            "onupdate", (Action<object>)(newVal =>
            {
                currentAudio.volume = (float)newVal;
            })
        ));
        yield return new WaitForSeconds(0.5f);
        currentAudio.Stop();
        // Volume is set back to 1 so the next showing plays at full volume.
        currentAudio.volume = 1;
        soundFadeComplete = true;
        StackManager.instance.OnBackButtonPressed(true);
    }

    /// <summary>
    /// Action called when user close popup
    /// </summary>
    /// <param name="clickedButton"></param>
    public void OnCloseButtonPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            if (IsScreenLock)
            {
                IsScreenLock = false;
                OrientationDetector.instance.LockOrientation(false);
            }
            GamePlayUI.instance.GamePlayObjectDestroy();
            InputController.instance.DisableInputForDelay(0.5f);

            // When an episode unlock was flagged, closing also moves the current level on by one,
            // capped at TotalLevels.
            if (EpisodeScreenManager.instance != null && !GameEditor.withCreator &&
                EpisodeScreenManager.instance.EpisodeData._unlockEpisode)
            {
                if (UserProfile.CurrentLevel + 1 <= UserProfile.TotalLevels)
                    UserProfile.SetCurrentLevel(UserProfile.CurrentLevel + 1);
            }

            GameUIController.instance.OnButtonTap(clickedButton, true);
            Invoke("OnClose", 0.5f);
        }
    }

    /// <summary>
    /// Remote call to close the current popup
    /// </summary>
    private void OnClose()
    {
        // Tells the episode screen it is being returned to from gameplay, hides the particles and
        // pops this popup.
        if (EpisodeScreenManager.instance != null && !GameEditor.withCreator)
        {
            EpisodeScreenManager.instance.isFromGamePlay = true;
        }

        SantaParticle1.SetActive(false);
        SantaParticle2.SetActive(false);
        StackManager.instance.OnBackButtonPressed(true);
    }

    private void OnDisable()
    {
        // Cleanup runs however the popup was closed: orientation, audio, gameplay objects and the
        // login handler.
        if (EpisodeScreenManager.instance != null && !GameEditor.withCreator)
        {
            EpisodeScreenManager.instance.isFromGamePlay = true;
            EpisodeScreenManager.instance.isForFrame = true;
        }

        if (IsScreenLock)
        {
            IsScreenLock = false;
            OrientationDetector.instance.LockOrientation(false);
        }
        GetComponent<AudioSource>().Stop();
        GamePlayUI.instance.GamePlayObjectDestroy();
        GamePlayUI.instance.ShowSettingPanel();

        FacebookHelper.OnFBLoginResponse -= HandleOnFBLoginResponse;
    }

    /// <summary>
    /// Shared with LevelCompleteStarAnimation, which reads LevelStar from it to stop the star
    /// sequence.
    /// </summary>
    public static LevelData levData = null;
}
