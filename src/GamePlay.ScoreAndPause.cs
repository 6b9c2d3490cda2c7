/*
 * Implements frog-attack board moves, infection spread, scoring and the pause and power-button
 * controls for the GamePlay component. availableAdjecents gathers a block's orthogonal and
 * diagonal neighbours of types 42 through 47 and filters them by candy tag. setDirectionText
 * labels which neighbour a target is with a code from "1" to "8". SwipeRock moves the frog candy
 * between two blocks, recycles the displaced candy, refills the vacated block and records the
 * touched columns and blocks in affectedColumns and affectedBlockTemp. InfectBlocks grows
 * InfectedBlocks by at most one block per call, and AddScore scales points by the fire and power
 * multipliers before updating levelScore and the star bar.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GoogleMobileAds.Api;
using Facebook.Unity;
using DG.Tweening;
using LannoLin;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
 
public partial class GamePlay : MonoBehaviour {
	
	/// <summary>
	/// Static, so one value is shared by every GamePlay instance; it starts at 1.
	/// </summary>
	public static float TimeDecreaseFactor = 1f;
	
	/// <summary>
	/// Testing purpose method for finding block adjacency.
	/// </summary>
	private void setDirectionText(BlockManager b, BlockManager target, TextMesh dirTxt) {
		// Checks run in a fixed order and the first matching neighbour wins; if target is not
		// adjacent, dirTxt keeps its previous text.
		if (b._DownAdjacentBlock != null && b._DownAdjacentBlock.Equals(target)) {
			dirTxt.text = "1";
		}
		else if (b._UpAdjacentBlock != null && b._UpAdjacentBlock.Equals(target)) {
			dirTxt.text = "2";
		}
		else if (b._LeftAdjacentBlock != null && b._LeftAdjacentBlock.Equals(target)) {
			dirTxt.text = "3";
		}
		else if (b._RightAdjacentBlock != null && b._RightAdjacentBlock.Equals(target)) {
			dirTxt.text = "4";
		}
		else if (b._LeftUpperAdjacentBlock != null && b._LeftUpperAdjacentBlock.Equals(target)) {
			dirTxt.text = "5";
		}
		else if (b._RightUpperAdjacentBlock != null && b._RightUpperAdjacentBlock.Equals(target)) {
			dirTxt.text = "6";
		}
		else if (b._RightDownAdjacentBlock != null && b._RightDownAdjacentBlock.Equals(target)) {
			dirTxt.text = "7";
		}
		else if (b._LeftDownAdjacentBlock != null && b._LeftDownAdjacentBlock.Equals(target)) {
			dirTxt.text = "8";
		}
	}


	/// <summary>
	/// List of endangered Adjacent blocks.
	/// </summary>
	private List<BlockManager> availableAdjecents(BlockManager b, List<string> notEatable) {
		// Copies _AdjacentBlocks so the diagonal additions and the shuffle below leave the block's
		// own list untouched.
		List<BlockManager> list = new List<BlockManager>(b._AdjacentBlocks);
		
		if (b._LeftUpperAdjacentBlock != null) {
			list.Add (b._LeftUpperAdjacentBlock);
		}
		if (b._RightUpperAdjacentBlock != null) {
			list.Add (b._RightUpperAdjacentBlock);
		}
		if (b._LeftDownAdjacentBlock != null) {
			list.Add (b._LeftDownAdjacentBlock);
		}
		if (b._RightDownAdjacentBlock != null) {
			list.Add (b._RightDownAdjacentBlock);
		}
		
		ShuffleGenericList<BlockManager>(list);
		
		List<BlockManager> targetList = new List<BlockManager>();
		
		foreach (var i in list) {
			// Keeps only blocks of types 42 through 47 that hold a candy whose tag is not in
			// notEatable, in shuffled order; an empty notEatable admits every such candy.
			if (i._BlockType > 41 && i._BlockType < 48) {
				if (i._Candy != null) {
					bool allowed = !notEatable.Contains(i._Candy.tag);
					if (allowed) {
						targetList.Add(i);
					}
				}
			}
		}
		return targetList;
	}
	
	/// <summary>
	/// For FrogAttack Swipe. Rock Swipe Animation
	/// </summary>
	public IEnumerator SwipeRock(BlockManager startBlock, BlockManager endBlock, string dir, int id = 0) {
		// This coroutine does not set canBeSwiped back to true.
		canBeSwiped = false;
		
		startBlock._Candy.transform.localPosition = new Vector3(startBlock._Candy.transform.localPosition.x, startBlock._Candy.transform.localPosition.y, -0.0002f);
		GameObject frog = startBlock._Candy;
		
		// Only id 0 plays the scale-up, jump and face animations and the later waits of 0.5 s
		// each; other ids finish without yielding.
		if (id == 0) {
			iTween.ScaleTo(frog, iTween.Hash( "x", 1.4f, "y", 1.4f, "time", 0.5f, "easeType", iTween.EaseType.easeOutCirc));
			
			if (frog.transform.Find("Frog_Spring")) {
				frog.transform.Find("Frog_Spring").GetComponent<s_frogAnimation>().StartJumpAnimation();
				frog.transform.Find("Frog_Spring").GetComponent<s_frogAnimation>().StartCoroutine("StartJumpOverAnimation", 0.8f);
				StartCoroutine("StartFaceAnimation_Frog");
			}
		}
		MoveObjectToBlock(startBlock._Candy, endBlock, 1);
		
		// The candy already on endBlock is detached and recycled, and its column is added to
		// affectedColumns once.
		GameObject _TempCandy2 = endBlock._Candy;
		
		if (endBlock._Candy != null) {
			endBlock._Candy = null;
			
			if (_TempCandy2 != null) {
				StartCoroutine(RecycleThisCandy(_TempCandy2));
			}
			
			if (!affectedColumns.Contains(endBlock._ColumnID)) {
				affectedColumns.Add(endBlock._ColumnID);
			}
		}
		
		
		// After the swap endBlock holds the frog and startBlock holds null, because
		// endBlock._Candy was cleared above.
		GameObject _TempCandy = startBlock._Candy;
		startBlock._Candy = endBlock._Candy;
		endBlock._Candy = _TempCandy;
		
		// dir is matched against the same codes setDirectionText writes: "2" for up, "5" and "6"
		// for the upper diagonals.
		if (dir == "2") {
			
			// If the block above the frog's new spot is of type 42 through 47, the candy in row
			// _RowID-1 of the start column slides into the emptied startBlock and the references
			// swap; at row 0 or otherwise, startBlock is filled from the side.
			if (endBlock._RowID>0) {
				if (endBlock._UpAdjacentBlock._BlockType>41 && endBlock._UpAdjacentBlock._BlockType<48) {
					
					BlockManager BlkMng = _BlockList[endBlock._RowID-1][startBlock._ColumnID];
					
					MoveObjectToBlock(BlkMng._Candy, startBlock, 0.4f,0);
					
					GameObject _TempCandyt = BlkMng._Candy;
					BlkMng._Candy = startBlock._Candy;
					startBlock._Candy = _TempCandyt;
					
				}
				else {
					AddNewCandySideFill(startBlock);
				}
			}
			else {
				AddNewCandySideFill(startBlock);
			}
		}
		else if(dir == "5" || dir == "6") {
			
			// For an upper-diagonal jump, startBlock is side-filled only when the block above it
			// is of type 41 or less, 48 or 49; otherwise nothing here refills it.
			if (startBlock._UpAdjacentBlock._BlockType<=41 || startBlock._UpAdjacentBlock._BlockType==48 || startBlock._UpAdjacentBlock._BlockType==49) {
				AddNewCandySideFill(startBlock);
			}
		}
		
		if (!frogJumpCalled)
			frogJumpCalled = true;
		
		
		if (id == 0) {
			yield return new WaitForSeconds(0.5f);
			
			iTween.ScaleTo(frog, iTween.Hash( "x", 1f, "y", 1f, "time", 0.9f, "easeType", iTween.EaseType.easeOutBounce));
			
			yield return new WaitForSeconds(0.5f);
		}
		// Each block is recorded once, after any animation wait.
		if (!affectedBlockTemp.Contains(startBlock))
			affectedBlockTemp.Add(startBlock);
		if (!affectedBlockTemp.Contains(endBlock))
			affectedBlockTemp.Add(endBlock);
	}
	
	/// <summary>
	/// To simulate Dispersecandy disease for FrogAttack candy swipe.
	/// </summary>
	public void InfectBlocks() {
		BlockManager blockChoice = null;
		
		// Shuffling InfectedBlocks and each neighbour list in place makes both source and target
		// random, and changes the stored order of those lists.
		ShuffleGenericList<BlockManager>(InfectedBlocks);
		
		bool escape = false;
		foreach (var i in InfectedBlocks) {
			ShuffleGenericList<BlockManager>(i._AdjacentBlocks);
			foreach (var j in i._AdjacentBlocks) {
				// A neighbour qualifies when it is of type 42 through 47 and is either empty or
				// holds a candy tagged "0"; the first one found ends both loops.
				if (j._BlockType > 41 && j._BlockType < 48) {
					if (j._Candy != null && j._Candy.tag == "0") {
						blockChoice = j;
						escape = true;
						break;
						
					}
					else if (j._Candy == null) {
						blockChoice = j;
						escape = true;
						break;
					}
				}
			}
			if (escape) break;
		}
		
		// If no neighbour qualifies, nothing changes; otherwise the block shows the infected
		// sprite and its type is remapped, for example 42 becomes 18 and 47 becomes 38.
		if (blockChoice != null) {
			blockChoice._BlockOuterSprite.spriteId = blockChoice._BlockOuterSprite.GetSpriteIdByName("InfectedColoredBlock");
			blockChoice._BlockOuterSprite.color = new Color(1,1,1,1);
			blockChoice._BlockOuterSprite.gameObject.SetActive(true);
			
			switch (blockChoice._BlockType) {
			case 42:
				blockChoice._BlockType = 18;
				break;
			case 43:
				blockChoice._BlockType = 19;
				break;
			case 44:
				blockChoice._BlockType = 36;
				break;
			case 45:
				blockChoice._BlockType = 37;
				break;
			case 46:
				blockChoice._BlockType = 20;
				break;
			case 47:
				blockChoice._BlockType = 38;
				break;
			}
			
			// Added after both loops have finished, since adding to InfectedBlocks while
			// enumerating it would throw.
			InfectedBlocks.Add(blockChoice);
		}
	}
	
	/// <summary>
	/// Scoring by game play.
	/// </summary>
	/// <param name="addition">Amount to add on level score.</param>
	/// <param name="pos">Position of block where this score was added. Default is (0,0,0).</param>
	/// <param name="colorId">Color of pos block.</param>
	public void AddScore(int addition, Vector3 pos = default(Vector3), string colorId = "-1") {
		// Example: addition 10 with onFireOn and powerUseMultiplier 2 gives 10 * 5 * 2 = 100 added
		// to levelScore.
		int mult = 1;
		if (onFireOn) {
			mult = 5;
		}
		
		addition = addition * mult * powerUseMultiplier;
		levelScore = levelScore + addition;

		// A popup is shown only for a non-default pos, so a block at exactly (0,0,0) gets none;
		// int.TryParse gives -1 for the default colorId and 0 for non-numeric text.
		if (pos != default(Vector3)) {
			int _color = -1;
			int.TryParse (colorId, out _color);
			scoreAnim (addition.ToString(), pos, _color);
		}

		// The score text is written only when GameEditor.withCreator is set, while the star bar is
		// updated on every call.
		if(GameEditor.withCreator){
			GamePlayUI.instance.txtLevelScore.text = levelScore.ToString();
		}
		starBarFill();
	}

	/// <summary>
	/// Toggles the pause menu when input is allowed.
	/// </summary>
	/// <param name="pauseBtn">Pause button.</param>
	public void CallPauseGame(Transform pauseBtn){
		// Does nothing unless input is allowed, a swipe is possible, no power, pause or help is
		// active, and onFireOn is off.
		if(InputController.canInput && canBeSwiped && !GamePlayUI.instance.isPowerInUse  && !GamePlayUI.instance.isGamePaused && !GamePlayUI.instance.isHelpOnScreen)
		{
			
			if (!onFireOn) {
				InputController.instance.DisableInputForDelay(0.5f);
				GameUIController.instance.OnButtonTap(pauseBtn, true);
				if(pauseBtn != null){
					InputController.instance.AddButtonTouchEffect(pauseBtn);
				}
				// Input is disabled for 0.5 s and then for 1 s around the button tap, and showGUI
				// is flipped on each accepted call.
				InputController.instance.DisableInputForDelay(1f);
				if (gameProcess.showGUI) {
					gameProcess.showGUI = false;
					
					
				}
				else {
					gameProcess.showGUI = true;
				}
			}
		}
		
	}

	public void StartHighlightingPower()
	{
		GameObject buttonPower = GamePlayUI.instance.PowerPanel.transform.Find("btn2").gameObject;
		// A highLightPower component is added to PowerPanel's "btn2" only if none is attached, so
		// repeated calls do not stack.
		if(buttonPower.transform != null && buttonPower.GetComponent<highLightPower>() == null){
			buttonPower.AddComponent<highLightPower>();
		}
	}

	public void StopHighlightingPower()
	{
		GameObject buttonPower = GamePlayUI.instance.PowerPanel.transform.Find("btn2").gameObject;
		// Removes the highlight only when one is attached, so a call with no highlight does
		// nothing.
		if(buttonPower.transform != null && buttonPower.GetComponent<highLightPower>() != null){
			Destroy (buttonPower.GetComponent<highLightPower>());
		}
	}
	
}

/// <summary>
/// Holds a candy object, the transform given as ordObj, and an optional block that defaults to
/// null.
/// </summary>
class collectCandyComplete {
    public GameObject candySmall;
    public Transform targetObj;
    public BlockManager blk;
    
    public collectCandyComplete(GameObject candySmall, Transform ordObj, BlockManager blk = null)
    {
        this.candySmall = candySmall;
        this.targetObj = ordObj;
        this.blk = blk;
    }
}
