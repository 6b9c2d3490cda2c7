/*
 * Runs a two-step guided hint on a grid of blocks read from GamePlay's _BlockList, drawn as an
 * overlay under the canvas object named "GamePlay". Start builds the first step: it brings a few
 * cells and their candies forward in z and puts a mask prefab on each, strips the BoxCollider2D
 * from chosen neighbouring cells, shows a localized help box, starts BlackBgHelp's hand animation
 * on two cells and turns swiping on. finish1Start2 undoes that step and starts Start2, which
 * builds a second step the same way on other cells. finish3End undoes the second step, then callMe
 * clears the overlay while finishThisHelp waits for swiping to be re-enabled before destroying the
 * overlay root and this component. helpRoot is the shared state: every overlay object is parented
 * to it, and teardown destroys its children.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using LannoLin;
using LannoLin.Controllers;
using DG.Tweening;

public class HelpSixLayer : MonoBehaviour {

	/// <summary>
	/// Scratch reference, reassigned to each cell it touches; it carries no meaning between calls.
	/// </summary>
	Transform block;
	/// <summary>
	/// Scratch reference to the candy of the cell being adjusted, also reassigned on each use.
	/// </summary>
	Transform candy;
	/// <summary>
	/// Holds only the most recently created mask; earlier masks are reached only as children of
	/// helpRoot.
	/// </summary>
	GameObject maskBg;
	/// <summary>
	/// Parent of every overlay object; created in Start, emptied by Start2 and callMe, destroyed by
	/// finishThisHelp.
	/// </summary>
	GameObject helpRoot;
	/// <summary>
	/// GamePlay component on this same GameObject, fetched in Start; the hand-animation lists and
	/// swipe flags go through GamePlay.instance instead.
	/// </summary>
	GamePlay ccms ;
	// Use this for initialization
	Transform block1;
	/// <summary>
	/// block1 and block2 hold the two cells that each step hands to HandAnim, [1][4]/[1][5] first
	/// and then [1][5]/[2][5].
	/// </summary>
	Transform block2;
	/// <summary>
	/// Unity runs this as a coroutine when the component starts; it builds the first hint step in a
	/// single frame, then yields twice before enabling swiping.
	/// </summary>
	IEnumerator Start()
	{
		ccms  = transform.GetComponent<GamePlay>();
		helpRoot = new GameObject("HelpSixLayer");
		helpRoot.AddComponent<RectTransform>();
		helpRoot.transform.SetParent(GameUIController.instance.UICanvas.transform.Find("GamePlay").transform);
		// A z of -401 on the root puts the whole overlay in front of content at z 0 in the same
		// parent.
		helpRoot.transform.localPosition = new Vector3(0,0,-401);
		helpRoot.transform.localScale = Vector3.one;
		helpRoot.AddComponent<PowerHide>();
		GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
		blackBg.transform.SetParent(helpRoot.transform);
		// Zeroes the anchored z first, then the next line pushes the dim background back to local
		// z 160. This places it behind the masks at -5.5 and the help box at -7.6 inside helpRoot.
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x,blackBg.GetComponent<RectTransform>().anchoredPosition.y,0);
		blackBg.transform.localPosition = new Vector3(blackBg.transform.localPosition.x,blackBg.transform.localPosition.y,160f);
		// Each highlighted cell gets its block and candy moved to z -1.33 (set back to 0 in
		// finish1Start2) and a mask under helpRoot. The mask takes the block's local x and y as
		// its own local position, so it sits on the cell only where the board and helpRoot share a
		// local frame.
		block1 = ccms._BlockList[1][4]._Block;
		block1.localPosition = new Vector3(block1.localPosition.x,block1.localPosition.y,-1.33f);//blockdepth
		candy = ccms._BlockList[1][4]._Candy.transform ;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-1.33f);//blockdepth
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block1.localPosition.x,block1.localPosition.y,-5.5f);
		block2 = ccms._BlockList[1][5]._Block;
		block2.localPosition = new Vector3(block2.localPosition.x,block2.localPosition.y,-1.33f);//blockdepth
		candy = ccms._BlockList[1][5]._Candy.transform ;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-1.33f);// blockdepth
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block2.localPosition.x,block2.localPosition.y,-5.5f);


		   // [1][2] and [1][3] are highlighted like the pair above, but they are not added to the
		   // hand-animation list.
		   block = ccms._BlockList[1][2]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-1.33f);//blockdepth
		candy = ccms._BlockList[1][2]._Candy.transform ;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-1.33f);//blockdepth
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-5.5f);
		block = ccms._BlockList[1][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-1.33f);//blockdepth
		candy = ccms._BlockList[1][3]._Candy.transform ;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-1.33f);//blockdepth
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-5.5f);
		   // Removes colliders from six cells: [1][2], [1][3], [0][4], [0][5], [1][6] and [2][5].
		   // finish1Start2 adds colliders back to exactly these six. Destroy takes effect at the
		   // end of the frame, before the coroutine resumes after the yield below.
		   block = ccms._BlockList[1][2]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = ccms._BlockList[1][3]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = ccms._BlockList[0][4]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = ccms._BlockList[0][5]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = ccms._BlockList[1][6]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = ccms._BlockList[2][5]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		GameObject helpDialog = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
		helpDialog.transform.SetParent(helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3(0,350,-7.6f);
		// The two positions are stored on BlackBgHelp and one is applied by orientation. For any
		// orientation other than LandscapeLeft or Portrait, the box keeps the x and y set just
		// above. anchoredPosition changes only x and y, so z stays at -7.6.
		BlackBgHelp.instance.PortraitPosition = new Vector2(-320,400);
		BlackBgHelp.instance.LandScapePosition = new Vector2(-330,-330);
		if(OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		else if(OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		helpDialog.GetComponent<RectTransform>().sizeDelta = new Vector2(550,250);
		Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
		helpText.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(425,200);
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		helpText.setTextWithID("txt_multilayer_help2");
		// WaitForSeconds(0) resumes on a later frame, so the colliders destroyed above are gone
		// before the hand animation starts.
		yield return new WaitForSeconds(0);
		List<BlockManager> blockViewlist = new List<BlockManager>();
		blockViewlist.Add(GamePlay.instance._BlockList[1][4]);
		blockViewlist.Add(GamePlay.instance._BlockList[1][5]);
		// Started by name on BlackBgHelp's instance, so that coroutine runs on that object's
		// lifetime rather than this component's.
		BlackBgHelp.instance.StartCoroutine("HandAnim",blockViewlist);		
		yield return new WaitForSeconds(0);
		// Swiping is enabled one more frame after the animation starts.
		GamePlay.instance.canBeSwiped = true;
	}

	/// <summary>
	/// Reverses Start: the four raised cells go back to z 0 and the six stripped cells get a
	/// BoxCollider2D again. It then hands off to Start2.
	/// </summary>
	public void finish1Start2()
	{
		// The background is told to disable its blocking before its clone is destroyed in Start2.
		BlackBgHelp.instance.BlackBgBlockDisable();
		block = ccms._BlockList[1][4]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);//blockdepth
		candy = ccms._BlockList[1][4]._Candy.transform ;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);//blockdepth
		block = ccms._BlockList[1][5]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);//blockdepth
		candy = ccms._BlockList[1][5]._Candy.transform ;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);//blockdepth
		block = ccms._BlockList[1][2]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);//blockdepth
		candy = ccms._BlockList[1][2]._Candy.transform ;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);//blockdepth
		block = ccms._BlockList[1][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);//blockdepth
		candy = ccms._BlockList[1][3]._Candy.transform ;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);//blockdepth
		// This relies on Start having removed these colliders. GetComponent then returns the new
		// collider, sized 0.75 by 0.75 in the block's local units.
		block = ccms._BlockList[1][2]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		block = ccms._BlockList[1][3]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		block = ccms._BlockList[0][4]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		block = ccms._BlockList[0][5]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		block = ccms._BlockList[1][6]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		block = ccms._BlockList[2][5]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);

		// Start2 tears down the first overlay and then builds the second hint step.
		StartCoroutine("Start2");
	}

	/// <summary>
	/// Runs as a coroutine on this component and reuses helpRoot, which finishThisHelp later
	/// destroys.
	/// </summary>
	IEnumerator Start2()
	{
		// The background and help box are found by their Instantiate clone names, so the prefab
		// names must match these strings.
		Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
		GameObject maxx = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
		// The Animator is turned off before the shrink, so it no longer drives the box while
		// iTween scales it toward 0.05 by 0.15 over 0.25 s.
		maxx.GetComponent<Animator>().enabled = false;
		iTween.ScaleTo(maxx,iTween.Hash("x",0.05f,"y",0.15f,"time",0.25f));
		// The children are destroyed after 0.1 s, before the 0.25 s shrink finishes. Destroy is
		// deferred, so removing children while looping over helpRoot is fine.
		yield return new WaitForSeconds(0.1f);
		foreach(Transform child in helpRoot.transform)
		{
			Destroy(child.gameObject);
		}
		// Swiping stays off while the coroutine waits for InputController.canInput. It is set off
		// again after the wait, then there is a 0.1 s pause before the second overlay is built.
		GamePlay.instance.canBeSwiped = false;
		while(InputController.canInput==false)
		{
			yield return null;
		}			
		GamePlay.instance.canBeSwiped = false;
		yield return new WaitForSeconds(0.1f);
		GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
		blackBg.transform.SetParent(helpRoot.transform);
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x,blackBg.GetComponent<RectTransform>().anchoredPosition.y,0);
		blackBg.transform.localPosition = new Vector3(blackBg.transform.localPosition.x,blackBg.transform.localPosition.y,160f);
		// Same help box as the first step, but placed at y 320 with width 500. If the orientation
		// branch below matches, its anchoredPosition overrides that x and y.
		GameObject helpDialog = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
		helpDialog.transform.SetParent(helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3(0,320,-7.6f);
		helpDialog.GetComponent<RectTransform>().sizeDelta = new Vector2(500,250);
		BlackBgHelp.instance.PortraitPosition = new Vector2(-320,400);
		BlackBgHelp.instance.LandScapePosition = new Vector2(-330,-330);
		if(OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		else if(OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
		helpText.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(425,200);
		helpText.gameObject.AddComponent<LocaleText_uGUI>();		
		helpText.setTextWithID("txt_multilayer_help3");
		// In the second step, [1][5] and [2][5] are the animated pair, and [2][3], [2][4] and
		// [2][6] are highlighted as well.
		block1 = ccms._BlockList[1][5]._Block;
		block1.localPosition = new Vector3(block1.localPosition.x,block1.localPosition.y,-1.33f);//blockdepth
		candy = ccms._BlockList[1][5]._Candy.transform ;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-1.33f);//blockdepth
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block1.localPosition.x,block1.localPosition.y,-5.5f);
		block2 = ccms._BlockList[2][5]._Block;
		block2.localPosition = new Vector3(block2.localPosition.x,block2.localPosition.y,-1.33f);//blockdepth
		candy = ccms._BlockList[2][5]._Candy.transform ;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-1.33f);//blockdepth
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block2.localPosition.x,block2.localPosition.y,-5.5f);


		  block = ccms._BlockList[2][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-1.33f);//blockdepth
		candy = ccms._BlockList[2][3]._Candy.transform ;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-1.33f);//blockdepth
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-5.5f);
		   block = ccms._BlockList[2][4]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-1.33f);//blockdepth
		candy = ccms._BlockList[2][4]._Candy.transform ;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-1.33f);//blockdepth
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-5.5f);
		block = ccms._BlockList[2][6]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-1.33f);//blockdepth
		candy = ccms._BlockList[2][6]._Candy.transform ;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-1.33f);//blockdepth
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		// Renamed so it differs from the other masks, which keep the default clone name.
		maskBg.name="ColorBlast";
		maskBg.transform.SetParent(helpRoot.transform);
		maskBg.transform.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-5.5f);
		// Removes colliders from five cells: [2][6], [1][4], [0][5], [1][6] and [3][5]. finish3End
		// restores exactly these five.
		block = ccms._BlockList[2][6]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = ccms._BlockList[1][4]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = ccms._BlockList[0][5]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = ccms._BlockList[1][6]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = ccms._BlockList[3][5]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		// As in Start, yielding first lets the collider removals take effect before HandAnim
		// starts and swiping is re-enabled.
		yield return new WaitForSeconds(0);
		List<BlockManager> blockViewlist = new List<BlockManager>();
		blockViewlist.Add(GamePlay.instance._BlockList[1][5]);
		blockViewlist.Add(GamePlay.instance._BlockList[2][5]);
		BlackBgHelp.instance.StartCoroutine("HandAnim",blockViewlist);		
		yield return new WaitForSeconds(0);
		GamePlay.instance.canBeSwiped = true;
	}
	/// <summary>
	/// Reverses Start2's depth and collider changes on the same cells, then starts two coroutines
	/// in the same frame. One clears the overlay and the other ends the hint.
	/// </summary>
	public void finish3End()
	{
		BlackBgHelp.instance.BlackBgBlockDisable();

		block = ccms._BlockList[1][5]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);//blockdepth
		candy = ccms._BlockList[1][5]._Candy.transform ;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);//blockdepth
		block = ccms._BlockList[2][5]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);//blockdepth
		candy = ccms._BlockList[2][5]._Candy.transform ;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);//blockdepth
		block = ccms._BlockList[2][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);//blockdepth
		candy = ccms._BlockList[2][3]._Candy.transform ;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);//blockdepth
		block = ccms._BlockList[2][4]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);//blockdepth
		candy = ccms._BlockList[2][4]._Candy.transform ;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);//blockdepth
		block = ccms._BlockList[2][6]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);//blockdepth
		candy = ccms._BlockList[2][6]._Candy.transform ;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);//blockdepth
		block = ccms._BlockList[2][6]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		// Uses the same 0.75 by 0.75 collider size as the first step's restore.
		block = ccms._BlockList[1][4]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		block = ccms._BlockList[0][5]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		block = ccms._BlockList[1][6]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		block = ccms._BlockList[3][5]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);

		

		StartCoroutine("callMe");
		StartCoroutine("finishThisHelp");
	}
	/// <summary>
	/// Repeats the teardown at the top of Start2 but builds nothing afterwards, leaving helpRoot
	/// empty until finishThisHelp destroys it.
	/// </summary>
	IEnumerator callMe()
	{
		Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
		GameObject maxx = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
		maxx.GetComponent<Animator>().enabled = false;
		iTween.ScaleTo(maxx,iTween.Hash("x",0.05f,"y",0.15f,"time",0.25f));
		yield return new WaitForSeconds(0.1f);
		foreach(Transform child in helpRoot.transform)
		{
			Destroy(child.gameObject);
		}
	}
	/// <summary>
	/// Sets swiping off and then waits until some other code sets it back to true. If that never
	/// happens, the coroutine keeps waiting and helpRoot and this component stay alive.
	/// </summary>
	IEnumerator finishThisHelp()
	{
		GamePlay.instance.canBeSwiped = false;
		while(GamePlay.instance.canBeSwiped==false)
		{
			yield return null;
		}
		// Once released, helpIsOn is cleared and swiping gets another 0.1 s lock before it is
		// re-enabled.
		GamePlay.instance.helpIsOn = false;
		GamePlay.instance.canBeSwiped = false;
		yield return new WaitForSeconds(0.1f);
		GamePlay.instance.canBeSwiped = true;
		Destroy(helpRoot);
		// Destroy is deferred to the end of the frame, so the stage reset on the next line still
		// runs after this component is marked for removal.
		Destroy(transform.GetComponent<HelpSixLayer>());
		GamePlay.instance.helpSixLayerStage=0;
	}
}
