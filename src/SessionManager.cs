using System;
using UnityEngine;

/// <summary>
/// Counts the player's sessions: each launch is a new session, and so is a return to the game
/// after it was paused for longer than the "SessionDuration" setting (minutes, sent by the
/// server; 30 when not set). The count is kept in PlayerPrefs under "SessionCount", and the
/// launches alone under "appLaunchCount", which the ads wait on.
/// </summary>
public class SessionManager : MonoBehaviour
{
	static SessionManager _instance;

	public static SessionManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<SessionManager>();
				if (_instance == null)
					_instance = new GameObject("SessionManager").AddComponent<SessionManager>();
			}
			return _instance;
		}
	}

	public int SessionCount
	{
		get { return PlayerPrefs.GetInt("SessionCount", 0); }
	}

	bool counted;
	DateTime pausedAt;
	bool isPaused;

	void Awake()
	{
		if (_instance != null && _instance != this)
		{
			Destroy(gameObject);
			return;
		}
		_instance = this;
		DontDestroyOnLoad(gameObject);
		if (!counted)
		{
			counted = true;
			PlayerPrefs.SetInt("appLaunchCount", PlayerPrefs.GetInt("appLaunchCount", 0) + 1);
			StartNewSession();
		}
	}

	void StartNewSession()
	{
		PlayerPrefs.SetInt("SessionCount", SessionCount + 1);
		PlayerPrefs.Save();
	}

	void OnApplicationPause(bool paused)
	{
		if (paused)
		{
			isPaused = true;
			pausedAt = DateTime.UtcNow;
		}
		else if (isPaused)
		{
			isPaused = false;
			if ((DateTime.UtcNow - pausedAt).TotalMinutes > PlayerPrefs.GetInt("SessionDuration", 30))
				StartNewSession();
		}
	}
}
