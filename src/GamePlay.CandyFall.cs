/*
 * Refills the board by scanning a column from its last cell to its first. Fillable empty cells
 * queue up, and each movable candy found above them slides into the earliest one. Sticks, teleport
 * entries, princess groups and ringgg groups act as barriers along the way. UpdateThisColumn and
 * the ArrangeThisColumn coroutine share this scan: the first hands leftover cells to AddNewCandy,
 * the second to AddNewCandySideFill, and it can also cascade diagonally by restarting itself on a
 * neighbouring column. Moves go through MoveCandyToPosition or, when the path crosses a teleport
 * point, through MoveCandyToPositionThroughTeleport and TeleportCandyAnim. Each move updates
 * _Candy and _BlockType on both cells at once, before any tween ends, so later scans see the new
 * layout.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using DG.Tweening;
using DG.Tweening.Core;
using Facebook.Unity;
using LannoLin.Controllers;

public partial class GamePlay : MonoBehaviour
{
	/// <summary>
	/// ColumnID below TotalColumnCount selects a grid column; any other ID selects
	/// teleportColumns[ColumnID - 100], so 102 means teleport column 2. EmptyBlocks works as a
	/// queue of fillable empty cells, earliest-found first. Each candy that moves goes to
	/// EmptyBlocks[0], and its vacated cell is appended, so the queue stays in scan order.
	/// EmptyBlockRoot collects queued cells cut off by a barrier.
	/// </summary>
	void UpdateThisColumn(int ColumnID)
	{
		List<BlockManager> EmptyBlocks = new List<BlockManager>();
		BlockManager CurrentBlock;
		List<BlockManager> EmptyBlockRoot = new List<BlockManager>();
		bool blocked = false;
		bool princess = false;
		bool ringgg = false;
		List<BlockManager> bList = new List<BlockManager>();
		// For a grid column, index cnt in bList equals the row index, so the backward loop below
		// walks rows from TotalRowCount - 1 to 0.
		if (ColumnID < TotalColumnCount) {
			for (int cnt = 0; cnt < TotalRowCount; cnt++) {
				bList.Add (_BlockList [cnt] [ColumnID]);
			}
		} else {
			bList = teleportColumns [ColumnID - 100];
		}
		for (int cnt = bList.Count - 1; cnt >= 0; cnt--) {
			CurrentBlock = bList [cnt];
			blocked = false;
			princess = false;
			ringgg = false;
			// A vertical stick (_Direction 0) makes whichever of its two blocks has the greater
			// world y a barrier for this scan.
			if (isStickUsed) {
				foreach (StickManager current in groupOfStick) {
					if (current._Direction == 0) {
						if (current._FirstBlock._Block.position.y > current._SecondBlock._Block.position.y) {
							if (CurrentBlock == current._FirstBlock) {
								blocked = true;
							}
						} else {
							if (CurrentBlock == current._SecondBlock) {
								blocked = true;
							}
						}
					}
				}
			}
			// Only in grid columns, a cell at an even index of any teleportObjectsList group is a
			// barrier. Odd indices are the teleport points checked inside teleport columns further
			// down.
			if (ColumnID < TotalColumnCount) {
				foreach (List<BlockManager> temp in teleportObjectsList) {
					if (temp.Contains (CurrentBlock) && temp.IndexOf (CurrentBlock) % 2 == 0) {
						blocked = true;
					}
				}
			}
			// Group membership is tested on realBlock. For grid scans this maps the cell back
			// through _BlockList by its row and the scanned column; teleport scans use the cell
			// itself.
			BlockManager realBlock = null;
			if (ColumnID < TotalColumnCount) {
				realBlock = _BlockList [CurrentBlock._RowID] [ColumnID];
			} else {
				realBlock = CurrentBlock;
			}
			// fillPrincess chooses the group list: princessBlocks when false, princessBlocksList
			// when true. A match only counts when the cell's row is below TotalRowCount.
			if (fillPrincess == false) {
				bool yesPrincess = false;
				foreach (List<BlockManager> temp in princessBlocks) {
					if (temp.Contains (realBlock)) {
						yesPrincess = true;
						break;
					}
				}
				if (CurrentBlock._RowID < TotalRowCount) {
					if (yesPrincess)
						princess = true;
				}
			} else {
				bool yesPrincess = false;
				foreach (List<BlockManager> temp in princessBlocksList) {
					if (temp.Contains (realBlock)) {
						yesPrincess = true;
						break;
					}
				}
				if (CurrentBlock._RowID < TotalRowCount) {
					if (yesPrincess)
						princess = true;
				}
			}
			bool yesGiantRinggg = false;
			foreach (List<BlockManager> temp in ringggBlocks) {
				if (temp.Contains (realBlock)) {
					yesGiantRinggg = true;
					break;
				}
			}
			if (CurrentBlock._RowID < TotalRowCount) {
				if (yesGiantRinggg)
					ringgg = true;
			}
			// First branch: the cell holds a candy or has type 1, 2, 21–38 or 50–52.
			// Mathf.Clamp(x, a, b) == x is a range test: type 30 clamps to 30 and passes, while 40
			// clamps to 38 and fails.
			if (CurrentBlock._Candy != null || CurrentBlock._BlockType == 1 || CurrentBlock._BlockType == 2 || CurrentBlock._BlockType == Mathf.Clamp (CurrentBlock._BlockType, 21, 38) || CurrentBlock._BlockType == Mathf.Clamp (CurrentBlock._BlockType, 50, 52)) {
				// A candy moves only when its cell type is 42–47, its tag is none of the listed
				// ones, the cell is not a barrier, princess or ringgg cell, and at least one empty
				// cell is waiting in the queue.
				if (CurrentBlock._BlockType > 41 && CurrentBlock._BlockType < 48 && CurrentBlock._Candy.tag != "23" && CurrentBlock._Candy.tag != "15" && CurrentBlock._Candy.tag != "24" && CurrentBlock._Candy.tag != "25" && CurrentBlock._Candy.tag != "26" && CurrentBlock._Candy.tag != "21" && CurrentBlock._Candy.tag != "18" && !blocked && !princess && !ringgg && EmptyBlocks.Count > 0) {
					// Only odd-index entries of the matching teleportObjectsList group count as
					// teleport points. If any lies after the candy's index and up to the target's
					// index, the teleport route is used. Example: candy at index 2, target at 6, a
					// point at index 4 gives one entry, so the candy goes through
					// MoveCandyToPositionThroughTeleport.
					if (ColumnID > TotalColumnCount) {
						int currentIndex = bList.IndexOf (CurrentBlock);
						int lastIndex = bList.IndexOf (EmptyBlocks [0]);
						List<BlockManager> teleportListToCheck = new List<BlockManager> ();
						for (int j = 0; j < teleportObjectsList [ColumnID - 100].Count; j++) {
							if (j % 2 != 0) {
								teleportListToCheck.Add (teleportObjectsList [ColumnID - 100] [j]);
							}
						}
						List<BlockManager> isTeleportObjInBetween = new List<BlockManager> ();
						for (int j = currentIndex; j <= lastIndex; j++) {
							if (teleportListToCheck.Contains (bList [j]) && j != currentIndex) {
								isTeleportObjInBetween.Add (bList [j]);
							}
						}
						if (isTeleportObjInBetween.Count == 0) {
							MoveCandyToPosition (CurrentBlock, EmptyBlocks [0], BlockMoveTime);
						} else {
							MoveCandyToPositionThroughTeleport (CurrentBlock, EmptyBlocks [0], ColumnID - 100, isTeleportObjInBetween, BlockMoveTime);
						}
					} else {
						MoveCandyToPosition (CurrentBlock, EmptyBlocks [0], BlockMoveTime);
					}
					// affectedBlock lists each destination cell once.
					if (affectedBlock.Contains (EmptyBlocks [0]) == false) {
						affectedBlock.Add (EmptyBlocks [0]);
					}
					// Pop the filled cell and push the vacated one. Example: queue [row5, row4];
					// the candy in row 3 moves into row 5, leaving [row4, row3].
					EmptyBlocks.RemoveAt (0);
					EmptyBlocks.Add (bList [cnt]);
				} else if (CurrentBlock._BlockType == Mathf.Clamp (CurrentBlock._BlockType, 1, 41) || CurrentBlock._BlockType == Mathf.Clamp (CurrentBlock._BlockType, 50, 52) || CurrentBlock._BlockType == 48 || CurrentBlock._BlockType == 49 || blocked || CurrentBlock._Candy.tag == "23" || CurrentBlock._Candy.tag == "15" || CurrentBlock._Candy.tag == "24" || CurrentBlock._Candy.tag == "25" || CurrentBlock._Candy.tag == "26" || CurrentBlock._Candy.tag == "21" || CurrentBlock._Candy.tag == "18") {
					if (CurrentBlock._Candy == null) {
						if (!princess && !ringgg) {
							foreach (BlockManager temp in EmptyBlocks) {
								EmptyBlockRoot.Add (temp);
							}
							EmptyBlocks.Clear ();
						}
					} else {
						if (!princess && !ringgg && CurrentBlock._Candy.tag != "25" && CurrentBlock._Candy.tag != "26") {
							foreach (BlockManager temp in EmptyBlocks) {
								EmptyBlockRoot.Add (temp);
							}
							EmptyBlocks.Clear ();
						}
					}
				}
			} else if (CurrentBlock._BlockType > 0 && !princess && !ringgg) {
				if (blocked) {
					foreach (BlockManager temp in EmptyBlocks) {
						EmptyBlockRoot.Add (temp);
					}
					EmptyBlocks.Clear ();
					EmptyBlocks.Add (bList [cnt]);
				} else {
					if (CurrentBlock._BlockType > 41 && CurrentBlock._BlockType < 48) {
						EmptyBlocks.Add (bList [cnt]);
					} else {
						foreach (BlockManager temp in EmptyBlocks) {
							EmptyBlockRoot.Add (temp);
						}
						EmptyBlocks.Clear ();
					}
				}
			} else if (blocked) {
				foreach (BlockManager temp in EmptyBlocks) {
					EmptyBlockRoot.Add (temp);
				}
				EmptyBlocks.Clear ();
			}
		}
		// Cells still queued after the scan get new candies: -1 marks a grid column, otherwise the
		// teleport column index is passed.
		if (EmptyBlocks.Count > 0) {
			if (ColumnID < TotalColumnCount) {
				AddNewCandy (EmptyBlocks, -1);
			} else {
				AddNewCandy (EmptyBlocks, ColumnID - 100);
			}
		}
		// Each stranded type 42–47 cell is recorded in EmptyBlockTopStack. Rows from its own row
		// down to 0 are then scanned, within TotalColumnCount / 2 columns on either side, and
		// every type 42–47 cell is added once. With 9 columns, c runs 1..4, so columns up to 4
		// away are checked where in bounds.
		if (EmptyBlockRoot.Count > 0) {
			foreach (BlockManager temp in EmptyBlockRoot) {
				if (temp._BlockType > 41 && temp._BlockType < 48) {
					if (EmptyBlockTopStack.Contains (temp) == false) {
						EmptyBlockTopStack.Add (temp);
					}
					for (int cnt = 0; cnt < 2; cnt++) {
						for (int j = temp._RowID; j >= 0; j--) {
							for (int c = 1; c <= TotalColumnCount / 2; c++) {
								if (temp._ColumnID - c >= 0 && _BlockList [j] [temp._ColumnID - c]._BlockType > 41 && _BlockList [j] [temp._ColumnID - c]._BlockType < 48 && EmptyBlockTopStack.Contains (_BlockList [j] [temp._ColumnID - c]) == false) {
									EmptyBlockTopStack.Add (_BlockList [j] [temp._ColumnID - c]);
								}
								if (temp._ColumnID + c < TotalColumnCount && _BlockList [j] [temp._ColumnID + c]._BlockType > 41 && _BlockList [j] [temp._ColumnID + c]._BlockType < 48 && EmptyBlockTopStack.Contains (_BlockList [j] [temp._ColumnID + c]) == false) {
									EmptyBlockTopStack.Add (_BlockList [j] [temp._ColumnID + c]);
								}
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Coroutine, so it must be started with StartCoroutine. It does nothing while sound is off. A
	/// non-zero Delay waits that many seconds first. PlayOneShot on the GamePlayUI AudioSource lets
	/// clips overlap instead of replacing each other.
	/// </summary>
	public IEnumerator PlayClip(AudioClip CurrentClip, float Delay = 0f)
	{
		if (AudioManager.isSoundEnabled) {
			if (Delay != 0) {
				yield return new WaitForSeconds (Delay);
				GamePlayUI.instance.GetComponent<AudioSource> ().PlayOneShot (CurrentClip);
			}
			else {
				GamePlayUI.instance.GetComponent<AudioSource> ().PlayOneShot (CurrentClip);

			}
		}

	}

	/// <summary>
	/// Coroutine form of the column scan. If CurrentColumnBlock is in a teleport column, that list
	/// is scanned first, then the grid column at its _ColumnID. Moves take a third of
	/// BlockMoveTime. doFillEmptyBlocks side-fills the leftover cells. doCheckNextEmpty allows a
	/// diagonal slide when nothing moved.
	/// </summary>
	IEnumerator ArrangeThisColumn(BlockManager CurrentColumnBlock, bool doFillEmptyBlocks = true, bool doCheckNextEmpty = false)
	{
		List<List<BlockManager>> listOfLists = new List<List<BlockManager>>();
		bool foundInTeleport = false;
		int teleportColumnIndex = -1;
		// Only the first teleport column containing the block is used.
		foreach (List<BlockManager> team in teleportColumns) {
			if (team.Contains (CurrentColumnBlock)) {
				foundInTeleport = true;
				teleportColumnIndex = teleportColumns.IndexOf (team);
				listOfLists.Add (team);
				break;
			}
		}
		List<BlockManager> listToAdd = new List<BlockManager>();
		for (int cnt = 0; cnt < TotalRowCount; cnt++) {
			listToAdd.Add (_BlockList [cnt] [CurrentColumnBlock._ColumnID]);
		}
		listOfLists.Add (listToAdd);
		for (int lists = 0; lists < listOfLists.Count; lists++) {
			// The second list is always the grid column, so the teleport flags are reset. The grid
			// scan then applies teleport-entry barriers and maps cells through _BlockList.
			if (lists == 1) {
				foundInTeleport = false;
				teleportColumnIndex = -1;
			}
			List<BlockManager> bList = listOfLists [lists];
			List<BlockManager> EmptyBlocks = new List<BlockManager>();
			BlockManager CurrentBlock = null;
			List<BlockManager> EmptyBlockRoot = new List<BlockManager>();
			bool hasMovedIndex = false;
			bool blocked = false;
			bool princess = false;
			bool ringgg = false;
			for (int cnt = bList.Count - 1; cnt >= 0; cnt--) {
				CurrentBlock = bList [cnt];
				blocked = false;
				princess = false;
				ringgg = false;
				if (isStickUsed) {
					foreach (StickManager current in groupOfStick) {
						if (current._Direction == 0) {
							if (current._FirstBlock._Block.position.y > current._SecondBlock._Block.position.y) {
								if (CurrentBlock == current._FirstBlock) {
									blocked = true;
								}
							} else {
								if (CurrentBlock == current._SecondBlock) {
									blocked = true;
								}
							}
						}
					}
				}
				if (foundInTeleport == false) {
					foreach (List<BlockManager> temp in teleportObjectsList) {
						if (temp.Contains (CurrentBlock) && temp.IndexOf (CurrentBlock) % 2 == 0) {
							blocked = true;
						}
					}
				}
				BlockManager realBlock = null;
				if (foundInTeleport == false) {
					realBlock = _BlockList [CurrentBlock._RowID] [CurrentColumnBlock._ColumnID];
				} else {
					realBlock = CurrentBlock;
				}
				if (fillPrincess == false) {
					bool yesPrincess = false;
					foreach (List<BlockManager> temp in princessBlocks) {
						if (temp.Contains (realBlock)) {
							yesPrincess = true;
							break;
						}
					}
					if (CurrentBlock._RowID < TotalRowCount) {
						if (yesPrincess)
							princess = true;
					}
				} else {
					bool yesPrincess = false;
					foreach (List<BlockManager> temp in princessBlocksList) {
						if (temp.Contains (realBlock)) {
							yesPrincess = true;
							break;
						}
					}
					if (CurrentBlock._RowID < TotalRowCount) {
						if (yesPrincess)
							princess = true;
					}
				}
				bool yesGiantRinggg = false;
				foreach (List<BlockManager> temp in ringggBlocks) {
					if (temp.Contains (realBlock)) {
						yesGiantRinggg = true;
						break;
					}
				}
				if (CurrentBlock._RowID < TotalRowCount) {
					if (yesGiantRinggg)
						ringgg = true;
				}
				if (CurrentBlock._Candy != null || CurrentBlock._BlockType == 1 || CurrentBlock._BlockType == 2 || CurrentBlock._BlockType == Mathf.Clamp (CurrentBlock._BlockType, 21, 38) || CurrentBlock._BlockType == Mathf.Clamp (CurrentBlock._BlockType, 50, 52)) {
					if (CurrentBlock._BlockType > 41 && CurrentBlock._BlockType < 48 && CurrentBlock._Candy.tag != "23" && CurrentBlock._Candy.tag != "15" && CurrentBlock._Candy.tag != "24" && CurrentBlock._Candy.tag != "25" && CurrentBlock._Candy.tag != "26" && CurrentBlock._Candy.tag != "21" && CurrentBlock._Candy.tag != "18" && !blocked && !princess && !ringgg && EmptyBlocks.Count > 0) {
						if (foundInTeleport) {
							int currentIndex = bList.IndexOf (CurrentBlock);
							int lastIndex = bList.IndexOf (EmptyBlocks [0]);
							List<BlockManager> teleportListToCheck = new List<BlockManager> ();
							for (int j = 0; j < teleportObjectsList [teleportColumnIndex].Count; j++) {
								if (j % 2 != 0) {
									teleportListToCheck.Add (teleportObjectsList [teleportColumnIndex] [j]);
								}
							}
							List<BlockManager> isTeleportObjInBetween = new List<BlockManager> ();
							for (int j = currentIndex; j <= lastIndex; j++) {
								if (teleportListToCheck.Contains (bList [j]) && j != currentIndex) {
									isTeleportObjInBetween.Add (bList [j]);
								}
							}
							if (isTeleportObjInBetween.Count == 0) {
								MoveCandyToPosition (CurrentBlock, EmptyBlocks [0], BlockMoveTime / 3f);
							} else {
								// DoneTeleportForThisCol lets each candy go through a teleport
								// once. A second attempt breaks out of the current list's scan,
								// leaving its remaining cells as they are for this pass.
								if (DoneTeleportForThisCol.Contains (CurrentBlock._Candy) == false) {
									DoneTeleportForThisCol.Add (CurrentBlock._Candy);
									MoveCandyToPositionThroughTeleport (CurrentBlock, EmptyBlocks [0], teleportColumnIndex, isTeleportObjInBetween, BlockMoveTime / 3f);
								} else {
									break;
								}
							}
						} else {
							MoveCandyToPosition (CurrentBlock, EmptyBlocks [0], BlockMoveTime / 3f);
						}
						if (affectedBlock.Contains (EmptyBlocks [0]) == false) {
							affectedBlock.Add (EmptyBlocks [0]);
						}
						EmptyBlocks.RemoveAt (0);
						EmptyBlocks.Add (bList [cnt]);
						// Records that at least one candy moved in this list, which suppresses the
						// diagonal check below.
						hasMovedIndex = true;
					} else if (CurrentBlock._BlockType == Mathf.Clamp (CurrentBlock._BlockType, 1, 41) || CurrentBlock._BlockType == Mathf.Clamp (CurrentBlock._BlockType, 50, 52) || CurrentBlock._BlockType == 48 || CurrentBlock._BlockType == 49 || blocked || CurrentBlock._Candy.tag == "23" || CurrentBlock._Candy.tag == "15" || CurrentBlock._Candy.tag == "24" || CurrentBlock._Candy.tag == "25" || CurrentBlock._Candy.tag == "26" || CurrentBlock._Candy.tag == "21" || CurrentBlock._Candy.tag == "18") {
						if (CurrentBlock._Candy == null) {
							if (!princess && !ringgg) {
								foreach (BlockManager temp in EmptyBlocks) {
									EmptyBlockRoot.Add (temp);
								}
								EmptyBlocks.Clear ();
							}
						} else {
							if (!princess && !ringgg && CurrentBlock._Candy.tag != "25" && CurrentBlock._Candy.tag != "26") {

								foreach (BlockManager temp in EmptyBlocks) {
									EmptyBlockRoot.Add (temp);
								}
								EmptyBlocks.Clear ();
							}
						}
					}
				} else if (CurrentBlock._BlockType > 0 && !princess && !ringgg) {
					if (blocked) {
						foreach (BlockManager temp in EmptyBlocks) {
							EmptyBlockRoot.Add (temp);
						}
						EmptyBlocks.Clear ();
						EmptyBlocks.Add (bList [cnt]);
					} else {
						if (CurrentBlock._BlockType > 41 && CurrentBlock._BlockType < 48) {
							EmptyBlocks.Add (bList [cnt]);
						} else {
							foreach (BlockManager temp in EmptyBlocks) {
								EmptyBlockRoot.Add (temp);
							}
							EmptyBlocks.Clear ();
						}
					}
				} else if (blocked) {
					foreach (BlockManager temp in EmptyBlocks) {
						EmptyBlockRoot.Add (temp);
					}
					EmptyBlocks.Clear ();
				}
			}
			// Unlike UpdateThisColumn, leftover cells are filled one at a time through
			// AddNewCandySideFill, and only when doFillEmptyBlocks is set.
			if (doFillEmptyBlocks) {
				foreach (BlockManager current in EmptyBlocks) {
					AddNewCandySideFill (current);
				}
			}
			// Same spread of stranded cells as in UpdateThisColumn, but collected into
			// EmptyBlockTopStackTemp.
			if (EmptyBlockRoot.Count > 0) {
				foreach (BlockManager temp in EmptyBlockRoot) {
					if (temp._BlockType > 41 && temp._BlockType < 48) {
						if (EmptyBlockTopStackTemp.Contains (temp) == false) {
							EmptyBlockTopStackTemp.Add (temp);
						}
						for (int cnt = 0; cnt < 2; cnt++) {
							for (int j = temp._RowID; j >= 0; j--) {
								for (int c = 1; c <= TotalColumnCount / 2; c++) {
									if (temp._ColumnID - c >= 0 && _BlockList [j] [temp._ColumnID - c]._BlockType > 41 && _BlockList [j] [temp._ColumnID - c]._BlockType < 48 && EmptyBlockTopStackTemp.Contains (_BlockList [j] [temp._ColumnID - c]) == false) {
										EmptyBlockTopStackTemp.Add (_BlockList [j] [temp._ColumnID - c]);
									}
									if (temp._ColumnID + c < TotalColumnCount && _BlockList [j] [temp._ColumnID + c]._BlockType > 41 && _BlockList [j] [temp._ColumnID + c]._BlockType < 48 && EmptyBlockTopStackTemp.Contains (_BlockList [j] [temp._ColumnID + c]) == false) {
										EmptyBlockTopStackTemp.Add (_BlockList [j] [temp._ColumnID + c]);
									}
								}
							}
						}
					}
				}
			}
			// The left-down neighbour is tried first. It qualifies if it is non-null, empty, of
			// type 42–47 and not stick-blocked (sticks are checked only when used). The right-down
			// neighbour is tried only if the left fails that test. A left neighbour that passes
			// but sits in a princess or ringgg group blocks the slide without trying the right.
			if (hasMovedIndex == false && doCheckNextEmpty) {
				BlockManager FirstDownAdjacentBlockTemp;
				BlockManager SecondDownAdjacentBlockTemp;
				bool firstBlockedByStick = false;
				bool secondBlockedByStick = false;
				FirstDownAdjacentBlockTemp = CurrentColumnBlock._LeftDownAdjacentBlock;
				SecondDownAdjacentBlockTemp = CurrentColumnBlock._RightDownAdjacentBlock;
				if (isStickUsed) {
					firstBlockedByStick = checkForStickBlock (FirstDownAdjacentBlockTemp, CurrentColumnBlock);
					secondBlockedByStick = checkForStickBlock (SecondDownAdjacentBlockTemp, CurrentColumnBlock);
				}
				if (FirstDownAdjacentBlockTemp != null && FirstDownAdjacentBlockTemp._Candy == null && FirstDownAdjacentBlockTemp._BlockType > 41 && FirstDownAdjacentBlockTemp._BlockType < 48 && firstBlockedByStick == false) {
					bool contain = false;
					foreach (List<BlockManager> temp in princessBlocks) {
						if (temp.Contains (FirstDownAdjacentBlockTemp) == true) {
							contain = true;
							break;
						}
					}
					bool containRinggg = false;
					foreach (List<BlockManager> temp in ringggBlocks) {
						if (temp.Contains (FirstDownAdjacentBlockTemp) == true) {
							containRinggg = true;
							break;
						}
					}
					// A princess group only stops the slide while fillPrincess is false; a ringgg
					// group always stops it.
					if (fillPrincess || contain == false) {
						if (!containRinggg) {
							MoveCandyToPosition (CurrentColumnBlock, FirstDownAdjacentBlockTemp, BlockMoveTime / 3f);

							if (affectedBlock.Contains (FirstDownAdjacentBlockTemp) == false) {
								affectedBlock.Add (FirstDownAdjacentBlockTemp);
							}
							// The source column is rearranged without further cascade. After 0.07
							// s the neighbour's column is rearranged with cascade on, so the candy
							// can keep sliding diagonally. Both run as separate coroutines, which
							// this one does not wait for.
							StartCoroutine (ArrangeThisColumn (CurrentColumnBlock, true, false));
							yield return new WaitForSeconds (0.07f);
							StartCoroutine (ArrangeThisColumn (FirstDownAdjacentBlockTemp, true, true));
						}
					}
				} else if (SecondDownAdjacentBlockTemp != null && SecondDownAdjacentBlockTemp._Candy == null && SecondDownAdjacentBlockTemp._BlockType > 41 && SecondDownAdjacentBlockTemp._BlockType < 48 && secondBlockedByStick == false) {
					bool contain = false;
					foreach (List<BlockManager> temp in princessBlocks) {
						if (temp.Contains (SecondDownAdjacentBlockTemp) == true) {
							contain = true;
							break;
						}
					}
					bool containRinggg = false;
					foreach (List<BlockManager> temp in ringggBlocks) {
						if (temp.Contains (SecondDownAdjacentBlockTemp) == true) {
							containRinggg = true;
							break;
						}
					}
					if (fillPrincess || contain == false) {
						if (!containRinggg) {
							MoveCandyToPosition (CurrentColumnBlock, SecondDownAdjacentBlockTemp, BlockMoveTime / 3f);

							if (affectedBlock.Contains (SecondDownAdjacentBlockTemp) == false) {
								affectedBlock.Add (SecondDownAdjacentBlockTemp);
							}

							// Mirrors the left-down case for the right-down neighbour.
							StartCoroutine (ArrangeThisColumn (CurrentColumnBlock, true, false));
							yield return new WaitForSeconds (0.07f);
							StartCoroutine (ArrangeThisColumn (SecondDownAdjacentBlockTemp, true, true));
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Does nothing when the source has no candy. A candy tagged "16" that has a Fish_Candy child
	/// switches its FishAnimation to vertical movement. MoveObjectToBlock starts the tween and
	/// retypes the target. The candy reference then moves at once, and the source type is remapped
	/// 42→44, 43→45, 46→47, the inverse of the target remap.
	/// </summary>
	void MoveCandyToPosition(BlockManager CurrentBlock, BlockManager EmptyBlock, float time)
	{
		if (CurrentBlock._Candy != null) {
			if (CurrentBlock._Candy.tag == "16") {
				Transform fish = CurrentBlock._Candy.transform.Find ("Fish_Candy");
				if (fish != null) {
					fish.GetComponent<FishAnimation> ().StopCurrentAnimation ();
					fish.GetComponent<FishAnimation> ().StartVerticleMoveAnimation ();
				}
			}

			MoveObjectToBlock (CurrentBlock._Candy, EmptyBlock, time, 0, true);
			EmptyBlock._Candy = CurrentBlock._Candy;
			CurrentBlock._Candy = null;
			if (CurrentBlock._BlockType == 42) {
				CurrentBlock._BlockType = 44;
			} else if (CurrentBlock._BlockType == 43) {
				CurrentBlock._BlockType = 45;
			} else if (CurrentBlock._BlockType == 46) {
				CurrentBlock._BlockType = 47;
			}
		}
	}
	/// <summary>
	/// Splits the run in teleportColumns[teleportListIndex] into segments at each teleport point.
	/// Each segment's time is (time − 0.1) × its cell count / distance. Example: start index 2, end
	/// 6, point at 4: counts are [2, 3] and distance is 4, so with time 0.3 the segments take 0.1 s
	/// and 0.15 s.
	/// </summary>
	void MoveCandyToPositionThroughTeleport(BlockManager StartBlock, BlockManager EndBlock, int teleportListIndex, List<BlockManager> entryTeleportBlocksBetween, float time)
	{
		List<BlockManager> teleportColumnList = teleportColumns [teleportListIndex];
		int targetRowCount = teleportColumnList.IndexOf (EndBlock) - teleportColumnList.IndexOf (StartBlock);
		List<int> timeIndexes = new List<int> ();
		int value = 0;
		for (int i = teleportColumnList.IndexOf (StartBlock); i <= teleportColumnList.IndexOf (EndBlock); i++) {
			if (!entryTeleportBlocksBetween.Contains (teleportColumnList [i])) {
				value++;
			} else {
				timeIndexes.Add (value);
				value = 1;
			}
			if (i == teleportColumnList.IndexOf (EndBlock)) {
				timeIndexes.Add (value);
				value = 0;
			}
		}
		List<float> IncreasedTime = new List<float> ();
		foreach (int val in timeIndexes) {
			IncreasedTime.Add ((time - 0.1f) * val / targetRowCount);
		}
		if (StartBlock._Candy.tag == "16") {
			Transform fish = StartBlock._Candy.transform.Find ("Fish_Candy");
			if (fish != null) {
				fish.GetComponent<FishAnimation> ().StopCurrentAnimation ();
				fish.GetComponent<FishAnimation> ().StartVerticleMoveAnimation ();
			}
		}
		Vector3 currentPos = StartBlock._Candy.transform.localPosition;
		// The candy first heads to the mask under the group entry just before the first teleport
		// point. That entry is the even-index partner of the point's odd index.
		Transform lastTeleportInBetween = teleportObjectsList [teleportListIndex] [teleportObjectsList [teleportListIndex].IndexOf (entryTeleportBlocksBetween [0]) - 1]._Block.Find("teleport").Find("mask");
		Vector3 startPos = lastTeleportInBetween.position;
		// The candy's z is zeroed before animating, as MoveObjectToBlock does.
		currentPos = new Vector3 (currentPos.x, currentPos.y, 0);
		StartBlock._Candy.transform.localPosition = currentPos;
		GameObject CandyToMove = StartBlock._Candy;
		// The animation runs on its own. The type remaps and the _Candy handover below happen
		// immediately, so board state is final before the candy arrives.
		StartCoroutine (TeleportCandyAnim (CandyToMove, startPos, IncreasedTime, teleportListIndex, entryTeleportBlocksBetween, EndBlock));
		if (EndBlock._BlockType == 44) {
			EndBlock._BlockType = 42;
		} else if (EndBlock._BlockType == 45) {
			EndBlock._BlockType = 43;
		} else if (EndBlock._BlockType == 47) {
			EndBlock._BlockType = 46;
		}
		EndBlock._Candy = StartBlock._Candy;
		StartBlock._Candy = null;
		if (StartBlock._BlockType == 42) {
			StartBlock._BlockType = 44;
		} else if (StartBlock._BlockType == 43) {
			StartBlock._BlockType = 45;
		} else if (StartBlock._BlockType == 46) {
			StartBlock._BlockType = 47;
		}
	}
	/// <summary>
	/// Same segment timing as MoveCandyToPositionThroughTeleport, but for a candy not yet on any
	/// cell, so counting starts at index 0 of the teleport column. Example: end index 3 with a
	/// point at index 1 gives counts [1, 3] over distance 3. The end cell is retyped and given the
	/// candy immediately.
	/// </summary>
	void AddCandyToPositionThroughTeleport(GameObject StartCandy, BlockManager EndBlock, int teleportListIndex, List<BlockManager> entryTeleportBlocksBetween, float time)
	{
		List<BlockManager> teleportColumnList = teleportColumns [teleportListIndex];
		int targetRowCount = teleportColumnList.IndexOf (EndBlock);
		List<int> timeIndexes = new List<int> ();
		int value = 0;
		for (int i = 0; i <= teleportColumnList.IndexOf (EndBlock); i++) {
			if (!entryTeleportBlocksBetween.Contains (teleportColumnList [i])) {
				value++;
			} else {
				timeIndexes.Add (value);
				value = 1;
			}
			if (i == teleportColumnList.IndexOf (EndBlock)) {
				timeIndexes.Add (value);
				value = 0;
			}
		}
		List<float> IncreasedTime = new List<float> ();
		foreach (int val in timeIndexes) {
			IncreasedTime.Add ((time - 0.1f) * val / targetRowCount);
		}
		if (StartCandy.tag == "16") {
			Transform fish = StartCandy.transform.Find ("Fish_Candy");
			if (fish != null) {
				fish.GetComponent<FishAnimation> ().StopCurrentAnimation ();
				fish.GetComponent<FishAnimation> ().StartVerticleMoveAnimation ();
			}
		}
		Vector3 currentPos = StartCandy.transform.localPosition;
		Transform lastTeleportInBetween = teleportObjectsList [teleportListIndex] [teleportObjectsList [teleportListIndex].IndexOf (entryTeleportBlocksBetween [0]) - 1]._Block.Find("teleport").Find("mask");
		Vector3 startPos = lastTeleportInBetween.position;
		currentPos = new Vector3 (currentPos.x, currentPos.y, 0);
		StartCandy.transform.localPosition = currentPos;
		GameObject CandyToMove = StartCandy;
		StartCoroutine (TeleportCandyAnim (CandyToMove, startPos, IncreasedTime, teleportListIndex, entryTeleportBlocksBetween, EndBlock));
		if (EndBlock._BlockType == 44) {
			EndBlock._BlockType = 42;
		} else if (EndBlock._BlockType == 45) {
			EndBlock._BlockType = 43;
		} else if (EndBlock._BlockType == 47) {
			EndBlock._BlockType = 46;
		}
		EndBlock._Candy = StartCandy;
		StartCandy = null;
	}

	/// <summary>
	/// The first leg goes to moveToPosition in world space; a horizontal gap over 0.395 units snaps
	/// there instead of tweening. For each teleport point, after its segment time, the candy snaps
	/// to that point's mask. It then tweens in local space to the cell before the next point, using
	/// that cell's mask y, or finally to EndBlock. timeForEachSet needs one more entry than there
	/// are points.
	/// </summary>
	IEnumerator TeleportCandyAnim(GameObject _Candy, Vector3 moveToPosition, List<float> timeForEachSet, int teleportListIndex, List<BlockManager> entryTeleportBlocksBetween, BlockManager EndBlock)
	{
		if (Mathf.Abs (_Candy.transform.position.x - moveToPosition.x) > 0.395f) {
			_Candy.transform.position = moveToPosition;
		} else {
			iTween.MoveTo (_Candy, iTween.Hash ("position", moveToPosition, "time", timeForEachSet [0]));
		}
		for (int i = 0; i < entryTeleportBlocksBetween.Count; i++) {
			yield return new WaitForSeconds (timeForEachSet [i]);
			Transform mask = entryTeleportBlocksBetween [i]._Block.Find ("teleport").Find ("mask");
			Vector3 startPosition = mask.position;
			BlockManager moveToBlock = null;
			Vector3 nextPosition = Vector3.zero;
			if (i == entryTeleportBlocksBetween.Count - 1) {
				moveToBlock = EndBlock;
				nextPosition = moveToBlock._Block.localPosition;
			} else {
				List<BlockManager> teleports = teleportColumns [teleportListIndex];
				int teleportindex = teleports.IndexOf (entryTeleportBlocksBetween [i + 1]);
				moveToBlock = teleports [teleportindex - 1];
				nextPosition = moveToBlock._Block.localPosition;
				nextPosition = new Vector3 (nextPosition.x, moveToBlock._Block.Find ("teleport").Find ("mask").transform.position.y, nextPosition.z);
			}
			nextPosition = new Vector3 (nextPosition.x, nextPosition.y, 0);
			_Candy.transform.position = startPosition;
			iTween.MoveTo (_Candy, iTween.Hash ("position", nextPosition, "time", timeForEachSet [i + 1], "isLocal", true));
		}
	}

	/// <summary>
	/// A null object is ignored. With keepZzero, both the current and target local positions get z
	/// = 0, so the candy stays on the board plane while tweening. Delay is passed to iTween. The
	/// target is retyped 44→42, 45→43, 47→46 as soon as the move starts, not when it ends.
	/// </summary>
	void MoveObjectToBlock(GameObject _Object, BlockManager targetBlock, float moveTime, float Delay = 0f, bool keepZzero = true)
	{
		if (_Object != null) {
			Vector3 currentPos = _Object.transform.localPosition;
			Vector3 targetPos = targetBlock._Block.localPosition;
			if (keepZzero) {
				currentPos = new Vector3 (currentPos.x, currentPos.y, 0);
				targetPos = new Vector3 (targetPos.x, targetPos.y, 0);
			}
			_Object.transform.localPosition = currentPos;
			iTween.MoveTo (_Object, iTween.Hash ("position", targetPos, "easeType", easeType, "delay", Delay, "time", moveTime, "isLocal", true));
			if (targetBlock._BlockType == 44) {
				targetBlock._BlockType = 42;
			} else if (targetBlock._BlockType == 45) {
				targetBlock._BlockType = 43;
			} else if (targetBlock._BlockType == 47) {
				targetBlock._BlockType = 46;
			}
		}
	}
}
