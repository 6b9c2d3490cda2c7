/*
 * Runs a scripted three-step tutorial over the gameplay board: it dims the board, lifts chosen
 * cells forward and shows a localized help box with a hand animation. Start builds a UI root under
 * the canvas, highlights five cells, removes colliders from six of them and then lets the player
 * swipe. Other code must then call finish1Start2, which restores those cells and launches Start2.
 * Start2 waits for canBeSwiped to turn true again before it builds the second step. finish2Start3
 * restores that step's cells and launches Start3, which closes the box, clears helpIsOn and
 * destroys the help root and this component. The calls must come in that order, because each step
 * finds children that the step before created.
 */
using UnityEngine;
using System.Collections;
using LannoLin.Controllers;
using System.Collections.Generic;
using UnityEngine.UI;

public class HelpBubbleFish : MonoBehaviour 
{
    /// <summary>
    /// Scratch reference, reused for whichever board cell is being raised, reset or stripped of its
    /// collider.
    /// </summary>
    Transform block;
    /// <summary>
    /// Scratch reference to the candy on the current cell. Each lift or reset moves the candy
    /// together with its block, so both stay at the same depth.
    /// </summary>
    Transform candy;
    /// <summary>
    /// Holds only the most recent mask. Every mask is also parented to helpRoot, and that is how
    /// all of them are destroyed later.
    /// </summary>
    GameObject maskBg;
    /// <summary>
    /// Parent of every tutorial object. The later steps find the dim background and the help box
    /// among its children by their "(Clone)" names.
    /// </summary>
    private GameObject helpRoot;
	Transform block1;
	Transform block2;
    private Camera boardCam;

    /// <summary>
    /// Runs as a coroutine because Unity lets Start return IEnumerator. It sets up step one and
    /// ends by enabling swipes.
    /// </summary>
    IEnumerator Start()
    {
        // GetComponent is called directly on the Find result, so this throws if no object named
        // "Camera-Gameplay" exists.
        boardCam = GameObject.Find("Camera-Gameplay").GetComponent<Camera>();

        // Overwrites the shared GamePlay.instance with the GamePlay on this same object, so every
        // later _BlockList lookup reads this board.
        GamePlay.instance = this.transform.GetComponent<GamePlay>();

        helpRoot = new GameObject("HelpBubbleFish");
        helpRoot.AddComponent<RectTransform>();
        // Parents the root under the canvas child named "GamePlay". The z of -501 on the next line
        // places the whole tutorial layer relative to that parent.
        helpRoot.transform.SetParent(GameUIController.instance.UICanvas.transform.Find("GamePlay").transform);
        helpRoot.transform.localPosition = new Vector3(0,0,-501);
        helpRoot.transform.localScale = Vector3.one;
        helpRoot.AddComponent<PowerHide>();


        GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
        blackBg.transform.SetParent(helpRoot.transform);
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);
        // The next line replaces the anchored z of 0 set here, leaving the background at local z
        // 160. That puts it behind the masks at -5.5 and the help box at -7.6 within helpRoot.
        blackBg.transform.localPosition = new Vector3(blackBg.transform.localPosition.x, blackBg.transform.localPosition.y, 160f);



