/*
 * Works on the block grid in ccms._BlockList, indexed [row][column]. animateThisCol is a coroutine
 * that sweeps a three-cell highlight along one column by swapping the sprite of each cell's BgBox
 * child. GetAdjacentJellys links every BlockManager to its in-grid neighbours using the block's
 * stored row and column, so it relies on _RowID and _ColumnID matching the block's position in
 * _BlockList. PlayClip plays a sound after a delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class GameProcess : MonoBehaviour {

	/// <summary>
	/// Direction 0 walks rows from TotalRowCount-1 to 0 and restyles only BgBox sprites rotated 180
	/// degrees; any other value walks from row 0 upward and restyles only those at 0 degrees. Cells
	/// of type 0 or 1 are never touched. Each step resets the cell just left to pet, lights the
	/// current cell with petGlow2 and the next one with petGlow1. With 9 rows and both end cells
	/// eligible the coroutine lasts 0.1 + 9×0.1 + 0.1 + 0.1 + 1 = 2.2 seconds.
	/// </summary>
	IEnumerator animateThisCol(int direction,int col)		// direction 0= up to down,1 =  down to up
	{
		float nextTime = 0.1f;
		float newTurnTime = 1f;
		if(direction == 0){
			// The starting cell is lit with petGlow1 one tick before the loop, so it already glows
			// when the first step turns it to petGlow2.
			BlockManager bFirst = ccms._BlockList[ccms.TotalRowCount-1][col];
			if(bFirst._BlockType != 1 && bFirst._BlockType != 0){
				GameObject blk = bFirst._Block.Find ("BgBox(Clone)").gameObject;
				// Rounding absorbs float drift in the stored rotation, so 179.7 still counts as
				// 180.
				if(Mathf.RoundToInt(blk.transform.localEulerAngles.z) == 180){
					blk.GetComponent<tk2dSprite>().spriteId = blk.GetComponent<tk2dSprite>().GetSpriteIdByName("petGlow1");
				}
			}
			yield return new WaitForSeconds (nextTime);
			for(int row = ccms.TotalRowCount-1; row >= 0; row--){
				BlockManager b = ccms._BlockList[row][col];
				BlockManager bBefore = null;
				BlockManager bAfter = null;
				// bAfter is the next cell in walk order (row-1 here) and bBefore the one just
				// left; each is null at a grid edge, so the first and last rows skip the missing
				// side.
				if(row-1 >= 0){
					bAfter = ccms._BlockList[row-1][col];
				}
				if(row+1 < ccms.TotalRowCount){
					bBefore = ccms._BlockList[row+1][col];
				}
				if(bBefore != null && bBefore._BlockType != 1 && bBefore._BlockType != 0){
					GameObject blk = bBefore._Block.Find ("BgBox(Clone)").gameObject;
					if(Mathf.RoundToInt(blk.transform.localEulerAngles.z) == 180){
						blk.GetComponent<tk2dSprite>().spriteId = blk.GetComponent<tk2dSprite>().GetSpriteIdByName("pet");
					}
				}
				if(b._BlockType != 1 && b._BlockType != 0){
					GameObject blk = b._Block.Find ("BgBox(Clone)").gameObject;
					if(Mathf.RoundToInt(blk.transform.localEulerAngles.z) == 180){
						blk.GetComponent<tk2dSprite>().spriteId = blk.GetComponent<tk2dSprite>().GetSpriteIdByName("petGlow2");
					}
				}
				if(bAfter != null && bAfter._BlockType != 1 && bAfter._BlockType != 0){
					GameObject blk = bAfter._Block.Find ("BgBox(Clone)").gameObject;
					if(Mathf.RoundToInt(blk.transform.localEulerAngles.z) == 180){
						blk.GetComponent<tk2dSprite>().spriteId = blk.GetComponent<tk2dSprite>().GetSpriteIdByName("petGlow1");
					}
				}
				yield return new WaitForSeconds (nextTime);
			}
			// The loop never resets the final cell, because no later step treats it as bBefore;
			// this block applies petGlow2 again, waits one tick and then resets it to pet,
			// skipping the extra wait for type 0 or 1.
			BlockManager bLast = ccms._BlockList[0][col];
			if(bLast._BlockType != 1 && bLast._BlockType != 0){
				GameObject blk = bLast._Block.Find ("BgBox(Clone)").gameObject;
				if(Mathf.RoundToInt(blk.transform.localEulerAngles.z) == 180){
					blk.GetComponent<tk2dSprite>().spriteId = blk.GetComponent<tk2dSprite>().GetSpriteIdByName("petGlow2");
				}
				yield return new WaitForSeconds (nextTime);
				if(Mathf.RoundToInt(blk.transform.localEulerAngles.z) == 180){
					blk.GetComponent<tk2dSprite>().spriteId = blk.GetComponent<tk2dSprite>().GetSpriteIdByName("pet");
				}
			}
			yield return new WaitForSeconds (nextTime);
		}else{
			// Mirrors the first branch: the walk starts at row 0 and checks for a 0-degree
			// rotation instead of 180.
			BlockManager bFirst = ccms._BlockList[0][col];
			if(bFirst._BlockType != 1 && bFirst._BlockType != 0){
				GameObject blk = bFirst._Block.Find ("BgBox(Clone)").gameObject;
				// A rotation that rounds to 360 instead of 0 does not match here, so such a cell
				// keeps its sprite.
				if(Mathf.RoundToInt(blk.transform.localEulerAngles.z) == 0){
					blk.GetComponent<tk2dSprite>().spriteId = blk.GetComponent<tk2dSprite>().GetSpriteIdByName("petGlow1");
				}
			}
			yield return new WaitForSeconds (nextTime);
			for(int row = 0; row < ccms.TotalRowCount; row++){
				BlockManager b = ccms._BlockList[row][col];
				BlockManager bBefore = null;
				BlockManager bAfter = null;
				if(row+1 < ccms.TotalRowCount){
					bAfter = ccms._BlockList[row+1][col];
				}
				if(row-1 >= 0){
					bBefore = ccms._BlockList[row-1][col];
				}
				if(bBefore != null && bBefore._BlockType != 1 && bBefore._BlockType != 0){
					GameObject blk = bBefore._Block.Find ("BgBox(Clone)").gameObject;
					if(Mathf.RoundToInt(blk.transform.localEulerAngles.z) == 0){
						blk.GetComponent<tk2dSprite>().spriteId = blk.GetComponent<tk2dSprite>().GetSpriteIdByName("pet");
					}
				}
				if(b._BlockType != 1 && b._BlockType != 0){
					GameObject blk = b._Block.Find ("BgBox(Clone)").gameObject;
					if(Mathf.RoundToInt(blk.transform.localEulerAngles.z) == 0){
						blk.GetComponent<tk2dSprite>().spriteId = blk.GetComponent<tk2dSprite>().GetSpriteIdByName("petGlow2");
					}
				}
				if(bAfter != null && bAfter._BlockType != 1 && bAfter._BlockType != 0){
					GameObject blk = bAfter._Block.Find ("BgBox(Clone)").gameObject;
					if(Mathf.RoundToInt(blk.transform.localEulerAngles.z) == 0){
						blk.GetComponent<tk2dSprite>().spriteId = blk.GetComponent<tk2dSprite>().GetSpriteIdByName("petGlow1");
					}
				}
				yield return new WaitForSeconds (nextTime);
			}
			BlockManager bLast = ccms._BlockList[ccms.TotalRowCount-1][col];
			if(bLast._BlockType != 1 && bLast._BlockType != 0){
				GameObject blk = bLast._Block.Find ("BgBox(Clone)").gameObject;
				if(Mathf.RoundToInt(blk.transform.localEulerAngles.z) == 0){
					blk.GetComponent<tk2dSprite>().spriteId = blk.GetComponent<tk2dSprite>().GetSpriteIdByName("petGlow2");
				}
				yield return new WaitForSeconds (nextTime);
				if(Mathf.RoundToInt(blk.transform.localEulerAngles.z) == 0){
					blk.GetComponent<tk2dSprite>().spriteId = blk.GetComponent<tk2dSprite>().GetSpriteIdByName("pet");
				}
			}
			yield return new WaitForSeconds (nextTime);
		}
		// The closing one-second pause belongs to the coroutine, so a caller that yields on it
		// waits for this too.
		yield return new WaitForSeconds (newTurnTime);
	}

	/// <summary>
	/// Each call appends orthogonal neighbours to _AdjacentBlocks, so calling it again on the same
	/// grid adds them a second time; the diagonal fields are only overwritten.
	/// </summary>
	void GetAdjacentJellys()
	{
		foreach (List<BlockManager> blockRow in ccms._BlockList)
		{
			foreach(BlockManager block in blockRow)
			{
				// x == Clamp(x, 0, max) holds only when x already lies in 0..max, so this is an
				// in-range test; in a 9-row grid, row 8 gives 9 against a clamped 8 and gets no
				// RowID+1 neighbours.
				if((block._RowID+1) == Mathf.Clamp((block._RowID+1),0,ccms.TotalRowCount-1))
				{
					if((block._ColumnID-1) == Mathf.Clamp((block._ColumnID-1),0,ccms.TotalColumnCount-1))
						block._LeftDownAdjacentBlock = ccms._BlockList[block._RowID+1][block._ColumnID-1];

					if((block._ColumnID+1) == Mathf.Clamp((block._ColumnID+1),0,ccms.TotalColumnCount-1))
						block._RightDownAdjacentBlock = ccms._BlockList[block._RowID+1][block._ColumnID+1];
				}

				if((block._RowID-1) == Mathf.Clamp((block._RowID-1),0,ccms.TotalRowCount-1))
				{
					if((block._ColumnID-1) == Mathf.Clamp((block._ColumnID-1),0,ccms.TotalColumnCount-1))
						block._LeftUpperAdjacentBlock = ccms._BlockList[block._RowID-1][block._ColumnID-1];

					if((block._ColumnID+1) == Mathf.Clamp((block._ColumnID+1),0,ccms.TotalColumnCount-1))
						block._RightUpperAdjacentBlock = ccms._BlockList[block._RowID-1][block._ColumnID+1];
				}
				// Column 0 gets only its right neighbour and the last column only its left; in a
				// one-column grid column 0 takes the first branch, its right-hand check fails, and
				// no horizontal link is made.
				if(block._ColumnID == 0)
				{
					if((block._ColumnID+1) == Mathf.Clamp((block._ColumnID+1),0,ccms.TotalColumnCount-1))
						block.initRightAdjacentBlock(ccms._BlockList[block._RowID][block._ColumnID+1]);
				}
				else if(block._ColumnID == ccms.TotalColumnCount-1)
				{
					if((block._ColumnID-1) == Mathf.Clamp((block._ColumnID-1),0,ccms.TotalColumnCount-1))
						block.initLeftAdjacentBlock(ccms._BlockList[block._RowID][block._ColumnID-1]);
				}
				else
				{
					if((block._ColumnID-1) == Mathf.Clamp((block._ColumnID-1),0,ccms.TotalColumnCount-1))
						block.initLeftAdjacentBlock(ccms._BlockList[block._RowID][block._ColumnID-1]);
					
					if((block._ColumnID+1) == Mathf.Clamp((block._ColumnID+1),0,ccms.TotalColumnCount-1))
						block.initRightAdjacentBlock(ccms._BlockList[block._RowID][block._ColumnID+1]);
				}
				// Rows follow the same pattern; for a middle cell the list ends up ordered left,
				// right, RowID+1, RowID-1.
				if(block._RowID == 0)
				{
					if((block._RowID+1) == Mathf.Clamp((block._RowID+1),0,ccms.TotalRowCount-1))
						block.initDownAdjacentBlock(ccms._BlockList[block._RowID+1][block._ColumnID]);
				}
				else if(block._RowID == ccms.TotalRowCount-1)
				{
					if((block._RowID-1) == Mathf.Clamp((block._RowID-1),0,ccms.TotalRowCount-1))
						block.initUpAdjacentBlock(ccms._BlockList[block._RowID-1][block._ColumnID]);
				}
				else
				{
					if((block._RowID+1) == Mathf.Clamp((block._RowID+1),0,ccms.TotalRowCount-1))
						block.initDownAdjacentBlock(ccms._BlockList[block._RowID+1][block._ColumnID]);
					
					if((block._RowID-1) == Mathf.Clamp((block._RowID-1),0,ccms.TotalRowCount-1))
						block.initUpAdjacentBlock(ccms._BlockList[block._RowID-1][block._ColumnID]);
				}
			}
		}
	}
	/// <summary>
	/// The sound setting is read once before the delay, so turning sound off during the wait does
	/// not cancel the clip; PlayOneShot lets it overlap whatever the shared AudioSource is already
	/// playing.
	/// </summary>
	IEnumerator PlayClip(AudioClip CurrentClip, float Delay)
	{
		if (!LannoLin.Controllers.AudioManager.isSoundEnabled)
			yield break;
		yield return new WaitForSeconds(Delay);
		GamePlayUI.instance.GetComponent<AudioSource>().PlayOneShot(CurrentClip);
	}
}
