#pragma warning disable 618
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LannoLin.Controllers;
using UnityEngine.UI;
using DG.Tweening;

public class HelpCandyBug : MonoBehaviour {

    /// <summary>
    /// Scratch reference reused for each cell handled in turn; after a method returns it only holds
    /// the last cell that method touched.
    /// </summary>
    private Transform block;
    /// <summary>
    /// Scratch reference to the candy transform of the cell currently being moved or reset.
    /// </summary>
    private Transform candy;
    /// <summary>
    /// Holds only the most recent BgBoxMask instance; every mask is parented to helpRoot, which is
    /// how the step changes destroy them all together.
    /// </summary>
    private GameObject maskBg;
    /// <summary>
    /// UI parent for the dark background, masks and help box of the current step; created in Start
    /// and destroyed with its children in callfinish3End.
    /// </summary>
    private GameObject helpRoot;

    /// <summary>
    /// The first two cells the current step moves forward; each mask takes its x and y from its
    /// cell's local position.
    /// </summary>
    private Transform block1;
    private Transform block2;

    /// <summary>
    /// Filled from the Camera-Gameplay object in Start.
    /// </summary>
    private Camera boardCam;
    /// <summary>
    /// Unity runs an IEnumerator Start as a coroutine, so step one is built in the first frame, and
    /// the hand animation and swipe flag follow on later frames after the zero-second waits below.
    /// </summary>
    IEnumerator Start()
    {
        // GameObject.Find returns null when no active object has this name, so the scene needs an
        // active Camera-Gameplay object with a Camera or this line throws.
        boardCam = GameObject.Find("Camera-Gameplay").GetComponent<Camera>();
        // Points the shared GamePlay.instance at the GamePlay component on this same GameObject;
        // if there is none it becomes null and every _BlockList access below throws.
        GamePlay.instance = transform.GetComponent<GamePlay>();
        // helpRoot gets a RectTransform so it sits in the uGUI canvas hierarchy like the prefabs
        // parented to it.
        helpRoot = new GameObject("HelpCandyBug");
        helpRoot.AddComponent<RectTransform>();
        // Needs a child named GamePlay under the UI canvas. SetParent keeps the world position by
        // default, which is why local position and scale are written explicitly right after.
        helpRoot.transform.SetParent(GameUIController.instance.UICanvas.transform.Find("GamePlay").transform);
        helpRoot.transform.localPosition = new Vector3(0, 0, -401f);
        helpRoot.transform.localScale = Vector3.one;

        helpRoot.AddComponent<PowerHide>();

        // If no prefab exists at this Resources path, Instantiate receives null and throws.
        GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
        blackBg.transform.SetParent(helpRoot.transform);
        // Clears the anchored z while keeping anchored x and y; the localPosition write below then
        // sets z to 160, the value it ends with.
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0f);
        blackBg.transform.localPosition = new Vector3(blackBg.transform.localPosition.x, blackBg.transform.localPosition.y, 160f);

