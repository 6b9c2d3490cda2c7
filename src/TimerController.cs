/*
 * Counts down OfferRemainingTime in seconds with a repeating one-second invoke, broadcasts it as
 * hh:mm:ss to OfferTimer labels, and destroys its object at zero, whose OnDisable then resets the
 * stored offer data. Pause or focus loss stops the countdown once and schedules the offer
 * notification; on return the whole seconds spent away are subtracted, and ticking resumes if it
 * was running.
 */
using System;
using UnityEngine;

public class TimerController : MonoBehaviour
{
    public static event Action<string> OfferTimerUpdateEvent;

    float pauseTime;
    float resumeTime;
    bool PauseCalled;
    bool wasTicking;
    public double OfferRemainingTime;//In Seconds

    private void Awake()
    {
    }

    public void StartTimer()
    {
        // Either way ticking restarts with no delay, so the first tick at once takes one second
        // off, e.g. 3726 becomes 3725.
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
        OfferRemainingTime--;
        UpdateTimer();
        // A value pushed below zero by a resume is clamped to 0 here, which also makes OnDisable
        // reset the offer data.
        if (OfferRemainingTime <= 0.0f)
        {
            OfferRemainingTime = 0.0f;
            CancelInvoke("CalculateTimer");
            Destroy(this.gameObject);
        }
    }

    void OnDisable()
    {
        if(OfferRemainingTime == 0)
        {
            DataBaseManager.Instance.ResetOfferData();
        }
    }

    void UpdateTimer()
    {
        if (OfferTimerUpdateEvent != null)
        {
            // e.g. 3725 s gives 3725/3600 = 1, (3725 % 3600)/60 = 2 and 125 % 60 = 5, so
            // "01:02:05".
            OfferTimerUpdateEvent((((int)OfferRemainingTime) / 3600).ToString("00") + ":" +
                    ((((int)OfferRemainingTime % 3600) / 60)).ToString("00") + ":" + 
                    (((int)OfferRemainingTime % 3600) % 60).ToString("00"));
        }
    }

    void OnApplicationFocus(bool focus)
    {
        // PauseCalled lets the first of focus loss or pause do the pause work and the first of
        // regaining focus or resume do the resume work, so neither runs twice.
        if (focus)
        {
            if (PauseCalled)
            {
                PauseCalled = false;
                CallFromPause(!focus);
            }
        }
        else
        {
            if (!PauseCalled)
            {
                PauseCalled = true;
                CallFromPause(!focus);
            }
        }
    }

    void OnApplicationPause(bool ispaused)
    {
        if (ispaused)
        {
            if (!PauseCalled)
            {
                PauseCalled = true;
                CallFromPause(ispaused);
            }
        }
        else
        {
            if (PauseCalled)
            {
                PauseCalled = false;
                CallFromPause(ispaused);
            }
        }
    }

    void CallFromPause(bool IsPaused)
    {
        if (IsPaused)
        {
            wasTicking = IsInvoking("CalculateTimer");
            CancelInvoke("CalculateTimer");
            pauseTime = Time.realtimeSinceStartup;
            OfferController.Instance.SetOfferNotification(OfferRemainingTime);
        }
        else
        {
            resumeTime = Time.realtimeSinceStartup;
            // Subtracts whole seconds spent away, e.g. 90.7 s away costs 90 s; ticking restarts
            // after a one-second delay only if it was running at pause.
            OfferRemainingTime -= Mathf.Floor(resumeTime - pauseTime);
            if (wasTicking)
                InvokeRepeating("CalculateTimer", 1.0f, 1.0f);
        }
    }
}
