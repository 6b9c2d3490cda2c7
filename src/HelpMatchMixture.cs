/*
 * Runs a two-step scripted tutorial over the game board. Start builds a UI root under the GamePlay
 * canvas with a dark backdrop. It sets chosen blocks and candies to z -1.33 with a mask box behind
 * each, strips colliders from nearby cells, shows a localized help box, has BlackBgHelp animate a
 * hand over two cells, then turns swiping on. finish1Start2 undoes step one and starts Start2,
 * which clears the step-one UI, waits for input to be allowed and builds step two on other cells
 * the same way. finish3Start4 undoes step two, and both it and a tap on the purple button lead to
 * callMe, which removes all help UI and then this component.
 */
using System.Collections;
using System.Collections.Generic;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;

public class HelpMatchMixture : MonoBehaviour
{
    /// <summary>
    /// Scratch reference reused for whichever cell is being changed; only its latest value matters.
    /// </summary>
    Transform block;
    /// <summary>
    /// Scratch reference to the candy transform of the cell being changed, overwritten before every
    /// use.
    /// </summary>
    Transform candy;

    /// <summary>
    /// Holds only the most recently created mask; earlier masks stay alive as children of helpRoot
    /// and are removed with it.
    /// </summary>
    private GameObject maskBg;
    /// <summary>
    /// Parent of every UI object this tutorial creates, so destroying its children or itself clears
    /// the tutorial in one pass.
    /// </summary>
    private GameObject helpRoot;

    /// <summary>
    /// First of the two cells handed to the hand animation in the current step: [2][5] in step one,
    /// [5][6] in step two.
    /// </summary>
    Transform block1;
    /// <summary>
    /// Second hand-animated cell: [3][5] in step one, [5][7] in step two.
    /// </summary>
    Transform block2;
    /// <summary>
    /// Camera used to turn touch positions into rays in OnTouchUpEvent.
    /// </summary>
    Camera boardCam;

