/*
 * Builds and lays out a quit-level confirmation panel shown while gameplay is paused. OnEnable
 * first totals the visible objective counts, resolves the panel's child transforms by name and
 * loads the current LevelData. It then lets SetEventData switch on event cards in the scroll list
 * and chooses one top section to show: trophy, five-level progress or the objective list.
 * SetPossion places the title, scroll view and content for portrait orientations, and runs again
 * on each orientation change while the panel is enabled. The three button handlers act only when
 * input is allowed and the game is paused; each clears the pause flag and runs StackManager's back
 * handling, and quitting also calls GamePlayUI.OnLevelQuit.
 */
using System;
using System.Collections.Generic;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;


/// <summary>
/// OnEnable reads MainContent's children Tital, Scroll View (with Viewport/Content) and Content by
/// name; renaming any of them makes Find return null and later member access throw.
/// </summary>
public class QuitLevelNew : MonoBehaviour
{

    bool isQuittingGame;
    public Transform MainContent;
    public AudioClip icon_Puff_Sound;
    /// <summary>
    /// TitalBar, ScrollBar, ScrollContent and Content are filled in OnEnable, so SetEventData and
    /// SetPossion can only run after that lookup.
    /// </summary>
    Transform TitalBar;
    Transform ScrollBar;
    Transform ScrollContent;
    Transform Content;
    /// <summary>
    /// Level record for UserProfile.CurrentLevel; a LevelScore of zero or less is the condition for
    /// the trophy section and trophy card.
    /// </summary>
    LevelData data;

    [Header("5 Level Event fields")]
    public Transform LevelContainer;
    public Sprite icon_CurrentLevel;
    public Sprite icon_CompletedLevel;
    public Sprite completeLevelSprite_Checkmark;
    /// <summary>
    /// Set to true by SetEventData when at least one card was shown; SetPossion reads it to choose
    /// the layout with or without the scroll view. No code here sets it back to false.
    /// </summary>
    bool isThereAnyEvent = false;
    /// <summary>
    /// Each event card that SetEventData activates is added here.
    /// </summary>
    List<Transform> DestroyCollection = new List<Transform>();
    /// <summary>
    /// Clones made by ShowLevelObjective, destroyed and rebuilt on each call so re-enabling the
    /// panel does not stack duplicate objective rows.
    /// </summary>
    List<Transform> ObjectiveCopies = new List<Transform>();

