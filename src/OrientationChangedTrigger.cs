/*
 * Re-lays out the UI whenever OrientationDetector raises its static orientation event. It first
 * picks a CanvasScaler width/height match for the new orientation. It then works out which screen
 * is showing and moves, rescales, re-anchors and re-skins named children of that screen. The
 * handler is subscribed only while the component is enabled, and it treats LandscapeLeft as
 * landscape and every other orientation value as portrait. Lookups go through transform.Find on
 * fixed child paths, so the hierarchy must contain those names. The handler also reads the
 * extra-tall flag from OrientationDetector.instance, and board size and objectives from
 * GamePlay.instance.
 */
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;

public class OrientationChangedTrigger : MonoBehaviour
{
    /// <summary>
    /// Sprites swapped onto the MainMenu Background image: bg_P for portrait and bg_L for
    /// landscape.
    /// </summary>
    public Sprite bg_P;
    public Sprite bg_L;
    /// <summary>
    /// On the MainMenu, Light_P is shown in portrait and hidden in landscape. Light_L is hidden in
    /// portrait and shown in landscape unless the screen is extra tall, in which case its state is
    /// left as it was.
    /// </summary>
    public GameObject Light_P;
    public GameObject Light_L;

    void OnEnable()
    {
        // The event is static, so it outlives this component. Pairing this subscription with the
        // removal in OnDisable stops a disabled or destroyed trigger from still being called.
        OrientationDetector.OnOrientationChanged += HandleOnOrientationChanged;
    }

    void OnDisable()
    {
        OrientationDetector.OnOrientationChanged -= HandleOnOrientationChanged;
    }

