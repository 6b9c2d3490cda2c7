/*
 * Destroys the candy on a board block and applies the scoring, counters, particles and follow-on
 * clears that its tag selects. DestroyThisCandy is a coroutine. It first records the candy in
 * destroyedObject so that a candy reached again in the same cascade is skipped. It then adds a
 * flat score and spawns particles chosen by tag, and finally switches on the numeric tag to do the
 * removal. Special candies collect target blocks (a line, a square, or the blocks of two colours)
 * and yield on a nested DestroyThisCandy for each one in turn, so chains resolve depth-first. Most
 * branches end the same way: clear b._Candy, remap block types 42, 43 and 46, recycle the saved
 * object and add the column to affectedColumns, all shared state on this partial class.
 * destroyShell and case24 repeat parts of these steps as plain methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public partial class GamePlay : MonoBehaviour
{
    /// <summary>
    /// Coroutine that destroys b's candy. Each nested call is awaited, so a caller that yields on
    /// it resumes only after the whole chain it set off has finished. specialCase is forwarded to
    /// nested calls from wrapped candies, end bombs and rainbow blasts; a value of 1 shrinks a
    /// wrapped candy's square from size 5 to size 3, and the narrower size then carries through
    /// every wrapped candy inside that blast.
    /// </summary>
    private IEnumerator DestroyThisCandy(BlockManager b, int specialCase = 0, bool fromFunction = false)
    {
        // Null blocks, empty blocks and candies already in destroyedObject do nothing. The candy
        // is added to destroyedObject straight away, so any later call that reaches the same candy
        // while it is still listed passes over it.
        if (b != null && b._Candy != null && !destroyedObject.Contains(b._Candy))
        {
            destroyedObject.Add(b._Candy);

            // Every candy that passes the guard earns a flat 25 points. A zero vector and "-1" are
            // passed where the special branches below pass the block position and the colour digit
            // along with their larger awards.
            AddScore(25, new Vector3(), "-1");

            // The object is kept in a local because most branches set b._Candy to null first and
            // still need the object afterwards to recycle it.
            GameObject _Candy = b._Candy;
            // The colour number is the seventh character of the name, so "Candy_3..." gives 3.
            // Substring throws on names shorter than seven characters, and int.Parse throws if
            // that character is not a digit.
            int candyNo = int.Parse(b._Candy.name.Substring(6, 1));
            // This switch only chooses the morph particles. The listed tags spawn nothing here,
            // and all other tags fall to the default case.
            switch (b._Candy.tag)
            {
                case "25":
                    break;

                case "24":
                    break;

                case "23":
                    break;

                case "17":
                    break;

                case "16":
                    break;

                case "18":
                    break;

                case "19":
                    break;

                case "8":

                    break;

                case "12":

                    break;

                case "13":

                    break;

                case "15":
                    break;

                case "10":
                    break;

                default:
                    // A tag from 1 to 4 equals its own clamped value and spawns nothing. Any other
                    // tag spawns a morph particle unless candyNo - 1 is in orderNo; for example,
                    // tag 5 on "Candy_2..." checks orderNo for 1. A tag that does not parse as an
                    // integer throws here.
                    if (int.Parse(b._Candy.tag) == Mathf.Clamp(int.Parse(b._Candy.tag), 1, 4))
                    {
                    }
                    else if (!orderNo.Contains(candyNo - 1))
                    {
                        // The pool key is "morph-final-" plus the first seven characters of the
                        // name, so a candy named "Candy_2..." spawns "morph-final-Candy_2".
                        string rand = "morph-final-" + b._Candy.name.Substring(0, 7);
                        Transform cc = ParticleSpawner.ParticlePool.Spawn(rand);

                        cc.parent = b._Block;
                        if (cc != null)
                        {
                            // The local offset fixes the particle's depth relative to the block.
                            // World x and y are then copied from the candy while that z is kept,
                            // so the particle sits over the candy at the block-relative depth.
                            cc.localPosition = new Vector3(0, 0, -0.5f);
                            cc.position = new Vector3(b._Candy.transform.position.x, b._Candy.transform.position.y, cc.position.z);
                        }
                    }

                    break;
            }

            // Tag 8 also plays the snowman clip and spawns shell particles on the block here, in
            // addition to whatever case8 does in the second switch. destroyShell repeats these
            // same two steps.
            if (b._Candy.tag == "8")
            {
                StartCoroutine(PlayClip(snowman));

                Transform target = ParticleSpawner.ParticlePool.Spawn("shell particles");

                target.parent = b._Block;
                if (target != null)
                {
                    target.localPosition = new Vector3(0, 0, -1);
                }
            }

            if (b._Candy != null)
            {
                // Here it is called with the block alone; the special branches below call it again
                // together with UpdateNewCandyCounter, passing false as a second argument.
                UpdateCandyCounter(b);
                var fromTearGift = false;

                // Only tags 1 to 4 and 7 are checked for a "fromGiftTear" child. When it is
                // present, the branches below triple the award: 150 becomes 450 for a stripe, 250
                // becomes 750 for a wrap, 750 becomes 2250 for tag 7, and the chocolate score is
                // multiplied by 3.
                var canBeFromTear = new List<string>
                {
                    "1",
                    "2",
                    "3",
                    "4",
                    "7"
                };
                if (canBeFromTear.Contains(b._Candy.tag) && b._Candy.transform.Find("fromGiftTear") != null)
                {
                    fromTearGift = true;
                }

                // This switch does the actual removal. Tags absent from it, and tags 12 and 23,
                // leave b._Candy in place after the flat score and particles above. A tag that is
                // not an integer throws here.
                switch (int.Parse(b._Candy.tag))
                {
                    //case for null
                    case 0:
                        // collectAnim receives the block rather than the candy. It starts
                        // synchronously, so b._Candy, which is cleared on the next line, is still
                        // set during its first step up to its first yield.
                        StartCoroutine(collectAnim(b));

                        b._Candy = null;

                        // Emptying a block remaps only three block types: 42 to 44, 43 to 45 and
                        // 46 to 47. Other types are left as they are. Every branch that clears the
                        // candy repeats this mapping, and so does case24.
                        if (b._BlockType == 42)
                        {
                            b._BlockType = 44;
                        }
                        else if (b._BlockType == 43)
                        {
                            b._BlockType = 45;
                        }
                        else if (b._BlockType == 46)
                        {
                            b._BlockType = 47;
                        }

                        if (_Candy != null)
                        {
                            // The saved object is recycled because b._Candy is already null at
                            // this point.
                            StartCoroutine(RecycleThisCandy(_Candy));
                        }

                        // affectedColumns holds each touched column at most once, whichever branch
                        // touched it.
                        if (!affectedColumns.Contains(b._ColumnID))
                        {
                            affectedColumns.Add(b._ColumnID);
                        }

                        break;

                    //case for stripped candy horizontal
                    case 1:
                        // A stripe raises both stripeBlast and stripeCounter and triggers one
                        // bonus balloon blast. Cases 2 and 3 repeat this pattern with their own
                        // counters.
                        stripeBlast++;
                        stripeCounter++;
                        BlastBonusBalloons(1);

                        if (fromTearGift)
                        {
                            // The award is 450 for a tear-gift stripe and 150 otherwise, credited
                            // at the block position with the candy's colour digit.
                            AddScore(450, b._Block.position, b._Candy.name.Substring(6, 1));
                        }
                        else
                        {
                            AddScore(150, b._Block.position, b._Candy.name.Substring(6, 1));
                        }

                        UpdateCandyCounter(b, false);
                        UpdateNewCandyCounter(b, false);


                        // The tag itself, 1 here and 2 in the next case, is passed as the line
                        // selector. Case 20 passes 6 and case 27 passes 3 to the same method.
                        foreach (BlockManager x in GetEntireLineByBlock(b, int.Parse(b._Candy.tag)))
                        {
                            // b's candy is taken out of destroyedObject before each nested call,
                            // so the guard at the top no longer treats that candy as handled.
                            destroyedObject.Remove(b._Candy);

                            // Each target's destruction is awaited before the next one starts. A
                            // special candy hit on the line therefore runs its own blast to the
                            // end before this line continues, and the target's column is recorded
                            // only after it returns.
                            yield return StartCoroutine(DestroyThisCandy(x, 0, true));

                            if (!affectedColumns.Contains(x._ColumnID))
                            {
                                affectedColumns.Add(x._ColumnID);
                            }
                        }

                        break;

                    //case for stripped candy vertical
                    case 2:
                        // Same steps as case 1. Only the tag, and with it the selector passed to
                        // GetEntireLineByBlock, differs.
                        stripeBlast++;
                        stripeCounter++;
                        BlastBonusBalloons(1);

                        if (fromTearGift)
                        {
                            AddScore(450, b._Block.position, b._Candy.name.Substring(6, 1));
                        }
                        else
                        {
                            AddScore(150, b._Block.position, b._Candy.name.Substring(6, 1));
                        }

                        UpdateCandyCounter(b, false);
                        UpdateNewCandyCounter(b, false);

                        foreach (BlockManager x in GetEntireLineByBlock(b, int.Parse(b._Candy.tag)))
                        {
                            destroyedObject.Remove(b._Candy);

                            yield return StartCoroutine(DestroyThisCandy(x, 0, true));

                            if (!affectedColumns.Contains(x._ColumnID))
                            {
                                affectedColumns.Add(x._ColumnID);
                            }
                        }

                        break;

                    //case for wrapped candy
                    case 3:
                        // A wrapped candy raises wrapBlast and wrapCounter. Its score is 250, or
                        // 750 when it came from a gift tear.
                        wrapBlast++;
                        wrapCounter++;
                        BlastBonusBalloons(1);

                        if (fromTearGift)
                        {
                            AddScore(750, b._Block.position, b._Candy.name.Substring(6, 1));
                        }
                        else
                        {
                            AddScore(250, b._Block.position, b._Candy.name.Substring(6, 1));
                        }

                        UpdateCandyCounter(b, false);
                        UpdateNewCandyCounter(b, false);

                        // GetSquareMatrix gets size 5 by default and 3 when specialCase is 1.
                        // specialCase is passed into every nested call, so a wrapped candy caught
                        // in a size-3 blast also uses size 3.
                        var matrixSize = 5;

                        if (specialCase == 1)
                        {
                            matrixSize = 3;
                        }

                        // wrapSoundCounter is started without being awaited, so the blast runs
                        // alongside it.
                        StartCoroutine(wrapSoundCounter());

                        foreach (BlockManager x in GetSquareMatrix(b, matrixSize))
                        {
                            destroyedObject.Remove(b._Candy);

                            yield return StartCoroutine(DestroyThisCandy(x, specialCase, true));

                            if (!affectedColumns.Contains(x._ColumnID))
                            {
                                affectedColumns.Add(x._ColumnID);
                            }
                        }

                        break;

                    //case for chocolate candy
                    case 4:
                        // The chocolate candy counts itself and triggers one balloon blast. Its
                        // score depends on how many blocks it collects, so it is added only after
                        // the targets are gathered.
                        chocolateCounter++;
                        BlastBonusBalloons(1);

                        UpdateCandyCounter(b, false);
                        UpdateNewCandyCounter(b, false);

                        // ToList makes a copy, so shuffling twoColor leaves gameProcess.ColorComb
                        // in its original order. ColorComb needs at least one colour, or
                        // twoColor[0] throws.
                        var twoColor = new List<int>();
                        twoColor = gameProcess.ColorComb.ToList();
                        ShuffleGenericList(twoColor);

                        var newOne = twoColor[0];

                        // The loop keeps the last shuffled colour that differs from this candy's
                        // colour. For example, [3, 1, 5] with candy colour 3 ends on 5. If every
                        // entry equals the candy's colour, newOne stays twoColor[0].
                        foreach (var c in twoColor)
                        {
                            if (!c.Equals(int.Parse(b._Candy.name.Substring(6, 1))))
                            {
                                newOne = c;
                            }
                        }

                        // The targets are the blocks GetAllSameTypedObject returns for b, followed
                        // by those it returns for the name "Candy_" + newOne, for example
                        // "Candy_5".
                        var aList = new List<BlockManager>();
                        foreach (var a in GetAllSameTypedObject(b))
                        {
                            aList.Add(a);
                        }

                        foreach (var a in GetAllSameTypedObject("Candy_" + newOne))
                        {
                            aList.Add(a);
                        }

                        // The score is 100 per gathered block, tripled for a tear-gift candy: 12
                        // targets give 1200, or 3600 when tripled.
                        if (fromTearGift)
                        {
                            AddScore(100 * aList.Count * 3, b._Block.position, b._Candy.name.Substring(6, 1));
                        }
                        else
                        {
                            AddScore(100 * aList.Count, b._Block.position, b._Candy.name.Substring(6, 1));
                        }

                        foreach (BlockManager x in aList)
                        {
                            destroyedObject.Remove(b._Candy);

                            yield return StartCoroutine(DestroyThisCandy(x, 0, true));

                            if (!affectedColumns.Contains(x._ColumnID))
                            {
                                affectedColumns.Add(x._ColumnID);
                            }
                        }

                        // rainbowUsedWithoutTap runs only after every target's nested destruction
                        // has completed.
                        rainbowUsedWithoutTap();
                        break;

                    //case for time candy
                    case 5:
                        // The first child is treated as the bomb counter. It is removed from
                        // allBombCounter and destroyed before the block is emptied. GetChild(0)
                        // throws if the candy has no children.
                        var counter = b._Candy.transform.GetChild(0).transform.gameObject;
                        allBombCounter.Remove(counter);
                        Destroy(counter);

                        b._Candy = null;

                        if (b._BlockType == 42)
                        {
                            b._BlockType = 44;
                        }
                        else if (b._BlockType == 43)
                        {
                            b._BlockType = 45;
                        }
                        else if (b._BlockType == 46)
                        {
                            b._BlockType = 47;
                        }

                        if (_Candy != null)
                        {
                            StartCoroutine(RecycleThisCandy(_Candy));
                        }

                        if (!affectedColumns.Contains(b._ColumnID))
                        {
                            affectedColumns.Add(b._ColumnID);
                        }

                        break;

                    //case for bear
                    case 8:

                        case8(b, _Candy);

                        break;

                    //case for objective D
                    case 25:

                        yield return StartCoroutine(case25(b, _Candy));

                        break;

                    //case for time ball 
                    case 6:
                        var counte = b._Candy.transform.GetChild(0).transform.gameObject;
                        Destroy(counte);
                        // extraTime is parsed from a string on every time ball, so a non-numeric
                        // value throws. The parsed seconds are added to timeCounter, which is then
                        // shown through updateMovesCountText.
                        timeCounter = timeCounter + int.Parse(extraTime);
                        updateMovesCountText(timeCounter);
                        b._Candy = null;

                        if (b._BlockType == 42)
                        {
                            b._BlockType = 44;
                        }
                        else if (b._BlockType == 43)
                        {
                            b._BlockType = 45;
                        }
                        else if (b._BlockType == 46)
                        {
                            b._BlockType = 47;
                        }

                        if (_Candy != null)
                        {
                            StartCoroutine(RecycleThisCandy(_Candy));
                        }

                        if (!affectedColumns.Contains(b._ColumnID))
                        {
                            affectedColumns.Add(b._ColumnID);
                        }

                        break;

                    //for fish
                    case 7:

                        // The counter text loses its first character, so a text "+3" leaves "3".
                        // That remainder becomes the tag of the flying image, which
                        // destroyCandiesForMove receives when the flight ends.
                        var cont = b._Candy.transform.Find("counter").GetComponent<TextMesh>().text;

                        cont = cont.Substring(1);
                        var moveAddImg = ParticleSpawner.ParticlePool.Spawn("Candy_1").gameObject;
                        moveAddImg.tag = cont;

                        var CandySprite = moveAddImg.GetComponent<tk2dSprite>();
                        // The sprite name is built from the pooled object's first six characters,
                        // then candyNo, then "_Fish_Moves". A pooled name starting "Candy_" with
                        // candyNo 2 gives "Candy_2_Fish_Moves".
                        CandySprite.spriteId = CandySprite.GetSpriteIdByName(CandySprite.name.Substring(0, 6) + candyNo + "_Fish_Moves");

                        // Layer 5 is Unity's built-in UI layer, and z -7.5 sets the image's depth.
                        // The candy's x and y are multiplied by aspectDiff before the image flies
                        // to the move or time counter.
                        moveAddImg.layer = 5;
                        moveAddImg.transform.position =
                            new Vector3(b._Candy.transform.position.x * aspectDiff, b._Candy.transform.position.y * aspectDiff, -7.5f);

                        var moveImage = gameProcess.moveortimeCounter.gameObject;

                        // ignoretimescale keeps the half-second flight moving even when
                        // Time.timeScale is changed. The onComplete callback is sent to this game
                        // object with the image as its argument.
                        iTween.MoveTo(moveAddImg, iTween.Hash("x", moveImage.transform.position.x, "y", moveImage.transform.position.y, "time", 0.5f,
                            "easeType", iTween.EaseType.linear, "ignoretimescale", true, "oncompletetarget", gameObject, "oncomplete", "destroyCandiesForMove",
                            "oncompleteparams", moveAddImg));

                        if (fromTearGift)
                        {
                            AddScore(2250, b._Block.position, b._Candy.name.Substring(6, 1));
                        }
                        else
                        {
                            AddScore(750, b._Block.position, b._Candy.name.Substring(6, 1));
                        }

                        b._Candy = null;

                        if (b._BlockType == 42)
                        {
                            b._BlockType = 44;
                        }
                        else if (b._BlockType == 43)
                        {
                            b._BlockType = 45;
                        }
                        else if (b._BlockType == 46)
                        {
                            b._BlockType = 47;
                        }

                        if (_Candy != null)
                        {
                            StartCoroutine(RecycleThisCandy(_Candy));
                        }

                        if (!affectedColumns.Contains(b._ColumnID))
                        {
                            affectedColumns.Add(b._ColumnID);
                        }

                        break;

                    //for generate surprise power
                    case 12:
                        // A candy with a "main" counter loses one per hit and is queued in
                        // generateSurprisePower only once the counter reaches 0 or below; a
                        // counter of 3 needs three hits. A candy without the counter is queued at
                        // once. In both cases the candy stays on the block.
                        if (b._Candy.transform.Find("main") != null)
                        {
                            var mainCounter = b._Candy.transform.Find("main").transform.gameObject;
                            var text = mainCounter.GetComponent<TextMesh>();
                            text.text = (int.Parse(text.text) - 1).ToString();

                            if (int.Parse(text.text) <= 0)
                            {
                                Destroy(mainCounter);

                                if (!generateSurprisePower.Contains(b._Candy))
                                {
                                    generateSurprisePower.Add(b._Candy);
                                }
                            }
                        }
                        else if (!generateSurprisePower.Contains(b._Candy))
                        {
                            generateSurprisePower.Add(b._Candy);
                        }

                        break;

                    //for key
                    case 14:
                        // A key raises keyCounter and scores 500 before its flights to the
                        // objective icon and to a lock are set up.
                        keyCounter++;
                        AddScore(500, b._Block.position, b._Candy.name.Substring(6, 1));

                        // With objectives[2] set, every orderNo entry equal to 23 launches its own
                        // key image to the img-gameobjective-23 icon and punches the icon's scale,
                        // so repeated entries send several keys.
                        if (objectives[2])
                        {
                            for (var i = 0; i < orderNo.Count; i++)
                            {
                                if (orderNo[i] == 23)
                                {
                                    var ordObj = ObjectiveRootContainer.Find("img-gameobjective-23").Find("img-objective");

                                    var Key = ParticleSpawner.ParticlePool.Spawn("Candy_1").gameObject;

                                    var keyImage = Key.GetComponent<tk2dSprite>();
                                    keyImage.spriteId = keyImage.GetSpriteIdByName(keyImage.name.Substring(0, 6) + candyNo + "_key");

                                    Key.layer = 5;
                                    Key.transform.position = new Vector3(b._Candy.transform.position.x, b._Candy.transform.position.y, -7.5f);

                                    iTween.MoveTo(Key, iTween.Hash("x", ordObj.position.x, "y", ordObj.position.y, "time", 0.5f,
                                        "easeType", iTween.EaseType.linear, "oncompletetarget", gameObject, "oncomplete", "destroyCandiesForKey",
                                        "oncompleteparams", Key, "ignoretimescale", true));

                                    iTween.PunchScale(ordObj.gameObject, iTween.Hash("x", 1.1f, "y", 1.1f, "time", 0.5f, "delay", 0.45f, "oncompletetarget",
                                        gameObject, "oncomplete", "resetTransforms", "oncompleteparams", ordObj.gameObject));
                                }
                            }
                        }

                        // The search looks for the lock in LockContainer whose first seven name
                        // characters match the key's and whose "hide" count is the smallest
                        // positive value. Because count starts at 9999, a lock whose count is 9999
                        // or more is never chosen. Ties keep the first lock found.
                        GameObject l = null;
                        var count = 9999;

                        foreach (var a in LockContainer)
                        {
                            if (b._Candy.name.Substring(0, 7).Equals(a.name.Substring(0, 7)))
                            {
                                var temp = a.transform.Find("hide").GetComponent<TextMesh>();

                                if (temp != null && int.Parse(temp.text) > 0)
                                {
                                    var tempo = int.Parse(temp.text);

                                    if (tempo < count)
                                    {
                                        count = tempo;
                                        l = a;
                                    }
                                }
                            }
                        }

                        // A key flies only if the chosen lock's full name equals the candy's full
                        // name, which is stricter than the seven-character prefix used in the
                        // search.
                        if (l != null && l.name.Equals(b._Candy.name))
                        {
                            var Key = ParticleSpawner.ParticlePool.Spawn("Candy_1").gameObject;

                            var keyImage = Key.GetComponent<tk2dSprite>();
                            keyImage.spriteId = keyImage.GetSpriteIdByName(keyImage.name.Substring(0, 6) + candyNo + "_key");

                            var main = l.transform.Find("main").gameObject;

                            Key.transform.position = new Vector3(b._Candy.transform.position.x, b._Candy.transform.position.y, -7.5f);

                            // destroyCandiesForLock receives the key together with the lock's
                            // "main" transform, both wrapped in a collectCandyComplete.
                            iTween.MoveTo(Key, iTween.Hash("x", l.transform.position.x, "y", l.transform.position.y, "time", 0.5f,
                                "easeType", iTween.EaseType.linear, "oncompletetarget", gameObject, "oncomplete", "destroyCandiesForLock",
                                "oncompleteparams", new collectCandyComplete(Key, main.transform), "ignoretimescale", true));

                            var text = l.transform.Find("hide").GetComponent<TextMesh>();

                            if (text != null)
                            {
                                // The lock's count drops by one. When it reaches 0 or below, its
                                // main child is destroyed and the lock is added to
                                // locksReadyToBlast once.
                                text.text = (int.Parse(text.text) - 1).ToString();

                                if (int.Parse(text.text) <= 0)
                                {
                                    Destroy(main);

                                    if (!locksReadyToBlast.Contains(l))
                                    {
                                        locksReadyToBlast.Add(l);
                                    }
                                }
                            }
                        }

                        b._Candy = null;

                        if (b._BlockType == 42)
                        {
                            b._BlockType = 44;
                        }
                        else if (b._BlockType == 43)
                        {
                            b._BlockType = 45;
                        }
                        else if (b._BlockType == 46)
                        {
                            b._BlockType = 47;
                        }

                        if (_Candy != null)
                        {
                            StartCoroutine(RecycleThisCandy(_Candy));
                        }

                        if (!affectedColumns.Contains(b._ColumnID))
                        {
                            affectedColumns.Add(b._ColumnID);
                        }

                        break;

                    //case for fish
                    case 16:
                        // Each fish scores 2000 times fishCollectCombo, and the combo then grows.
                        // If the combo starts at 1, successive fish give 2000, 4000 and 6000.
                        AddScore(2000 * fishCollectCombo, b._Block.position);
                        fishCollectCombo++;

                        if (b._Candy != null)
                        {
                            // At this point b._Candy and _Candy are the same object, and its
                            // renderer is switched back on before it is recycled.
                            b._Candy.GetComponent<Renderer>().enabled = true;
                        }

                        if (_Candy != null)
                        {
                            _Candy.GetComponent<Renderer>().enabled = true;
                        }

                        b._Candy = null;

                        if (b._BlockType == 42)
                        {
                            b._BlockType = 44;
                        }
                        else if (b._BlockType == 43)
                        {
                            b._BlockType = 45;
                        }
                        else if (b._BlockType == 46)
                        {
                            b._BlockType = 47;
                        }

                        if (_Candy != null)
                        {
                            StartCoroutine(RecycleThisCandy(_Candy));
                        }

                        if (!affectedColumns.Contains(b._ColumnID))
                        {
                            affectedColumns.Add(b._ColumnID);
                        }

                        break;

                    //case for gift
                    case 17:
                        // A gift scores a flat 750 with no colour argument, then the block is
                        // emptied like the other simple branches.
                        AddScore(750, b._Block.position);
                        b._Candy = null;

                        if (b._BlockType == 42)
                        {
                            b._BlockType = 44;
                        }
                        else if (b._BlockType == 43)
                        {
                            b._BlockType = 45;
                        }
                        else if (b._BlockType == 46)
                        {
                            b._BlockType = 47;
                        }

                        if (_Candy != null)
                        {
                            StartCoroutine(RecycleThisCandy(_Candy));
                        }

                        if (!affectedColumns.Contains(b._ColumnID))
                        {
                            affectedColumns.Add(b._ColumnID);
                        }

                        break;

                    //case for jelly (changed)
                    case 18:
                        case18(b, _Candy);
                        break;

                    //case for boss bear
                    case 19:
                        case19(b, _Candy);
                        break;

                    //case for end bomb
                    case 20:
                        // The end bomb scores 250 and clears the line given by selector 6. It
                        // forwards specialCase to nested calls, as cases 3 and 27 do.
                        AddScore(250, b._Block.position, b._Candy.name.Substring(6, 1));
                        UpdateCandyCounter(b, false);
                        UpdateNewCandyCounter(b, false);

                        foreach (BlockManager x in GetEntireLineByBlock(b, 6))
                        {
                            destroyedObject.Remove(b._Candy);

                            yield return StartCoroutine(DestroyThisCandy(x, specialCase, true));

                            if (!affectedColumns.Contains(x._ColumnID))
                            {
                                affectedColumns.Add(x._ColumnID);
                            }
                        }

                        break;

                    //case for toffee plate objective
                    case 21:
                        // The toffee plate raises objBCounter, scores 1500 and spawns a wobble toy
                        // 2 units nearer in z than the candy before the objective flight.
                        objBCounter++;
                        AddScore(1500, b._Block.position, b._Candy.name.Substring(6, 1));

                        var tofeePlate = ParticleSpawner.ParticlePool.Spawn("Wobble Toy");

                        tofeePlate.position = new Vector3(b._Candy.transform.position.x, b._Candy.transform.position.y,
                            b._Candy.transform.position.z - 2);
                        StartCoroutine(PlayClip(wobbleToyPlateBreak));

                        if (objectives[2])
                        {
                            for (var i = 0; i < orderNo.Count; i++)
                            {
                                if (orderNo[i] == 30)
                                {
                                    var ordObj = ObjectiveRootContainer.Find("img-gameobjective-30").Find("img-objective");

                                    var Candy = ParticleSpawner.ParticlePool.Spawn("Candy_1").gameObject;

                                    var objSprite = Candy.GetComponent<tk2dSprite>();
                                    objSprite.spriteId = objSprite.GetSpriteIdByName(objSprite.name.Substring(0, 6) + candyNo + "_ObjB");

                                    Candy.layer = 5;
                                    Candy.transform.position = new Vector3(b._Candy.transform.position.x, b._Candy.transform.position.y, -7.5f);

                                    iTween.MoveTo(Candy, iTween.Hash("delay", 0.3f, "x", ordObj.position.x, "y", ordObj.position.y, "time", 0.4f, "easeType", iTween.EaseType.linear,
                                        "oncompletetarget",
                                        gameObject, "oncomplete", "destroyCandiesForKey", "oncompleteparams", Candy));

                                    iTween.ScaleTo(Candy, iTween.Hash("delay", 0.3f, "x", 1f, "y", 1f, "time", 0.4f, "easeType", iTween.EaseType.linear));

                                    iTween.PunchScale(ordObj.gameObject, iTween.Hash("x", 1.1f, "y", 1.1f, "time", 0.5f, "delay", 1f, "oncompletetarget",
                                    gameObject, "oncomplete", "resetTransforms", "oncompleteparams", ordObj.gameObject));

                                    // This wait sits inside the orderNo loop, so each matching
                                    // entry holds this coroutine, and any parent cascade awaiting
                                    // it, for 0.3 seconds. The wait matches the 0.3-second delay
                                    // on the tweens above before the collect clip plays.
                                    yield return new WaitForSeconds(0.3f);
                                    StartCoroutine(PlayClip(wobbleToyCollect));
                                }
                            }
                        }

                        b._Candy = null;

                        if (b._BlockType == 42)
                        {
                            b._BlockType = 44;
                        }
                        else if (b._BlockType == 43)
                        {
                            b._BlockType = 45;
                        }
                        else if (b._BlockType == 46)
                        {
                            b._BlockType = 47;
                        }

                        if (_Candy != null)
                        {
                            // Only this branch removes the candy's Animator component before
                            // handing the object to RecycleThisCandy.
                            Destroy(_Candy.GetComponent<Animator>());
                            StartCoroutine(RecycleThisCandy(_Candy));
                        }

                        if (!affectedColumns.Contains(b._ColumnID))
                        {
                            affectedColumns.Add(b._ColumnID);
                        }

                        break;

                    //case for pet objective
                    case 22:
                        objACounter++;
                        // The score depends on the name length: a seven-character name scores 300
                        // and any other scores 500.
                        if (_Candy.name.Length == 7)
                        {
                            AddScore(300, new Vector3(), "-1");
                        }
                        else
                        {
                            AddScore(500, new Vector3(), "-1");
                        }

                        // The pet is removed from objAList before its flight is set up, using the
                        // saved object.
                        objAList.Remove(_Candy);

                        if (objectives[2])
                        {
                            for (var i = 0; i < orderNo.Count; i++)
                            {
                                if (orderNo[i] == 31)
                                {
                                    var ordObj = ObjectiveRootContainer.Find("img-gameobjective-31").Find("img-objective");

                                    var Candy = ParticleSpawner.ParticlePool.Spawn("Candy_1").gameObject;

                                    var objSprite = Candy.GetComponent<tk2dSprite>();
                                    objSprite.spriteId = objSprite.GetSpriteIdByName(objSprite.name.Substring(0, 6) + candyNo + "_ObjA");

                                    Candy.layer = 5;
                                    Candy.transform.position = new Vector3(b._Candy.transform.position.x, b._Candy.transform.position.y, -7.5f);

                                    // The collect particle is placed a hundredth of a unit behind
                                    // the flying image in z. The image grows to 1.3 and then
                                    // shrinks back to 1 while it travels to the
                                    // img-gameobjective-31 icon.
                                    var col = ParticleSpawner.ParticlePool.Spawn("fish_&_teddy_collect");
                                    col.transform.position = new Vector3(Candy.transform.position.x, Candy.transform.position.y,
                                        Candy.transform.position.z + 0.01f);

                                    iTween.ScaleTo(Candy, iTween.Hash("x", 1.3f, "y", 1.3f, "time", 0.2f, "easeType", iTween.EaseType.linear));

                                    iTween.MoveTo(Candy, iTween.Hash("delay", 0.3f, "x", ordObj.position.x, "y", ordObj.position.y, "time", 0.8f, "easeType", iTween.EaseType.linear,
                                        "oncompletetarget",
                                        gameObject, "oncomplete", "destroyCandiesForKey", "oncompleteparams", Candy));

                                    iTween.ScaleTo(Candy, iTween.Hash("delay", 0.3f, "x", 1f, "y", 1f, "time", 0.8f, "easeType", iTween.EaseType.linear));

                                    iTween.PunchScale(ordObj.gameObject, iTween.Hash("x", 1.1f, "y", 1.1f, "time", 0.5f, "delay", 1f, "oncompletetarget",
                                    gameObject, "oncomplete", "resetTransforms", "oncompleteparams", ordObj.gameObject));
                                }
                            }
                        }

                        b._Candy = null;

                        if (b._BlockType == 42)
                        {
                            b._BlockType = 44;
                        }
                        else if (b._BlockType == 43)
                        {
                            b._BlockType = 45;
                        }
                        else if (b._BlockType == 46)
                        {
                            b._BlockType = 47;
                        }

                        if (_Candy != null)
                        {
                            StartCoroutine(RecycleThisCandy(_Candy));
                        }

                        if (!affectedColumns.Contains(b._ColumnID))
                        {
                            affectedColumns.Add(b._ColumnID);
                        }

                        break;

                    //case for objective C
                    case 23:
                        // objectDList decides the score: a block scores 1500 only the first time
                        // it reaches this case, and later hits add nothing. The candy is never
                        // cleared here.
                        if (!objectDList.Contains(b))
                        {
                            objectDList.Add(b);
                            AddScore(1500, new Vector3(), "-1");
                        }

                        break;

                    //case for honey combsb
                    case 24:

                        case24(b, _Candy);

                        break;

                    //case for rainbow blast
                    case 27:

                        // Unlike the other special branches, UpdateNewCandyCounter gets the block
                        // alone. The line selector passed here is 3, and specialCase is forwarded
                        // to every nested call.
                        UpdateCandyCounter(b, false);
                        UpdateNewCandyCounter(b);

                        StartCoroutine(PlayClip(StripeBlastClip5));

                        foreach (BlockManager x in GetEntireLineByBlock(b, 3))
                        {
                            destroyedObject.Remove(b._Candy);

                            yield return StartCoroutine(DestroyThisCandy(x, specialCase, true));

                            if (!affectedColumns.Contains(x._ColumnID))
                            {
                                affectedColumns.Add(x._ColumnID);
                            }
                        }

                        break;
                }
            }
        }
    }

    /// <summary>
    /// Plays the snowman clip and spawns shell particles under b's block, the same steps
    /// DestroyThisCandy runs for tag 8. It leaves b._Candy, the score and the counters untouched.
    /// </summary>
    private void destroyShell(BlockManager b)
    {
        StartCoroutine(PlayClip(snowman));

        Transform target = ParticleSpawner.ParticlePool.Spawn("shell particles");

        target.parent = b._Block;
        if (target != null)
        {
            target.localPosition = new Vector3(0, 0, -1);
        }
    }

    /// <summary>
    /// Handles one hit on a honeycomb by lowering the number in its "health" text. A result above 0
    /// is written back and the candy stays, so 2 becomes 1. At 0 or below the text is not
    /// rewritten; instead the block is emptied, its type remapped, the candy recycled and its
    /// column recorded. Callers pass b._Candy as _Candy, so both names refer to one object.
    /// </summary>
    private void case24(BlockManager b, GameObject _Candy)
    {
        var mainCounter = _Candy.transform.Find("health").GetComponent<TextMesh>();
        var text = int.Parse(mainCounter.text);
        text--;

        if (text > 0)
        {
            mainCounter.text = text.ToString();
        }
        else
        {
            // The name is cut at its first comma, so "Candy_1,x" becomes "Candy_1". The name must
            // contain a comma, because IndexOf returns -1 otherwise and Remove throws. The rename
            // goes through b._Candy before that field is cleared, and it changes the same object
            // that is recycled below.
            b._Candy.name = b._Candy.name.Remove(b._Candy.name.IndexOf(','));

            b._Candy = null;

            if (b._BlockType == 42)
            {
                b._BlockType = 44;
            }
            else if (b._BlockType == 43)
            {
                b._BlockType = 45;
            }
            else if (b._BlockType == 46)
            {
                b._BlockType = 47;
            }

            if (_Candy != null)
            {
                StartCoroutine(RecycleThisCandy(_Candy));
            }

            if (!affectedColumns.Contains(b._ColumnID))
            {
                affectedColumns.Add(b._ColumnID);
            }
        }
    }
}
