/*
 * Controls the main menu screen. Start plays the menu music once, hides the spot-ad buttons when
 * no ad is selected, registers the screen on the stack, records the new-user flag and enables
 * landscape orientation. Each OnEnable resets the play state, applies the system language while
 * the launch preference is 0, subscribes to the Facebook and spot-ad events, and schedules the
 * delayed Facebook-button refresh and spot-ad display. A play tap leads, after a delay, either to
 * the first level directly or to the episode screen. Many steps run through Invoke or
 * StartCoroutine by method name, so renaming those methods stops them without a compile error.
 */
using UnityEngine;
using System.Collections;
using LannoLin.Controllers;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System;



public class MainScene : MonoBehaviour, INavigationController
{


  
    /// <summary>
    /// Set to true as soon as play is tapped and cleared on every enable. CallLanguagePopUp reads
    /// it so that the language popup does not open once play has started.
    /// </summary>
    private bool PlayButtonPressed;
 
   

    public GameObject btnFacebookConnect;
    public GameObject btnCreator;
    /// <summary>
    /// Unity runs OnEnable before Start on the first activation. So OnEnable plays the menu music
    /// and sets this flag, and the check in Start then skips a second start of the music.
    /// </summary>
    bool SoundEnableCalled = false;
    void Start()
    {
        if (Bg_Sound.instance != null && !SoundEnableCalled)
        {
            Bg_Sound.instance.StartmainmenuSound();
            SoundEnableCalled = true;
        }

        // An index of -1 means there is no spot ad to show. Both copies of the button, under
        // EpisodeScreen and under MainMenu, are hidden together.
        if (SpotAdsManager.instance.DisplaySpotAdIndex == -1)
        {
            GameUIController.instance.UICanvas.transform.Find("EpisodeScreen/btn-spotad").gameObject.SetActive(false);
            GameUIController.instance.UICanvas.transform.Find("MainMenu/btn-spotad").gameObject.SetActive(false);
        }

        StackManager.instance.PushScreen(this.gameObject);

        // Written only once, while the key is unset (which reads as -1). It becomes 1 if the last
        // unlocked level is still 1 at that moment, otherwise 0.
        if (PlayerPrefs.GetInt("newUser", -1) == -1)
        {
            if (UserProfile.LastUnlokedLevel == 1)
                PlayerPrefs.SetInt("newUser", 1);
            else
                PlayerPrefs.SetInt("newUser", 0);
        }
        // Until an age is saved, the launch asks for it; the answer decides the leaderboard and the
        // cloud sync.
        if (!PlayerPrefs.HasKey("userage"))
            StackManager.instance.SpawnUIScreen("EnterAge", false);
        
        OrientationDetector.DoAllowLandscapeOrientation = true;
        OrientationDetector.instance.CheckDefaultOrientation();
    }

    /// <summary>
    /// The dialog result is ignored, so any way of closing the dialog leads to
    /// CheckForUserLanguage.
    /// </summary>
    void OnMessageClose(AndroidDialogResult result)
    {
        CheckForUserLanguage();
    }

    void OnEnable()
    {
        PlayButtonPressed = false;
        CheckForLanguage();

        if (UnbiasedTime.Instance != null)
        {
        }

        StackManager.instance.PushScreen(this.gameObject);
        // Both handlers run on every login response. OnDisable removes the same two, so each
        // enable/disable cycle keeps a single subscription of each.
        FacebookHelper.OnFBLoginResponse += new System.Action(FBInitCalled);
        FacebookHelper.OnFBLoginResponse += new System.Action(OnHandleLogin);
        SpotAdsManager.OnSpotAdsUpdate += new System.Action(SpotAdsManager_OnSpotAdsUpdate);
        // The connect button stays hidden until FBInitCalled runs 0.5 s later and sets it from the
        // login state.
        btnFacebookConnect.SetActive(false);
        base.Invoke("FBInitCalled", 0.5f);
        base.Invoke("SpotAdsDisplay", 0.5f);
        // The zero-second wait puts the 1.3 s input block after the current frame.
        StartCoroutine("DisableInputOnStart");
        if (GameEditor.withCreator)
            btnCreator.SetActive(true);

       

        if (Bg_Sound.instance != null)
        {
            Bg_Sound.instance.StartmainmenuSound();
            SoundEnableCalled = true;
        }
    }