    IEnumerator Start()
    {
        boardCam = GameObject.Find("Camera-Gameplay").GetComponent<Camera>();
        // Points the static GamePlay.instance at the GamePlay on this same GameObject, so this
        // component has to sit next to GamePlay.
        GamePlay.instance = transform.GetComponent<GamePlay>();

        // A bare GameObject with a RectTransform is parented under the canvas child "GamePlay" and
        // placed at z -390 with unit scale.
        helpRoot = new GameObject("HelpMatchMixture");
        helpRoot.AddComponent<RectTransform>();
        helpRoot.transform.SetParent(GameUIController.instance.UICanvas.transform.Find("GamePlay").transform);
        helpRoot.transform.localPosition = new Vector3(0, 0, -390);
        helpRoot.transform.localScale = Vector3.one;
        helpRoot.AddComponent<PowerHide>();

        GameObject blackBg = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
        blackBg.transform.SetParent(helpRoot.transform);
        // The anchored z is cleared first, but the localPosition write just below sets z to 160,
        // and that later write is the one that stays.
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(
            blackBg.GetComponent<RectTransform>().anchoredPosition.x
            , blackBg.GetComponent<RectTransform>().anchoredPosition.y
            , 0);

        blackBg.transform.localPosition = new Vector3(blackBg.transform.localPosition.x,
            blackBg.transform.localPosition.y,
            160);


        // Lifts cell [2][5] to z -1.33. finish1Start2 later writes 0, not a saved value, so this
        // assumes the cell started at z 0.
        block1 = GamePlay.instance._BlockList[2][5]._Block;
        block1.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -1.33f);
        // The candy on the same cell is moved to the same depth so it stays level with its block.
        candy = GamePlay.instance._BlockList[2][5]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.33f);

        // Each mask copies the cell's local x and y into helpRoot's local space at z -5.5, so one
        // mask is created per raised cell.
        maskBg = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -5.5f);


        block2 = GamePlay.instance._BlockList[3][5]._Block;
        block2.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -1.33f);
        candy = GamePlay.instance._BlockList[3][5]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.33f);

        maskBg = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -5.5f);


        // Cells [2][4], [2][6] and [1][7] are raised and masked like the animated pair, but they
        // are not in the hand-animation list.
        block = GamePlay.instance._BlockList[2][4]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -1.33f);
        candy = GamePlay.instance._BlockList[2][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.33f);

        maskBg = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

        block = GamePlay.instance._BlockList[2][6]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -1.33f);
        candy = GamePlay.instance._BlockList[2][6]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.33f);

        maskBg = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);


        block = GamePlay.instance._BlockList[1][7]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -1.33f);
        candy = GamePlay.instance._BlockList[1][7]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.33f);

        maskBg = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);


        //disables collider on blocks
        block = GamePlay.instance._BlockList[1][7]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());

        block = GamePlay.instance._BlockList[2][4]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());

        block = GamePlay.instance._BlockList[3][4]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());

        block = GamePlay.instance._BlockList[1][5]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());

        block = GamePlay.instance._BlockList[2][6]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());

        block = GamePlay.instance._BlockList[3][6]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());

        block = GamePlay.instance._BlockList[4][5]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());

        ///
        /// Help Box
        ///
        GameObject helpDialog = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
        helpDialog.transform.SetParent(helpRoot.transform);
        // This local position is kept only when the orientation is neither LandscapeLeft nor
        // Portrait; the branch below replaces the anchored position in those two cases.
        helpDialog.transform.localPosition = new Vector3(0, 350, -7.6f);
        helpDialog.GetComponent<RectTransform>().sizeDelta = new Vector2(550, 350);

        // Both positions are written into the BlackBgHelp singleton; the help box takes one of
        // them right away based on the current orientation.
        BlackBgHelp.instance.PortraitPosition = new Vector2(-320, 400);
        BlackBgHelp.instance.LandScapePosition = new Vector2(-565, -275);

        if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
        }
        else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
        }
        ///help text
        GameObject helptextObj = helpDialog.transform.Find("HelpText").gameObject;
        Text helpText = helptextObj.GetComponent<Text>();
        // LocaleText_uGUI is added before the id is set, so the text is filled from the id
        // "helpMatch_Mixture_1".
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        helpText.setTextWithID("helpMatch_Mixture_1");
        helptextObj.GetComponent<RectTransform>().sizeDelta = new Vector2(450, 150);
        // The help text is shrunk to 450 by 150 and moved 80 units below the box centre.
        helptextObj.transform.localPosition = new Vector3(0, -80, -0.2f);
        ///line
        GameObject lineObj = helpDialog.transform.Find("line").gameObject;
        lineObj.SetActive(true);
        //HelpCircle
        GameObject helpCircle = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/HelpCircle"));
        helpCircle.transform.SetParent(helpDialog.transform);
        // The help circle goes inside the help box at (-150, 75), and its arrow1 image gets a
        // sprite from the "ObjectiveCollection_UI" sheet.
        helpCircle.transform.localPosition = new Vector3(-150, 75, 0);
        helpCircle.transform.Find("arrow1").GetComponent<Image>().sprite =
            SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "Candy_1_Blast");
        //help title
        GameObject HelpTitle = helpDialog.transform.Find("HelpTitle").gameObject;
        HelpTitle.SetActive(true);
        HelpTitle.GetComponent<RectTransform>().sizeDelta = new Vector2(350, 100);
        HelpTitle.transform.localPosition = new Vector3(80, 70, -.02f);
        // helpText is reused here for the title, which gets the id "helpMatch_Mixture_0".
        helpText = HelpTitle.GetComponent<Text>();
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        helpText.setTextWithID("helpMatch_Mixture_0");

        // A zero-second wait still lets at least a frame pass, so the objects built above exist
        // before the hand animation starts.
        yield return new WaitForSeconds(0f);
        List<BlockManager> blockViewlist = new List<BlockManager>();
        blockViewlist.Add(GamePlay.instance._BlockList[2][5]);
        blockViewlist.Add(GamePlay.instance._BlockList[3][5]);
        // The coroutine is started on BlackBgHelp, not on this component, with the two cells to
        // animate between passed as its argument.
        BlackBgHelp.instance.StartCoroutine("HandAnim", blockViewlist);

        yield return new WaitForSeconds(0f);
        // Swiping is turned on only after a further frame, once the board is prepared.
        GamePlay.instance.canBeSwiped = true;
    }

    /// <summary>
    /// Ends step one: it sets every step-one raised cell back to z 0, gives the seven stripped
    /// cells new colliders, and then starts step two. It relies on helpRoot and the cells set up by
    /// Start.
    /// </summary>
    public void finish1Start2()
    {
        BlackBgHelp.instance.BlackBgBlockDisable();

        // The five cells raised in Start go back to z 0, both block and candy.
        block = GamePlay.instance._BlockList[2][5]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
        candy = GamePlay.instance._BlockList[2][5]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);

        block = GamePlay.instance._BlockList[3][5]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
        candy = GamePlay.instance._BlockList[3][5]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);


        block = GamePlay.instance._BlockList[2][4]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
        candy = GamePlay.instance._BlockList[2][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);


        block = GamePlay.instance._BlockList[2][6]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
        candy = GamePlay.instance._BlockList[2][6]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);


        block = GamePlay.instance._BlockList[1][7]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
        candy = GamePlay.instance._BlockList[1][7]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);


        //enables collider on blocks
        block = GamePlay.instance._BlockList[1][7]._Block;
        // The collider destroyed in Start has been gone since that frame ended, so GetComponent
        // here returns the new collider, sized to 0.75 by 0.75.
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(.75f, .75f);

        block = GamePlay.instance._BlockList[2][4]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(.75f, .75f);

        block = GamePlay.instance._BlockList[3][4]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(.75f, .75f);

        block = GamePlay.instance._BlockList[1][5]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(.75f, .75f);

        block = GamePlay.instance._BlockList[2][6]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(.75f, .75f);

        block = GamePlay.instance._BlockList[3][6]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(.75f, .75f);

        block = GamePlay.instance._BlockList[4][5]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(.75f, .75f);
        // Start2 is started by name on this component.
        StartCoroutine("Start2");
    }

    IEnumerator Start2()
    {
        // The name lookups depend on Instantiate's "(Clone)" suffix on the prefab names.
        Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
        GameObject h = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
        // The Animator is turned off so it no longer drives the box while iTween shrinks it to
        // 0.05 by 0.15 over 0.25 seconds.
        h.GetComponent<Animator>().enabled = false;
        iTween.ScaleTo(h, iTween.Hash("x", .05f, "y", .15f, "time", .25f));

        yield return new WaitForSeconds(.1f);
        // After 0.1 seconds every child of helpRoot is destroyed, including the shrinking box and
        // all step-one masks, while helpRoot stays for step two.
        foreach (Transform child in helpRoot.transform)
        {
            Destroy(child.gameObject);
        }

        // Swiping is cleared both before and after waiting for InputController.canInput, so it is
        // off while step two is built even if it changed during the wait.
        GamePlay.instance.canBeSwiped = false;
        while (!LannoLin.Controllers.InputController.canInput)
        {
            yield return null;
        }
        GamePlay.instance.canBeSwiped = false;

        yield return new WaitForSeconds(.1f);

        // The backdrop is rebuilt exactly as in Start, ending at local z 160.
        GameObject blackBg = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
        blackBg.transform.SetParent(helpRoot.transform);
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(
            blackBg.GetComponent<RectTransform>().anchoredPosition.x
            , blackBg.GetComponent<RectTransform>().anchoredPosition.y
            , 0);

        blackBg.transform.localPosition = new Vector3(blackBg.transform.localPosition.x,
            blackBg.transform.localPosition.y,
            160);
        ///
        /// Help Box
        ///
        GameObject helpDialog = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
        helpDialog.transform.SetParent(helpRoot.transform);
        // The step-two box is smaller (500 by 250) and 30 units lower than in step one. The
        // orientation branch below again replaces its anchored position in LandscapeLeft and
        // Portrait.
        helpDialog.transform.localPosition = new Vector3(0, 320, -7.6f);
        helpDialog.GetComponent<RectTransform>().sizeDelta = new Vector2(500, 250);

        BlackBgHelp.instance.PortraitPosition = new Vector2(-320, 400);
        BlackBgHelp.instance.LandScapePosition = new Vector2(-565, -275);

        if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
        }
        else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
        }
        ///help text
        Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
        // The fresh HelpBox1 clone shows only body text here, with the id "helpMatch_Mixture_2".
        // No title, line or circle is set up in this step.
        helpText.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(425, 200);
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        helpText.setTextWithID("helpMatch_Mixture_2");


        // Step two raises [5][6] and [5][7] as the animated pair, plus [4][7], [6][7] and [1][7].
        // Cell [1][7] is raised in both steps.
        block1 = GamePlay.instance._BlockList[5][6]._Block;
        block1.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -1.33f);
        candy = GamePlay.instance._BlockList[5][6]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.33f);

        maskBg = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -5.5f);


        block2 = GamePlay.instance._BlockList[5][7]._Block;
        block2.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -1.33f);
        candy = GamePlay.instance._BlockList[5][7]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.33f);

        maskBg = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -5.5f);


        block = GamePlay.instance._BlockList[4][7]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -1.33f);
        candy = GamePlay.instance._BlockList[4][7]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.33f);

        maskBg = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);


        block = GamePlay.instance._BlockList[6][7]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -1.33f);
        candy = GamePlay.instance._BlockList[6][7]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.33f);

        maskBg = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);


        block = GamePlay.instance._BlockList[1][7]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -1.33f);
        candy = GamePlay.instance._BlockList[1][7]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.33f);

        maskBg = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);


        //disables collider on blocks
        block = GamePlay.instance._BlockList[4][7]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());

        block = GamePlay.instance._BlockList[6][7]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());

        block = GamePlay.instance._BlockList[4][6]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());

        block = GamePlay.instance._BlockList[6][6]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());

        block = GamePlay.instance._BlockList[5][5]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());

        block = GamePlay.instance._BlockList[1][7]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());

        yield return new WaitForSeconds(0f);
        List<BlockManager> blockViewlist = new List<BlockManager>();
        blockViewlist.Add(GamePlay.instance._BlockList[5][6]);
        blockViewlist.Add(GamePlay.instance._BlockList[5][7]);
        // As in step one, the hand animation runs on BlackBgHelp with the new pair, and swiping
        // comes back one frame later.
        BlackBgHelp.instance.StartCoroutine("HandAnim", blockViewlist);

        yield return new WaitForSeconds(0f);
        GamePlay.instance.canBeSwiped = true;
    }

    /// <summary>
    /// Ends step two: it sets its five raised cells back to z 0, re-adds colliders of 0.75 on the
    /// six stripped cells, then tears the tutorial down through finishThisHelp.
    /// </summary>
    public void finish3Start4()
    {
        BlackBgHelp.instance.BlackBgBlockDisable();

        block = GamePlay.instance._BlockList[5][6]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
        candy = GamePlay.instance._BlockList[5][6]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);

        block = GamePlay.instance._BlockList[5][7]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
        candy = GamePlay.instance._BlockList[5][7]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);


        block = GamePlay.instance._BlockList[4][7]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
        candy = GamePlay.instance._BlockList[4][7]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);


        block = GamePlay.instance._BlockList[6][7]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
        candy = GamePlay.instance._BlockList[6][7]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);


        block = GamePlay.instance._BlockList[1][7]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
        candy = GamePlay.instance._BlockList[1][7]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);


        //enables collider on blocks
        block = GamePlay.instance._BlockList[4][7]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(.75f, .75f);

        block = GamePlay.instance._BlockList[6][7]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(.75f, .75f);

        block = GamePlay.instance._BlockList[4][6]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(.75f, .75f);

        block = GamePlay.instance._BlockList[6][6]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(.75f, .75f);

        block = GamePlay.instance._BlockList[5][5]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(.75f, .75f);

        block = GamePlay.instance._BlockList[1][7]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(.75f, .75f);

        finishThisHelp();
    }

    /// <summary>
    /// Grows the given object to scale 1 over 0.4 seconds. The ignoretimescale option keeps the
    /// tween running even when Time.timeScale is 0.
    /// </summary>
    void EnableOkBtn(GameObject okBtn)
    {
        iTween.ScaleTo(okBtn, iTween.Hash(
            "x", 1
            , "y", 1
            , "time", .4f,

            "ignoretimescale", true));
    }

    void OnEnable()
    {
        // Touch-up and mouse-up both go to one handler, so taps and clicks are treated alike.
        Gesture.onTouchUpE += OnTouchUpEvent;
        Gesture.onMouse1UpE += OnTouchUpEvent;
    }

    void OnDisable()
    {
        // Destroying this component at the end of callMe disables it, so this reset of
        // helpMatchMixtureStage and the unsubscribes below also run then.
        GamePlay.instance.helpMatchMixtureStage = 0;

        Gesture.onTouchUpE -= OnTouchUpEvent;
        Gesture.onMouse1UpE -= OnTouchUpEvent;
    }

    void OnTouchUpEvent(Vector2 pos)
    {
        // The screen position becomes a ray from the board camera. The 2D raycast reaches at most
        // 10 units and, through the mask 1 << 8, hits only objects on layer 8.
        Ray ray = boardCam.ScreenPointToRay(pos);
        RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, 10, (1 << 8));
        // Only a hit whose name is exactly "btnPurple(Clone)" counts; any other hit, or no hit, is
        // ignored.
        if (hit.collider != null && hit.transform.name.Equals("btnPurple(Clone)"))
        {
            // When input is allowed, input is blocked for 0.5 seconds and finishThisHelp runs
            // after the same 0.5 seconds. For example, a tap at time t leads to teardown at t +
            // 0.5.
            if (InputController.canInput)
            {
                InputController.instance.DisableInputForDelay(.5f);
                Invoke("finishThisHelp", .5f);
            }
        }
    }

    /// <summary>
    /// Public entry for ending the tutorial; it starts callMe by name on this component.
    /// </summary>
    public void finishThisHelp()
    {
        StartCoroutine("callMe");
    }

    /// <summary>
    /// Same teardown as the start of Start2, but it also clears helpIsOn and then destroys helpRoot
    /// and this component, so no step follows.
    /// </summary>
    IEnumerator callMe()
    {
        Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
        GameObject h = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
        h.GetComponent<Animator>().enabled = false;
        iTween.ScaleTo(h, iTween.Hash("x", .05f, "y", .15f, "time", .25f));
        // helpIsOn is cleared right away, before the 0.1-second wait and the object removal.
        GamePlay.instance.helpIsOn = false;
        yield return new WaitForSeconds(.1f);
        foreach (Transform child in helpRoot.transform)
        {
            Destroy(child.gameObject);
        }

        // Children are destroyed one by one first, and then helpRoot itself is destroyed.
        Destroy(helpRoot);
        // Removing this component triggers OnDisable, which unsubscribes the gesture handlers and
        // resets the stage counter.
        Destroy(transform.GetComponent<HelpMatchMixture>());
    }
}