    void Start()
    {

    }
    /// <summary>
    /// The order matters: transforms and data are set before SetEventData, which reads
    /// data.LevelScore and ScrollContent, and SetEventData runs before SetPossion, which depends on
    /// isThereAnyEvent.
    /// </summary>
    void OnEnable()
    {
        OrientationDetector.OnOrientationChanged += OnOrientationChanged;
        // Sums the displayed counts of active objectives, e.g. two rows showing "12" and "3" give
        // 15; int.Parse throws if a count text is not a whole number.
        int ObjCounter = 0;
        foreach (Transform child in GamePlayUI.instance.ObjectiveContainer)
        {
            if (child.gameObject.activeSelf)
            {
                ObjCounter = ObjCounter + int.Parse(child.Find("txt-Count").GetComponent<Text>().text);
            }
        }

        TitalBar = MainContent.Find("Tital");
        ScrollBar = MainContent.Find("Scroll View");
        ScrollContent = ScrollBar.Find("Viewport/Content");
        Content = MainContent.Find("Content");

        // An empty special-theme string means normal play, so level data is fetched without a
        // theme.
        if (UserProfile.instance.GetCurrentRunningSpecialTheme() == string.Empty)
        {
            data = UserProfile.instance.GetLevelData(UserProfile.CurrentLevel, string.Empty);
        }
        else
        {
            data = UserProfile.instance.GetLevelData(UserProfile.CurrentLevel, UserProfile.instance.GetCurrentRunningSpecialTheme());
        }

        SetEventData();

        // Blocks input for half a second as the panel appears.
        InputController.Instance.DisableInputForDelay(0.5f);

        if (UserProfile.instance.GetCurrentRunningSpecialTheme() == string.Empty)
        {
            // Trophy section only when a trophy manager exists, trophy progress has started and
            // the level has no score yet.
            if (Singleton<TrophyTournamentManager>.Instance != null && Singleton<TrophyTournamentManager>.Instance.isTrophyProgressStart() && data.LevelScore <= 0)
            {
                Transform td = Content.Find("Top-Content/Trophy-Content/Trophy");
                // Leaves active only the child named after the current trophy number, e.g. child
                // "3" when GetCurrentTrophyNO(false) returns 3.
                foreach (Transform child in td)
                {
                    if (child.name == Singleton<TrophyTournamentManager>.Instance.GetCurrentTrophyNO(false).ToString())
                    {
                        child.gameObject.SetActive(true);
                    }
                    else
                    {
                        child.gameObject.SetActive(false);
                    }
                }

                Content.Find("Top-Content/Comman-Content").gameObject.SetActive(false);
                Content.Find("Top-Content/Pattern").gameObject.SetActive(false);
                Content.Find("Top-Content/Trophy-Content").gameObject.SetActive(true);
                Content.Find("Top-Content/5-Level-Content").gameObject.SetActive(false);
            }
            else
            {
                Content.Find("Top-Content/Comman-Content").gameObject.SetActive(true);
                Content.Find("Top-Content/Trophy-Content").gameObject.SetActive(false);
                Content.Find("Top-Content/5-Level-Content").gameObject.SetActive(false);
                ShowLevelObjective();
            }
        }
        else
        {
            // In a special theme with the Level_5 tournament running, the five-level section
            // replaces the others and its markers are updated.
            if (Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Contains(TournamentTypes.Level_5))
            {
                Content.Find("Top-Content/Comman-Content").gameObject.SetActive(false);
                Content.Find("Top-Content/Pattern").gameObject.SetActive(false);
                Content.Find("Top-Content/Trophy-Content").gameObject.SetActive(false);
                Content.Find("Top-Content/5-Level-Content").gameObject.SetActive(true);
                DisplayLevelStatus();
            }
            else
            {
                // With more than five objective items in total only the objective list is rebuilt;
                // otherwise the section toggles are set first and then the list is rebuilt.
                if (ObjCounter > 5)
                {
                    ShowLevelObjective();
                }
                else
                {
                    Content.Find("Top-Content/Comman-Content").gameObject.SetActive(true);
                    Content.Find("Top-Content/Trophy-Content").gameObject.SetActive(false);
                    Content.Find("Top-Content/5-Level-Content").gameObject.SetActive(false);
                    ShowLevelObjective();
                }
            }

        }
        
        // Applies the layout once using the detector's current orientation, since no orientation
        // event may arrive while the panel is open.
        SetPossion(OrientationDetector.Instance.currentOrientation);
    }