    /// <summary>
    /// Handles the spot-ads update event. It shows or hides both spot-ad button copies together,
    /// based on whether an ad index is selected.
    /// </summary>
    void SpotAdsManager_OnSpotAdsUpdate()
    {
        if (SpotAdsManager.instance.DisplaySpotAdIndex == -1)
        {
            GameUIController.instance.UICanvas.transform.Find("EpisodeScreen/btn-spotad").gameObject.SetActive(false);
            GameUIController.instance.UICanvas.transform.Find("MainMenu/btn-spotad").gameObject.SetActive(false);
        }
        else if (SpotAdsManager.instance.DisplaySpotAdIndex != -1)
        {
            GameUIController.instance.UICanvas.transform.Find("EpisodeScreen/btn-spotad").gameObject.SetActive(true);
            GameUIController.instance.UICanvas.transform.Find("MainMenu/btn-spotad").gameObject.SetActive(true);
        }
    }

    void SpotAdsDisplay()
    {
        // The path goes through two nested objects that are both named "btn-spotad".
        GameUIController.instance.UICanvas.transform.Find("MainMenu/btn-spotad/btn-spotad").GetComponent<SpotAdButton>().CallinMainScreen();
       
    }

    IEnumerator DisableInputOnStart()
    {
        yield return new WaitForSeconds(0.0f);
        InputController.instance.DisableInputForDelay(1.3f);
    }

    void OnDisable()
    {
        FacebookHelper.OnFBLoginResponse -= new System.Action(FBInitCalled);
        FacebookHelper.OnFBLoginResponse -= new System.Action(OnHandleLogin);

    }

    /// <summary>
    /// Runs from the 0.5 s Invoke in OnEnable and again on each Facebook login response. Each run
    /// can call CallDailySpin while BonusManager reports that a daily bonus is due.
    /// </summary>
    void FBInitCalled()
    {
        if (btnFacebookConnect != null)
        {
            btnFacebookConnect.SetActive(!FacebookHelper.instance.isUserLoggedIn());
        }

        if (BonusManager.instance && BonusManager.instance.ShowDailyBonus)
        {
            BonusManager.instance.CallDailySpin();
        }
    }



    void OnHandleLogin()
    {
        btnFacebookConnect.SetActive(!FacebookHelper.instance.isUserLoggedIn());
    }

    public void OnPlayButtonPressed(Button clickedButton)
    {
        // Taps are ignored while global input is blocked or while the Facebook connect dialog is
        // flagged as open.
        if (InputController.canInput && !FrequencyManager.instance.isConnectDialogOpen)
        {
            GameUIController.instance.OnButtonTap(clickedButton, true);
            InputController.instance.DisableInputForDelay(0.5f);
            // Set right away rather than in the delayed call, so the language popup check sees it
            // during the 0.4 s wait.
            PlayButtonPressed = true;
            if (GameEditor.withCreator)
                base.Invoke("PlayWithCreator", 0.4f);
            else
                base.Invoke("PlayButtonPress", 0.4f);
        }
    }
 
    public void OnSpotAdPressed(Button clickedButton)
    {
    }

    void OpenSpotAdBanner()
    {
        StackManager.instance.SpawnUIScreen("TryOtherGameScreen", false);
    }

    void PlayWithCreator()
    {
        // The level number is taken from the part of LevelName before the first underscore. For
        // example, "12_x" gives SetCurrentLevel(12). A prefix that is not a number makes int.Parse
        // throw.
        if (UserProfile.LevelName != string.Empty)
        {
            UserProfile.SetCurrentLevel(int.Parse(UserProfile.LevelName.Split('_')[0]));
        }
        else
        {
            // With no name set, the current level number becomes the name, for example 7 gives
            // "7", and that level is selected again.
            UserProfile.LevelName = UserProfile.CurrentLevel.ToString();
            UserProfile.SetCurrentLevel(UserProfile.CurrentLevel);

        }
        StackManager.instance.SpawnUIScreen("GamePlay", false, 0.1f,true);
    }

