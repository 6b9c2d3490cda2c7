/*
 * Runs one scripted help step on the game board. Start builds an overlay under the canvas's
 * GamePlay child and raises cell [1][3] and row 2, columns 1 to 5, with their candies in front of
 * a dark background, putting a mask behind each one. It then removes colliders from nearby cells,
 * shows a localized dialog, starts a hand animation over [1][3] and [2][3], and allows swiping.
 * The public finish1Start2, which nothing in this class calls, restores the depths and colliders
 * and starts two coroutines. callMe clears the overlay, while finishThisHelp waits on GamePlay's
 * swipe flag before it destroys the root and this component and resets helpObjectBreakStage.
 */
using LannoLin.Controllers;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HelpObjectBreak : MonoBehaviour
{
    /// <summary>
    /// Scratch reference, reassigned to each cell's block in turn in both Start and finish1Start2,
    /// so only its latest value means anything.
    /// </summary>
    private Transform block;
    private Transform candy;
    /// <summary>
    /// Holds only the most recently created mask; every mask is parented under helpRoot, which is
    /// how they are torn down together.
    /// </summary>
    private GameObject maskBg;
    /// <summary>
    /// Root of everything this step creates; destroying it removes the dark background, the masks
    /// and the dialog at once.
    /// </summary>
    private GameObject helpRoot;
    /// <summary>
    /// GamePlay component on this same GameObject, used for the board grid in Start and
    /// finish1Start2.
    /// </summary>
    private GamePlay ccms;
    /// <summary>
    /// Cells [1][3] and [2][3], the pair the hand animation points at; neither loses its collider.
    /// </summary>
    private Transform block1, block2;

    /// <summary>
    /// start of Help
    /// </summary>
    IEnumerator Start()
    {
        // Start is an IEnumerator, so Unity runs it as a coroutine: the setup finishes in the
        // first frame and the yields below push the hand animation and the swipe unlock into later
        // frames.
        ccms = transform.GetComponent<GamePlay>();
        helpRoot = new GameObject("HelpObjectBreak");
        helpRoot.AddComponent<RectTransform>();
        // Find needs a child named GamePlay under the canvas; a null result would throw on
        // .transform here.
        helpRoot.transform.SetParent(GameUIController.instance.UICanvas.transform.Find("GamePlay").transform);
        helpRoot.transform.localPosition = new Vector3(0, 0, -390);
        helpRoot.transform.localScale = Vector3.one;
        helpRoot.AddComponent<PowerHide>();

        GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
        blackBg.transform.SetParent(helpRoot.transform);
        // Both assignments set the background's z, and the second one, local z 160, is the one
        // that stays.
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);
        blackBg.transform.localPosition = new Vector3(blackBg.transform.localPosition.x, blackBg.transform.localPosition.y, 160);

        // Every raised cell follows the same three steps: its block goes to z -1.33, its candy
        // goes to the same z, and a BgBoxMask is placed under helpRoot at the block's x and y with
        // z -5.5. finish1Start2 later sets the block and candy back to z 0.
        block1 = ccms._BlockList[1][3]._Block;
        block1.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -1.33f);
        candy = ccms._BlockList[1][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.33f);
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -5.5f);

        block2 = ccms._BlockList[2][3]._Block;
        block2.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -1.33f);
        candy = ccms._BlockList[2][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.33f);
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -5.5f);

        // Columns 1, 2, 4 and 5 of row 2 complete the run around [2][3], so the whole stretch from
        // column 1 to column 5 is raised.
        block = ccms._BlockList[2][1]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -1.33f);
        candy = ccms._BlockList[2][1]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.33f);
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

        block = ccms._BlockList[2][2]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -1.33f);
        candy = ccms._BlockList[2][2]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.33f);
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

        block = ccms._BlockList[2][4]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -1.33f);
        candy = ccms._BlockList[2][4]._Candy.transform;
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

        // Colliders come off row 2's other raised cells and off [1][2], [1][4] and [3][3], which
        // leaves [1][3] and [2][3] as the only raised cells that still carry one. Destroy takes
        // effect at the end of the frame, and finish1Start2 re-adds all seven.
        block = ccms._BlockList[2][1]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = ccms._BlockList[2][2]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = ccms._BlockList[2][4]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = ccms._BlockList[2][5]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = ccms._BlockList[1][2]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = ccms._BlockList[1][4]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = ccms._BlockList[3][3]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        // The dialog starts at local (0, 350) with a size of 550 by 250, and the orientation check
        // below may then replace its anchored position.
        GameObject helpDialog = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));        
        helpDialog.transform.SetParent(helpRoot.transform);
        helpDialog.transform.localPosition = new Vector3(0, 350, -7.6f);
        helpDialog.GetComponent<RectTransform>().sizeDelta = new Vector2(550, 250f);
        // Both positions are written to the BlackBgHelp singleton and then read back from it to
        // place this dialog.
        BlackBgHelp.instance.PortraitPosition = new Vector2(-320, 400f);
        BlackBgHelp.instance.LandScapePosition = new Vector2(-320, -300f);

        // Only LandscapeLeft and Portrait move the dialog; any other orientation keeps the local
        // position set above.
        if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
        }
        else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
        }

        // The prefab must contain a child named HelpText with a Text component; its text is set
        // through the localization ID rather than a literal string.
        Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
        helpText.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(425f, 200f);
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        helpText.setTextWithID("helpOB2");
        // A zero-second wait still suspends the coroutine until a later frame, so the hand
        // animation starts one frame after the dialog is built.
        yield return new WaitForSeconds(0f);
        // The animation coroutine runs on BlackBgHelp, not on this component, so destroying this
        // component does not stop it.
        List<BlockManager> blockViewlist = new List<BlockManager>();
        blockViewlist.Add(GamePlay.instance._BlockList[1][3]);
        blockViewlist.Add(GamePlay.instance._BlockList[2][3]);
        BlackBgHelp.instance.StartCoroutine("HandAnim", blockViewlist);
        yield return new WaitForSeconds(0f);
        // Swiping opens only after one more frame, once the overlay and the animation are in
        // place.
        GamePlay.instance.canBeSwiped = true;

    }

    /// <summary>
    /// Undoes Start. All six raised cells and their candies return to z 0, and each of the seven
    /// cells that lost a collider gets a new 0.75 by 0.75 BoxCollider2D. The two coroutines started
    /// at the end run side by side: one removes the visuals, and the other waits for the swipe
    /// flag.
    /// </summary>
    public void finish1Start2()
    {    
        BlackBgHelp.instance.BlackBgBlockDisable();        
        block = ccms._BlockList[2][1]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = ccms._BlockList[2][1]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

        block = ccms._BlockList[2][2]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = ccms._BlockList[2][2]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

        block = ccms._BlockList[2][3]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = ccms._BlockList[2][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

        block = ccms._BlockList[2][4]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = ccms._BlockList[2][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

        block = ccms._BlockList[2][5]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = ccms._BlockList[2][5]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

        block = ccms._BlockList[1][3]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = ccms._BlockList[1][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);



        // These are the same seven cells whose colliders Start destroyed; the size is set through
        // GetComponent just after each AddComponent.
        block = ccms._BlockList[2][1]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        block = ccms._BlockList[2][2]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        block = ccms._BlockList[2][4]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        block = ccms._BlockList[2][5]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        block = ccms._BlockList[1][2]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        block = ccms._BlockList[1][4]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        block = ccms._BlockList[3][3]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        StartCoroutine("callMe");
        StartCoroutine("finishThisHelp");
    }

    /// <summary>
    /// Removes the dark background at once and shrinks the dialog with iTween over 0.25 seconds.
    /// After 0.1 seconds it destroys every child left under helpRoot, so the dialog vanishes
    /// partway through the shrink.
    /// </summary>
    IEnumerator callMe()
    {
        // Both lookups rely on Unity naming each instantiated prefab with "(Clone)" appended; if
        // either child is missing, Find returns null and .gameObject throws.
        Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
        GameObject h = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
        // The Animator is switched off so that no animation on the dialog competes with the iTween
        // scale to 0.05 by 0.15.
        h.GetComponent<Animator>().enabled = false;
        iTween.ScaleTo(h, iTween.Hash("x", 0.05f, "y", 0.15f, "time", 0.25f));
        yield return new WaitForSeconds(0.1f);
        // Destroying children inside this loop does not disturb it, because Destroy only takes
        // effect at the end of the frame.
        foreach (Transform child in helpRoot.transform)
        {
            Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// finish the help stage 1
    /// </summary>
    IEnumerator finishThisHelp()
    {
        // Clears the swipe flag and then polls it every frame; the loop ends only when code
        // outside this class sets it true again, so this coroutine can wait indefinitely.
        GamePlay.instance.canBeSwiped = false;        
        while (!GamePlay.instance.canBeSwiped)
        {
            yield return null;
        }
        // Once the flag comes back, help is marked off and swiping is blocked for 0.1 seconds
        // before it is re-enabled.
        GamePlay.instance.helpIsOn = false;
        GamePlay.instance.canBeSwiped = false;
        yield return new WaitForSeconds(0.1f);
        GamePlay.instance.canBeSwiped = true;
        // Destroy is deferred to the end of the frame, so the stage reset two lines down still
        // runs after this component is marked for removal.
        Destroy(helpRoot);
        Destroy(transform.GetComponent<HelpObjectBreak>());
        GamePlay.instance.helpObjectBreakStage = 0;
    }
}
