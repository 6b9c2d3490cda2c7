using System;
using UnityEngine;

/// <summary>
/// Countdown of the player's blast tournament, in seconds, ticking once a second. At zero the
/// tournament is over for the player and TournamentController closes it.
/// </summary>
public class TournamentTimerController : Singleton<TournamentTimerController>
{
	public double TournamentRemainingTime;

	public static event Action<string> OnTournamentTimerUpdateEvent;

	float pauseTime;
	bool isPauseCalled;

	/// <summary>
	/// Cancelling first keeps one repeating tick, so a restart does not double the speed.
	/// </summary>
	public void StartTimer()
	{
		CancelInvoke("CalculateTimer");
		InvokeRepeating("CalculateTimer", 0f, 1f);
	}

	public void StopTimer()
	{
		CancelInvoke("CalculateTimer");
		TournamentRemainingTime = 0;
	}

	void CalculateTimer()
	{
		TournamentRemainingTime -= 1;
		if (TournamentRemainingTime <= 0)
		{
			TournamentRemainingTime = 0;
			CancelInvoke("CalculateTimer");
		}

		if (OnTournamentTimerUpdateEvent != null)
		{
			OnTournamentTimerUpdateEvent(((int)TournamentRemainingTime / 3600).ToString("00") + ":" + ((int)(TournamentRemainingTime % 3600) / 60).ToString("00") + ":" + ((int)(TournamentRemainingTime % 3600) % 60).ToString("00"));
		}

		if (TournamentRemainingTime <= 0 && Singleton<TournamentController>.Instance != null)
		{
			Singleton<TournamentController>.Instance.OnTournamentTimeOver();
		}
	}

	/// <summary>
	/// Invoke ticks do not run while the app is suspended, so the time away is taken off on return.
	/// </summary>
	void OnApplicationPause(bool isPaused)
	{
		if (isPaused && !isPauseCalled)
		{
			isPauseCalled = true;
			pauseTime = Mathf.Floor(Time.realtimeSinceStartup);
		}
		else if (!isPaused && isPauseCalled)
		{
			isPauseCalled = false;
			if (TournamentRemainingTime > 0)
			{
				TournamentRemainingTime = Math.Max(1, TournamentRemainingTime - (Mathf.Floor(Time.realtimeSinceStartup) - pauseTime));
			}
		}
	}
}
