/// <summary>
/// A power and how many of it the player holds (UserProfile.GetPowerDetails).
/// </summary>
public class PowerData
{
	public int _powerId;
	public int _powerCount;

	public PowerData(int powerId, int powerCount)
	{
		_powerId = powerId;
		_powerCount = powerCount;
	}
}
