/*
 * Runs the level-tournament popup in one of three modes, picked by IsCompletePopup and
 * IsRewardsDisplayPopup: intro, reward display and completion. Start reads the current
 * tournament's rewards and shows the matching tiles. In completion mode it also grants the
 * rewards, flies coins and a life icon into the HUD, records completion and stops the tournament.
 * OK either pops the screen (reward display) or starts the tournament (intro). Sharing checks
 * connectivity and Facebook login, and relies on the login-response handler that OnEnable
 * subscribes and OnDisable removes. OnDisable restarts the episode state machine after completion,
 * or asks for the next tournament popup after the intro.
 */
using DG.Tweening;
using LannoLin.Controllers;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelTournament_Status : MonoBehaviour
{
    public Text Title_txt;
    public bool IsCompletePopup = false;
    public bool IsRewardsDisplayPopup = false;
    public Transform btn_coins;
    public Transform btn_lifePanel;
    public List<GameObject> PowerContainer = new List<GameObject>();
    GameObject TW_Share, FB_Share;
    bool isLoginClick = false;
    bool isOtherShare = false;

    public Transform coinPaticle;

    public Transform rewardsContainer;

    /// <summary>
    /// Filled from the current tournament's details in Start and read again when the life animation
    /// grants its reward.
    /// </summary>
    List<RewardDetails> rewards = new List<RewardDetails>();

    TournamentTypes CurrentActiveType;

    public AudioClip TournamentCompleteSound;
    public AudioClip CoinCollectSound;
    public AudioClip LifeCollectSound;
    public Sprite img_Coin;
    public Transform LifeAnim;
    /// <summary>
    /// Set in Start for the coin reward and read by StartCoinAnimation.
    /// </summary>
    int CoinsToAdd;
    /// <summary>
    /// Coin balance captured before the coin reward is granted; it is the base for the animated
    /// counter.
    /// </summary>
    int totalCoins;
    int GemsToAdd;
    int totalGems;

    void Start()
    {

        if (!IsCompletePopup)
        {
            // Outside completion mode, stores the "LevelTournamentPopup" flag as 1 each time the
            // popup starts.
            PlayerPrefs.SetInt("LevelTournamentPopup", 1);
        }
        else
        {
            if (AudioManager.isSoundEnabled)
            {
                transform.audio_playOneShot(TournamentCompleteSound);
            }
            // Input stays blocked for three seconds while the completion sound and reward
            // animations play.
            InputController.instance.DisableInputForDelay(3f);
        }
        if (Singleton<LevelTournamentManager>.Instance.CurrentTournamentDetails != null)
        {
            rewards = Singleton<LevelTournamentManager>.Instance.CurrentTournamentDetails.rewards;
            CurrentActiveType = Singleton<LevelTournamentManager>.Instance.CurrentTournamentDetails.tournamentType;
            // More than six rewards scale the row to 0.7, five or six scale it to 0.78, and four
            // or fewer keep the prefab scale.
            if (rewards.Count > 6)
            {
                rewardsContainer.transform.localScale = new Vector3(.7f, .7f, .7f);
            }
            else if (rewards.Count > 4)
            {
                rewardsContainer.transform.localScale = new Vector3(.78f, .78f, .78f);
            }
            for (int i = 0; i < rewards.Count; i++)
            {
                // A tile matches a reward when its GameObject name equals the reward Id's enum
                // name; no match gives -1 and the tile step is skipped.
                int id = PowerContainer.FindIndex(f => f.name == rewards[i].Id.ToString());
                if (id > -1)
                {
                    PowerContainer[id].SetActive(true);
                    if (PowerContainer[id].name == "InfiniteLife")
                    {
                        // Infinite life shows hours, so a Value of 2 reads "2 hr"; the other tiles
                        // turn on their text and show the plain number.
                        PowerContainer[id].transform.Find("Image/Text").GetComponent<Text>().text = rewards[i].Value + " hr";
                    }
                    else
                    {
                        PowerContainer[id].transform.Find("Image/Text").gameObject.SetActive(true);
                        PowerContainer[id].transform.Find("Image/Text").GetComponent<Text>().text = rewards[i].Value.ToString();
                    }
                    // Moving each shown tile to the end puts the tiles in the same order as the
                    // reward list.
                    PowerContainer[id].transform.SetAsLastSibling();
                }
                if (IsCompletePopup)
                {
                    if (rewards[i].Id == GameRewardType.Coin)
                    {
                        // Read before UpdateCollectedRewards below runs for this coin reward, so
                        // it is the balance before the coins are added.
                        totalCoins = UserProfile.CurrencyBalance;
                        CoinsToAdd = rewards[i].Value;
                        StartCoroutine("StartCoinAnimation", PowerContainer[id]);
                    }
                    if (rewards[i].Id == GameRewardType.InfiniteLife)
                    {
                        StartCoroutine("StartLifeAnimation", PowerContainer[id]);
                    }
                    // Infinite life is not granted here. StartLifeAnimation grants it when its
                    // icon reaches the lives counter.
                    if (rewards[i].Id != GameRewardType.InfiniteLife)
                    {
                        UserProfile.instance.UpdateCollectedRewards(rewards[i].Id, rewards[i].Value);
                    }

                }
            }
            List<GameObject> activeList = new List<GameObject>();
            // Infinite life is moved to the end of the row, whatever its position in the reward
            // list.
            if (rewardsContainer.Find("InfiniteLife") != null && rewardsContainer.Find("InfiniteLife").gameObject.activeSelf)
            {
                rewardsContainer.Find("InfiniteLife").SetAsLastSibling();
            }
            // Collects the visible tiles so the last one can have its "Image-plus" child hidden.
            foreach (Transform t in rewardsContainer)
            {
                if (t.gameObject.activeSelf)
                {
                    activeList.Add(t.gameObject);
                }
            }
            if (activeList[activeList.Count - 1] != null)
            {
                GameObject last = activeList[activeList.Count - 1];
                if (last != null && last.transform.Find("Image-plus") != null)
                {
                    last.transform.Find("Image-plus").gameObject.SetActive(false);
                }
            }
            if (IsCompletePopup)
            {
                // Completion stores the "LevelTournamentCompleted" flag and reports it under the
                // stored "LevelTournamentId" (default "0"). It then stops the tournament.
                PlayerPrefs.SetInt("LevelTournamentCompleted", 1);
                Singleton<DataBaseManager>.Instance.UpdateLevelTournamentCompleteUser(PlayerPrefs.GetString("LevelTournamentId", "0"), false);
                Singleton<LevelTournamentManager>.Instance.StopTournament();
            }
        }

    }

    /// <summary>
    /// Spawns one coin copy per coin, capped at 10 (50 coins gives 10, 3 gives 3), spaced 0.05 s
    /// apart. Each copy flies for 0.5 s to the HUD coin icon, where it leaves a particle, plays a
    /// sound and is destroyed. After a final 0.5 s wait, which outlasts the last flight, the HUD
    /// shows the true balance.
    /// </summary>
    public IEnumerator StartCoinAnimation(GameObject coinObj)
    {
        if (coinObj != null)
        {
            Text cointxt = btn_coins.Find("Text-coins").GetComponent<Text>();
            for (int i = 1; i <= (CoinsToAdd > 10 ? 10 : CoinsToAdd) ; i++)
            {
                GameObject g = Instantiate(coinObj.transform.Find("Image").gameObject) as GameObject;
                g.GetComponent<Image>().sprite = img_Coin;
                g.transform.Find("Text").gameObject.SetActive(false);
                // The copy is reparented to the tile's grandparent, which decouples it from the
                // tile before it is tweened.
                g.transform.SetParent(coinObj.transform.parent.parent.transform);
                g.transform.localScale = Vector3.one;
                g.transform.position = coinObj.transform.Find("Image").position;
                g.transform.DOMove(btn_coins.Find("Image-coins").transform.position, .5f).OnComplete(() =>
                {
                    GameObject p = Instantiate(coinPaticle.gameObject) as GameObject;
                    p.transform.position = btn_coins.Find("Image-coins").transform.position;
                    p.gameObject.SetActive(true);
                    // The running counter is raised only while it stays at or below the current
                    // balance.
                    if (totalCoins + i <= UserProfile.CurrencyBalance)
                    {
                        cointxt.text = (totalCoins + i).ToString();
                    }

                    if (AudioManager.isSoundEnabled)
                    {
                        transform.audio_playOneShot(CoinCollectSound);
                    }
                    Destroy(g);
                });

                yield return new WaitForSeconds(.05f);
            }
            yield return new WaitForSeconds(.5f);
            cointxt.text = UserProfile.CurrencyBalance.ToString();
        }

        yield return new WaitForSeconds(.5f);
    }

    /// <summary>
    /// After 0.15 s, flies a copy of LifeAnim from the tile's text to the HUD lives count over 1.5
    /// s, using an ease-in-out sine curve. On arrival it shows "∞", plays the sound, destroys the
    /// copy and only then grants the infinite-life reward found in rewards.
    /// </summary>
    private IEnumerator StartLifeAnimation(GameObject coinObj)
    {
        yield return new WaitForSeconds(.15f);
        Text cointxt = btn_lifePanel.Find("btn-life/Image-heart/Text-LivesCount").GetComponent<Text>();
        GameObject g = Instantiate(LifeAnim.gameObject) as GameObject;
        g.transform.localScale = Vector3.one;
        g.transform.position = coinObj.transform.Find("Image/Text").position;
        g.gameObject.SetActive(true);
        g.transform.DOMove(cointxt.transform.position, 1.5f).OnComplete(() =>
        {
            GameObject p = Instantiate(coinPaticle.gameObject) as GameObject;
            p.transform.SetParent(this.transform);
            p.transform.position = cointxt.transform.position;
            // The particle is parented to this popup and pushed one unit lower on its local z
            // after positioning.
            p.transform.localPosition = new Vector3(p.transform.localPosition.x, p.transform.localPosition.y, p.transform.localPosition.z - 1f);
            p.gameObject.SetActive(true);
            cointxt.text = "∞";

            if (AudioManager.isSoundEnabled)
            {
                transform.audio_playOneShot(LifeCollectSound);
            }
            Destroy(g);
            int id = rewards.FindIndex(o => o.Id == GameRewardType.InfiniteLife);
            if (id != -1)
            {
                UserProfile.instance.UpdateCollectedRewards(rewards[id].Id, rewards[id].Value);
            }
        }).SetEase(Ease.InOutSine);
    }
    /// <summary>
    /// In reward-display mode OK only pops the screen; otherwise it starts the tournament.
    /// </summary>
    public void OnOkPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(.5f);
            GameUIController.instance.OnButtonTap(clickedButton, true);
            if (IsRewardsDisplayPopup)
            {
                StackManager.instance.OnBackButtonPressed(true);
            }
            else
            {
                StartTournament();
            }
        }
    }

    /// <summary>
    /// Starts the tournament levels, closes the popup, shows the loading screen for 1.5 s and
    /// restarts the episode manager's StateManager coroutine by name.
    /// </summary>
    private void StartTournament()
    {
        Singleton<LevelTournamentManager>.Instance.StartTournamentLevels();
        OnClose();

        GameUIController.instance.ShowLoadingScreen(1.5f);
        EpisodeScreenManager.instance.StartCoroutine("StateManager");
    }
    /// <summary>
    /// Set only when the share button starts a share, so login responses caused by other screens
    /// are ignored.
    /// </summary>
    bool isShareButtonClick = false;

    public void OnClosePressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(.5f);
            GameUIController.instance.OnButtonTap(clickedButton, true);
            OnClose();
        }
    }

    private void OnClose()
    {
        StackManager.instance.OnBackButtonPressed(true);
    }

    /// <summary>
    /// After a login started by sharing, pops the top screen and retries the share dialog one
    /// second later; the flag is cleared either way.
    /// </summary>
    void HandleOnFBLoginResponse()
    {
        if (isShareButtonClick)
        {
            StackManager.instance.OnBackButtonPressed(true);
            this.Invoke("ShareDialogCalled", 1f);
        }
        isShareButtonClick = false;
    }


    public void OnshareButtonPressed(Button clickedButton)
    {
        if (InputController.canInput)
        {
            isShareButtonClick = true;
            GameUIController.instance.OnButtonTap(clickedButton.transform, true);
            InputController.instance.DisableInputForDelay(.5f);
            this.Invoke("OnshareButton", .5f);
        }
    }
    /// <summary>
    /// With no internet, opens the Facebook connection screen in its failed state. If the user is
    /// logged in, the share dialog opens after 0.5 s. Otherwise the connection screen opens, and
    /// its login response returns through HandleOnFBLoginResponse.
    /// </summary>
    private void OnshareButton()
    {
        if (!UserProfile.instance.isInternetAvailable())
        {
            GameObject g = StackManager.instance.SpawnUIScreen("Facebook-Connection", false, 0.5f, false);
            g.GetComponent<LoginToFacebook>().isConnectionFailed = true;
        }
        else
        {
            if (FacebookHelper.instance.isUserLoggedIn())
            {
                this.Invoke("ShareDialogCalled", .5f);
            }
            else
            {
                StackManager.instance.SpawnUIScreen("Facebook-Connection", false, 0.5f, false);
            }
        }
    }
    void OnEnable()
    {
        if (IsCompletePopup)
        {
            // The HUD coin text starts from the current balance before the coin animation counts
            // up.
            Text cointxt = btn_coins.Find("Text-coins").GetComponent<Text>();
            cointxt.text = UserProfile.CurrencyBalance.ToString();
        }
        FacebookHelper.OnFBLoginResponse += HandleOnFBLoginResponse;
    }
    void OnDisable()
    {
        FacebookHelper.OnFBLoginResponse -= HandleOnFBLoginResponse;
        // After completion, the episode number is reset to 0 and the episode state machine is
        // restarted.
        if (IsCompletePopup)
        {
            if (EpisodeScreenManager.instance != null)
            {
                EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber = 0;
                EpisodeScreenManager.instance.StartCoroutine("StateManager");
            }
        }
        // Only the intro popup asks the episode manager to check for a further tournament popup.
        if (!IsCompletePopup && !IsRewardsDisplayPopup)
            EpisodeScreenManager.instance.CheckForTournamentPopup();
    }

    /// <summary>
    /// The event title follows the tournament type: Level_5 gets one name and any other type the
    /// other. The post is made only if the user is still logged in.
    /// </summary>
    private void ShareDialogCalled()
    {
        if (FacebookHelper.instance.isUserLoggedIn())
        {
            string link = ServerSettings.Host + "/serverdata/christmascookies/Images/Banner.jpg";
            string appLink = "https://play.google.com/store/apps/details?id=com.example.christmascookie";
            string eventtype = (CurrentActiveType == TournamentTypes.Level_5) ? "Puzzle Palace" : "Treasure Trail";
            string str = "I got some awesome prizes for completing the latest special event in Christmas Cookie. Want some rewards of your own? Come join me!";
            FacebookHelper.instance.PostMessageDialog(appLink, eventtype, link, str, OnShareCompleted);
        }
        isShareButtonClick = false;
    }


    /// <summary>
    /// A completed share closes the popup; a cancelled or failed share leaves it open.
    /// </summary>
    private void OnShareCompleted(bool isDone)
    {
        if (isDone)
        {
            OnClose();

            if (FB_Share != null)
                FB_Share.SetActive(false);
        }
        else
        {

        }

    }

}
