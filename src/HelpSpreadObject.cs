/*
 * Runs a scripted help step on a gameplay board. Start builds a UI overlay under the canvas, lifts
 * eight grid cells and their candies in depth with a mask behind each, and removes the colliders
 * of five cells so only some cells respond. It then shows a localized dialog, starts a hand
 * animation over cells [2][4] and [3][4], and enables swiping. finish1Start2 undoes the depth and
 * collider changes and starts Start2, which shrinks the dialog and destroys the overlay and this
 * component. finish1Start2 relies on Start having completed, because it re-adds the colliders that
 * Start destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LannoLin;
using LannoLin.Controllers;

public class HelpSpreadObject : MonoBehaviour
{

    /// <summary>
    /// Scratch reference reused for each cell's block transform in turn, so after any method it
    /// only holds the last cell touched.
    /// </summary>
    Transform block;
    /// <summary>
    /// Scratch reference for the candy transform of the cell currently being adjusted.
    /// </summary>
    Transform candy;
    /// <summary>
    /// Holds only the most recently instantiated mask; the earlier masks are reachable only as
    /// children of helpRoot.
    /// </summary>
    GameObject maskBg;
    /// <summary>
    /// Parent of every overlay object created here, so Start2 can tear them all down by walking its
    /// children.
    /// </summary>
    GameObject helpRoot;
    /// <summary>
    /// Block transforms of cells [2][4] and [3][3], the first two highlighted cells.
    /// </summary>
    Transform block1;
    Transform block2;
    Camera boardCam;
    // Use this for initialization
    IEnumerator Start()
    {
        // Throws if no object named "Camera-Gameplay" exists or it has no Camera component.
        boardCam = GameObject.Find("Camera-Gameplay").GetComponent<Camera>();

        // Replaces the shared GamePlay instance with the component on this same GameObject, so
        // both components must sit on one object for the grid lookups below to work.
        GamePlay.instance = this.transform.GetComponent<GamePlay>();
        helpRoot = new GameObject("HelpSpreadObject");
        helpRoot.AddComponent<RectTransform>();
        // Requires a child named "GamePlay" under the UI canvas; Find returns null otherwise and
        // this line throws.
        helpRoot.transform.SetParent(GameUIController.instance.UICanvas.transform.Find("GamePlay").transform);
        // A z of -401 places the overlay root in depth relative to the rest of the GamePlay UI.
        helpRoot.transform.localPosition = new Vector3(0, 0, -401);
        helpRoot.transform.localScale = Vector3.one;
        helpRoot.AddComponent<PowerHide>();

        GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
        blackBg.transform.SetParent(helpRoot.transform);
        // Keeps the prefab's anchored x and y and only forces the anchored z to 0.
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0f);
        var blackBg1 = blackBg.transform.Find("BlackBg").localPosition;
        blackBg.transform.Find("BlackBg").localPosition = new Vector3(blackBg1.x, blackBg1.y, -1.1f); ;
        // The child BlackBg is pushed to z -1.1 and the whole background to local z 160. Together
        // with blocks at -2, masks at -5.5 and the dialog at -7.6, this sets the depth order of
        // the overlay.
        blackBg.transform.localPosition = new Vector3(blackBg.transform.localPosition.x, blackBg.transform.localPosition.y, 160);

        // Each highlighted cell follows the same pattern: block and candy go to z -2, and a
        // BgBoxMask is placed at the block's x and y with z -5.5. finish1Start2 resets the same
        // eight cells to z 0.
        block1 = GamePlay.instance._BlockList[2][4]._Block;
        block1.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -2);
        candy = GamePlay.instance._BlockList[2][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2);
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);//2,4
        maskBg.transform.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -5.5f); ;

        block2 = GamePlay.instance._BlockList[3][3]._Block;
        block2.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -2);
        candy = GamePlay.instance._BlockList[3][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2);
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);//3, 3
        maskBg.transform.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -5.5f); ;

        block = GamePlay.instance._BlockList[3][4]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
        candy = GamePlay.instance._BlockList[3][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2);
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);//3, 4
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f); ;


        block = GamePlay.instance._BlockList[3][5]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
        candy = GamePlay.instance._BlockList[3][5]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2);
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);//3, 5
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f); ;

        block = GamePlay.instance._BlockList[4][2]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
        candy = GamePlay.instance._BlockList[4][2]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2);
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);//4,2
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f); ;


        block = GamePlay.instance._BlockList[4][3]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
        candy = GamePlay.instance._BlockList[4][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2);
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);//4,3
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f); ;


        block = GamePlay.instance._BlockList[4][4]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
        candy = GamePlay.instance._BlockList[4][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2);
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);//4, 4
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f); ;

        block = GamePlay.instance._BlockList[4][5]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
        candy = GamePlay.instance._BlockList[4][5]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2);
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);//4,5
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f); ;


        // These five cells lose their BoxCollider2D. Each sits one index away from [2][4] or
        // [3][4]; [4][4] keeps its collider. finish1Start2 re-adds a collider to exactly these
        // five.
        block = GamePlay.instance._BlockList[1][4]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());

        block = GamePlay.instance._BlockList[2][3]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());

        block = GamePlay.instance._BlockList[2][5]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());

        block = GamePlay.instance._BlockList[3][3]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());

        block = GamePlay.instance._BlockList[3][5]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());




        // Dialog starts at local (0, 350, -7.6); its anchored position is then overwritten below
        // only when the orientation is LandscapeLeft or Portrait.
        GameObject helpDialog = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
        helpDialog.transform.SetParent(helpRoot.transform);
        helpDialog.transform.localPosition = new Vector3(0, 350, -7.6f);
        helpDialog.GetComponent<RectTransform>().sizeDelta = new Vector2(550, 300);

        //position finding 
        float screenAspect = (float)Screen.height / (float)Screen.width;
        // Height over width decides the portrait offset. For example, 2340/1080 ≈ 2.17 is above
        // 1.9, giving y 450; 1920/1080 ≈ 1.78 is not, giving y 300.
        if (screenAspect > 1.9)
        {
            BlackBgHelp.instance.PortraitPosition = new Vector2(-330, 450);
        }
        else
        {
            BlackBgHelp.instance.PortraitPosition = new Vector2(-330, 300);
        }
        BlackBgHelp.instance.LandScapePosition = new Vector2(-250, -340);
        // Any other orientation leaves the dialog at the local position set above.
        if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
        }
        else if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
        }







        // Find returns null if the prefab lacks a "HelpText" child, and the next line then throws.
        Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
        helpText.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -40);
        helpText.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(450, 200);
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        // The text is set through the id "SpreadingObjectHelp" once a LocaleText_uGUI component is
        // on the object.
        helpText.setTextWithID("SpreadingObjectHelp");
        GameObject lineObj = helpDialog.transform.Find("line").gameObject;
        lineObj.transform.localPosition = new Vector3(0, 70, 0);
        lineObj.SetActive(true);
        GameObject HelpTitle = helpDialog.transform.Find("HelpTitle").gameObject;
        HelpTitle.SetActive(true);
        HelpTitle.GetComponent<RectTransform>().sizeDelta = new Vector2(450, 50);
        HelpTitle.transform.localPosition = new Vector3(0, 100, -0.02f);
        // helpText is reused here to point at the title's Text, which gets its own LocaleText_uGUI
        // and the id "SpreadingObjectName".
        helpText = HelpTitle.GetComponent<Text>();
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        helpText.setTextWithID("SpreadingObjectName");
        // Suspends the coroutine so the hand animation starts on a later frame, after the dialog
        // setup above.
        yield return new WaitForSeconds(0);


        List<BlockManager> blockViewlist = new List<BlockManager>();
        blockViewlist.Add(GamePlay.instance._BlockList[2][4]);
        blockViewlist.Add(GamePlay.instance._BlockList[3][4]);
        // Starting by name passes the list as the single argument; the string must match a
        // coroutine method on BlackBgHelp.
        BlackBgHelp.instance.StartCoroutine("HandAnim", blockViewlist);

        yield return new WaitForSeconds(0);

        // Swiping is turned on only at the end, after the overlay, masks and collider changes are
        // all in place.
        GamePlay.instance.canBeSwiped = true;
    }
    /// <summary>
    /// Undoes Start's board changes and then begins teardown. It must run after Start has finished,
    /// since it puts back the colliders Start removed.
    /// </summary>
    public void finish1Start2()
    {
        // BlackBgBlockDisable is called on BlackBgHelp before any cell is reset.
        BlackBgHelp.instance.BlackBgBlockDisable();

        // Resets z to 0 for the same eight cells Start lifted to -2. Cells left out here would
        // stay at the raised depth.
        block = GamePlay.instance._BlockList[2][4]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = GamePlay.instance._BlockList[2][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);


        block = GamePlay.instance._BlockList[3][3]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = GamePlay.instance._BlockList[3][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

        block = GamePlay.instance._BlockList[3][4]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = GamePlay.instance._BlockList[3][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

        block = GamePlay.instance._BlockList[3][5]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = GamePlay.instance._BlockList[3][5]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

        block = GamePlay.instance._BlockList[4][2]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = GamePlay.instance._BlockList[4][2]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);


        block = GamePlay.instance._BlockList[4][3]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = GamePlay.instance._BlockList[4][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);


        block = GamePlay.instance._BlockList[4][4]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = GamePlay.instance._BlockList[4][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

        block = GamePlay.instance._BlockList[4][5]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = GamePlay.instance._BlockList[4][5]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);


        // New colliders are sized 0.75 by 0.75 in the block's local units; GetComponent finds the
        // collider just added because Start destroyed the old one.
        block = GamePlay.instance._BlockList[1][4]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        block = GamePlay.instance._BlockList[2][3]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        block = GamePlay.instance._BlockList[2][5]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        block = GamePlay.instance._BlockList[3][3]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        block = GamePlay.instance._BlockList[3][5]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        // Start2 runs as a coroutine so it can wait between shrinking the dialog and destroying
        // it.
        StartCoroutine("Start2");

    }
    /// <summary>
    /// Tears down the overlay. It depends on Unity's default "(Clone)" suffix to find the
    /// instantiated prefabs by name under helpRoot.
    /// </summary>
    IEnumerator Start2()
    {
        // The dark background is removed at once; the dialog is left in place to shrink.
        Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);

        var h = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
        // The Animator is turned off so it stops writing to the dialog while iTween changes its
        // scale.
        h.GetComponent<Animator>().enabled = false;
        // Shrinks the dialog to x 0.05 and y 0.15 over 0.25 seconds.
        iTween.ScaleTo(h, iTween.Hash("x", 0.05f, "y", 0.15f, "time", 0.25f));
        GamePlay.instance.helpIsOn = false;

        // Teardown begins 0.1 seconds later, while the 0.25-second shrink is still running.
        yield return new WaitForSeconds(0.1f);


        // Destroy is deferred to the end of the frame, so the children stay in the transform while
        // this loop walks them.
        foreach (Transform t in helpRoot.transform)
        {
            Destroy(t.gameObject);
        }
        Destroy(helpRoot);
        // Removing this component means finish1Start2 and Start2 cannot be reached again through
        // this instance.
        Destroy(this.transform.GetComponent<HelpSpreadObject>());
    }
}
