/*
 * Represents one grid cell: its transform, candy object, row and column, two sprites and a type
 * number, plus links to up to eight neighbouring cells that other code fills in. The four
 * orthogonal links are set through the init methods, which also append to _AdjacentBlocks; the
 * diagonal fields are assigned directly and stay out of that list.
 */
using UnityEngine;
using System.Collections.Generic;

public class BlockManager {

	public BlockManager _LeftDownAdjacentBlock;
	public BlockManager _LeftUpperAdjacentBlock;
	public BlockManager _RightUpperAdjacentBlock;
	public BlockManager _RightDownAdjacentBlock;
	public BlockManager _UpAdjacentBlock;
	public BlockManager _DownAdjacentBlock;
	public BlockManager _RightAdjacentBlock;
	public BlockManager _LeftAdjacentBlock;
	public int _CurrentTurn;
	public GameObject _Candy;
	public List<int> _PossibleMoves = new List<int>();
	public List<BlockManager> _AdjacentBlocks = new List<BlockManager>();
	public Transform _Block;
	public int _RowID;
	public int _ColumnID;
	public tk2dSprite _BlockOuterSprite;
	public tk2dSprite _BlockInnerSprite;
	public int _BlockType;
	public BlockManager(Transform Block,GameObject Candy,int RowId, int ColumnId, tk2dSprite BlockOuterJelly, tk2dSprite BlockInnerJelly, int BlockType)
	{
		_Block = Block;
		_Candy = Candy;
		_RowID = RowId;
		_BlockOuterSprite = BlockInnerJelly;
		_BlockInnerSprite = BlockOuterJelly;
		_ColumnID = ColumnId;
		_BlockType = BlockType;
		// Random.Range with int arguments excludes the upper bound, so each cell starts with 0 or
		// 1.
		_CurrentTurn = Random.Range(0, 2);
	}

	public void AddParticleEffect()
	{
		// Calls Emit once on the ParticleEmitter of each direct child of the DetroyEffect child;
		// Find returns null if that child is missing.
		foreach (Transform child in _Block.Find("DetroyEffect"))
		{
			child.GetComponent<ParticleEmitter>().Emit();
		}
	}

	public	void initUpAdjacentBlock(BlockManager b)
	{
		_UpAdjacentBlock = b;
		_AdjacentBlocks.Add(b);
	}

	public void initDownAdjacentBlock(BlockManager b)
	{
		_DownAdjacentBlock = b;
		_AdjacentBlocks.Add(b);
	}

	public	void initLeftAdjacentBlock(BlockManager b)
	{
		_LeftAdjacentBlock = b;
		_AdjacentBlocks.Add(b);
	}

	public	void initRightAdjacentBlock(BlockManager b)
	{
		_RightAdjacentBlock = b;
		_AdjacentBlocks.Add(b);
	}
}       
