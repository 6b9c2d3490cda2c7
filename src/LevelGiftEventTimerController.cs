using UnityEngine;
using System;

/// <summary>
/// Counts the level gift event down once a second and sends the remaining time as hh:mm:ss; at
/// zero it flags the event's closing screen (unless a gift reward is still pending) and tells
/// LevelGiftEventController the timer stopped.
/// </summary>
public class LevelGiftEventTimerController : Singleton<LevelGiftEventTimerController>
{
	public double RemainingTime;
	private float pauseTime;
	private float resumeTime;
	private bool isPauseCalled;
	private bool wasTicking;
	public static event Action<string> OnLevelGiftTimerUpdateEvent;

	public void StartTimer()
	{
		if (IsInvoking("CalculateTimer"))
		{
			CancelInvoke("CalculateTimer");
			InvokeRepeating("CalculateTimer", 0f, 1f);
		}
		else
		{
			InvokeRepeating("CalculateTimer", 0f, 1f);
		}
	}

	private void CalculateTimer()
	{
		RemainingTime -= 1;
		UpdateTimer();
		if (RemainingTime <= 0)
		{
			RemainingTime = 0;
			CancelInvoke("CalculateTimer");
			if (OnLevelGiftTimerUpdateEvent != null)
			{
				OnLevelGiftTimerUpdateEvent.Invoke("00:00:00");
			}
			if (Singleton<LevelGiftEventController>.Instance != null)
			{
				if (Singleton<LevelGiftEventController>.Instance.lstLevelGiftDetails.Count > 0 && !Singleton<LevelGiftEventController>.Instance.doShowRewardScreen)
				{
					Singleton<LevelGiftEventController>.Instance.doShowCloseScreen = true;
				}
				Singleton<LevelGiftEventController>.Instance.OnTimerStopped();
			}
		}
	}

	private void UpdateTimer()
	{
		if (OnLevelGiftTimerUpdateEvent != null)
		{
			OnLevelGiftTimerUpdateEvent.Invoke(((int)RemainingTime / 3600).ToString("00") + ":" + ((int)(RemainingTime % 3600) / 60).ToString("00") + ":" + ((int)(RemainingTime % 3600) % 60).ToString("00"));
		}
	}

	private void OnApplicationFocus(bool focus)
	{
		if (focus)
		{
			if (isPauseCalled)
			{
				isPauseCalled = false;
				CallFromPause(!focus);
			}
		}
		else
		{
			if (!isPauseCalled)
			{
				isPauseCalled = true;
				CallFromPause(!focus);
			}
		}
	}

	void OnApplicationPause(bool ispaused)
	{
		if (!ispaused)
		{
			if (isPauseCalled)
			{
				isPauseCalled = false;
				CallFromPause(ispaused);
			}
		}
		else
		{
			if (!isPauseCalled)
			{
				isPauseCalled = true;
				CallFromPause(ispaused);
			}
		}
	}

	/// <summary>
	/// Ticks do not run while the app is suspended, so the time away is taken off on resume.
	/// </summary>
	void CallFromPause(bool IsPaused)
	{
		if (IsPaused)
		{
			wasTicking = IsInvoking("CalculateTimer");
			CancelInvoke("CalculateTimer");
			pauseTime = Mathf.Floor(Time.realtimeSinceStartup);
		}
		else
		{
			resumeTime = Mathf.Floor(Time.realtimeSinceStartup);
			RemainingTime -= (resumeTime - pauseTime);
			if (wasTicking)
				InvokeRepeating("CalculateTimer", 1f, 1f);
		}
	}
}