		// Each highlighted cell gets the same three moves: block and candy are pulled to z -2 in
		// their own space, then a mask is placed at the block's local x and y inside helpRoot.
		// Step one highlights [1][1], [2][0], [2][1], [3][1] and [3][2].
		block1 = GamePlay.instance._BlockList [1] [1]._Block;
		block1.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -2);
		
		
		candy = GamePlay.instance._BlockList [1] [1]._Candy.transform;				
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2);

		// Every mask is a fresh instance of the same prefab, so the step creates five of them, one
		// per highlighted cell.
		maskBg = (GameObject)Instantiate(Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -5.5f);

		block2 = GamePlay.instance._BlockList [2] [0]._Block;
		block2.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -2);
		
		
		candy = GamePlay.instance._BlockList [2] [0]._Candy.transform;				
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2);

		maskBg = (GameObject)Instantiate(Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -5.5f);
		

		block = GamePlay.instance._BlockList [2] [1]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);


		candy = GamePlay.instance._BlockList [2] [1]._Candy.transform;				
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2);

		maskBg = (GameObject)Instantiate(Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);
				


		block = GamePlay.instance._BlockList [3] [1]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);


		candy = GamePlay.instance._BlockList [3] [1]._Candy.transform;				
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2);

		maskBg = (GameObject)Instantiate(Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);



		block = GamePlay.instance._BlockList [3] [2]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
		
		
		candy = GamePlay.instance._BlockList [3] [2]._Candy.transform;				
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2);
		
		maskBg = (GameObject)Instantiate(Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

		/// Blocks and candy disable
		
		block = GamePlay.instance._BlockList [1] [0]._Block;		
		// Destroying BoxCollider2D keeps these six cells from receiving 2D hits during the hint.
		// Cells [2][0] and [2][1] keep their colliders, matching the pair the hand animation
		// points at. Destroy takes effect at the end of the frame.
		Destroy (block.GetComponent<BoxCollider2D>());
		
		block = GamePlay.instance._BlockList [1] [1]._Block;		
		Destroy (block.GetComponent<BoxCollider2D>());
						

		block = GamePlay.instance._BlockList [2] [2]._Block;		
		Destroy (block.GetComponent<BoxCollider2D>());
				
		

		block = GamePlay.instance._BlockList [3] [0]._Block;		
		Destroy (block.GetComponent<BoxCollider2D>());

		block = GamePlay.instance._BlockList [3] [1]._Block;		
		Destroy (block.GetComponent<BoxCollider2D>());

		block = GamePlay.instance._BlockList [3] [2]._Block;		
		Destroy (block.GetComponent<BoxCollider2D>());

		
		///Helpbox
		GameObject helpDialog = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));        
		// The dialog keeps local z -7.6 even after the orientation branch below replaces its x and
		// y.
		helpDialog.transform.SetParent(helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3(0,350,-7.6f);
		helpDialog.GetComponent<RectTransform>().sizeDelta = new Vector2(550,250);
        // Height over width: 2340/1080 ≈ 2.17 exceeds 1.9 and picks portrait y 450, while
        // 1920/1080 ≈ 1.78 picks y 300.
        float screenAspect = (float)Screen.height / (float)Screen.width;
        if (screenAspect > 1.9f)
        {
            BlackBgHelp.instance.PortraitPosition = new Vector2(-330, 450);
        }
        else
        {
            BlackBgHelp.instance.PortraitPosition = new Vector2(-330, 300);
        }
            
        
        BlackBgHelp.instance.LandScapePosition = new Vector2(-250, -300);


        // Only LandscapeRight and Portrait are handled. Any other orientation leaves the box at
        // local (0, 350) from the earlier assignment.
        if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeRight)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
        }
        else if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
        }

        
        // The text area is sized first, then LocaleText_uGUI is attached and the string is chosen
        // by the ID "txtBubbleFishHelp1".
        Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();        
        helpText.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(450, 200);
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        helpText.setTextWithID("txtBubbleFishHelp1");        

        // WaitForSeconds(0) still suspends the coroutine, so the hand animation starts on a later
        // frame, after the dialog exists.
        yield return new WaitForSeconds(0);
		
		List<BlockManager> blockViewlist = new List<BlockManager>();
		
		blockViewlist.Add(GamePlay.instance._BlockList [2] [0]);		
		blockViewlist.Add(GamePlay.instance._BlockList [2] [1]);

        // Started by name on BlackBgHelp.instance, so the coroutine runs on that object. Renaming
        // HandAnim there would break this without a compile error.
        BlackBgHelp.instance.StartCoroutine("HandAnim", blockViewlist);
        
        yield return new WaitForSeconds(0);
        // Swiping opens only after another frame passes, once the hand animation has been started.
        GamePlay.instance.canBeSwiped = true;
    }

    /// <summary>
    /// Ends step one: it reverses every lift and collider removal done in Start, then launches
    /// Start2.
    /// </summary>
    public void finish1Start2()// Process of finishing 1st Help Bubble
    {
        BlackBgHelp.instance.BlackBgBlockDisable();

		/// Blocks Candy Focus
		block = GamePlay.instance._BlockList [1] [1]._Block;
		// Returning block and candy to z 0 undoes the -2 lift for the same five cells.
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
		
		candy = GamePlay.instance._BlockList [1] [1]._Candy.transform;				
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

		block = GamePlay.instance._BlockList [2] [0]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
		
		candy = GamePlay.instance._BlockList [2][0]._Candy.transform;				
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
		
		block = GamePlay.instance._BlockList [2][1]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
		
		candy = GamePlay.instance._BlockList [2][1]._Candy.transform;				
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
		
		block = GamePlay.instance._BlockList [3][1]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
		
		candy = GamePlay.instance._BlockList [3][1]._Candy.transform;				
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);


		block = GamePlay.instance._BlockList [3][2]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
		
		candy = GamePlay.instance._BlockList [3][2]._Candy.transform;				
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
		
		/// Blocks and candy enable
		
		block = GamePlay.instance._BlockList [1][0]._Block;
		// Colliders come back as new components sized 0.75 by 0.75. Only the size is set, so any
		// other settings the removed colliders had are not carried over.
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		
		block = GamePlay.instance._BlockList [1][1]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);


		block = GamePlay.instance._BlockList [2][2]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);


		block = GamePlay.instance._BlockList [3][0]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

		block = GamePlay.instance._BlockList [3][1]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

		block = GamePlay.instance._BlockList [3][2]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

		// Started by method name, so renaming Start2 would break this silently.
		StartCoroutine("Start2");

    }

    /// <summary>
    /// Step two: closes the first box, waits for the next swipe, then highlights [3][0], [3][2] and
    /// [3][4] under a titled box.
    /// </summary>
    IEnumerator Start2()
    {		
		// Finds the background by its instantiated name and throws if it is not a child of
		// helpRoot.
		Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
		
		GameObject h = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
        // The Animator is turned off before iTween runs its 0.25 s shrink toward scale (0.05,
        // 0.15).
        h.GetComponent<Animator>().enabled = false;
		iTween.ScaleTo(h, iTween.Hash ("x",0.05f, "y",  0.15f,"time",  0.25f));
		// Only 0.1 s of the 0.25 s shrink plays before the children, including the box, are
		// destroyed.
		yield return new WaitForSeconds(0.1f);

		// Destroy is deferred to the end of the frame, so destroying helpRoot's children while
		// iterating over them does not skip any.
		foreach (Transform child in helpRoot.transform) {				
			GameObject.Destroy (child.gameObject);
		}

		// Clears the flag set at the end of Start, then polls once per frame until other code sets
		// it true again. The flag is cleared again afterwards, so no swipe is accepted while the
		// next step is built.
		GamePlay.instance.canBeSwiped = false;
		
		while (!GamePlay.instance.canBeSwiped) {
			yield return null;
		}
		GamePlay.instance.canBeSwiped = false;


		yield return new WaitForSeconds(0.1f);
        // Same background set-up as in Start, ending at local z 160.
        GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
        
        blackBg.transform.SetParent(helpRoot.transform);
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);
        blackBg.transform.localPosition = new Vector3(blackBg.transform.localPosition.x, blackBg.transform.localPosition.y, 160f);



        block1 = GamePlay.instance._BlockList[3][0]._Block;
		// Step two lifts cells to z -1.33 rather than the -2 used in step one.
		block1.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -1.33f);
		
		
		candy = GamePlay.instance._BlockList [3][0]._Candy.transform;				
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.33f);
		
		maskBg = (GameObject)Instantiate(Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -5.5f);

		block2 = GamePlay.instance._BlockList [3][2]._Block;
		block2.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -1.33f);
		
		
		candy = GamePlay.instance._BlockList [3][2]._Candy.transform;				
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.33f);
		
		maskBg = (GameObject)Instantiate(Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -5.5f);
		


		block = GamePlay.instance._BlockList [3][4]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -1.33f);
		
		
		candy = GamePlay.instance._BlockList [3][4]._Candy.transform;				
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.33f);
		
		maskBg = (GameObject)Instantiate(Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);



		/// Blocks and candy disable
		
		block = GamePlay.instance._BlockList [3][2]._Block;		
		// Here [3][0] keeps its collider, since it is the only cell the hand animation targets.
		// Cells [3][2], [3][4], [2][0] and [4][0] lose theirs.
		Destroy (block.GetComponent<BoxCollider2D>());
		
		block = GamePlay.instance._BlockList [3][4]._Block;		
		Destroy (block.GetComponent<BoxCollider2D>());


		block = GamePlay.instance._BlockList [2][0]._Block;		
		Destroy (block.GetComponent<BoxCollider2D>());
				
		

		block = GamePlay.instance._BlockList [4][0]._Block;		
		Destroy (block.GetComponent<BoxCollider2D>());
		



		///Helpbox
		GameObject helpDialog = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));        
        // The box is taller than in step one (300 versus 250) to hold the title, circle and line.
        // Both orientation positions are fixed, with no aspect check.
        helpDialog.transform.SetParent(helpRoot.transform);
        helpDialog.transform.localPosition = new Vector3(0, 350, -7.6f);
        helpDialog.GetComponent<RectTransform>().sizeDelta = new Vector2(550,300);
        BlackBgHelp.instance.PortraitPosition = new Vector2(-320,300);
        BlackBgHelp.instance.LandScapePosition = new Vector2(-220, 85);

        if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeRight)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
        }
        else if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
        }


        Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();        
        helpText.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(500, 100);
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        helpText.setTextWithID("txtBubbleFishHelp2");           
        
        // Moves the text down to y -70, below the line at y 5 and the title at y 70.
        helpText.transform.localPosition = new Vector3(0, -70f, -0.2f);


        GameObject lineObj = helpDialog.transform.Find("line").gameObject;
        lineObj.SetActive(true);   
        lineObj.transform.localPosition = new Vector3(0, 5f, 0);  

        // The circle is parented to the dialog rather than helpRoot, so it is destroyed along with
        // the box.
        GameObject helpCircle = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpCircle"));
        
        helpCircle.transform.SetParent(helpDialog.transform);
        helpCircle.transform.localPosition = new Vector3(-150,75,0);
        // Fills the circle with the objBubbleFish sprite from the ObjectiveCollection_UI sheet and
        // resizes the Image to that sprite's native pixel size.
        helpCircle.transform.Find ("arrow1").GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("ObjectiveCollection_UI", "objBubbleFish");
        helpCircle.transform.Find ("arrow1").GetComponent<Image>().SetNativeSize();
        // The title sits in the same box as the text. It is activated, sized 250 by 100 and given
        // the ID "txtBubbleFishName".
        GameObject HelpTitle = helpDialog.transform.Find("HelpTitle").gameObject;
        HelpTitle.SetActive(true);
        HelpTitle.GetComponent<RectTransform>().sizeDelta = new Vector2(250, 100);
        HelpTitle.transform.localPosition = new Vector3(50, 70, -0.02f);
        helpText = HelpTitle.GetComponent<Text>();                
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        helpText.setTextWithID("txtBubbleFishName");

		yield return new WaitForSeconds(0);
		
		List<BlockManager> blockViewlist = new List<BlockManager>();
		
		blockViewlist.Add(GamePlay.instance._BlockList [3][0]);		

        // Same name-based start of HandAnim as in Start, now with the single cell [3][0].
        BlackBgHelp.instance.StartCoroutine("HandAnim", blockViewlist);
        
        yield return new WaitForSeconds(0);
        // Opens swipes again after a frame has passed, as at the end of Start.
        GamePlay.instance.canBeSwiped = true;

    }

    /// <summary>
    /// Ends step two: resets the three lifted cells to z 0, restores the four removed colliders at
    /// 0.75 by 0.75, and launches Start3.
    /// </summary>
    public void finish2Start3()// Process of finishing 2nd Help Bubble
    {
        BlackBgHelp.instance.BlackBgBlockDisable();
		
		/// Blocks Candy Focus
		block = GamePlay.instance._BlockList [3][0]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
		
		candy = GamePlay.instance._BlockList [3][0]._Candy.transform;			
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
		block = GamePlay.instance._BlockList [3][2]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
		
		candy = GamePlay.instance._BlockList [3][2]._Candy.transform;				
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
		
		block = GamePlay.instance._BlockList [3][4]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
		
		candy = GamePlay.instance._BlockList [3][4]._Candy.transform;				
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
		
		
		/// Blocks and candy enable
		

		block = GamePlay.instance._BlockList [3][2]._Block;		
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		
		block = GamePlay.instance._BlockList [3][4]._Block;				
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

		block = GamePlay.instance._BlockList [2][0]._Block;		
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
				
		

		block = GamePlay.instance._BlockList [4][0]._Block;		
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);


		// Started by name, like Start2, so the method name must stay Start3.
		StartCoroutine("Start3");
    }

    //========================= Last Help Bubble
    IEnumerator Start3()
    {		
		
		// Same shrink-and-clear as Start2, but no new step follows.
		Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);		
		GameObject h = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
        h.GetComponent<Animator>().enabled = false;
		iTween.ScaleTo(h, iTween.Hash ("x",0.05f, "y",  0.15f,"time",  0.25f));

		// Cleared before the 0.1 s wait, so the game sees help as off while the box is still
		// shrinking.
		GamePlay.instance.helpIsOn = false;

		yield return new WaitForSeconds(0.1f);
		foreach (Transform child in helpRoot.transform) {				
			GameObject.Destroy (child.gameObject);
		}

        // Destroying helpRoot and then this component ends the tutorial. The children were already
        // queued for destruction by the loop above.
        Destroy(helpRoot);
        Destroy(transform.GetComponent<HelpBubbleFish>());
	}

}
