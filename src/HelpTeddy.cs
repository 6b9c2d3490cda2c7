/*
 * Runs a multi-step swipe tutorial on top of the GamePlay board. Each step dims the screen, shows
 * a localized hint box, moves a few board cells and their candies forward in z with a mask behind
 * each, removes the BoxCollider2D from cells around the target, and asks BlackBgHelp to play a
 * hand animation over the target cells. Start builds step one. The public finishNStartM methods
 * undo a step (z back to 0, colliders re-added at 0.75 by 0.75) and start the next step coroutine,
 * which tears down the overlay, waits for GamePlay.instance.canBeSwiped to be set true from
 * outside, and builds the next overlay. canBeSwiped is the shared handshake: this class sets it
 * false while busy and true when a step is ready, and every cell is addressed by hard-coded
 * _BlockList indices.
 */
using System.Collections;
using System.Collections.Generic;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Start reads ccms with transform.GetComponent and finishThisHelp removes only this component, so
/// this class expects to sit on the same GameObject as GamePlay.
/// </summary>
public class HelpTeddy: MonoBehaviour
{
    /// <summary>
    /// Scratch reference reused for whichever cell is being lifted, reset or stripped of its
    /// collider. After any method it simply holds the last cell touched, so nothing should read it
    /// as state.
    /// </summary>
    Transform block;
    /// <summary>
    /// Scratch reference for the candy of the cell currently being moved in z, reused the same way
    /// as block.
    /// </summary>
    Transform candy;
    /// <summary>
    /// Holds only the most recent BgBoxMask copy. Earlier masks are reached only as children of
    /// helpRoot, which is how the teardown loops remove them.
    /// </summary>
    GameObject maskBg;
    /// <summary>
    /// UI parent of every overlay object. Teardown destroys its children between steps, and
    /// finishThisHelp destroys the root itself.
    /// </summary>
    GameObject helpRoot;
    /// <summary>
    /// Read via GetComponent for _BlockList and helpTeddyStage, while other lines in this class go
    /// through GamePlay.instance instead.
    /// </summary>
    GamePlay ccms;
    GameObject hand;
    /// <summary>
    /// Upper cell of the two-cell swipe highlighted in Start3, Start4 and Start5.
    /// </summary>
    Transform block1;
    /// <summary>
    /// Lower cell of that two-cell swipe.
    /// </summary>
    Transform block2;

    /// <summary>
    /// Turns touch positions into rays in OnTouchUpEvent. It is found by the exact object name
    /// Camera-Gameplay; if no object has that name, Find returns null and the GetComponent call on
    /// that null reference throws.
    /// </summary>
    Camera boardCam;

    /// <summary>
    /// Unity runs Start as a coroutine because it returns IEnumerator. Step one lifts [2][1],
    /// [2][2] and [2][3] and targets the single cell [2][2].
    /// </summary>
    IEnumerator Start()
    {
        boardCam = GameObject.Find("Camera-Gameplay").GetComponent<Camera>();
        ccms = transform.GetComponent<GamePlay>();
        // Adding a RectTransform replaces the plain Transform, so the root can be laid out as a UI
        // element under the canvas.
        helpRoot = new GameObject("HelpTeddy");
        helpRoot.AddComponent<RectTransform>();
        // The parent is the child named GamePlay of the UI canvas. SetParent keeps world position
        // by default, so local position and scale are set explicitly on the next lines.
        helpRoot.transform.SetParent(GameUIController.instance.UICanvas.transform.Find("GamePlay").transform);
        helpRoot.transform.localPosition = new Vector3(0, 0, -401f);
        helpRoot.transform.localScale = Vector3.one;
        helpRoot.AddComponent<PowerHide>();

        // The dimming background is loaded by Resources path. Instantiate names the copy
        // BlackBgHelp(Clone), and teardown later searches for exactly that name.
        GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
        blackBg.transform.SetParent(helpRoot.transform);
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0f);
        // This last write decides the z value: the background ends at local z 160, whatever
        // anchored z was set on the line before.
        blackBg.transform.localPosition = new Vector3(blackBg.transform.localPosition.x, blackBg.transform.localPosition.y, 160);

