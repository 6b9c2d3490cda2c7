/*
 * Runs a two-step scripted tutorial on the game board: each step dims the screen, lifts chosen
 * cells and their candies out of the board's z 0 plane with a mask behind each, removes colliders
 * from nearby cells and starts a hand animation. Start builds step one; finish1Start2 undoes it
 * and runs Start2, which waits until other code sets canBeSwiped true again before building step
 * two with a localized help box. finish2Start3 undoes step two and runs Start3, which tears
 * everything down and removes this component. All created objects hang under helpRoot, so each
 * teardown walks its children.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;

public class HelpPowerBreaker:MonoBehaviour
{
	/// <summary>
	/// block, candy and maskBg are scratch references that are overwritten cell after cell, so
	/// after a step they only hold the last cell handled.
	/// </summary>
	Transform block;
	Transform candy;
	GameObject maskBg;
	/// <summary>
	/// Parent of every object the tutorial instantiates; created in Start, emptied in Start2, and
	/// destroyed with its children in Start3.
	/// </summary>
	GameObject helpRoot;
	Transform block1;
    Transform block2;
    Camera boardCam;
	IEnumerator Start ()
    {
        boardCam=GameObject.Find("Camera-Gameplay").GetComponent<Camera>();
        // Points the shared GamePlay.instance at the GamePlay component on this same object, so
        // every _BlockList lookup below reads this board.
        GamePlay.instance=this.transform.GetComponent<GamePlay>();
        // Builds the container under the canvas's GamePlay panel; the RectTransform lets it sit in
        // that UI hierarchy, and unit scale keeps children at their prefab size.
        helpRoot=new GameObject("HelpSurpriseObject");
        helpRoot.AddComponent<RectTransform>();
        helpRoot.transform.SetParent(GameUIController.instance.UICanvas.transform.Find("GamePlay").transform);
        helpRoot.transform.localPosition=new Vector3(0f,0f,-401f);
        helpRoot.transform.localScale=Vector3.one;
        helpRoot.AddComponent<PowerHide>();
        // display the dim screen first
        GameObject blackBg=(GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
        blackBg.transform.SetParent(helpRoot.transform);
        // Zeroes the anchored z while keeping x and y, then pushes the inner BlackBg to z -1.2 and
        // the whole prefab to local z 160; Start2 repeats these exact steps when it rebuilds the
        // dim layer.
        blackBg.GetComponent<RectTransform>().anchoredPosition3D=new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x,blackBg.GetComponent<RectTransform>().anchoredPosition.y,0.0f);
        var blackBgPos=blackBg.transform.Find("BlackBg").localPosition;
        blackBg.transform.Find("BlackBg").localPosition=new Vector3(blackBgPos.x,blackBgPos.y,-1.2f);
        blackBg.transform.localPosition=new Vector3(blackBg.transform.localPosition.x,blackBg.transform.localPosition.y,160f);


        //Main candy
        block1= GamePlay.instance._BlockList[3][4]._Block;
        // Moves the block and its candy to z -2, off the z 0 plane that finish1Start2 later
        // restores, and puts a mask prefab at the same x and y at z -5.5. Each highlighted cell
        // below repeats this pattern: [3][4], then [4][3] through [4][6].
        block1.localPosition=new Vector3(block1.localPosition.x,block1.localPosition.y,-2f);
        candy=GamePlay.instance._BlockList[3][4]._Candy.transform;
        candy.localPosition=new Vector3(candy.localPosition.x,candy.localPosition.y,-2f);
        maskBg=(GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition=new Vector3(block1.localPosition.x,block1.localPosition.y,-5.5f);

        // Right Help 1 candy
        block= GamePlay.instance._BlockList[4][3]._Block;
        block.localPosition=new Vector3(block.localPosition.x,block.localPosition.y,-2f);
        candy=GamePlay.instance._BlockList[4][3]._Candy.transform;
        candy.localPosition=new Vector3(candy.localPosition.x,candy.localPosition.y,-2f);
        maskBg=(GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition=new Vector3(block.localPosition.x,block.localPosition.y,-5.5f);
        // Right Help 2 candy
        block= GamePlay.instance._BlockList[4][4]._Block;
        block.localPosition=new Vector3(block.localPosition.x,block.localPosition.y,-2f);
        candy=GamePlay.instance._BlockList[4][4]._Candy.transform;
        candy.localPosition=new Vector3(candy.localPosition.x,candy.localPosition.y,-2f);
        maskBg=(GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition=new Vector3(block.localPosition.x,block.localPosition.y,-5.5f);
        // Right Help 3 candy
        block= GamePlay.instance._BlockList[4][5]._Block;
        block.localPosition=new Vector3(block.localPosition.x,block.localPosition.y,-2f);
        candy=GamePlay.instance._BlockList[4][5]._Candy.transform;
        candy.localPosition=new Vector3(candy.localPosition.x,candy.localPosition.y,-2f);
        maskBg=(GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition=new Vector3(block.localPosition.x,block.localPosition.y,-5.5f);
        // Right Help 4 candy
        block= GamePlay.instance._BlockList[4][6]._Block;
        block.localPosition=new Vector3(block.localPosition.x,block.localPosition.y,-2f);
        candy=GamePlay.instance._BlockList[4][6]._Candy.transform;
        candy.localPosition=new Vector3(candy.localPosition.x,candy.localPosition.y,-2f);
        maskBg=(GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition=new Vector3(block.localPosition.x,block.localPosition.y,-5.5f);

        //block Destroy
        block= GamePlay.instance._BlockList[3][3]._Block;
        // Removes colliders from [3][3], [3][5], [4][3], [4][5] and [4][6]; [3][4] and [4][4], the
        // pair the hand is given below, are not touched. finish1Start2 adds these five back.
        Destroy(block.GetComponent<BoxCollider2D>());
        block= GamePlay.instance._BlockList[3][5]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block= GamePlay.instance._BlockList[4][3]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block= GamePlay.instance._BlockList[4][5]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block= GamePlay.instance._BlockList[4][6]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());

        // A zero wait still suspends the coroutine until a later frame, so the hand starts only
        // after the layout above has been applied.
        yield return new WaitForSeconds(0.0f);
        // show the hand pointing to the candy
        List<BlockManager> blockViewlist=new List<BlockManager>();
        blockViewlist.Add(GamePlay.instance._BlockList[3][4]);
        blockViewlist.Add(GamePlay.instance._BlockList[4][4]);
        // HandAnim is started by name on BlackBgHelp.instance, so it runs on that object and
        // receives the two cells in list order, [3][4] then [4][4].
        BlackBgHelp.instance.StartCoroutine("HandAnim",blockViewlist);
        yield return new WaitForSeconds(0.0f);
        // Swiping is reopened only after the step is fully laid out.
        GamePlay.instance.canBeSwiped=true;
	}

	/// <summary>
	/// Ends the first step: disables the dim blocker, returns the five lifted cells and their
	/// candies to z 0, and gives the five stripped cells new colliders before starting Start2. Must
	/// follow Start, because Start2 looks up the dim prefab that Start created under helpRoot.
	/// </summary>
	public void finish1Start2()
	{
		BlackBgHelp.instance.BlackBgBlockDisable();
		//Main candy 1
        block= GamePlay.instance._BlockList[3][4]._Block;
        block.localPosition=new Vector3(block.localPosition.x,block.localPosition.y,0f);
        candy=GamePlay.instance._BlockList[3][4]._Candy.transform;
        candy.localPosition=new Vector3(candy.localPosition.x,candy.localPosition.y,0f);

        // Right Help 1 candy
        block= GamePlay.instance._BlockList[4][3]._Block;
        block.localPosition=new Vector3(block.localPosition.x,block.localPosition.y,0f);
        candy=GamePlay.instance._BlockList[4][3]._Candy.transform;
        candy.localPosition=new Vector3(candy.localPosition.x,candy.localPosition.y,0f);

        // Right Help 2 candy
        block= GamePlay.instance._BlockList[4][4]._Block;
        block.localPosition=new Vector3(block.localPosition.x,block.localPosition.y,0f);
        candy=GamePlay.instance._BlockList[4][4]._Candy.transform;
        candy.localPosition=new Vector3(candy.localPosition.x,candy.localPosition.y,0f);

        // Right Help 3 candy	
        block= GamePlay.instance._BlockList[4][5]._Block;
        block.localPosition=new Vector3(block.localPosition.x,block.localPosition.y,0f);
        candy=GamePlay.instance._BlockList[4][5]._Candy.transform;
        candy.localPosition=new Vector3(candy.localPosition.x,candy.localPosition.y,0f);

        // Right Help 4 4
        block= GamePlay.instance._BlockList[4][6]._Block;
        block.localPosition=new Vector3(block.localPosition.x,block.localPosition.y,0f);
        candy=GamePlay.instance._BlockList[4][6]._Candy.transform;
        candy.localPosition=new Vector3(candy.localPosition.x,candy.localPosition.y,0f);
        //block add
        block= GamePlay.instance._BlockList[3][3]._Block;
        // Each restored collider is sized 0.75 by 0.75 through a second lookup of the component
        // just added.
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size=new Vector2(0.75f,0.75f);
        block= GamePlay.instance._BlockList[3][5]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size=new Vector2(0.75f,0.75f);
        block= GamePlay.instance._BlockList[4][3]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size=new Vector2(0.75f,0.75f);
        block= GamePlay.instance._BlockList[4][5]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size=new Vector2(0.75f,0.75f);
        block= GamePlay.instance._BlockList[4][6]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size=new Vector2(0.75f,0.75f);
		StartCoroutine("Start2");
	}

	/// <summary>
	/// Tears down the first step, waits for the swipe flag to come back, then builds the second
	/// step: lifts seven cells in column 4, strips three colliders, and shows a localized help box
	/// placed by screen shape and orientation.
	/// </summary>
	IEnumerator Start2 ()
	{
		// Found by its instance name, so this relies on the dim prefab from Start still being
		// under helpRoot; Find returns null otherwise and the .gameObject access throws.
		Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
		yield return new WaitForSeconds (0.1f);
		// find all the object destroy
		foreach (Transform itemObj in helpRoot.transform) {
			Destroy(itemObj.gameObject);
		}
		// Clears the swipe flag and then checks it once per frame until other code sets it true
		// again; that change is what lets the second step begin.
		GamePlay.instance.canBeSwiped = false;

		while (!GamePlay.instance.canBeSwiped) {
			yield return null;
		}

		// Locks swiping again while the second step is built; the last line of this coroutine
		// reopens it.
		GamePlay.instance.canBeSwiped = false;
		yield return new WaitForSeconds (0.1f);
		// display the dim screen first
		GameObject blackBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BlackBgHelp"));
		blackBg.transform.SetParent (helpRoot.transform);
		blackBg.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (blackBg.GetComponent<RectTransform> ().anchoredPosition.x, blackBg.GetComponent<RectTransform> ().anchoredPosition.y, 0.0f);
		var blackBgPos = blackBg.transform.Find ("BlackBg").localPosition;
		blackBg.transform.Find ("BlackBg").localPosition = new Vector3 (blackBgPos.x, blackBgPos.y, -1.2f);
		blackBg.transform.localPosition = new Vector3 (blackBg.transform.localPosition.x, blackBg.transform.localPosition.y, 160f);

		// Vertical center candy
		block1= GamePlay.instance._BlockList[0][4]._Block;
		// The second step uses z -1.33 instead of -2 and lifts [0][4], [1][4], [2][4], [4][4],
		// [5][4], [6][4] and [7][4], skipping [3][4]; each gets the same mask at z -5.5.
		block1.localPosition=new Vector3(block1.localPosition.x,block1.localPosition.y,-1.33f);
		candy=GamePlay.instance._BlockList[0][4]._Candy.transform;
		candy.localPosition=new Vector3(candy.localPosition.x,candy.localPosition.y,-1.33f);
		maskBg=(GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition=new Vector3(block1.localPosition.x,block1.localPosition.y,-5.5f);


		// Right Help 1 candy
		block2= GamePlay.instance._BlockList[1][4]._Block;
		block2.localPosition=new Vector3(block2.localPosition.x,block2.localPosition.y,-1.33f);
		candy=GamePlay.instance._BlockList[1][4]._Candy.transform;
		candy.localPosition=new Vector3(candy.localPosition.x,candy.localPosition.y,-1.33f);
		maskBg=(GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition=new Vector3(block2.localPosition.x,block2.localPosition.y,-5.5f);
		// Right Help 2 candy
		block= GamePlay.instance._BlockList[2][4]._Block;
		block.localPosition=new Vector3(block.localPosition.x,block.localPosition.y,-1.33f);
		candy=GamePlay.instance._BlockList[2][4]._Candy.transform;
		candy.localPosition=new Vector3(candy.localPosition.x,candy.localPosition.y,-1.33f);
		maskBg=(GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition=new Vector3(block.localPosition.x,block.localPosition.y,-5.5f);

		// Main candy
		block= GamePlay.instance._BlockList[4][4]._Block;
		block.localPosition=new Vector3(block.localPosition.x,block.localPosition.y,-1.33f);
		candy=GamePlay.instance._BlockList[4][4]._Candy.transform;
		candy.localPosition=new Vector3(candy.localPosition.x,candy.localPosition.y,-1.33f);
		maskBg=(GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition=new Vector3(block.localPosition.x,block.localPosition.y,-5.5f);

		// Right Help 3 candy	
		block= GamePlay.instance._BlockList[5][4]._Block;
		block.localPosition=new Vector3(block.localPosition.x,block.localPosition.y,-1.33f);
		candy=GamePlay.instance._BlockList[5][4]._Candy.transform;
		candy.localPosition=new Vector3(candy.localPosition.x,candy.localPosition.y,-1.33f);
		maskBg=(GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition=new Vector3(block.localPosition.x,block.localPosition.y,-5.5f);

		// Right Help 4 4
		block= GamePlay.instance._BlockList[6][4]._Block;
		block.localPosition=new Vector3(block.localPosition.x,block.localPosition.y,-1.33f);
		candy=GamePlay.instance._BlockList[6][4]._Candy.transform;
		candy.localPosition=new Vector3(candy.localPosition.x,candy.localPosition.y,-1.33f);
		maskBg=(GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition=new Vector3(block.localPosition.x,block.localPosition.y,-5.5f);

		block= GamePlay.instance._BlockList[7][4]._Block;
		block.localPosition=new Vector3(block.localPosition.x,block.localPosition.y,-1.33f);
		candy=GamePlay.instance._BlockList[7][4]._Candy.transform;
		candy.localPosition=new Vector3(candy.localPosition.x,candy.localPosition.y,-1.33f);
		maskBg=(GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition=new Vector3(block.localPosition.x,block.localPosition.y,-5.5f);

		//block Destroy
		block= GamePlay.instance._BlockList[3][4]._Block;
		// Removes colliders from [3][4], [4][3] and [4][5], the cells beside [4][4]; finish2Start3
		// adds these three back.
		Destroy(block.GetComponent<BoxCollider2D>());
		block= GamePlay.instance._BlockList[4][3]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block= GamePlay.instance._BlockList[4][5]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());

		// Help Text
		GameObject helpDialog=(GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
		helpDialog.transform.SetParent(helpRoot.transform);
		helpDialog.transform.localPosition=new Vector3(0,350,-7.6f);
		helpDialog.GetComponent<RectTransform>().sizeDelta=new Vector2(550,250);
		// Height over width: a 1080 by 2340 screen gives about 2.17, above 1.9, so portrait uses y
		// 550; 1080 by 1920 gives about 1.78 and uses y 400.
		float screenAspect=(float)Screen.height/(float)Screen.width;
		if(screenAspect>1.9)
		{
			BlackBgHelp.instance.PortraitPosition=new Vector2(-330,550);
		}
		else
		{
			BlackBgHelp.instance.PortraitPosition=new Vector2(-330,400);
		}
		BlackBgHelp.instance.LandScapePosition=new Vector2(-600,-100);
		// Only LandscapeLeft and Portrait move the dialog; any other orientation keeps the local
		// position set above.
		if(OrientationDetector.Instance.currentOrientation==ScreenOrientation.LandscapeLeft)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition=BlackBgHelp.instance.LandScapePosition;
		}
		else if(OrientationDetector.Instance.currentOrientation==ScreenOrientation.Portrait)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition=BlackBgHelp.instance.PortraitPosition;
		}
		// The body text is offset and resized, then given a LocaleText_uGUI before its text is set
		// from the PowerBreakerHelp ID.
		Text helpText=helpDialog.transform.Find("HelpText").GetComponent<Text>();
		helpText.gameObject.GetComponent<RectTransform>().anchoredPosition=new Vector2(0,-30);
		helpText.gameObject.GetComponent<RectTransform>().sizeDelta=new Vector2(500,160);
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		helpText.setTextWithID("PowerBreakerHelp");
		GameObject lineObj=helpDialog.transform.Find("line").gameObject;
		lineObj.transform.localPosition=new Vector3(0,55,0);
		lineObj.SetActive(true);
		// The title and divider are switched on here; the title text is set from the
		// PowerBreakerName ID the same way as the body.
		GameObject HelpTitle=helpDialog.transform.Find("HelpTitle").gameObject;
		HelpTitle.SetActive(true);
		HelpTitle.GetComponent<RectTransform>().sizeDelta=new Vector2(450,50);
		HelpTitle.transform.localPosition=new Vector3(0,85,-0.02f);
		helpText=HelpTitle.GetComponent<Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		helpText.setTextWithID("PowerBreakerName");
        yield return new WaitForSeconds(0.0f);
        // show the hand pointing to the candy
        List<BlockManager> blockViewlist=new List<BlockManager>();
        // This time the hand is given a single cell, [4][4].
        blockViewlist.Add(GamePlay.instance._BlockList[4][4]);
        BlackBgHelp.instance.StartCoroutine("HandAnim",blockViewlist);
		yield return new WaitForSeconds(0.0f);
		GamePlay.instance.canBeSwiped=true;
	}
	/// <summary>
	/// Ends the second step: disables the dim blocker, returns the seven lifted column-4 cells to z
	/// 0, gives the three cells stripped in Start2 new 0.75 by 0.75 colliders, then runs Start3.
	/// Must follow Start2, which created the help box that Start3 looks up.
	/// </summary>
	public void finish2Start3()
	{
		Debug.Log("isthis PArt called");
		BlackBgHelp.instance.BlackBgBlockDisable();
		//Main candy 1
        block= GamePlay.instance._BlockList[0][4]._Block;
        block.localPosition=new Vector3(block.localPosition.x,block.localPosition.y,0f);
        candy=GamePlay.instance._BlockList[0][4]._Candy.transform;
        candy.localPosition=new Vector3(candy.localPosition.x,candy.localPosition.y,0f);
		// Right Help 1 candy
        block= GamePlay.instance._BlockList[1][4]._Block;
        block.localPosition=new Vector3(block.localPosition.x,block.localPosition.y,0f);
        candy=GamePlay.instance._BlockList[1][4]._Candy.transform;
        candy.localPosition=new Vector3(candy.localPosition.x,candy.localPosition.y,0f);
		// Right Help 2 candy
        block= GamePlay.instance._BlockList[2][4]._Block;
        block.localPosition=new Vector3(block.localPosition.x,block.localPosition.y,0f);
        candy=GamePlay.instance._BlockList[2][4]._Candy.transform;
        candy.localPosition=new Vector3(candy.localPosition.x,candy.localPosition.y,0f);
		// Right Help 3 candy	
        block= GamePlay.instance._BlockList[4][4]._Block;
        block.localPosition=new Vector3(block.localPosition.x,block.localPosition.y,0f);
        candy=GamePlay.instance._BlockList[4][4]._Candy.transform;
        candy.localPosition=new Vector3(candy.localPosition.x,candy.localPosition.y,0f);
		// Right Help 4 4
        block= GamePlay.instance._BlockList[5][4]._Block;
        block.localPosition=new Vector3(block.localPosition.x,block.localPosition.y,0f);
        candy=GamePlay.instance._BlockList[5][4]._Candy.transform;
        candy.localPosition=new Vector3(candy.localPosition.x,candy.localPosition.y,0f);
        block= GamePlay.instance._BlockList[6][4]._Block;
        block.localPosition=new Vector3(block.localPosition.x,block.localPosition.y,0f);
        candy=GamePlay.instance._BlockList[6][4]._Candy.transform;
        candy.localPosition=new Vector3(candy.localPosition.x,candy.localPosition.y,0f);
        block= GamePlay.instance._BlockList[7][4]._Block;
        block.localPosition=new Vector3(block.localPosition.x,block.localPosition.y,0f);
        candy=GamePlay.instance._BlockList[7][4]._Candy.transform;
        candy.localPosition=new Vector3(candy.localPosition.x,candy.localPosition.y,0f);
        //block add
        block= GamePlay.instance._BlockList[3][4]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size=new Vector2(0.75f,0.75f);
        block= GamePlay.instance._BlockList[4][3]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size=new Vector2(0.75f,0.75f);
        block= GamePlay.instance._BlockList[4][5]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size=new Vector2(0.75f,0.75f);

		StartCoroutine("Start3");
	}
	/// <summary>
	/// Final teardown: destroys the dim layer, shrinks the help box, clears helpIsOn, and after 0.1
	/// s destroys every child of helpRoot, helpRoot itself and this component.
	/// </summary>
	IEnumerator Start3 ()
	{
		Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);

		GameObject hitTrans = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
		// Turns off the box's Animator before iTween shrinks it toward x 0.05 and y 0.15 over 0.25
		// s.
		hitTrans.GetComponent<Animator>().enabled = false;
		iTween.ScaleTo(hitTrans, iTween.Hash("x",0.05f,"y",0.15f,"time",0.25f)); 

		GamePlay.instance.helpIsOn = false;
		yield return new WaitForSeconds(0.1f);
		// find all the object destroy
		foreach(Transform itemObj in helpRoot.transform)
		{
			Destroy(itemObj.gameObject);
		}
        // helpRoot's children are already queued for destruction above; removing helpRoot and then
        // this component ends the tutorial on this object.
        Destroy(helpRoot);
        Destroy(this.transform.GetComponent<HelpPowerBreaker>());
	}
}
