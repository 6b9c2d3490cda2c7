/*
 * Runs a one-off tutorial for a slicer piece on the gameplay board. It creates a temporary UI root
 * under the canvas that holds a dark backdrop, one mask per highlighted cell and a localized
 * dialog. It lifts six cells in front of the backdrop, removes colliders from six cells, then has
 * BlackBgHelp play a hand animation over two cells before enabling swiping. Outside code must
 * later call finish1Start2, which returns the cells to z 0, re-adds the colliders and starts
 * Start2. Start2 shrinks the dialog and destroys the root along with this component. helpRoot
 * carries everything the teardown needs to find.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI; 

public class HelpFruitSlicer : MonoBehaviour
{
    Transform block;
    Transform candy;
    GameObject maskBg;
    GameObject helpRoot;
    private Transform block1;
    private Transform block2;
    private Camera boardCam;
    /// <summary>
    /// Start returns IEnumerator, so Unity runs it as a coroutine. The board's _BlockList must
    /// already be populated when it begins, because the first frame reads cells from it directly.
    /// </summary>
    IEnumerator Start()
    {
        boardCam = GameObject.Find("Camera-Gameplay").GetComponent<Camera>();
        // GamePlay.instance is pointed at the GamePlay on this same GameObject. This component
        // must be attached beside it, or instance becomes null and every later cell lookup throws.
        GamePlay.instance = transform.GetComponent<GamePlay>();
        helpRoot = new GameObject("HelpFruitSlicer");
        helpRoot.AddComponent<RectTransform>();
        // Parenting every created object under this root, inside the canvas child named GamePlay,
        // lets Start2 delete the whole tutorial in one pass.
        helpRoot.transform.SetParent(GameUIController.instance.UICanvas.transform.Find("GamePlay").transform);
        helpRoot.transform.localPosition = new Vector3(0, 0, -401);
        helpRoot.transform.localScale = Vector3.one;
        helpRoot.AddComponent<PowerHide>();

        GameObject blackBg = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
        blackBg.transform.SetParent(helpRoot.transform);
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(
            blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);

        // The inner BlackBg ends at local z -1.1, and the backdrop as a whole is then pushed to
        // local z 160.
        Vector3 blackBg1 = blackBg.transform.Find("BlackBg").localPosition;
        blackBg.transform.Find("BlackBg").localPosition = new Vector3(blackBg1.x, blackBg1.y, -1.1f);
        blackBg.transform.localPosition = new Vector3(blackBg.transform.localPosition.x, blackBg.transform.localPosition.y, 160);
        // Each highlighted cell has its block and candy moved to z -2 so they sit in front of the
        // backdrop. Each also gets a BgBoxMask under helpRoot at the cell's x,y with z -5.5. The
        // six cells are [0][4], [1][4], [2][4], [2][5], [3][4] and [4][4].
        block1 = GamePlay.instance._BlockList[0][4]._Block;
        block1.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -2f);
        candy = GamePlay.instance._BlockList[0][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2f);


        // maskBg holds only the most recent mask. Every mask is still destroyed through helpRoot
        // when the tutorial ends.
        maskBg = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -5.5f);

        block2 = GamePlay.instance._BlockList[1][4]._Block;
        block2.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -2f);
        candy = GamePlay.instance._BlockList[1][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2f);

        maskBg = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -5.5f);

        block = GamePlay.instance._BlockList[2][4]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2f);
        candy = GamePlay.instance._BlockList[2][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2f);

        maskBg = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

        block = GamePlay.instance._BlockList[2][5]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2f);
        candy = GamePlay.instance._BlockList[2][5]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2f);

        maskBg = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

        block = GamePlay.instance._BlockList[3][4]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2f);
        candy = GamePlay.instance._BlockList[3][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2f);

        maskBg = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

        block = GamePlay.instance._BlockList[4][4]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2f);
        candy = GamePlay.instance._BlockList[4][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2f);

        maskBg = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

        // Removing BoxCollider2D takes these six cells out of 2D physics hit tests. The swipe pair
        // [2][4] and [2][5] keeps its colliders, as do the lifted cells [0][4] and [4][4].
        // finish1Start2 adds a collider back to each of the six.
        block = GamePlay.instance._BlockList[1][4]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[1][5]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[2][3]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[2][6]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[3][4]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[3][5]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());

        GameObject helpDialog = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
        helpDialog.transform.SetParent(helpRoot.transform);
        // This local position is kept only when the orientation is neither LandscapeLeft nor
        // Portrait, since those two cases replace the anchored position just below.
        helpDialog.transform.localPosition = new Vector3(0, 350, -7.6f);
        helpDialog.GetComponent<RectTransform>().sizeDelta = new Vector2(550, 330);
        float screenAspect = (float)Screen.height / (float)Screen.width;
        if (screenAspect > 1.9f)
        {
            BlackBgHelp.instance.PortraitPosition = new Vector2(-330, 400);
        }
        else
        {
            BlackBgHelp.instance.PortraitPosition = new Vector2(-330, 400);
        }
        // Both anchors are written to BlackBgHelp.instance and one is applied here. For this
        // tutorial the portrait anchor is (-330, 400) and the landscape anchor is (-230, -350).
        BlackBgHelp.instance.LandScapePosition = new Vector2(-230, -350);
        // Only LandscapeLeft and Portrait are matched. LandscapeRight or PortraitUpsideDown leave
        // the dialog at the local position set above.
        if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
        }
        else if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
        }

        Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
        helpText.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -40);
        helpText.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(450, 200);

        // The LocaleText_uGUI component is attached before the body text is filled from its locale
        // key. The title is handled the same way with its own key.
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        helpText.setTextWithID("CakeSlicerHelp");
        GameObject lineObj = helpDialog.transform.Find("line").gameObject;
        lineObj.transform.localPosition = new Vector3(0, 70, 0);
        lineObj.SetActive(true);
        GameObject HelpTitle = helpDialog.transform.Find("HelpTitle").gameObject;
        HelpTitle.SetActive(true);
        HelpTitle.GetComponent<RectTransform>().sizeDelta = new Vector2(450, 50);
        HelpTitle.transform.localPosition = new Vector3(0, 110, -0.02f);
        helpText = HelpTitle.GetComponent<Text>();
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        helpText.setTextWithID("CakeSliceName");

        // Even a zero-second WaitForSeconds suspends the coroutine, so the hand animation begins
        // on a later frame than the board and dialog setup.
        yield return new WaitForSeconds(0);
        List<BlockManager> blockViewlist = new List<BlockManager>();
        blockViewlist.Add(GamePlay.instance._BlockList[2][5]);
        blockViewlist.Add(GamePlay.instance._BlockList[2][4]);
        // HandAnim is started by name, so it runs on BlackBgHelp's object and takes the list as
        // its one argument. The cells are listed as [2][5] then [2][4], and that is the order the
        // animation receives them.
        BlackBgHelp.instance.StartCoroutine("HandAnim", blockViewlist);
        yield return new WaitForSeconds(0f);

        // Swiping is turned on only after the hand animation has been started and another frame
        // has passed.
        GamePlay.instance.canBeSwiped = true;
    }

    /// <summary>
    /// Reverses Start's changes to the board. It releases BlackBgHelp's block, returns all six
    /// lifted cells' blocks and candies to z 0, and adds a 0.75 by 0.75 BoxCollider2D to each of
    /// the six cells that lost one. It then starts Start2 by name. Start must have completed its
    /// setup first, because Start2 looks up objects under helpRoot.
    /// </summary>
    public void finish1Start2()
    {
        BlackBgHelp.instance.BlackBgBlockDisable();
        block = GamePlay.instance._BlockList[0][4]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = GamePlay.instance._BlockList[0][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
        block = GamePlay.instance._BlockList[1][4]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = GamePlay.instance._BlockList[1][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
        block = GamePlay.instance._BlockList[2][4]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = GamePlay.instance._BlockList[2][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
        block = GamePlay.instance._BlockList[2][5]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = GamePlay.instance._BlockList[2][5]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
        block = GamePlay.instance._BlockList[3][4]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0); 
        candy = GamePlay.instance._BlockList[3][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
        block = GamePlay.instance._BlockList[4][4]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0); 
        candy = GamePlay.instance._BlockList[4][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
        block = GamePlay.instance._BlockList[1][4]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = GamePlay.instance._BlockList[1][5]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = GamePlay.instance._BlockList[2][3]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = GamePlay.instance._BlockList[2][6]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = GamePlay.instance._BlockList[3][4]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = GamePlay.instance._BlockList[3][5]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        StartCoroutine("Start2");
    }

    /// <summary>
    /// The backdrop and the dialog are located through Unity's default "(Clone)" instance names.
    /// Disabling the dialog's Animator keeps it from overriding the iTween scale to 0.05 by 0.15
    /// over 0.25 seconds.
    /// </summary>
    IEnumerator Start2()
    {
        Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
        GameObject h = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
        h.GetComponent<Animator>().enabled = false;
        iTween.ScaleTo(h, iTween.Hash("x", 0.05f, "y", 0.15f, "time", 0.25f));
        // helpIsOn is cleared at the start of teardown, before the wait, so other code sees help
        // as off while the dialog is still shrinking.
        GamePlay.instance.helpIsOn = false;
        // After 0.1 seconds, which is before the 0.25 second shrink completes, the root's children
        // and the root itself are destroyed.
        yield return new WaitForSeconds(0.1f);
        // Inside this loop, the variable named transform hides the component's own transform. The
        // last statement refers to the component's transform again.
        foreach (Transform transform in helpRoot.transform)
        {
            Destroy(transform.gameObject);
        }
        Destroy(helpRoot);
        // Removing this component ends the tutorial on the GamePlay object. A new instance would
        // have to be added for Start to run again.
        Destroy(transform.GetComponent<HelpFruitSlicer>());
    }
}
