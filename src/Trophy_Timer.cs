/*
 * Counts down the tournament's remaining seconds in TrophyTime once per second and broadcasts them
 * as HH:MM:SS through onTrophyTournamentTimerUpdateText. At zero it closes the tournament screen
 * if it is on top, ends the tournament and hides the episode button. Pause and focus callbacks
 * subtract the real time spent away.
 */
using LannoLin.Controllers;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Trophy_Timer : Singleton<Trophy_Timer>
{
	public static event System.Action<string> onTrophyTournamentTimerUpdateText;

	public double TrophyTime;

	float pauseTime;
	float resumeTime;
	bool isPausedCalled;

	public void StartTrophyTimer()
	{
		// Restarting cancels the old repeat so ticks never double up. The first tick runs at once,
		// so every start takes one second off.
		if (IsInvoking("CalculateTimer"))
		{
			CancelInvoke("CalculateTimer");
			InvokeRepeating("CalculateTimer", 0, 1.0f);
		}
		else
		{
			InvokeRepeating("CalculateTimer", 0, 1.0f);
		}
	}

	private void CalculateTimer()
	{
		TrophyTime--;
		UpdateTimer();

		if (TrophyTime <= 0)
		{
			TrophyTime = 0;
			CancelInvoke("CalculateTimer");

			if (onTrophyTournamentTimerUpdateText != null)
			{
				onTrophyTournamentTimerUpdateText(string.Format("{0:00}:{1:00}:{2:00}", 0, 0, 0));
			}

			if (StackManager.Instance.PeekScreen () != null) {
				GameObject currentObject = StackManager.Instance.PeekScreen ();

				if (currentObject.name == "TrophyTournament") {
					StackManager.Instance.OnBackButtonPressed (true);
				}
			}

			UserProfile.instance.EndTrophyTournament ();
			if (EpisodeScreenManager.instance != null) {
				EpisodeScreenManager.instance.btn_TrophyTournament.gameObject.SetActive (false);
			}
		}
	}

	IEnumerator EndTrophyTournament()
	{
		yield return new WaitForSeconds(1);
	}

	private void UpdateTimer()
	{
		if (onTrophyTournamentTimerUpdateText != null)
		{
			// For example, 3725 seconds shows as 01:02:05; hours are not wrapped at 24.
			onTrophyTournamentTimerUpdateText(string.Format("{0:00}:{1:00}:{2:00}",
				(int)TrophyTime / 3600, // HOURS
				((int)TrophyTime % 3600) / 60, // MINUTES
				((int)TrophyTime % 3600) % 60)); // SECONDS
		}
	}

	void OnApplicationPause(bool ispaused)
	{
		if (!ispaused)
		{
			// isPausedCalled pairs one pause mark with one resume, even when both the pause and
			// focus callbacks fire.
			if (isPausedCalled)
			{
				isPausedCalled = false;
				callFromPause(ispaused);
			}
		}
		else if (!isPausedCalled)
		{
			isPausedCalled = true;
			callFromPause(ispaused);
		}
	}

	void OnApplicationFocus(bool focus) 
	{
		if (focus)
		{
			if (isPausedCalled)
			{
				isPausedCalled = false;
				callFromPause(!focus);
			}
		}
		else if (!isPausedCalled)
		{
			isPausedCalled = true;
			callFromPause(!focus);
		}
	}

	private void callFromPause(bool isPause)
	{
		if(!isPause) {
			// Uses whole seconds: pausing at 100.7 and resuming at 160.2 subtracts 160 − 100 = 60.
			// A result at or below zero is clamped on the next tick.
			resumeTime = Mathf.Floor(Time.realtimeSinceStartup);
			TrophyTime -= (resumeTime - pauseTime);
		}else {
			pauseTime = Mathf.Floor(Time.realtimeSinceStartup);
		}
	}
}
