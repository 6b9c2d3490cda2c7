/*
 * Runs a popup that offers extra moves, or extra time in "Time" mode, so a failed level can
 * continue, paid with coins or a rewarded video. OnEnable works out the coin price, copies the
 * active objectives from the gameplay UI and subscribes to ad and coin events, which OnDisable
 * unsubscribes. Pressing play waits half a second for the purchase sound, then checks the internet
 * and the balance: enough coins are deducted and lead to SuccessfullyPlayLevel, too few swap the
 * popup for the shop. A completed video sets a three-move bonus and takes the same
 * SuccessfullyPlayLevel path, which adds the bonus, resets the game-over flags and closes the
 * popup.
 */
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Rescue : MonoBehaviour
{
    /// <summary>
    /// Gameplay objects looked up from GamePlayRoot in OnEnable and used by SuccessfullyPlayLevel
    /// to resume the level.
    /// </summary>
    private Transform gpui;
    private GamePlay ccms;
    private GameProcess gPro;
    public Transform ObjectiveContainer;
    public Text rescueText;
    public GameObject btnVideo;
    public AudioClip RescuePurchaseSound;

    public Transform levelContainer;
    public Sprite icon_CompletedLevel;
    public Sprite icon_CurrentLevel;

    /// <summary>
    /// Bonus added to the move count or time counter: 5 for a coin rescue, lowered to 3 when a
    /// rewarded video completes.
    /// </summary>
    private int MovesOnCoins = 5;
    private int coinsToRescue = 15;

    private void OnEnable()
    {
        // Earlier rescues raise the price by 3 each, counting at most 6: on a fresh instance, a
        // use count of 2 gives 15 + 6 = 21 coins and a count of 9 gives 15 + 18 = 33.
        int red = GameProcess.instance.isRescueUsedCount < 6 ? GameProcess.instance.isRescueUsedCount : 6;
        coinsToRescue = coinsToRescue + (red * 3);

        rescueText.text = coinsToRescue + "";
        btnVideo.SetActive(false);

        // The video offer is shown only while the price is still the base 15; the content panel is
        // then made taller (600 with a special theme, 500 otherwise) to fit the extra button.
        if (UserProfile.instance.isInternetAvailable() && Singleton<AdMobController>.Instance.IsAdAvailable(AdMobController.AdPlacement.Rescue, AdMobController.AdType.Video) && coinsToRescue == 15)
        {
            btnVideo.SetActive(true);

            Vector2 vec = transform.Find("MainContent").GetComponent<RectTransform>().sizeDelta;

            if (UserProfile.instance.GetCurrentRunningSpecialTheme() != string.Empty)
            {
                transform.Find("MainContent").GetComponent<RectTransform>().sizeDelta = new Vector2(vec.x, 600);
            }
            else
            {
                transform.Find("MainContent").GetComponent<RectTransform>().sizeDelta = new Vector2(vec.x, 500);
            }
        }

        // Static events: the matching removals in OnDisable keep them from calling into a popup
        // that is disabled or destroyed.
        AdMobController.OnAdVideoCompleted += SupersonicAds_OnAdVideoCompleted;
        AdMobController.OnAdVideoFailed += SupersonicAds_OnAdVideoFailed;
        DataBaseManager.OnUserCoinDetailFetched += OnUserCoinReceived;

        // Starts at 1 so each copy gets a 1-based name; it is reduced by one after the loop to
        // give the number of copies.
        int size = 1;
        GamePlayUI.instance.isRescueStatus = false;

        foreach (Transform item in GamePlayUI.instance.ObjectiveContainer)
        {
            if (item.gameObject.activeSelf)
            {
                Transform obj = Instantiate(ObjectiveContainer) as Transform;
                obj.SetParent(ObjectiveContainer.parent);
                obj.localScale = Vector3.one;
                obj.name = "Objective_" + size;
                size++;

                obj.Find("img-objective").GetComponent<Image>().sprite = item.Find("img-objective").GetComponent<Image>().sprite;
                // The gameplay label is parsed as an integer, so a zero or negative count shows a
                // status image in place of the number.
                int objCount = int.Parse(item.Find("txt-Count").GetComponent<Text>().text);
                if (objCount > 0)
                {
                    obj.Find("txt-Count").GetComponent<Text>().text = objCount.ToString();
                }
                else
                {
                    obj.Find("txt-Count").gameObject.SetActive(false);
                    obj.Find("img-status").gameObject.SetActive(true);
                }

                obj.gameObject.SetActive(true);
            }
        }

        size -= 1;
        Vector2 v = ObjectiveContainer.parent.GetComponent<RectTransform>().sizeDelta;
        // Each copied objective gets 150 units of width, so three active objectives make the row
        // 450 wide.
        ObjectiveContainer.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(150 * size, v.y);

        gpui = GamePlayUI.instance.GamePlayRoot.transform.Find("GamePlayUI");
        ccms = GamePlayUI.instance.GamePlayRoot.transform.GetComponent<GamePlay>();
        gPro = GamePlayUI.instance.GamePlayRoot.transform.GetComponent<GameProcess>();

        // The popup's looping sound replaces the background music only when sound is enabled;
        // SuccessfullyPlayLevel restarts the background music.
        if (AudioManager.isSoundEnabled)
        {
            GameUIController.instance.PauseBackgroundSound();
            ExtentionMenthods.audioSource(transform).loop = true;
            ExtentionMenthods.audioSource(transform).Play();
        }

        if (UserProfile.instance.GetCurrentRunningSpecialTheme() != string.Empty)
        {
            if (levelContainer != null)
            {
                foreach (Transform item in levelContainer.Find("Level-Back"))
                {
                    if (item.name.Contains("level-"))
                    {
                        // Children named like "level-7" give their number from the text after the
                        // first dash; a name that fails to parse gives 0 and is skipped.
                        int level = ExtentionMenthods.TryParseInt(item.name.Split('-')[1], 0);

                        if (level != 0)
                        {
                            // Levels below the last unlocked one show the completed icon with a
                            // check mark, the last unlocked one shows the current icon, and later
                            // levels are hidden.
                            if (level < UserProfile.Theme_LastUnlokedLevel)
                            {
                                item.Find("enable").gameObject.SetActive(true);
                                item.Find("checkMark").gameObject.SetActive(true);
                                item.Find("enable").GetComponent<Image>().sprite = icon_CompletedLevel;
                            }
                            else if (level == UserProfile.Theme_LastUnlokedLevel)
                            {
                                item.Find("enable").gameObject.SetActive(true);
                                item.Find("checkMark").gameObject.SetActive(false);
                                item.Find("enable").GetComponent<Image>().sprite = icon_CurrentLevel;
                            }
                            else
                            {
                                item.Find("enable").gameObject.SetActive(false);
                                item.Find("checkMark").gameObject.SetActive(false);
                            }
                        }
                    }
                }
            }
        }
    }

    private void OnDisable()
    {
        AdMobController.OnAdVideoCompleted -= SupersonicAds_OnAdVideoCompleted;
        AdMobController.OnAdVideoFailed -= SupersonicAds_OnAdVideoFailed;
        DataBaseManager.OnUserCoinDetailFetched -= OnUserCoinReceived;
    }

    private void SupersonicAds_OnAdVideoFailed()
    {
    }

    /// <summary>
    /// A finished rewarded video grants the smaller bonus without charging coins.
    /// </summary>
    private void SupersonicAds_OnAdVideoCompleted()
    {
        MovesOnCoins = 3;
        SuccessfullyPlayLevel();
    }

    private void Start()
    {
    }

    public void OnCloseButtonPressed()
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap((Button)null);
            GamePlayUI.instance.isRescueStatus = false;
            StackManager.instance.OnBackButtonPressed(true);
        }
    }

    public void OnPlayOnButtonPressed()
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);

            StartCoroutine(GamePlay.instance.PlayClip(RescuePurchaseSound));

            // The delay lets the purchase sound start before the balance check opens the shop or
            // closes the popup.
            Invoke("OnPlay", 0.5f);
        }
    }

    private void OnPlay()
    {
        if (UserProfile.instance.isInternetAvailable())
        {
            CheckForCoinValue();
        }
        else
        {
            StackManager.instance.ShowMessage("txt_error", "common_msg_1");
        }
    }

    /// <summary>
    /// With server sync on, a full profile fetch is made if no sync has happened yet, otherwise
    /// only the coin balance is fetched; the reply arrives through OnUserCoinReceived.
    /// </summary>
    private void CheckCoinOnServer()
    {
        if (Constants.AWSSync)
        {
            // Timeout guard: if no coin reply arrives within the default threshold time,
            // StartThresholdTimer turns off the sync and shows an error.
            Invoke("StartThresholdTimer", UserProfile.DefaultThresoldTime);

            Singleton<DataBaseManager>.Instance.EnableCommonSync(false, 0);

            if (!Singleton<DataBaseManager>.Instance.isSyncBefore)
            {
                Singleton<DataBaseManager>.Instance.GetUserProfileData(UserProfile.uniqueId);
            }
            else
            {
                Singleton<DataBaseManager>.Instance.GetUserCoin();
            }
        }
        else
        {
            OnUserCoinReceived(true);
        }
    }

    /// <summary>
    /// Cancels the pending timeout before checking the balance, so only one of the reply or the
    /// timeout acts.
    /// </summary>
    private void OnUserCoinReceived(bool isReceived)
    {
        Singleton<DataBaseManager>.Instance.DisableCommonSync(false);
        CancelInvoke("StartThresholdTimer");
        CheckForCoinValue();
    }

    private void StartThresholdTimer()
    {
        Singleton<DataBaseManager>.Instance.DisableCommonSync(false);
        StackManager.instance.ShowMessage("txt_error", "common_msg_1");
    }

    private void CheckForCoinValue()
    {
        // With a price of 21 and a balance of 20, the else branch runs and the player is sent to
        // the shop.
        if (UserProfile.CurrencyBalance >= coinsToRescue)
        {
            UserProfile.DeductCurrency(coinsToRescue);
            UserProfile.UpdateCurrencyBalance();

            SuccessfullyPlayLevel();
        }
        else
        {
            StackManager.instance.PopScreeen();

            // Marks the popup as the shop's caller, then destroys this instance after it is popped
            // from the stack.
            ShopScreen.lastScreen = "Rescue";
            StackManager.instance.SpawnUIScreen("ShopScreen");

            // Destroy rescue page
            Destroy(gameObject);
        }
    }

    private void SuccessfullyPlayLevel()
    {
        // In "Time" mode the bonus goes to the time counter, otherwise to the move count; in both
        // cases the moves label is rewritten to show the new value.
        if (ccms.mode.Equals("Time"))
        {
            ccms.timeCounter = ccms.timeCounter + MovesOnCoins;
            GamePlayUI.instance.MovePanel.transform.Find("txt_moves").GetComponent<Text>().text = ccms.timeCounter.ToString();
        }
        else
        {
            GamePlayUI.instance.moveCount = GamePlayUI.instance.moveCount + MovesOnCoins;
            GamePlayUI.instance.MovePanel.transform.Find("txt_moves").GetComponent<Text>().text = GamePlayUI.instance.moveCount.ToString();
        }

        Debug.LogError("moves" + MovesOnCoins);

        // One pooled object holds both bonus animations; both are hidden first and only the one
        // matching the bonus is shown, +5 for anything above 3.
        Transform plus_five_anim = ParticleSpawner.ParticlePool.Spawn("+5-moves-animation");
        plus_five_anim.Find("+5-moves-animation").gameObject.SetActive(false);
        plus_five_anim.Find("+3-moves-animation").gameObject.SetActive(false);

        if (MovesOnCoins > 3)
        {
            plus_five_anim.Find("+5-moves-animation").gameObject.SetActive(true);
        }
        else
        {
            plus_five_anim.Find("+3-moves-animation").gameObject.SetActive(true);
        }

        plus_five_anim.transform.position = new Vector2(0f, 0f);
        // After a one-second delay the label flies from the world origin to the moves label over
        // one second, then a coin effect is spawned where it lands.
        plus_five_anim.DOMove(GamePlayUI.instance.MovePanel.transform.Find("txt_moves").position, 1f).SetDelay(1f).OnComplete(() =>
        {
            Transform a = ParticleSpawner.ParticlePool.Spawn("circle coin");
            a.transform.position = new Vector2(plus_five_anim.position.x, plus_five_anim.position.y);
        });

        StartCoroutine(GamePlay.instance.PlayClip(GamePlay.instance.movePlusSound1));
        StartCoroutine(GamePlay.instance.PlayClip(GamePlay.instance.movePlusSound2, 2f));

        Constants.isRescueUsed = true;
        // Raising the count here is what makes the next rescue cost 3 more coins, up to the cap in
        // OnEnable.
        GameProcess.instance.isRescueUsedCount = GameProcess.instance.isRescueUsedCount + 1;
        GamePlayUI.instance.doShowTournamentRescue = true;

        // Reset game state
        ccms.gameOver = false;
        // These flags are cleared so the level counts as running again and a new result can be
        // reported when it next ends.
        ccms.gameComplete = false;
        ccms.askedOnce = false;
        ccms.canBeSwiped = true;
        ccms.sugerCrushComplete = false;
        gPro.levelResultCalled = false;

        // Start timer
        ccms.startTimer();

        // Update game state
        GamePlayUI.instance.isGamePaused = false;
        GamePlayUI.instance.isGamePlay = true;

        // Set after the level resumes, so the gameplay UI can tell that a rescue has just been
        // used.
        GamePlayUI.instance.isRescueStatus = true;

        StackManager.instance.OnBackButtonPressed(true);

        // Show UI elements
        GamePlayUI.instance.ShowPowerPanel();
        GamePlayUI.instance.ShowSettingPanel();

        GameUIController.instance.PlayBackgroundSound(false);

        // Start tips
        gPro.StopHint();
        // Stopping before starting restarts the hint cycle from the moment play resumes.
        gPro.StartHint();
    }

    public void OnWatchVideoButtonPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(clickedButton);

            Invoke("onWatchVideo", 0.5f);
        }
    }

    private void onWatchVideo()
    {
        if (UserProfile.instance.isInternetAvailable()) {
            // The outcome arrives through the ad events subscribed in OnEnable; a completed video
            // leads to SupersonicAds_OnAdVideoCompleted.
            Singleton<AdMobController>.Instance.ShowRewardedVideo(AdMobController.AdPlacement.Rescue);
        } else {
            InputController.instance.DisableInputForDelay(0.5f);
            StackManager.instance.ShowMessage("txt_error", "common_msg_1");
        }
    }
}
