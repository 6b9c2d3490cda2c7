/*
 * Runs a scripted, multi-step tutorial over the match board. Each step adds a dimming background,
 * pulls chosen cells forward to z -1.33 with a mask behind each, removes the BoxCollider2D from
 * cells around them and shows a localized help box. Start builds step one. Each public
 * finishXStartY method undoes the current step's cell changes and starts a coroutine that shrinks
 * and clears the old overlay, waits until GamePlay.canBeSwiped turns true, and then builds the
 * next step. Every overlay object hangs under helpRoot, so clearing its children ends a step and
 * destroying it ends the tutorial, which callingFinish does at most once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using LannoLin.Controllers;

/// <summary>
/// Implements INavigationController through OnBackButton. A back press therefore ends the tutorial
/// the same way finishThisHelp does, except that it does not pop StackManager.
/// </summary>
public class HelpMatch4 : MonoBehaviour, INavigationController
{
    /// <summary>
    /// block, candy and maskBg are scratch references, overwritten for each cell being edited. Only
    /// their latest value survives, so no later code can rely on them pointing at a particular
    /// cell.
    /// </summary>
    Transform block;
    Transform candy;
    GameObject maskBg;
    GameObject helpRoot;
    GameObject hand;
	/// <summary>
	/// block1 and block2 hold the first two highlighted cells of step one, and Start4 reassigns
	/// them to [5][0] and [5][1]. Each mask is placed from these transforms after their z has
	/// changed, so the mask copies only the block's x and y.
	/// </summary>
	Transform block1;
	Transform block2;
	
	/// <summary>
	/// Set only when step three starts. While it is true, a tap hitting an object named BlackBg
	/// also ends the tutorial, and the first accepted tap clears it again.
	/// </summary>
	private bool tapToDone = false;

    /// <summary>
    /// Found by name in Start and used by OnTouchUpEvent to turn screen taps into rays.
    /// </summary>
    Camera boardCam;

    /// <summary>
    /// Guards teardown so that callingFinish, and the stack pop in finishThisHelp, run once even
    /// when a tap, the back button and a timed Invoke all try to end the help.
    /// </summary>
    private bool finishHelpcalled = false;

    /// <summary>
    /// Unity runs an IEnumerator Start as a coroutine, so the yields below spread step one's setup
    /// over frames. Swiping stays off until the very last line.
    /// </summary>
    IEnumerator Start()
    {
        GamePlay.instance.canBeSwiped = false;

        boardCam = GameObject.Find("Camera-Gameplay").GetComponent<Camera>();
        // Order matters here. The canBeSwiped write above goes through whatever GamePlay.instance
        // already was, and only now is the shared instance pointed at the GamePlay component on
        // this object, which every later access uses.
        GamePlay.instance = transform.GetComponent<GamePlay>();

        // All overlay objects are parented under this root, placed under the UI canvas child named
        // GamePlay at local z -401. Later steps clear a step by destroying the root's children,
        // and callingFinish removes everything by destroying the root itself.
        helpRoot = new GameObject("HelpMatch4");
        helpRoot.AddComponent<RectTransform>();
        helpRoot.transform.SetParent(GameUIController.instance.UICanvas.transform.Find("GamePlay").transform);
        helpRoot.transform.localPosition = new Vector3(0, 0, -401f);
        helpRoot.transform.localScale = Vector3.one;
        helpRoot.AddComponent<PowerHide>();

        // The dimming background is found again by its instance name BlackBgHelp(Clone) in Start2,
        // Start3, Start4 and callMe. It must therefore stay a direct child of helpRoot under that
        // default name.
        GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
        blackBg.transform.SetParent(helpRoot.transform);
        // First zeroes the anchored z while keeping the prefab's x and y, then sets the local z to
        // 160.
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);
        blackBg.transform.localPosition = new Vector3(blackBg.transform.localPosition.x, blackBg.transform.localPosition.y, 160);

        // Step one lifts five cells, [2][4], [3][4], [3][5], [3][2] and [3][3], by moving both the
        // block and the candy to z -1.33. finish1Start2 puts each one back to z 0. Each cell also
        // gets its own BgBoxMask under helpRoot at the block's x and y and z -5.5.
        block1 = GamePlay.instance._BlockList[2][4]._Block;
        block1.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -1.33f);
        candy = GamePlay.instance._BlockList[2][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.33f);

        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -5.5f);

        block2 = GamePlay.instance._BlockList[3][4]._Block;
        block2.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -1.33f);
        candy = GamePlay.instance._BlockList[3][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.33f);

        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -5.5f);

        block = GamePlay.instance._BlockList[3][5]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -1.33f);
        candy = GamePlay.instance._BlockList[3][5]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.33f);

        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

        block = GamePlay.instance._BlockList[3][2]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -1.33f);
        candy = GamePlay.instance._BlockList[3][2]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.33f);

        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

        block = GamePlay.instance._BlockList[3][3]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -1.33f);
        candy = GamePlay.instance._BlockList[3][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.33f);

        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

         // Removes the BoxCollider2D from seven cells around the pair [2][4] and [3][4], which
         // keep theirs. finish1Start2 re-adds a 0.75 x 0.75 collider to exactly these seven.
         block = GamePlay.instance._BlockList[3][2]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[3][3]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[3][5]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[2][3]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[2][5]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[1][4]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[4][4]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());

        // Teardown looks this dialog up by the name HelpBox1(Clone), so its default instance name
        // matters.
        GameObject helpDialog = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
        helpDialog.transform.SetParent(helpRoot.transform);
        helpDialog.transform.localPosition = new Vector3(0, 320, -7.6f);
        helpDialog.GetComponent<RectTransform>().sizeDelta = new Vector2(500, 250);

        // Dialog anchoring depends on orientation: LandscapeLeft uses LandScapePosition and
        // Portrait uses PortraitPosition. Any other orientation sets neither, so the dialog stays
        // at local (0, 320). Both positions live on BlackBgHelp.instance, and each step overwrites
        // them with its own pair.
        BlackBgHelp.instance.PortraitPosition = new Vector2(-320, 400);
        BlackBgHelp.instance.LandScapePosition = new Vector2(-320, -300);

        if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
        }
        else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
        }

        // The text is sized to 425 x 200 inside the 500 x 250 box and filled from the locale key
        // through LocaleText_uGUI.
        Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
        helpText.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(425, 200);

        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        helpText.setTextWithID("helpMatch_4_1");


        // A zero-second wait still suspends the coroutine, so the hand animation starts on a later
        // frame than the one that created the overlay objects.
        yield return new WaitForSeconds(0f);

        // The hand animation receives the two cells that kept their colliders, [2][4] and then
        // [3][4]. It is started on BlackBgHelp.instance, so it runs on that object and not on this
        // one.
        List<BlockManager> blockViewlist = new List<BlockManager>();
        blockViewlist.Add(GamePlay.instance._BlockList[2][4]);
        blockViewlist.Add(GamePlay.instance._BlockList[3][4]);

        BlackBgHelp.instance.StartCoroutine("HandAnim", blockViewlist);

        yield return new WaitForSeconds(0f);

        // Swiping is enabled only after the overlay and the hand animation are in place.
        GamePlay.instance.canBeSwiped = true;
    }

    void addHidePower()
    {
    }

    /// <summary>
    /// Ends step one. It disables the black background's block, returns the five lifted cells to z
    /// 0 and gives the seven stripped cells fresh 0.75 x 0.75 colliders, all synchronously, before
    /// Start2 builds step two.
    /// </summary>
    public void finish1Start2()
    {
        BlackBgHelp.instance.BlackBgBlockDisable();

        block = GamePlay.instance._BlockList[2][4]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
        candy = GamePlay.instance._BlockList[2][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

        block = GamePlay.instance._BlockList[3][2]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
        candy = GamePlay.instance._BlockList[3][2]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

        block = GamePlay.instance._BlockList[3][3]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
        candy = GamePlay.instance._BlockList[3][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

        block = GamePlay.instance._BlockList[3][4]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
        candy = GamePlay.instance._BlockList[3][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

        block = GamePlay.instance._BlockList[3][5]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
        candy = GamePlay.instance._BlockList[3][5]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);


        block = GamePlay.instance._BlockList[3][2]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        block = GamePlay.instance._BlockList[3][3]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        block = GamePlay.instance._BlockList[3][5]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        block = GamePlay.instance._BlockList[2][5]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);


        block = GamePlay.instance._BlockList[2][3]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        block = GamePlay.instance._BlockList[1][4]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        block = GamePlay.instance._BlockList[4][4]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        // Started by string name, so renaming Start2 breaks this call with no compile error.
        StartCoroutine("Start2");
    }

    /// <summary>
    /// Follows the pattern every later step repeats: remove the dim layer, shrink the old dialog,
    /// clear helpRoot, wait for canBeSwiped to become true, then build the new step.
    /// </summary>
    IEnumerator Start2()
    {
        Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
        GameObject h = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;

        // The Animator is turned off so that it no longer drives the box while iTween scales it to
        // 0.05 x 0.15 over 0.25 s.
        h.GetComponent<Animator>().enabled = false;
        iTween.ScaleTo(h, iTween.Hash("x", 0.05f, "y", 0.15f, "time", 0.25f));

        // Only 0.1 s of the 0.25 s tween runs before the whole overlay, dialog included, is
        // destroyed.
        yield return new WaitForSeconds(0.1f);

        // Destroy takes effect at the end of the frame, so the loop still visits every child.
        // helpRoot itself is kept for the next step.
        foreach (Transform t in helpRoot.transform)
            Destroy(t.gameObject);

        // Acts as a handshake through shared state. Swiping is switched off, the loop waits one
        // frame at a time until another component sets canBeSwiped true, and then it is cleared
        // again so no swipe can happen while step two is built.
        GamePlay.instance.canBeSwiped = false;

        while (GamePlay.instance.canBeSwiped == false)
            yield return null;

        GamePlay.instance.canBeSwiped = false;

        yield return new WaitForSeconds(0.1f);

        // Step two's overlay is rebuilt from scratch because the loop above destroyed step one's.
        GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
        blackBg.transform.SetParent(helpRoot.transform);
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);
        blackBg.transform.localPosition = new Vector3(blackBg.transform.localPosition.x, blackBg.transform.localPosition.y, 160);

        // Only [3][4] is lifted and masked in this step.
        block = GamePlay.instance._BlockList[3][4]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -1.33f);
        candy = GamePlay.instance._BlockList[3][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.33f);

        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);



        GameObject helpDialog = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
        helpDialog.transform.SetParent(helpRoot.transform);
        helpDialog.transform.localPosition = new Vector3(0, 320, -7.6f);
        // The box is larger than in step one, 550 x 350, and uses its own landscape position of
        // (-580, -270). It holds a title, a divider line and a HelpCircle along with the body
        // text.
        helpDialog.GetComponent<RectTransform>().sizeDelta = new Vector2(550, 350);

        BlackBgHelp.instance.PortraitPosition = new Vector2(-320, 400);
        BlackBgHelp.instance.LandScapePosition = new Vector2(-580, -270);

        if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
        }
        else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
        }



        // The body text is shrunk to 450 x 150 and moved down to y -80, below the title set
        // further on.
        GameObject helptextObj = helpDialog.transform.Find("HelpText").gameObject;
        Text helpText = helptextObj.GetComponent<Text>();

        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        helpText.setTextWithID("helpMatch_4_2");
        helptextObj.GetComponent<RectTransform>().sizeDelta = new Vector2(450, 150);
        helptextObj.transform.localPosition = new Vector3(0, -80, -0.2f);

        GameObject lineObj = helpDialog.transform.Find("line").gameObject;
        lineObj.SetActive(true);

        // HelpCircle is parented to the dialog rather than helpRoot, so it goes away with the
        // dialog. Its arrow1 image gets the sprite Candy_5_Stripe_Up from the
        // ObjectiveCollection_UI sheet.
        GameObject helpCircle = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpCircle"));
        helpCircle.transform.SetParent(helpDialog.transform);
        helpCircle.transform.localPosition = new Vector3(-150, 75, 0);
        helpCircle.transform.Find("arrow1").GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "Candy_5_Stripe_Up");

        GameObject HelpTitle = helpDialog.transform.Find("HelpTitle").gameObject;
        HelpTitle.SetActive(true);
        HelpTitle.GetComponent<RectTransform>().sizeDelta = new Vector2(350, 100);
        HelpTitle.transform.localPosition = new Vector3(80f, 70f, -0.020f);
        // helpText is reused for the title, which takes the locale key helpMatch_4_0 after the
        // body has taken helpMatch_4_2.
        helpText = HelpTitle.GetComponent<Text>();
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        helpText.setTextWithID("helpMatch_4_0");

        // Strips the colliders from the four orthogonal neighbours of [3][4], namely [3][3],
        // [3][5], [2][4] and [4][4]. finish2Start3 gives all four back.
        block = GamePlay.instance._BlockList[3][3]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[3][5]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());

        block = GamePlay.instance._BlockList[2][4]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[4][4]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());

        yield return new WaitForSeconds(0f);

        // This time the hand points at the single cell [3][4].
        List<BlockManager> blockViewlist = new List<BlockManager>();
        blockViewlist.Add(GamePlay.instance._BlockList[3][4]);

        BlackBgHelp.instance.StartCoroutine("HandAnim", blockViewlist);

        yield return new WaitForSeconds(0f);

        GamePlay.instance.canBeSwiped = true;
    }

    /// <summary>
    /// Ends step two. It returns [3][4] to z 0 and restores colliders on its four neighbours;
    /// [3][4] keeps the collider it already had.
    /// </summary>
    public void finish2Start3()
    {
        BlackBgHelp.instance.BlackBgBlockDisable();

        block = GamePlay.instance._BlockList[3][4]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
        candy = GamePlay.instance._BlockList[3][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);



        block = GamePlay.instance._BlockList[3][3]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        block = GamePlay.instance._BlockList[3][5]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        block = GamePlay.instance._BlockList[2][4]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        block = GamePlay.instance._BlockList[4][4]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        StartCoroutine("Start3");
    }

    IEnumerator Start3()
    {
		 // tapToDone is set first, so from now on a tap on BlackBg can end the tutorial through
		 // OnTouchUpEvent.
		 tapToDone = true;
        Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
        GameObject h = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;

        h.GetComponent<Animator>().enabled = false;
        iTween.ScaleTo(h, iTween.Hash("x", 0.05f, "y", 0.15f, "time", 0.25f));

        yield return new WaitForSeconds(0.1f);
        foreach (Transform t in helpRoot.transform)
            Destroy(t.gameObject);

        GamePlay.instance.canBeSwiped = false;

        // Waits as Start2 does until canBeSwiped is set true elsewhere before building step three.
        while (GamePlay.instance.canBeSwiped == false)
            yield return null;

        GamePlay.instance.canBeSwiped = false;

        yield return new WaitForSeconds(0.1f);


        // Unlike the other steps, swiping is turned back on before the overlay is built, and no
        // cells are lifted or stripped here.
        GamePlay.instance.canBeSwiped = true;

        GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
        blackBg.transform.SetParent(helpRoot.transform);
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);
        blackBg.transform.localPosition = new Vector3(blackBg.transform.localPosition.x, blackBg.transform.localPosition.y, 160);

        // HelpPowerBox is renamed HelpBox1(Clone) so that the teardown in Start4 and callMe, which
        // finds the dialog by that name, picks it up. It is also pushed onto StackManager, and
        // finishThisHelp is what pops it.
        GameObject helpDialog = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpPowerBox"));
        helpDialog.name = "HelpBox1(Clone)";
        StackManager.instance.PushScreen(helpDialog);
        helpDialog.transform.SetParent(helpRoot.transform);
        // Of these two assignments only the second, (0, 320, -7.6), remains, and the orientation
        // branch below may still replace x and y.
        helpDialog.transform.localPosition = new Vector3(150, 300, -7.6f);
        helpDialog.transform.localPosition = new Vector3(0, 320, -7.6f);

        BlackBgHelp.instance.PortraitPosition = new Vector2(-320, 0);
        BlackBgHelp.instance.LandScapePosition = new Vector2(-320, -100);

        helpDialog.transform.Find("StripHelp").gameObject.SetActive(true);

        if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
        }
        else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
        }

    }

    /// <summary>
    /// Ends step three. It sets z 0 on [4][1], [4][0], [3][0], [2][0] and [5][0] and adds 0.75 x
    /// 0.75 colliders to six cells around them before Start4 runs.
    /// </summary>
    public void finish3Start4()
    {
        block = GamePlay.instance._BlockList[4][1]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
        candy = GamePlay.instance._BlockList[4][1]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

        block = GamePlay.instance._BlockList[4][0]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
        candy = GamePlay.instance._BlockList[4][0]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

        block = GamePlay.instance._BlockList[3][0]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
        candy = GamePlay.instance._BlockList[3][0]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

        block = GamePlay.instance._BlockList[2][0]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
        candy = GamePlay.instance._BlockList[2][0]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

        block = GamePlay.instance._BlockList[5][0]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
        candy = GamePlay.instance._BlockList[5][0]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

        block = GamePlay.instance._BlockList[2][0]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        block = GamePlay.instance._BlockList[3][0]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        block = GamePlay.instance._BlockList[5][0]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        block = GamePlay.instance._BlockList[5][1]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        block = GamePlay.instance._BlockList[3][1]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        block = GamePlay.instance._BlockList[4][2]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        StartCoroutine("Start4");
    }

    /// <summary>
    /// Step four uses the same teardown and wait as Start2, then shows a HelpBox1 with key
    /// txt_help_match4_3 and four lifted, masked cells along row 5, from [5][0] to [5][3]. No hand
    /// animation is started.
    /// </summary>
    IEnumerator Start4()
    {
        Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
        GameObject h = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;

        h.GetComponent<Animator>().enabled = false;
        iTween.ScaleTo(h, iTween.Hash("x", 0.05f, "y", 0.15f, "time", 0.25f));

        yield return new WaitForSeconds(0.1f);

        foreach (Transform t in helpRoot.transform)
            Destroy(t.gameObject);

        GamePlay.instance.canBeSwiped = false;

        while (GamePlay.instance.canBeSwiped == false)
            yield return null;

        GamePlay.instance.canBeSwiped = false;

        yield return new WaitForSeconds(0.1f);

        GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
        blackBg.transform.SetParent(helpRoot.transform);
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);
        blackBg.transform.localPosition = new Vector3(blackBg.transform.localPosition.x, blackBg.transform.localPosition.y, 160);


        // As in Start3, the first localPosition is immediately replaced by (0, 320, -7.6).
        GameObject helpDialog = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
        helpDialog.transform.SetParent(helpRoot.transform);
        helpDialog.transform.localPosition = new Vector3(150, 300, -7.6f);
        helpDialog.transform.localPosition = new Vector3(0, 320, -7.6f);

        BlackBgHelp.instance.PortraitPosition = new Vector2(-320, 400);
        BlackBgHelp.instance.LandScapePosition = new Vector2(-580, -270);

        if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
        }
        else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
        }


        // Only the body text is set; the dialog keeps its prefab size, since no sizeDelta is
        // applied.
        Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();

        helpText.gameObject.AddComponent<LocaleText_uGUI>();

        helpText.setTextWithID("txt_help_match4_3");


        // block1 and block2 now refer to [5][0] and [5][1]. finish4Start5 returns all four row-5
        // cells to z 0.
        block1 = GamePlay.instance._BlockList[5][0]._Block;
        block1.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -1.33f);
        candy = GamePlay.instance._BlockList[5][0]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.33f);

        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -5.5f);



        block2 = GamePlay.instance._BlockList[5][1]._Block;
        block2.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -1.33f);
        candy = GamePlay.instance._BlockList[5][1]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.33f);

        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -5.5f);

        block = GamePlay.instance._BlockList[5][2]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -1.33f);
        candy = GamePlay.instance._BlockList[5][2]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.33f);

        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

        block = GamePlay.instance._BlockList[5][3]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -1.33f);
        candy = GamePlay.instance._BlockList[5][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.33f);

        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);


        // Colliders come off [5][2], [5][3], [4][0] and [4][1], while [5][0] and [5][1] keep
        // theirs.
        block = GamePlay.instance._BlockList[5][2]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[5][3]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());

        block = GamePlay.instance._BlockList[4][0]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());

        block = GamePlay.instance._BlockList[4][1]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());

        // Swiping is enabled straight away, without the zero-second waits used in steps one and
        // two.
        GamePlay.instance.canBeSwiped = true;
    }

    /// <summary>
    /// Ends step four and the whole sequence. It resets the four row-5 cells, restores the four
    /// stripped colliders, zeroes helpMatch4Stage, starts the callMe teardown and schedules
    /// finishThisHelp 0.6 s later. That delay outlasts callMe's 0.1 s wait, so the overlay children
    /// are gone before helpRoot and this component are destroyed.
    /// </summary>
    public void finish4Start5()
    {
        block = GamePlay.instance._BlockList[5][0]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
        candy = GamePlay.instance._BlockList[5][0]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

        block = GamePlay.instance._BlockList[5][1]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
        candy = GamePlay.instance._BlockList[5][1]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

        block = GamePlay.instance._BlockList[5][2]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
        candy = GamePlay.instance._BlockList[5][2]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

        block = GamePlay.instance._BlockList[5][3]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
        candy = GamePlay.instance._BlockList[5][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);


        block = GamePlay.instance._BlockList[5][2]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        block = GamePlay.instance._BlockList[5][3]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        block = GamePlay.instance._BlockList[4][0]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        block = GamePlay.instance._BlockList[4][1]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        GamePlay.instance.helpMatch4Stage = 0;
        StartCoroutine("callMe");
        Invoke("finishThisHelp", 0.6f);
    }

    /// <summary>
    /// Teardown only, as at the top of Start2: no wait for canBeSwiped and no new overlay follows.
    /// </summary>
    IEnumerator callMe()
    {
        Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
        GameObject h = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;

        h.GetComponent<Animator>().enabled = false;
        iTween.ScaleTo(h, iTween.Hash("x", 0.05f, "y", 0.15f, "time", 0.25f));

        yield return new WaitForSeconds(0.1f);

        foreach (Transform t in helpRoot.transform)
            Destroy(t.gameObject);
    }

    /// <summary>
    /// Tweens the given object's scale to 1 x 1 over 0.4 s. ignoretimescale lets the tween run even
    /// when Time.timeScale is 0.
    /// </summary>
    void EnableOkBtn(GameObject okBtn)
    {
        iTween.ScaleTo(okBtn, (iTween.Hash("x", 1, "y", 1, "time", 0.4f, "ignoretimescale", true)));
    }

   
    
    /// <summary>
    /// Touch-up and mouse button 1 up events both feed the same handler. OnDisable removes exactly
    /// these two subscriptions, so a disabled or destroyed helper receives no further taps.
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
    /// Ends the tutorial on a tap. It casts a 2D ray from the board camera through the release
    /// point, up to 10 units, with layer mask 256, which selects only layer index 8.
    /// </summary>
    void OnTouchUpEvent(Vector2 pos)
    {
       
        Ray ray = boardCam.ScreenPointToRay(pos);
       
        RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, 10f, 256);

        if (hit.collider != null)
        {
         // Because && binds tighter than ||, this reads: the purple button was hit, or tapToDone
         // is set and the hit is BlackBg. A hit on btnPurple(Clone) qualifies in every step.
         if (hit.transform.name.Equals("btnPurple(Clone)") || tapToDone && hit.transform.name.Equals("BlackBg"))
            {
                // Taps while canBeSwiped is false, such as during a step transition, are ignored.
                // An accepted tap blocks input for 0.5 s and calls finishThisHelp 0.5 s later. If
                // a repeat tap schedules it again, finishHelpcalled turns the later call into a
                // no-op.
                if (GamePlay.instance.canBeSwiped)
                {
					tapToDone = false;
					
                    InputController.instance.DisableInputForDelay(0.5f);
                    GamePlay.instance.helpMatch4Stage = 0;
                    Invoke("finishThisHelp", 0.5f);
                }
            }
        }

    }


    /// <summary>
    /// The back button tears the help down without popping StackManager, unlike finishThisHelp. It
    /// returns true whether or not the help had already finished.
    /// </summary>
    public bool OnBackButton()
    {
        if (!finishHelpcalled)
        {

            callingFinish();
        }
        return true;
    }

    /// <summary>
    /// Pops StackManager once, matching the PushScreen in Start3, and then tears down.
    /// finishHelpcalled makes every later call do nothing.
    /// </summary>
    public void finishThisHelp()
    {
        if (!finishHelpcalled)
        {
            StackManager.instance.PopScreeen();
            callingFinish();
        }
    }


    /// <summary>
    /// Final teardown, run at most once. It clears GamePlay.helpIsOn and helpMatch4Stage, then
    /// destroys helpRoot with every overlay child and removes this HelpMatch4 component. Both
    /// Destroy calls take effect at the end of the frame, so the method completes, and coroutines
    /// or pending Invoke calls on this component stop once it is gone.
    /// </summary>
    private void callingFinish()
    {
        GamePlay.instance.helpIsOn = false;
        finishHelpcalled = true;
        GamePlay.instance.helpMatch4Stage = 0;

        Destroy(helpRoot);
        Destroy(transform.GetComponent<HelpMatch4>());
    }

}
