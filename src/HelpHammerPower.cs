/*
 * Runs a two-step hammer-power tutorial. Start builds an overlay with a first dialog, enables
 * swiping, opens the power panel after 0.4 s and later moves the dialog's hand onto panel button
 * btn3. finish1Start2 removes that hand and runs Start2, which rebuilds the overlay around cell
 * [3][3], lifts the cell and its Jelly_Outer child above a mask, and puts the hand on the cell.
 * The second step ends through finishHelp1 or finishHelp, or through a tap handled in
 * OnTouchUpEvent. callMe then clears help state, removes the overlay, reactivates power buttons 2
 * to 4 and destroys the root and this component. The shared hand field is destroyed and nulled by
 * the finish paths, and handAnim checks it before showing it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using LannoLin.Controllers;
using DG.Tweening;

public class HelpHammerPower : MonoBehaviour
{

    /// <summary>
    /// Container under the GamePlay UI panel that parents every overlay object this tutorial
    /// creates.
    /// </summary>
    GameObject helpRoot;
    Transform block1, block2, block, candy;
    GameObject maskBg;
    /// <summary>
    /// The hand is reparented out of its dialog onto btn3 or onto the cell, so destroying the
    /// dialog does not remove it; each finish path destroys it explicitly.
    /// </summary>
    GameObject hand;
    /// <summary>
    /// Camera found by the name Camera-Gameplay; touch positions are turned into rays through it.
    /// </summary>
    Camera boardCam;

    void Start()
    {
        boardCam = GameObject.Find("Camera-Gameplay").GetComponent<Camera>();
        // Sets the static GamePlay.instance to the GamePlay on this GameObject, so this component
        // must share that GameObject.
        GamePlay.instance = transform.GetComponent<GamePlay>();

        helpRoot = new GameObject("HelpHammerPower");
        helpRoot.AddComponent<RectTransform>();
        helpRoot.transform.SetParent(GameUIController.instance.UICanvas.transform.Find("GamePlay").transform);
        helpRoot.transform.localPosition = new Vector3(0f, 0, -401f);
        helpRoot.transform.localScale = Vector3.one;
        helpRoot.AddComponent<PowerHide>();

        GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
        blackBg.transform.SetParent(helpRoot.transform);
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);
        // A local z of 101 places the backdrop behind the dialog at -7.6.
        blackBg.transform.localPosition = new Vector3(blackBg.transform.localPosition.x, blackBg.transform.localPosition.y, 101);

        GameObject helpDialog = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
        helpDialog.transform.SetParent(helpRoot.transform);
        helpDialog.transform.localPosition = new Vector3(0, 320, -7.6f);
        helpDialog.GetComponent<RectTransform>().sizeDelta = new Vector2(360, 150);

        BlackBgHelp.instance.PortraitPosition = new Vector2(-320, 400);
        BlackBgHelp.instance.LandScapePosition = new Vector2(-330f, 80f);
        // Any orientation other than LandscapeLeft or Portrait leaves the dialog at the local
        // position set above.
        if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
        }
        else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;			
        }
        GameObject helptextObj = helpDialog.transform.Find("HelpText").gameObject;
        Text helpText = helptextObj.GetComponent<Text>();
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        helpText.setTextWithID("helpMatch_Hammer_1");

        GamePlay.instance.canBeSwiped = true;

        // The panel opens at 0.4 s, before handAnim raises it and looks up btn3 at 0.5 s.
        Invoke("showPower", 0.4f);

        StartCoroutine(handAnim(helpDialog));
    }

    void showPower()
    {
        GamePlayUI.instance.ShowPowerPanel();
    }
    
    /// <summary>
    /// At 0.5 s it moves the power panel to last sibling so it draws over the overlay, and takes
    /// the dialog's hand. At 1.5 s it shows the hand on btn3 at offset (75, -10).
    /// </summary>
    IEnumerator handAnim(GameObject helpDialog)
    {
        yield return new WaitForSeconds(0.5f);

        GamePlayUI.instance.PowerPanel.transform.SetAsLastSibling();
        hand = helpDialog.transform.Find("handParent").gameObject;

        yield return new WaitForSeconds(1);

        // Unity's == treats a destroyed object as null, so if finish1Start2 removes the hand
        // during the wait, it is not shown.
        if (hand != null)
        {
            hand.SetActive(true);
            hand.transform.SetParent(GamePlayUI.instance.PowerPanel.transform.Find("btn3"));
            hand.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(75, -10);

        }
    }

    /// <summary>
    /// Requires hand to be assigned, which handAnim does at 0.5 s; it then destroys the hand and
    /// starts the second step.
    /// </summary>
    public void finish1Start2()
    {
        Destroy(hand.gameObject);
        hand = null;
        StartCoroutine("Start2");
    }

    /// <summary>
    /// Hides the power panel and tears down the first overlay as callMe does, then builds the
    /// second overlay around cell [3][3].
    /// </summary>
    IEnumerator Start2()
    {
        GamePlayUI.instance.HidePowerPanel();


        Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
        GameObject h = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
        h.GetComponent<Animator>().enabled = false;
        iTween.ScaleTo(h, iTween.Hash("x", 0.05f, "y", 0.15f, "time", 0.25f));
        yield return new WaitForSeconds(0.1f);
        foreach (Transform child in helpRoot.transform)
        {
            Destroy(child.gameObject);
        }

        // This extra frame lets the deferred destroys finish, so the later "(Clone)" lookups find
        // only the new backdrop and dialog.
        yield return new WaitForSeconds(0);

        GamePlay.instance.canBeSwiped = true;

        GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
        blackBg.transform.SetParent(helpRoot.transform);
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);
        blackBg.transform.localPosition = new Vector3(blackBg.transform.localPosition.x, blackBg.transform.localPosition.y, 101);

        //first Block
        block1 = GamePlay.instance._BlockList[3][3]._Block;
        block1.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -1.33f);

        // block2 is reused for the Jelly_Outer child under root. It is set to z -0.13 here, and
        // finishHelp later moves it to -0.9, not 0.
        block2 = GamePlay.instance._BlockList[3][3]._Block.transform.Find("root").Find("Jelly_Outer");
        block2.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -0.13f);

        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        // The mask is placed at the lifted cell's x and y, with z -5.5.
        maskBg.transform.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -5.5f);

        GameObject helpDialog = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
        helpDialog.transform.SetParent(helpRoot.transform);
        helpDialog.transform.localPosition = new Vector3(0, 320, -7.6f);
        // This dialog is larger than the first one (520x320) to fit the icon circle, line, title
        // and longer text.
        helpDialog.GetComponent<RectTransform>().sizeDelta = new Vector2(520, 320);

        BlackBgHelp.instance.PortraitPosition = new Vector2(-320, 400);
        BlackBgHelp.instance.LandScapePosition = new Vector2(-600f, -290f);
        if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
        }
        else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;			
        }

        GameObject helptextObj = helpDialog.transform.Find("HelpText").gameObject;
        Text helpText = helptextObj.GetComponent<Text>();
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        helpText.setTextWithID("helpMatch_Hammer_2");
        helptextObj.GetComponent<RectTransform>().sizeDelta = new Vector2(450, 150);
        helptextObj.transform.localPosition = new Vector3(0, -57, -0.2f);

        GameObject lineObj = helpDialog.transform.Find("line").gameObject;
        lineObj.SetActive(true);
        lineObj.transform.localPosition = new Vector3(0, 23, 0);

        GameObject helpCircle = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpCircle"));
        helpCircle.transform.SetParent(helpDialog.transform);
        helpCircle.transform.localPosition = new Vector3(-150, 83, 0);

        helpCircle.transform.Find("arrow1").GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("GamePlayUI", "hammer-power");

        GameObject HelpTitle = helpDialog.transform.Find("HelpTitle").gameObject;
        HelpTitle.SetActive(true);
        HelpTitle.GetComponent<RectTransform>().sizeDelta = new Vector2(350, 100);
        HelpTitle.transform.localPosition = new Vector3(80, 78, -0.02f);
        helpText = HelpTitle.GetComponent<Text>();
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        helpText.setTextWithID("txtpowertitle_2");

        // The hand comes from the newly instantiated dialog. After 1 s it is parented to the
        // lifted block at (0, 0); the Vector3 is converted to the Vector2 anchoredPosition.
        hand = helpDialog.transform.Find("handParent").gameObject;

        yield return new WaitForSeconds(1);

        if (hand != null)
        {
            hand.SetActive(true);
            hand.transform.SetParent(block1);
            hand.transform.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 0);
        }

    }

    /// <summary>
    /// Invoke with zero delay defers finishHelp to a later update instead of running it inline.
    /// </summary>
    public void finishHelp1()
    {

        Invoke("finishHelp", 0);

    }

    /// <summary>
    /// Destroys the hand, so hand must be non-null here. It returns block [3][3] to z 0, sets its
    /// Jelly_Outer to -0.9, and then starts the teardown.
    /// </summary>
    public void finishHelp()
    {

        Destroy(hand.gameObject);
        hand = null;

        block = GamePlay.instance._BlockList[3][3]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);

        block2 = GamePlay.instance._BlockList[3][3]._Block.transform.Find("root").Find("Jelly_Outer");
        block2.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -0.9f);

        StartCoroutine("callMe");
    }

    IEnumerator callMe()
    {
        // helpIsOn is cleared before any teardown, then one frame passes before the overlay is
        // removed.
        GamePlay.instance.helpIsOn = false;

        yield return new WaitForSeconds(0);

        Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
        GameObject h = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
        h.GetComponent<Animator>().enabled = false;
        iTween.ScaleTo(h, iTween.Hash("x", 0.05f, "y", 0.15f, "time", 0.25f));
        yield return new WaitForSeconds(0.1f);
        foreach (Transform child in helpRoot.transform)
        {
            Destroy(child.gameObject);
        }

        // Power buttons btn2, btn3 and btn4 are set active before the overlay root is destroyed.
        GamePlayUI.instance.PowerPanel.transform.Find("btn2").gameObject.SetActive(true);
        GamePlayUI.instance.PowerPanel.transform.Find("btn3").gameObject.SetActive(true);
        GamePlayUI.instance.PowerPanel.transform.Find("btn4").gameObject.SetActive(true);

        Destroy(helpRoot);
        // Destroying this component triggers OnDisable, which resets the stage field and
        // unsubscribes from the gesture events.
        Destroy(transform.GetComponent<HelpHammerPower>());
    }
    #region Input Functions
    /// <summary>
    /// Touch-up and onMouse1UpE are both routed to the same handler.
    /// </summary>
    void OnEnable()
    {
        Gesture.onTouchUpE += OnTouchUpEvent;
        Gesture.onMouse1UpE += OnTouchUpEvent;
    }

    void OnDisable()
    {
        // Resets the stage field every time the component is disabled, destroy included.
        GamePlay.instance.helpHammerPowerStage = 0;

        // Unsubscribing stops the static Gesture events from calling into a disabled or destroyed
        // component.
        Gesture.onTouchUpE -= OnTouchUpEvent;
        Gesture.onMouse1UpE -= OnTouchUpEvent;
    }
    private void OnTouchUpEvent(Vector2 pos)
    {

        // The screen point gets z 0 before it is turned into a ray through the board camera.
        Ray ray = boardCam.ScreenPointToRay(new Vector3(pos.x, pos.y));

        // The ray's origin and direction are converted to Vector2, which drops their z parts. The
        // cast is 10 units long, and mask 256 selects only layer 8.
        RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, 10f, 256);
        if (hit.collider != null && hit.transform.name.Equals("btnPurple(Clone)"))
        {

            // Taps on the purple button are ignored while InputController.canInput is false.
            if (LannoLin.Controllers.InputController.canInput)
            {
                // A tap on the purple button also ends the tutorial, through finishHelp's cell
                // reset and hand removal while the hand is shown.
                if (hand != null)
                    finishHelp();
                else
                    StartCoroutine("callMe");
            }
        }
    }
    #endregion
}
