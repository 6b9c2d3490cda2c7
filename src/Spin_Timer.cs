/*
 * Counts down the free-spin cooldown in whole seconds. StartSpinTimer (re)starts a once-per-second
 * tick, which publishes hh:mm:ss through OnSpinTimerTextUpdate while Rescue is the top screen. At
 * zero the tick stops, PaidSpinEndTime is deleted so the next wheel is free, listeners get
 * 00:00:00, and a top Rescue screen is destroyed and reopened.
 */
using UnityEngine;
using System;
using LannoLin.Controllers;

public class Spin_Timer : Singleton<Spin_Timer>
{
    public double SpinTimer = 0;

    public static event Action<string> OnSpinTimerTextUpdate;

    private float pauseTime;

    private float resumeTime;

    private bool isPausedCalled;

    public void StartSpinTimer()
    {
        // Cancelling first keeps a single repeating tick when this is called while the timer is
        // already running.
        if (IsInvoking("CalculateTimer"))
        {
            CancelInvoke("CalculateTimer");
            InvokeRepeating("CalculateTimer", 0, 1);
        }
        else
        {
            InvokeRepeating("CalculateTimer", 0, 1);
        }
    }

    void CalculateTimer()
    {
        SpinTimer--;
            if(StackManager.Instance.PeekScreen()!=null)
            {
                if(StackManager.Instance.PeekScreen().name=="Rescue"){
                    UpdateTimer();
                }
            }
        if (SpinTimer <= 0)
        {
                SpinTimer = 0;
                CancelInvoke("CalculateTimer");
                PlayerPrefs.DeleteKey("PaidSpinEndTime");
                if (OnSpinTimerTextUpdate != null)
            {
                OnSpinTimerTextUpdate("00:00:00");
            }

            if (StackManager.Instance.PeekScreen() != null)
            {
                    GameObject tempGO = StackManager.Instance.PeekScreen();
                    if(tempGO.name == "Rescue")
                    {
                        GameObject uiScreen = StackManager.Instance.PopScreeen();
                        Destroy(uiScreen);
                        GamePlayUI.instance.OpenRescueScreen();
                    }
                    else if (tempGO.name== "SpinScreen"){
                    }
            }
        }
    }

    void UpdateTimer()
    {
        if (OnSpinTimerTextUpdate != null)
        {
            // Example: 3725 s is shown as 01:02:05.
            OnSpinTimerTextUpdate(((int)SpinTimer / 3600).ToString("00") + ":" + ((int)(SpinTimer % 3600) / 60).ToString("00") + ":" + ((int)(SpinTimer % 3600) % 60).ToString("00"));
        }
    }

    /// <summary>
    /// Pause and focus events both go through isPausedCalled, so time away is stamped once and
    /// subtracted once even when both events fire.
    /// </summary>
    void OnApplicationPause(bool ispaused)
    {
        if (ispaused == false)
        {
            if (isPausedCalled == true)
            {
                isPausedCalled = false;
                callFromPause(ispaused);
            }
        }
        else
        {
            if (isPausedCalled == false)
            {
                isPausedCalled = true;
                callFromPause(ispaused);
            }
        }
    }

    void OnApplicationFocus(bool focus)
    {
        if (focus == true)
        {
            if (isPausedCalled == true)
            {
                isPausedCalled = false;
                callFromPause(!focus);
            }
        }
        else
        {
            if (isPausedCalled == false)
            {
                isPausedCalled = true;
                callFromPause(!focus);
            }
        }
    }

    void callFromPause(bool isPause)
    {
        if (isPause == false)
        {
            // Subtracts the whole seconds of realtimeSinceStartup between pause and resume; the
            // next tick then handles reaching zero.
            resumeTime = Mathf.Floor(Time.realtimeSinceStartup);
            SpinTimer -= (resumeTime - pauseTime);
        }
        else
        {
            pauseTime = Mathf.Floor(Time.realtimeSinceStartup);
        }
    }
}