        // For cell [1][3], the block and candy go to z -1.33 and a mask is placed under helpRoot
        // at the block's local x and y with z -5.5. The same three moves repeat for each of the
        // six cells step one brings forward.
        block1 = GamePlay.instance._BlockList[1][3]._Block;
        block1.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -1.33f);
        candy = GamePlay.instance._BlockList[1][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.33f);      
        // A separate mask instance is made for each cell; because maskBg is overwritten each time,
        // earlier masks are reached later only through helpRoot.
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y,-5.5f);

        // [2][2] is the first cell of the pair passed to HandAnim at the end of this coroutine.
        block2 = GamePlay.instance._BlockList[2][2]._Block;
        block2.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -1.33f);
        candy = GamePlay.instance._BlockList[2][2]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.33f);
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -5.5f);

        // [2][3] is the second cell of the hand-animated pair.
        block = GamePlay.instance._BlockList[2][3]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -1.33f);
        candy = GamePlay.instance._BlockList[2][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.33f);
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y,-5.5f);

        // [3][3] is moved forward and also has its collider removed below.
        block = GamePlay.instance._BlockList[3][3]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -1.33f);
        candy = GamePlay.instance._BlockList[3][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.33f);
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

        // [0][1] and [0][5] are moved forward as well, and both are also in the collider removal
        // list that follows.
        block = GamePlay.instance._BlockList[0][1]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -1.33f);
        candy = GamePlay.instance._BlockList[0][1]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.33f);
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

        block = GamePlay.instance._BlockList[0][5]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -1.33f);
        candy = GamePlay.instance._BlockList[0][5]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.33f);
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

        // Removes the BoxCollider2D from eight cells, so they drop out of 2D physics hit tests
        // until finish1Start2 adds colliders to exactly these eight. The list includes [1][2],
        // [2][1], [2][4] and [3][2], which are not moved forward, and leaves out [2][2] and
        // [2][3], the hand-animated pair. Destroy takes effect at the end of the frame.
        block = GamePlay.instance._BlockList[0][1]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[0][5]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[1][2]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[1][3]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[2][1]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[2][4]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[3][2]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[3][3]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());

        // HelpBox1 starts at local (0, 350, -7.6) under helpRoot with a size of 550 by 250; its
        // anchored x and y are overwritten below when the orientation is one of the two handled.
        GameObject helpDialog = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
        helpDialog.transform.SetParent(helpRoot.transform);
        helpDialog.transform.localPosition = new Vector3(0f, 350f, -7.6f);
        helpDialog.GetComponent<RectTransform>().sizeDelta = new Vector2(550, 250);
        // Both positions are stored on the shared BlackBgHelp.instance before one of them is
        // copied onto the dialog; this instance is read only after the BlackBgHelp prefab above
        // has been instantiated.
        BlackBgHelp.instance.PortraitPosition = new Vector2(-330f, 400f);
        BlackBgHelp.instance.LandScapePosition = new Vector2(-250f, -300f);

        // Only Portrait and LandscapeLeft are checked. In Portrait the anchored position becomes
        // (-330, 400); in any other orientation, such as LandscapeRight, the dialog keeps the
        // position set from localPosition above.
        if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
        }
        else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
        }

        // The HelpBox1 prefab needs a child named HelpText with a Text component, or this line
        // throws. Its text area is 450 by 200 inside the 550 by 250 box.
        Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
        helpText.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(450f, 200f);
        // LocaleText_uGUI is added before setTextWithID runs; txtCandyHelp1 selects step one's
        // text, and steps two and three use txtCandyHelp2 and txtCandyHelp3.
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        helpText.setTextWithID("txtCandyHelp1");

        // A zero-second WaitForSeconds still suspends the coroutine, so the hand animation starts
        // on a later frame than the setup above.
        yield return new WaitForSeconds(0f);
        // The list holds [2][2] then [2][3] and is passed as HandAnim's single argument.
        List<BlockManager> blockViewlist = new List<BlockManager>();
        blockViewlist.Add(GamePlay.instance._BlockList[2][2]);
        blockViewlist.Add(GamePlay.instance._BlockList[2][3]);

        // Started by name on BlackBgHelp.instance, so the hand animation runs under that object
        // rather than this component, and destroying this component does not stop it.
        BlackBgHelp.instance.StartCoroutine("HandAnim", blockViewlist);
        yield return new WaitForSeconds(0f);
		// Set true only after the hand animation has started; Start2 and Start3 clear this flag
		// and wait for it to become true again before building their step.
		GamePlay.instance.canBeSwiped = true;
    }

    /// <summary>
    /// Ends step one and starts step two. It puts the six cells Start moved forward back to z 0,
    /// gives new colliders to the eight cells Start stripped, then starts Start2. That coroutine
    /// looks up the BlackBgHelp and HelpBox1 clones Start created, so this call must come after
    /// Start.
    /// </summary>
    public void finish1Start2()
    {
        BlackBgHelp.instance.BlackBgBlockDisable();

        //0,1
        block = GamePlay.instance._BlockList[0][1]._Block;
        // z returns to 0 for the same six cells, with their candies, that Start moved to -1.33;
        // the two lists must stay in step.
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
        candy = GamePlay.instance._BlockList[0][1]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);       
        //0,5
        block = GamePlay.instance._BlockList[0][5]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
        candy = GamePlay.instance._BlockList[0][5]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);
        //1,3
        block = GamePlay.instance._BlockList[1][3]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
        candy = GamePlay.instance._BlockList[1][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);   
        //2,2
        block = GamePlay.instance._BlockList[2][2]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
        candy = GamePlay.instance._BlockList[2][2]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);
        //2,3
        block = GamePlay.instance._BlockList[2][3]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
        candy = GamePlay.instance._BlockList[2][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);
        //3,3
        block = GamePlay.instance._BlockList[3][3]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
        candy = GamePlay.instance._BlockList[3][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);

        // Adds colliders back to exactly the eight cells whose colliders Start destroyed. Each
        // collider is set to 0.75 by 0.75 in the block's local units, overriding the size the new
        // component starts with.
        block = GamePlay.instance._BlockList[0][1]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = GamePlay.instance._BlockList[0][5]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = GamePlay.instance._BlockList[1][2]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = GamePlay.instance._BlockList[1][3]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = GamePlay.instance._BlockList[2][1]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = GamePlay.instance._BlockList[2][4]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = GamePlay.instance._BlockList[3][2]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = GamePlay.instance._BlockList[3][3]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        // Start2 is started by name, so it must be a method on this component; it runs over
        // several frames while this method returns at once.
        StartCoroutine("Start2");
    }

    /// <summary>
    /// Builds step two once step one's UI is removed and canBeSwiped has turned true again.
    /// </summary>
    IEnumerator Start2()
    {
        // Relies on Unity naming instantiated objects with a (Clone) suffix; if the clone is not
        // found, Find returns null and reading gameObject throws.
        Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
        GameObject h = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
        // The Animator is switched off so it no longer drives the box, and iTween then scales it
        // toward x 0.05, y 0.15 over 0.25 seconds.
        h.GetComponent<Animator>().enabled = false;
        iTween.ScaleTo(h, iTween.Hash("x", 0.05f, "y", 0.15f, "time", 0.25f));
        // After 0.1 seconds, before the 0.25-second shrink has finished, every child of helpRoot
        // is destroyed, including the box and all masks. Destroy is deferred to the end of the
        // frame, so looping over the children while destroying them reaches each one.
        yield return new WaitForSeconds(0.1f);
        foreach (Transform child in helpRoot.transform)
            Destroy(child.gameObject);
        // Clearing the flag and yielding one frame at a time makes this step wait until
        // canBeSwiped turns true. It is cleared again right after, so swiping stays off while step
        // two is built and turns back on only at the end.
        GamePlay.instance.canBeSwiped = false;
        while(!GamePlay.instance.canBeSwiped)
        {
            yield return null;
        }
        GamePlay.instance.canBeSwiped = false;
        // Another 0.1-second pause before the dark background for step two is created under the
        // same helpRoot.
        yield return new WaitForSeconds(0.1f);
        GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
        blackBg.transform.SetParent(helpRoot.transform);
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y,0f);
        blackBg.transform.localPosition = new Vector3(blackBg.transform.localPosition.x, blackBg.transform.localPosition.y,160f);

        // Step two moves [4][3], [4][4], [4][5], [4][6], [1][1] and [1][5] forward, one mask each,
        // in the same way as Start.
        block1 = GamePlay.instance._BlockList[4][3]._Block;
        block1.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -1.33f);
        candy = GamePlay.instance._BlockList[4][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.33f);    
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y,-5.5f);

        // [4][3] and [4][4] are the pair later passed to HandAnim.
        block2 = GamePlay.instance._BlockList[4][4]._Block;
        block2.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -1.33f);
        candy = GamePlay.instance._BlockList[4][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.33f);  
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y,-5.5f);

        block = GamePlay.instance._BlockList[4][5]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -1.33f);
        candy = GamePlay.instance._BlockList[4][5]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.33f);
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y,-5.5f);

        block = GamePlay.instance._BlockList[4][6]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -1.33f);
        candy = GamePlay.instance._BlockList[4][6]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.33f);    
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y,-5.5f);

        // [1][1] and [1][5] are moved forward and also lose their colliders below.
        block = GamePlay.instance._BlockList[1][1]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -1.33f);
        candy = GamePlay.instance._BlockList[1][1]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.33f);   
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y,-5.5f);

        block = GamePlay.instance._BlockList[1][5]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -1.33f);
        candy = GamePlay.instance._BlockList[1][5]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.33f);  
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y,-5.5f);

        // Nine cells lose their colliders here, and finish2Start3 adds colliders back to exactly
        // these nine. [4][3] and [4][4], the hand-animated pair, keep theirs.
        block = GamePlay.instance._BlockList[1][1]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[1][5]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[3][3]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[3][4]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[4][2]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[4][5]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[4][6]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[5][3]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[5][4]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());

        // Same dialog setup as in Start, including the same stored positions: (-330, 400) for
        // portrait and (-250, -300) for landscape.
        GameObject helpDialog = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
        helpDialog.transform.SetParent(helpRoot.transform);
        helpDialog.transform.localPosition = new Vector3(0f, 350f, -7.6f);
        helpDialog.GetComponent<RectTransform>().sizeDelta = new Vector2(550, 250);
        BlackBgHelp.instance.PortraitPosition = new Vector2(-330, 400);
        BlackBgHelp.instance.LandScapePosition = new Vector2(-250, -300);
        // Orientations other than Portrait and LandscapeLeft leave the dialog at its
        // localPosition.
        if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
        }
        else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
        }


        // Same HelpText lookup and sizing as step one, with the text id for step two.
        Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
        helpText.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(450f, 200f);
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        helpText.setTextWithID("txtCandyHelp2");

        // Zero-second wait, then the hand animation over [4][3] and [4][4].
        yield return new WaitForSeconds(0f);
        List<BlockManager> blockViewlist = new List<BlockManager>();
        blockViewlist.Add(GamePlay.instance._BlockList[4][3]);
        blockViewlist.Add(GamePlay.instance._BlockList[4][4]);

        BlackBgHelp.instance.StartCoroutine("HandAnim", blockViewlist);
        yield return new WaitForSeconds(0f);
		// Turns swiping back on for step two, which finish2Start3's coroutine will wait on.
		GamePlay.instance.canBeSwiped = true;
    }

    /// <summary>
    /// Ends step two the way finish1Start2 ends step one. It puts the six cells Start2 moved
    /// forward back to z 0, gives new 0.75 by 0.75 colliders to the nine cells Start2 stripped, and
    /// starts Start3, which expects the clones Start2 created.
    /// </summary>
    public void finish2Start3()
    {
        BlackBgHelp.instance.BlackBgBlockDisable();

        //1,1
        block = GamePlay.instance._BlockList[1][1]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
        candy = GamePlay.instance._BlockList[1][1]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);
        //1,5
        block = GamePlay.instance._BlockList[1][5]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
        candy = GamePlay.instance._BlockList[1][5]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);
        //4,3
        block = GamePlay.instance._BlockList[4][3]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
        candy = GamePlay.instance._BlockList[4][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);
        //4,4
        block = GamePlay.instance._BlockList[4][4]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
        candy = GamePlay.instance._BlockList[4][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);
        //4,5
        block = GamePlay.instance._BlockList[4][5]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
        candy = GamePlay.instance._BlockList[4][5]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);
        //4,6
        block = GamePlay.instance._BlockList[4][6]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
        candy = GamePlay.instance._BlockList[4][6]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);

        // This list matches Start2's collider removals cell for cell. A cell in only one of the
        // two lists would be left with no collider, or with two.
        block = GamePlay.instance._BlockList[1][1]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = GamePlay.instance._BlockList[1][5]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = GamePlay.instance._BlockList[3][3]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = GamePlay.instance._BlockList[3][4]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = GamePlay.instance._BlockList[4][2]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = GamePlay.instance._BlockList[4][5]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = GamePlay.instance._BlockList[4][6]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = GamePlay.instance._BlockList[5][3]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = GamePlay.instance._BlockList[5][4]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        // Start3 runs over several frames after this method returns.
        StartCoroutine("Start3");
    }

    /// <summary>
    /// Builds step three with the same sequence as Start2, but moves only four cells forward.
    /// </summary>
    IEnumerator Start3()
    {
        // Removes step two's background and shrinks its help box, as Start2 does for step one.
        Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
        GameObject h = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
        h.GetComponent<Animator>().enabled = false;
        iTween.ScaleTo(h, iTween.Hash("x", 0.05f, "y", 0.15f, "time", 0.25f));
        // The 0.1-second pause and the destruction of helpRoot's children match Start2.
        yield return new WaitForSeconds(0.1f);
        foreach (Transform child in helpRoot.transform)
            Destroy(child.gameObject);
        // Waits for canBeSwiped to turn true, then clears it while step three is built.
        GamePlay.instance.canBeSwiped = false;
        while(!GamePlay.instance.canBeSwiped)
        {
            yield return null;
        }
        GamePlay.instance.canBeSwiped = false;
        yield return new WaitForSeconds(0.1f);
        GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
        blackBg.transform.SetParent(helpRoot.transform);
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y,0f);
        blackBg.transform.localPosition = new Vector3(blackBg.transform.localPosition.x, blackBg.transform.localPosition.y,160f);

        // Step three moves [5][4], [6][3], [6][4] and [7][4] forward, each with a mask.
        block1 = GamePlay.instance._BlockList[5][4]._Block;
        block1.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -1.33f);
        candy = GamePlay.instance._BlockList[5][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.33f);   
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y,-5.5f);

        // [6][3] and [6][4] are the pair later given to HandAnim.
        block2 = GamePlay.instance._BlockList[6][3]._Block;
        block2.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -1.33f);
        candy = GamePlay.instance._BlockList[6][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.33f);    
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y,-5.5f);

        block = GamePlay.instance._BlockList[6][4]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -1.33f);
        candy = GamePlay.instance._BlockList[6][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.33f);   
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y,-5.5f);

        block = GamePlay.instance._BlockList[7][4]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -1.33f);
        candy = GamePlay.instance._BlockList[7][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.33f);   
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y,-5.5f);

        // Seven cells lose their colliders, and finish3End restores exactly these seven. [7][4] is
        // both moved forward and stripped, while the hand-animated pair keeps its colliders.
        block = GamePlay.instance._BlockList[4][4]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[5][3]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[5][5]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[6][2]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[6][5]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[7][3]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[7][4]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());

        GameObject helpDialog = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
        helpDialog.transform.SetParent(helpRoot.transform);
        helpDialog.transform.localPosition = new Vector3(0f, 350f, -7.6f);
        helpDialog.GetComponent<RectTransform>().sizeDelta = new Vector2(550, 250);
        // Step three places its box differently: (-330, 100) in portrait and (-250, 50) in
        // LandscapeLeft, against (-330, 400) and (-250, -300) in steps one and two.
        BlackBgHelp.instance.PortraitPosition = new Vector2(-330, 100f);
        BlackBgHelp.instance.LandScapePosition = new Vector2(-250, 50f);

        // As in the earlier steps, other orientations keep the localPosition set above.
        if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
        }
        else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
        }


        // Same HelpText setup, with the text id for step three.
        Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
        helpText.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(450f, 200f);
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        helpText.setTextWithID("txtCandyHelp3");

        // Zero-second wait, then the hand animation over [6][3] and [6][4].
        yield return new WaitForSeconds(0f);
        List<BlockManager> blockViewlist = new List<BlockManager>();
        blockViewlist.Add(GamePlay.instance._BlockList[6][3]);
        blockViewlist.Add(GamePlay.instance._BlockList[6][4]);

        BlackBgHelp.instance.StartCoroutine("HandAnim", blockViewlist);
        yield return new WaitForSeconds(0f);
		// Final re-enable of swiping; finish3End does not change this flag.
		GamePlay.instance.canBeSwiped = true;
    }

    /// <summary>
    /// Ends step three. It puts the four cells Start3 moved forward back to z 0, restores colliders
    /// on the seven cells Start3 stripped, then tears down the tutorial in callfinish3End.
    /// </summary>
    public void finish3End()
    {
        BlackBgHelp.instance.BlackBgBlockDisable();

        //5,4
        block = GamePlay.instance._BlockList[5][4]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
        candy = GamePlay.instance._BlockList[5][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);
        //6,3
        block = GamePlay.instance._BlockList[6][3]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
        candy = GamePlay.instance._BlockList[6][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);
        //6,4
        block = GamePlay.instance._BlockList[6][4]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
        candy = GamePlay.instance._BlockList[6][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);
        //7,4
        block = GamePlay.instance._BlockList[7][4]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
        candy = GamePlay.instance._BlockList[7][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);

        // Same seven cells as Start3's removal list, each given a 0.75 by 0.75 collider.
        block = GamePlay.instance._BlockList[4][4]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = GamePlay.instance._BlockList[5][3]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = GamePlay.instance._BlockList[5][5]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = GamePlay.instance._BlockList[6][2]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = GamePlay.instance._BlockList[6][5]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = GamePlay.instance._BlockList[7][3]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = GamePlay.instance._BlockList[7][4]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        // callfinish3End needs the BlackBgHelp and HelpBox1 clones from Start3 to still be under
        // helpRoot.
        StartCoroutine("callfinish3End");
    }

    /// <summary>
    /// Final teardown: unlike Start2 and Start3, it neither waits on canBeSwiped nor builds
    /// anything.
    /// </summary>
    IEnumerator callfinish3End()
    {
        // helpIsOn is cleared before any wait, so it is already false during the 0.1-second pause
        // that follows.
        GamePlay.instance.helpIsOn = false;
        yield return new WaitForSeconds(0.1f);
        // Uses the same lookups as the step changes; if either clone is missing, reading
        // gameObject throws.
        Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
        GameObject h = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
        h.GetComponent<Animator>().enabled = false;
        iTween.ScaleTo(h, iTween.Hash("x", 0.05f, "y", 0.15f, "time", 0.25f));
        // After 0.1 seconds the children are destroyed, then helpRoot itself; destroying helpRoot
        // also destroys any child still attached to it.
        yield return new WaitForSeconds(0.1f);  
        foreach (Transform child in helpRoot.transform)
            Destroy(child.gameObject);
        Destroy(helpRoot);
        // Destroying this component also stops its coroutines, including this one, which has no
        // code left to run.
        Destroy(transform.GetComponent<HelpCandyBug>());
    }
}
