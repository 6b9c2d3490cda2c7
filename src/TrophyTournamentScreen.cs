/*
 * Shows the trophy tournament progress screen: a bar whose fill and particle markers show a stored
 * trophy step count, plus three reward rows built from the current tournament data. OnEnable
 * chooses between a loss view and a progress view. In the progress view it reads the new step into
 * status and draws the bar at the previously stored count. Start then compares the two and
 * animates the bar upward, drains it to zero, or leaves it as is. Reaching step 1, 3 or 5 plays a
 * trophy effect, then closes this screen and opens the reward screen, and the buttons are ignored
 * until that happens.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Serializable tournament record; reward holds one list of rewards per row, and SetPowerOnScreen
/// reads the first three lists.
/// </summary>
[Serializable]
public class TrophyTournament{
    public string startTime;
    public string endTime;
    public List<List<RewardDetails>> reward = new List<List<RewardDetails>>();
    
    public TrophyTournament(){}
    
    public TrophyTournament(string _startTime, string _endTime, List<List<RewardDetails>> _reward){
        startTime = _startTime;
        endTime = _endTime;
        reward = _reward;
    }
}

public class TrophyTournamentScreen : MonoBehaviour
{
    public Transform greenBar;
    public Transform Bronge_Trophy;
    public Transform Silver_Trophy;
    public Transform Gold_Trophy;
    public Transform PowerContent;
    public Transform BarFillParticle, BarEmptyParticle;
    public Transform Bronge, Silver, Gold;
    public Text MainButton;

    /// <summary>
    /// New trophy step taken from the manager. It stays 0 when the last unlocked level is not above
    /// the minimum, and Start then treats 0 as a reset if a nonzero count was stored.
    /// </summary>
    int status = 0;
    [Header("Trophy Rush Sound")]

    public AudioClip TR_Barfill;
    public AudioClip TR_BarEmpty;
    public AudioClip TR_TrophyCollect;
    public AudioClip IntroSound;

    bool isLossScreen =false;
    /// <summary>
    /// Set during a fill that awards a trophy (step 1, 3 or 5) and cleared only when the reward
    /// screen is spawned; both buttons do nothing while it is true.
    /// </summary>
    bool isbarfill = false;

    private void OnEnable() {
        // A stored 2 marks a pending loss popup; moving it to 3 shows the loss view only once, and
        // Start then logs a downgrade instead of animating.
        if (PlayerPrefs.GetInt("TrophyLoassPopup", 0) ==2)
        {
            isLossScreen = true;
            PlayerPrefs.SetInt("TrophyLoassPopup", 3);
        }

        // The intro sound plays 1 second after the first opening; storing 1 keeps later openings
        // silent.
        if (!PlayerPrefs.HasKey("TrophyTournamentPopup") || PlayerPrefs.GetInt("TrophyTournamentPopup", 0) == 0)
        {
            Invoke("PlayIntroSound", 1f);
            PlayerPrefs.SetInt("TrophyTournamentPopup", 1);
        }

        if(EpisodeScreen.instance.isTrophyBtnPressed && EpisodeScreenManager.instance != null){
            MainButton.setTextWithID("txtContinue");
        }else{
            MainButton.setTextWithID("ok");
        }
        if(!isLossScreen)
        {
            if(UserProfile.LastUnlokedLevel > Constants.TrophyTournamentMinlevel)
                status = Singleton<TrophyTournamentManager>.Instance.GetTrophyStatus();

            BarFillParticle.gameObject.SetActive(false);
            BarEmptyParticle.gameObject.SetActive(false);
            // The bar is drawn at the old stored count first so that Start can animate from there
            // to status.
            SetDefaultTrophyBarFill(Singleton<TrophyTournamentManager>.Instance.TrophyStatusCount);
            SetPowerOnScreen();
        }else{
            BarFillParticle.gameObject.SetActive(false);
            BarEmptyParticle.gameObject.SetActive(false);
        }
    }

    void PlayIntroSound(){
        transform.audio_playOneShot(IntroSound);
    }

    private void OnDisable()
    {
        // Clears the entry-point flags so that they do not carry over to the next opening.
        EpisodeScreen.instance.isTrophyBtnPressed = false;
        Singleton<TrophyTournamentManager>.Instance.isfromEpisodeScreen = false;
        Singleton<TrophyTournamentManager>.Instance.isOpenBoostScreen = false;
    }

    // Start is called before the first frame update
    void Start()
    {
        if (!isLossScreen)
        {
            FirebaseController.analytics.LogScreenName(ScreenName.trophy_tournament_upgrade.ToString());
            // Progress was gained, so the bar animates up; for example, stored 2 and status 3 runs
            // GreenBarAnim and awards silver.
            if (status > Singleton<TrophyTournamentManager>.Instance.TrophyStatusCount)
            {
                StartCoroutine("GreenBarAnim");
            }
            else if (status == 0 && status != Singleton<TrophyTournamentManager>.Instance.TrophyStatusCount)
            {
                // Status 0 with a nonzero stored count means progress was lost. Input is blocked
                // for 3 seconds, covering the 2-second delay plus the 1-second drain, the count is
                // reset, and the empty marker slides to the bottom of the bar.
                InputController.Instance.DisableInputForDelay(3f);
                Singleton<TrophyTournamentManager>.Instance.TrophyStatusCount = 0;
                BarEmptyParticle.gameObject.SetActive(true);
                BarFillParticle.transform.localPosition = new Vector3(0, -133f, 0);
                greenBar.GetComponent<Image>().DOFillAmount(0, 1).SetEase(Ease.OutSine).SetDelay(2f);
                BarEmptyParticle.DOLocalMoveY(-133f, 1).SetEase(Ease.OutSine).SetDelay(2f).OnComplete(() => BarEmptyParticle.gameObject.SetActive(false)).OnStart(() => transform.audio_playOneShot(TR_BarEmpty));
            }
        }
        else
        {
            FirebaseController.analytics.LogScreenName(ScreenName.trophy_tournament_downgrade.ToString());
        }
    }

    IEnumerator GreenBarAnim()
    {
        float pos = status;
        if (status > 0)
        {
            InputController.Instance.DisableInputForDelay(2f);
            // Steps 1, 3 and 5 award bronze, silver and gold, so the buttons stay locked until the
            // reward screen opens.
            if (status == 1 || status == 3 || status == 5)
            {
                isbarfill = true;
            }
            // Fill fraction: step 1 gives 0.1 and each further step adds 0.225, so step 3 gives
            // 0.55 and step 5 gives 1.0.
            pos = status == 1 ? 0.1f : (0.1f + ((status - 1) * 0.225f));
            yield return new WaitForSeconds(.75f);
            // The count is stored before the tween, so later openings draw the bar from this step.
            Singleton<TrophyTournamentManager>.Instance.TrophyStatusCount = status;
            BarFillParticle.gameObject.SetActive(true);
            // Maps the fill to the marker's local Y between -133 and 133; pos 0.55 gives about
            // 13.3.
            float barY = Mathf.Lerp(-133, 133, pos);
            transform.audio_playOneShot(TR_Barfill);
            // Trophy effects start only after the fill tween completes, so they line up with the
            // full bar.
            greenBar.GetComponent<Image>().DOFillAmount(pos, 0.75f).SetEase(Ease.OutSine).OnComplete(() =>
            {
                if (status == 1)
                {
                    transform.audio_playOneShot(TR_TrophyCollect);
                    Bronge.GetComponent<DOTweenAnimation>().DOPlayById("bronze");
                    Transform particle = ParticleSpawner.ParticlePool.Spawn("crown_unlock");
                    particle.position = new Vector3(Bronge.position.x,Bronge.position.y, 0);
                    StartCoroutine(SpawnTrophyPowersClaimUIScreen(1));
                }
                else if (status == 3)
                {
                    transform.audio_playOneShot(TR_TrophyCollect);
                    Silver.GetComponent<DOTweenAnimation>().DOPlayById("silver");
                    Transform particle = ParticleSpawner.ParticlePool.Spawn("crown_unlock");
                    particle.position = new Vector3(Silver.position.x, Silver.position.y, -5);
                    StartCoroutine(SpawnTrophyPowersClaimUIScreen(3));
                }
                else if (status == 5)
                {
                    transform.audio_playOneShot(TR_TrophyCollect);
                    Gold.GetComponent<DOTweenAnimation>().DOPlayById("gold");
                    Transform particle = ParticleSpawner.ParticlePool.Spawn("crown_unlock");
                    particle.position = new Vector3(Gold.position.x, Gold.position.y, -5);
                    StartCoroutine(SpawnTrophyPowersClaimUIScreen(5));
                }
            });

            // The marker travels with the fill over the same 0.75 seconds and is hidden when it
            // arrives.
            BarFillParticle.DOLocalMoveY(barY, 0.75f).SetEase(Ease.OutSine).OnComplete(() => BarFillParticle.gameObject.SetActive(false));
        }
    }
    /// <summary>
    /// Draws the bar and both markers at a count without animation, using the same step-to-fraction
    /// mapping as GreenBarAnim, and writes the count back. Zero or negative counts put everything
    /// at the bottom and store 0.
    /// </summary>
    void SetDefaultTrophyBarFill(int _barAmount)
    {
        if (_barAmount > 0)
        {
            float xyz = _barAmount == 1 ? 0.1f : (0.1f + ((_barAmount - 1) * 0.225f));
            BarFillParticle.transform.localPosition = new Vector3(0, Mathf.Lerp(-133f, 133, xyz), 0);
            BarEmptyParticle.transform.localPosition = new Vector3(0, Mathf.Lerp(-133f, 133, xyz), 0);
            Singleton<TrophyTournamentManager>.Instance.TrophyStatusCount = _barAmount;
            greenBar.GetComponent<Image>().fillAmount = xyz;
        }
        else
        {
            BarFillParticle.transform.localPosition = new Vector3(0, -133f, 0);
            BarEmptyParticle.transform.localPosition = new Vector3(0, -133f, 0);
            Singleton<TrophyTournamentManager>.Instance.TrophyStatusCount = 0;
            greenBar.GetComponent<Image>().fillAmount = 0;
        }
    }

    public void OnCloseButtonPressed(){
        // The button works only when input is allowed and no trophy fill is pending; each press
        // blocks input for 0.5 seconds to stop double taps.
        if(InputController.canInput && !isbarfill){
            InputController.Instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(null,true);
            StackManager.Instance.OnBackButtonPressed(true);
        }
    }
    public void OnOKButtonPressed(){
        if(InputController.canInput && !isbarfill){
            InputController.Instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(null,true);
            StackManager.Instance.OnBackButtonPressed(true);

            // After this screen is popped, boost is re-enabled on the episode screen. When the
            // screen was opened from the trophy button, the current level is also set to the last
            // unlocked level first.
            if(EpisodeScreenManager.instance!=null && Singleton<TrophyTournamentManager>.Instance.isfromEpisodeScreen)
            {
                EpisodeScreenManager.instance.OnCallBoostEnable();
            }
            if(EpisodeScreenManager.instance != null && EpisodeScreen.instance.isTrophyBtnPressed)
            {
                UserProfile.SetCurrentLevel(UserProfile.LastUnlokedLevel);
                EpisodeScreenManager.instance.OnCallBoostEnable();
            }
        }
    }

    void SetPowerOnScreen()
    {
        for(int i=0; i<3; i++)
        {
            Transform child = PowerContent.GetChild(i);
            for(int j=0; j<3; j++)
            {
                child.GetChild(0).gameObject.SetActive(false);
            }
        }

        // At least three reward lists are required; rewards[x] fills row x of PowerContent.
        List<List<RewardDetails>> rewards = Singleton<TrophyTournamentManager>.Instance.CurrentTournamentDetails.reward;
        for (int x = 0; x < 3; x++)
        {
            List<RewardDetails> rewardlist = rewards[x];
            // Sorting by Id fixes the order in which icons are enabled, so the last one found has
            // the highest matching Id.
            rewardlist = rewardlist.OrderBy(p => p.Id).ToList();
            Transform child = PowerContent.GetChild(x);
            Transform lastTransform = null;
            foreach (RewardDetails rD in rewardlist)
            {
                // Each icon is found by the numeric Id as its child name, and rewards with no
                // matching child are skipped.
                Transform img = child.Find(((int)rD.Id).ToString());
                if (img != null)
                {
                    img.gameObject.SetActive(true);
                    img.Find("img-Power").GetChild(0).GetComponent<Text>().text = "x" + rD.Value.ToString();
                    lastTransform = img.Find("Line");
                }
            }
            // Hides the separator of the last shown icon so that the row does not end with a
            // divider.
            if (lastTransform != null)
                lastTransform.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Runs after a trophy effect. It waits 1 second, pops this screen, blocks input for 1.5
    /// seconds, releases the button lock and opens Trophy_Reward.
    /// </summary>
    IEnumerator SpawnTrophyPowersClaimUIScreen(int Status)
    {
        Debug.LogError("CC Trophy :: in SpawnTrophyPowersClaimUIScreen");
        yield return new WaitForSeconds(1f);
        StackManager.Instance.OnBackButtonPressed(true);
        InputController.Instance.DisableInputForDelay(1.5f);
        isbarfill = false;
        StackManager.Instance.SpawnUIScreen("Trophy_Reward", false);
    }
}
