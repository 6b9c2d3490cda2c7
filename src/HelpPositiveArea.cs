/*
 * Runs a help step on the board, following the same pattern as the object-break help. Start points
 * GamePlay.instance at this object's GamePlay and builds an overlay under the canvas. It raises
 * [3][4] and row 4, columns 3 to 5, to z -2 with a mask behind each, removes six colliders, shows
 * a localized dialog, starts the hand animation over [3][4] and [4][4], and enables swiping. The
 * public finish1Start2 restores depths and colliders and starts Start2, which clears helpIsOn at
 * once, shrinks and removes the overlay, and destroys this component without waiting on the swipe
 * flag.
 */
using LannoLin.Controllers;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HelpPositiveArea : MonoBehaviour
{
    private Transform block;
    private Transform candy;
    /// <summary>
    /// Only the latest mask is kept here; all masks live under helpRoot and are removed with it.
    /// </summary>
    private GameObject maskBg;
    /// <summary>
    /// Overlay root; Start2 destroys its children and then the root itself.
    /// </summary>
    private GameObject helpRoot;
    /// <summary>
    /// Cells [3][4] and [4][3], the first two raised; [3][4] keeps its collider, while [4][3] loses
    /// its.
    /// </summary>
    Transform block1, block2;
    Camera boardCam;
    IEnumerator Start()
    {
        boardCam = GameObject.Find("Camera-Gameplay").GetComponent<Camera>();
        // Assigning the static here means every later _BlockList lookup in this class reads this
        // object's grid.
        GamePlay.instance = transform.GetComponent<GamePlay>();

        // Needs a GamePlay child under the canvas; the RectTransform lets the root sit in the UI
        // hierarchy.
        helpRoot = new GameObject("HelpPositiveArea");
        helpRoot.AddComponent<RectTransform>();
        helpRoot.transform.SetParent(GameUIController.instance.UICanvas.transform.Find("GamePlay").transform);
        helpRoot.transform.localPosition = new Vector3(0, 0, -401f);
        helpRoot.transform.localScale = Vector3.one;
        helpRoot.AddComponent<PowerHide>();

        GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp"));
        blackBg.transform.SetParent(helpRoot.transform);
        // The anchored z is zeroed and then overwritten by the local z of 160 on the next line.
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);
        blackBg.transform.localPosition = new Vector3(blackBg.transform.localPosition.x, blackBg.transform.localPosition.y, 160);

        // For each raised cell, the block and candy move to z -2 and a BgBoxMask goes under
        // helpRoot at the block's x and y with z -5.5; finish1Start2 returns the block and candy
        // to z 0.
        block1 = GamePlay.instance._BlockList[3][4]._Block;
        block1.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -2f);
        candy = GamePlay.instance._BlockList[3][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2f);
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -5.5f);

        block2 = GamePlay.instance._BlockList[4][3]._Block;
        block2.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -2f);
        candy = GamePlay.instance._BlockList[4][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2f);
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -5.5f);

        block = GamePlay.instance._BlockList[4][4]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2f);
        candy = GamePlay.instance._BlockList[4][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2f);
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

        block = GamePlay.instance._BlockList[4][5]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2f);
        candy = GamePlay.instance._BlockList[4][5]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2f);
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

        // Colliders come off [2][4], [3][3], [3][5], [4][3], [4][5] and [5][4], so among the
        // raised cells only [3][4] and [4][4] keep theirs; finish1Start2 adds all six back.
        block = GamePlay.instance._BlockList[2][4]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[3][3]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[3][5]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[4][3]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[4][5]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = GamePlay.instance._BlockList[5][4]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        GameObject helpDialog = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));        
        helpDialog.transform.SetParent(helpRoot.transform);
        helpDialog.transform.localPosition = new Vector3(0, 350, -7.6f);
        helpDialog.GetComponent<RectTransform>().sizeDelta = new Vector2(550, 250f);

        // These anchor positions differ from the object-break help's and are stored on the
        // BlackBgHelp singleton before being read back below.
        BlackBgHelp.instance.PortraitPosition = new Vector2(-330, 250);
        BlackBgHelp.instance.LandScapePosition = new Vector2(-250f, -330);

        // Orientations other than LandscapeLeft and Portrait leave the dialog at local (0, 350).
        if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
        }
        else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
        {
            helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
        }
        // The HelpText child is widened to 450 here, wider than in the object-break help, and its
        // text comes from a localization ID.
        Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
        helpText.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(450f, 200f);
        helpText.gameObject.AddComponent<LocaleText_uGUI>();
        helpText.setTextWithID("txtPositiveHelp1");
        // A zero-second wait still moves on to a later frame before the hand animation starts.
        yield return new WaitForSeconds(0f);
        List<BlockManager> blockViewlist = new List<BlockManager>();
        blockViewlist.Add(GamePlay.instance._BlockList[3][4]);
        blockViewlist.Add(GamePlay.instance._BlockList[4][4]);
        // The animation runs as a coroutine on BlackBgHelp, so destroying this component does not
        // end it.
        BlackBgHelp.instance.StartCoroutine("HandAnim", blockViewlist);
        yield return new WaitForSeconds(0f);
        // Swiping opens one more frame later, after the overlay is complete.
        GamePlay.instance.canBeSwiped = true;
    }

    /// <summary>
    /// Reverses Start: the four raised cells and their candies go back to z 0, and the six cells
    /// stripped in Start get new 0.75 by 0.75 colliders. It then hands teardown to Start2.
    /// </summary>
    public void finish1Start2()
    {
        BlackBgHelp.instance.BlackBgBlockDisable();        
        block = GamePlay.instance._BlockList[3][4]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = GamePlay.instance._BlockList[3][4]._Candy.transform;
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

        // Same six cells as in Start; each new collider is sized through GetComponent right after
        // AddComponent.
        block = GamePlay.instance._BlockList[2][4]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        block = GamePlay.instance._BlockList[3][3]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        block = GamePlay.instance._BlockList[3][5]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        block = GamePlay.instance._BlockList[4][3]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        block = GamePlay.instance._BlockList[4][5]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        block = GamePlay.instance._BlockList[5][4]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        StartCoroutine("Start2");
    }

    IEnumerator Start2()
    {
        // The lookups depend on the "(Clone)" suffix Unity adds to instantiated prefabs; if either
        // child is missing, the call throws.
        Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);
        GameObject h = helpRoot.transform.Find("HelpBox1(Clone)").gameObject;
        // Disabling the Animator keeps any animation on the dialog from competing with the iTween
        // scale to 0.05 by 0.15.
        h.GetComponent<Animator>().enabled = false;
        iTween.ScaleTo(h, iTween.Hash("x", 0.05f, "y", 0.15f, "time", 0.25f));
        // helpIsOn is cleared while the dialog is still shrinking, before the 0.1-second wait.
        GamePlay.instance.helpIsOn = false;
        yield return new WaitForSeconds(0.1f);
        // Children and then the root are destroyed in the same frame; Destroy defers both, so
        // changing the hierarchy inside the loop is not a problem.
        foreach (Transform child in helpRoot.transform)
        {
            Destroy(child.gameObject);
        }
        Destroy(helpRoot);
        Destroy(transform.GetComponent<HelpPositiveArea>());
    }
}
