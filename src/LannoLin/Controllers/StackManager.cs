using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;
using System.Collections;

namespace LannoLin.Controllers
{
    public class StackManager : MonoBehaviour
    {
        /// <summary>
        /// set it public so that whenever new screen is needed to add then unity editor itself used to add new screen
        /// </summary>
        public PrespawedScreen[] prespawedScreens;

		public bool isFBUserChangesAfterLogin;

        public bool DoCheckTournamentCloseFlow;

		[HideInInspector]
		public  bool doOpenRescueScreen;

        //singleton design to make it accessable through out gaming running process
        private static StackManager _instance;

        public static StackManager instance
        {
            get
            {
                // The lazy lookup lets other scripts use instance before this Awake has run.
                if (_instance == null) _instance = FindObjectOfType<StackManager>();
                return _instance;
            }
        }
        public static StackManager Instance => instance;

        //this is stack mechanism for Game window
        public Stack<GameObject> GameWindowStack = new Stack<GameObject>();

        public static event Action<bool, string> OnScreenStatusUpdatedEvent;

        void Awake()
        {
            // A second copy, e.g. from reloading the scene, destroys itself and returns before
            // DontDestroyOnLoad is applied.
            if (_instance != null && _instance.gameObject != gameObject)
            {
                Destroy(gameObject); return;
            }

            //get singleton  of it
            _instance = FindObjectOfType<StackManager>();
            DontDestroyOnLoad(gameObject);

        }

        private void OnEnable()
        {
            // The static events hold references to this object, so handlers are added on enable
            // and removed on disable.
            InputController.OnBackButtonPressedEvent += OnBackButtonPressed;
            OnScreenStatusUpdatedEvent += OnScreenStatusUpdated;
        }
        private void OnDisable()
        {
            InputController.OnBackButtonPressedEvent -= OnBackButtonPressed;
            OnScreenStatusUpdatedEvent -= OnScreenStatusUpdated;
        }

