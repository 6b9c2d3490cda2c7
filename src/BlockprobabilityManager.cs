/*
 * Pairs one block with a list of integers; the list reference is stored as given, not copied.
 */
using UnityEngine;
using System.Collections.Generic;
public class BlockprobabilityManager {
	public BlockManager Block;
	public List<int> ProbabilityMatchIndex;

	public BlockprobabilityManager(BlockManager _Block, List<int> _ProbabilityMatchIndex)
	{
		Block = _Block;
		ProbabilityMatchIndex = _ProbabilityMatchIndex;
	}
}
