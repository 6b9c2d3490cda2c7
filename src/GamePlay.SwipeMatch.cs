/*
 * Resolves a player's swap of two adjacent candies as a coroutine on the GamePlay board. The
 * swapped blocks' candy tags are parsed as integers and run through one chain of cases keyed on
 * the pair of tags. Each case adds score, clears the tags, marks blocks through addToMatchedBlock
 * and then awaits UpdateMatchBlocks to play out the removal. Pairs that leave doCheckForNormalCase
 * true then go through an ordinary line-match pass, which may turn a swapped candy into a power
 * candy and updates streak counters shared with the rest of the class. Last, the coroutine
 * cascades through CheckAllAffectedColumns, swaps the candies back, or hands control to afterMove.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LannoLin.Controllers;
using System.Linq;

public partial class GamePlay : MonoBehaviour
{
	/// <summary>
	/// UpdatedBlocks must hold the two swapped blocks at indexes 0 and 1, each with a candy whose
	/// tag parses as an integer. doReSwipe is the caller's request to swap back if nothing matches,
	/// and the branches below overwrite it. Two branches remove an entry from UpdatedBlocks, which
	/// changes the caller's list.
	/// </summary>
	private IEnumerator CheckMatchingForSwipedBlocks (List<BlockManager> UpdatedBlocks, bool doReSwipe)
	{
		// matchStage is a class-wide flag raised for the whole check; nothing in this method
		// lowers it.
		matchStage = true;
		// Stays true only for the chocolate + normal case, the stripe + other case below, and when
		// no case fires at all. Every other branch clears it, so the line-match pass near the end
		// is skipped.
		bool doCheckForNormalCase = true;
		// Both tags are read once here, before any branch resets them to "0", so every branch
		// condition and the final line-match test see the tags as they were at the swap.
		int FirstBlockTag = int.Parse (UpdatedBlocks [0]._Candy.tag);
		int SecondBlockTag = int.Parse (UpdatedBlocks [1]._Candy.tag);

		//############ STRIPED STRIPED TOGETHER ######################################################
		if ((FirstBlockTag == 1 || FirstBlockTag == 2) && (SecondBlockTag == 1 || SecondBlockTag == 2)) {
			// Tags 1 and 2 are the two striped kinds named in this header. The pair scores 3500 at
			// the first block, raises the combo counters and bonus balloons, and blasts
			// GetEntireLineByBlock mode 3 through the second block.
			stripeStripe++;
			AddScore (3500, UpdatedBlocks [0]._Block.position, "-1");
			doReSwipe = false;
			doCheckForNormalCase = false;
			stripeCounter += 2;
			BlastBonusBalloons (2);

			// Both tags are cleared first, so the two blocks enter addToMatchedBlock as tag 0
			// rather than with their stripe tags.
			UpdatedBlocks [0]._Candy.tag = "0";
			UpdatedBlocks [1]._Candy.tag = "0";
			List<BlockManager> BlockList = new List<BlockManager> ();
			BlockList.AddRange (GetEntireLineByBlock (UpdatedBlocks [1], 3));
			addToMatchedBlock (BlockList, false, 2);
			StartCoroutine (PlayClip (StripeBlastClip5, 0f));
			yield return StartCoroutine (UpdateMatchBlocks (0, false));
		}
		//############ WRAP WRAP TOGETHER #############################################################
		else if (FirstBlockTag == (int)CandyType.NORMAL_WRAPPER && SecondBlockTag == (int)CandyType.NORMAL_WRAPPER) {
			// Two wrappers blast twice around the second block, with GetSquareMatrix called with 5
			// each time. Between the blasts, a shaking wrapper sprite is held at that spot.
			wrapWrap++;
			AddScore (10000, UpdatedBlocks [0]._Block.position, "-1");
			doReSwipe = false;
			doCheckForNormalCase = false;
			wrapCounter += 2;
			BlastBonusBalloons (2);
			List<BlockManager> block = new List<BlockManager> ();
			foreach (BlockManager row in UpdatedBlocks) {
				row._Candy.tag = "0";
				block.Add (row);
			}
			updateMovesCountText (true);
			// A pooled "Candy_1" object serves only as a sprite holder. Its sprite is switched to
			// the second candy's name plus "_Wrapper", and it sits 1 unit lower on z than that
			// candy.
			GameObject candySmall = ParticleSpawner.ParticlePool.Spawn ("Candy_1").gameObject;
			tk2dSprite CandySprite = candySmall.GetComponent<tk2dSprite> ();
			CandySprite.spriteId = CandySprite.GetSpriteIdByName (UpdatedBlocks [1]._Candy.name + "_Wrapper");
			candySmall.transform.position = new Vector3 (UpdatedBlocks [1]._Block.position.x, UpdatedBlocks [1]._Block.position.y, UpdatedBlocks [1]._Candy.transform.position.z - 1f);
			Transform granadeSpark = GameUIController.instance.SpawnPrefabFromResources ("Particles/Prefabs/bomb sparks", true).transform;
			granadeSpark.parent = candySmall.transform;
			granadeSpark.localPosition = new Vector3 (-0.2f, 0.3f, -0.01f);
			// A 10-second looping shake keeps the holder trembling until it is destroyed after the
			// second blast.
			iTween.ShakeScale (candySmall, iTween.Hash ("x", 0.2f, "y", 0.2f, "time", 10f, "easeType", iTween.EaseType.linear, "loopType", iTween.LoopType.loop));
			// The first square is appended to a list that already holds both swapped blocks.
			block.AddRange (GetSquareMatrix (UpdatedBlocks [1], 5, true, true));
			addToMatchedBlock (block, false, 2);
			StartCoroutine (PlayClip (WrapBlastClip, 0f));
			yield return StartCoroutine (UpdateMatchBlocks (0, false));
			// Awaiting CheckAllAffectedColumns between the two squares means the second
			// GetSquareMatrix call reads the board after that step has run.
			yield return StartCoroutine (CheckAllAffectedColumns (false, false));
			// Cleared so the second pass queues only the second square, not the blocks from the
			// first.
			block.Clear ();
			yield return new WaitForSeconds (0.0f);
			block.AddRange (GetSquareMatrix (UpdatedBlocks [1], 5, true, false));
			addToMatchedBlock (block, false, 2);
			StartCoroutine (PlayClip (WrapBlastClip, 0f));
			Destroy (candySmall);
			yield return StartCoroutine (UpdateMatchBlocks (0, false));
			yield return StartCoroutine (CheckAllAffectedColumns (true, false));
		} 
		//############ CHOC CHOC TOGETHER #############################################################
		else if (FirstBlockTag == (int)CandyType.NORMAL_NEW && SecondBlockTag == (int)CandyType.NORMAL_NEW) {
			// Two chocolates scan the whole board. A block whose _BlockType is 42 to 47 is queued
			// when its candy is absent, or when its tag is below 9 or one of 14, 17, 20, 21, 27.
			// Every block, queued or not, gets DowngradeBlockEnergy.
			chocChoc++;
			AddScore (15000, UpdatedBlocks [0]._Block.position, "-1");
			doReSwipe = false;
			doCheckForNormalCase = false;
			chocolateCounter += 2;
			BlastBonusBalloons (2);
			foreach (var row in UpdatedBlocks) {
				row._Candy.tag = "0";
				UpdateCandyCounter (row);
				UpdateNewCandyCounter (row);
				// Cuts the name at its first comma. A name with no comma makes IndexOf return -1
				// and Remove throw, so these candies must carry a comma suffix. The same rule
				// holds for every Remove(IndexOf(',')) below.
				row._Candy.name = row._Candy.name.Remove (row._Candy.name.IndexOf (','));
			}
			List<BlockManager> listToRemove = new List<BlockManager> ();
			foreach (List<BlockManager> rows in _BlockList) {
				foreach (BlockManager row in rows) {
					if (row._BlockType > 41 && row._BlockType < 48) {
						if (row._Candy == null || (int.Parse (row._Candy.tag) < 9 || int.Parse (row._Candy.tag) == 14 || int.Parse (row._Candy.tag) == 17 || int.Parse (row._Candy.tag) == 20 || int.Parse (row._Candy.tag) == 21 || int.Parse (row._Candy.tag) == 27)) {
							listToRemove.Add (row);
						}
					}
					DowngradeBlockEnergy (row, false);
				}
			}
			addToMatchedBlock (listToRemove, false, 0);
			// blast5x5Count is reset before blast5x5 starts. Both blast5x5 and its sound run
			// alongside this coroutine and are not awaited.
			blast5x5Count = 0;
			StartCoroutine ("blast5x5Sound");
			StartCoroutine (blast5x5 (listToRemove));

			//Dimmed Background
			BlackBgDynamic = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BlackBg"));
			BlackBgDynamic.transform.parent = transform;
			Color bgColor = BlackBgDynamic.GetComponent<SpriteRenderer> ().color;
			bgColor = new Color (bgColor.r, bgColor.g, bgColor.b, 0.7f);
			BlackBgDynamic.GetComponent<SpriteRenderer> ().color = bgColor;
			iTween.FadeFrom (BlackBgDynamic, iTween.Hash ("alpha", 0f, "time", 0.2f, "easeType", iTween.EaseType.linear));

			yield return StartCoroutine (UpdateMatchBlocks (0, false));
		}
		//############ CHOC + NORMAL #############################################################
		else if ((FirstBlockTag == (int)CandyType.NORMAL_NEW && (SecondBlockTag == 0 || (SecondBlockTag > 4 && SecondBlockTag < 8))) ||
			((FirstBlockTag == 0 || (FirstBlockTag > 4 && FirstBlockTag < 8)) && SecondBlockTag == (int)CandyType.NORMAL_NEW)) {
			// Chocolate with a plain candy (tag 0 or 5 to 7) hits every candy of the plain candy's
			// kind with meteors from the board centre. When the chocolate's sprite has changed,
			// its own kind is hit too. doCheckForNormalCase stays true, so the line-match pass
			// also runs afterwards.
			doReSwipe = false;
			doCheckForNormalCase = true;
			chocolateCounter++;
			// candyNo defaults to "1" and is replaced by the rainbow candy's seventh name
			// character. candyName holds the first seven characters of the other candy's name, the
			// prefix GetAllSameTypedObject is asked for.
			string candyNo = "1";
			string candyName = string.Empty;
			List<BlockManager> block = new List<BlockManager> ();
			Vector3 butterfliesGenerarion = Vector3.zero;
			bool changedSprite = false;
			foreach (BlockManager row in UpdatedBlocks) {
				// Only a block whose candy tag is "4" is handled as the rainbow piece; the other
				// block supplies candyName. If neither is "4", both land in the else arm and the
				// second one's name wins.
				if (row._Candy.tag == "4") {
					StartCoroutine (PlayClip (rainbowRotate, 0f));
					// pos1 is the board centre: x halfway between the first and last column of row
					// 0, y halfway between the first and last row of column 0, and z -6. With
					// column xs 0 to 8 and row ys 4 to -4 this gives (4, 0, -6). It is set as a
					// localPosition, and butterfliesGenerarion keeps the resulting world position
					// as the meteor start.
					Vector3 pos1 = new Vector3 (_BlockList [0] [0]._Block.position.x + (_BlockList [0] [TotalColumnCount - 1]._Block.position.x - _BlockList [0] [0]._Block.position.x) / 2, _BlockList [TotalRowCount - 1] [0]._Block.position.y + (_BlockList [0] [0]._Block.position.y - _BlockList [TotalRowCount - 1] [0]._Block.position.y) / 2, -6f);
					Transform rainbowCandy = ParticleSpawner.ParticlePool.Spawn ("rainbow power", transform);
					rainbowCandy.localPosition = pos1;
					butterfliesGenerarion = rainbowCandy.transform.position;
					row._Candy.tag = "0";
					row._Candy.name = row._Candy.name.Remove (row._Candy.name.IndexOf (','));
					// changedSprite means the rainbow candy no longer shows "butterflyMain". Only
					// then are candies of its own kind ("Candy_" + candyNo) targeted too.
					if (row._Candy.transform.GetComponent<tk2dSprite> ().CurrentSprite.name != "butterflyMain") {
						changedSprite = true;
					}
					block.Add (row);
					candyNo = row._Candy.name.Substring (6, 1);
				} else {
					candyName = row._Candy.name.Substring (0, 7);
				}
			}
			StartCoroutine (BlackBgAnimForButterfly (false));
			if (changedSprite) {
				block.AddRange (GetAllSameTypedObject ("Candy_" + candyNo));
			}
			block.AddRange (GetAllSameTypedObject (candyName));
			// Distinct drops blocks that were listed more than once, so each block is hit and
			// scored once.
			block=block.Distinct().ToList();
			
			// Every block not targeted has its "root" child hidden, and its candy hidden unless
			// tagged "23". The loop after UpdateMatchBlocks reverses this with the same tests.
			foreach (List<BlockManager> rows in _BlockList) {
				foreach (BlockManager row in rows) {
					if (!block.Contains(row)) {
						row._Block.Find ("root").gameObject.SetActive (false);
						if (row._Candy != null) {
							if (row._Candy.tag != "23") {
								row._Candy.SetActive (false);
							}
						}
					}
				}
			}
			yield return new WaitForSeconds (.5f);
			string candyToCheck;
			// candyToCheck picks the blast particle suffix. It is the rainbow's number when its
			// sprite changed, otherwise the seventh character of candyName.
			if (changedSprite) {
				candyToCheck = candyNo;
			} else {
				candyToCheck = candyName.Substring (6, 1);
			}
			foreach (var row in block) {
				if (row._Candy != null) {
					Transform meteor = null;
					// Each meteor uses its target's own name digit, while the blast below uses
					// candyToCheck for every target. Meteors travel for 0.8 seconds, and the
					// 0.9-second wait after them lets all of them arrive before the blasts spawn.
					meteor = ParticleSpawner.ParticlePool.Spawn ("meteor" + row._Candy.name.Substring (6, 1));
					iTween.Init (meteor.gameObject);
					meteor.transform.position = new Vector3 (butterfliesGenerarion.x, butterfliesGenerarion.y, butterfliesGenerarion.z);
					iTween.MoveTo (meteor.gameObject, iTween.Hash ("x", row._Candy.transform.position.x, "y", row._Candy.transform.position.y, "time", 0.8f, "easeType", iTween.EaseType.linear));
				}
			}
			StartCoroutine (PlayClip (meteorSound, 0f));
			yield return new WaitForSeconds (.9f);
			foreach (var row in block) {
				if (row._Candy != null) {
					Transform meteorBlast = null;
					meteorBlast = ParticleSpawner.ParticlePool.Spawn ("rainbowblast" + candyToCheck);
					meteorBlast.transform.position = new Vector3 (row._Candy.transform.position.x, row._Candy.transform.position.y, row._Candy.transform.position.z - 0.01f);
				}
			}
			StartCoroutine (PlayClip (MatchClip, 0f));
			StartCoroutine (PlayClip (MatchClip, 0f));
			StartCoroutine (PlayClip (meteorHitBlast, 0f));
			// Score is 100 per targeted block; for example, 14 blocks give 1400.
			int com = block.Count * 100;
			AddScore (com, new Vector3 (), "-1");
			addToMatchedBlock (block, false, 0);
			yield return StartCoroutine (UpdateMatchBlocks (0, false));
			// Restores visibility for the same set hidden above. It runs after UpdateMatchBlocks,
			// so those blocks stay hidden through the removal.
			foreach (List<BlockManager> rows in _BlockList) {
				foreach (BlockManager row in rows) {
					if (!block.Contains(row)) {
						row._Block.Find ("root").gameObject.SetActive (true);
						if (row._Candy != null) {
							if (row._Candy.tag != "23") {
								row._Candy.SetActive (true);
							}
						}
					}
				}
			}
		} 
		//############## Wrapper + Choc Together ######################################
		else if ((FirstBlockTag == (int)CandyType.NORMAL_WRAPPER && SecondBlockTag == (int)CandyType.NORMAL_NEW) || (FirstBlockTag == (int)CandyType.NORMAL_NEW && SecondBlockTag == (int)CandyType.NORMAL_WRAPPER)) {
			// Rainbow is whichever block carries NORMAL_NEW, and wrap is the other. Both go into
			// affectedBlock, and wrap is removed from UpdatedBlocks, so the final
			// addToMatchedBlock queues only the rainbow block. The end of the method never reads
			// UpdatedBlocks[1] in this case, because doReSwipe is false.
			wrapChoc++;
			AddScore (1500, UpdatedBlocks [0]._Block.position, "-1");
			doReSwipe = false;
			doCheckForNormalCase = false;
			wrapCounter++;
			chocolateCounter++;
			BlastBonusBalloons (2);
			bool changedSprite = false;
			BlockManager Rainbow = UpdatedBlocks [FirstBlockTag == (int)CandyType.NORMAL_WRAPPER ? 1 : 0];
			BlockManager wrap = UpdatedBlocks [FirstBlockTag == (int)CandyType.NORMAL_WRAPPER ? 0 : 1];
			Rainbow._Candy.tag = "0";
			UpdateCandyCounter (Rainbow);
			UpdateNewCandyCounter (Rainbow);
			Rainbow._Candy.name = Rainbow._Candy.name.Remove (Rainbow._Candy.name.IndexOf (','));
			affectedBlock.Add (wrap);
			affectedBlock.Add (Rainbow);
			UpdatedBlocks.Remove (wrap);
			if (Rainbow._Candy.transform.GetComponent<tk2dSprite> ().CurrentSprite.name != "butterflyMain") {
				changedSprite = true;
			}
			string candyName = wrap._Candy.name;
			string rainbowName = Rainbow._Candy.name;

			// Scans every cell except the rainbow block in row-major order. A cell qualifies when
			// AddToListIfValidAndMatch returns true for the wrapper's name, or for the rainbow's
			// name when changedSprite, and its candy tag is "0". Each such cell becomes a wrapper,
			// scores 500 and waits 0.01 seconds, so the conversions happen one at a time.
			// powerGenerated is cleared before each AddPowerEffectToCandy call.
			for (int i = 0; i < TotalRowCount; i++) {
				for (int j = 0; j < TotalColumnCount; j++) {
					if (!_BlockList [i] [j].Equals (Rainbow)) {
						if (AddToListIfValidAndMatch(_BlockList [i] [j], candyName)) {
							if (_BlockList [i] [j]._Candy != null && _BlockList [i] [j]._Candy.tag == "0") {
								powerGenerated = false;
								yield return StartCoroutine (AddPowerEffectToCandy (_BlockList [i] [j], (int)CandyType.NORMAL_WRAPPER));
								AddScore (500, _BlockList [i] [j]._Block.position, candyName.Substring (6, 1));
								yield return new WaitForSeconds (0.01f);
							}
						}else if (changedSprite && AddToListIfValidAndMatch(_BlockList [i] [j], rainbowName)) {
							if (_BlockList [i] [j]._Candy != null && _BlockList [i] [j]._Candy.tag == "0") {
								powerGenerated = false;
								yield return StartCoroutine (AddPowerEffectToCandy (_BlockList [i] [j], (int)CandyType.NORMAL_WRAPPER));
								AddScore (500, _BlockList [i] [j]._Block.position, rainbowName.Substring (6, 1));
								yield return new WaitForSeconds (0.01f);
							}
						}
					}
				}
			}
			// rainbowUsedWithoutTap runs only when the rainbow still shows its original sprite,
			// the same test that kept the rainbow's name out of the scan.
			if (!changedSprite) {
				rainbowUsedWithoutTap();
			}
			addToMatchedBlock (UpdatedBlocks, false, 2);
			yield return StartCoroutine (UpdateMatchBlocks (0, false));
		}
		//############## Stripe + Wrapper Together ######################################
		else if ((FirstBlockTag == (int)CandyType.NORMAL_WRAPPER && (SecondBlockTag == 1 || SecondBlockTag == 2)) || 
			((FirstBlockTag == 1 || FirstBlockTag == 2) && SecondBlockTag == (int)CandyType.NORMAL_WRAPPER)) {
			// Scores 7000 and queues two line blasts through the second block, modes 4 and 5 of
			// GetEntireLineByBlock, half a second apart. These are the two modes the stripe +
			// special case picks between by stripe tag. Both lines are resolved in one
			// UpdateMatchBlocks call.
			stripeWrap++;
			AddScore (7000, UpdatedBlocks [0]._Block.position, "-1");
			doReSwipe = false;
			doCheckForNormalCase = false;
			wrapCounter++;
			stripeCounter++;
			BlastBonusBalloons (2);
			UpdatedBlocks [0]._Candy.tag = "0";
			UpdatedBlocks [1]._Candy.tag = "0";
			List<BlockManager> BlockList = new List<BlockManager> ();
			BlockList.AddRange (GetEntireLineByBlock (UpdatedBlocks [1], 4));
			addToMatchedBlock (BlockList, false, 2);
			StartCoroutine (PlayClip (StripeBlastClip5, 0f));
			yield return new WaitForSeconds(0.5f);
			// Cleared so the second addToMatchedBlock call gets only the second line.
			BlockList.Clear ();
			BlockList.AddRange (GetEntireLineByBlock (UpdatedBlocks [1], 5));
			addToMatchedBlock (BlockList, false, 2);
			StartCoroutine (PlayClip (StripeBlastClip5, 0f));
			yield return StartCoroutine (UpdateMatchBlocks (0, false));
			yield return new WaitForSeconds (0.1f);
		} 
		//############## Stripe + Choc Together ######################################
		else if ((FirstBlockTag == (int)CandyType.NORMAL_NEW && (SecondBlockTag == 1 || SecondBlockTag == 2)) || 
			((FirstBlockTag == 1 || FirstBlockTag == 2) && SecondBlockTag == (int)CandyType.NORMAL_NEW)) {
			// Works like the wrapper + chocolate case, with Rainbow again the NORMAL_NEW block.
			// Each converted candy scores 250 instead of 500.
			stripeChoc++;
			AddScore (1500, UpdatedBlocks [0]._Block.position, "-1");
			doReSwipe = false;
			doCheckForNormalCase = false;
			stripeCounter++;
			chocolateCounter++;
			BlastBonusBalloons (2);
			bool changedSprite = false;
			BlockManager Rainbow = UpdatedBlocks [FirstBlockTag == (int)CandyType.NORMAL_NEW ? 0 : 1];
			BlockManager stripe = UpdatedBlocks [FirstBlockTag == (int)CandyType.NORMAL_NEW ? 1 : 0];
			Rainbow._Candy.tag = "0";
			UpdateCandyCounter (Rainbow);
			UpdateNewCandyCounter (Rainbow);
			Rainbow._Candy.name = Rainbow._Candy.name.Remove (Rainbow._Candy.name.IndexOf (','));
			affectedBlock.Add (stripe);
			affectedBlock.Add (Rainbow);
			UpdatedBlocks.Remove (stripe);
			if (Rainbow._Candy.transform.GetComponent<tk2dSprite> ().CurrentSprite.name != "butterflyMain") {
				changedSprite = true;
			}	
			string candyName = stripe._Candy.name;
			string rainbowName = Rainbow._Candy.name;

			for (int i = 0; i < TotalRowCount; i++) {
				for (int j = 0; j < TotalColumnCount; j++) {
					if (!_BlockList [i] [j].Equals (Rainbow)) {
						if (AddToListIfValidAndMatch(_BlockList [i] [j], candyName)) {
							if (_BlockList [i] [j]._Candy != null && _BlockList [i] [j]._Candy.tag == "0") {
								powerGenerated = false;
								// Random.Range with int arguments excludes its upper bound, so
								// each converted candy gets power 1 or 2, the two striped tags.
								yield return StartCoroutine (AddPowerEffectToCandy (_BlockList [i] [j], UnityEngine.Random.Range (1, 3)));
								AddScore (250, _BlockList [i] [j]._Block.position, candyName.Substring (6, 1));
								yield return new WaitForSeconds (0.01f);
							}
						}else if (changedSprite && AddToListIfValidAndMatch(_BlockList [i] [j], rainbowName)) {
							if (_BlockList [i] [j]._Candy != null && _BlockList [i] [j]._Candy.tag == "0") {
								powerGenerated = false;
								yield return StartCoroutine (AddPowerEffectToCandy (_BlockList [i] [j], UnityEngine.Random.Range (1, 3)));
								AddScore (250, _BlockList [i] [j]._Block.position, rainbowName.Substring (6, 1));
								yield return new WaitForSeconds (0.01f);
							}
						}
					}
				}
			}
			if (!changedSprite) {
				rainbowUsedWithoutTap();
			}
			addToMatchedBlock (UpdatedBlocks, false, 2);
			yield return StartCoroutine (UpdateMatchBlocks (0, false));
		}
		else if (((FirstBlockTag > 11 && FirstBlockTag < 15) || FirstBlockTag == 25 || FirstBlockTag == 26 || FirstBlockTag == 22 || FirstBlockTag == 16 || 
				FirstBlockTag == 17 || FirstBlockTag == 19 || FirstBlockTag == 0 || (FirstBlockTag > 4 && FirstBlockTag < 9)) && 
			(SecondBlockTag == 1 || SecondBlockTag == 2 || SecondBlockTag == 3) || 
			((FirstBlockTag == 1 || FirstBlockTag == 2 || FirstBlockTag == 3) && ((SecondBlockTag > 11 && SecondBlockTag < 15) || SecondBlockTag == 25 || 
			SecondBlockTag == 26 || SecondBlockTag == 22 || SecondBlockTag == 16 || SecondBlockTag == 17 || SecondBlockTag == 19 || SecondBlockTag == 0 || 
			(SecondBlockTag > 4 && SecondBlockTag < 9)))) {
			// One block has tag 1, 2 or 3, and the other has 0, 5 to 8, 12 to 14, 16, 17, 19, 22,
			// 25 or 26. Index points at that other block, and only its line matches are used here.
			// doCheckForNormalCase stays true, so the line-match pass at the end also runs when
			// its tag test holds.
			int Index = FirstBlockTag == 1 || FirstBlockTag == 2 || FirstBlockTag == 3 ? 1 : 0;
			List<List<BlockManager>> MatchBlockList = GetAllMatchedAdjacentCandys (UpdatedBlocks [Index]);
			// id is the matched candy's seventh name character, the candy kind AddScore is given.
			string id = UpdatedBlocks [Index]._Candy.name.Substring (6, 1);
			// allKey stays true only when every non-null candy in the matched lists is tagged
			// "14". Then 2, 3 or 4 such candies give a bonus of 1000, 2000 or 2500. An empty
			// result also leaves allKey true, but count is 0, so there is no bonus.
			bool allKey = true;
			int count = 0;
			foreach (List<BlockManager> rows in MatchBlockList) {
				foreach (BlockManager row in rows) {
					if (row._Candy != null) {
						count++;
						if (row._Candy.tag != "14") {
							allKey = false;
						}
					}
				}
			}
			if (allKey) {
				if (count == 2) {
					int ird = 1000;
					AddScore (ird, new Vector3 (), id);
				} else if (count == 3) {
					int irf = 2000;
					AddScore (irf, new Vector3 (), id);
				} else if (count == 4) {
					int irh = 2500;
					AddScore (irh, new Vector3 (), id);
				}
			}
			// With one list, a pair becomes three with the swapped block, three gives a
			// TouchSwipeDirection power, and four gives NORMAL_NEW. With two lists, the result is
			// a wrapper when both are under 4 long, otherwise NORMAL_NEW. More than two lists do
			// nothing here.
			if (MatchBlockList.Count > 0) {
				if (MatchBlockList.Count == 1) {
					if (MatchBlockList [0].Count == 2) {
						MatchBlockList [0].Add (UpdatedBlocks [Index]);
						//PositiveAreaMatchCode
						bool positiveAreaMatch = false;
						// The three blocks count as a positive-area match only if each lies in at
						// least one list of positiveAreas. The first block outside every area ends
						// the check.
						if (positiveAreas.Count > 0) {
							bool allIn = true;
							foreach (BlockManager row in MatchBlockList [0]) {
								bool singleMatchIn = false;
								foreach (List<BlockManager> matchList in positiveAreas) {
									if (matchList.Contains (row)) {
										singleMatchIn = true;
										break;
									}
								}
								if (!singleMatchIn) {
									allIn = false;
									break;
								}
							}
							if (allIn) {
								positiveAreaMatch = true;
								foreach (BlockManager row in MatchBlockList [0]) {
									Transform positiveAreaParticle = ParticleSpawner.ParticlePool.Spawn ("Positive Area-candy");
									positiveAreaParticle.position = new Vector3 (row._Candy.transform.position.x, row._Candy.transform.position.y, row._Candy.transform.position.z - 1);
								}
								// Weighted pick: rnd is an integer from 0 to 99, because
								// Random.Range is called on ints. k is the first index whose
								// running total of posAreaPowersProb[0..k] exceeds rnd. With
								// weights 20, 30, 50 and rnd 35, k = 0 totals 20 and k = 1 totals
								// 50, so index 1 is chosen. If no total exceeds rnd, powerIndex
								// stays -1.
								int powerIndex = -1;
								if (posAreaPowersProb.Count > 0) {
									float rnd = UnityEngine.Random.Range (0, 100);
									for (int k = 0; k < posAreaPowersProb.Count; k++) {
										float sumSoFar = 0f;
										for (int l = k; l >= 0; l--) {
											sumSoFar += posAreaPowersProb [l];
										}
										if (rnd < sumSoFar) {
											powerIndex = k;
											break;
										}
									}
								}
								// Without a weighted hit, the power is a uniform pick from
								// posAreaPowersList, or a random type from 1 to 4 if that list is
								// empty. posAreaPowersList is indexed by the probability index, so
								// the two lists are read as parallel.
								int powerType = powerIndex != -1 ? posAreaPowersList [powerIndex] : posAreaPowersList.Count > 0 ? posAreaPowersList [UnityEngine.Random.Range (0, posAreaPowersList.Count)] : UnityEngine.Random.Range (1, 5);
								StartCoroutine (blinkPositiveArea (true));
								StartCoroutine (PlayClip (positiveAreaPowerGeneration, 0f));
								yield return StartCoroutine (AddPowerEffectToProperCandy (UpdatedBlocks [Index], powerType, true, MatchBlockList, (int)AdjacentBlast.ADD));
							}
						}
						if (positiveAreaMatch) {
							AddScore (60, UpdatedBlocks [Index]._Block.position, id);
						} else {
							// Outside a positive area, onFireOn turns the three-match into a
							// random power: the list 1 to 4 is shuffled and its first element
							// used. Otherwise the match scores 60 at the swapped block.
							if (onFireOn) {
								List<int> powerList = new List<int>(){1,2,3,4};
								ShuffleGenericList (powerList);
								yield return StartCoroutine (AddPowerEffectToProperCandy (UpdatedBlocks [Index], powerList[0], true, MatchBlockList, (int)AdjacentBlast.ADD));
							} else {
								AddScore (60, UpdatedBlocks [Index]._Block.position, id);
							}
						}
					} else if (MatchBlockList [0].Count == 3) {
						yield return StartCoroutine (AddPowerEffectToProperCandy (UpdatedBlocks [Index], TouchSwipeDirection, true, MatchBlockList, (int)AdjacentBlast.ADD));
					} else if (MatchBlockList [0].Count == 4) {
						yield return StartCoroutine (AddPowerEffectToProperCandy (UpdatedBlocks [Index], (int)CandyType.NORMAL_NEW, true, MatchBlockList, (int)AdjacentBlast.ADD));
					}
					// Every matched list is queued with AdjacentBlast.ADD, and all are then
					// resolved by one UpdateMatchBlocks call.
					foreach (List<BlockManager> list in MatchBlockList) {
						addToMatchedBlock (list, true, (int)AdjacentBlast.ADD);
					}
					yield return StartCoroutine (UpdateMatchBlocks (0, false));
				} else if (MatchBlockList.Count == 2) {
					if (MatchBlockList [0].Count < 4 && MatchBlockList [1].Count < 4) {
						yield return StartCoroutine (AddPowerEffectToProperCandy (UpdatedBlocks [Index], (int)CandyType.NORMAL_WRAPPER, true, MatchBlockList, (int)AdjacentBlast.ADD));
					} else {
						yield return StartCoroutine (AddPowerEffectToProperCandy (UpdatedBlocks [Index], (int)CandyType.NORMAL_NEW, true, MatchBlockList, (int)AdjacentBlast.ADD));
					}
					foreach (List<BlockManager> list in MatchBlockList) {
						addToMatchedBlock (list, true, (int)AdjacentBlast.ADD);
					}
					yield return StartCoroutine (UpdateMatchBlocks (0, false));
				}
			}
		}
		//*******************************************************Stripe + Special Together Start***********************************************************************
		else if ((FirstBlockTag == 9 && (SecondBlockTag == 1 || SecondBlockTag == 2)) || ((FirstBlockTag == 1 || FirstBlockTag == 2) && SecondBlockTag == 9)) {
			// Tag 9 is the special candy in this header. Direction keeps the stripe's tag before
			// it is cleared: 1 blasts line mode 4, and any other value blasts mode 5. The special
			// block is name-cut, counted and queued with the line.
			stripeSpec++;
			AddScore (1000, UpdatedBlocks [0]._Block.position, "-1");
			specialCounter++;
			AddScore (100, UpdatedBlocks [0]._Block.position, "-1");
			doReSwipe = false;
			doCheckForNormalCase = false;
			stripeCounter++;
			BlastBonusBalloons (1);
			int StripePosition = FirstBlockTag == 9 ? 1 : 0;
			int Direction = int.Parse (UpdatedBlocks [StripePosition]._Candy.tag);
			UpdatedBlocks [StripePosition]._Candy.tag = "0";
			List<BlockManager> MatchBlockList = new List<BlockManager> ();
			int SpecialPosition = FirstBlockTag == 9 ? 0 : 1;
			BlockManager SpecialCandy = UpdatedBlocks [SpecialPosition];//Either One of the candy will be special type
			SpecialCandy._Candy.tag = "0";
			UpdateCandyCounter (SpecialCandy);
			UpdateNewCandyCounter (SpecialCandy);
			SpecialCandy._Candy.name = SpecialCandy._Candy.name.Remove (SpecialCandy._Candy.name.IndexOf (','));
			MatchBlockList.Add (SpecialCandy);
			// The prefab path is built from the stripe candy's name. If no prefab of that name
			// exists under Resources/Prefabs/GamePlay, Resources.Load returns null and Instantiate
			// throws.
			GameObject candyToScale = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/" + UpdatedBlocks [StripePosition]._Candy.name));
			candyToScale.transform.parent = transform;
			// The copy's default sprite name gets "_Stripe_Side" when the real candy's current
			// sprite name contains it, otherwise "_Stripe_Up".
			if (UpdatedBlocks [StripePosition]._Candy.GetComponent<tk2dSprite> ().CurrentSprite.name.Contains ("_Stripe_Side")) {
				candyToScale.GetComponent<tk2dSprite> ().SetSprite (candyToScale.GetComponent<tk2dSprite> ().CurrentSprite.name + "_Stripe_Side");
			} else {
				candyToScale.GetComponent<tk2dSprite> ().SetSprite (candyToScale.GetComponent<tk2dSprite> ().CurrentSprite.name + "_Stripe_Up");

			}
			// The copy is placed 0.001 lower on z than the real candy, at the same x and y.
			candyToScale.transform.position = new Vector3 (UpdatedBlocks [StripePosition]._Candy.transform.position.x, UpdatedBlocks [StripePosition]._Candy.transform.position.y, UpdatedBlocks [StripePosition]._Candy.transform.position.z - 0.001f);
			Transform candyRays = ParticleSpawner.ParticlePool.Spawn ("special candy arrow power_v2");
			candyRays.localPosition = new Vector3 (candyToScale.transform.localPosition.x, candyToScale.transform.localPosition.y, candyToScale.transform.localPosition.z - 2);
			// Sequence: a 0.2 s pause, then the dimmed background, then the copy scaled to 2x over
			// 0.2 s and shaken from 0.1 s in. The 0.6 s wait covers both tweens before the copy is
			// destroyed and the line is blasted.
			yield return new WaitForSeconds (0.2f);
			StartCoroutine (BlackBgAnim ());
			iTween.ScaleTo (candyToScale, iTween.Hash (
				"x", 2f,
				"y", 2f,
				"time", 0.2f, "easeType", iTween.EaseType.easeOutCirc));
			iTween.ShakePosition (candyToScale, iTween.Hash ("delay", 0.1f, "x", 0.15f, "y", 0.15f, "speed", 0.3f, "easeType", iTween.EaseType.easeOutCirc, "loopType", iTween.LoopType.none));
			yield return new WaitForSeconds (0.6f);
			Destroy (candyToScale);
			if (Direction == 1) {
				MatchBlockList.AddRange (GetEntireLineByBlock (UpdatedBlocks [StripePosition], 4));
			} else {
				MatchBlockList.AddRange (GetEntireLineByBlock (UpdatedBlocks [StripePosition], 5));
			}
			addToMatchedBlock (MatchBlockList, false, 2);
			StartCoroutine (PlayClip (StripeBlastClip5, 0f));
			yield return StartCoroutine (UpdateMatchBlocks (0, false));
		} 
		//*******************************************************Wrap + SPecial Together Start***********************************************************************
		else if ((FirstBlockTag == 9 && SecondBlockTag == (int)CandyType.NORMAL_WRAPPER) || (FirstBlockTag == (int)CandyType.NORMAL_WRAPPER && SecondBlockTag == 9)) {
			// Only the two swapped blocks are queued. The wrapper's tag is cleared and the special
			// is name-cut and counted. The method then awaits UpdateMatchBlocks and a
			// CheckAllAffectedColumns(true, false) of its own.
			wrapSpec++;
			specialCounter++;
			AddScore (100, UpdatedBlocks [0]._Block.position, "-1");
			doReSwipe = false;
			doCheckForNormalCase = false;
			wrapCounter++;
			BlastBonusBalloons (1);
			int WrapPosition = FirstBlockTag == 9 ? 1 : 0;
			UpdatedBlocks [WrapPosition]._Candy.tag = "0";
			BlockManager block = UpdatedBlocks [FirstBlockTag == 9 ? 0 : 1];//Either One of the candy will be special type
			block._Candy.tag = "0";
			UpdateCandyCounter (block);
			UpdateNewCandyCounter (block);
			block._Candy.name = block._Candy.name.Remove (block._Candy.name.IndexOf (','));
			addToMatchedBlock (UpdatedBlocks, false, 2);
			yield return StartCoroutine (UpdateMatchBlocks (0, false));
			yield return StartCoroutine (CheckAllAffectedColumns (true, false));
		}
		//*******************************************************Special + SPecial Together Start***********************************************************************
		else if (FirstBlockTag == 9 && SecondBlockTag == 9) {
			// Scores 5000 plus 200 and queues the two specials with every block whose candy tag is
			// below 9 and whose _BlockType is 39 to 47. Contains keeps any block from being added
			// twice.
			specSpec++;
			AddScore (5000, UpdatedBlocks [0]._Block.position, "-1");
			specialCounter += 2;
			AddScore (200, UpdatedBlocks [0]._Block.position, "-1");
			doReSwipe = false;
			doCheckForNormalCase = false;
			List<BlockManager> BlockList = new List<BlockManager> ();
			foreach (BlockManager row in UpdatedBlocks) {
				row._Candy.tag = "0";
				UpdateCandyCounter (row);
				UpdateNewCandyCounter (row);
				row._Candy.name = row._Candy.name.Remove (row._Candy.name.IndexOf (','));
				BlockList.Add (row);
			}
			for (int i = 0; i < TotalRowCount; i++) {
				for (int j = 0; j < TotalColumnCount; j++) {
					if (_BlockList [i] [j]._Candy != null) {
						if (int.Parse (_BlockList [i] [j]._Candy.tag) < 9 && _BlockList [i] [j]._BlockType > 38 && _BlockList [i] [j]._BlockType < 48 && !BlockList.Contains (_BlockList [i] [j])) {
							BlockList.Add (_BlockList [i] [j]);
						}
					}
				}
			}
			addToMatchedBlock (BlockList, false, 2);
			yield return StartCoroutine (UpdateMatchBlocks (0, false));
		}
		//*******************************************************CHOC + SPecial Together Start***********************************************************************
		else if ((FirstBlockTag == 9 && SecondBlockTag == (int)CandyType.NORMAL_NEW) || (FirstBlockTag == (int)CandyType.NORMAL_NEW && SecondBlockTag == 9)) {
			// Both blocks are reset to tag 0, counted, name-cut and queued together; no other
			// block is targeted in this case.
			chocSpec++;
			specialCounter++;
			AddScore (100, UpdatedBlocks [0]._Block.position, "-1");
			doReSwipe = false;
			doCheckForNormalCase = false;
			chocolateCounter++;
			BlastBonusBalloons (1);
			List<BlockManager> MatchBlockList = new List<BlockManager> ();
			foreach (BlockManager row in UpdatedBlocks) {
				row._Candy.tag = "0";
				UpdateCandyCounter (row);
				UpdateNewCandyCounter (row);
				row._Candy.name = row._Candy.name.Remove (row._Candy.name.IndexOf (','));
				MatchBlockList.Add (row);
			}
			addToMatchedBlock (MatchBlockList, false, 2);
			yield return StartCoroutine (UpdateMatchBlocks (0, false));
		}
		// Line-match pass, entered only when at least one swapped tag is 0, 5 to 7, 12, 14, 16,
		// 17, 19, 22, 25 or 26. Each swapped block with a candy not tagged "13" is checked for
		// adjacent matches. The results decide power creation, doReSwipe and the streak flags.
		if (doCheckForNormalCase) {
			if (FirstBlockTag == 25 || FirstBlockTag == 26 || FirstBlockTag == 22 || FirstBlockTag == 16 || FirstBlockTag == 17 || FirstBlockTag == 19 || 
				FirstBlockTag == 12 || FirstBlockTag == 14 || FirstBlockTag == 0 || (FirstBlockTag > 4 && FirstBlockTag < 8) || 
				SecondBlockTag == 25 || SecondBlockTag == 26 || SecondBlockTag == 22 || SecondBlockTag == 16 || SecondBlockTag == 17 || SecondBlockTag == 19 || 
				SecondBlockTag == 12 || SecondBlockTag == 14 || SecondBlockTag == 0 || (SecondBlockTag > 4 && SecondBlockTag < 8)) {
				
				// isMatchOccur is set when any list is found. isPowerGenerated is set only by the
				// two-list case and by 3- and 4-long lists. isSameDestroyed is set when a cleared
				// list's first candy id equals lastCandyBreak, the id of the previously cleared
				// list, which persists across calls.
				bool isMatchOccur = false;
				bool isPowerGenerated = false;
				bool isSameDestroyed = false;
				foreach (BlockManager blockItem in UpdatedBlocks) {
					if (blockItem._Candy != null && blockItem._Candy.tag != "13") {
						List<List<BlockManager>> MatchBlockList = GetAllMatchedAdjacentCandys (blockItem);
						string id = blockItem._Candy.name.Substring (6, 1);
						bool allKey = true;
						int count = 0;
						foreach (List<BlockManager> rows in MatchBlockList) {
							foreach (BlockManager row in rows) {
								if (row._Candy != null) {
									count++;
									if (row._Candy.tag != "14") {
										allKey = false;
									}
								}
							}
						}
						if (allKey) {
							if (count == 2) {
								int isn = 1000;
								AddScore (isn, new Vector3 (), id);
							} else if (count == 3) {
								int isp = 2000;
								AddScore (isp, new Vector3 (), id);
							} else if (count == 4) {
								int isr = 2500;
								AddScore (isr, new Vector3 (), id);
							}
						}
						if (MatchBlockList.Count > 0) {
							isMatchOccur = true;
						}
						// Two lists follow the same wrapper or NORMAL_NEW rule as above. Each list
						// is queued and resolved by its own UpdateMatchBlocks call before the
						// next.
						if (MatchBlockList.Count == 2) {
							if (MatchBlockList [0].Count < 4 && MatchBlockList [1].Count < 4) {
								yield return StartCoroutine (AddPowerEffectToProperCandy (blockItem, (int)CandyType.NORMAL_WRAPPER, true, MatchBlockList, (int)AdjacentBlast.ADD));
							} else {
								yield return StartCoroutine (AddPowerEffectToProperCandy (blockItem, (int)CandyType.NORMAL_NEW, true, MatchBlockList, (int)AdjacentBlast.ADD));
							}
							isPowerGenerated = true;
							doReSwipe = false;
							foreach (List<BlockManager> block in MatchBlockList) {
								// lastCandyBreak is compared and then overwritten per list, so two
								// lists of the same kind in one swap also set isSameDestroyed.
								if (block[0]._Candy != null) {
									if (lastCandyBreak == int.Parse (block [0]._Candy.name.Substring (6, 1))) {
										isSameDestroyed = true;
									}
									lastCandyBreak = int.Parse (block [0]._Candy.name.Substring (6, 1));
								}
								addToMatchedBlock (block, true, (int)AdjacentBlast.ADD);
								yield return StartCoroutine (UpdateMatchBlocks (0, false));
							}
						} else {
							// For any other number of lists, each list is handled by its length,
							// then queued and resolved one at a time. No lists means nothing
							// happens.
							foreach (List<BlockManager> block in MatchBlockList) {
								switch (block.Count) {
								case 2:
									// The swapped block is appended to a pair so it is queued as
									// three.
									block.Add (blockItem);
									bool positiveAreaMatch = false;
									if (positiveAreas.Count > 0) {
										bool allIn = true;
										foreach (BlockManager row in block) {
											bool singleMatchIn = false;
											foreach (List<BlockManager> matchList in positiveAreas) {
												if (matchList.Contains (row)) {
													singleMatchIn = true;
													break;
												}
											}
											if (!singleMatchIn) {
												allIn = false;
												break;
											}
										}
										if (allIn) {
											positiveAreaMatch = true;
											foreach (BlockManager row in block) {
												Transform positiveAreaParticle = ParticleSpawner.ParticlePool.Spawn ("Positive Area-candy");
												positiveAreaParticle.position = new Vector3 (row._Candy.transform.position.x, row._Candy.transform.position.y, row._Candy.transform.position.z - 1);
											}
											// In a positive area the swapped block is taken out of
											// the list again before the power is added to it, so
											// the list queued below holds only the two other
											// blocks.
											block.Remove (blockItem);
											int powerIndex = -1;
											if (posAreaPowersProb.Count > 0) {
												float rnd = UnityEngine.Random.Range (0, 100);
												for (int k = 0; k < posAreaPowersProb.Count; k++) {
													float sumSoFar = 0f;
													for (int l = k; l >= 0; l--) {
														sumSoFar += posAreaPowersProb [l];
													}
													if (rnd < sumSoFar) {
														powerIndex = k;
														break;
													}
												}
											}
											int powerType = powerIndex != -1 ? posAreaPowersList [powerIndex] : posAreaPowersList.Count > 0 ? posAreaPowersList [UnityEngine.Random.Range (0, posAreaPowersList.Count)] : UnityEngine.Random.Range (1, 5);
											StartCoroutine (blinkPositiveArea (true));
											StartCoroutine (PlayClip (positiveAreaPowerGeneration, 0f));
											yield return StartCoroutine (AddPowerEffectToProperCandy (blockItem, powerType, true, MatchBlockList, (int)AdjacentBlast.ADD));
										}
									}
									if (positiveAreaMatch) {
										AddScore (60, blockItem._Block.position, id);
									} else {
										// With onFireOn the swapped block is likewise taken out
										// and gets a random power from 1 to 4; without it, the
										// match scores 60.
										if (onFireOn) {
											block.Remove (blockItem);
											List<int> powerList = new List<int>(){1,2,3,4};
											ShuffleGenericList (powerList);
											yield return StartCoroutine (AddPowerEffectToProperCandy (blockItem, powerList[0], true, MatchBlockList, (int)AdjacentBlast.ADD));
										} else {
											AddScore (60, blockItem._Block.position, id);
											block.Add (blockItem);
										}
									}
									break;
								case 3:
									// Three in the list gives a power of type TouchSwipeDirection;
									// four gives NORMAL_NEW.
									yield return StartCoroutine (AddPowerEffectToProperCandy (blockItem, TouchSwipeDirection, true, MatchBlockList, (int)AdjacentBlast.ADD));
									isPowerGenerated = true;
									break;
								case 4:
									yield return StartCoroutine (AddPowerEffectToProperCandy (blockItem, (int)CandyType.NORMAL_NEW, true, MatchBlockList, (int)AdjacentBlast.ADD));
									isPowerGenerated = true;
									break;
								default:
									break;
								}
								// Every list, the default case included, clears doReSwipe. The
								// first entry of each list must carry a candy, because its name is
								// read here without a null test.
								doReSwipe = false;
								if (lastCandyBreak == int.Parse (block [0]._Candy.name.Substring (6, 1))) {
									isSameDestroyed = true;
								}
								lastCandyBreak = int.Parse (block [0]._Candy.name.Substring (6, 1));
								addToMatchedBlock (block, true, (int)AdjacentBlast.ADD);
								yield return StartCoroutine (UpdateMatchBlocks (0, false));
							}
						}
					}
				}
				// contPowerCount counts consecutive swaps that made a power. The second such swap
				// scores 200 and the third 400, after which the count resets to 0; a matching swap
				// without a power also resets it. contCandyCount rises while the same kind keeps
				// breaking and wraps from 5 back to 1; otherwise it is set to 1. A swap with no
				// match leaves both unchanged.
				if (isMatchOccur) {
					if (isPowerGenerated) {
						contPowerCount++;
						if (contPowerCount > 1) {
							AddScore (200 * (contPowerCount - 1), Vector3.zero, "-1");
						}
						if (contPowerCount > 2) {
							contPowerCount = 0;
						}
					} else {
						contPowerCount = 0;
					}
					if (isSameDestroyed) {
						contCandyCount++;
						if (contCandyCount > 4) {
							contCandyCount = 1;
						}
					} else {
						contCandyCount = 1;
					}
				}
			}
		}
		// When any column was recorded in affectedColumns, MatchClipFiveRemain plays if moveCount
		// is 5 or less, the moves text is updated, and the columns are cascaded.
		if (affectedColumns.Count > 0) {
			if (GamePlayUI.instance.moveCount < 6) {
				StartCoroutine (PlayClip (MatchClipFiveRemain, 0f));
			}
			updateMovesCountText (true);
			yield return StartCoroutine (CheckAllAffectedColumns (true, false));
		} else {
			// With no column recorded, a doReSwipe that is still true plays the wrong-match clip
			// and swaps the pair back after 0.1 s. The swap-back is started, not awaited, so this
			// coroutine ends at once. Otherwise afterMove takes over.
			if (doReSwipe) {
				StartCoroutine (PlayClip (WrongMatchClip, 0f));
				yield return new WaitForSeconds (0.1f);
				StartCoroutine (SwipeThisCandys (UpdatedBlocks [0], UpdatedBlocks [1], false, false));
			} else {
				StartCoroutine (afterMove (false, true));
			}
		}
	}
} //CLass end