    void PlayButtonPress()
    {
        PlayButtonPressed = true;
        if (!GameEditor.withCreator)
        {
            UserProfile.SetCurrentLevel(UserProfile.LastUnlokedLevel);
        }

        // Runs only once per device, because isFirstTime is set to 1 here. A player on level 1
        // loses one life and skips the episode screen: the loading tips show at 0.1 s and GamePlay
        // spawns at 0.4 s.
        if (UserProfile.LastUnlokedLevel == 1 && (PlayerPrefs.GetInt("isFirstTime", 0) == 0))
        {
            PlayerPrefs.SetInt("isFirstTime", 1);
            Singleton<LifeController>.Instance.ReduceLife(1);
            gameObject.OnWindowDepawned();
            base.Invoke("LoadingTipsGame", 0.1f);
            base.Invoke("StartGame", 0.4f);
            // The per-level key, for example "HasLogged_start_1", makes sure the Flurry start
            // event is logged only once for each level.
            if (PlayerPrefs.GetInt("HasLogged_start_" + UserProfile.CurrentLevel, 0) == 0)
            {
                FlurryController.instance.LogFlurryEvent("Level_" + UserProfile.CurrentLevel + "_Start");
                PlayerPrefs.SetInt("HasLogged_start_" + UserProfile.CurrentLevel, 1);
            }
        }
        else
        {
            // Every other case, including a second level-1 play, goes to the episode map.
            StackManager.instance.SpawnUIScreen("EpisodeScreen", true, 0.7f, false);
            gameObject.OnWindowDepawned();
        }
    }

    void LoadingTipsGame()
    {
        GameUIController.instance.ShowLoadingTipsScreen(1.0f);
    }

    void StartGame()
    {
        if (GameUIController.instance)
        {
            GameUIController.instance.PlayBackgroundSound(false);
        }
        StackManager.instance.SpawnUIScreen("GamePlay", false, 0.2f, true);
    }
    


