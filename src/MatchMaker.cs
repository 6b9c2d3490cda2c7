/*
 * Stores two blocks and a list of blocks; the constructor keeps the passed list itself, so later
 * changes to that list show here.
 */
using UnityEngine;
using System.Collections.Generic;

public class MatchMaker {
	public BlockManager CurrentBlock;
	public BlockManager SwapingBlock;
	public List<BlockManager> MatchingBlocks = new List<BlockManager>();
	public MatchMaker(BlockManager _CurrentBlock, BlockManager _SwapingBlock, List<BlockManager> _MatchingBlocks)
	{
		CurrentBlock = _CurrentBlock;
		SwapingBlock = _SwapingBlock;
		MatchingBlocks = _MatchingBlocks;
	}
}
