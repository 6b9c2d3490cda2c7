/*
 * Runs the rescue popup that offers extra moves when play stops. On enable it sums the remaining
 * counts of the active objectives shown in the gameplay UI. It then picks a title and top content:
 * a trophy block, a five-level progress block, objective icons, or an alternative content panel
 * when more than five are left. It also fills a scroll strip with event items the player would
 * forfeit. Start prices the gem continue from earlier rescues, and button handlers lead to a
 * rewarded video, a gem payment, the spin screen, the shop, minimizing or closing. SetPossion
 * places the title, scroll strip and content from the flags OnEnable sets, and runs again on every
 * orientation change.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LannoLin.Controllers;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class RescueScreenNew : MonoBehaviour
{
    /// <summary>
    /// Shown by OnEnable only when LifeController reports zero lives; hidden when lives remain.
    /// </summary>
    public Transform LifeButton;
    public Transform CoinButton;
    public Transform MainContent;
    /// <summary>
    /// Found under MainContent by child name in OnEnable. Content may be switched there to
    /// "Content-withOutObj", and SetPossion and the price label always use whichever panel is
    /// current.
    /// </summary>
    Transform TitalBar, ScrollBar, ScrollContent;
    Transform Content;

    /// <summary>
    /// OnEnable replaces the inspector value with the text under the current Content's
    /// "btn-playon/Reward-Panel", so Start writes the price into that label.
    /// </summary>
    public Text txtCoinValue;

    /// <summary>
    /// EnableSound plays once on enable when sound is on; icon_Puff_Sound plays once for each
    /// forfeited event item in OnCloseOnFail.
    /// </summary>
    public AudioClip EnableSound, icon_Puff_Sound;

    [Header("Event fields")]
    public Transform LevelContainer;

    public Sprite icon_HardLevel;
    public Sprite icon_CurrentLevel;
    public Sprite icon_CompletedLevel;
    /// <summary>
    /// DisplayLevelStatus puts this sprite on levels below the last unlocked theme level, and
    /// icon_CurrentLevel on the last unlocked one.
    /// </summary>
    public Sprite completeLevelSprite_Checkmark;

    private LevelData data;

    /// <summary>
    /// isThereAnyEvent is set by SetEventData when at least one scroll item was shown.
    /// isWithOutObjective is set when more than five objective units remain. Together with tag and
    /// orientation they select the branch in SetPossion.
    /// </summary>
    private bool isThereAnyEvent,isWithOutObjective;
    bool isMinimizaPressed;

    /// <summary>
    /// Base gem price. OnEnable resets it to 12, and Start, which Unity runs after the first
    /// OnEnable, adds 3 for each earlier rescue, up to six. The price therefore ranges from 12 to
    /// 30 gems.
    /// </summary>
    int coinsToRescue = 12;
    /// <summary>
    /// Written only by SetSpinUI, from the stored paid-spin end time.
    /// </summary>
    bool isFreeSpin = true;

    /// <summary>
    /// Event items in the order SetEventData activated them. OnCloseOnFail animates each in that
    /// order, so every entry needs an Animator.
    /// </summary>
    List<Transform> DestroyCollection = new List<Transform>();

    void Start()
    {
        // Caps the rescue count at 6. For example, 2 earlier rescues give 12 + 6 = 18 gems, and 9
        // earlier rescues are capped to 6, giving 12 + 18 = 30.
        var times = GameProcess.instance.isRescueUsedCount < 6 ? GameProcess.instance.isRescueUsedCount : 6;
        coinsToRescue = coinsToRescue + (times * 3);

        txtCoinValue.text = coinsToRescue.ToString();

        // Pauses only when the gameplay UI exists and is in play; RescueComplete and WatchAdPlay
        // clear the pause again.
        if(GamePlayUI.instance != null && GamePlayUI.instance.isGamePlay){
            GamePlayUI.instance.isGamePaused = true;
        }
    }

    void OnEnable()
    {
        // Every subscription made here has a matching removal in OnDisable, so callbacks reach
        // this screen only while it is enabled.
        AdMobController.OnAdVideoCompleted += SupersonicAds_OnAdVideoCompleted;
        AdMobController.OnAdVideoFailed += SupersonicAds_OnAdVideoFailed;
        OrientationDetector.OnOrientationChanged += OnOrientationChanged;

        // Adds up the count texts of the active objectives. For example, counts of 3 and 4 give 7,
        // which is above 5 and selects the out-of-moves title and the alternative content.
        // int.Parse throws if a count text is not a whole number.
        int objleCount = 0;
        foreach (Transform obj in GamePlayUI.instance.ObjectiveContainer)
        {
            if(obj.gameObject.activeSelf)
            {
                objleCount += int.Parse (obj.Find ("txt-Count").GetComponent<Text> ().text);
            }
        }

        // These lookups must come before SetEventData and SetPossion, which use ScrollContent,
        // ScrollBar, TitalBar and Content.
        TitalBar = MainContent.Find("Tital");
        ScrollBar = MainContent.Find("Scroll View");
        ScrollContent = ScrollBar.Find("Viewport/Content");
        Content = MainContent.Find("Content");

        // Reads level data for the running special theme when there is one. SetEventData reads
        // data.LevelScore, so the data has to be loaded before the call below.
        if (UserProfile.instance.GetCurrentRunningSpecialTheme() == string.Empty)
        {
            data = UserProfile.instance.GetLevelData(UserProfile.CurrentLevel);
        }
        else
        {
            data = UserProfile.instance.GetLevelData(UserProfile.CurrentLevel, UserProfile.instance.GetCurrentRunningSpecialTheme());
        }
        // Must run before SetPossion, because it sets isThereAnyEvent, which decides whether the
        // scroll strip is shown.
        SetEventData();

        // Without a LifeController, the button keeps whatever active state the prefab gave it.
        if(LifeController.Instance != null)
        {
            var lifecount = LifeController.Instance.livesCount;
            if(lifecount == 0)
            {
                LifeButton.gameObject.SetActive(true);
            }
            else{
                LifeButton.gameObject.SetActive(false);
            }
        }  

        // Resets the price to its base before Start adds the per-rescue increase.
        coinsToRescue = 12;
        GamePlayUI.instance.isRescueDone = false;
        // A short input lock so taps made while the popup appears are not treated as button
        // presses.
        InputController.Instance.DisableInputForDelay(0.5f);
        if (AudioManager.isSoundEnabled) transform.audio_playOneShot(EnableSound);
        DataBaseManager.OnUserCoinDetailFetched += OnUserCoinReceived;

        // More than five remaining units selects the "txt_outmoves" title; five or fewer selects
        // "txt_SoClose".
        if(objleCount > 5){
            MainContent.Find ("Tital/Text-title").GetComponent<Text>().text = LocaleManager.instance.GetTextFromID("txt_outmoves");
        }else
        {
            MainContent.Find ("Tital/Text-title").GetComponent<Text>().text = LocaleManager.instance.GetTextFromID("txt_SoClose");
        }
        

        // With no special theme, the trophy block is used when trophy progress has started and the
        // level has no score yet (LevelScore <= 0). Otherwise the objective-count rule chooses
        // between the icon list and the alternative content.
        if (UserProfile.instance.GetCurrentRunningSpecialTheme() == string.Empty)
        {
            if ((UserProfile.instance.GetCurrentRunningSpecialTheme() == string.Empty) && TrophyTournamentManager.Instance != null && TrophyTournamentManager.Instance.isTrophyProgressStart() && data.LevelScore <= 0)
            {
                Transform trophy = Content.Find("Top-Content/Trophy-Content/Trophy");
                // Shows only the child whose name equals the current trophy number; for example,
                // trophy 3 shows the child named "3" and hides the rest.
                foreach (Transform t in trophy)
                {
                    if (t.name == TrophyTournamentManager.Instance.GetCurrentTrophyNO().ToString())
                    {
                        t.gameObject.SetActive(true);
                    }
                    else
                    {
                        t.gameObject.SetActive(false);
                    }
                }

                Content.Find("Top-Content/Comman-Content").gameObject.SetActive(false);
                Content.Find("Top-Content/Pattern").gameObject.SetActive(false);
                Content.Find("Top-Content/Trophy-Content").gameObject.SetActive(true);
                Content.Find("Top-Content/5-Level-Content").gameObject.SetActive(false);
            }
            else
            {
                // Switching Content here means the price label lookup below and every SetPossion
                // call use "Content-withOutObj". That panel therefore needs its own
                // "btn-playon/Reward-Panel/Text".
                if(objleCount > 5){
                    isWithOutObjective = true;
                    Content.gameObject.SetActive(false);
                    Content = MainContent.Find("Content-withOutObj");
                    Content.gameObject.SetActive(true);
                }else{
                    Content.Find("Top-Content/Comman-Content").gameObject.SetActive(true);
                    Content.Find("Top-Content/Trophy-Content").gameObject.SetActive(false);
                    Content.Find("Top-Content/5-Level-Content").gameObject.SetActive(false);
                    ShowLevelObjective();
                }
            }
        }
        else if (TournamentManager.Instance.CurrentActiveTournaments.Contains(TournamentTypes.Level_5))
        {
            Content.Find("Top-Content/Comman-Content").gameObject.SetActive(false);
            Content.Find("Top-Content/Pattern").gameObject.SetActive(false);
            Content.Find("Top-Content/Trophy-Content").gameObject.SetActive(false);
            Content.Find("Top-Content/5-Level-Content").gameObject.SetActive(true);
            DisplayLevelStatus();
        }
        else
        {
            // Any other special theme follows the same objective-count rule as the normal path.
            if(objleCount > 5){
                isWithOutObjective = true;
                Content.gameObject.SetActive(false);
                Content = MainContent.Find("Content-withOutObj");
                Content.gameObject.SetActive(true);
            }else{
                Content.Find("Top-Content/Comman-Content").gameObject.SetActive(true);
                Content.Find("Top-Content/Trophy-Content").gameObject.SetActive(false);
                Content.Find("Top-Content/5-Level-Content").gameObject.SetActive(false);
                ShowLevelObjective();
            }
        }

        // Looked up after any Content switch, so Start writes the price into the visible panel.
        txtCoinValue = Content.Find("btn-playon/Reward-Panel/Text").GetComponent<Text>();
        // Sets the initial placement; later placements come from OnOrientationChanged.
        SetPossion(OrientationDetector.Instance.currentOrientation);
    }

    void OnOrientationChanged(ScreenOrientation orientation)
    {
        SetPossion(OrientationDetector.Instance.currentOrientation);
    }

    /// <summary>
    /// Picks fixed anchored positions by screen tag ("Rescue-Video" or "Rescue"), by whether events
    /// exist, by layout and by orientation. Only Portrait and LandscapeRight are handled, so other
    /// orientations or tags leave positions as they were. For example, "Rescue-Video" with events
    /// and the objective layout in portrait puts the title at 370, the scroll strip at 245 and the
    /// content at -160.
    /// </summary>
    void SetPossion(ScreenOrientation orientation)
    {
        if(transform.tag == "Rescue-Video")
        {
            if(!isThereAnyEvent)
            {
                // With no event items the scroll strip is hidden, and the title and content move
                // closer together.
                ScrollBar.gameObject.SetActive(false);
                if (orientation == ScreenOrientation.Portrait)
                {
                    if(isWithOutObjective){
                        TitalBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,230f);
                        Content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -80);
                    }else{
                        TitalBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,300f);
                        Content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -100);
                    }
                }
                else if(orientation == ScreenOrientation.LandscapeRight)
                {
                    if(isWithOutObjective){
                        TitalBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,215f);
                        Content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -80);
                    }else{
                        TitalBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,210f);
                        Content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,-80);
                    }
                }
                
            }
            else{
                ScrollBar.gameObject.SetActive(true);

                if (orientation == ScreenOrientation.Portrait)
                {
                    if(isWithOutObjective){
                        TitalBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,270f);
                        ScrollBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 135);
                        Content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -185);
                    }else{
                        TitalBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,370f);
                        ScrollBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 245);
                        Content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -160);
                    }
                }
                else if(orientation == ScreenOrientation.LandscapeRight)
                {
                    if(isWithOutObjective){
                        TitalBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,245f);
                        ScrollBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 135);
                        Content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -165);
                    }else{
                        TitalBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,250f);
                        ScrollBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 128);
                        Content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -160);
                    }
                }
            }
        }
        else if(transform.tag == "Rescue"){
            if(!isThereAnyEvent)
            {
                ScrollBar.gameObject.SetActive(false);
                if (orientation == ScreenOrientation.Portrait)
                {
                    if(isWithOutObjective){
                        TitalBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,150f);
                        Content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -100);
                    }else{
                        TitalBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,240f);
                        Content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -100);
                    }
                }
                else if(orientation == ScreenOrientation.LandscapeRight)
                {
                    if(isWithOutObjective){
                        TitalBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,150f);
                        Content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -100);
                    }else{
                        TitalBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,175f);
                        Content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -100);
                    }
                }
                
            }
            else
            {
                ScrollBar.gameObject.SetActive(true);

                if (orientation == ScreenOrientation.Portrait)
                {
                    if(isWithOutObjective){
                        TitalBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,205f);
                        ScrollBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 80);
                        Content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -160);
                    }else{
                        TitalBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,325f);
                        ScrollBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 200);
                        Content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -160);
                    }
                }
                else if(orientation == ScreenOrientation.LandscapeRight)
                {
                    if(isWithOutObjective){
                        TitalBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,205f);
                        ScrollBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 80);
                        Content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -160);
                    }else{
                        TitalBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,257f);
                        ScrollBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 135);
                        Content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -160);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Checks four event sources in a fixed order: trophy, blast, gift, then five-level. Each
    /// source that applies activates its scroll item, adds it to DestroyCollection and raises
    /// dummy. Any nonzero count sets isThereAnyEvent at the end.
    /// </summary>
    void SetEventData()
    {
        int dummy = 0;

        // The same trophy condition OnEnable uses for the top content, so the trophy scroll item
        // and trophy block appear together.
        if ((UserProfile.instance.GetCurrentRunningSpecialTheme() == string.Empty) &&
            TrophyTournamentManager.Instance != null && TrophyTournamentManager.Instance.isTrophyProgressStart() &&
            data.LevelScore <= 0 && data.LevelScore <= 0)
        {
            dummy++;
            Transform trophy = ScrollContent.Find("Trophy");
            foreach (Transform t in trophy.Find("bg/Trophy"))
            {
                // Passes true to GetCurrentTrophyNO here, while OnEnable calls it without an
                // argument; the matching child is chosen the same way.
                if (t.name == TrophyTournamentManager.Instance.GetCurrentTrophyNO(true).ToString())
                {
                    t.gameObject.SetActive(true);
                }
                else
                {
                    t.gameObject.SetActive(false);
                }
            }
            trophy.gameObject.SetActive(true);

            DestroyCollection.Add(trophy);
        }

        // Blast items appear only while a tournament has remaining time.
        if (TournamentController.Instance != null && TournamentTimerController.Instance.TournamentRemainingTime > 0)
        {
            // Outside the five-level theme, the blast count is the current counter rounded up; a
            // counter of 0 shows nothing.
            if (UserProfile.instance.GetCurrentRunningSpecialTheme() != TournamentTypes.Level_5.ToString())
            {
                if (GamePlay.instance.TournamentBlastCounter > 0)
                {
                    dummy ++;
                    ScrollContent.Find ("Blast").gameObject.SetActive (true);
                    DestroyCollection.Add(ScrollContent.Find("Blast"));
                    ScrollContent.Find ("Blast/bg/Text").GetComponent<Text> ().text = Mathf.CeilToInt (GamePlay.instance.TournamentBlastCounter).ToString ();
                }
            }
            else
            {
                // In the five-level theme, the stored dash-separated per-level counts (default
                // five zeros) are added to the current counter, and entries that do not parse
                // count as 0. For example, "2-0-1-0-0" with a counter of 1.4 gives 3 + 2 = 5.
                string[] backUPBlastCnt = PlayerPrefs.GetString("Level-5-Event-BlastCnt","0-0-0-0-0").Split('-');
                int blastAmt = 0;
                for(int i=0;i<backUPBlastCnt.Length;i++)
                {
                    int temp = 0;
                    int.TryParse(backUPBlastCnt[i], out temp);
                    blastAmt += temp;
                    Debug.LogError("temp :: " + temp);
                }
                blastAmt += Mathf.CeilToInt(GamePlay.instance.TournamentBlastCounter);
                if (blastAmt > 0)
                {
                    dummy++;
                    ScrollContent.Find("Blast").gameObject.SetActive(true);
                    DestroyCollection.Add(ScrollContent.Find("Blast"));
                    ScrollContent.Find("Blast/bg/Text").GetComponent<Text>().text = blastAmt.ToString();
                }
            }
        }
        // On gift levels, the box image comes from the next box type. Any type other than Gold or
        // Silver shows Wood. With type None the boxes keep their prefab state, but the gift item
        // is still shown and counted.
        if (LevelGiftEventController.Instance != null && LevelGiftEventController.Instance.CheckIfGiftLevel(UserProfile.CurrentLevel))
        {
            Transform gift = ScrollContent.Find("Gift");
            LevelGiftEventController.GiftboxType type = LevelGiftEventController.Instance.GetNextGiftBoxType(UserProfile.CurrentLevel);
            if (type != LevelGiftEventController.GiftboxType.None)
            {
                Transform gftbxcontainer = gift.Find("bg/GiftBoxes");
                foreach (Transform t in gftbxcontainer)
                {
                    t.gameObject.SetActive(false);
                }

                if (type == LevelGiftEventController.GiftboxType.Gold)
                {
                    gftbxcontainer.Find("Gold").gameObject.SetActive(true);
                }
                else if (type == LevelGiftEventController.GiftboxType.Silver)
                {
                    gftbxcontainer.Find("Silver").gameObject.SetActive(true);
                }
                else
                {
                    gftbxcontainer.Find("Wood").gameObject.SetActive(true);
                }
            }

            dummy++;
            gift.gameObject.SetActive(true);

            DestroyCollection.Add(gift);
        }
        if (UserProfile.instance.GetCurrentRunningSpecialTheme() != string.Empty)
        {
            // From the second level of the event, shows completed levels over five. For example,
            // level 3 inserts "2/5" in place of "###" in the "txt_level" text.
            if (TournamentManager.Instance.CurrentActiveTournaments.Contains(TournamentTypes.Level_5) && UserProfile.CurrentLevel != 1)
            {
                dummy++;
                ScrollContent.Find("5_Level").gameObject.SetActive(true);

                DestroyCollection.Add(ScrollContent.Find("5_Level"));

                ScrollContent.Find("5_Level/bg/Text").GetComponent<Text>().text = LocaleManager.instance.GetFormattedTextFromID("txt_level", new TextFormation("###", (UserProfile.CurrentLevel - 1).ToString() + "/5"));
            }
            else if (TournamentManager.Instance.CurrentActiveTournaments.Contains(TournamentTypes.Level_10))
            {
            }
        }


        if (dummy > 0) isThereAnyEvent = true;
    }

    /// <summary>
    /// Clones the objective template once per active gameplay objective, copying its sprite and
    /// count text. If the template is not found, nothing is added.
    /// </summary>
    void ShowLevelObjective(){

        Transform objectivetemplate = Content.Find("Top-Content/Comman-Content/Objectives-Content/Objective_Template");

        if(objectivetemplate != null)
        {
            foreach (Transform obj in GamePlayUI.instance.ObjectiveContainer)
            {
                if(obj.gameObject.activeSelf)
                {
                    // The clone goes under the template's parent. It is activated only when its
                    // count is above zero; otherwise it keeps the template's active state.
                    Transform newobj = Instantiate (objectivetemplate);

                    newobj.SetParent (objectivetemplate.parent);
                    newobj.localScale = Vector3.one;
                    newobj.localPosition = Vector3.one;

                    newobj.Find("Image").GetComponent<Image>().sprite = obj.Find ("img-objective").GetComponent<Image> ().sprite;

                    // Resizes the image for a few known sprite names; any other sprite keeps the
                    // template's size.
                    if(newobj.Find("Image").GetComponent<Image>().sprite.name.Equals("bird-1"))
                    {
                        newobj.Find("Image").GetComponent<RectTransform>().sizeDelta = new Vector2(89f,69);
                    }
                    else if(newobj.Find("Image").GetComponent<Image>().sprite.name.Contains("worm"))
                    {
                        newobj.Find("Image").GetComponent<RectTransform>().sizeDelta = new Vector2(76f,68);
                    }
                    else if(newobj.Find("Image").GetComponent<Image>().sprite.name.Equals("objLayer"))
                    {
                        newobj.Find("Image").GetComponent<RectTransform>().sizeDelta = new Vector2(76f,74);
                    }
                    else if(newobj.Find("Image").GetComponent<Image>().sprite.name.Equals("objFish"))
                    {
                        newobj.Find("Image").GetComponent<RectTransform>().sizeDelta = new Vector2(76f,74);
                    }
                    else if(newobj.Find("Image").GetComponent<Image>().sprite.name.Contains("popsicle"))
                    {
                        newobj.Find("Image").GetComponent<RectTransform>().sizeDelta = new Vector2(75,75f);
                    }
                    else
                    {

                    }
                    
                    newobj.Find("Text").GetComponent<Text>().text = obj.Find("txt-Count").GetComponent<Text>().text;

                    // int.Parse throws if the copied count text is not a whole number.
                    if (int.Parse(newobj.Find("Text").GetComponent<Text>().text) > 0)
                    {
                        newobj.gameObject.SetActive (true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// For each "level-N" child, compares N with Theme_LastUnlokedLevel. For example, with the last
    /// unlocked level at 3, levels 1 and 2 get the checkmark and a brown outline, level 3 gets the
    /// current icon and a green outline, and levels 4 and 5 are hidden with a grey outline.
    /// </summary>
    public void DisplayLevelStatus()
    {
        if (TournamentManager.Instance.CurrentActiveTournaments.Contains(TournamentTypes.Level_5))
        {
            foreach (Transform child in LevelContainer.Find("Level-Back"))
            {
                if (child.name.Contains("level-"))
                {
                    // A name that does not split or parse gives 0, and that child is skipped.
                    int levelNO = ExtentionMenthods.TryParseInt(child.name.Split('-')[1], 0);

                    if (levelNO != 0)
                    {
                        bool InEventDepandancy = false;

                        if (TournamentManager.Instance.HardLevels.Contains(levelNO))
                        {
                        }

                        if (levelNO < UserProfile.Theme_LastUnlokedLevel)
                        {
                            child.Find("enable").gameObject.SetActive(true);
                            // With InEventDepandancy false, the else branch sets the sprite and
                            // outline.
                            if (InEventDepandancy) { }
                            else
                            {
                                child.Find("enable").GetComponent<Image>().sprite = completeLevelSprite_Checkmark;
                                child.Find("txt-level").GetComponent<Outline>().effectColor = new Color(131f / 255f, 64f / 255f, 0f);
                            }
                        }
                        else if (levelNO == UserProfile.Theme_LastUnlokedLevel)
                        {
                            child.Find("enable").gameObject.SetActive(true);
                            if (InEventDepandancy) { }
                            else
                            {
                                child.Find("enable").GetComponent<Image>().sprite = icon_CurrentLevel;
                                child.Find("txt-level").GetComponent<Outline>().effectColor = new Color(57f / 255f, 103f / 255f, 0f);
                            }
                        }
                        else
                        {
                            child.Find("enable").gameObject.SetActive(false);
                            child.Find("txt-level").GetComponent<Outline>().effectColor = new Color(95f / 255f, 95f / 255f, 95f / 255f, 1);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reads the stored paid-spin end time and limits it to at most spin_timer hours from now,
    /// saving the shortened value. For example, with spin_timer 4 and a stored end 10 hours ahead,
    /// the end becomes now plus 4 hours. Time left starts the spin timer; otherwise the key is
    /// deleted and the spin is free.
    /// </summary>
    private void SetSpinUI()
    {
        if (PlayerPrefs.HasKey("PaidSpinEndTime"))
        {
            isFreeSpin = false;
            var spintimestr = PlayerPrefs.GetString("PaidSpinEndTime", "0");
            if (spintimestr != "0")
            {
                DateTime endtime;
                // All times are taken from UnbiasedTime in UTC, so the stored string and the
                // comparison share one zone.
                DateTime now = UnbiasedTime.Instance.Now().ToUniversalTime();
                // If parsing fails, endtime stays DateTime.MinValue. The difference is then
                // negative and the spin counts as free.
                DateTime.TryParse(PlayerPrefs.GetString("PaidSpinEndTime", now.ToString()), out endtime);

                now = UnbiasedTime.Instance.Now().ToUniversalTime();
                TimeSpan diff = endtime - now;
                if (diff.TotalHours > FirebaseController.remoteConfig.spin_timer)
                {
                    endtime = now.AddHours(FirebaseController.remoteConfig.spin_timer);
                    PlayerPrefs.SetString("PaidSpinEndTime", endtime.ToString());
                    diff = endtime - UnbiasedTime.Instance.Now().ToUniversalTime();
                }

                if (diff.TotalSeconds > 0)
                {
                    isFreeSpin = false;
                    Spin_Timer.Instance.SpinTimer = diff.TotalSeconds;
                    Spin_Timer.Instance.StartSpinTimer();
                }
                else
                {
                    PlayerPrefs.DeleteKey("PaidSpinEndTime");
                    isFreeSpin = true;
                }
            }
            else
            {
                PlayerPrefs.DeleteKey("PaidSpinEndTime");
                isFreeSpin = true;
            }
        }
        else
        {
            PlayerPrefs.DeleteKey("PaidSpinEndTime");
            isFreeSpin = true;
        }
    }

    private void SupersonicAds_OnAdVideoCompleted()
    {
        // A completed rewarded video gives the three-move continue immediately through
        // WatchAdPlay.
        OnPlay(true);
    }

    private void SupersonicAds_OnAdVideoFailed()
    {
    }

    void OnPlay( bool CallWatchAdPlay)
    {
        if (CallWatchAdPlay)
        {
            WatchAdPlay();
        }
        else
        {
            // The gem path reaches RescueComplete by name after half a second; the video path runs
            // WatchAdPlay immediately.
            Invoke("RescueComplete", 0.5f);
        }

    }
    /// <summary>
    /// This adds the 5 moves bought, as the Rescue screen does, restores the play state the loss
    /// cleared, closes this screen through the stack and restarts hints. Each call adds one to
    /// isRescueUsedCount, which raises the next gem price by 3 until the cap.
    /// </summary>
    void RescueComplete()
    {
        GamePlayUI.instance.moveCount += 5;
        GamePlay.instance.updateMovesCountText(GamePlayUI.instance.moveCount, true);
        GamePlayUI.instance.doShowTournamentRescue = true;
        // The next rescue screen's Start reads this count to raise its gem price.
        GameProcess.instance.isRescueUsedCount++;
        GamePlayUI.instance.OnGameRescueFinished(true);
        GamePlayUI.instance.doShowTournamentRescue = true;
        GamePlay.instance.gameOver = false;
        GamePlay.instance.gameComplete = false;
        GamePlay.instance.askedOnce = false;
        GamePlay.instance.canBeSwiped = true;
        GamePlay.instance.sugerCrushComplete = false;
        GameProcess.instance.levelResultCalled = false;
        GamePlay.instance.startTimer();
        GamePlayUI.instance.isGamePaused = false;
        GamePlayUI.instance.isGamePlay = true;
        GamePlayUI.instance.isRescueStatus = true;
        // Closes this screen through the stack after play flags are restored.
        StackManager.Instance.OnBackButtonPressed(true);
        GamePlayUI.instance.ShowPowerPanel();
        GamePlayUI.instance.ShowSettingPanel();
        GameUIController.instance.PlayBackgroundSound(false);
        GameProcess.instance.StopHint();
        GameProcess.instance.StartHint();
    }

    public void OnSpinHelpButtonClick()
    {

    }

    /// <summary>
    /// Removes this screen from the stack, destroys it and opens the spin screen in its place.
    /// </summary>
    public void OnSpinButtonPress(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.Instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(null, true);
            StackManager.Instance.PopScreeen();
            GameObject.Destroy(gameObject);
            StackManager.Instance.SpawnUIScreen("SpinScreen", false);
        }
    }

    public void OnCloseButtonPress(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            // The 2-second lock covers the item animations that OnCloseOnFail plays before
            // closing.
            InputController.Instance.DisableInputForDelay(2f);
            GameUIController.instance.OnButtonTap(null, true);
            StartCoroutine(OnCloseOnFail());
        }
    }

    public void OnMinimizeButtonPress(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.Instance.DisableInputForDelay(1f);
            GameUIController.instance.OnButtonTap(null, true);
            // OnClose reads this flag half a second later to choose minimizing over closing.
            isMinimizaPressed = true;
            Invoke ("OnClose", 0.5f);
        }
       
    }

    public void OnWatchButtonPress(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.Instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(null, true);

            // Needs both connectivity and a loaded rescue video. Otherwise this screen is replaced
            // by the "NewRescue-Objective" screen.
            if (UserProfile.instance.isInternetAvailable() && AdMobController.Instance.IsAdAvailable(AdMobController.AdPlacement.Rescue, AdMobController.AdType.Video))
            {
                // Hides the watch button and moves the remaining buttons to fill its place, using
                // positions that depend on the layout. The reward arrives later through
                // OnAdVideoCompleted.
                clickedButton.gameObject.SetActive(false);
                if(isWithOutObjective){
                    clickedButton.parent.Find("btn-playon").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 75);
                    clickedButton.parent.Find("Spin").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -75);
                }else{
                    clickedButton.parent.Find("btn-playon").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -45);
                    clickedButton.parent.Find("Spin").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -25);
                }
                AdMobController.Instance.ShowRewardedVideo(AdMobController.AdPlacement.Rescue);
            }
            else
            {
                StackManager.Instance.PopScreeen();
                GameObject.Destroy(gameObject);
                StackManager.Instance.SpawnUIScreen("NewRescue-Objective", false);
                GameObject.Destroy(gameObject);
            }
        }
    }

    public void OnPlayOnButtonPress(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.Instance.DisableInputForDelay(2f);
            GameUIController.instance.OnButtonTap(null, true);
            // Either pays gems and continues, or sends the player to the shop.
            CheckForCoinValue();
        }
    }

    /// <summary>
    /// Plays the puff sound and the "LooseEvent" trigger on each collected item, 0.15 s apart, then
    /// waits 1 s. Three items take 0.45 + 1 = 1.45 s, within the 2-second input lock. It then
    /// closes, and reports a failed rescue only when this object is named "NewRescue-Objective".
    /// </summary>
    IEnumerator OnCloseOnFail()
    {
        if (DestroyCollection != null && DestroyCollection.Count > 0)
        {
            foreach (Transform t in DestroyCollection)
            {
                transform.audio_playOneShot(icon_Puff_Sound);
                t.GetComponent<Animator>().SetTrigger("LooseEvent");
                yield return new WaitForSeconds(0.15f);
            }
            yield return new WaitForSeconds(1f);
        }
        InputController.Instance.DisableInputForDelay(1f);
        StackManager.Instance.OnBackButtonPressed(true);
        if (name == "NewRescue-Objective")
            GamePlayUI.instance.OnGameRescueFinished(false);
    }

    /// <summary>
    /// When minimizing, the object is renamed to "RescueMinimize" before the stack closes it, a
    /// RescueMinimize screen is spawned, and no failure is reported. Otherwise it closes like
    /// OnCloseOnFail, without the animations.
    /// </summary>
    void OnClose(){
        if(isMinimizaPressed){
            name = "RescueMinimize";
            StackManager.Instance.OnBackButtonPressed(true);
            StackManager.Instance.SpawnUIScreen("RescueMinimize", false);
        }else{
            StackManager.Instance.OnBackButtonPressed(true);
            if (name == "NewRescue-Objective")
                GamePlayUI.instance.OnGameRescueFinished(false);
        }
    }

    /// <summary>
    /// With AWSSync on, schedules StartThresholdTimer after the default threshold time. It then
    /// fetches the full profile if the user has never synced, or only the coin balance if they
    /// have.
    /// </summary>
    void CheckCoinOnServer()
    {
        if (Constants.AWSSync)
        {
            Invoke("StartThresholdTimer", UserProfile.DefaultThresoldTime);
            DataBaseManager.Instance.EnableCommonSync(false, 0);
            if (!DataBaseManager.Instance.isSyncBefore)
            {
                DataBaseManager.Instance.GetUserProfileData(UserProfile.uniqueId);
            }
            else
            {
                DataBaseManager.Instance.GetUserCoin();
            }
        }
    }

    void OnUserCoinReceived(bool isReceived)
    {
    }

    /// <summary>
    /// Runs when the threshold time passes: turns off common sync and shows the generic error
    /// message.
    /// </summary>
    void StartThresholdTimer()
    {
        DataBaseManager.Instance.DisableCommonSync(false);
        StackManager.Instance.ShowMessage("txt_error", "common_msg_1", false);
    }

    /// <summary>
    /// For example, a balance of 20 with a price of 18 pays and leaves 2. The "RescueUsingGems"
    /// counter goes up, and the five-move continue follows after half a second. A balance of 15
    /// replaces this screen with the shop, with lastScreen set to "Rescue".
    /// </summary>
    void CheckForCoinValue()
    {
        if (UserProfile.CurrencyBalance >= coinsToRescue)
        {
            UserProfile.DeductCurrency(coinsToRescue);
            UserProfile.UpdateCurrencyBalance();
            var totalspent = PlayerPrefs.GetInt("RescueUsingGems", 0);
            totalspent++;
            PlayerPrefs.SetInt("RescueUsingGems", totalspent);
            OnPlay(false);
        }
        else
        {
            StackManager.Instance.PopScreeen();
            Destroy(gameObject);
            ShopScreen.lastScreen = "Rescue";
            StackManager.Instance.SpawnUIScreen("ShopScreen", false);
        }
    }

    /// <summary>
    /// This mirrors RescueComplete, with the Rescue screen's 3 moves for a video, and also marks
    /// that a video was watched.
    /// </summary>
    void WatchAdPlay()
    {
        GamePlayUI.instance.moveCount += 3;
        GamePlay.instance.updateMovesCountText(GamePlayUI.instance.moveCount, true);
        GamePlayUI.instance.doShowTournamentRescue = true;
        // Video rescues are counted the same way as gem rescues, so they also raise the next gem
        // price.
        GameProcess.instance.isRescueUsedCount++;
        GamePlayUI.instance.OnGameRescueFinished(true);
        GamePlay.instance.gameOver = false;
        GamePlay.instance.gameComplete = false;
        GamePlay.instance.askedOnce = false;
        GamePlay.instance.sugerCrushComplete = false;
        GameProcess.instance.levelResultCalled = false;
        GamePlay.instance.canBeSwiped = true;
        GamePlay.instance.startTimer();
        GamePlayUI.instance.isGamePlay = true;
        GamePlayUI.instance.isRescueStatus = true;
        GamePlayUI.instance.isGamePaused = false;
        // The only flag here that RescueComplete does not set.
        GamePlayUI.instance.HasWatchedVideoInRescue = true;
        StackManager.Instance.OnBackButtonPressed(true);
        if (AudioManager.isMusicEnabled)
        {
        }
        GamePlayUI.instance.ShowPowerPanel();
        GamePlayUI.instance.ShowSettingPanel();
        GameUIController.instance.PlayBackgroundSound(false);
        GameProcess.instance.StopHint();
        GameProcess.instance.StartHint();
    }

    void OnDisable()
    {
        // Removes all four handlers added in OnEnable, so a disabled or destroyed screen receives
        // no ad, coin or orientation callbacks.
        AdMobController.OnAdVideoCompleted -= SupersonicAds_OnAdVideoCompleted;
        AdMobController.OnAdVideoFailed -= SupersonicAds_OnAdVideoFailed;
        DataBaseManager.OnUserCoinDetailFetched -= OnUserCoinReceived;
        OrientationDetector.OnOrientationChanged -= OnOrientationChanged;
    }
}