        /// <summary>
        /// Custom method made to run code written in UI for back butttn
        /// </summary>
        /// <param name="ignoreInput"></param>
        public void OnBackButtonPressed(bool ignoreInput = false)
        {
            // ignoreInput lets a caller force the back while input is locked or a load is running.
            if ((InputController.canInput && !InputController.isLoading) || ignoreInput)
            {
                //disable all input for a half a second
                InputController.instance.DisableInputForDelay(0.5f);

                //get current screen
                GameObject currentScreen = PeekScreen();

                //default is all screen are onpened one per level, but depawnonce check is opption for extra handling of few screen
                bool doDepawnOnce = false;

                //also checked either to back should effect or not
                //by default it performs normal pop-pop but if any conditions occured then back will stop at that time
                bool doInvokeBackOnWindows = true;


                //get the screen details opening that is need to handle back on the same
                PrespawedScreen screen = GetPrespawnedScreenData(currentScreen);

                //check it has valid screen is set or not
                if (currentScreen != null && screen != null && screen.isScreen)
                {
                    // Screens marked isScreen that are not listed in doAllowPerformBack get false,
                    // so back does nothing on them.
                    if (doAllowPerformBack(screen))
                    {
                        if (currentScreen.name == "MainMenu")
                        {
							// Back on MainMenu never pops it. When the user changed after login it
							// shows nothing and still stops the back.
							if (!isFBUserChangesAfterLogin)
							{
                                SpawnUIScreen("QuitConfirm-Game");
                            }
                            doInvokeBackOnWindows = false;
                        }
                        else if(currentScreen.name == "EpisodeScreen"  && UserProfile.instance.GetCurrentRunningSpecialTheme()!=string.Empty)
                        {
                            // Leaving a tournament theme resets the episode to 0 and the level to
                            // the last unlocked one before StateManager runs. The coroutine is
                            // started by name, so EpisodeScreenManager must keep a coroutine with
                            // that name.
                            Singleton<TournamentManager>.Instance.IsTournamentLevelRunning = false;
                            EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber = 0;
                            GameUIController.instance.ShowLoadingScreen(1.5f);
                            EpisodeScreenManager.instance.isCalledLevelAnimation = true;
                            UserProfile.SetCurrentLevel(UserProfile.LastUnlokedLevel);//current level is set to Unlocked level while back to episode with tournamnet running
                            EpisodeScreenManager.instance.StartCoroutine("StateManager");
                            doInvokeBackOnWindows = false;
                        }
                        else
                        {
                            //perform backbutton to real stack
                            instance.PopScreeen();
                            // Pop before peeking, so topScreen is the screen underneath. It is
                            // already in the stack, so SpawnUIScreen only shows it again:
                            // PushScreen adds no second entry and the hide-below step is skipped.
                            doDepawnOnce = currentScreen.OnWindowDepawned();

                            //get current screen to spawn past screen
                            GameObject topScreen = instance.PeekScreen();

                            instance.SpawnUIScreen(topScreen.name);

                            if (OnScreenStatusUpdatedEvent != null)
                                OnScreenStatusUpdatedEvent.Invoke(false,currentScreen.name);
                        }
                    }
                    else
                    {
                        doInvokeBackOnWindows = false;
                    }
                }
                //if screen data is unknow then do normal way to close normal screen with respected code writted inside them
                else
                {
                    //get current screen
                    GameObject currScreen = PeekScreen();

                    if(currScreen == null || (currScreen != null && doAllowPerformBackPop(currScreen.transform)))
                    {
                        if (doInvokeBackOnWindows)
                        {
                            GameObject screenToDestroy = instance.PopScreeen();
                            if(screenToDestroy != null && screenToDestroy.name == "BoostScreen_WatchVideo")
                            {
                                screenToDestroy.transform.GetComponent<BoostScreen_WatchVideo>().OnBackButtonPressed();
                            }
                            else if(screenToDestroy != null && screenToDestroy.name == "BoostScreen")
                            {
                                screenToDestroy.transform.GetComponent<BoostScreen>().OnBackButton();
                            }
                            
                            doDepawnOnce = currentScreen.OnWindowDepawned();

                            if (OnScreenStatusUpdatedEvent != null)
                                OnScreenStatusUpdatedEvent.Invoke(false,currentScreen.name);
                        }

                        //change for closing 
                        if(currentScreen.name == "LevelComplete" || currentScreen.name == "LevelFail"
                            || currentScreen.name == "LevelTournament_5_LevelFailed" || currentScreen.name == "LevelTournament_10_LevelFailed"
                            || currentScreen.name == "LevelTournament_10_LevelComplete")
                        {
                            if(!GameEditor.withCreator)
                            {
								if ((EpisodeScreenManager.instance != null))
								{
								   // The level advances only while a next level exists, e.g. 49 of
								   // 50 becomes 50, but 50 of 50 stays.
								   if (!EpisodeScreenManager.instance.isFromGamePlay && EpisodeScreenManager.instance.EpisodeData._unlockEpisode && currentScreen.name == "LevelComplete" && UserProfile.CurrentLevel + 1 <= UserProfile.TotalLevels)
									{
										UserProfile.SetCurrentLevel(UserProfile.CurrentLevel + 1);
									}

									// Setting this after the check means a later back does not
									// advance the level again until it is cleared elsewhere.
									EpisodeScreenManager.instance.isFromGamePlay = true;
								}
                            }

                            // The first pop above removed the result screen. This second pop
                            // removes the screen beneath it before returning to EpisodeScreen, or
                            // to MainMenu in creator mode, behind a 0.8 second loading screen.
                            GameObject screenToBack = PopScreeen();

                            if(screenToBack != null)
                            {
                                screenToBack.SetActive(false);
                                if(GameEditor.withCreator)
                                    SpawnUIScreen("MainMenu", true, 0.8f, false);
                                else
                                    SpawnUIScreen("EpisodeScreen", true, 0.8f, false);
                            }
                        }
                        else if(currentScreen.name == "Rescue" || currentScreen.name == "Rescue-Objective-Video-Level_5"
                            || currentScreen.name == "Rescue-Objective-Video-Level_10")
                        {
                            if (GamePlayUI.instance != null)
                            {
                                // The rescue screen was already popped above; this ends the rescue
                                // offer as not taken.
                                GamePlayUI.instance.OnGameRescueFinished(false);
                            }
                        }
                    }
                }



                //if screen to be depawn then delete the loaded screen to free up memory
                //else just disable the screen thought opeartion
                if (!doDepawnOnce && doInvokeBackOnWindows)
                {
                    // Prespawned screens are only hidden so the same object can be shown again.
                    // Loaded screens are destroyed and reloaded from Resources on the next spawn.
                    if (screen != null && currentScreen != null)
                        currentScreen.SetActive(false);
                    else if (currentScreen != null)
                        Destroy(currentScreen);
                }
            }
        }

