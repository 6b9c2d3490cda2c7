/*
 * Runs a one-off tutorial over the gameplay board. It builds a temporary UI root holding a dark
 * backdrop, per-cell masks and a localized dialog, lifts four board cells in front of the backdrop
 * and strips colliders from five cells. It then has BlackBgHelp play a hand animation over two
 * cells and enables swiping. Outside code must later call finish1Start2, which puts the lifted
 * cells back at z 0, restores the colliders and starts Start2. Start2 shrinks the dialog, destroys
 * the root and removes this component. helpRoot is the state that ties the setup to the teardown.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI; 

public class HelpFiveLayer : MonoBehaviour
{
    Transform block;
    Transform candy;
    GameObject maskBg;
    GameObject helpRoot;
    private Transform block1;
    private Transform block2;
    private Camera boardCam;
    /// <summary>
    /// Unity runs Start as a coroutine because it returns IEnumerator. Everything before the first
    /// yield happens in the first frame, so the board's _BlockList must already be filled when this
    /// component starts.
    /// </summary>
    IEnumerator Start()
    {
        boardCam = GameObject.Find("Camera-Gameplay").GetComponent<Camera>();
        // Points the shared GamePlay.instance at the GamePlay on this same GameObject, so this
        // component has to sit beside it. Otherwise instance becomes null and every _BlockList
        // lookup below throws.
        GamePlay.instance = transform.GetComponent<GamePlay>();
        helpRoot = new GameObject("HelpFiveLayer");
        helpRoot.AddComponent<RectTransform>();
        // Everything the tutorial creates is parented under this root, beneath the canvas child
        // named GamePlay, so Start2 can remove it all from one place.
        helpRoot.transform.SetParent(GameUIController.instance.UICanvas.transform.Find("GamePlay").transform);
        helpRoot.transform.localPosition = new Vector3(0, 0, -401);
        helpRoot.transform.localScale = Vector3.one;
        helpRoot.AddComponent<PowerHide>();

        GameObject blackBg = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
        blackBg.transform.SetParent(helpRoot.transform);
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(
            blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);

        // The inner BlackBg is set to local z -1.1, and the backdrop as a whole ends at local z
        // 160.
        Vector3 blackBg1 = blackBg.transform.Find("BlackBg").localPosition;
        blackBg.transform.Find("BlackBg").localPosition = new Vector3(blackBg1.x, blackBg1.y, -1.1f);
        blackBg.transform.localPosition = new Vector3(blackBg.transform.localPosition.x, blackBg.transform.localPosition.y, 160);
        // Each highlighted cell has its block and candy moved to z -2 so they draw in front of the
        // backdrop. Each also gets its own BgBoxMask at the cell's x,y with z -5.5. The four cells
        // are [2][5], [3][5], [3][6] and [4][5].
        block1 = GamePlay.instance._BlockList[2][5]._Block;
        block1.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -2f);
        candy = GamePlay.instance._BlockList[2][5]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2f);


        // maskBg is overwritten for each new mask, so only the last one stays referenced. All of
        // them are still removed through helpRoot at teardown.
        maskBg = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -5.5f);

        block2 = GamePlay.instance._BlockList[3][5]._Block;
        block2.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -2f);
        candy = GamePlay.instance._BlockList[3][5]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2f);

        maskBg = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -5.5f);

        block = GamePlay.instance._BlockList[3][6]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2f);
        candy = GamePlay.instance._BlockList[3][6]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2f);

        maskBg = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

        block = GamePlay.instance._BlockList[4][5]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2f);
        candy = GamePlay.instance._BlockList[4][5]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2f);

        maskBg = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

        // Deleting the BoxCollider2D stops 2D physics queries from hitting these five cells. The
        // swipe pair [3][5] and [3][6] keeps its colliders, and finish1Start2 re-adds all five
        // removed ones.
        block = GamePlay.instance._BlockList[2][5]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[2][6]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[3][7]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[4][5]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[4][6]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());

        GameObject helpDialog = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
        helpDialog.transform.SetParent(helpRoot.transform);
        // This local position stays only when the orientation is neither LandscapeLeft nor
        // Portrait, because those two cases overwrite the anchored position below.
        helpDialog.transform.localPosition = new Vector3(0, 350, -7.6f);
        helpDialog.GetComponent<RectTransform>().sizeDelta = new Vector2(550, 330);
        float screenAspect = (float)Screen.height / (float)Screen.width;
        if (screenAspect > 1.9f)
        {
            BlackBgHelp.instance.PortraitPosition = new Vector2(-330, 360);
        }
        else
        {
            BlackBgHelp.instance.PortraitPosition = new Vector2(-330, 360);
        }
        // The anchors are stored on BlackBgHelp.instance as well as applied here: portrait (-330,
        // 360) and landscape (-230, -350).
        BlackBgHelp.instance.LandScapePosition = new Vector2(-230, -350);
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

        // LocaleText_uGUI is attached before the text is set from a locale key. The title below
        // repeats the same pattern with its own key.
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        helpText.setTextWithID("5LayerObjectHelp");
        GameObject lineObj = helpDialog.transform.Find("line").gameObject;
        lineObj.transform.localPosition = new Vector3(0, 70, 0);
        lineObj.SetActive(true);
        GameObject HelpTitle = helpDialog.transform.Find("HelpTitle").gameObject;
        HelpTitle.SetActive(true);
        HelpTitle.GetComponent<RectTransform>().sizeDelta = new Vector2(450, 50);
        HelpTitle.transform.localPosition = new Vector3(0, 110, -0.02f);
        helpText = HelpTitle.GetComponent<Text>();
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        helpText.setTextWithID("5LayerObjectName");

        // WaitForSeconds(0) still suspends the coroutine, so the hand animation starts on a later
        // frame than the setup above.
        yield return new WaitForSeconds(0);
        List<BlockManager> blockViewlist = new List<BlockManager>();
        blockViewlist.Add(GamePlay.instance._BlockList[3][5]);
        blockViewlist.Add(GamePlay.instance._BlockList[3][6]);
        // HandAnim is started by name on BlackBgHelp, so it runs on that object and receives the
        // two-cell list as its single argument, in the order [3][5] then [3][6].
        BlackBgHelp.instance.StartCoroutine("HandAnim", blockViewlist);
        yield return new WaitForSeconds(0f);

        // Swiping is enabled only after the hand animation has started and one more frame has
        // passed.
        GamePlay.instance.canBeSwiped = true;
    }

    /// <summary>
    /// Undoes Start's board changes. It releases BlackBgHelp's block, returns the four lifted cells
    /// to z 0 and adds a 0.75 by 0.75 BoxCollider2D to each of the five stripped cells, then hands
    /// off to Start2. Start must have run first, since Start2 looks up objects under helpRoot.
    /// </summary>
    public void finish1Start2()
    {
        BlackBgHelp.instance.BlackBgBlockDisable();
        block = GamePlay.instance._BlockList[2][5]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0); 
        candy = GamePlay.instance._BlockList[2][5]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
        block = GamePlay.instance._BlockList[3][5]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0); 
        candy = GamePlay.instance._BlockList[3][5]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
        block = GamePlay.instance._BlockList[3][6]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y,0);
        candy = GamePlay.instance._BlockList[3][6]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
        block = GamePlay.instance._BlockList[4][5]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = GamePlay.instance._BlockList[4][5]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
        block = GamePlay.instance._BlockList[2][5]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = GamePlay.instance._BlockList[2][6]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = GamePlay.instance._BlockList[3][7]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = GamePlay.instance._BlockList[4][5]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = GamePlay.instance._BlockList[4][6]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        StartCoroutine("Start2");
    }

    /// <summary>
    /// The backdrop and dialog are found by Unity's default "(Clone)" instance names. The dialog's
    /// Animator is switched off so it cannot fight the iTween scale, which shrinks the dialog to
    /// 0.05 by 0.15 over 0.25 seconds.
    /// </summary>
    IEnumerator Start2()
    {
        Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
        GameObject h = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
        h.GetComponent<Animator>().enabled = false;
        iTween.ScaleTo(h, iTween.Hash("x", 0.05f, "y", 0.15f, "time", 0.25f));
        GamePlay.instance.helpIsOn = false;
        // After 0.1 seconds, before the 0.25 second shrink ends, the children of helpRoot and the
        // root itself are destroyed.
        yield return new WaitForSeconds(0.1f);
        // The loop variable named transform hides the component's own transform only inside the
        // loop. The last statement uses the component's transform again.
        foreach (Transform transform in helpRoot.transform)
        {
            Destroy(transform.gameObject);
        }
        Destroy(helpRoot);
        // Removing this component ends the tutorial. Start runs again only if a new instance is
        // added.
        Destroy(transform.GetComponent<HelpFiveLayer>());
    }
}
