/*
 * Creates one Stick prefab instance between two blocks and records its break settings; _Direction
 * stays 0 until setDirection is called.
 */
using UnityEngine;

public class StickManager {
	public GameObject _Stick;
	public BlockManager _FirstBlock;
	public BlockManager _SecondBlock;
	public bool _Breakable;
	public int _BreakCount;
	public int _Direction;		// 0= vertical >> 1= horizontal		indications

	public StickManager(BlockManager firstBlock, BlockManager secondBlock, bool breakable, Transform itsParents, int breakCount = 1)
	{
		_Stick = (GameObject) Object.Instantiate(Resources.Load("Prefabs/GamePlay/Stick"));
		if(breakable){
			// Only breakable sticks are clamped and restyled: 3 becomes 2, a count of 1 uses the
			// single sprite, and any other count, including 0, uses stickBreakable; an unbreakable
			// stick keeps the prefab's sprite and its breakCount unchanged.
			if(breakCount > 2){
				breakCount = 2;
			}
			if(breakCount == 1){
				_Stick.GetComponent<tk2dSprite>().SetSprite("stickBreakableSingle");
			}else{
				_Stick.GetComponent<tk2dSprite>().SetSprite("stickBreakable");
			}
		}
		// Passing false keeps the prefab's local position, rotation and scale relative to the new
		// parent.
		_Stick.transform.SetParent(itsParents,false);
		_FirstBlock = firstBlock;
		_SecondBlock = secondBlock;
		_Breakable = breakable;
		_BreakCount = breakCount;
	}

	public void setDirection(int direction)
	{
		_Direction = direction;
	}
}