        void OnScreenStatusUpdated(bool isSpawned, string screenName)
        {
            
        }


        //called to remove highest screen
        public GameObject PopScreeen()
        {
            if (GameWindowStack.Count > 0)
            {
                GameObject _obj = GameWindowStack.Pop();
                return _obj;
            }
            return null;
        }

        //perform peek opeartion to get top screen
        public GameObject PeekScreen()
        {
            if (GameWindowStack.Count > 0)
            {
                GameObject _obj = GameWindowStack.Peek();
                return _obj;
            }
            return null;
        }

        //push a object to top of the screen
        public void PushScreen(GameObject PushObject)
        {
            //check if object doesnot exitested then push the screen to top
            if (!GameWindowStack.Contains(PushObject))
            {
                // The Contains check keeps one entry per object. Re-spawning a screen that is
                // already stacked leaves it at its old position instead of moving it to the top.
                GameWindowStack.Push(PushObject);
            }

            //unload unused data after exceut the method by a second or smt
            UnloadData(1.0f);

            //set full screen when main is going to display
            if (OrientationDetector.instance != null)
            {
                if (PushObject.name == "MainMenu" ||  PushObject.name == "EpisodeScreen")
                {
                    if (PushObject.name == "MainMenu")
                    {
                        OrientationDetector.instance.callOrientationChangedEvent();
                    }
                    else
                    {
                        OrientationDetector.instance.callOrientationChangedEvent();
                    }
                }
            }
        }

        //perform unload data like delete images from memory
        public void UnloadData(float delay)
        {
            // Invoke calls by name, so UnloadUnusedData must keep that name. Each push schedules
            // one call one second later.
            Invoke("UnloadUnusedData", delay);
        }

        //invoked method
        void UnloadUnusedData()
        {

        }

        //this will spawn particular screen 
        public GameObject SpawnUIScreen(string _screenName, bool doRequireLoading = false)
        {
            // A loadTime of 0 means the input lock and loading screen requested here last no time.
            return SpawnUIScreen(_screenName, doRequireLoading, 0.0f);
        }

