/*
 * Counts down the level tournament's remaining seconds once a second and sends an
 * hours:minutes:seconds string to listeners on each tick. At zero it raises the close event, then
 * either moves the screen stack off tournament screens or flags StackManager to run the close flow
 * later. Pause or focus loss stops the ticking, and the time spent away is subtracted on return.
 */
using UnityEngine;
using System;

public class LevelTournamentTimer : Singleton<LevelTournamentTimer> {
		
	public double RemainingTime;
	private float pauseTime;
	private float resumeTime;
	private bool isPauseCalled;
	private bool wasTicking;
	public static event Action<string> OnLevelTournamentTimerUpdateEvent;
	
	public void StartTimer () {
		// Cancelling first stops a second StartTimer call from running two repeats that would each
		// subtract a second per tick.
		if (IsInvoking ("CalculateTimer")) {
			CancelInvoke ("CalculateTimer");
			InvokeRepeating ("CalculateTimer", 0f, 1f);
		} else {
			InvokeRepeating ("CalculateTimer", 0f, 1f);
		}
	}
	
	private void CalculateTimer () {
		RemainingTime -= 1;
		 UpdateTimer ();
		if (RemainingTime <= 0) {
			RemainingTime = 0;
			CancelInvoke ("CalculateTimer");
			bool isMoved = false;
			if (OnLevelTournamentTimerUpdateEvent != null) {
				OnLevelTournamentTimerUpdateEvent.Invoke ("00:00:00");
			}
			LevelTournamentManager.Instance.InvokeTournamentCloseEvent (LevelTournamentManager.Instance.CurrentTournamentDetails.tournamentType);

			// An episode screen in a special theme opens the closed screen, and a tournament start
			// screen is popped; a plain episode screen only hides both tournament buttons and,
			// like any other screen, leaves DoCheckTournamentCloseFlow set.
			if (LannoLin.Controllers.StackManager.instance.PeekScreen () != null
				&& LannoLin.Controllers.StackManager.instance.PeekScreen ().name == "EpisodeScreen"
				&& UserProfile.instance.GetCurrentRunningSpecialTheme () != string.Empty) {
				isMoved = true;
				LannoLin.Controllers.StackManager.instance.SpawnUIScreen ("LevelTournament_Closed", false);
			} else if (LannoLin.Controllers.StackManager.instance.PeekScreen () != null) {
				var _ScreenObj = LannoLin.Controllers.StackManager.instance.PeekScreen ();
				if ((_ScreenObj).name == "LevelTournament_5_Start" || (_ScreenObj).name == "LevelTournament_10_Start") {
					isMoved = true;
					LannoLin.Controllers.StackManager.instance.OnBackButtonPressed (true);
				} else if ((_ScreenObj).name == "EpisodeScreen" && UserProfile.instance.GetCurrentRunningSpecialTheme () == string.Empty) {
					EpisodeScreenManager.instance.btn_5LevelTournament.gameObject.SetActive (false);
					EpisodeScreenManager.instance.btn_10LevelTournament.gameObject.SetActive (false);
				}
			}
			if (!isMoved) {
				LannoLin.Controllers.StackManager.instance.DoCheckTournamentCloseFlow = true;
			}
		}
	}
	
	private void UpdateTimer () {
		if (OnLevelTournamentTimerUpdateEvent != null) {
			// 3725 seconds gives 1, 2 and 5, shown as "01:02:05"; hours do not wrap, so 100 hours
			// shows as "100".
			OnLevelTournamentTimerUpdateEvent.Invoke ( ((int)RemainingTime / 3600).ToString ("00") + ":" + ((int)(RemainingTime % 3600) / 60).ToString ("00") + ":" + ((int)(RemainingTime % 3600) % 60).ToString ("00"));
		}
	}
	
    private void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            // Pause and focus loss both arrive here; isPauseCalled lets only the first of each
            // pair act, so the away time is not subtracted twice.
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

    void CallFromPause(bool IsPaused)
    {
        if (!IsPaused)
        {
            // Both marks are floored to whole seconds: paused at 10.7 and resumed at 25.2
            // subtracts 25 - 10 = 15. Ticking restarts after a one-second delay.
            resumeTime = Mathf.Floor(Time.realtimeSinceStartup);
			RemainingTime =RemainingTime- (resumeTime - pauseTime) ;
			if (wasTicking)
				InvokeRepeating ("CalculateTimer", 1f, 1f);
        }
        else
        {
			wasTicking = IsInvoking ("CalculateTimer");
			CancelInvoke ("CalculateTimer");
            pauseTime = Mathf.Floor(Time.realtimeSinceStartup);

        }
    }
}
