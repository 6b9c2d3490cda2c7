/*
 * Applies one hit to a board block and spreads it to nearby cells. DowngradeBlockEnergy records
 * the block in downgradedBlocks and gathers candies on it and its neighbours. It can recurse into
 * eligible neighbours, wears down breakable sticks touching the block, and passes the gathered
 * candies to DestroyAdjecent. Last, it moves the block's _BlockType to its next value in a large
 * switch. Most switch cases pair that type change with updates to shared GamePlay counters and
 * lists, and several types keep their remaining layer count as a number in a sprite GameObject's
 * tag.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public partial class GamePlay : MonoBehaviour
{
	/// <summary>
	/// Hits Block once. checkForAdjacent also hits qualifying neighbours and collects their
	/// candies. fromSwap only matters for the stick step: with fromSwap true, sticks are hit only
	/// when checkForAdjacent is also true. The recursive neighbour calls use the default fromSwap
	/// of true with checkForAdjacent false, so neighbours hit by spread never wear down sticks and
	/// never spread further.
	/// </summary>
	public void DowngradeBlockEnergy (BlockManager Block, bool checkForAdjacent, bool fromSwap = true)
	{
		// A block already in downgradedBlocks is ignored entirely. This keeps mutual neighbours
		// from recursing into each other forever, and a block takes at most one hit while it stays
		// in the list.
		if (!downgradedBlocks.Contains (Block)) {
			downgradedBlocks.Add (Block);

			// candyAffectedBlocks and candyDirPos are parallel lists: the direction code at each
			// index belongs to the block at the same index in the other list.
			List<BlockManager> candyAffectedBlocks = new List<BlockManager> ();
			List<int> candyDirPos = new List<int> ();
			// When set, the whole type switch below is skipped, so Block keeps its current
			// _BlockType. Neighbour spread, sticks and candy handling still run.
			bool oneByOneCandyPresent = false;


			/// candy checks...
			if (Block._Candy != null && Block._BlockType > 41 && Block._BlockType < 48) {
				// The block's own candy is collected only while its type is in 42–47, and always
				// with direction code 0. Tag "23" is not checked here, unlike the neighbour branch
				// below.
				if (Block._Candy.tag == "8") {
					candyAffectedBlocks.Add (Block);
					candyDirPos.Add (0);
				} else if (Block._Candy.tag == "18") {
					candyAffectedBlocks.Add (Block);
					candyDirPos.Add (0);
				} else if (Block._Candy.tag == "19") {
					candyAffectedBlocks.Add (Block);
					candyDirPos.Add (0);
				} else if (Block._Candy.tag == "24") {
					candyAffectedBlocks.Add (Block);
					candyDirPos.Add (0);
				} else if (Block._Candy.tag == "26") {
					candyAffectedBlocks.Add (Block);
					candyDirPos.Add (0);
				} else if (Block._Candy.tag == "15" || Block._Candy.tag == "10" || Block._Candy.tag == "21") {
					oneByOneCandyPresent = true;
				}
			}


			// Stick damage applies unless the call is fromSwap without checkForAdjacent:
			// (true,true) → on, (true,false) → off, (false,any) → on.
			bool applyDungeonLogic = false;

			if (fromSwap) {
				if (checkForAdjacent) {
					applyDungeonLogic = true;
				}
			} else {
				applyDungeonLogic = true;
			}

			if (checkForAdjacent) {
				// Neighbours are filtered first and processed afterwards. A neighbour is kept only
				// if it is non-null, has not been hit yet, and StickInbetween reports no stick
				// separating it from Block.
				List<BlockManager> tempNotDowngraded = new List<BlockManager> ();
				for (int i = 0; i < Block._AdjacentBlocks.Count; i++) {
					if (Block._AdjacentBlocks [i] != null && !downgradedBlocks.Contains (Block._AdjacentBlocks [i]) && !StickInbetween (Block, Block._AdjacentBlocks [i])) {
						tempNotDowngraded.Add (Block._AdjacentBlocks [i]);
					}
				}
				// A neighbour downgraded by a recursive call earlier in this loop is still stopped
				// by the guard at the top of the method, so it is not hit twice.
				for (int i = 0; i < tempNotDowngraded.Count; i++) {
					BlockManager currentAdjacentBlock = tempNotDowngraded [i];
					/// candy...
					if (currentAdjacentBlock._Candy != null && currentAdjacentBlock._BlockType > 41 && currentAdjacentBlock._BlockType < 48) {
						// Direction codes relative to Block: 1 up, 2 right, 3 down, 4 left. 0 is
						// left only if the neighbour matches none of the four references.
						int position = 0;
						if (currentAdjacentBlock == Block._UpAdjacentBlock) {
							position = 1;
						} else if (currentAdjacentBlock == Block._RightAdjacentBlock) {
							position = 2;
						} else if (currentAdjacentBlock == Block._DownAdjacentBlock) {
							position = 3;
						} else if (currentAdjacentBlock == Block._LeftAdjacentBlock) {
							position = 4;
						}
						if (currentAdjacentBlock._Candy.tag == "8") {
							candyAffectedBlocks.Add (currentAdjacentBlock);
							candyDirPos.Add (position);
						} else if (currentAdjacentBlock._Candy.tag == "18") {
							candyAffectedBlocks.Add (currentAdjacentBlock);
							candyDirPos.Add (position);
						} else if (currentAdjacentBlock._Candy.tag == "19") {
							candyAffectedBlocks.Add (currentAdjacentBlock);
							candyDirPos.Add (position);
						} else if (currentAdjacentBlock._Candy.tag == "24") {
							candyAffectedBlocks.Add (currentAdjacentBlock);
							candyDirPos.Add (position);
						} else if (currentAdjacentBlock._Candy.tag == "23") {
							// Tag "23" on a neighbour counts only while matchStage is true.
							if (matchStage) {
								candyAffectedBlocks.Add (currentAdjacentBlock);
								candyDirPos.Add (position);
							}
						} else if (currentAdjacentBlock._Candy.tag == "26") {
							candyAffectedBlocks.Add (currentAdjacentBlock);
							candyDirPos.Add (position);
						}
					}
					// Mathf.Clamp returns the value unchanged only when it lies inside the
					// inclusive range, so this tests for types 3–38 or 50–52. For example, 42
					// clamps to 38 and fails, so a plain jelly neighbour is not hit by spread.
					if (currentAdjacentBlock._BlockType == Mathf.Clamp (currentAdjacentBlock._BlockType, 3, 38) || currentAdjacentBlock._BlockType == Mathf.Clamp (currentAdjacentBlock._BlockType, 50, 52)) {
						// This tests Block's type before the switch below changes it. A hit block
						// of type 15 or 16 spreads to no neighbour, although its neighbours'
						// candies were already collected.
						if (Block._BlockType != 15 && Block._BlockType != 16) {
							DowngradeBlockEnergy (currentAdjacentBlock, false);
						}
					}
				}
			}


			// The stick pass runs only when the level uses sticks.
			if (applyDungeonLogic && isStickUsed) {
				List<StickManager> removeStickCount = new List<StickManager> ();

				List<StickManager> stickToOneLeft = new List<StickManager> ();
				for (int i = 0; i < groupOfStick.Count; i++) {
					StickManager tempStickm = groupOfStick [i];
					// Each stick loses at most one break per stick while it stays in
					// downgradedSticks, even if both of its blocks are hit.
					if (tempStickm._Breakable && !downgradedSticks.Contains (tempStickm)) {
						if (Block == tempStickm._FirstBlock || Block == tempStickm._SecondBlock) {
							downgradedSticks.Add (tempStickm);
							// Starting from 2, a hit leaves 1 and swaps in the single-break
							// sprite; the next hit leaves 0 and destroys the stick. A count still
							// above 1 after the decrement changes nothing visible.
							tempStickm._BreakCount--;
							if (tempStickm._BreakCount < 1) {
								Transform t = ParticleSpawner.ParticlePool.Spawn ("bamboo particles-green_small");
								t.position = new Vector3 (tempStickm._Stick.transform.position.x, tempStickm._Stick.transform.position.y, tempStickm._Stick.transform.position.z - 0.001f);
								Destroy (tempStickm._Stick);
								// The 500 points are placed at the stick's first block, whichever
								// of its two blocks was hit.
								AddScore (500, tempStickm._FirstBlock._Block.position, "-1");
								removeStickCount.Add (tempStickm);
							} else if (tempStickm._BreakCount == 1) {
								Transform t = ParticleSpawner.ParticlePool.Spawn ("bamboo particles-green");
								t.position = new Vector3 (tempStickm._Stick.transform.position.x, tempStickm._Stick.transform.position.y, tempStickm._Stick.transform.position.z - 0.001f);
								AddScore (500, tempStickm._FirstBlock._Block.position, "-1");
								stickToOneLeft.Add (tempStickm);
								tempStickm._Stick.GetComponent<tk2dSprite> ().SetSprite ("stickBreakableSingle");
							}
						}
					}
				}
				// Broken sticks are removed from groupOfStick only after the index loop has
				// finished, so no entries are skipped while iterating.
				if (removeStickCount.Count > 0) {
					// The sound plays once per call however many sticks broke. If sticks both
					// broke and cracked, it plays twice.
					StartCoroutine (PlayClip (BambooBreak, 0));
					foreach (var item in removeStickCount) {
						groupOfStick.Remove (item);
					}
					removeStickCount.Clear ();
				}




				if (stickToOneLeft.Count > 0) {
					StartCoroutine (PlayClip (BambooBreak, 0));
					stickToOneLeft.Clear ();
				}
			}



			// The candy effects run before the switch changes Block's own type.
			if (candyAffectedBlocks.Count > 0) {
				foreach (var item in candyAffectedBlocks) {
					// IndexOf returns the first match, which pairs each block with its own
					// direction code as long as a block appears in the list once.
					DestroyAdjecent (item, candyDirPos [candyAffectedBlocks.IndexOf (item)]);
				}
				candyAffectedBlocks.Clear ();
			}

			// Shared by all layer-count cases, which parse a sprite tag, add one and write the
			// result back.
			int tempCount = 0;
			if (!oneByOneCandyPresent) {
				// Each case moves the type one step along a chain. Types 0, 1, 2 and 46 are left
				// as they are.
				switch (Block._BlockType) {
				case 0:
					// Nothing...
					break;
				case 1:
					// Nothing...
					break;
				case 2:
					// Nothing...
					break;
				// Stone chains step by three per hit: 3→6→9→12→42, 4→7→10→13→43, 5→8→11→14→46.
				// Every step lowers stoneCounter, refreshes its display and adds 1000 points, and
				// some steps swap the outer or inner sprite.
				case 3:
					Block._BlockOuterSprite.spriteId = Block._BlockOuterSprite.GetSpriteIdByName ("TrippleStoneBlock");
					Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName ("DoubleJelly");
					Block._BlockType = 6;
					stoneCounter--;
					stoneBroked ();
					updateStoneTxt ();
					AddScore (1000, Block._Block.position, "-1");
					break;
				case 4:
					Block._BlockOuterSprite.spriteId = Block._BlockOuterSprite.GetSpriteIdByName ("TrippleStoneBlock");
					Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName ("Jelly");
					Block._BlockType = 7;
					stoneCounter--;
					stoneBroked ();
					updateStoneTxt ();
					AddScore (1000, Block._Block.position, "-1");
					break;
				case 5:
					Block._BlockOuterSprite.spriteId = Block._BlockOuterSprite.GetSpriteIdByName ("TrippleStoneBlock");
					Block._BlockType = 8;
					stoneCounter--;
					stoneBroked ();
					updateStoneTxt ();
					AddScore (1000, Block._Block.position, "-1");
					break;
				case 6:
					Block._BlockOuterSprite.spriteId = Block._BlockOuterSprite.GetSpriteIdByName ("DoubleStoneBlock");
					Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName ("DoubleJelly");
					Block._BlockType = 9;
					stoneCounter--;
					stoneBroked ();
					updateStoneTxt ();
					AddScore (1000, Block._Block.position, "-1");
					break;
				case 7:
					Block._BlockOuterSprite.spriteId = Block._BlockOuterSprite.GetSpriteIdByName ("DoubleStoneBlock");
					Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName ("Jelly");
					Block._BlockType = 10;
					stoneCounter--;
					stoneBroked ();
					updateStoneTxt ();
					AddScore (1000, Block._Block.position, "-1");
					break;
				case 8:
					Block._BlockOuterSprite.spriteId = Block._BlockOuterSprite.GetSpriteIdByName ("DoubleStoneBlock");
					Block._BlockType = 11;
					stoneCounter--;
					stoneBroked ();
					updateStoneTxt ();
					AddScore (1000, Block._Block.position, "-1");
					break;
				// Types 9–11 start WallNutDestroyCall with false. The final steps 12–14, which
				// leave the chain, start it with true.
				case 9:
					Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName ("DoubleJelly");
					Block._BlockType = 12;
					stoneCounter--;
					stoneBroked ();
					updateStoneTxt ();
					StartCoroutine (WallNutDestroyCall (Block, false));
					AddScore (1000, Block._Block.position, "-1");
					break;
				case 10:
					Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName ("Jelly");
					Block._BlockType = 13;
					stoneCounter--;
					stoneBroked ();
					updateStoneTxt ();
					StartCoroutine (WallNutDestroyCall (Block, false));
					AddScore (1000, Block._Block.position, "-1");
					break;
				case 11:
					Block._BlockType = 14;
					stoneCounter--;
					stoneBroked ();
					updateStoneTxt ();
					StartCoroutine (WallNutDestroyCall (Block, false));
					AddScore (1000, Block._Block.position, "-1");
					break;
				case 12:
					Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName ("DoubleJelly");
					Block._BlockType = 42;
					stoneCounter--;
					stoneBroked ();
					updateStoneTxt ();
					StartCoroutine (WallNutDestroyCall (Block, true));
					AddScore (1000, Block._Block.position, "-1");
					break;
				case 13:
					Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName ("Jelly");
					Block._BlockType = 43;
					stoneCounter--;
					stoneBroked ();
					updateStoneTxt ();
					StartCoroutine (WallNutDestroyCall (Block, true));
					AddScore (1000, Block._Block.position, "-1");
					break;
				case 14:
					Block._BlockType = 46;
					stoneCounter--;
					stoneBroked ();
					updateStoneTxt ();
					StartCoroutine (WallNutDestroyCall (Block, true));
					AddScore (1000, Block._Block.position, "-1");
					break;
				// Type 15 has two modes. If the inner sprite's tag is set, the count comes from
				// it, and the block returns to the type and inner tag stored on the bubbleObj's
				// LayeredObjectInfo. Otherwise it counts layers in the outer tag like case 33.
				case 15:
					if (Block._BlockInnerSprite.tag != "Untagged") {
						// The tag must hold an integer, or int.Parse throws.
						tempCount = int.Parse (Block._BlockInnerSprite.tag);
						tempCount++;
						sixLayerHitAnim (Block, tempCount);
						Transform bubble1Obj =  Block._BlockOuterSprite.transform.parent.Find("bubbleObj");
						Block._BlockType = bubble1Obj.GetComponent<LayeredObjectInfo>().formarBlockType;
						Block._BlockInnerSprite.tag = bubble1Obj.GetComponent<LayeredObjectInfo>().formarLayer;
					} else {
						tempCount = int.Parse (Block._BlockOuterSprite.tag);
						tempCount++;
						sixLayerHitAnim (Block, tempCount);
						// Six hits clear the layer. For example, an outer tag of "5" becomes 6
						// here, the outer sprite is hidden, the type becomes 42 and
						// sixLayerCounter rises. A tag of "2" just becomes "3".
						if (tempCount >= 6) {
							Block._BlockOuterSprite.tag = "Untagged";
							Block._BlockOuterSprite.gameObject.SetActive (false);
							Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName ("DoubleJelly");
							Block._BlockType = 42;

							sixLayerCounter++;
						} else {
							Block._BlockOuterSprite.tag = tempCount.ToString ();
						}
					}
					break;
				// If a bubbleObj child exists, the hit is counted in the inner tag and the type
				// becomes 15. Otherwise the outer layer counts to six and then leaves type 43.
				case 16:
					Transform bubbleObj =  Block._BlockOuterSprite.transform.parent.Find("bubbleObj");
					if (bubbleObj != null) {
						tempCount = int.Parse (Block._BlockInnerSprite.tag);
						tempCount++;
						sixLayerHitAnim (Block, tempCount);
						Block._BlockType = 15;
						Block._BlockInnerSprite.tag = tempCount.ToString ();
					} else {
						tempCount = int.Parse (Block._BlockOuterSprite.tag);
						tempCount++;
						sixLayerHitAnim (Block, tempCount);
						if (tempCount >= 6) {
							Block._BlockOuterSprite.tag = "Untagged";
							Block._BlockOuterSprite.gameObject.SetActive (false);
							Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName ("Jelly");
							Block._BlockType = 43;

							sixLayerCounter++;
						} else {
							Block._BlockOuterSprite.tag = tempCount.ToString ();
						}
					}

					break;
				// Same six-hit count as case 33, but on reaching six both sprites are hidden and
				// the type becomes 46.
				case 17:
					tempCount = int.Parse (Block._BlockOuterSprite.tag);
					tempCount++;
					sixLayerHitAnim (Block, tempCount);
					if (tempCount >= 6) {
						Block._BlockOuterSprite.tag = "Untagged";
						Block._BlockOuterSprite.gameObject.SetActive (false);
						Block._BlockInnerSprite.gameObject.SetActive (false);
						Block._BlockType = 46;

						sixLayerCounter++;
					} else {
						Block._BlockOuterSprite.tag = tempCount.ToString ();
					}

					break;
				// Types 18–20 (and 36–38 below) clear in one hit to 42, 43 or 46. Each takes the
				// block out of InfectedBlocks and sets infect to false.
				case 18:
					Block._BlockOuterSprite.gameObject.SetActive (false);
					Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName ("DoubleJelly");
					Block._BlockType = 42;
					InfectedBlocks.Remove (Block);
					infect = false;
					break;
				case 19:
					Block._BlockOuterSprite.gameObject.SetActive (false);
					Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName ("Jelly");
					Block._BlockType = 43;
					InfectedBlocks.Remove (Block);
					infect = false;
					break;
				case 20:
					Block._BlockOuterSprite.gameObject.SetActive (false);
					Block._BlockInnerSprite.gameObject.SetActive (false);
					Block._BlockType = 46;
					InfectedBlocks.Remove (Block);
					infect = false;
					break;
				// A second stone chain: 21→24→27→30→42, 22→25→28→31→43 and 23→26→29→32. Type 32 is
				// resolved by its own case.
				case 21:
					Block._BlockOuterSprite.spriteId = Block._BlockOuterSprite.GetSpriteIdByName ("TrippleStoneBlock");
					Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName ("DoubleJelly");
					Block._BlockType = 24;
					stoneCounter--;
					stoneBroked ();
					updateStoneTxt ();
					AddScore (1000, Block._Block.position, "-1");
					break;
				case 22:
					Block._BlockOuterSprite.spriteId = Block._BlockOuterSprite.GetSpriteIdByName ("TrippleStoneBlock");
					Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName ("Jelly");
					Block._BlockType = 25;
					stoneCounter--;
					stoneBroked ();
					updateStoneTxt ();
					AddScore (1000, Block._Block.position, "-1");
					break;
				case 23:
					Block._BlockOuterSprite.spriteId = Block._BlockOuterSprite.GetSpriteIdByName ("TrippleStoneBlock");
					Block._BlockType = 26;
					stoneCounter--;
					stoneBroked ();
					updateStoneTxt ();
					AddScore (1000, Block._Block.position, "-1");
					break;
				case 24:
					Block._BlockOuterSprite.spriteId = Block._BlockOuterSprite.GetSpriteIdByName ("DoubleStoneBlock");
					Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName ("DoubleJelly");
					Block._BlockType = 27;
					stoneCounter--;
					stoneBroked ();
					updateStoneTxt ();
					AddScore (1000, Block._Block.position, "-1");
					break;
				case 25:
					Block._BlockOuterSprite.spriteId = Block._BlockOuterSprite.GetSpriteIdByName ("DoubleStoneBlock");
					Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName ("Jelly");
					Block._BlockType = 28;
					stoneCounter--;
					stoneBroked ();
					updateStoneTxt ();
					AddScore (1000, Block._Block.position, "-1");
					break;
				case 26:
					Block._BlockOuterSprite.spriteId = Block._BlockOuterSprite.GetSpriteIdByName ("DoubleStoneBlock");
					Block._BlockType = 29;
					stoneCounter--;
					stoneBroked ();
					updateStoneTxt ();
					AddScore (1000, Block._Block.position, "-1");
					break;
				case 27:
					Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName ("DoubleJelly");
					Block._BlockType = 30;
					stoneCounter--;
					stoneBroked ();
					updateStoneTxt ();
					StartCoroutine (WallNutDestroyCall (Block, false));
					AddScore (1000, Block._Block.position, "-1");
					break;
				case 28:
					Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName ("Jelly");
					Block._BlockType = 31;
					stoneCounter--;
					stoneBroked ();
					updateStoneTxt ();
					StartCoroutine (WallNutDestroyCall (Block, false));
					AddScore (1000, Block._Block.position, "-1");
					break;
				// Type 29 goes to 32 without the usual 1000 points. If the block belongs to a
				// princess group, only that group's glass is half-faded for 750 points and the
				// stone counters stay untouched.
				case 29:
					Block._BlockType = 32;

					bool isInPricess = false;
					foreach(List<BlockManager> li in princessBlocksList){
						if (li.Contains (Block)) {
							AddScore (750, Block._Block.position, "-1");
							Transform f = Block._Block.transform.Find ("princess");
							f.Find ("glass").GetComponent<tk2dSprite> ().color = new Color (1f, 1f, 1f, 0.5f);
							StartCoroutine (PlayClip (glassBreakDouble, 0));
							Transform t = ParticleSpawner.ParticlePool.Spawn ("glass break");
							t.position = new Vector3 (f.position.x, f.position.y, -7.25f);
							isInPricess = true;
							break;
						}
					}
					// Outside any princess group, this is a normal stone step with
					// WallNutDestroyCall(false).
					if (!isInPricess) {
						stoneCounter--;
						stoneBroked ();
						updateStoneTxt ();
						StartCoroutine (WallNutDestroyCall (Block, false));
					}

					break;
				case 30:
					Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName ("DoubleJelly");
					Block._BlockType = 42;
					stoneCounter--;
					stoneBroked ();
					updateStoneTxt ();
					StartCoroutine (WallNutDestroyCall (Block, true));
					AddScore (1000, Block._Block.position, "-1");
					break;
				case 31:
					Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName ("Jelly");
					Block._BlockType = 43;
					stoneCounter--;
					stoneBroked ();
					updateStoneTxt ();
					StartCoroutine (WallNutDestroyCall (Block, true));
					AddScore (1000, Block._Block.position, "-1");
					break;
				// Type 32 first checks every ring group that holds this block. A ring group
				// absorbs the hit and leaves the type at 32, and only a block in no ring group
				// clears to 46.
				case 32:
					bool isForRinggBooster = false;
					for (int i = 0; i < ringggBlocksList.Count; i++) {
						List<BlockManager> listo = ringggBlocksList [i];
						// A ring index is handled once while it stays in doneRingggs. Later hits
						// on its blocks only mark the hit as absorbed.
						if (!doneRingggs.Contains (i) && listo.Contains (Block)) {
							doneRingggs.Add (i);
							// Health and the ring visuals always live under the group's first
							// block, whichever block was hit.
							Transform thisImageFrame = listo [0]._Block.transform.Find ("health");
							Transform ringgggFrame = listo [0]._Block.transform.Find ("ring");
							TextMesh healthTxt = thisImageFrame.GetComponent<TextMesh> ();
							// tempoC is the health after this hit. The displayed text is updated
							// separately below.
							int tempoC = int.Parse (healthTxt.text) - 1;
							string thisFindImage = thisImageFrame.tag;

							// The tag of the health object picks the highest bomb index: "1"→6,
							// "2"→11, "3"→10. Any other tag leaves 0, and then the loop lights
							// nothing when health is positive.
							int i2 = 0;
							if (thisFindImage == "1") {
								i2 = 6;
							} else if (thisFindImage == "2") {
								i2 = 11;
							} else if (thisFindImage == "3") {
								i2 = 10;
							}
								
							// Lights bombs from i2 down to tempoC+1. For example, health "4" with
							// tag "1" gives tempoC 3, lighting bombs 6, 5 and 4, and the text
							// becomes "3".
							for (int j = i2; j > tempoC; j--) {
								GameObject tempoGo = null;
								// While health stays at least 1, bombs sit directly under the
								// ring. Once it reaches 0, they are looked up under ObjToRotate,
								// where the tempoC == 1 step moved them.
								if (tempoC >= 1) {
									tempoGo = ringgggFrame.Find ("bomb" + j).gameObject;
								} else {
									tempoGo = ringgggFrame.Find ("ObjToRotate/bomb" + j).gameObject;
								}
								// Only bombs still shown and tagged "1" light up, each adding 500
								// points.
								if (tempoGo != null && tempoGo.activeSelf && tempoGo.tag == "1") {
									StartCoroutine (PlayClip (ringggBulbBlink, 0));
									int scoreToAdd = 500;
									AddScore (scoreToAdd, Vector3.zero, "-1");
									tempoGo.GetComponent<Renderer> ().enabled = false;
									tempoGo.transform.GetChild (0).gameObject.SetActive (true);
									tempoGo.transform.GetChild (1).gameObject.SetActive (true);

								}
							}
							// At health 1, the lit bombs, bg3 and bomb1 are moved under
							// ObjToRotate, and that object starts rotating.
							if (tempoC == 1) {
								for (int j = i2; j > tempoC; j--) {
									GameObject tempoGo = ringgggFrame.Find ("bomb" + j).gameObject;
									tempoGo.transform.GetChild (1).gameObject.SetActive (false);
									tempoGo.transform.GetChild (0).gameObject.transform.GetChild (0).gameObject.SetActive (true);
									tempoGo.transform.SetParent (ringgggFrame.Find ("ObjToRotate"), false);
										
									StartCoroutine (AlphaBlinkAnimation (tempoGo.transform.GetChild (0).gameObject));
								}
								ringgggFrame.Find ("bg3").gameObject.transform.SetParent (ringgggFrame.Find ("ObjToRotate"), false);
								ringgggFrame.Find ("bomb1").gameObject.transform.SetParent (ringgggFrame.Find ("ObjToRotate"), false);
								StartCoroutine (ObjectRotateAnimation (ringgggFrame.Find ("ObjToRotate").gameObject));
							}

							// At zero health, the ring is recorded in completedRinggg and counted
							// in ringggCounter, and its health text is hidden.
							if (tempoC <= 0) {
								healthTxt.gameObject.SetActive (false);
								completedRinggg.Add (ringggBlocksList.IndexOf (listo));
								ringggCounter++;
								StopCoroutine ("AlphaBlinkAnimation");
							} else {
								healthTxt.text = (int.Parse (healthTxt.text) - 1).ToString ();
							}
							isForRinggBooster = true;
						} else if (doneRingggs.Contains (i) && listo.Contains (Block)) {
							isForRinggBooster = true;
						}
					}
					// No ring group took the hit: the inner sprite is hidden and the type becomes
					// 46.
					if (!isForRinggBooster) {
						Block._BlockInnerSprite.gameObject.SetActive (false);
						Block._BlockType = 46;
						// A block in a princess group leaves that group, and its glass object is
						// destroyed for 750 points.
						foreach (List<BlockManager> li1 in princessBlocksList) {
							if (li1.Contains (Block)) {
								li1.Remove (Block);
								AddScore (750, Block._Block.position, "-1");
								Transform f = Block._Block.transform.Find ("princess");
								f.Find ("glass").GetComponent<tk2dSprite> ().color = new Color (1f, 1f, 1f, 0f);
								Destroy (f.Find ("glass").Find ("glassObject").gameObject);
								StartCoroutine (PlayClip (glassBreakSingle, 0));
								Transform t = ParticleSpawner.ParticlePool.Spawn ("glass break");
								t.position = new Vector3 (f.position.x, f.position.y, -7.25f);
								isForRinggBooster = true;
								break;
							}
						}
						// Only a block in neither a ring nor a princess group counts as a stone
						// step.
						if (!isForRinggBooster) {
							stoneCounter--;
							stoneBroked ();
							updateStoneTxt ();
							StartCoroutine (WallNutDestroyCall (Block, true));
						}
					}
					break;
				// Types 33 and 34 count hits in the outer tag. At six they clear the outer layer
				// and leave 42 or 43 respectively.
				case 33:
					tempCount = int.Parse (Block._BlockOuterSprite.tag);
					tempCount++;
					sixLayerHitAnim (Block, tempCount);
					if (tempCount >= 6) {
						Block._BlockOuterSprite.tag = "Untagged";
						Block._BlockOuterSprite.gameObject.SetActive (false);
						Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName ("DoubleJelly");
						Block._BlockType = 42;

						sixLayerCounter++;
					} else {
						Block._BlockOuterSprite.tag = tempCount.ToString ();
					}

					break;
				case 34:
					tempCount = int.Parse (Block._BlockOuterSprite.tag);
					tempCount++;
					sixLayerHitAnim (Block, tempCount);
					if (tempCount >= 6) {
						Block._BlockOuterSprite.tag = "Untagged";
						Block._BlockOuterSprite.gameObject.SetActive (false);
						Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName ("Jelly");
						Block._BlockType = 43;

						sixLayerCounter++;
					} else {
						Block._BlockOuterSprite.tag = tempCount.ToString ();
					}
					break;
				// For a block in a princess group, one hit clears everything to 46 and breaks the
				// glass, without touching the layer count. Otherwise it counts like case 17.
				case 35:
					
					bool isForRinggBoosterSixLayer = false;

					foreach (List<BlockManager> li1 in princessBlocksList) {
						if (li1.Contains (Block)) {
							li1.Remove (Block);
							AddScore (750, Block._Block.position, "-1");
							Transform f = Block._Block.transform.Find ("princess");
							f.Find ("glass").GetComponent<tk2dSprite> ().color = new Color (1f, 1f, 1f, 0f);
							Destroy (f.Find ("glass").Find ("glassObject").gameObject);
							StartCoroutine (PlayClip (glassBreakSingle, 0));
							Transform t = ParticleSpawner.ParticlePool.Spawn ("glass break");
							t.position = new Vector3 (f.position.x, f.position.y, -7.25f);

							Block._BlockOuterSprite.gameObject.SetActive (false);
							Block._BlockInnerSprite.gameObject.SetActive (false);
							Block._BlockType = 46;

							isForRinggBoosterSixLayer = true;
							break;
						}
					}
					if (!isForRinggBoosterSixLayer) {
						tempCount = int.Parse (Block._BlockOuterSprite.tag);
						tempCount++;
						sixLayerHitAnim (Block, tempCount);
						if (tempCount >= 6) {
							Block._BlockOuterSprite.tag = "Untagged";
							Block._BlockOuterSprite.gameObject.SetActive (false);
							Block._BlockInnerSprite.gameObject.SetActive (false);
							Block._BlockType = 46;

							sixLayerCounter++;
						} else {
							Block._BlockOuterSprite.tag = tempCount.ToString ();
						}
					}
					break;
				// Same handling as 18–20.
				case 36:
					Block._BlockOuterSprite.gameObject.SetActive (false);
					Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName ("DoubleJelly");
					Block._BlockType = 42;
					InfectedBlocks.Remove (Block);
					infect = false;
					break;
				case 37:
					Block._BlockOuterSprite.gameObject.SetActive (false);
					Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName ("Jelly");
					Block._BlockType = 43;
					InfectedBlocks.Remove (Block);
					infect = false;
					break;
				case 38:
					Block._BlockOuterSprite.gameObject.SetActive (false);
					Block._BlockInnerSprite.gameObject.SetActive (false);
					Block._BlockType = 46;
					InfectedBlocks.Remove (Block);
					infect = false;
					break;
				// Types 39–41 clear in one hit to 42, 43 or 46 for 1500 points. The outer sprite's
				// rotation is reset, and a particle appears over the candy if there is one.
				case 39:
					Block._BlockOuterSprite.gameObject.SetActive (false);
					Block._BlockOuterSprite.transform.localEulerAngles = Vector3.zero;
					Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName ("DoubleJelly");
					Block._BlockType = 42;
					AddScore (1500, Block._Block.position, "-1");
					if (Block._Candy != null) {
						GameObject coinColTemp = ParticleSpawner.ParticlePool.Spawn ("wire candy").gameObject;
						coinColTemp.transform.position = new Vector3 (Block._Candy.transform.position.x, Block._Candy.transform.position.y, Block._Candy.transform.position.z - 1f);
					}
					break;
				case 40:
					Block._BlockOuterSprite.gameObject.SetActive (false);
					Block._BlockOuterSprite.transform.localEulerAngles = Vector3.zero;
					Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName ("Jelly");
					Block._BlockType = 43;
					AddScore (1500, Block._Block.position, "-1");
					if (Block._Candy != null) {
						GameObject coinColTemp = ParticleSpawner.ParticlePool.Spawn ("wire candy").gameObject;
						coinColTemp.transform.position = new Vector3 (Block._Candy.transform.position.x, Block._Candy.transform.position.y, Block._Candy.transform.position.z - 1f);
					}
					break;
				case 41:
					Block._BlockOuterSprite.gameObject.SetActive (false);
					Block._BlockOuterSprite.transform.localEulerAngles = Vector3.zero;
					Block._BlockType = 46;
					AddScore (1500, Block._Block.position, "-1");
					if (Block._Candy != null) {
						GameObject coinColTemp = ParticleSpawner.ParticlePool.Spawn ("wire candy").gameObject;
						coinColTemp.transform.position = new Vector3 (Block._Candy.transform.position.x, Block._Candy.transform.position.y, Block._Candy.transform.position.z - 1f);
					}
					break;
				// Jelly steps lower jellyCounter every time: 42 and 44 go to 43, and 43 and 45 go
				// to 46. The second argument to SpiderWebDestroy is 2 from the first group and 1
				// from the second.
				case 42:
					Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName ("Jelly");
					Block._BlockType = 43;
					jellyCounter--;
					updateJellyTxt ();
					SpiderWebDestroy (Block, 2);
					AddScore (500, Block._Block.position, "-1");
					break;
				case 43:
					Block._BlockInnerSprite.gameObject.SetActive (false);
					Block._BlockType = 46;
					jellyCounter--;
					updateJellyTxt ();
					SpiderWebDestroy (Block, 1);
					AddScore (500, Block._Block.position, "-1");
					break;
				case 44:
					Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName ("Jelly");
					Block._BlockType = 43;
					jellyCounter--;
					updateJellyTxt ();
					SpiderWebDestroy (Block, 2);
					AddScore (500, Block._Block.position, "-1");
					break;
				case 45:
					Block._BlockInnerSprite.gameObject.SetActive (false);
					Block._BlockType = 46;
					jellyCounter--;
					updateJellyTxt ();
					SpiderWebDestroy (Block, 1);
					AddScore (500, Block._Block.position, "-1");
					break;
				case 46:
					// Nothing...
					break;
				// Type 47 becomes 46 with no other effect.
				case 47:
					Block._BlockType = 46;
					break;
				// Type 48 hides the outer sprite and resets its rotation and flips.
				case 48:
					Block._BlockOuterSprite.gameObject.SetActive (false);
					Block._BlockOuterSprite.transform.localEulerAngles = new Vector3(0, 0, 0);
					tk2dSprite tempSprite4 = Block._BlockOuterSprite.GetComponent<tk2dSprite> ();
					tempSprite4.FlipX = false;
					tempSprite4.FlipY = false;
						
					// Unless the sprite is named "spider1", the type before the web is read back
					// from the outer tag, and the web-break sound and particle play.
					if (tempSprite4.name != "spider1") {
						int tempInt;
						// A tag that is not an integer, such as "Untagged", falls back to 46.
						if (!int.TryParse (Block._BlockOuterSprite.tag, out tempInt)) {
							tempInt = 46;
						}
						Block._BlockType = tempInt;
						Block._BlockOuterSprite.tag = "Untagged";
						StartCoroutine (PlayClip (spiderSounds.instance.webBreak, 0f));
						Transform tempBgAnim = ParticleSpawner.ParticlePool.Spawn ("spider_web_break");
						tempBgAnim.position = new Vector3 (Block._Block.transform.position.x, Block._Block.transform.position.y, Block._Block.transform.position.z - 1.1f);
					} else {
						Block._BlockType = 46;
					}

					break;
				// Type 49 becomes 48, so a later hit clears it through case 48.
				case 49:
					Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName ("spider1");
					Block._BlockType = 48;
					break;
				// Type 50 is the last cloud layer: it destroys cloudLayer, adds 5000 points,
				// raises parachuteCounter, and starts CollectParachute before the type is set to
				// 46.
				case 50:
					parachuteCounter++;
					AddScore (5000, Block._Block.position, "-1");
					Destroy (Block._BlockOuterSprite.transform.Find ("cloudLayer").gameObject);
					Block._BlockOuterSprite.gameObject.SetActive(false);
					StartCoroutine (PlayClip (XmasGlassBreak3, 0));
					Transform tempObj = ParticleSpawner.ParticlePool.Spawn ("three_layer_ice_break");
					tempObj.position = new Vector3 (Block._Block.transform.position.x, Block._Block.transform.position.y, Block._Block.transform.position.z - 1.1f);

					cloudLayerDowngraded.Add (Block);
					StartCoroutine (CollectParachute (Block));
					Block._BlockType = 46;
					break;
				// Cloud layers step 52→51→50. Each hit swaps the cloudLayer sprite and records the
				// block in cloudLayerDowngraded.
				case 51:
					tk2dSprite tempSprite1 = Block._BlockOuterSprite.transform.Find ("cloudLayer").GetComponent<tk2dSprite> ();
					tempSprite1.SetSprite ("layer-1");
					StartCoroutine (PlayClip (XmasGlassBreak12, 0));
					Transform tempObj1 = ParticleSpawner.ParticlePool.Spawn ("three_layer_ice_crack");
					tempObj1.position = new Vector3 (Block._Block.transform.position.x, Block._Block.transform.position.y, Block._Block.transform.position.z - 1.1f);

					cloudLayerDowngraded.Add (Block);
					Block._BlockType = 50;
					break;
				case 52:
					tk2dSprite tempSprite2 = Block._BlockOuterSprite.transform.Find ("cloudLayer").GetComponent<tk2dSprite> ();
					tempSprite2.SetSprite ("layer-2");
					StartCoroutine (PlayClip (XmasGlassBreak12, 0));
					Transform tempObj2 = ParticleSpawner.ParticlePool.Spawn ("three_layer_ice_crack");
					tempObj2.position = new Vector3 (Block._Block.transform.position.x, Block._Block.transform.position.y, Block._Block.transform.position.z - 1.1f);

					cloudLayerDowngraded.Add (Block);
					Block._BlockType = 51;
					break;
				}
				// Uses the type after the switch. Blocks now in 42–47, or at 15 or 16, are queued
				// once each in affectedBlockTemp, with their column added once to affectedColumns.
				if ((Block._BlockType > 41 && Block._BlockType < 48) || (Block._BlockType == 15 || Block._BlockType == 16)) {
					if (!affectedBlockTemp.Contains (Block)) {
						affectedBlockTemp.Add (Block);
					}
					if (!affectedColumns.Contains (Block._ColumnID)) {
						affectedColumns.Add (Block._ColumnID);
					}

				}
			}
		}
	}
}