        //this will spawn particular screen 
        public GameObject SpawnUIScreen(string _screenName, bool doRequireLoading, float loadTime, bool isLoadingTipsIndicator = false)
        {
            if (_screenName == "GamePlay")
            {
                Bg_Sound.instance.StopSound();
            }
            //get the prespawn screen is chekced using list 
            PrespawedScreen _screen = prespawedScreens.SingleOrDefault(item => item.screenName == _screenName);


            // SingleOrDefault above throws if two entries share a name, so names in
            // prespawedScreens must be unique. No match falls through to loading from Resources.
            if (_screen != null && _screen.screenObject != null)
            {
                // The tips indicator takes precedence: input is locked for loadTime, but no
                // loading screen is shown even if doRequireLoading is set.
                if (isLoadingTipsIndicator)
                {
                    InputController.instance.DisableInputForDelay(loadTime);
                }
                else if (doRequireLoading)
                {
                    InputController.instance.DisableInputForDelay(loadTime);
                    GameUIController.instance.ShowLoadingScreen(loadTime);
                }

                //for all scene get it enabled
                _screen.screenObject.SetActive(true);
                _screen.screenObject.OnWindowSpawned();

                if (OnScreenStatusUpdatedEvent != null && _screen != null)
                    OnScreenStatusUpdatedEvent.Invoke(true, _screen.screenName);


                //usually doesnot disablw previous screen excpet 4 window,if it is called multiple using popup it shouldnt disable
                if (_screen.isScreen && !GameWindowStack.Contains(_screen.screenObject))
                {
                    // Only full screens (isScreen) hide the one below, and only when not already
                    // stacked. Reopening a stacked screen, or opening a popup, leaves the current
                    // top visible.
                    GameObject curScreen = PeekScreen();
                    if (curScreen != null)
                    {
                        curScreen.SetActive(false);
                    }
                }


                PushScreen(_screen.screenObject);
                return _screen.screenObject;
            }
            // The path is the folder plus the screen name, e.g. "CommonPopup" loads
            // "Prefabs/UIScreeens/CommonPopup".
            string filePath = "Prefabs/UIScreeens/";

            GameObject _spawnPreafab = (GameObject)Instantiate(Resources.Load((filePath) + _screenName.ToString()));
            // Naming the instance after the screen drops the "(Clone)" suffix, because back
            // handling and PushScreen compare these names.
            _spawnPreafab.name = _screenName;


            // SetParent keeps world position and scale by default, so localScale and the
            // RectTransform are reset afterwards to fit the canvas.
            _spawnPreafab.transform.SetParent(GameUIController.instance.UICanvas.transform);
            _spawnPreafab.transform.localScale = Vector3.one;
            _spawnPreafab.ResetRectTransform();
			_spawnPreafab.SetActive(true);
            _spawnPreafab.OnWindowSpawned();

            if (OnScreenStatusUpdatedEvent != null && _spawnPreafab != null)
                OnScreenStatusUpdatedEvent.Invoke(true, _spawnPreafab.name);

            PushScreen(_spawnPreafab);
			return _spawnPreafab;
        }

        /// <summary>
        /// Spawn and return gameobject from the resourse path
        /// Example path: "Prefabs/Prefab/IconUrl"
        /// </summary>
        /// <param name="path"></param>
        public GameObject SpawnPrefabFromResources(string path, bool SpawnIfDuplicate = false)
        {
            GameObject _spawnPreafab = null;
            bool _spawnObject = false;
            if (!SpawnIfDuplicate)
            {
                string[] splitPath = path.Split('/');

                // This is done because to avoid sprite scaling
                if (!GameObject.Find("" + splitPath[splitPath.Length - 1]))
                {
                    _spawnObject = true;
                }
            }
            else
            {
                _spawnObject = true;
            }


            if (_spawnObject)
            {
                _spawnPreafab = (GameObject)Instantiate(Resources.Load(path));
                // Stripping "(Clone)" lets the next Find by name see this instance.
                _spawnPreafab.name = _spawnPreafab.name.Replace("(Clone)", "");
            }
            return _spawnPreafab;
        }

        /// <summary>
        /// Screens loaded from Resources are not in the array and give null here. The back handler
        /// uses that null to take its second branch.
        /// </summary>
        public PrespawedScreen GetPrespawnedScreenData(GameObject _screenObject)
        {
            return prespawedScreens.SingleOrDefault(item => item.screenObject == _screenObject);
        }