        // The copy is named HelpBox1(Clone). Teardown finds it by that name and disables its
        // Animator before shrinking it.
        GameObject helpDialog = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
        helpDialog.transform.SetParent(helpRoot.transform);
        helpDialog.transform.localPosition = new Vector3(0, 350, -7.6f);
        helpDialog.GetComponent<RectTransform>().sizeDelta = new Vector2(550, 250);
        // The position pair is stored on BlackBgHelp.instance as well as applied here. Start4
        // writes the same values again, while Start5 uses a landscape y of 95 instead of -320.
        BlackBgHelp.instance.PortraitPosition = new Vector2(-320, 400);
        BlackBgHelp.instance.LandScapePosition = new Vector2(-330, -320);

        // Only LandscapeLeft and Portrait are handled. For any other orientation the dialog keeps
        // the local position (0, 350) set above.
        if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
        }
        else if(OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
        }

        // The text must be a child named HelpText. LocaleText_uGUI is added and the hint is set by
        // the locale id helpTeddy1, not by literal text.
        Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
        helpText.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(425, 200);
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        helpText.setTextWithID("helpTeddy1");

        // Each highlighted cell gets the same treatment. Block and candy go to local z -1.33, and
        // a BgBoxMask is placed at the block's local x and y copied into helpRoot's space at z
        // -5.5. The order here is [2][1], then [2][3], then [2][2].
        block = ccms._BlockList[2][1]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -1.33f);
        candy = ccms._BlockList[2][1]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.33f);
        // A new mask copy is made per cell, so this step leaves three masks under helpRoot.
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

        block = ccms._BlockList[2][3]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -1.33f);
        candy = ccms._BlockList[2][3]._Candy.transform;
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

        // The four cells whose colliders are removed are the orthogonal neighbours of [2][2]:
        // [1][2], [2][1], [3][2] and [2][3]. Without colliders, 2D physics queries no longer hit
        // them, and finish1Start2 adds them back.
        block = ccms._BlockList[1][2]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = ccms._BlockList[2][1]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = ccms._BlockList[3][2]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = ccms._BlockList[2][3]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        // WaitForSeconds(0) still suspends until a later frame. Destroy takes effect at the end of
        // the frame, so the colliders above are gone by the time this resumes.
        yield return new WaitForSeconds(0f);

        List<BlockManager> blockViewlist = new List<BlockManager>();

        // The target list for the hand animation holds only the cell [2][2].
        blockViewlist.Add(GamePlay.instance._BlockList[2][2]);

        // The coroutine is started by name on BlackBgHelp.instance, so it runs on that component
        // and is not stopped when this one is destroyed. Renaming HandAnim would break it without
        // a compile error.
        BlackBgHelp.instance.StartCoroutine("HandAnim", blockViewlist);
        yield return new WaitForSeconds(0f);

        // Marks step one as ready. Each later step coroutine forces this flag false and then waits
        // for it to turn true again.
        GamePlay.instance.canBeSwiped = true;
    }





    /// <summary>
    /// Ends step one. It calls BlackBgBlockDisable, puts [2][2], [2][1] and [2][3] back to z 0,
    /// restores the four colliders removed in Start, and then starts Start2. It expects those
    /// colliders to be absent: AddComponent would otherwise add a second collider, and GetComponent
    /// would size whichever one it finds first.
    /// </summary>
    public void finish1Start2()
    {
        BlackBgHelp.instance.BlackBgBlockDisable();

        block = ccms._BlockList[2][2]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
        candy = ccms._BlockList[2][2]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);

        block = ccms._BlockList[2][1]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
        candy = ccms._BlockList[2][1]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);

        block = ccms._BlockList[2][3]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
        candy = ccms._BlockList[2][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);

        block = ccms._BlockList[1][2]._Block;
        // Every collider this class restores is explicitly sized 0.75 by 0.75 in the block's local
        // units.
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        block = ccms._BlockList[2][1]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        block = ccms._BlockList[3][2]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        block = ccms._BlockList[2][3]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        // Started by name, so renaming Start2 stops this call from working without any compile
        // error.
        StartCoroutine("Start2");
    }


    /// <summary>
    /// Step two repeats the [2][2] target without a visible hint. It tears down step one, waits for
    /// the handshake, and rebuilds a background, a hidden dialog and one lifted cell with its mask.
    /// </summary>
    IEnumerator Start2()
    {
        // The background is destroyed at frame end. The dialog shrinks toward 0.05 by 0.15 over
        // 0.25 s, but only about 0.1 s of that shrink plays before the loop below destroys it.
        Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
        GameObject oldDialog = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
        oldDialog.GetComponent<Animator>().enabled = false;
        iTween.ScaleTo(oldDialog, iTween.Hash("x", 0.05f, "y", 0.15f, "time", 0.25f));
        yield return new WaitForSeconds(0.1f);

        // Destroying children while looping over them works here because Destroy is deferred to
        // the end of the frame, so the child list does not change during the loop. The loop also
        // removes every BgBoxMask copy.
        foreach (Transform child in helpRoot.transform)
        {
            Destroy(child.gameObject);
        }

        // Handshake: the flag is forced false and then polled once per frame until something
        // outside this coroutine sets it true.
        GamePlay.instance.canBeSwiped = false;
        while (!GamePlay.instance.canBeSwiped)
        {
            yield return null;
        }
        // The flag is cleared again at once, so OnTouchUpEvent ignores button presses while the
        // next overlay is built.
        GamePlay.instance.canBeSwiped = false;
        yield return new WaitForSeconds(0.1f);

        // A fresh background copy is made, since the previous one was destroyed in the teardown
        // above.
        GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
        blackBg.transform.SetParent(helpRoot.transform);
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0f);
        blackBg.transform.localPosition = new Vector3(blackBg.transform.localPosition.x, blackBg.transform.localPosition.y, 160);

        GameObject helpDialog = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
        helpDialog.transform.SetParent(helpRoot.transform);
        // The Image and the text are disabled, but the dialog object is kept. The next teardown
        // finds HelpBox1(Clone) by name and reads .gameObject on the result, which would throw if
        // the dialog were missing.
        helpDialog.GetComponent<Image>().enabled = false;
        Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
        helpText.enabled = false;
        helpText.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(425, 200);
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        helpText.setTextWithID("helpTeddy1");

        // Only [2][2] is lifted in this step, with a single mask behind it.
        block = ccms._BlockList[2][2]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -1.33f);
        candy = ccms._BlockList[2][2]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.33f);
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);


        // These are the same four neighbours of [2][2] that Start stripped and finish1Start2
        // restored.
        block = ccms._BlockList[1][2]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = ccms._BlockList[2][1]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = ccms._BlockList[3][2]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = ccms._BlockList[2][3]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());

        // This pause is 0.1 s, longer than the zero waits used in Start.
        yield return new WaitForSeconds(0.1f);

        List<BlockManager> blockViewlist = new List<BlockManager>();

        blockViewlist.Add(GamePlay.instance._BlockList[2][2]);

        BlackBgHelp.instance.StartCoroutine("HandAnim", blockViewlist);

        // Setting the flag here opens the step for input again, so a release on the button can now
        // be handled.
        GamePlay.instance.canBeSwiped = true;
    }


    /// <summary>
    /// Undoes step two the same way finish1Start2 undoes step one, resetting the same three cells
    /// and four colliders. It then starts Start4 by name, so the next overlay is the one Start4
    /// builds.
    /// </summary>
    public void finish2Start3()
    {
        BlackBgHelp.instance.BlackBgBlockDisable();

        block = ccms._BlockList[2][2]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
        candy = ccms._BlockList[2][2]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);

        block = ccms._BlockList[2][1]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
        candy = ccms._BlockList[2][1]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);

        block = ccms._BlockList[2][3]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
        candy = ccms._BlockList[2][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);

        block = ccms._BlockList[1][2]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        block = ccms._BlockList[2][1]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        block = ccms._BlockList[3][2]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        block = ccms._BlockList[2][3]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        StartCoroutine("Start4");
    }

    /// <summary>
    /// Builds an overlay for the vertical pair [2][2] and [3][2], with teardown and handshake as in
    /// Start2. It adds a background but no dialog, lifts four cells, and removes colliders from the
    /// six outer neighbours of the pair.
    /// </summary>
    IEnumerator Start3()
    {
        Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
        GameObject helpDialog = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
        helpDialog.GetComponent<Animator>().enabled = false;
        iTween.ScaleTo(helpDialog, iTween.Hash("x", 0.05f, "y", 0.15f, "time", 0.25f));
        yield return new WaitForSeconds(0.1f);

        // GETS RID OF BACKGROUND BLOCKS AND TEXT OBJECTS!
        foreach (Transform child in helpRoot.transform)
        {
            Destroy(child.gameObject);
        }

        GamePlay.instance.canBeSwiped = false;
        while (!GamePlay.instance.canBeSwiped)
        {
            yield return null;
        }
        GamePlay.instance.canBeSwiped = false;
        yield return new WaitForSeconds(0.1f);

        // BLACK BG IS SET BACK!
        GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
        blackBg.transform.SetParent(helpRoot.transform);
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0f);
        blackBg.transform.localPosition = new Vector3(blackBg.transform.localPosition.x, blackBg.transform.localPosition.y, 160);


        // PLACE ANOTHER SET OF BLOCKS!
        block1 = ccms._BlockList[2][2]._Block;
        block1.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -1.33f);
        candy = ccms._BlockList[2][2]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.33f);
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -5.5f);

        block2 = ccms._BlockList[3][2]._Block;
        block2.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -1.33f);
        candy = ccms._BlockList[3][2]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.33f);
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -5.5f);

        block = ccms._BlockList[2][1]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -1.33f);
        candy = ccms._BlockList[2][1]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.33f);
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

        block = ccms._BlockList[2][3]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -1.33f);
        candy = ccms._BlockList[2][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.33f);
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);


        // The six cells are the orthogonal neighbours of [2][2] and [3][2], leaving out the pair
        // itself: [2][1], [2][3] and [1][2] around the first, and [3][1], [4][2] and [3][3] around
        // the second.
        block = ccms._BlockList[2][1]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = ccms._BlockList[2][3]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = ccms._BlockList[1][2]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = ccms._BlockList[3][1]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = ccms._BlockList[4][2]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = ccms._BlockList[3][3]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());

        yield return new WaitForSeconds(0f);

        List<BlockManager> blockViewlist = new List<BlockManager>();

        // Two cells are passed, so the hand animation spans the pair from [2][2] to [3][2].
        blockViewlist.Add(GamePlay.instance._BlockList[2][2]);
        blockViewlist.Add(GamePlay.instance._BlockList[3][2]);

        BlackBgHelp.instance.StartCoroutine("HandAnim", blockViewlist);

        yield return new WaitForSeconds(0f);

        GamePlay.instance.canBeSwiped = true;
    }


    /// <summary>
    /// Resets [2][2], [3][2], [2][1] and [2][3] to z 0, restores the six colliders around the pair,
    /// and starts Start4. OnTouchUpEvent also reaches this method through Invoke after 0.5 s when
    /// helpTeddyStage is 4.
    /// </summary>
    public void finish3Start4()
    {
        BlackBgHelp.instance.BlackBgBlockDisable();

        block = ccms._BlockList[2][2]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
        candy = ccms._BlockList[2][2]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);

        block = ccms._BlockList[3][2]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
        candy = ccms._BlockList[3][2]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);

        block = ccms._BlockList[2][1]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
        candy = ccms._BlockList[2][1]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);

        block = ccms._BlockList[2][3]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
        candy = ccms._BlockList[2][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);

        block = ccms._BlockList[2][1]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        block = ccms._BlockList[2][3]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        // Colliders come back on all six neighbours of the pair, matching the six Destroy calls in
        // Start3 and Start4.
        block = ccms._BlockList[1][2]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = ccms._BlockList[3][1]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = ccms._BlockList[4][2]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = ccms._BlockList[3][3]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        StartCoroutine("Start4");
    }
    
    /// <summary>
    /// Uses the same pair and the same six stripped colliders as Start3. It adds a visible dialog
    /// placed by orientation with locale id helpTeddy3, and lifts the side cells [3][1] and [3][3]
    /// instead of [2][1] and [2][3].
    /// </summary>
    IEnumerator Start4()
    {
        // The teardown assumes the previous step left both a BlackBgHelp(Clone) and a
        // HelpBox1(Clone) under helpRoot, because .gameObject is read on each Find result.
        Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
        GameObject oldDialog = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
        oldDialog.GetComponent<Animator>().enabled = false;
        iTween.ScaleTo(oldDialog, iTween.Hash("x", 0.05f, "y", 0.15f, "time", 0.25f));
        yield return new WaitForSeconds(0.1f);

        foreach (Transform child in helpRoot.transform)
        {
            Destroy(child.gameObject);
        }

        GamePlay.instance.canBeSwiped = false;
        while (!GamePlay.instance.canBeSwiped)
        {
            yield return null;
        }
        GamePlay.instance.canBeSwiped = false;
        yield return new WaitForSeconds(0.1f);

        GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
        blackBg.transform.SetParent(helpRoot.transform);
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0f);
        blackBg.transform.localPosition = new Vector3(blackBg.transform.localPosition.x, blackBg.transform.localPosition.y, 160);

        // The dialog is rebuilt with the same size and the same local start position as in Start.
        GameObject helpDialog = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
        helpDialog.transform.SetParent(helpRoot.transform);
        helpDialog.transform.localPosition = new Vector3(0, 350, -7.6f);
        helpDialog.GetComponent<RectTransform>().sizeDelta = new Vector2(550, 250);
        BlackBgHelp.instance.PortraitPosition = new Vector2(-320, 400);
        BlackBgHelp.instance.LandScapePosition = new Vector2(-330, -320);

        if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
        }
        else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
        }
        Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
        helpText.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(425, 200);
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        // The hint switches to locale id helpTeddy3 for this step.
        helpText.setTextWithID("helpTeddy3");

        block1 = ccms._BlockList[2][2]._Block;
        block1.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -1.33f);
        candy = ccms._BlockList[2][2]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.33f);
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -5.5f);

        block2 = ccms._BlockList[3][2]._Block;
        block2.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -1.33f);
        candy = ccms._BlockList[3][2]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.33f);
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -5.5f);

        // The side cells lifted here sit beside the lower cell [3][2], unlike Start3, which lifted
        // those beside [2][2].
        block = ccms._BlockList[3][1]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -1.33f);
        candy = ccms._BlockList[3][1]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.33f);
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

        block = ccms._BlockList[3][3]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -1.33f);
        candy = ccms._BlockList[3][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.33f);
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

        block = ccms._BlockList[2][1]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = ccms._BlockList[2][3]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = ccms._BlockList[1][2]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = ccms._BlockList[3][1]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = ccms._BlockList[4][2]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = ccms._BlockList[3][3]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());

        yield return new WaitForSeconds(0f);

        List<BlockManager> blockViewlist = new List<BlockManager>();

        blockViewlist.Add(GamePlay.instance._BlockList[2][2]);
        blockViewlist.Add(GamePlay.instance._BlockList[3][2]);

        // The hand animation again covers the pair [2][2] and [3][2].
        BlackBgHelp.instance.StartCoroutine("HandAnim", blockViewlist);

        yield return new WaitForSeconds(0f);


        GamePlay.instance.canBeSwiped = true;
    }

    /// <summary>
    /// Resets the cells lifted by Start4 ([2][2], [3][2], [3][1] and [3][3]), restores the six
    /// colliders around the pair, and starts Start5.
    /// </summary>
    public void finish4Start5()
    {
        BlackBgHelp.instance.BlackBgBlockDisable();

        block = ccms._BlockList[2][2]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
        candy = ccms._BlockList[2][2]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);

        block = ccms._BlockList[3][2]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
        candy = ccms._BlockList[3][2]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);

        block = ccms._BlockList[3][1]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
        candy = ccms._BlockList[3][1]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);

        block = ccms._BlockList[3][3]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
        candy = ccms._BlockList[3][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);

        block = ccms._BlockList[2][1]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        block = ccms._BlockList[2][3]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        block = ccms._BlockList[1][2]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = ccms._BlockList[3][1]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = ccms._BlockList[4][2]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = ccms._BlockList[3][3]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        StartCoroutine("Start5");
    }


    /// <summary>
    /// The last step moves to the vertical pair [3][4] and [4][4] with locale id helpTeddy4. The
    /// landscape dialog position changes to (-330, 95), while portrait stays at (-320, 400).
    /// </summary>
    IEnumerator Start5()
    {
        Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
        GameObject oldDialog = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
        oldDialog.GetComponent<Animator>().enabled = false;
        iTween.ScaleTo(oldDialog, iTween.Hash("x", 0.05f, "y", 0.15f, "time", 0.25f));
        yield return new WaitForSeconds(0.1f);

        // GETS RID OF BACKGROUND BLOCKS AND TEXT OBJECTS!
        foreach (Transform child in helpRoot.transform)
        {
            Destroy(child.gameObject);
        }

        GamePlay.instance.canBeSwiped = false;
        while (!GamePlay.instance.canBeSwiped)
        {
            yield return null;
        }
        GamePlay.instance.canBeSwiped = false;
        yield return new WaitForSeconds(0.1f);

        // BLACK BG IS SET BACK!
        GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
        blackBg.transform.SetParent(helpRoot.transform);
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0f);
        blackBg.transform.localPosition = new Vector3(blackBg.transform.localPosition.x, blackBg.transform.localPosition.y, 160);

        GameObject helpDialog = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
        helpDialog.transform.SetParent(helpRoot.transform);
        helpDialog.transform.localPosition = new Vector3(0, 350, -7.6f);
        helpDialog.GetComponent<RectTransform>().sizeDelta = new Vector2(550, 250);
        BlackBgHelp.instance.PortraitPosition = new Vector2(-320, 400);
        // Only this landscape y differs from the earlier steps, which used -320.
        BlackBgHelp.instance.LandScapePosition = new Vector2(-330, 95);

        if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
        }
        else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
        }
        Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
        helpText.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(425, 200);
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        helpText.setTextWithID("helpTeddy4");

        // PLACE ANOTHER SET OF BLOCKS!
        block1 = ccms._BlockList[3][4]._Block;
        block1.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -1.33f);
        candy = ccms._BlockList[3][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.33f);
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -5.5f);

        block2 = ccms._BlockList[4][4]._Block;
        block2.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -1.33f);
        candy = ccms._BlockList[4][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.33f);
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -5.5f);

        block = ccms._BlockList[4][3]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -1.33f);
        candy = ccms._BlockList[4][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.33f);
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

        block = ccms._BlockList[4][5]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -1.33f);
        candy = ccms._BlockList[4][5]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.33f);
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

        // Colliders are removed from [2][4], [3][3] and [3][5] around [3][4], and from [5][4],
        // [4][3] and [4][5] around [4][4]. Here the lifted side cells [4][3] and [4][5] are also
        // among the stripped ones.
        block = ccms._BlockList[2][4]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = ccms._BlockList[3][3]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = ccms._BlockList[4][3]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = ccms._BlockList[5][4]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = ccms._BlockList[4][5]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = ccms._BlockList[3][5]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());

        // A one-frame wait, so the collider removals above take effect before the hand animation
        // starts.
        yield return new WaitForSeconds(0f);

        List<BlockManager> blockViewlist = new List<BlockManager>();

        blockViewlist.Add(GamePlay.instance._BlockList[3][4]);
        blockViewlist.Add(GamePlay.instance._BlockList[4][4]);

        BlackBgHelp.instance.StartCoroutine("HandAnim", blockViewlist);

        yield return new WaitForSeconds(0f);
        GamePlay.instance.canBeSwiped = true;
    }


    /// <summary>
    /// Ends the last step. It resets [3][4], [4][3], [4][4] and [4][5] to z 0, restores the six
    /// colliders, zeroes helpTeddyStage, and starts callMe and finishThisHelp, the same ending
    /// OnTouchUpEvent uses.
    /// </summary>
    public void finish5Start6()
    {
        BlackBgHelp.instance.BlackBgBlockDisable();

        block = ccms._BlockList[3][4]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
        candy = ccms._BlockList[3][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);

        block = ccms._BlockList[4][3]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
        candy = ccms._BlockList[4][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);

        block = ccms._BlockList[4][4]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
        candy = ccms._BlockList[4][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);

        block = ccms._BlockList[4][5]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
        candy = ccms._BlockList[4][5]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);

        // These are the six cells stripped in Start5, each restored at the usual 0.75 by 0.75
        // size.
        block = ccms._BlockList[2][4]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        block = ccms._BlockList[3][3]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        block = ccms._BlockList[4][3]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = ccms._BlockList[5][4]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = ccms._BlockList[4][5]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = ccms._BlockList[3][5]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        ccms.helpTeddyStage = 0;
        StartCoroutine("callMe");
        // callMe and finishThisHelp run side by side. callMe removes the overlay after 0.1 s,
        // while finishThisHelp waits on the canBeSwiped handshake before destroying the root.
        StartCoroutine("finishThisHelp");
    }

    /// <summary>
    /// Grows the given object to scale 1 on x and y over 0.4 s. With ignoretimescale set, iTween
    /// keeps animating even while Time.timeScale is 0.
    /// </summary>
    void EnableOkBtn(GameObject okBtn)
    {
        iTween.ScaleTo(
    okBtn,
    iTween.Hash(
      "x", 1,
      "y", 1,
      "time", 0.4f,
        "ignoretimescale", true
    )
  );
    }

    /// <summary>
    /// Touch-up and mouse1-up events both go to the same handler. OnDisable removes both, and that
    /// also runs when finishThisHelp destroys this component.
    /// </summary>
    void OnEnable()
    {
        Gesture.onTouchUpE += OnTouchUpEvent;
        Gesture.onMouse1UpE += OnTouchUpEvent;
    }


    void OnDisable()
    {
        Gesture.onTouchUpE -= OnTouchUpEvent;
        Gesture.onMouse1UpE -= OnTouchUpEvent;
    }

    /// <summary>
    /// Tests a release against the board. The screen position becomes a ray from boardCam, and
    /// Physics2D.Raycast checks up to distance 10 with layer mask 256, a single bit, so only
    /// colliders on layer 8 count.
    /// </summary>
    void OnTouchUpEvent(Vector2 pos)
    {
        Ray ray = boardCam.ScreenPointToRay(pos);
        RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, 10, 256);


        if (hit.collider != null)
        {
            // The button is matched by its exact clone name, so it must be an instantiated copy
            // whose source object is named btnPurple.
            if (hit.transform.name.Equals("btnPurple(Clone)"))
            {
                // Presses are ignored while a step is being rebuilt, because the step coroutines
                // hold canBeSwiped false during that time.
                if (GamePlay.instance.canBeSwiped)
                {
                    // Input is blocked for 0.5 s, the same length as the Invoke delay below.
                    InputController.instance.DisableInputForDelay(0.5f);
                    // When ccms.helpTeddyStage is 4, the press leads to finish3Start4 after 0.5 s.
                    // Any other stage value ends the tutorial at once.
                    if (ccms.helpTeddyStage == 4)
                    {
                        // Invoke finds the method by name, so renaming finish3Start4 would break
                        // this call without a compile error.
                        Invoke("finish3Start4", 0.5f);
                    }
                    else
                    {
                        // Stage 0 is also what finish5Start6 and finishThisHelp write when the
                        // tutorial ends.
                        ccms.helpTeddyStage = 0;
                        StartCoroutine("callMe");
                        StartCoroutine("finishThisHelp");
                    }
                }
            }
        }
    }

    /// <summary>
    /// Tears down the current overlay the same way each step coroutine begins. It needs both
    /// BlackBgHelp(Clone) and HelpBox1(Clone) under helpRoot, since a null Find result would throw
    /// when .gameObject is read.
    /// </summary>
    IEnumerator callMe()
    {
        Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
        GameObject helpDialog = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
        helpDialog.GetComponent<Animator>().enabled = false;
        iTween.ScaleTo(helpDialog, iTween.Hash("x", 0.05f, "y", 0.15f, "time", 0.25f));
        // Only 0.1 s of the 0.25 s shrink plays before the loop below destroys the dialog along
        // with every other child.
        yield return new WaitForSeconds(0.1f);

        foreach (Transform child in helpRoot.transform)
        {
            Destroy(child.gameObject);
        }
    }

    IEnumerator finishThisHelp()
    {
        // This is the same handshake as in the step coroutines: the flag is forced false and
        // polled each frame until it is set true from outside.
        GamePlay.instance.canBeSwiped = false;
        while (!GamePlay.instance.canBeSwiped)
        {
            yield return null;
        }
        // Clears helpIsOn before the final 0.1 s pause, in which swipes are held off.
        GamePlay.instance.helpIsOn = false;
        GamePlay.instance.canBeSwiped = false;
        yield return new WaitForSeconds(0.1f);
        // Swipes are allowed again before the overlay root and this component are removed.
        GamePlay.instance.canBeSwiped = true;
        // Destroy takes effect at the end of the frame, so the stage reset on the following line
        // still runs. Destroying the component triggers OnDisable, which unsubscribes the gesture
        // handlers.
        Destroy(helpRoot);
        Destroy(transform.GetComponent<HelpTeddy>());
        GamePlay.instance.helpTeddyStage = 0;
    }
}
