/*
 * Refills the board after candies are cleared. checkForSideFill slides candies diagonally, from an
 * upper-left or upper-right neighbour, into empty cells listed in EmptyBlockTopStack. It then
 * fires every cannon queued in objectDList and waits on CheckMatchingAutoUpdatedBlocks.
 * CheckAllAffectedColumns is the other entry: it asks ColumnHaveUpdate whether any affected column
 * still has a candy that can fall straight down, runs UpdateThisColumn on every column, and goes
 * on to the side fill only when affectedBlock is empty. The methods share fields of the partial
 * class, mainly EmptyBlockTopStack and EmptyBlockTopStackTemp, affectedColumns, objectDList,
 * affectedBlockTemp and the princess, ringggBlocks and stick groups that stop a cell from giving
 * or taking a candy. All of it runs as Unity coroutines, so its moves, waits and tweens interleave
 * with the coroutines it starts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public partial class GamePlay : MonoBehaviour
{
    /// <summary>
    /// Fills cells in EmptyBlockTopStack from their diagonal neighbours, then repeats for cells
    /// found in EmptyBlockTopStackTemp, fires the queued cannons and runs the match check;
    /// finishMove and fromTapTeddy are only passed through to CheckMatchingAutoUpdatedBlocks.
    /// </summary>
    private IEnumerator checkForSideFill(bool finishMove = true, bool fromTapTeddy = false)
    {
        // A copy is walked because the waits inside the loop let EmptyBlockTopStack change, and a
        // foreach over the live list would throw if it were changed during those waits.
        List<BlockManager> EmptyBlockTopStackUltraTemp = new List<BlockManager>(EmptyBlockTopStack);
        foreach (BlockManager EmptyBlocksColumn in EmptyBlockTopStackUltraTemp)
        {
            // TurnCount sets which side is tried first on each attempt for this cell: odd counts,
            // starting with the first try at 1, try the upper-left neighbour first, and even
            // counts try upper-right first, so repeated fills into one cell alternate sides.
            int TurnCount = 0;
            // The loop runs again after each successful move and ends when the cell's _Candy is
            // set, or at the break at the bottom when neither neighbour could give a candy.
            while (EmptyBlocksColumn._Candy == null)
            {
                TurnCount++;
                BlockManager FirstUpperAdjacentBlockTemp;
                BlockManager SecondUpperAdjacentBlockTemp;
                if (TurnCount % 2 == 0)
                {
                    FirstUpperAdjacentBlockTemp = EmptyBlocksColumn._RightUpperAdjacentBlock;
                    SecondUpperAdjacentBlockTemp = EmptyBlocksColumn._LeftUpperAdjacentBlock;
                }
                else
                {
                    FirstUpperAdjacentBlockTemp = EmptyBlocksColumn._LeftUpperAdjacentBlock;
                    SecondUpperAdjacentBlockTemp = EmptyBlocksColumn._RightUpperAdjacentBlock;
                }

                // contain is true when this empty cell belongs to any group in princessBlocks;
                // such cells take a side fill only while fillPrincess is set.
                bool contain = false;
                foreach (List<BlockManager> item2 in princessBlocks)
                {
                    if (item2.Contains(EmptyBlocksColumn))
                    {
                        contain = true;
                        break;
                    }
                }

                // A cell inside any ringggBlocks group is never filled by this method, whatever
                // the other flags.
                bool containRinggg = false;
                foreach (List<BlockManager> item2 in ringggBlocks)
                {
                    if (item2.Contains(EmptyBlocksColumn))
                    {
                        containRinggg = true;
                        break;
                    }
                }

                bool firstBlockedByStick = false;
                bool secondBlockedByStick = false;
                // With no stick in play both flags stay false; otherwise checkForStickBlock
                // decides for each neighbour whether a stick between it and this cell forbids the
                // move.
                if (isStickUsed)
                {
                    firstBlockedByStick = checkForStickBlock(EmptyBlocksColumn, FirstUpperAdjacentBlockTemp);
                    secondBlockedByStick = checkForStickBlock(EmptyBlocksColumn, SecondUpperAdjacentBlockTemp);
                }

                // Both stay true for the whole pass, so here only the stick result gates each
                // side.
                bool firstAvailable = true;
                bool secondAvailable = true;

                // A neighbour can give its candy only if it exists, holds a candy, has a block
                // type from 42 to 47, and its candy's tag is none of the seven tags listed here.
                if (FirstUpperAdjacentBlockTemp != null && FirstUpperAdjacentBlockTemp._Candy != null && FirstUpperAdjacentBlockTemp._BlockType > 41 && FirstUpperAdjacentBlockTemp._BlockType < 48 && FirstUpperAdjacentBlockTemp._Candy.tag != "23" && FirstUpperAdjacentBlockTemp._Candy.tag != "15" && FirstUpperAdjacentBlockTemp._Candy.tag != "24" && FirstUpperAdjacentBlockTemp._Candy.tag != "25" && FirstUpperAdjacentBlockTemp._Candy.tag != "26" && FirstUpperAdjacentBlockTemp._Candy.tag != "21" && FirstUpperAdjacentBlockTemp._Candy.tag != "18")
                {
                    // This reduces to fillPrincess || !contain: with fillPrincess false a cell in
                    // a princess group is skipped, and with it true the group is ignored.
                    if ((!fillPrincess && !contain) || fillPrincess)
                    {
                        if (!containRinggg)
                            if (!firstBlockedByStick && firstAvailable)
                            {
                                // The candy is sent to the empty cell's row and column in a third
                                // of BlockMoveTime, so diagonal moves run faster than the usual
                                // block move. The giving block's reference is then cleared so it
                                // counts as empty.
                                AddCandyToPosition(FirstUpperAdjacentBlockTemp._Candy, EmptyBlocksColumn._RowID, EmptyBlocksColumn._ColumnID, false, BlockMoveTime / 3);
                                FirstUpperAdjacentBlockTemp._Candy = null;
                                // Emptying the giving block also changes its type: 42 becomes 44,
                                // 43 becomes 45 and 46 becomes 47, while 44, 45 and 47 stay as
                                // they are.
                                if (FirstUpperAdjacentBlockTemp._BlockType == 42)
                                    FirstUpperAdjacentBlockTemp._BlockType = 44;
                                else if (FirstUpperAdjacentBlockTemp._BlockType == 43)
                                    FirstUpperAdjacentBlockTemp._BlockType = 45;
                                else if (FirstUpperAdjacentBlockTemp._BlockType == 46)
                                    FirstUpperAdjacentBlockTemp._BlockType = 47;

                                // The emptied neighbour's column is rearranged first. The 0.07
                                // second wait then staggers the second rearrange, which runs on
                                // the filled cell with both flags true.
                                StartCoroutine(ArrangeThisColumn(FirstUpperAdjacentBlockTemp));
                                yield return new WaitForSeconds(0.07f);
                                StartCoroutine(ArrangeThisColumn(EmptyBlocksColumn, true, true));
                                // continue goes back to the while test on the same cell instead of
                                // reaching the break below. A filled cell ends its loop, and an
                                // unfilled one tries again with the other side first.
                                continue;
                            }
                    }
                }
                // Reached when the first neighbour failed any test; the second neighbour gets the
                // identical checks and the identical move.
                if (SecondUpperAdjacentBlockTemp != null && SecondUpperAdjacentBlockTemp._Candy != null && SecondUpperAdjacentBlockTemp._BlockType > 41 && SecondUpperAdjacentBlockTemp._BlockType < 48 && SecondUpperAdjacentBlockTemp._Candy.tag != "23" && SecondUpperAdjacentBlockTemp._Candy.tag != "15" && SecondUpperAdjacentBlockTemp._Candy.tag != "24" && SecondUpperAdjacentBlockTemp._Candy.tag != "25" && SecondUpperAdjacentBlockTemp._Candy.tag != "26" && SecondUpperAdjacentBlockTemp._Candy.tag != "21" && SecondUpperAdjacentBlockTemp._Candy.tag != "18")
                {
                    if ((!fillPrincess && !contain) || fillPrincess)
                    {
                        if (!containRinggg)
                            if (!secondBlockedByStick && secondAvailable)
                            {
                                AddCandyToPosition(SecondUpperAdjacentBlockTemp._Candy, EmptyBlocksColumn._RowID, EmptyBlocksColumn._ColumnID, false, BlockMoveTime / 3);
                                SecondUpperAdjacentBlockTemp._Candy = null;
                                if (SecondUpperAdjacentBlockTemp._BlockType == 42)
                                    SecondUpperAdjacentBlockTemp._BlockType = 44;
                                else if (SecondUpperAdjacentBlockTemp._BlockType == 43)
                                    SecondUpperAdjacentBlockTemp._BlockType = 45;
                                else if (SecondUpperAdjacentBlockTemp._BlockType == 46)
                                    SecondUpperAdjacentBlockTemp._BlockType = 47;

                                StartCoroutine(ArrangeThisColumn(SecondUpperAdjacentBlockTemp));
                                yield return new WaitForSeconds(0.07f);
                                StartCoroutine(ArrangeThisColumn(EmptyBlocksColumn, true, true));
                                continue;
                            }
                    }
                }
                // Neither neighbour qualified, so this cell is left empty and the next cell in the
                // copy is tried.
                break;
            }
        }

        // Repeats the same pass over any cells held in EmptyBlockTopStackTemp. They are moved into
        // EmptyBlockTopStack and the temp list is cleared before a copy is walked, so cells queued
        // during one round are handled in the next. The loop stops once a round leaves the temp
        // list empty.
        while (EmptyBlockTopStackTemp.Count > 0)
        {
            EmptyBlockTopStack.Clear();
            EmptyBlockTopStack.AddRange(EmptyBlockTopStackTemp);
            EmptyBlockTopStackTemp.Clear();
            List<BlockManager> EmptyBlockTopStackUltraTemp2 = new List<BlockManager>(EmptyBlockTopStack);
            foreach (BlockManager EmptyBlocksColumn in EmptyBlockTopStackUltraTemp2)
            {
                int TurnCount = 0;
                // Same per-cell loop as the first pass, with the same side alternation, group and
                // stick checks, type changes and waits.
                while (EmptyBlocksColumn._Candy == null)
                {
                    TurnCount++;
                    BlockManager FirstUpperAdjacentBlockTemp;
                    BlockManager SecondUpperAdjacentBlockTemp;
                    if (TurnCount % 2 == 0)
                    {
                        FirstUpperAdjacentBlockTemp = EmptyBlocksColumn._RightUpperAdjacentBlock;
                        SecondUpperAdjacentBlockTemp = EmptyBlocksColumn._LeftUpperAdjacentBlock;
                    }
                    else
                    {
                        FirstUpperAdjacentBlockTemp = EmptyBlocksColumn._LeftUpperAdjacentBlock;
                        SecondUpperAdjacentBlockTemp = EmptyBlocksColumn._RightUpperAdjacentBlock;
                    }

                    bool contain = false;
                    foreach (List<BlockManager> item2 in princessBlocks)
                    {
                        if (item2.Contains(EmptyBlocksColumn))
                        {
                            contain = true;
                            break;
                        }
                    }

                    bool containRinggg = false;
                    foreach (List<BlockManager> item2 in ringggBlocks)
                    {
                        if (item2.Contains(EmptyBlocksColumn))
                        {
                            containRinggg = true;
                            break;
                        }
                    }

                    bool firstBlockedByStick = false;
                    bool secondBlockedByStick = false;
                    if (isStickUsed)
                    {
                        firstBlockedByStick = checkForStickBlock(EmptyBlocksColumn, FirstUpperAdjacentBlockTemp);
                        secondBlockedByStick = checkForStickBlock(EmptyBlocksColumn, SecondUpperAdjacentBlockTemp);
                    }

                    bool firstAvailable = true;
                    bool secondAvailable = true;

                    if (FirstUpperAdjacentBlockTemp != null && FirstUpperAdjacentBlockTemp._Candy != null && FirstUpperAdjacentBlockTemp._BlockType > 41 && FirstUpperAdjacentBlockTemp._BlockType < 48 && FirstUpperAdjacentBlockTemp._Candy.tag != "23" && FirstUpperAdjacentBlockTemp._Candy.tag != "15" && FirstUpperAdjacentBlockTemp._Candy.tag != "24" && FirstUpperAdjacentBlockTemp._Candy.tag != "25" && FirstUpperAdjacentBlockTemp._Candy.tag != "26" && FirstUpperAdjacentBlockTemp._Candy.tag != "21" && FirstUpperAdjacentBlockTemp._Candy.tag != "18")
                    {
                        if ((!fillPrincess && !contain) || fillPrincess)
                        {
                            if (!containRinggg)
                            {
                                if (!firstBlockedByStick && firstAvailable)
                                {
                                    AddCandyToPosition(FirstUpperAdjacentBlockTemp._Candy, EmptyBlocksColumn._RowID, EmptyBlocksColumn._ColumnID, false, BlockMoveTime / 3);
                                    FirstUpperAdjacentBlockTemp._Candy = null;
                                    if (FirstUpperAdjacentBlockTemp._BlockType == 42)
                                        FirstUpperAdjacentBlockTemp._BlockType = 44;
                                    else if (FirstUpperAdjacentBlockTemp._BlockType == 43)
                                        FirstUpperAdjacentBlockTemp._BlockType = 45;
                                    else if (FirstUpperAdjacentBlockTemp._BlockType == 46)
                                        FirstUpperAdjacentBlockTemp._BlockType = 47;

                                    StartCoroutine(ArrangeThisColumn(FirstUpperAdjacentBlockTemp));
                                    yield return new WaitForSeconds(0.07f);
                                    StartCoroutine(ArrangeThisColumn(EmptyBlocksColumn, true, true));
                                    continue;
                                }
                            }
                        }
                    }
                    if (SecondUpperAdjacentBlockTemp != null && SecondUpperAdjacentBlockTemp._Candy != null && SecondUpperAdjacentBlockTemp._BlockType > 41 && SecondUpperAdjacentBlockTemp._BlockType < 48 && SecondUpperAdjacentBlockTemp._Candy.tag != "23" && SecondUpperAdjacentBlockTemp._Candy.tag != "15" && SecondUpperAdjacentBlockTemp._Candy.tag != "24" && SecondUpperAdjacentBlockTemp._Candy.tag != "25" && SecondUpperAdjacentBlockTemp._Candy.tag != "26" && SecondUpperAdjacentBlockTemp._Candy.tag != "21" && SecondUpperAdjacentBlockTemp._Candy.tag != "18")
                    {
                        if ((!fillPrincess && !contain) || fillPrincess)
                        {
                            if (!containRinggg)
                            {
                                if (!secondBlockedByStick && secondAvailable)
                                {
                                    AddCandyToPosition(SecondUpperAdjacentBlockTemp._Candy, EmptyBlocksColumn._RowID, EmptyBlocksColumn._ColumnID, false, BlockMoveTime / 3);
                                    SecondUpperAdjacentBlockTemp._Candy = null;
                                    if (SecondUpperAdjacentBlockTemp._BlockType == 42)
                                        SecondUpperAdjacentBlockTemp._BlockType = 44;
                                    else if (SecondUpperAdjacentBlockTemp._BlockType == 43)
                                        SecondUpperAdjacentBlockTemp._BlockType = 45;
                                    else if (SecondUpperAdjacentBlockTemp._BlockType == 46)
                                        SecondUpperAdjacentBlockTemp._BlockType = 47;

                                    StartCoroutine(ArrangeThisColumn(SecondUpperAdjacentBlockTemp));
                                    yield return new WaitForSeconds(0.07f);
                                    StartCoroutine(ArrangeThisColumn(EmptyBlocksColumn, true, true));
                                    continue;
                                }
                            }
                        }
                    }
                    break;
                }
            }
        }
        // After all rounds the stack is emptied so the next call starts with no leftover cells.
        EmptyBlockTopStack.Clear();

        // checkColumns is a one-shot request: when set, it is cleared and every column index from
        // 0 to TotalColumnCount - 1 is added to affectedColumns.
        if (checkColumns)
        {
            checkColumns = false;
            for (int a = 0; a < TotalColumnCount; a++)
            {
                affectedColumns.Add(a);
            }
        }

        // Each block in objectDList holds a cannon candy. Each cannon fires once in its current
        // direction, recolours candies tagged "0" along that line and then turns a quarter step;
        // the list is emptied afterwards.
        if (objectDList.Count > 0)
        {
            foreach (BlockManager objDBlock in objectDList)
            {
                // The cannon's state lives on its candy's child objects: the barrel is the
                // "rocket" child under "circle", and the current direction is kept as the text "1"
                // to "4" in the "direction" TextMesh.
                Transform rocket = objDBlock._Candy.transform.Find("circle").Find("rocket");
                string direction = objDBlock._Candy.transform.Find("direction").GetComponent<TextMesh>().text;
                // The shot colour is drawn at random from gameProcess.ColorComb; when
                // helpRocketStage is 2, a draw of 4 is replaced by 1.
                int colorNo = gameProcess.ColorComb[Random.Range(0, gameProcess.ColorComb.Count)];
                if (helpRocketStage == 2)
                {
                    if (colorNo == 4)
                    {
                        colorNo = 1;
                    }
                }
                Vector3 cannonOrigPos = rocket.gameObject.transform.position;
                // The ball prefab is picked by colour, so colorNo 3 spawns "cannon_ball_3" from
                // the particle pool.
                Transform cannonBall = ParticleSpawner.ParticlePool.Spawn("cannon_ball_" + colorNo);
                Vector3 origPos = cannonBall.position;
                // Directions map to board sides: 1 is up (y +), 2 is right (x +), 3 is down (y -)
                // and 4 is left (x -). Each branch puts the ball 0.4 units out from the barrel on
                // that side and 0.01 lower on z.
                if (direction == "1")
                {
                    cannonBall.position = new Vector3(rocket.position.x, rocket.position.y + 0.4f, rocket.position.z - 0.01f);
                    origPos = cannonBall.position;
                    // The ball takes the barrel's z rotation before the MoveBy, and the same
                    // MoveBy on "y" at speed 5 is used in all four branches.
                    cannonBall.localEulerAngles = new Vector3(0f, 0f, rocket.localEulerAngles.z);
                    iTween.MoveBy(cannonBall.gameObject, iTween.Hash("y", cannonBall.transform.position.y + 20f, "speed", 5f, "delay", 0.02f, "easeType", iTween.EaseType.linear, "ignoretimescale", true));
                    // Recoil: the barrel moves 0.1 back from the firing side in 0.05 seconds.
                    // After a 0.06 second delay it returns to cannonOrigPos, the position saved
                    // before any tween started.
                    iTween.MoveTo(rocket.gameObject, iTween.Hash("y", rocket.position.y - 0.1f, "time", 0.05f, "easeType", iTween.EaseType.linear, "ignoretimescale", true));
                    iTween.MoveTo(rocket.gameObject, iTween.Hash("y", cannonOrigPos.y, "delay", 0.06f, "time", 0.05f, "easeType", iTween.EaseType.linear, "ignoretimescale", true));
                }
                else if (direction == "2")
                {
                    cannonBall.position = new Vector3(rocket.position.x + 0.4f, rocket.position.y, rocket.position.z - 0.01f);
                    origPos = cannonBall.position;
                    cannonBall.localEulerAngles = new Vector3(0f, 0f, rocket.localEulerAngles.z);
                    iTween.MoveBy(cannonBall.gameObject, iTween.Hash("y", cannonBall.transform.position.y + 20f, "speed", 5f, "delay", 0.02f, "easeType", iTween.EaseType.linear, "ignoretimescale", true));
                    iTween.MoveTo(rocket.gameObject, iTween.Hash("x", rocket.position.x - 0.1f, "time", 0.05f, "easeType", iTween.EaseType.linear, "ignoretimescale", true));
                    iTween.MoveTo(rocket.gameObject, iTween.Hash("x", cannonOrigPos.x, "delay", 0.06f, "time", 0.05f, "easeType", iTween.EaseType.linear, "ignoretimescale", true));
                }
                else if (direction == "3")
                {
                    cannonBall.position = new Vector3(rocket.position.x, rocket.position.y - 0.4f, rocket.position.z - 0.01f);
                    origPos = cannonBall.position;
                    cannonBall.localEulerAngles = new Vector3(0f, 0f, rocket.localEulerAngles.z);
                    iTween.MoveBy(cannonBall.gameObject, iTween.Hash("y", cannonBall.transform.position.y + 20f, "speed", 5f, "delay", 0.02f, "easeType", iTween.EaseType.linear, "ignoretimescale", true));
                    iTween.MoveTo(rocket.gameObject, iTween.Hash("y", rocket.position.y + 0.1f, "time", 0.05f, "easeType", iTween.EaseType.linear, "ignoretimescale", true));
                    iTween.MoveTo(rocket.gameObject, iTween.Hash("y", cannonOrigPos.y, "delay", 0.06f, "time", 0.05f, "easeType", iTween.EaseType.linear, "ignoretimescale", true));
                }
                else if (direction == "4")
                {
                    cannonBall.position = new Vector3(rocket.position.x - 0.4f, rocket.position.y, rocket.position.z - 0.01f);
                    origPos = cannonBall.position;
                    cannonBall.localEulerAngles = new Vector3(0f, 0f, rocket.localEulerAngles.z);
                    iTween.MoveBy(cannonBall.gameObject, iTween.Hash("y", cannonBall.transform.position.y + 20f, "speed", 5f, "delay", 0.02f, "easeType", iTween.EaseType.linear, "ignoretimescale", true));
                    iTween.MoveTo(rocket.gameObject, iTween.Hash("x", rocket.position.x + 0.1f, "time", 0.05f, "easeType", iTween.EaseType.linear, "ignoretimescale", true));
                    iTween.MoveTo(rocket.gameObject, iTween.Hash("x", cannonOrigPos.x, "delay", 0.06f, "time", 0.05f, "easeType", iTween.EaseType.linear, "ignoretimescale", true));
                }
                // Both sounds start without being waited on. The 0.02 second pause matches the
                // MoveBy delay, and then the blast effect appears at the ball's start point, 0.1
                // lower on z.
                StartCoroutine(PlayClip(CannonFireSound, 0f));
                StartCoroutine(PlayClip(CannonBallMovingSound, 0f));
                yield return new WaitForSeconds(0.02f);
                Transform cannonBallBlast = ParticleSpawner.ParticlePool.Spawn("cannon_blast_effect(rocket)");
                cannonBallBlast.position = new Vector3(origPos.x, origPos.y, origPos.z - 0.1f);
                // The 0.3 second wait lets the shot play before the line is recoloured.
                yield return new WaitForSeconds(0.3f);

                // Each branch walks outward from the cannon to the board edge in its direction.
                // For example, direction 1 from row 5 visits rows 4, 3, 2, 1 and 0 in the cannon's
                // column. Only candies tagged "0" are touched, and other cells are stepped over.
                if (direction == "1")
                {
                    for (var i = objDBlock._RowID - 1; i >= 0; i--)
                    {
                        BlockManager block = _BlockList[i][objDBlock._ColumnID];
                        if (block._Candy != null && block._Candy.tag == "0")
                        {
                            // Each hit gives 100 points and recolours the candy to colorNo. It
                            // then waits 0.1 seconds so hits appear one after another, and records
                            // the block in affectedBlockTemp once.
                            AddScore(100, new Vector3(), "-1");
                            changeCandyColor(block._Candy, colorNo);
                            yield return new WaitForSeconds(0.1f);

                            if (!affectedBlockTemp.Contains(block))
                            {
                                affectedBlockTemp.Add(block);
                            }
                        }
                    }
                }
                else if (direction == "2")
                {
                    // Direction 2 scans right along the cannon's row, from the next column to
                    // TotalColumnCount - 1.
                    for (var i = objDBlock._ColumnID + 1; i < TotalColumnCount; i++)
                    {
                        BlockManager block = _BlockList[objDBlock._RowID][i];
                        if (block._Candy != null && block._Candy.tag == "0")
                        {
                            AddScore(100, new Vector3(), "-1");
                            changeCandyColor(block._Candy, colorNo);
                            yield return new WaitForSeconds(0.1f);

                            if (!affectedBlockTemp.Contains(block))
                            {
                                affectedBlockTemp.Add(block);
                            }
                        }
                    }
                }
                else if (direction == "3")
                {
                    // Direction 3 scans down the cannon's column, from the next row to
                    // TotalRowCount - 1.
                    for (var i = objDBlock._RowID + 1; i < TotalRowCount; i++)
                    {
                        BlockManager block = _BlockList[i][objDBlock._ColumnID];
                        if (block._Candy != null && block._Candy.tag == "0")
                        {
                            AddScore(100, new Vector3(), "-1");
                            changeCandyColor(block._Candy, colorNo);
                            yield return new WaitForSeconds(0.1f);

                            if (!affectedBlockTemp.Contains(block))
                            {
                                affectedBlockTemp.Add(block);
                            }
                        }
                    }
                }
                else if (direction == "4")
                {
                    // Direction 4 scans left along the cannon's row, from the previous column down
                    // to 0.
                    for (var i = objDBlock._ColumnID - 1; i >= 0; i--)
                    {
                        BlockManager block = _BlockList[objDBlock._RowID][i];
                        if (block._Candy != null && block._Candy.tag == "0")
                        {
                            AddScore(100, new Vector3(), "-1");
                            changeCandyColor(block._Candy, colorNo);
                            yield return new WaitForSeconds(0.1f);

                            if (!affectedBlockTemp.Contains(block))
                            {
                                affectedBlockTemp.Add(block);
                            }
                        }
                    }
                }

                int newDir = 1;

                // The direction steps clockwise through 1, 2, 3, 4 and wraps from 4 back to 1, so
                // a cannon facing right (2) next faces down (3). int.Parse requires the TextMesh
                // text to be a whole number.
                int dir = int.Parse(direction);
                if (dir == 4)
                {
                    dir = 1;
                }
                else
                {
                    dir++;
                }

                newDir = dir;

                // Target z angles match the directions: 0 for up, -90 for right, 180 for down and
                // 90 for left, each reached in 0.2 seconds while ignoring time scale.
                if (newDir == 1)
                {
                    iTween.RotateTo(rocket.gameObject, iTween.Hash("z", 0, "time", 0.2f, "easeType", iTween.EaseType.linear, "ignoretimescale", true));
                }
                else if (newDir == 2)
                {
                    iTween.RotateTo(rocket.gameObject, iTween.Hash("z", -90, "time", 0.2f, "easeType", iTween.EaseType.linear, "ignoretimescale", true));
                }
                else if (newDir == 3)
                {
                    iTween.RotateTo(rocket.gameObject, iTween.Hash("z", 180, "time", 0.2f, "easeType", iTween.EaseType.linear, "ignoretimescale", true));
                }
                else if (newDir == 4)
                {
                    iTween.RotateTo(rocket.gameObject, iTween.Hash("z", 90, "time", 0.2f, "easeType", iTween.EaseType.linear, "ignoretimescale", true));
                }
                // Scale is tweened back to 1 on x and y, and the new direction is written to the
                // TextMesh so the next shot reads it.
                iTween.ScaleTo(rocket.gameObject, iTween.Hash("x", 1f, "y", 1f, "time", 0.5f));
                objDBlock._Candy.transform.Find("direction").GetComponent<TextMesh>().text = newDir.ToString();
            }
            // Cleared only after every cannon has fired, so each queued cannon fires once per
            // call.
            objectDList.Clear();
        }

        // The match check runs last and is waited on, so this coroutine finishes only after it
        // does.
        yield return StartCoroutine(CheckMatchingAutoUpdatedBlocks(finishMove, fromTapTeddy));
    }

    /// <summary>
    /// Checks the affected columns and runs UpdateThisColumn on all columns. It then either checks
    /// the moved blocks for matches or, once affectedBlock is empty, continues to the side fill.
    /// </summary>
    public IEnumerator CheckAllAffectedColumns(bool finishMove = true, bool fromTapTeddy = false)
    {
        bool delayed = false;
        if (affectedColumns.Count > 0)
        {
            // Every affected column that ColumnHaveUpdate reports is added to columnWithUpdate.
            for (int x = 0; x < affectedColumns.Count; x++)
            {
                if (ColumnHaveUpdate(affectedColumns[x]))
                {
                    columnWithUpdate.Add(affectedColumns[x]);
                }
            }
            // One 0.49 second wait is taken if any affected column has an update or haveMatch is
            // set. With haveMatch true the first index already triggers it, and the break keeps it
            // to one wait.
            for (int x = 0; x < affectedColumns.Count; x++)
            {
                if (ColumnHaveUpdate(affectedColumns[x]) || haveMatch)
                {
                    delayed = true;
                    yield return new WaitForSeconds(0.49f);
                    break;
                }
            }
            // Teleport columns are updated by index plus 100, so the first entry is passed as 100
            // and the second as 101; this uses the count of teleportColumns, not the values it
            // holds.
            if (teleportColumns.Count > 0)
            {
                for (int a = 0; a < teleportColumns.Count; a++)
                {
                    UpdateThisColumn(a + 100);
                }
            }
            // All columns are updated, not only the affected ones, but only when affectedColumns
            // was non-empty.
            for (int a = 0; a < TotalColumnCount; a++)
            {
                UpdateThisColumn(a);
            }
        }
        // Cleared before the waits, so columns added while this coroutine waits are left for the
        // next check.
        affectedColumns.Clear();
        // BlockMoveTime is added on top of the 0.49 second wait, and only when that wait was
        // taken.
        if (delayed)
        {
            yield return new WaitForSeconds(BlockMoveTime);
        }

        // These are two separate tests: affectedBlock is read again after the match check, so when
        // that check leaves it empty the side fill also runs in the same call.
        if (affectedBlock.Count > 0)
        {
            yield return StartCoroutine(CheckMatchingAutoUpdatedBlocks(false, fromTapTeddy));
        }
        if (affectedBlock.Count == 0)
        {
            yield return new WaitForSeconds(0.01f);
            yield return StartCoroutine(checkForSideFill(finishMove, fromTapTeddy));
        }
    }

    /// <summary>
    /// Reports whether a candy in the column can fall straight down into an empty fillable cell. It
    /// walks from the bottom row up while emptyRow keeps the rows of empty cells that a candy above
    /// could still reach.
    /// </summary>
    bool ColumnHaveUpdate(int ColumnID)
    {
        bool result = false;

        List<int> emptyRow = new List<int>();

        BlockManager _Block;
        bool _blockedByStick;
        bool _inPrincess;
        bool _ringggRay;

        // Shortcut: an empty top-row cell with a type from 39 to 47 counts as an update without
        // scanning the column.
        if (_BlockList[0][ColumnID]._Candy == null && _BlockList[0][ColumnID]._BlockType > 38 && _BlockList[0][ColumnID]._BlockType < 48)
        {
            result = true;
        }
        else
        {
            // Scanning bottom-up means emptyRow holds rows in the order found, lowest first, so
            // its first entry is the lowest reachable empty cell.
            for (var i = TotalRowCount - 1; i >= 0; i--)
            {
                _Block = _BlockList[i][ColumnID];
                _blockedByStick = false;
                _inPrincess = false;
                _ringggRay = false;
                // For each stick with _Direction 0, the block of the pair with the greater y
                // position is marked as blocked; sticks with any other _Direction are ignored
                // here.
                if (isStickUsed)
                {
                    foreach (StickManager _stick in groupOfStick)
                    {
                        if (_stick._Direction == 0)
                        {
                            if (_stick._FirstBlock._Block.position.y > _stick._SecondBlock._Block.position.y)
                            {
                                if (_Block == _stick._FirstBlock)
                                    _blockedByStick = true;
                            }
                            else
                            {
                                if (_Block == _stick._SecondBlock)
                                    _blockedByStick = true;
                            }
                        }
                    }
                }
                // Princess membership is read from princessBlocks while fillPrincess is false and
                // from princessBlocksList while it is true.
                if (!fillPrincess)
                {
                    bool contain = false;
                    foreach (List<BlockManager> item2 in princessBlocks)
                    {
                        if (item2.Contains(_BlockList[_Block._RowID][ColumnID]))
                        {
                            contain = true;
                            break;
                        }
                    }

                    if (_Block._RowID < TotalRowCount)
                        if (contain)
                        {
                            _inPrincess = true;
                        }
                }
                else
                {
                    bool contain = false;
                    foreach (List<BlockManager> item2 in princessBlocksList)
                    {
                        if (item2.Contains(_BlockList[_Block._RowID][ColumnID]))
                        {
                            contain = true;
                            break;
                        }
                    }

                    if (_Block._RowID < TotalRowCount)
                        if (contain)
                        {
                            _inPrincess = true;
                        }
                }
                {
                    // Ringgg membership is checked in both cases. A cell in either kind of group
                    // is never counted as a falling candy, and it leaves emptyRow unchanged unless
                    // it is an empty stuck cell.
                    bool contain = false;
                    foreach (List<BlockManager> item2 in ringggBlocks)
                    {
                        if (item2.Contains(_BlockList[_Block._RowID][ColumnID]))
                        {
                            contain = true;
                            break;
                        }
                    }

                    if (_Block._RowID < TotalRowCount)
                        if (contain)
                        {
                            _ringggRay = true;
                        }
                }

                // The cell counts as filled if it holds a candy or has type 1, 2, 21 to 38, or 50
                // to 52. Mathf.Clamp(x, a, b) == x is a range test for a ≤ x ≤ b.
                if (_Block._Candy != null || _Block._BlockType == 1 || _Block._BlockType == 2 || _Block._BlockType == Mathf.Clamp(_Block._BlockType, 21, 38) || _Block._BlockType == Mathf.Clamp(_Block._BlockType, 50, 52))
                {
                    // A candy that can fall has a type from 42 to 47, a tag that is not excluded,
                    // and is not stuck or in a princess or ringgg group. At least one empty cell
                    // must also be recorded below it.
                    if (_Block._BlockType > 41 && _Block._BlockType < 48 && _Block._Candy.tag != "23" && _Block._Candy.tag != "15" && _Block._Candy.tag != "24" && _Block._Candy.tag != "25" && _Block._Candy.tag != "26" && _Block._Candy.tag != "21" && _Block._Candy.tag != "18" && !_blockedByStick && !_inPrincess && !_ringggRay && emptyRow.Count > 0)
                    {
                        result = true;
                        // The candy takes the lowest recorded empty row and leaves its own row
                        // empty, so the list shifts upward. For example, an empty row 4 under a
                        // candy in row 3 turns emptyRow [4] into [3] and sets result, and the scan
                        // carries on.
                        emptyRow.RemoveAt(0);
                        emptyRow.Add(i);
                    }
                    else if (_Block._BlockType == Mathf.Clamp(_Block._BlockType, 1, 41) || _Block._BlockType == Mathf.Clamp(_Block._BlockType, 50, 52) || _Block._BlockType == 48 || _Block._BlockType == 49 || _blockedByStick || _Block._Candy.tag == "23" || _Block._Candy.tag == "15" || _Block._Candy.tag == "24" || _Block._Candy.tag == "25" || _Block._Candy.tag == "26" || _Block._Candy.tag == "21" || _Block._Candy.tag == "18")
                    {
                        // A filled cell that can't fall has type 1 to 41, 50 to 52, 48 or 49, is
                        // stuck, or has an excluded tag. It cuts off the cells below, so emptyRow
                        // is cleared, except for princess or ringgg cells and candies tagged "25"
                        // or "26", which leave the list unchanged.
                        if (_Block._Candy == null)
                        {
                            if (!_inPrincess && !_ringggRay)
                            {
                                emptyRow.Clear();
                            }
                        }
                        else
                        {
                            if (!_inPrincess && !_ringggRay && _Block._Candy.tag != "25" && _Block._Candy.tag != "26")
                            {
                                emptyRow.Clear();
                            }
                        }
                    }
                }
                else
                {
                    // For an empty cell, a stuck one restarts the list with only this row, so a
                    // candy above can reach it but none below it. An empty cell of type 42 to 47
                    // joins the list, and any other positive type clears it.
                    if (_Block._BlockType > 0 && !_inPrincess && !_ringggRay)
                    {
                        if (_blockedByStick)
                        {
                            emptyRow.Clear();
                            emptyRow.Add(i);
                        }
                        else if (_Block._BlockType > 41 && _Block._BlockType < 48)
                        {
                            emptyRow.Add(i);
                        }
                        else
                        {
                            emptyRow.Clear();
                        }
                    }
                    else
                    {
                        // An empty cell of type 0 or inside a princess or ringgg group leaves
                        // emptyRow as it is, unless it is stuck, which clears it.
                        if (_blockedByStick)
                        {
                            emptyRow.Clear();
                        }
                    }
                }
            }
        }

        // result is true once any fall was found, even though the scan went on to the top row.
        return result;
    }
}
