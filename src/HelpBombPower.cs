/*
 * Runs a two-step tutorial overlay that shows the player how to use a bomb power. Start builds a
 * UI root holding a dark background and a dialog, opens the power panel, and points a hand at its
 * btn2. An outside call to finish1Start2 swaps in a second dialog that highlights the board cell
 * at [5][2] and points the hand at it. finishHelp1 or finishHelp then runs callMe, which tears
 * everything down, re-enables the power buttons and destroys this component. A touch or mouse-up
 * raycast that hits "btnPurple(Clone)" also starts callMe at any time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class HelpBombPower : MonoBehaviour
{
    private Transform block;
    private Transform candy;
    private GameObject maskBg;
    private GameObject helpRoot;
    private GameObject hand;
    /// <summary>
    /// Holds the cell [5][2] block during step two; finishHelp later reads the same cell into
    /// block.
    /// </summary>
    private Transform block1;
    private Transform block2;
    /// <summary>
    /// Board camera used by OnTouchUpEvent to turn screen positions into rays.
    /// </summary>
    private Camera boardCam;

    private void Start()
    {
        boardCam = GameObject.Find("Camera-Gameplay").GetComponent<Camera>();
        // Takes GamePlay from this object, so the component must sit beside GamePlay.
        GamePlay.instance = transform.GetComponent<GamePlay>();
        helpRoot = new GameObject("HelpBombPower");
        helpRoot.AddComponent<RectTransform>();
        // Parenting under the canvas's "GamePlay" child with z -401 puts the overlay in front of
        // the gameplay UI.
        helpRoot.transform.SetParent(GameUIController.instance.UICanvas.transform.Find("GamePlay").transform);
        helpRoot.transform.localPosition = new Vector3(0, 0, -401);
        helpRoot.transform.localScale = Vector3.one;
        helpRoot.AddComponent<PowerHide>();

        var blackBg = Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp")) as GameObject;
        blackBg.transform.SetParent(helpRoot.transform);
        // Z is zeroed on the anchored position and then set to 101 locally, which keeps the
        // background behind the dialog at z -7.6.
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0f);
        blackBg.transform.localPosition = new Vector3(blackBg.transform.localPosition.x, blackBg.transform.localPosition.y, 101f);
        var helpDialog = Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1")) as GameObject;
        helpDialog.transform.SetParent(helpRoot.transform);
        helpDialog.transform.localPosition = new Vector3(0, 320, -7.6f);
        helpDialog.GetComponent<RectTransform>().sizeDelta = new Vector2(360, 150);
        // These positions are stored on the shared BlackBgHelp instance; orientations other than
        // LandscapeLeft and Portrait keep the prefab's position.
        BlackBgHelp.instance.PortraitPosition = new Vector2(-320, 400);
        BlackBgHelp.instance.LandScapePosition = new Vector2(-330, 80);
        if (OrientationDetector.instance.currentOrientation==ScreenOrientation.LandscapeLeft) 
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
        }
        else if (OrientationDetector.instance.currentOrientation==ScreenOrientation.Portrait ) 
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
        }
        var helptextObj = helpDialog.transform.Find("HelpText").gameObject;
        var helpText = helptextObj.GetComponent<Text>();
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        helpText.setTextWithID("helpMatch_Bomb_1");
        GamePlay.instance.canBeSwiped = true;
        // The panel opens at 0.4 s and handAnim acts at 0.5 s, so the panel already exists when it
        // is raised to last sibling and drawn on top.
        Invoke("showPower", 0.4f);
        StartCoroutine(handAnim(helpDialog));
    }
    void showPower()
    {
        GamePlayUI.instance.ShowPowerPanel();
    }

    private IEnumerator handAnim(GameObject helpDialog)
    {
        yield return new WaitForSeconds(0.5f);
        GamePlayUI.instance.PowerPanel.transform.SetAsLastSibling();
        hand = helpDialog.transform.Find("handParent").gameObject;
        yield return new WaitForSeconds(1f);
        if (hand != null)
        {
            hand.SetActive(true);
            // Reparenting moves the hand out of helpRoot and onto btn2, offset 75,-10 from its
            // anchor.
            hand.transform.SetParent(GamePlayUI.instance.PowerPanel.transform.Find("btn2"));
            hand.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(75, -10);

        }
    }
    public void finish1Start2()
    {
        // The hand now lives under btn2, so it must be destroyed here; the helpRoot child cleanup
        // in Start2 would not reach it.
        Destroy(hand.gameObject);
        hand = null;
        StartCoroutine("Start2");
    }
    private IEnumerator Start2()
    {
        GamePlayUI.instance.HidePowerPanel();
        // Instances are found by the "(Clone)" suffix Unity adds to instantiated names.
        Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
        var helpDialog = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
        helpDialog.GetComponent<Animator>().enabled = false;
        // The 0.25 s shrink is cut short, because the children are destroyed after only 0.1 s.
        iTween.ScaleTo(helpDialog, iTween.Hash("x", 0.05f, "y", 0.15f, "time", 0.25f));
        yield return new WaitForSeconds(0.1f);

        foreach (Transform child in helpRoot.transform)
        {
            Destroy(child.gameObject);
        }
        // A zero wait still yields to a later frame. Destroy is deferred to the end of the frame,
        // so the old children are gone before the new ones are added and later found by name.
        yield return new WaitForSeconds(0f);
        GamePlay.instance.canBeSwiped = true;

        var blackBg = Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp")) as GameObject;
        blackBg.transform.SetParent(helpRoot.transform);
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0f);
        blackBg.transform.localPosition = new Vector3(blackBg.transform.localPosition.x, blackBg.transform.localPosition.y, 101f);

        // Cell [5][2]'s block and candy are pulled forward to z -1.33 so they show in front of the
        // darkened background.
        block1 = GamePlay.instance._BlockList[5][2]._Block;
        block1.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -1.33f);
        candy = GamePlay.instance. _BlockList[5][2]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.33f);
        maskBg = Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask")) as GameObject;
        maskBg.transform.SetParent(helpRoot.transform);
        // The mask uses the block's local x and y so it lines up over the highlighted cell.
        maskBg.transform.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -5.5f);

        var helpDialog2 = Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1")) as GameObject;
        helpDialog2.transform.SetParent(helpRoot.transform);
        helpDialog2.transform.localPosition = new Vector3(0, 320, -7.6f);
        helpDialog2.GetComponent<RectTransform>().sizeDelta = new Vector2(550, 350);
        BlackBgHelp.instance.PortraitPosition = new Vector2(-320, 400);
        BlackBgHelp.instance.LandScapePosition = new Vector2(-330, 80);
        if (OrientationDetector.instance.currentOrientation==ScreenOrientation.LandscapeLeft) 
        {
            helpDialog2.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
        }
        else if (OrientationDetector.instance.currentOrientation==ScreenOrientation.Portrait ) 
        {
            helpDialog2.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
        }
        var helptextObj = helpDialog2.transform.Find("HelpText").gameObject;
        var helpText = helptextObj.GetComponent<Text>();
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        helpText.setTextWithID("helpMatch_Bomb_2");
        // The text is resized and moved down 80 so it fits below the title and the circle in the
        // larger 550x350 box.
        helptextObj.GetComponent<RectTransform>().sizeDelta = new Vector2(450, 150);
        helptextObj.transform.localPosition = new Vector3(0, -80, -0.2f);

        var lineObj = helpDialog2.transform.Find("line").gameObject;
        lineObj.SetActive(true);

        var helpCircle = Instantiate(Resources.Load("Prefabs/GamePlay/HelpCircle")) as GameObject;
        helpCircle.transform.SetParent(helpDialog2.transform);
        helpCircle.transform.localPosition = new Vector3(-150, 75, 0f);
        // The circle's arrow image is swapped for the "wrap-power" sprite from the "GamePlayUI"
        // sheet.
        helpCircle.transform.Find("arrow1").GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("GamePlayUI", "wrap-power");

        var HelpTitle = helpDialog2.transform.Find("HelpTitle").gameObject;
        HelpTitle.SetActive(true);
        HelpTitle.GetComponent<RectTransform>().sizeDelta = new Vector2(350, 100);
        HelpTitle.transform.localPosition = new Vector3(80, 70, -0.02f);
        helpText = HelpTitle.GetComponent<Text>();
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        helpText.setTextWithID("helpMatch_LT_0");

        hand = helpDialog2.transform.Find("handParent").gameObject;
        yield return new WaitForSeconds(1f);
        if (hand != null)
        {
            hand.SetActive(true);
            // The hand is parented to the highlighted block and anchored at 0,0, so it sits on
            // that cell.
            hand.transform.SetParent(block1);
            hand.transform.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 0);
        }
    }

    public void finishHelp1()
    {
        // A zero-delay Invoke makes finishHelp run from Unity's invoke processing rather than
        // inside the caller's stack.
        Invoke("finishHelp", 0f);
    }
    public void finishHelp()
    {
        Destroy(hand.gameObject);
        hand = null;
        block = GamePlay.instance._BlockList[5][2]._Block;
        // Returns the highlighted block to z 0 now that the overlay is being removed.
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
        StartCoroutine("callMe");
    }
    private IEnumerator callMe()
    {
        yield return new WaitForSeconds(0f);
        Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
        var helpDialog = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
        helpDialog.GetComponent<Animator>().enabled = false;
        iTween.ScaleTo(helpDialog, iTween.Hash("x", 0.05f, "y", 0.15f, "time", 0.25f));
        // Clears helpIsOn before the teardown wait, so gameplay sees the help as finished right
        // away.
        GamePlay.instance.helpIsOn = false;
        yield return new WaitForSeconds(0.1f);
        foreach (Transform child in helpRoot.transform)
        {
            Destroy(child.gameObject);
        }
        // The three power buttons are re-enabled once the overlay children are gone.
        GamePlayUI.instance.PowerPanel.transform.Find("btn2").gameObject.SetActive(true);
        GamePlayUI.instance.PowerPanel.transform.Find("btn3").gameObject.SetActive(true);
        GamePlayUI.instance.PowerPanel.transform.Find("btn4").gameObject.SetActive(true);
        Destroy(helpRoot);
        // Removing this component triggers OnDisable, which resets the stage and unsubscribes the
        // input handlers.
        Destroy(transform.GetComponent<HelpBombPower>());

    }
    private void OnEnable()
    {
        // Touch-up and mouse-up are both routed to one handler, so the tutorial reacts the same on
        // device and in the editor.
        Gesture.onTouchUpE += OnTouchUpEvent;
        Gesture.onMouse1UpE+= OnTouchUpEvent;
    }
    private void OnDisable()
    {
        // Resets helpBombPowerStage whenever this component is disabled or destroyed.
        GamePlay.instance.helpBombPowerStage = 0;
        Gesture.onTouchUpE -= OnTouchUpEvent;
        Gesture.onMouse1UpE-= OnTouchUpEvent;
    }
    private void OnTouchUpEvent(Vector2 pos)
    {    Ray ray = boardCam.ScreenPointToRay(pos);

        // The ray is cast 10 units and uses the mask 1 << 8, so it only tests colliders on layer
        // 8.
        RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, 10, 1 << 8);
        // A tap on the purple button, while InputController allows input, skips straight to
        // teardown from either step.
        if (hit.collider != null && hit.transform.name.Equals("btnPurple(Clone)") && InputController.canInput)
        {
            StartCoroutine("callMe");
        }
    }
}
