/*
 * Runs a two-step scripted board tutorial from the object that carries GamePlay. Start builds an
 * overlay root under the UI canvas and lifts a set of cells' blocks and candies off the board
 * plane. It puts a mask prefab at each lifted cell, strips colliders from nearby cells, starts the
 * hand animation on two cells and then allows swiping. finish1Start2 flattens those cells,
 * restores their colliders and runs Start2, which clears the overlay, waits for input to be ready
 * and repeats the setup on other cells. finish2End undoes that second setup, and finishThisHelp
 * removes the overlay and then this component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LannoLin.Controllers;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// Each finish method restores exactly the cells its setup lifted and stripped, so the index pairs
/// in a setup and in its matching finish method must be changed together.
/// </summary>
public class HelpTeleport : MonoBehaviour
{
    /// <summary>
    /// Scratch reference reused for every cell other than the two hand-animated ones; it holds
    /// whichever cell was handled last.
    /// </summary>
    Transform block;
    /// <summary>
    /// Scratch reference to the candy of the cell currently being lifted or flattened, overwritten
    /// for each cell.
    /// </summary>
    Transform    candy;

    /// <summary>
    /// Only the last mask created is kept here; masks are later removed as children of helpRoot,
    /// not through this field.
    /// </summary>
    GameObject maskBg;

    /// <summary>
    /// Overlay root that every overlay object is parented to, so one loop over its children can
    /// clear them; its PowerHide keeps the power and settings panels hidden while it exists.
    /// </summary>
    GameObject helpRoot;

    /// <summary>
    /// First cell passed to the hand animation: [3][0] in step one, [3][5] in step two.
    /// </summary>
    Transform block1;

    /// <summary>
    /// Second cell passed to the hand animation: [3][1] in step one, [3][6] in step two.
    /// </summary>
    Transform block2;
    /// <summary>
    /// Taken from the scene object named Camera-Gameplay when Start runs.
    /// </summary>
    Camera boardCam;

    /// <summary>
    /// Unity runs Start as a coroutine because it returns IEnumerator; it sets up step one.
    /// </summary>
    IEnumerator Start()
    {
        // GameObject.Find returns null when no object has this name, and calling GetComponent on
        // that null then throws.
        boardCam = GameObject.Find("Camera-Gameplay").GetComponent<Camera>();

        // Points the shared GamePlay instance at the component on this object before any
        // _BlockList access below.
        GamePlay.instance = transform.GetComponent<GamePlay>();

        helpRoot = new GameObject("HelpTeleport");
        helpRoot.AddComponent<RectTransform>();
        helpRoot.transform.SetParent(GameUIController.instance.UICanvas.transform.Find("GamePlay").transform);
        helpRoot.transform.localPosition = new Vector3(0, 0, -401f);
        helpRoot.transform.localScale = Vector3.one;
        // Adding PowerHide to an active object runs its OnEnable immediately, hiding the panels
        // until helpRoot is destroyed.
        helpRoot.AddComponent<PowerHide>();

        GameObject blackBg = Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp")) as GameObject;
        blackBg.transform.SetParent(helpRoot.transform);
        // Keeps the prefab's anchored x and y and zeroes its anchored z; the next line then
        // replaces that zero with a local z of 160.
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);
        blackBg.transform.localPosition = new Vector3(blackBg.transform.localPosition.x, blackBg.transform.localPosition.y, 160);

        // Turning HelpBlackBg off and on again makes Unity run its OnDisable and OnEnable after
        // the reparenting.
        blackBg.transform.Find("HelpBlackBg").gameObject.SetActive(false);
        blackBg.transform.Find("HelpBlackBg").gameObject.SetActive(true);

        // Each highlighted cell is lifted: a block at (x, y, 0) moves to (x, y, -1.83) and its
        // candy to (x, y, -1.43); finish1Start2 sets both back to z 0.
        block1 = GamePlay.instance._BlockList[3][0]._Block;
        block1.localPosition = new Vector3(block1.localPosition.x,block1.localPosition.y,-1.83f);

        candy = GamePlay.instance._BlockList[3][0]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.43f);

        // One BgBoxMask is created for each lifted cell, copying that block's local x and y into
        // helpRoot's space with a z of -5.5.
        maskBg = Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask")) as GameObject;
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -5.5f);

        block2 = GamePlay.instance._BlockList[3][1]._Block;
        block2.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -1.83f);

        candy = GamePlay.instance._BlockList[3][1]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.43f);

        maskBg = Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask")) as GameObject;
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -5.5f);

        // [2][1] and [4][1] are lifted and masked like the first two cells but are not given to
        // the hand animation.
        block = GamePlay.instance._BlockList[2][1]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -1.83f);

        candy = GamePlay.instance._BlockList[2][1]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.43f);

        maskBg = Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask")) as GameObject;
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

        block = GamePlay.instance._BlockList[4][1]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -1.83f);

        candy = GamePlay.instance._BlockList[4][1]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.43f);

        maskBg = Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask")) as GameObject;
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);


        // These five cells lose their BoxCollider2D while the two animated cells keep theirs;
        // finish1Start2 adds fresh 0.75 by 0.75 colliders, so any other settings of the removed
        // ones are not restored.
        block = GamePlay.instance._BlockList[2][1]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());

        block = GamePlay.instance._BlockList[4][1]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());

        block = GamePlay.instance._BlockList[2][0]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());

        block = GamePlay.instance._BlockList[4][0]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());

        block = GamePlay.instance._BlockList[3][2]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());

        // WaitForSeconds(0) still yields, so the rest runs no earlier than the next frame, after
        // the deferred Destroy calls above have taken effect.
        yield return new WaitForSeconds(0.0f);

        List<BlockManager> blockViewlist = new List<BlockManager>();
        blockViewlist.Add(GamePlay.instance._BlockList[3][0]);
        blockViewlist.Add(GamePlay.instance._BlockList[3][1]);
        // HandAnim is started by name on BlackBgHelp's instance, so it runs on that object and
        // stops when that object is destroyed.
        BlackBgHelp.instance.StartCoroutine("HandAnim", blockViewlist);

        yield return new WaitForSeconds(0.0f);

        // Swiping is enabled only after the overlay and the animation are in place.
        GamePlay.instance.canBeSwiped = true;
    }

    /// <summary>
    /// Ends step one and sets up step two; nothing in this class calls it.
    /// </summary>
    public void finish1Start2()
    {
        BlackBgHelp.instance.BlackBgBlockDisable();

        block = GamePlay.instance._BlockList[3][0]._Block;
        // Flattens the four cells lifted in Start by setting block and candy z back to 0.
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = GamePlay.instance._BlockList[3][0]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

        block = GamePlay.instance._BlockList[3][1]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = GamePlay.instance._BlockList[3][1]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

        block = GamePlay.instance._BlockList[2][1]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = GamePlay.instance._BlockList[2][1]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

        block = GamePlay.instance._BlockList[4][1]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = GamePlay.instance._BlockList[4][1]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);


        // Re-adds colliders to the same five cells that Start stripped, each sized 0.75 by 0.75.
        block = GamePlay.instance._BlockList[2][1]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(.75f, .75f);

        block = GamePlay.instance._BlockList[4][1]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(.75f, .75f);


        block = GamePlay.instance._BlockList[2][0]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(.75f, .75f);

        block = GamePlay.instance._BlockList[4][0]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(.75f, .75f);

        block = GamePlay.instance._BlockList[3][2]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(.75f, .75f);



        // Started by string name, so renaming Start2 means changing this string as well.
        StartCoroutine("Start2");
    }
    IEnumerator Start2()
    {
        // The lookup depends on Unity's "(Clone)" suffix on instantiated objects; if no such child
        // exists, Find returns null and .gameObject throws.
        Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);

        yield return new WaitForSeconds(0.1f);

        // Removes the step-one masks; Destroy is deferred to the end of the frame, so the child
        // list does not change while this loop runs.
        foreach (Transform n in helpRoot.transform)
        {
            Destroy(n.gameObject);
        }

        // Swiping stays off while waiting, checked once per frame, until InputController.canInput
        // is true, and is set off again once the wait ends.
        GamePlay.instance.canBeSwiped = false;
        while (!InputController.canInput)
        {
            yield return null;
        }
        GamePlay.instance.canBeSwiped = false;

        yield return new WaitForSeconds(0.1f);



        // Builds a new black background exactly as Start does, since the previous one was
        // destroyed above.
        GameObject blackBg = Instantiate(Resources.Load("Prefabs/GamePlay/BlackBgHelp")) as GameObject;
        blackBg.transform.SetParent(helpRoot.transform);
        blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);
        blackBg.transform.localPosition = new Vector3(blackBg.transform.localPosition.x, blackBg.transform.localPosition.y, 160);

        blackBg.transform.Find("HelpBlackBg").gameObject.SetActive(false);
        blackBg.transform.Find("HelpBlackBg").gameObject.SetActive(true);


        // Step two lifts and masks five cells, [3][5], [3][6], [1][6], [2][6] and [4][6], with the
        // same z values as step one.
        block1 = GamePlay.instance._BlockList[3][5]._Block;
        block1.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -1.83f);

        candy = GamePlay.instance._BlockList[3][5]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.43f);

        maskBg = Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask")) as GameObject;
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -5.5f);

        block2 = GamePlay.instance._BlockList[3][6]._Block;
        block2.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -1.83f);

        candy = GamePlay.instance._BlockList[3][6]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.43f);

        maskBg = Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask")) as GameObject;
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -5.5f);

        block = GamePlay.instance._BlockList[1][6]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -1.83f);

        candy = GamePlay.instance._BlockList[1][6]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.43f);

        maskBg = Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask")) as GameObject;
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

        block = GamePlay.instance._BlockList[2][6]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -1.83f);

        candy = GamePlay.instance._BlockList[2][6]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.43f);

        maskBg = Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask")) as GameObject;
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

        block = GamePlay.instance._BlockList[4][6]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -1.83f);

        candy = GamePlay.instance._BlockList[4][6]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -1.43f);

        maskBg = Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask")) as GameObject;
        maskBg.transform.SetParent(helpRoot.transform);
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);



        // Six cells lose their colliders, including the lifted [1][6], [2][6] and [4][6];
        // finish2End restores colliders on exactly these six.
        block = GamePlay.instance._BlockList[1][6]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());

        block = GamePlay.instance._BlockList[2][6]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());

        block = GamePlay.instance._BlockList[4][6]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());

        block = GamePlay.instance._BlockList[2][5]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());

        block = GamePlay.instance._BlockList[4][5]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());

        block = GamePlay.instance._BlockList[3][7]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());

        yield return new WaitForSeconds(0.0f);

        List<BlockManager> blockViewlist = new List<BlockManager>();
        blockViewlist.Add(GamePlay.instance._BlockList[3][5]);
        blockViewlist.Add(GamePlay.instance._BlockList[3][6]);
        // Only [3][5] and [3][6] are handed to the animation, matching block1 and block2.
        BlackBgHelp.instance.StartCoroutine("HandAnim", blockViewlist);

        yield return new WaitForSeconds(0.0f);

        // Reached after the setup and animation start, as at the end of Start.
        GamePlay.instance.canBeSwiped = true;
    }

    /// <summary>
    /// Ends step two and tears the tutorial down; like finish1Start2 it is not called from this
    /// class.
    /// </summary>
    public void finish2End()
    {

        BlackBgHelp.instance.BlackBgBlockDisable();


        // Flattens the five cells lifted in Start2 back to z 0 for both block and candy.
        block = GamePlay.instance._BlockList[3][5]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = GamePlay.instance._BlockList[3][5]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

        block = GamePlay.instance._BlockList[3][6]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = GamePlay.instance._BlockList[3][6]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

        block = GamePlay.instance._BlockList[1][6]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = GamePlay.instance._BlockList[1][6]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

        block = GamePlay.instance._BlockList[2][6]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = GamePlay.instance._BlockList[2][6]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

        block = GamePlay.instance._BlockList[4][6]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = GamePlay.instance._BlockList[4][6]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);


        // Gives the six stripped cells new 0.75 by 0.75 colliders.
        block = GamePlay.instance._BlockList[1][6]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(.75f, .75f);

        block = GamePlay.instance._BlockList[2][6]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(.75f, .75f);

        block = GamePlay.instance._BlockList[4][6]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(.75f, .75f);

        block = GamePlay.instance._BlockList[2][5]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(.75f, .75f);

        block = GamePlay.instance._BlockList[4][5]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(.75f, .75f);

        block = GamePlay.instance._BlockList[3][7]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(.75f, .75f);


        // Started by string name, so the method's name and this string must match.
        StartCoroutine("finishThisHelp");
    }
    /// <summary>
    /// Clears helpIsOn first, then removes the black background, the masks, helpRoot and finally
    /// this component.
    /// </summary>
    IEnumerator finishThisHelp()
    {
        GamePlay.instance.helpIsOn = false;

        Destroy(helpRoot.transform.Find("BlackBgHelp(Clone)").gameObject);

        yield return new WaitForSeconds(0.1f);

        // Removes the step-two masks still under helpRoot.
        foreach (Transform n in helpRoot.transform)
        {
            Destroy(n.gameObject);
        }

        // Destroying helpRoot disables its PowerHide, whose OnDisable shows the power and settings
        // panels again.
        Destroy(helpRoot);

        // Removing this component means its fields and methods are gone, so a later tutorial needs
        // a new HelpTeleport.
        Destroy(transform.GetComponent<HelpTeleport>());
    }
}