        public bool doAllowPerformBackPop(Transform _screenName)
        {
            // Only HelpBox1(Clone) can refuse the back. The first help component found on
            // GamePlayRoot decides, and every other screen returns true.
            if (_screenName.name == "HelpBox1(Clone)")
            {
                if (GamePlayUI.instance != null && GamePlayUI.instance.GamePlayRoot.GetComponent<HelpMatch4>() != null)
                {
                    return GamePlayUI.instance.GamePlayRoot.GetComponent<HelpMatch4>().OnBackButton();

                }
                else if (GamePlayUI.instance != null && GamePlayUI.instance.GamePlayRoot.GetComponent<HelpMatchLT>() != null)
                {
                    return GamePlayUI.instance.GamePlayRoot.GetComponent<HelpMatchLT>().OnBackButton();

                }
                else if (GamePlayUI.instance != null && GamePlayUI.instance.GamePlayRoot.GetComponent<HelpMatchStripeWrap>() != null)
                {
                    return GamePlayUI.instance.GamePlayRoot.GetComponent<HelpMatchStripeWrap>().OnBackButton();
                }
            }
            return true;
        }

        /// <summary>
        /// check if screne should fade out and destrpfy
        /// </summary>
        /// <param name="_screenName"></param>
        /// <returns></returns>
        public bool doAllowPerformBack(PrespawedScreen _screenName)
        {
            // Screens are matched by the object name through screenName. Unlisted names return
            // false.
            switch (_screenName.screenName)
            {
                case "MainMenu":
                    return _screenName.screenObject.GetComponent<MainScene>().OnBackButton();
                case "EpisodeScreen":
                    return _screenName.screenObject.GetComponent<EpisodeScreen>().OnBackButton();
                case "BoostScreen":
                    return _screenName.screenObject.GetComponent<BoostScreen>().OnBackButton();
                case "GamePlay":
                    return _screenName.screenObject.GetComponent<GamePlayUI>().OnBackButton();
                case "LevelComplete":
                    return _screenName.screenObject.GetComponent<LevelComplete>().OnBackButton();
                case "LevelFail":
                    return _screenName.screenObject.GetComponent<LevelFail>().OnBackButton();
                default:
                    return false;
            }
        }

        public void DisableEpisodeScreen()
        {
            //get the prespawn screen is chekced using list 
            PrespawedScreen _screen = prespawedScreens.SingleOrDefault(item => item.screenName == "EpisodeScreen");
            if (_screen != null && _screen.screenObject != null)
            {
                _screen.screenObject.SetActive(false);
            }
        }

        public void OnLevelCompleteScreen()
        {


        }

        public void ShowMessage(string titleID, string messageID, bool isSale = false)
        {
            GameObject commonPopupScreen = instance.SpawnUIScreen("CommonPopup");

            if (commonPopupScreen != null)
            {
                commonPopupScreen.GetComponent<CommonPopup>().txtTitle.text = LocaleManager.instance.GetTextFromID(titleID);
                commonPopupScreen.GetComponent<CommonPopup>().txtContent.text = LocaleManager.instance.GetTextFromID(messageID);
                if (isSale)
                {
                    commonPopupScreen.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, -1300);
                }
            }
        }

        public IEnumerator ShowInappSuccessWithDelay(SkuData skuData, float delay)
        {
            InputController.instance.DisableInputForDelay(GamePlay.TimeDecreaseFactor * 1.0f);
            yield return new WaitForSeconds(delay);
            GameObject purchaseSucess = instance.SpawnUIScreen("PurchaseSuccess");
            // The rescue flag is cleared only after the delay, once the success screen is shown.
            doOpenRescueScreen = false;
        }

        public void invokeScreenStatusMethod(bool isSpawned,string name)
        {
            if (OnScreenStatusUpdatedEvent != null)
                OnScreenStatusUpdatedEvent.Invoke(isSpawned, name);
        }
    }

    [System.Serializable]
    public class PrespawedScreen
    {
        /// <summary>
        /// The name is read from the GameObject itself, so renaming the object changes the key
        /// every lookup by screenName uses.
        /// </summary>
        public string screenName { get { return screenObject.name; } set { screenObject.name = value; } }
        public GameObject screenObject;
        public bool isScreen = true;
    };
}