    void HandleOnOrientationChanged(ScreenOrientation obj)
    {
        // CanvasScaler.matchWidthOrHeight blends between matching width (0) and matching height
        // (1). Landscape uses 0.7, portrait on an extra-tall screen (long side over short side
        // above 1.9) matches width, and other portrait screens match height.
        if (obj == ScreenOrientation.LandscapeLeft)
        {
            GameUIController.instance.UICanvas.GetComponent<CanvasScaler>().matchWidthOrHeight = 0.7f;

        }
        else
        {
            if (OrientationDetector.instance.isExtraTallResolutionDetected)
            {
                GameUIController.instance.UICanvas.GetComponent<CanvasScaler>().matchWidthOrHeight = 0f;
                
            }
            else
            {
                GameUIController.instance.UICanvas.GetComponent<CanvasScaler>().matchWidthOrHeight = 1f;
            }
        }
        // The screen starts as the top of the StackManager stack, but an active GamePlay, MainMenu
        // or EpisodeScreen child of this object overrides it. They are checked in that order, so
        // GamePlay wins if several are active. Each Find must succeed, because .gameObject is read
        // straight off its result.
        GameObject CurrentScreen = StackManager.instance.PeekScreen();
        if (transform.Find("GamePlay").gameObject.activeInHierarchy)
        {
            CurrentScreen = transform.Find("GamePlay").gameObject;
        }
        else if (transform.Find("MainMenu").gameObject.activeInHierarchy)
        {
            CurrentScreen = transform.Find("MainMenu").gameObject;
        }
        else if (transform.Find("EpisodeScreen").gameObject.activeInHierarchy)
        {
            CurrentScreen = transform.Find("EpisodeScreen").gameObject;
        }
        // Only these three screen names get layout changes; any other name, for example one taken
        // from the stack, falls to the empty default.
        if (CurrentScreen != null)
        {
            switch (CurrentScreen.name)
            {
                case "MainMenu":
                    if (obj == ScreenOrientation.LandscapeLeft)
                    {
                        Light_P.SetActive(false);
                        // On an extra-tall screen in landscape, Light_L is not switched on, so it
                        // keeps whatever state it already had.
                        if (!OrientationDetector.instance.isExtraTallResolutionDetected)
                        {
                            Light_L.SetActive(true);
                        }
                        
                        // Landscape changes only the Background sprite and the logo position; the
                        // Background size and anchored position are left as they are.
                        CurrentScreen.transform.Find("Background").GetComponent<Image>().sprite = bg_L;
                        CurrentScreen.transform.Find("Logo_bg").transform.localPosition = new Vector2(430f, -350f);
                    }
                    else
                    {
                        Light_P.SetActive(true);
                        Light_L.SetActive(false);
                        CurrentScreen.transform.Find("Background").GetComponent<Image>().sprite = bg_P;
                        // Portrait gives Background a fixed 1136 by 1136 size, anchored 568 units
                        // up, which is half its height.
                        CurrentScreen.transform.Find("Background").GetComponent<RectTransform>().sizeDelta = new Vector2(1136f, 1136f);
                        CurrentScreen.transform.Find("Background").GetComponent<RectTransform>().anchoredPosition = new Vector2(0,568f);

                        CurrentScreen.transform.Find("Logo_bg").transform.localPosition = new Vector2(0f, -220.5f);
                    }

                    break;
                case "GamePlay":
                    // The landscape layout enlarges the backdrop to 1.6 and shifts the board one
                    // unit right. It pins the Objective, Move-Panel and Santa panels to the
                    // bottom-left corner (anchors 0,0) at fixed offsets. It also swaps the
                    // Objective image for Objective_L and hides the Move-Panel image.
                    if (obj == ScreenOrientation.LandscapeLeft)
                    {
                        CurrentScreen.transform.Find("Background/bg1").transform.localScale = new Vector2(1.6f, 1.6f);
                        CurrentScreen.transform.Find("GamePlayContent/GamePlay/Board").transform.localPosition = new Vector2(1f, 0f);
                        CurrentScreen.transform.Find("GamePlayContent/GamePlay").transform.localScale = new Vector3(1f, 1f, 1f);

                        CurrentScreen.transform.Find("Top-Panel/Objective").GetComponent<RectTransform>().anchorMin = new Vector2(0f, 0f);
                        CurrentScreen.transform.Find("Top-Panel/Objective").GetComponent<RectTransform>().anchorMax = new Vector2(0f, 0f);

                        CurrentScreen.transform.Find("Top-Panel/Objective").GetComponent<RectTransform>().anchoredPosition = new Vector2(250f, 360f);
                        CurrentScreen.transform.Find("Top-Panel/Objective").GetComponent<Image>().enabled = false;
                        CurrentScreen.transform.Find("Top-Panel/Objective_L").GetComponent<Image>().enabled = true;

                        CurrentScreen.transform.Find("Top-Panel/Move-Panel").GetComponent<RectTransform>().anchorMin = new Vector2(0f, 0f);
                        CurrentScreen.transform.Find("Top-Panel/Move-Panel").GetComponent<RectTransform>().anchorMax = new Vector2(0f, 0f);
                        CurrentScreen.transform.Find("Top-Panel/Move-Panel").GetComponent<RectTransform>().anchoredPosition = new Vector2(37f, 480f);
                        CurrentScreen.transform.Find("Top-Panel/Move-Panel").GetComponent<Image>().enabled = false;
                        // The moves text and its label are repositioned inside Move-Panel, at -13
                        // and 30 in landscape against -30 and 18 in portrait.
                        CurrentScreen.transform.Find("Top-Panel/Move-Panel/txt_moves").GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -13f);
                        CurrentScreen.transform.Find("Top-Panel/Move-Panel/Text").GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 30f);

                        CurrentScreen.transform.Find("Top-Panel/Santa").GetComponent<RectTransform>().anchorMin = new Vector2(0f, 0f);
                        CurrentScreen.transform.Find("Top-Panel/Santa").GetComponent<RectTransform>().anchorMax = new Vector2(0f, 0f);
                        CurrentScreen.transform.Find("Top-Panel/Santa").GetComponent<RectTransform>().anchoredPosition = new Vector2(146f, 658f);

                    }
                    else
                    {
                        // The portrait backdrop scale is 1.4 on extra-tall screens and 1.15
                        // otherwise.
                        if (OrientationDetector.instance.isExtraTallResolutionDetected)
                        {
                            CurrentScreen.transform.Find("Background/bg1").transform.localScale = new Vector2(1.4f, 1.4f);
                        
                        }
                        else
                        {
                            CurrentScreen.transform.Find("Background/bg1").transform.localScale = new Vector2(1.15f, 1.15f);
                       
                        }
                        CurrentScreen.transform.Find("GamePlayContent/GamePlay/Board").transform.localPosition = new Vector2(0f, -1.2f);
                        // Board scale shrinks with board size. Nine or more columns or rows gives
                        // 0.87. Otherwise, a sixth objectives entry that evaluates true together
                        // with at least 8 rows gives 0.9. Failing that, 8 columns gives 0.95 and
                        // smaller boards get 1. For example, 8 columns and 7 rows gives 0.95,
                        // while 7 columns and 8 rows with that objective gives 0.9. The Length
                        // check keeps index 5 from being read on shorter arrays.
                        if (GamePlay.instance.TotalColumnCount >= 9 || GamePlay.instance.TotalRowCount >= 9)
                        {
                            CurrentScreen.transform.Find("GamePlayContent/GamePlay").transform.localScale = new Vector3(0.87f, 0.87f, 1);
                        }
                        else if (GamePlay.instance.TotalColumnCount >= 8)
                        {
                            if (GamePlay.instance.objectives.Length > 5 && GamePlay.instance.objectives[5] && GamePlay.instance.TotalRowCount >= 8)
                            {
                                CurrentScreen.transform.Find("GamePlayContent/GamePlay").transform.localScale = new Vector3(0.9f, 0.9f, 1);
                            }
                            else
                            {
                                CurrentScreen.transform.Find("GamePlayContent/GamePlay").transform.localScale = new Vector3(0.95f, 0.95f, 1);
                            }
                        }
                        else
                        {
                            if (GamePlay.instance.objectives.Length > 5 && GamePlay.instance.objectives[5] && GamePlay.instance.TotalRowCount >= 8)
                            {
                                CurrentScreen.transform.Find("GamePlayContent/GamePlay").transform.localScale = new Vector3(0.9f, 0.9f, 1);
                            }
                            else
                            {
                                CurrentScreen.transform.Find("GamePlayContent/GamePlay").transform.localScale = new Vector3(1f, 1f, 1);
                            }
                        }

                        // Portrait anchors Objective to the top-right corner, Move-Panel to the
                        // top-left and Santa to the top centre, each offset downward from that
                        // edge. It also restores the Objective and Move-Panel images and hides
                        // Objective_L.
                        CurrentScreen.transform.Find("Top-Panel/Objective").GetComponent<RectTransform>().anchorMin = new Vector2(1f, 1f);
                        CurrentScreen.transform.Find("Top-Panel/Objective").GetComponent<RectTransform>().anchorMax = new Vector2(1f, 1f);

                        CurrentScreen.transform.Find("Top-Panel/Objective").GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -25f);
                        CurrentScreen.transform.Find("Top-Panel/Objective").GetComponent<Image>().enabled = true;
                        CurrentScreen.transform.Find("Top-Panel/Objective_L").GetComponent<Image>().enabled = false;

                        CurrentScreen.transform.Find("Top-Panel/Move-Panel").GetComponent<RectTransform>().anchorMin = new Vector2(0f, 1f);
                        CurrentScreen.transform.Find("Top-Panel/Move-Panel").GetComponent<RectTransform>().anchorMax = new Vector2(0f, 1f);
                        CurrentScreen.transform.Find("Top-Panel/Move-Panel").GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -130f);
                        CurrentScreen.transform.Find("Top-Panel/Move-Panel").GetComponent<Image>().enabled = true;
                        CurrentScreen.transform.Find("Top-Panel/Move-Panel/txt_moves").GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -30f);
                        CurrentScreen.transform.Find("Top-Panel/Move-Panel/Text").GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 18f);

                        CurrentScreen.transform.Find("Top-Panel/Santa").GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 1f);
                        CurrentScreen.transform.Find("Top-Panel/Santa").GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 1f);
                        CurrentScreen.transform.Find("Top-Panel/Santa").GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -110f);

                    }

                    break;
                case "EpisodeScreen":
                    if (obj == ScreenOrientation.LandscapeLeft)
                    {
                        
                        // Landscape magnifies the whole episode map, to 1.92 on extra-tall screens
                        // and 1.7 otherwise. It shrinks each item inside the map to 0.7, so items
                        // grow less than the map itself. The content height becomes 750.
                        if (OrientationDetector.instance.isExtraTallResolutionDetected)
                        {
                            CurrentScreen.transform.Find("EpisodeScreen-Content").GetComponent<RectTransform>().localScale = new Vector3(1.92f, 1.92f, 1f);
                            
                        }
                        else
                        {
                            CurrentScreen.transform.Find("EpisodeScreen-Content").GetComponent<RectTransform>().localScale = new Vector3(1.7f, 1.7f, 1f);

                        }
                        CurrentScreen.transform.Find("EpisodeScreen-Content").GetComponent<RectTransform>().sizeDelta = new Vector2(0f, 750f);
                        // Walks the 22 level containers LevelContainer_Epi1 to
                        // LevelContainer_Epi22, each of which must exist because Find's result is
                        // used directly. Children whose names contain Gift get their own scale:
                        // 1.25 in landscape and 1.5 in portrait, against 0.7 and 1 for the rest.
                        for (int loop = 1; loop <= 22; loop++)
                        {
                            foreach (Transform child in CurrentScreen.transform.Find("EpisodeScreen-Content/Episode-Level-Data/LevelContainer_Epi" + loop).transform)
                            {
                                if (!child.name.Contains("Gift"))
                                {
                                    child.GetComponent<RectTransform>().localScale = new Vector2(0.7f, 0.7f);
                                }
                                else
                                {
                                    child.GetComponent<RectTransform>().localScale = new Vector2(1.25f, 1.25f);
                                }
                            }
                        }

                        // The 21 checkpoints ChkPoint1 to ChkPoint21 are scaled like ordinary
                        // level items.
                        for (int loop = 1; loop <= 21; loop++)
                        {
                            CurrentScreen.transform.Find("EpisodeScreen-Content/Episode-Level-Data/ChkPoint" + loop).GetComponent<RectTransform>().localScale = new Vector2(0.7f, 0.7f);
                        }
                        CurrentScreen.transform.Find("EpisodeScreen-Content/Episode-Level-Data/MovingObject").GetComponent<RectTransform>().localScale = new Vector2(0.7f, 0.7f);
                        CurrentScreen.transform.Find("EpisodeScreen-Content/Episode-Level-Data/Image").GetComponent<RectTransform>().localScale = new Vector2(0.7f, 0.7f);
                        // Along with its scale change, the Image element is moved to 38150 in
                        // landscape and 38250 in portrait.
                        CurrentScreen.transform.Find("EpisodeScreen-Content/Episode-Level-Data/Image").GetComponent<RectTransform>().anchoredPosition = new Vector3(0f, 38150f);

                    }
                    else
                    {
                        // The portrait content height is 1200; the 0.9 scale set here is replaced
                        // by the aspect-based choice below.
                        CurrentScreen.transform.Find("EpisodeScreen-Content").GetComponent<RectTransform>().localScale = new Vector3(0.9f, 0.9f, 1f);
                        CurrentScreen.transform.Find("EpisodeScreen-Content").GetComponent<RectTransform>().sizeDelta = new Vector2(0f, 1200f);

                        // Height over width picks the scale. For example, 1024x768 gives 1.33,
                        // which is below 1.5, so the scale is 1. Exactly 1.5, as with 960x640,
                        // gives 0.9. 1920x1080 gives 1.78, so the scale is 0.83.
                        float AspectRation = (float)Screen.height / (float)Screen.width;
                        if (AspectRation < 1.5f)
                        {
                            CurrentScreen.transform.Find("EpisodeScreen-Content").GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
                        }
                        else if (AspectRation <= 1.5f)
                        {
                            CurrentScreen.transform.Find("EpisodeScreen-Content").GetComponent<RectTransform>().localScale = new Vector3(0.9f, 0.9f, 1f);
                        }
                        else
                        {
                            CurrentScreen.transform.Find("EpisodeScreen-Content").GetComponent<RectTransform>().localScale = new Vector3(0.83f, 0.83f, 1f);
                        }

                        for (int loop = 1; loop <= 22; loop++)
                        {
                            foreach (Transform child in CurrentScreen.transform.Find("EpisodeScreen-Content/Episode-Level-Data/LevelContainer_Epi" + loop).transform)
                            {
                                if (!child.name.Contains("Gift"))
                                {
                                    child.GetComponent<RectTransform>().localScale = new Vector2(1f, 1f);
                                }
                                else
                                {
                                    child.GetComponent<RectTransform>().localScale = new Vector2(1.5f, 1.5f);
                                }
                            }
                        }

                        for (int loop = 1; loop <= 21; loop++)
                        {
                            CurrentScreen.transform.Find("EpisodeScreen-Content/Episode-Level-Data/ChkPoint" + loop).GetComponent<RectTransform>().localScale = new Vector2(1f, 1f);
                        }
                        CurrentScreen.transform.Find("EpisodeScreen-Content/Episode-Level-Data/MovingObject").GetComponent<RectTransform>().localScale = new Vector2(1f, 1f);
                        CurrentScreen.transform.Find("EpisodeScreen-Content/Episode-Level-Data/Image").GetComponent<RectTransform>().localScale = new Vector2(1f, 1f);
                        CurrentScreen.transform.Find("EpisodeScreen-Content/Episode-Level-Data/Image").GetComponent<RectTransform>().anchoredPosition = new Vector3(0f, 38250f);
                    }
                    break;
                default:

                    break;
            }
        }
    }
}
