/*
 * Runs an in-game tutorial over the match board as a chain of steps, each built by a coroutine and
 * torn down by a finish method. A finish method clears the children of helpRoot and puts back the
 * board blocks the last step lifted (z back to 0, BoxCollider2D re-added). The next coroutine then
 * adds a dimming overlay and a localized help box, lifts chosen blocks and candies to z -1.33 with
 * a mask behind them, and removes colliders from some blocks so raycasts no longer hit them. Start
 * jumps straight to step 4, and OnTouchUpEvent advances when the OK button is tapped, using
 * currentHelp to choose what runs next. The GamePlay flag canBeSwiped gates those taps and the
 * closing waits, and finishThisHelp ends by destroying helpRoot and this component.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using tk2dRuntime.TileMap;
using DG.Tweening;
using LannoLin;
using LannoLin.Controllers;
using UnityEngine.UI;


/// <summary>
/// Must sit on the same GameObject as GamePlay, since Start reads it with GetComponent.
/// ccms._BlockList is indexed at fixed coordinates such as [7][2] and [5][6], so the board must be
/// at least that large.
/// </summary>
public class HelpApple : MonoBehaviour
{
    /// <summary>
    /// Scratch references reused by every step: block, candy and maskBg are overwritten for each
    /// block handled, so after a method returns they hold only the last one.
    /// </summary>
    private Transform block;
    private Transform candy;
    private GameObject maskBg;
    private GameObject helpRoot;
    private GamePlay ccms;
    /// <summary>
    /// Step counter read by OnTouchUpEvent: 1, 2 and 3 route to the matching finish method, and any
    /// other value ends the tutorial; Start4 sets it to 4.
    /// </summary>
    private int currentHelp = 1;
    private GameObject hand;
    private Transform block1;
    private Transform block2;
    /// <summary>
    /// Camera named Camera-Gameplay, used by OnTouchUpEvent to turn screen touch positions into
    /// rays.
    /// </summary>
    private Camera boardCam;
    /// <summary>
    /// Builds the shared root that holds every help object under the UI canvas's GamePlay child,
    /// then enters step 4 directly.
    /// </summary>
    void Start()
    {
        boardCam = GameObject.Find("Camera-Gameplay").GetComponent<Camera>();
        ccms = transform.GetComponent<GamePlay>();
        helpRoot = new GameObject("HelpApple"); 
        helpRoot.AddComponent<RectTransform>();
        // SetParent keeps the world position by default, which is why local position and scale are
        // reset right after it.
        helpRoot.transform.SetParent(GameUIController.instance.UICanvas.transform.Find("GamePlay").transform);
        helpRoot.transform.localPosition = new Vector3(0f, 0f, -401f);
        helpRoot.transform.localScale = Vector3.one;
        
        helpRoot.AddComponent<PowerHide>();
        StartCoroutine(Start4());
    }
    /// <summary>
    /// Moves from step 1 to 2. Children are only marked for destruction here (Destroy takes effect
    /// at the end of the frame), and Start2 is started by name.
    /// </summary>
    public void finish1Start2()
    {
        currentHelp = 2;
        foreach (Transform child in helpRoot.transform)
        {
            Destroy(child.gameObject);
        }

        StartCoroutine("Start2");
    }
    /// <summary>
    /// Step 2: highlights blocks [4][1], [3][3] and [0][5] under a help box with text helpApple2.
    /// </summary>
    IEnumerator Start2()
    {
        // Holds canBeSwiped false for 0.1 s; OnTouchUpEvent ignores OK taps while it is false, so
        // a quick second tap cannot skip this step.
        ccms.canBeSwiped = false;
        yield return new WaitForSeconds(0.1f);
        ccms.canBeSwiped = true;
        
        //Add fading blackbg
        GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBg"));
        blackBg.transform.parent = helpRoot.transform;
        // Gives the overlay a collider of its own so 2D physics queries can hit it.
        blackBg.AddComponent<BoxCollider2D>();
        SpriteRenderer sr = blackBg.GetComponent<SpriteRenderer>();
        // Keeps the prefab's RGB and only sets alpha to 0.6, so the board stays partly visible.
        sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, 0.6f);
        blackBg.transform.localPosition = new Vector3(blackBg.transform.localPosition.x, blackBg.transform.localPosition.y, -6f);
        
        //Add top candies
        block1 = ccms._BlockList[4][1]._Block;
        block1.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -1.33f);
        candy = ccms._BlockList[4][1]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.33f);
        
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -5.5f);

        block2 = ccms._BlockList[3][3]._Block;
        block2.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -1.33f);
        candy = ccms._BlockList[3][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.33f);
        
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -5.5f);

        block = ccms._BlockList[0][5]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -1.33f);
        candy = ccms._BlockList[0][5]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.33f);
        
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);
        
        // The three lifted blocks lose their colliders so raycasts miss them while the step shows;
        // finish2Start3 adds them back.
        block = ccms._BlockList[4][1]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = ccms._BlockList[3][3]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = ccms._BlockList[0][5]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());

        GameObject helpDialog = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox"));
        helpDialog.transform.parent = helpRoot.transform;

        helpDialog.transform.localPosition = new Vector3(0f, -2.5f, -7.6f);
        // Sets the sliced sprite to 600 x 200, with the box placed at (0, -2.5).
        helpDialog.GetComponent<tk2dSlicedSprite>().dimensions = new Vector2(600f, 200f);
        
        TextMesh helpText = helpDialog.transform.Find("HelpText").GetComponent<TextMesh>();
        helpText.transform.localPosition = new Vector3(0f, 0f, helpText.transform.localPosition.z);
        helpText.gameObject.AddComponent<LocaleText>();
        helpText.gameObject.GetComponent<LocaleText>().SetLocaleTextID("helpApple2",5.5f);
        // The OK button is only created after one second, so the step cannot be dismissed before
        // then.
        yield return new WaitForSeconds(1f);
        
        //Add Ok Button
        GameObject okBtn = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/btnPurple"));
        // The OK button is attached to the "HelpBox" dialog made above.
        okBtn.transform.SetParent(helpDialog.transform);
        // Offset 240 units below the dialog's centre and scaled 1.5 in x and y.
        okBtn.transform.localPosition =  new Vector3(0f, -240f, 0f);
        okBtn.transform.localScale = new Vector3(1.5f, 1.5f, 1f);  
        
        GameObject btnTxt = okBtn.transform.Find("btnTxt").gameObject;
        Text helpokText = btnTxt.GetComponent<Text>();
        helpokText.gameObject.AddComponent<LocaleText_uGUI>();
        helpokText.setTextWithID("ok");
    }
    /// <summary>
    /// Moves from step 2 to 3 and undoes Start2's board changes: the three lifted blocks and
    /// candies go back to z 0, and each block gets a new BoxCollider2D. The new collider always has
    /// a fixed 0.75 x 0.75 size, whatever size the block had before.
    /// </summary>
    public void finish2Start3()
    {
        currentHelp = 3;
        foreach (Transform child in helpRoot.transform)
        {
            Destroy(child.gameObject);
        }
        //reset blocks
        block = ccms._BlockList[4][1]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = ccms._BlockList[4][1]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
        
        block = ccms._BlockList[3][3]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = ccms._BlockList[3][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
        
        block = ccms._BlockList[0][5]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = ccms._BlockList[0][5]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
       
        block = ccms._BlockList[4][1]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(.75f,.75f) ;
        block = ccms._BlockList[3][3]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(.75f,.75f) ;
        block = ccms._BlockList[0][5]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(.75f,.75f) ;
        
        StartCoroutine("Start3");
    }
    /// <summary>
    /// Text-only step: overlay and help box with helpApple3, with no lifted blocks. The box sits
    /// higher here (y 0.6) than in Start2 (y -2.5).
    /// </summary>
    IEnumerator Start3()
    {
        ccms.canBeSwiped = false;
        yield return new WaitForSeconds(0.1f);
        ccms.canBeSwiped = true;
        
        //Add fading blackbg
        GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBg"));
        blackBg.transform.parent = helpRoot.transform;
        blackBg.AddComponent<BoxCollider2D>();
        SpriteRenderer sr = blackBg.GetComponent<SpriteRenderer>();
        sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, 0.6f);
        blackBg.transform.localPosition = new Vector3(blackBg.transform.localPosition.x, blackBg.transform.localPosition.y, -6f);

        GameObject helpDialog = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox"));
        helpDialog.transform.parent = helpRoot.transform;

        helpDialog.transform.localPosition = new Vector3(0f, 0.6f, -7.6f);
        helpDialog.GetComponent<tk2dSlicedSprite>().dimensions = new Vector2(600f, 200f);
        
        TextMesh helpText = helpDialog.transform.Find("HelpText").GetComponent<TextMesh>();
        helpText.transform.localPosition = new Vector3(0f, 0f, helpText.transform.localPosition.z);
        helpText.gameObject.AddComponent<LocaleText>();
        helpText.gameObject.GetComponent<LocaleText>().SetLocaleTextID("helpApple3",5.5f);
        
        //Add Ok Button
        yield return new WaitForSeconds(1f);

        
        GameObject okBtn = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/btnPurple"));
        okBtn.transform.SetParent(helpDialog.transform);
        okBtn.transform.localPosition =  new Vector3(0f, -240f, 0f);
        okBtn.transform.localScale = new Vector3(1.5f, 1.5f, 1f);  
        
        GameObject btnTxt = okBtn.transform.Find("btnTxt").gameObject;
        Text helpokText = btnTxt.GetComponent<Text>();
        helpokText.gameObject.AddComponent<LocaleText_uGUI>();
        helpokText.setTextWithID("ok");
    }
    /// <summary>
    /// Sets the step to 4 both here and on GamePlay.helpApple; Start4 repeats this because Start
    /// enters step 4 without passing through here.
    /// </summary>
    public void finish3Start4()
    {
        currentHelp = 4;
        ccms.helpApple = 4;
        foreach (Transform child in helpRoot.transform)
        {
            Destroy(child.gameObject);
        }
        StartCoroutine("Start4");
    }
    /// <summary>
    /// Step 4, also the entry point from Start. The step state is set before the first yield, so
    /// currentHelp is already 4 when Start returns; yield return 0 waits one frame before swiping
    /// is re-enabled.
    /// </summary>
    IEnumerator Start4()
    {
        ccms.canBeSwiped = false;
        currentHelp = 4;
        ccms.helpApple = 4;
        yield return 0;
        ccms.canBeSwiped = true;
        //Add fading blackbg
        GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
        blackBg.transform.SetParent(helpRoot.transform);
        // z is first zeroed through anchoredPosition3D, then local z is set to 160; that last
        // write is the one that stays.
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);
        blackBg.transform.localPosition = new Vector3(blackBg.transform.localPosition.x, blackBg.transform.localPosition.y, 160f);
        
        GameObject helpDialog = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
        helpDialog.transform.SetParent(helpRoot.transform);
        // This position is only a fallback. The orientation check below overwrites x,y through
        // anchoredPosition with (-500, 70) for LandscapeLeft or (-320, 400) for Portrait, and any
        // other orientation keeps (0, 320).
        helpDialog.transform.localPosition = new Vector3(0f, 320f, -7.6f);
        helpDialog.GetComponent<RectTransform>().sizeDelta = new Vector2(500f, 250f);

        BlackBgHelp.instance.PortraitPosition = new Vector2(-320,400);
        BlackBgHelp.instance.LandScapePosition = new Vector2(-500,70);
        if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
        }else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
        }
        
        Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
        // The text area is sized 425 x 200 inside the 500 x 250 box.
        helpText.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(425f, 200f);
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        helpText.setTextWithID("helpApple4");

        //add top candies
        block1 = ccms._BlockList[6][1]._Block;
        block1.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -1.33f);
        candy = ccms._BlockList[6][1]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.33f);
        
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -5.5f);

        block2 = ccms._BlockList[6][2]._Block;
        block2.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -1.33f);
        candy = ccms._BlockList[6][2]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.33f);
        
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -5.5f);

        block = ccms._BlockList[5][1]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -1.33f);
        candy = ccms._BlockList[5][1]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.33f);
        
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

        block = ccms._BlockList[7][1]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -1.33f);
        candy = ccms._BlockList[7][1]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.33f);
        
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

        block = ccms._BlockList[4][1]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -1.33f);
        candy = ccms._BlockList[4][1]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.33f);
        
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);
        
        // Colliders are removed from three of the lifted blocks and from four unlifted ones
        // ([6][0], [6][3], [5][2], [7][2]). Blocks [6][1] and [6][2] keep theirs, and they are the
        // pair handed to HandAnim below.
        block = ccms._BlockList[4][1]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = ccms._BlockList[5][1]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = ccms._BlockList[7][1]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        
        //Add bottom candies
        block = ccms._BlockList[6][0]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = ccms._BlockList[6][3]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = ccms._BlockList[5][2]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = ccms._BlockList[7][2]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        
        // WaitForSeconds(0) still suspends the coroutine, which resumes in a later frame, after
        // the deferred Destroy calls above have taken effect.
        yield return new WaitForSeconds(0f);
        
        List<BlockManager> blockViewlist = new List<BlockManager>();
        
        blockViewlist.Add(GamePlay.instance._BlockList[6][1]);
        blockViewlist.Add(GamePlay.instance._BlockList[6][2]);

        // Starting it on BlackBgHelp.instance makes that object run the coroutine, with the block
        // list as its argument.
        BlackBgHelp.instance.StartCoroutine("HandAnim", blockViewlist);

        yield return new WaitForSeconds(0f);
        GamePlay.instance.canBeSwiped = true;
    }
    
    /// <summary>
    /// Touch-up and mouse-button-up gestures both go to one handler. OnDisable removes both, and
    /// Unity also calls OnDisable when the component is destroyed, so finishThisHelpEnd's Destroy
    /// unhooks them.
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
    
    void OnTouchUpEvent(Vector2 pos)
    {
        // Casts from the touch point through boardCam for 10 units and only considers colliders on
        // layer 8 (mask 1 << 8); only the first hit is checked.
        Ray ray = boardCam.ScreenPointToRay(pos); 
        RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction,10f, 1 << 8);
		if (hit.collider != null) {
            // Unity appends "(Clone)" to instantiated prefab names, so this matches OK buttons
            // made from btnPurple. The tap also needs canBeSwiped to be true, and the step
            // coroutines hold it false for short spans.
            if (hit.transform.name.Equals("btnPurple(Clone)") && GamePlay.instance.canBeSwiped)
            {
                if (currentHelp == 1)
                {
                    finish1Start2();
                }
                else if (currentHelp == 2)
                {
                    finish2Start3();
                }
                else if (currentHelp == 3)
                {
                    finish3Start4();
                }
                else
                {
                    // Any step after 3 ends the tutorial: input is disabled for 0.5 s, and
                    // finishThisHelp runs by name after the same 0.5 s.
                    InputController.instance.DisableInputForDelay(.5f);
                    Invoke("finishThisHelp", .5f);
                }
            }
        }
    }
    
    
    /// <summary>
    /// Undoes Start4: calls BlackBgBlockDisable, clears helpRoot, drops the five lifted blocks back
    /// to z 0, and re-adds 0.75 x 0.75 colliders to the seven blocks Start4 stripped. currentHelp
    /// stays 4, so the next OK tap still goes to finishThisHelp.
    /// </summary>
    public void finish4Start5()
    {
        
        //reset blocks
       BlackBgHelp.instance.BlackBgBlockDisable();

        foreach (Transform child in helpRoot.transform)
        {
            Destroy(child.gameObject);
        }

        block = ccms._BlockList[6][1]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = ccms._BlockList[6][1]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
        
        block = ccms._BlockList[6][2]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = ccms._BlockList[6][2]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
        
        block = ccms._BlockList[5][1]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = ccms._BlockList[5][1]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
        
        block = ccms._BlockList[4][1]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = ccms._BlockList[4][1]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
        
        block = ccms._BlockList[7][1]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = ccms._BlockList[7][1]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
        
        
        block = ccms._BlockList[5][1]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(.75f,.75f) ;
        block = ccms._BlockList[4][1]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(.75f,.75f) ;
        block = ccms._BlockList[7][1]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(.75f,.75f) ;
        
        block = ccms._BlockList[6][0]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(.75f,.75f) ;
        block = ccms._BlockList[6][3]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(.75f,.75f) ;
        block = ccms._BlockList[5][2]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(.75f,.75f) ;
        block = ccms._BlockList[7][2]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(.75f,.75f) ;
        
        
        // Start5 runs synchronously up to its first yield. Because Destroy is deferred to the end
        // of the frame, the children destroyed above still exist, so its Find calls still see
        // them.
        StartCoroutine("Start5");

        
    }
    IEnumerator Start5()
    {
        
        // Find looks for the clone names Unity gives instantiated prefabs. If either child is
        // absent, Find returns null and reading .gameObject throws.
        Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
        GameObject h = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
        // The Animator is switched off so its animation no longer drives the box while iTween
        // scales it to (0.05, 0.15) over 0.25 s.
        h.GetComponent<Animator> ().enabled = false; 

        iTween.ScaleTo(h, iTween.Hash("x", 0.05f,"y", 0.15f,"time",0.25f));
        // Only 0.1 s of the 0.25 s shrink plays before every helpRoot child, the box included, is
        // destroyed.
        yield return new WaitForSeconds(0.1f);
        foreach (Transform child in helpRoot.transform)
        {
            Destroy(child.gameObject);
        }

        // Locks swiping, waits until InputController.canInput turns true, and keeps the lock for a
        // further 0.1 s before building step 5.
        GamePlay.instance.canBeSwiped = false;
        while (InputController.canInput == false)
        {
            yield return null;
        }
        GamePlay.instance.canBeSwiped = false;
        yield return new WaitForSeconds(0.1f);
        
        
        //Add fading blackbg
        GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
        blackBg.transform.SetParent(helpRoot.transform);
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);
        blackBg.transform.localPosition = new Vector3(blackBg.transform.localPosition.x, blackBg.transform.localPosition.y, 160f);
        
        GameObject helpDialog = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
        helpDialog.transform.SetParent(helpRoot.transform);
        helpDialog.transform.localPosition = new Vector3(0f, 320f, -7.6f);
        helpDialog.GetComponent<RectTransform>().sizeDelta = new Vector2(500f, 250f);


        BlackBgHelp.instance.PortraitPosition = new Vector2(-320,400);
        BlackBgHelp.instance.LandScapePosition = new Vector2(-500,70);
        if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
        }else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
        }
        
        Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
        helpText.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(425f, 200f);
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        helpText.setTextWithID("helpApple5");
        
        // Lifts [0][5] and [5][5], but only one mask is made, at block [5][5], the last one
        // assigned to block.
        block = ccms._BlockList[0][5]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -1.33f);
        candy = ccms._BlockList[0][5]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.33f);
        
        block = ccms._BlockList[5][5]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -1.33f);
        candy = ccms._BlockList[5][5]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.33f);
        
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);
        
        // Removes colliders from the four neighbours of [5][5] and from [0][5]. Block [5][5] keeps
        // its collider and is the single block given to HandAnim.
        block = ccms._BlockList[4][5]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = ccms._BlockList[6][5]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = ccms._BlockList[5][6]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = ccms._BlockList[5][4]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = ccms._BlockList[0][5]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());

        yield return new WaitForSeconds(0f);
        
        List<BlockManager> blockViewlist = new List<BlockManager>();

        blockViewlist.Add(GamePlay.instance._BlockList[5][5]);
        
        BlackBgHelp.instance.StartCoroutine("HandAnim", blockViewlist);

        yield return new WaitForSeconds(0f);

        GamePlay.instance.canBeSwiped = true;
    }

    /// <summary>
    /// Reverses Start5's board changes, then runs callMe and finishThisHelpEnd side by side. callMe
    /// shrinks and clears the UI, while finishThisHelpEnd waits on canBeSwiped before tearing
    /// everything down.
    /// </summary>
    public void finishThisHelp()
    {
        BlackBgHelp.instance.BlackBgBlockDisable();
        block = ccms._BlockList[5][5]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = ccms._BlockList[5][5]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
        
        block = ccms._BlockList[0][5]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = ccms._BlockList[0][5]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

        
        block = ccms._BlockList[4][5]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(.75f,.75f) ;
        block = ccms._BlockList[6][5]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(.75f,.75f) ;
        block = ccms._BlockList[5][6]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(.75f,.75f) ;
        block = ccms._BlockList[5][4]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(.75f,.75f) ;

        block = ccms._BlockList[0][5]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(.75f,.75f) ;
        
        StartCoroutine("callMe");
        StartCoroutine("finishThisHelpEnd");
    }
    /// <summary>
    /// Same shrink-and-clear as the opening of Start5: the overlay is destroyed at once, the box
    /// shrinks for 0.1 s, then all helpRoot children are destroyed.
    /// </summary>
    IEnumerator callMe()
    {
        Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
        GameObject h = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
        h.GetComponent<Animator> ().enabled = false; 

        iTween.ScaleTo(h, iTween.Hash("x", 0.05f,"y", 0.15f,"time",0.25f));
        yield return new WaitForSeconds(0.1f);
        foreach (Transform child in helpRoot.transform)
        {
            Destroy(child.gameObject);
        }
    }
    IEnumerator finishThisHelpEnd()
    {
        GamePlay.instance.canBeSwiped = false;
        // The loop only ends when code outside this coroutine sets canBeSwiped back to true; until
        // then helpRoot and this component stay alive.
        while (GamePlay.instance.canBeSwiped == false)
        {
            yield return null;
        }
        // Clears GamePlay.helpIsOn and locks swiping for another 0.1 s. It then destroys helpRoot
        // and this component and resets helpApple to 0; destroying the component also stops its
        // coroutines, so no further step can start.
        GamePlay.instance.helpIsOn = false;
        GamePlay.instance.canBeSwiped = false;
        yield return new WaitForSeconds(0.1f);
        GamePlay.instance.canBeSwiped = true;
        Destroy(helpRoot);
        Destroy(transform.GetComponent<HelpApple>());
        GamePlay.instance.helpApple = 0;
    }
}