    void OnDisable()
    {
        // Paired with the subscription in OnEnable so a disabled panel stops reacting to
        // orientation changes.
        OrientationDetector.OnOrientationChanged -= OnOrientationChanged;
    }
    void OnOrientationChanged(ScreenOrientation orientation)
    {
        // Reads the orientation from OrientationDetector.Instance rather than the passed argument.
        SetPossion(OrientationDetector.Instance.currentOrientation);
    }
    /// <summary>
    /// Two layouts: without events the scroll view is hidden; with events it is shown and the title
    /// and content move to make room, e.g. Portrait puts the title at y 325, the scroll view at 200
    /// and the content at -160. Only Portrait and PortraitUpsideDown change positions; any other
    /// orientation only sets the scroll view's visibility.
    /// </summary>
    void SetPossion(ScreenOrientation orientation)
    {
        if (!isThereAnyEvent)
        {
            ScrollBar.gameObject.SetActive(false);
            if (orientation == ScreenOrientation.Portrait)
            {
                TitalBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 240);
                Content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -100);
            }
            else if (orientation == ScreenOrientation.PortraitUpsideDown)
            {
                TitalBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 175);
                Content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -100);
            }
        }
        else
        {
            ScrollBar.gameObject.SetActive(true);
            if (orientation == ScreenOrientation.Portrait)
            {
                TitalBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 325);
                ScrollBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 200);
                Content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -160);
            }
            else if (orientation == ScreenOrientation.PortraitUpsideDown)
            {
                TitalBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 257);
                ScrollBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 135);
                Content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -160);
            }
        }
    }

    /// <summary>
    /// Each event that applies increments EventCounter, activates its card under ScrollContent and
    /// records it in DestroyCollection; the card kinds are trophy, tournament blast, level gift and
    /// five-level progress.
    /// </summary>
    void SetEventData()
    {
        int EventCounter = 0;

        if (UserProfile.instance.GetCurrentRunningSpecialTheme() == string.Empty && Singleton<TrophyTournamentManager>.Instance != null && Singleton<TrophyTournamentManager>.Instance.isTrophyProgressStart() && data.LevelScore <= 0 && data.LevelScore <= 0)
        {
            EventCounter++;
            Transform Event = ScrollContent.Find("Trophy");
            // The card picks its trophy child with GetCurrentTrophyNO(true), while the top section
            // in OnEnable uses false.
            foreach (Transform child in Event.Find("bg/Trophy"))
            {
                if (child.name == Singleton<TrophyTournamentManager>.Instance.GetCurrentTrophyNO(true).ToString())
                {
                    child.gameObject.SetActive(true);
                }
                else
                {
                    child.gameObject.SetActive(false);
                }
            }
            Event.gameObject.SetActive(true);
            DestroyCollection.Add(Event);
        }


        if (Singleton<TournamentController>.Instance != null)
        {
            // Blast card only while a TournamentController exists and the tournament timer still
            // has time left.
            if (Singleton<TournamentTimerController>.Instance.TournamentRemainingTime > 0)
            {
                if (UserProfile.instance.GetCurrentRunningSpecialTheme() != TournamentTypes.Level_5.ToString())
                {
                    if (GamePlay.instance.TournamentBlastCounter > 0)
                    {
                        EventCounter++;
                        ScrollContent.Find("Blast").gameObject.SetActive(true);
                        DestroyCollection.Add(ScrollContent.Find("Blast"));
                        // The blast counter is rounded up for display, e.g. 2.3 shows 3.
                        ScrollContent.Find("Blast/bg/Text").GetComponent<Text>().text = Mathf.CeilToInt(GamePlay.instance.TournamentBlastCounter).ToString();
                    }
                }
                else
                {
                    // Dash-separated blast counts are stored in PlayerPrefs, defaulting to five
                    // zeros; entries that fail TryParse add 0. For example "2-0-5-0-1" gives 8,
                    // and a live counter of 1.4 adds 2 for a total of 10.
                    string[] t = PlayerPrefs.GetString("Level-5-Event-BlastCnt", "0-0-0-0-0").Split('-');
                    int Count = 0;
                    for (int i = 0; i < t.Length; i++)
                    {
                        int c = 0;
                        int.TryParse(t[i], out c);
                        Count += c;
                    }
                    Count += Mathf.CeilToInt(GamePlay.instance.TournamentBlastCounter);
                    if (Count > 0)
                    {
                        EventCounter++;
                        ScrollContent.Find("Blast").gameObject.SetActive(true);
                        DestroyCollection.Add(ScrollContent.Find("Blast"));
                        ScrollContent.Find("Blast/bg/Text").GetComponent<Text>().text = Count.ToString();
                    }
                }
            }
        }


        // The gift card is shown for any gift level; its box image is switched only when the next
        // box type is not None, and any type other than Gold or Silver shows Wood.
        if (Singleton<LevelGiftEventController>.Instance != null && Singleton<LevelGiftEventController>.Instance.CheckIfGiftLevel(UserProfile.CurrentLevel))
        {
            Transform Event = ScrollContent.Find("Gift");
            LevelGiftEventController.GiftboxType gType = Singleton<LevelGiftEventController>.Instance.GetNextGiftBoxType(UserProfile.CurrentLevel);
            if (gType != LevelGiftEventController.GiftboxType.None)
            {
                Transform GiftBoxTransforms = Event.Find("bg/GiftBoxes");
                foreach (Transform child in GiftBoxTransforms)
                {
                    child.gameObject.SetActive(false);
                }
                if (gType == LevelGiftEventController.GiftboxType.Gold)
                {
                    GiftBoxTransforms.Find("Gold").gameObject.SetActive(true);
                }
                else if (gType == LevelGiftEventController.GiftboxType.Silver)
                {
                    GiftBoxTransforms.Find("Silver").gameObject.SetActive(true);
                }
                else
                {
                    GiftBoxTransforms.Find("Wood").gameObject.SetActive(true);
                }
            }
            EventCounter++;
            Event.gameObject.SetActive(true);
            DestroyCollection.Add(Event);
        }

        if (UserProfile.instance.GetCurrentRunningSpecialTheme() != string.Empty)
        {
            if (Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Contains(TournamentTypes.Level_5))
            {
                // Level 1 gets no progress card; otherwise CurrentLevel − 1 over 5 is passed for
                // the ### token of the localized txt_level text, e.g. level 3 gives "2/5".
                if (UserProfile.CurrentLevel != 1)
                {
                    EventCounter++;
                    ScrollContent.Find("5_Level").gameObject.SetActive(true);
                    DestroyCollection.Add(ScrollContent.Find("5_Level"));
                    ScrollContent.Find("5_Level/bg/Text").GetComponent<Text>().text = LocaleManager.instance.GetFormattedTextFromID("txt_level", new TextFormation("###", (UserProfile.CurrentLevel - 1).ToString() + "/5"));
                }
            }
            else if (Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Contains(TournamentTypes.Level_10))
            {

            }
        }

        // The counter's only use is to set the flag SetPossion reads.
        if (EventCounter > 0)
        {
            isThereAnyEvent = true;
        }
    }
    /// <summary>
    /// Clones the objective template once per active objective in GamePlayUI.ObjectiveContainer,
    /// copying its sprite and count text. Clones are activated only when the count is above zero;
    /// otherwise they keep the template's active state.
    /// </summary>
    void ShowLevelObjective()
    {
        Transform ObjectiveTemplete = Content.Find("Top-Content/Comman-Content/Objectives-Content/Objective_Template");
        // Without the template nothing is rebuilt and earlier copies stay in place.
        if (ObjectiveTemplete != null)
        {
            foreach (Transform copy in ObjectiveCopies)
            {
                if (copy != null)
                {
                    Destroy(copy.gameObject);
                }
            }
            ObjectiveCopies.Clear();
            foreach (Transform child in GamePlayUI.instance.ObjectiveContainer)
            {
                if (child.gameObject.activeSelf)
                {
                    // The clone is created without a parent and then reparented, so its local
                    // scale is reset to one afterwards.
                    Transform EventObj = Instantiate(ObjectiveTemplete);
                    ObjectiveCopies.Add(EventObj);
                    EventObj.SetParent(ObjectiveTemplete.parent);
                    EventObj.localScale = Vector3.one;
                    EventObj.localPosition = Vector3.one;
                    EventObj.Find("Image").GetComponent<Image>().sprite = child.Find("img-objective").GetComponent<Image>().sprite;
                    // Per-sprite size overrides matched by sprite name; any other sprite keeps the
                    // template's size.
                    if (EventObj.Find("Image").GetComponent<Image>().sprite.name.Equals("bird-1"))
                    {
                        EventObj.Find("Image").GetComponent<RectTransform>().sizeDelta = new Vector2(89f, 69f);
                    }
                    else if (EventObj.Find("Image").GetComponent<Image>().sprite.name.Contains("worm"))
                    {
                        EventObj.Find("Image").GetComponent<RectTransform>().sizeDelta = new Vector2(76, 68f);
                    }
                    else if (EventObj.Find("Image").GetComponent<Image>().sprite.name.Equals("objLayer"))
                    {
                        EventObj.Find("Image").GetComponent<RectTransform>().sizeDelta = new Vector2(76, 74f);
                    }
                    else if (EventObj.Find("Image").GetComponent<Image>().sprite.name.Equals("objFish"))
                    {
                        EventObj.Find("Image").GetComponent<RectTransform>().sizeDelta = new Vector2(76, 74f);
                    }
                    else if (EventObj.Find("Image").GetComponent<Image>().sprite.name.Contains("popsicle"))
                    {
                        EventObj.Find("Image").GetComponent<RectTransform>().sizeDelta = new Vector2(75, 75f);
                    }
                    else
                    {
                       
                    }
                    EventObj.Find("Text").GetComponent<Text>().text = child.Find("txt-Count").GetComponent<Text>().text;
                    // int.Parse throws if the copied count text is not a whole number.
                    if (int.Parse(EventObj.Find("Text").GetComponent<Text>().text) > 0)
                    {
                        EventObj.gameObject.SetActive(true);
                    }
                }
            }
        }

    }

    /// <summary>
    /// For each Level-Back child named "level-N", N is compared with
    /// UserProfile.Theme_LastUnlokedLevel: lower gets the checkmark, equal gets the current-level
    /// icon, higher hides the enable image, each with its own outline colour. For example, with
    /// last unlocked level 3, level-1 and level-2 get checkmarks, level-3 the current icon, and
    /// level-4 and level-5 are greyed out.
    /// </summary>
    public void DisplayLevelStatus()
    {

        if (Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Contains(TournamentTypes.Level_5))
        {
            foreach (Transform child in LevelContainer.Find("Level-Back"))
            {
                if (child.name.Contains("level-"))
                {
                    // "level-4" splits to "4"; a name part that does not parse yields 0 and that
                    // child is skipped.
                    int num = ExtentionMenthods.TryParseInt(child.name.Split('-')[1], 0);

                    if (num != 0)
                    {
                        bool hasPatterns = false;

                        if (num < UserProfile.Theme_LastUnlokedLevel)
                        {
                            child.Find("enable").gameObject.SetActive(true);
                            if (hasPatterns)
                            {

                            }
                            else
                            {
                                child.Find("enable").GetComponent<Image>().sprite = completeLevelSprite_Checkmark;
                                child.Find("txt-level").GetComponent<Outline>().effectColor = new Color((float)131 / (float)255, (float)64 / (float)255, 0);
                            }

                        }
                        else if (num == UserProfile.Theme_LastUnlokedLevel)
                        {
                            child.Find("enable").gameObject.SetActive(true);
                            if (hasPatterns)
                            {
                            }
                            else
                            {
                                child.Find("enable").GetComponent<Image>().sprite = icon_CurrentLevel;
                                child.Find("txt-level").GetComponent<Outline>().effectColor = new Color((float)57 / (float)255, (float)103 / (float)255, 0);
                            }

                        }
                        else
                        {
                            child.Find("enable").gameObject.SetActive(false);
                            child.Find("txt-level").GetComponent<Outline>().effectColor = new Color((float)95 / (float)255, (float)95 / (float)255, (float)95 / (float)255);
                        }
                    }
                }
            }
        }
    }


    #region Unity Call Fuctions
    // Update is called once per frame
    void Update()
    {
        // Escape only clears the paused flag; every button handler below needs that flag set, so
        // after Escape they do nothing.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            GamePlayUI.instance.isGamePaused = false;
        }
    }

    /// <summary>
    /// Close blocks input for two seconds before running the back handling.
    /// </summary>
    public void OnCloseButtonPressed()
    {
        // Clearing canInput and the pause flag at once makes a second tap on any of these buttons
        // fail the guard.
        if (InputController.canInput && GamePlayUI.instance.isGamePaused)
        {
                InputController.canInput = false;
                GamePlayUI.instance.isGamePaused = false;
                InputController.Instance.DisableInputForDelay(2f);
                GameUIController.instance.OnButtonTap(null, true);
                StackManager.Instance.OnBackButtonPressed(true);
        }
    }

    /// <summary>
    /// Same steps as closing, with a one-second input block.
    /// </summary>
    public void OnKeepPlayingButtonPressed()
    {
        if (InputController.canInput && GamePlayUI.instance.isGamePaused)
        {
            InputController.canInput = false;
            GamePlayUI.instance.isGamePaused = false;
            InputController.Instance.DisableInputForDelay(1f);
            GameUIController.instance.OnButtonTap(null, true);
            StackManager.Instance.OnBackButtonPressed(true);
        }
    }

    /// <summary>
    /// Quitting does not clear canInput directly; the one-second delay blocks input, then the back
    /// handling runs and the level quit is started with 0.4.
    /// </summary>
    public void OnQuitButtonPressed()
    {
        if (InputController.canInput && GamePlayUI.instance.isGamePaused)
        {
            InputController.Instance.DisableInputForDelay(1f);
            GamePlayUI.instance.isGamePaused = false;
            GameUIController.instance.OnButtonTap(null, true);
            StackManager.Instance.OnBackButtonPressed(true);
            if (GamePlayUI.instance != null)
            {
                GamePlayUI.instance.OnLevelQuit(0.4f);
            }
        }
    }

    #endregion
}
