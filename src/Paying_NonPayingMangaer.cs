/// <summary>
/// Session gate for the paid offers (theme sale): they are offered once the player's session
/// count (SessionManager) has passed DisplaySession.
/// </summary>
public class Paying_NonPayingMangaer
{
	static Paying_NonPayingMangaer _instance;

	public static Paying_NonPayingMangaer instance
	{
		get
		{
			if (_instance == null)
				_instance = new Paying_NonPayingMangaer();
			return _instance;
		}
	}

	/// <summary>The first session is never offered a sale.</summary>
	public int DisplaySession = 1;

	public int Session
	{
		get { return SessionManager.Instance.SessionCount; }
	}
}
