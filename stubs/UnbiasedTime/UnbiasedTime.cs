// Stand-in for the Unbiased Time asset (UnbiasedTime): the device clock, corrected by the offset the asset keeps.
using System;
using UnityEngine;

/// <summary>
/// On a device the asset's native plugin measures how far the user moved the system clock and keeps that as
/// timeOffset; here nothing moves the clock, so the offset stays 0 and Now() is the device clock.
/// </summary>
public class UnbiasedTime : MonoBehaviour
{
    static UnbiasedTime instance;

    public static UnbiasedTime Instance
    {
        get
        {
            if (instance == null)
            {
                var g = new GameObject("UnbiasedTimeSingleton");
                instance = g.AddComponent<UnbiasedTime>();
                DontDestroyOnLoad(g);
            }
            return instance;
        }
    }

    /// <summary>Seconds the system clock is ahead of the true time.</summary>
    public long timeOffset = 0;

    public DateTime Now() => DateTime.Now.AddSeconds(-1.0f * timeOffset);
}
