/// <summary>
/// Remembers whether a connect (login) dialog is on screen, so the main menu's buttons ignore
/// taps until it is closed.
/// </summary>
public class FrequencyManager
{
	static FrequencyManager _instance;

	public static FrequencyManager instance
	{
		get
		{
			if (_instance == null)
				_instance = new FrequencyManager();
			return _instance;
		}
	}

	public bool isConnectDialogOpen;
}
