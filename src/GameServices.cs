using System;
using UnityEngine;

/// <summary>
/// Google Play Games sign-in and achievements through Unity's Social API. Sign-in starts only from
/// the settings screen (its Google and achievements buttons).
/// </summary>
public class GameServices : MonoBehaviour
{
	private static GameServices _instance;

	public static GameServices instance
	{
		get
		{
			if (_instance == null) _instance = FindObjectOfType<GameServices>();
			return _instance;
		}
	}

	/// <summary>Raised with the answer of each sign-in.</summary>
	public static event Action<bool> AuthenticationResult;
	/// <summary>Raised after a sign-out, with the state left (not signed in).</summary>
	public static event Action<bool> onSignOut;

	// LevelComplete unlocks 1 at level 25, 2 at level 100 and 3 at level 50.
	private static readonly string[] achievementIds = { "achievement_level_25", "achievement_level_100", "achievement_level_50" };

	void Awake()
	{
		_instance = this;
	}

	public bool IsuserSignedIn()
	{
		return Social.localUser.authenticated;
	}

	public void AuthenticateGameServices()
	{
		Social.localUser.Authenticate(success =>
		{
			if (AuthenticationResult != null)
				AuthenticationResult(success);
		});
	}

	public void LogOutFromGameServices()
	{
		((UnityEngine.SocialPlatforms.Impl.LocalUser)Social.localUser).SetAuthenticated(false);
		if (onSignOut != null)
			onSignOut(false);
	}

	public void UnlockAchievements(int achievementNo)
	{
		if (!IsuserSignedIn() || achievementNo < 1 || achievementNo > achievementIds.Length)
			return;
		string id = achievementIds[achievementNo - 1];
		Social.ReportProgress(id, 100.0, success => Debug.Log("Achievement " + id + (success ? " unlocked" : " not reported")));
	}

	public void ShowAchievementsScreen()
	{
		Social.ShowAchievementsUI();
	}
}
