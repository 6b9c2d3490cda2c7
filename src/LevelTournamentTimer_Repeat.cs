/*
 * Counts a tournament's repeat period down in whole seconds and broadcasts each value as an
 * HH:MM:SS string through a static event. StartTimer_Repeat schedules CalculateTimer once per
 * second. When the count reaches zero it stops, sends "00:00:00", clears the LevelTournamentPopup
 * pref and reinitialises the tournament. Focus and pause callbacks both funnel into CallFromPause,
 * which stops ticking while the app is suspended and subtracts the elapsed seconds on return.
 */
using System;
using UnityEngine;

public class LevelTournamentTimer_Repeat : Singleton<LevelTournamentTimer_Repeat>
{
    public double RemainingTime_Repeat;
    float pauseTime, resumeTime;
    bool isPauseCalled;
    bool wasTicking;
    public static event Action<string> OnLevelTournamentRepeatModeTimerUpdateEvent;

    /// <summary>
    /// Cancelling first keeps two schedules from running at once; the zero delay makes the first
    /// tick, and its one second decrement, happen immediately.
    /// </summary>
    public void StartTimer_Repeat()
    {
        if (IsInvoking("CalculateTimer"))
        {
            CancelInvoke("CalculateTimer");
            InvokeRepeating("CalculateTimer", 0.0f, 1.0f);
        }
        else
        {
            InvokeRepeating("CalculateTimer", 0.0f, 1.0f);
        }
    }

    void CalculateTimer()
    {
        RemainingTime_Repeat--;

        UpdateTimer();

        if (RemainingTime_Repeat <= 0)
        {
            RemainingTime_Repeat = 0;
            CancelInvoke("CalculateTimer");
            if (OnLevelTournamentRepeatModeTimerUpdateEvent != null)
                OnLevelTournamentRepeatModeTimerUpdateEvent("00:00:00");
            if (Singleton<LevelTournamentManager>.Instance != null)
            {
                Debug.Log("is Delete LevelTournamentPopup");
                PlayerPrefs.DeleteKey("LevelTournamentPopup");
                Singleton<LevelTournamentManager>.Instance.InitLevelTournament();
            }
        }
    }

    /// <summary>
    /// Integer hours, minutes and seconds padded to two digits; for example 3725 seconds gives
    /// 3725/3600 = 1, 125/60 = 2 and 125%60 = 5, so "01:02:05".
    /// </summary>
    void UpdateTimer()
    {
        if (OnLevelTournamentRepeatModeTimerUpdateEvent != null)
            OnLevelTournamentRepeatModeTimerUpdateEvent(((int)RemainingTime_Repeat / 3600).ToString("00") + ":" + ((int)(RemainingTime_Repeat % 3600) / 60).ToString("00") + ":" + ((int)(RemainingTime_Repeat % 3600) % 60).ToString("00"));
    }

    /// <summary>
    /// Losing focus and pausing can both fire, so isPauseCalled lets only the first of them record
    /// the pause and only one resume apply the elapsed time.
    /// </summary>
    void OnApplicationFocus(bool focus)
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
            if (isPauseCalled == false)
            {
                isPauseCalled = true;

                CallFromPause(!focus);
            }
        }
    }

    void OnApplicationPause(bool ispaused)
    {
        if (ispaused)
        {
            if (isPauseCalled == false)
            {
                isPauseCalled = true;

                CallFromPause(ispaused);
            }
        }
        else
        {
            if (isPauseCalled)
            {
                isPauseCalled = false;

                CallFromPause(ispaused);
            }
        }
    }

    void CallFromPause(bool IsPaused)
    {
        if (IsPaused)
        {
            // Remembered so that resuming restarts the countdown only if it was running, not one
            // that had finished or never started.
            wasTicking = IsInvoking("CalculateTimer");
            CancelInvoke("CalculateTimer");
            pauseTime = Mathf.Floor(Time.realtimeSinceStartup);
        }
        else
        {
            resumeTime = Mathf.Floor(Time.realtimeSinceStartup);

            // Time spent suspended is taken off because the repeating invoke is stopped while
            // paused or unfocused, e.g. pause at 100 and resume at 160 removes 60 seconds.
            RemainingTime_Repeat -= resumeTime - pauseTime;

            if (wasTicking)
                InvokeRepeating("CalculateTimer", 1.0f, 1.0f);
        }
    }
}