    public void OnConnectButtonPressed(Button clickedButton)
    {
        if (InputController.canInput && !FrequencyManager.instance.isConnectDialogOpen)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(clickedButton, true);
            
            base.Invoke("connectButtonTap", 0.5f);
        }
    }

    /// <summary>
    /// Online and not logged in opens the connection screen, and online and already logged in does
    /// nothing. Offline opens the same screen with isConnectionFailed set so it shows the failure
    /// state.
    /// </summary>
    void connectButtonTap()
    {
        if (GameUIController.instance.isInternetAvailable())
        {
            if (!FacebookHelper.instance.isUserLoggedIn())
            {
                StackManager.instance.SpawnUIScreen("Facebook-Connection", false, 1.0f, false);
            }
            
        }
        else
        {
            GameObject ob = StackManager.instance.SpawnUIScreen("Facebook-Connection", false, 1.0f, false);
            ob.GetComponent<LoginToFacebook>().isConnectionFailed = true;
        }
        
    }

    public void SpawnFacebookPopup()
    {
        base.Invoke("ShowLoginDialog", 0.5f);
    }

    void ShowLoginDialog()
    {
        // The login prompt appears only while the main menu is the top screen, the device is
        // online, no daily bonus is pending, and Facebook is initialized but not logged in.
        if (StackManager.instance.PeekScreen().name == "MainMenu" && GameUIController.instance.isInternetAvailable() && !BonusManager.instance.ShowDailyBonus && FacebookHelper.instance.isUserInitialized() && !FacebookHelper.instance.isUserLoggedIn())
        {
            StackManager.instance.SpawnUIScreen("FacebookLogin_New", false, 1f, false);
        }
        // Cleared whether or not the prompt was shown, which lets the play and connect buttons
        // take taps again.
        FrequencyManager.instance.isConnectDialogOpen = false;
    }

    /// <summary>
    /// Maps the Application.systemLanguage name to a locale code by substring checks in a fixed
    /// order, and falls back to "EN". For example, ChineseSimplified gives "ZHsi", while the plain
    /// value "Chinese" matches neither Chinese branch and gives "EN".
    /// </summary>
    public string getSystemLanguage()
    {
        string systemLang =  "EN";
        string localSystemLang = Application.systemLanguage.ToString();
        if (localSystemLang.Contains("Czech")) 
        {
            systemLang = "CS";
        }
        else if(localSystemLang.Contains("Danish")) 
        {
            systemLang = "DA";
        }
        else if(localSystemLang.Contains("German")) 
        {
            systemLang = "DE";
        }
        else if(localSystemLang.Contains("Greek")) 
        {
            systemLang = "EL";
        }
        else if(localSystemLang.Contains("English")) 
        {
            systemLang = "EN";
        }
        else if(localSystemLang.Contains("Spanish")) 
        {
            systemLang = "ES";
        }
        else if(localSystemLang.Contains("Finnish")) 
        {
            systemLang = "FI";
        }
        else if(localSystemLang.Contains("French")) 
        {
            systemLang = "FR";
        }
        else if(localSystemLang.Contains("Hungarian")) 
        {
            systemLang = "HU";
        }
        else if(localSystemLang.Contains("Indonesian")) 
        {
            systemLang = "IN";
        }
        else if(localSystemLang.Contains("Italian")) 
        {
            systemLang = "IT";
        }
        else if(localSystemLang.Contains("Japanese")) 
        {
            systemLang = "JA";
        }
        else if(localSystemLang.Contains("Korean")) 
        {
            systemLang = "KO";
        }
        else if(localSystemLang.Contains("Dutch")) 
        {
            systemLang = "NL";
        }
        else if(localSystemLang.Contains("Norwegian")) 
        {
            systemLang = "NO";
        }
        else if(localSystemLang.Contains("Polish")) 
        {
            systemLang = "PL";
        }
        else if(localSystemLang.Contains("Portuguese")) 
        {
            systemLang = "PT";
        }
        else if(localSystemLang.Contains("Romanian")) 
        {
            systemLang = "RO";
        }
        else if(localSystemLang.Contains("Russian")) 
        {
            systemLang = "RU";
        }
        else if(localSystemLang.Contains("Slovak")) 
        {
            systemLang = "SK";
        }
        else if(localSystemLang.Contains("Swedish")) 
        {
            systemLang = "SV";
        }
        else if(localSystemLang.Contains("Turkish")) 
        {
            systemLang = "TR";
        }	
		else if(localSystemLang.Contains("Vietnamese")) 
        {
            systemLang = "VI";
        }
        else if(localSystemLang.Contains("ChineseSimplified")) 
        {
            systemLang = "ZHsi";
        }
        else if(localSystemLang.Contains("ChineseTraditional")) 
        {
            systemLang = "ZHtr";
        }
        else
        {
            systemLang =  "EN";
        }
        return systemLang;
    }

    private void CheckForLanguage()
    {
        // Runs on every enable while the preference reads 0, including when it is unset. Nothing
        // in this class changes that value.
        if (PlayerPrefs.GetInt("systemLanguageOnLaunch", 0) == 0)
        {
            string systemLanguage = getSystemLanguage();
            if (systemLanguage != string.Empty)
            {
                int index = LocaleManager.instance.locales.FindIndex((Locale item) =>
                {
                    return item.languageLocale == systemLanguage;
                });
                // When no locale has a matching languageLocale, the current locale stays as it is.
                if (index != -1)
                {
                    LocaleManager.instance.ChangeLocale(LocaleManager.instance.locales[index]);
                }
            }
        }
    }

    private void CheckForUserLanguage()
    {
    }

    /// <summary>
    /// After 0.3 s the popup opens only if this menu is still the top screen and play has not been
    /// tapped. It is given "EN" as the default and the passed code as the suggestion.
    /// </summary>
    IEnumerator CallLanguagePopUp(string SuggestedLanguageCode)
    {
        yield return new WaitForSeconds(0.3f);
        if (StackManager.instance.PeekScreen() == this.gameObject && !PlayButtonPressed)
        {
            GameObject languagePopup = StackManager.instance.SpawnUIScreen("languageSelection_new", false);
            if (languagePopup != null)
            {
                languagePopup.GetComponent<languageSelectionForLaunch>().DefaultLanguageCode = "EN";
                languagePopup.GetComponent<languageSelectionForLaunch>().SuggestedLanguageCode = SuggestedLanguageCode;
            }
        }
    }

    public bool OnBackButton()
    {
        // Always reports true to the navigation interface.
        return true;
    } 
}
