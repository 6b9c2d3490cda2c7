/*
 * Runs a scripted glass-break tutorial on the GamePlay board. Start builds a UI overlay and lifts
 * a fixed set of board cells in front of a dark backdrop, with a mask under each. It removes
 * colliders from neighbouring cells and shows a localized dialog, then hands a two-cell hand
 * animation to BlackBgHelp and enables swiping. finishThisHelp is the exit path: it lowers the
 * lifted cells, restores the removed colliders and starts two coroutines. One coroutine clears the
 * overlay; the other waits for swiping to be re-enabled, then destroys the overlay root and this
 * component. The cell coordinates in Start and finishThisHelp must stay matched, or cells are left
 * raised or without colliders.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using LannoLin.Controllers;
using DG.Tweening;

public class HelpGlassBreak : MonoBehaviour
{
    /// <summary>
    /// Container under the GamePlay UI panel that parents every object this tutorial creates, so
    /// destroying it removes the whole overlay.
    /// </summary>
    GameObject helpRoot;
    /// <summary>
    /// Scratch transforms reused for each cell being lifted or restored; candy is likewise
    /// overwritten for each cell.
    /// </summary>
    Transform block1, block2, block, candy;
    /// <summary>
    /// Holds only the most recently created mask; earlier masks are reached only as children of
    /// helpRoot.
    /// </summary>
    GameObject maskBg;
    /// <summary>
    /// GamePlay component on this same GameObject; its _BlockList is indexed as [a][b] to reach
    /// individual board cells.
    /// </summary>
    GamePlay ccms;

    /// <summary>
    /// Declared as IEnumerator, so Unity runs Start as a coroutine and the yields below can delay
    /// the hand animation and the swipe unlock.
    /// </summary>
    IEnumerator  Start()
    {
        // This component must share a GameObject with GamePlay, otherwise every later _BlockList
        // access throws.
        ccms = transform.GetComponent<GamePlay>();

        helpRoot = new GameObject("HelpGlassBreak");
        helpRoot.AddComponent<RectTransform>();
        helpRoot.transform.SetParent(GameUIController.instance.UICanvas.transform.Find("GamePlay").transform);
        // A local z of -401 places the overlay root well in front of the panel's other content.
        helpRoot.transform.localPosition = new Vector3(0f, 0, -401f);
        helpRoot.transform.localScale = Vector3.one;
        helpRoot.AddComponent<PowerHide>();

        GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
        blackBg.transform.SetParent(helpRoot.transform);
        // The anchored z is zeroed first, then the local z is set to 160, which puts the backdrop
        // behind the lifted cells and masks inside the overlay.
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);
        blackBg.transform.localPosition = new Vector3(blackBg.transform.localPosition.x, blackBg.transform.localPosition.y, 160);

        //first Block
        block1 = ccms._BlockList[2][4]._Block;
        // Moving the block and its candy to z -1.33 brings them forward past the backdrop, so this
        // cell stays visible through the darkening.
        block1.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -1.33f);
        candy = ccms._BlockList[2][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.33f);

        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        // Each lifted cell gets its own mask at the cell's x and y, with z -5.5.
        maskBg.transform.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -5.5f);

        //blockassign
        block2 = ccms._BlockList[1][4]._Block;
        block2.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -1.33f);
        candy = ccms._BlockList[1][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.33f);

        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -5.5f);

        // Cells [2][3] and [2][5] are lifted with their candy but lose their colliders below, so
        // they stay visible without being tappable.
        block = ccms._BlockList[2][3]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -1.33f);
        candy = ccms._BlockList[2][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.33f);

        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

        block = ccms._BlockList[2][5]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -1.33f);
        candy = ccms._BlockList[2][5]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.33f);

        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

        // For [2][2], [3][3] and [3][4] only the block is lifted; their candy keeps its depth.
        block = ccms._BlockList[2][2]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -1.33f);

        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

        block = ccms._BlockList[3][3]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -1.33f);

        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

        block = ccms._BlockList[3][4]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -1.33f);

        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

        // These five cells have their BoxCollider2D removed, which keeps taps off them;
        // finishThisHelp adds a new collider to exactly these five cells.
        block = ccms._BlockList[2][3]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());

        block = ccms._BlockList[2][5]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());

        block = ccms._BlockList[0][4]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());

        block = ccms._BlockList[1][3]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());

        block = ccms._BlockList[1][5]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());

        GameObject helpDialog = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
        helpDialog.transform.SetParent(helpRoot.transform);
        // z -7.6 keeps the dialog in front of the masks at -5.5.
        helpDialog.transform.localPosition = new Vector3(0f, 350f, -7.6f);
        helpDialog.GetComponent<RectTransform>().sizeDelta = new Vector2(550, 250);

        // Both positions are stored on BlackBgHelp before use. Any orientation other than
        // LandscapeLeft or Portrait matches neither branch, so the dialog keeps the local position
        // set above.
        BlackBgHelp.instance.PortraitPosition = new Vector2(-320, 400);
        BlackBgHelp.instance.LandScapePosition = new Vector2(-570f, -320f);
        if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
        }
        else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;			
        }

        Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
        helpText.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(475, 180);
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        helpText.setTextWithID("helpBird2");

		// This overrides the 550x250 size set earlier, so the dialog ends up 370 tall to fit the
		// repositioned text, line and title.
		helpDialog.GetComponent<RectTransform>().sizeDelta = new Vector2(550, 370);
        helpText.transform.localPosition = new Vector3(0, -65, -0.2f);

        GameObject lineObj = helpDialog.transform.Find("line").gameObject;
        lineObj.transform.localPosition = new Vector3(0, 20f, 0);
        lineObj.SetActive(true);

        GameObject helpCircle = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpCircle"));
        helpCircle.transform.SetParent(helpDialog.transform);
        helpCircle.transform.localPosition = new Vector3(-170, 90, 0);

        // Replaces the arrow1 image inside the circle with the cookieman sprite from the
        // ObjectiveCollection_UI sheet.
        helpCircle.transform.Find("arrow1").GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "cookieman");

        GameObject HelpTitle = helpDialog.transform.Find("HelpTitle").gameObject;
        HelpTitle.SetActive(true);
        HelpTitle.GetComponent<RectTransform>().sizeDelta = new Vector2(300, 100);
        HelpTitle.transform.localPosition = new Vector3(60, 90, -0.02f);
        // helpText is reused for the title; the body text was already set, so only the title's id
        // changes here.
        helpText = HelpTitle.GetComponent<Text>();
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        helpText.setTextWithID("helpBird1");

        // A zero-second wait still suspends until a later frame, so the hand animation starts
        // after this frame's layout and Destroy calls.
        yield return new WaitForSeconds(0);


        // The order is [1][4] then [2][4]. The list is passed to HandAnim, which is started by
        // name on BlackBgHelp's instance, so the coroutine runs there rather than on this
        // component.
        List<BlockManager> blockViewlist = new List<BlockManager>();
        blockViewlist.Add(GamePlay.instance._BlockList[1][4]);
        blockViewlist.Add(GamePlay.instance._BlockList[2][4]);

        BlackBgHelp.instance.StartCoroutine("HandAnim", blockViewlist);
        yield return new WaitForSeconds(0);
        // Swiping is unlocked only after the hand animation has been started.
        GamePlay.instance.canBeSwiped = true;
    }

    /// <summary>
    /// Called from outside this class to end the tutorial. It returns every cell lifted in Start to
    /// z 0, adds 0.75x0.75 colliders back to the five cells stripped in Start, and then starts the
    /// teardown coroutines.
    /// </summary>
    public void finishThisHelp()
    {
        BlackBgHelp.instance.BlackBgBlockDisable();


        // Cells [2][4], [1][4], [2][3] and [2][5] had their candy lifted too, so both the block
        // and the candy go back to z 0.
        block = ccms._BlockList[2][4]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = ccms._BlockList[2][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

        block = ccms._BlockList[1][4]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = ccms._BlockList[1][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

        block = ccms._BlockList[2][3]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = ccms._BlockList[2][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

        block = ccms._BlockList[2][5]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = ccms._BlockList[2][5]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

        // These three cells had only their block lifted, so only the block is reset.
        block = ccms._BlockList[2][2]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);

        block = ccms._BlockList[3][3]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);

        block = ccms._BlockList[3][4]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);

        block = ccms._BlockList[2][3]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        // The new collider is sized to 0.75x0.75 in the block's local units.
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        block = ccms._BlockList[2][5]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        block = ccms._BlockList[0][4]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        block = ccms._BlockList[1][3]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        block = ccms._BlockList[1][5]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);


        // Both coroutines start in the same frame: callMe removes the visuals at once while
        // finishThisHelpEnd waits on the swipe flag.
        StartCoroutine("callMe");


        StartCoroutine("finishThisHelpEnd");
    }
    /// <summary>
    /// Destroys the backdrop and shrinks the dialog to 0.05x0.15 over 0.25 s. After 0.1 s, before
    /// the tween ends, it destroys every overlay child but leaves helpRoot itself.
    /// </summary>
    IEnumerator callMe()
    {
        // These lookups rely on Unity's "(Clone)" suffix for instantiated objects; if no child has
        // that name, the chained .gameObject access throws.
        Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
        GameObject h = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
        // The dialog's Animator is disabled so that only the tween drives its scale.
        h.GetComponent<Animator>().enabled = false;
        iTween.ScaleTo(h, iTween.Hash("x", 0.05f, "y", 0.15f, "time", 0.25f));
        yield return new WaitForSeconds(0.1f);
        // Destroy is deferred to the end of the frame, so destroying children while iterating over
        // helpRoot does not disturb the loop.
        foreach (Transform child in helpRoot.transform)
        {
            Destroy(child.gameObject);
        }
    }

    IEnumerator finishThisHelpEnd()
    {
        // canBeSwiped is cleared and then polled every frame, so the coroutine waits until other
        // code sets it true again.
        GamePlay.instance.canBeSwiped = false;

        while (!GamePlay.instance.canBeSwiped)
        {
            yield return null;
        }

        GamePlay.instance.helpIsOn = false;
        // After help is switched off, swiping is blocked for 0.1 s before being re-enabled.
        GamePlay.instance.canBeSwiped = false;
        yield return new WaitForSeconds(0.1f);
        GamePlay.instance.canBeSwiped = true;

        // Destroy is deferred, so the line after it still runs and resets the stage counter to 0
        // in this same frame.
        Destroy(helpRoot);
        Destroy(transform.GetComponent<HelpGlassBreak>());
        GamePlay.instance.helpGlassBreakStage = 0;
    }
}
