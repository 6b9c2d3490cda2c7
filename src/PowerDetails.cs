/*
 * Holds one power's serializable record. Its constructor requires only the id, count, lock state
 * and coin value, and the remaining parameters default to false or zero.
 */
using System;

[Serializable]
public class PowerDetails
{
	public int          power_id;
	public int          power_count;
	public bool         isLocked;
	public int          coinValue;
	public bool         isUsed;
	public int          UnlockLevelNo;
	public int 			GetFreePowerCount;
	public bool 		isGetFreePower;
	public bool 		isFromDirectPurchase;

	/// <summary>
	/// The argument order differs from the field order: _isGetFreePower comes before
	/// _GetFreePowerCount.
	/// </summary>
	public PowerDetails(int _power_id, int _power_count, bool _isLocked,int _coinValue, bool _isUsed = false,
		int _UnlockLevelNo = 0, bool _isGetFreePower = false, int _GetFreePowerCount = 0 , bool _isFromDirectPurchase = false)
	{
		this.power_id       = _power_id;
		this.power_count    = _power_count;
		this.isLocked       = _isLocked;
		this.coinValue      = _coinValue;
		this.isUsed         = _isUsed;
		this.UnlockLevelNo  = _UnlockLevelNo;
		this.isGetFreePower = _isGetFreePower;
		this.GetFreePowerCount = _GetFreePowerCount;
		this.isFromDirectPurchase = _isFromDirectPurchase;
	}
}
