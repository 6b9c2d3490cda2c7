/*
 * Tracks reward timing as Unix-second timestamps stored as strings in PlayerPrefs, and schedules
 * local reminder notifications. Only the first instance stays referenced after Awake. OnEnable
 * seeds the first-launch and daily-spin times and, when isMegaReward is set, three retention
 * deadlines 7, 15 and 30 days ahead. Start runs a launch check that opens the daily reward through
 * CallDailySpin once a day has passed, or leaves ShowDailyBonus set when the top screen cannot
 * show it. After a 10-second launch window, losing focus schedules notifications through
 * SetNotification, and regaining focus reruns the check with a status that skips the daily test.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LannoLin.Controllers;

public class BonusManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake; any later copy destroys its own GameObject and leaves this reference
    /// unchanged.
    /// </summary>
    public static BonusManager instance = null;

    /// <summary>
    /// Gates both the seeding of DailySpinTimeStamp in OnEnable and the 24-hour test in
    /// CheckNotification.
    /// </summary>
    public static bool
        isDailyReward = true;
    /// <summary>
    /// When false, OnEnable seeds no retention deadlines and every notification branch in
    /// SetNotification is skipped.
    /// </summary>
    public static bool
    isMegaReward = false;

    /// <summary>
    /// Used as the title of every notification scheduled here.
    /// </summary>
    public static string strGameTitle = "Christmas Cookie";

    //Retention 1
    public static int retentionRewardDay = 7;

    //Retention 2
    public static int retentionEnergyDay = 15;
    public static int retentionEnergyHours = 2;
    public static int retentionEnergyLevel = 25;

    //Retention 3
    public static int retentionEnergyDay2 = 30;
    public static int retentionEnergyHours2 = 2;
    public static int retentionEnergyLevel2 = 25;

    //On Level Fail
    public static int retentionTries = 2;
    public static int retentionStopDay = 2;

    //On Level Fail 2
    public static int retentionTries1 = 7;
    /// <summary>
    /// Each TriesN/StopDayN pair works the same way: once the PlayerPrefs counter retentionRetryEN
    /// reaches TriesN, SetNotification schedules a reminder StopDayN days out, e.g. 7 tries gives 3
    /// × 86400 = 259200 seconds.
    /// </summary>
    public static int retentionStopDay1 = 3;

    //On Level Fail 3
    public static int retentionTries2 = 25;
    public static int retentionStopDay2 = 5;

    //On Level Fail 4
    public static int retentionTries3 = 45;
    public static int retentionStopDay3 = 5;

    //On Level Fail 5
    public static int retentionTries4 = 75;
    public static int retentionStopDay4 = 4;

    //On Level Fail 6
    public static int retentionTries5 = 100;
    public static int retentionStopDay5 = 4;

    //On Level Fail 7
    public static int retentionTries6 = 120;
    public static int retentionStopDay6 = 4;

    /// <summary>
    /// Marks a daily reward that is due but was not shown because the top screen was neither
    /// MainMenu nor EpisodeScreen; CallDailySpin clears it when it opens the reward screen.
    /// </summary>
    public bool ShowDailyBonus = false;
    /// <summary>
    /// Stays true until EnableGameLunch runs 10 seconds after Start; until then OnApplicationFocus
    /// does nothing, so focus changes during startup neither schedule notifications nor rerun the
    /// check.
    /// </summary>
    private bool isGameLunch = true;

    IEnumerator Start()
    {
        // Yields once before the launch check instead of running it within Start's first call.
        yield return new WaitForSeconds(0);

        // Empty status, so the daily-reward test inside CheckNotification runs.
        CheckNotification(true);

        // Invoke looks the method up by its name string, so renaming EnableGameLunch leaves
        // isGameLunch true and focus handling stays off.
        Invoke("EnableGameLunch", 10);
    }

    public void Awake()
    {
        if (instance == null)
            instance = this;
        else
        {
            // The return stops any further setup on the duplicate being destroyed.
            Destroy(gameObject);
            return;
        }
    }

    void EnableGameLunch()
    {
        isGameLunch = false;
    }

    void OnEnable()
    {
        // An empty string means the key was never written, so the first launch time is stored once
        // and never overwritten.
        if (PlayerPrefs.GetString("FirstLaunchTimeStamp", "") == "")
        {
            PlayerPrefs.SetString("FirstLaunchTimeStamp", GetCurrentTimeStamp().ToString());
        }

        if (isMegaReward)
        {
            //If Mega Retention
            if (PlayerPrefs.GetString("retentionLaunchTimeStamp1", "") == "")
            {
                // Deadline = now + days × 86400; with retentionRewardDay at 7 that is now +
                // 604800. The value is stored as text and later read back with int.Parse.
                int retentionLaunchTimeStamp = GetCurrentTimeStamp() + (60 * 60 * 24 * retentionRewardDay);
                PlayerPrefs.SetString("retentionLaunchTimeStamp1", retentionLaunchTimeStamp.ToString());
            }

            if (PlayerPrefs.GetString("retentionLaunchTimeStamp2", "") == "")
            {
                // Same pattern for the second stage: 15 days, now + 1296000.
                int retentionLaunchTimeStamp = GetCurrentTimeStamp() + (60 * 60 * 24 * retentionEnergyDay);
                PlayerPrefs.SetString("retentionLaunchTimeStamp2", retentionLaunchTimeStamp.ToString());
            }

            if (PlayerPrefs.GetString("retentionLaunchTimeStamp3", "") == "")
            {
                // Third stage: 30 days, now + 2592000.
                int retentionLaunchTimeStamp = GetCurrentTimeStamp() + (60 * 60 * 24 * retentionEnergyDay2);
                PlayerPrefs.SetString("retentionLaunchTimeStamp3", retentionLaunchTimeStamp.ToString());
            }
        }
        //If Daily Reward
        if (isDailyReward)
        {
            // Seeding the daily time to now on first launch makes the first daily reward due 24
            // hours later, not at once.
            if (PlayerPrefs.GetString("DailySpinTimeStamp", "") == "")
            {
                int DailySpinTimeStamp = GetCurrentTimeStamp();
                PlayerPrefs.SetString("DailySpinTimeStamp", DailySpinTimeStamp.ToString());
            }
        }
    }

    public void CheckForMegaBonus()
    {
        // The deadlines are tested latest first, so passing a later one also marks every earlier
        // stage done in the same call. For example, on day 16 with nothing done, the second branch
        // sets isDoneRetention1 and 2 and moves isDoneStatus1 from 0 to 2; stage 3 stays open.
        int currentTime = GetCurrentTimeStamp();

        //Order 1 -> 2 -> 3

        if (currentTime > int.Parse(PlayerPrefs.GetString("retentionLaunchTimeStamp3", "")) && PlayerPrefs.GetInt("isDoneRetention3", 0) == 0)
        {
            // Status 2 is written only while the key is still 0, so a status already recorded for
            // that stage is kept.
            if (PlayerPrefs.GetInt("isDoneStatus1", 0) == 0)
            {
                PlayerPrefs.SetInt("isDoneStatus1", 2);
            }

            if (PlayerPrefs.GetInt("isDoneStatus2", 0) == 0)
            {
                PlayerPrefs.SetInt("isDoneStatus2", 2);
            }


            //Mark both done as done set 3 and set status 2
            PlayerPrefs.SetInt("isDoneRetention1", 1);
            PlayerPrefs.SetInt("isDoneRetention2", 1);
            PlayerPrefs.SetInt("isDoneRetention3", 1);
        }
        else if (currentTime > int.Parse(PlayerPrefs.GetString("retentionLaunchTimeStamp2", "")) && PlayerPrefs.GetInt("isDoneRetention2", 0) == 0)
        {
            if (PlayerPrefs.GetInt("isDoneStatus1", 0) == 0)
            {
                PlayerPrefs.SetInt("isDoneStatus1", 2);
            }

            //Mark both done as done set 2 and set status 2
            PlayerPrefs.SetInt("isDoneRetention1", 1);
            PlayerPrefs.SetInt("isDoneRetention2", 1);

        }
        else if (currentTime > int.Parse(PlayerPrefs.GetString("retentionLaunchTimeStamp1", "")) && PlayerPrefs.GetInt("isDoneRetention1", 0) == 0)
        {
            //Mark as done set 1
            PlayerPrefs.SetInt("isDoneRetention1", 1);
        }

    }

    void CallextraMoves()
    {
    }

    public void CallDailySpin()
    {

        // In creator mode no reward screen opens and the pending flag is cleared.
        if (!GameEditor.withCreator)
        {
            //Daily Reward Pop -> If MainMenu show otherwise skip
            if (StackManager.instance.PeekScreen().name == "MainMenu" || StackManager.instance.PeekScreen().name == "EpisodeScreen")
            {
                // Opening the reward restarts the 24-hour window from now.
                ShowDailyBonus = false;
                int DailySpinTimeStamp = GetCurrentTimeStamp();
                PlayerPrefs.SetString("DailySpinTimeStamp", DailySpinTimeStamp.ToString());
                StackManager.instance.SpawnUIScreen("DailyRewards");
            }
            else
            {
                // The reward is deferred: only the flag records that it is due, and no screen is
                // opened here.
                ShowDailyBonus = true;
            }
        }
        else
        {
            ShowDailyBonus = false;
        }
    }

    void OnApplicationQuit()
    {
        // A stored -1 is reset to 0 for both keys on quit, so that value does not carry into the
        // next session.
        if (PlayerPrefs.GetInt("ShowSpotAdBanner", 0) == -1)
        {
            PlayerPrefs.SetInt("ShowSpotAdBanner", 0);
            PlayerPrefs.SetInt("ShowSpotAdBannerLifeController", 0);
        }

    }

    void OnApplicationFocus(bool focus)
    {
        if (!isGameLunch)
        {
            // Losing focus schedules reminders; regaining it reruns the launch check with a status
            // that skips the daily test.
            if (!focus)
            {
                //Pause 

                SetNotification();

            }
            else
            {
                //Unpause


                CheckNotification(true, "fromPause");


            }
        }
    }

    public int GetCurrentTimeStamp()
    {
        // Whole seconds since the Unix epoch in UTC, cast to int to match the stored timestamps
        // read back with int.Parse.
        int timestamp = (int)DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;

        return timestamp;
    }

    void CheckNotification(bool IsFromlaunch, string status = "")
    {
        bool isRewardForRetention = false;
        bool isRewardForDaily = false;

        bool isRewardForStackedNotification = false;
        // Every call in this class passes true, so this block always runs for them.
        if (IsFromlaunch)
        {
            //Stack Reward Check
            //If Daily
            if (StackManager.instance.PeekScreen().name == "MainMenu" || StackManager.instance.PeekScreen().name == "EpisodeScreen")
            {
                // Only the launch call passes an empty status; the "fromPause" call skips the
                // daily test.
                if (status == "")
                {
                    int DailySpinTimeStampTemp = -1;
                    // The stored daily-spin time is parsed without throwing when it is missing or
                    // not a number.
                    bool hasDailyReward = Int32.TryParse(PlayerPrefs.GetString("DailySpinTimeStamp", ""), out DailySpinTimeStampTemp);

                    Debug.Log("Daily Reward : " + PlayerPrefs.GetString("DailySpinTimeStamp", "") + " :: " + DailySpinTimeStampTemp);
                    if (DailySpinTimeStampTemp != -1)
                    {
                        int currentTime = GetCurrentTimeStamp();
                        Debug.Log("Daily Reward : " + isDailyReward + " ::" + currentTime);
                        if (isDailyReward)
                            if (currentTime >= (DailySpinTimeStampTemp + (60 * 60 * 24)))
                            {
                                ShowDailyBonus = true;
                                // Runs CallDailySpin after 0.1 s by name; that method checks the
                                // top screen again before opening the reward.
                                Invoke("CallDailySpin", 0.1f);
                            }
                    }
                }
            }

            // Records whether the app was opened from a notification and reads its reward data.
            if (NotificationController.instance != null)
                if (NotificationController.instance.checkStartedFromNotification())
                {
                    isRewardForStackedNotification = true;

                    string notifrewardName = NotificationController.instance.getRewardData();
                }


        }

    }

    void SetNotification()
    {


        if (isMegaReward && NotificationController.instance.checkStartedFromNotification())
        {
            string notifrewardName = NotificationController.instance.getRewardData();
        }

        // Schedules the stage-1 reminder for the exact deadline while it is still ahead and the
        // stage is not done; the delay is the seconds remaining, e.g. a deadline 3600 seconds away
        // gives 3600.
        if (isMegaReward && GetCurrentTimeStamp() < int.Parse(PlayerPrefs.GetString("retentionLaunchTimeStamp1", "")) && PlayerPrefs.GetInt("isDoneRetention1", 0) == 0)
        {
            float Idelay = int.Parse(PlayerPrefs.GetString("retentionLaunchTimeStamp1", "")) - GetCurrentTimeStamp();

            NotificationController.instance.setNotification(Idelay, strGameTitle, LocaleManager.instance.GetTextFromID("txt_retentionNotificationText1"),
          "RETENTIONREWARD1", "1", "RETENTIONREWARD1", "lannolin_christmascookie", "Default", 1, true);


        }

        if (isMegaReward && GetCurrentTimeStamp() < int.Parse(PlayerPrefs.GetString("retentionLaunchTimeStamp2", "")) && PlayerPrefs.GetInt("isDoneRetention2", 0) == 0)
        {
            float Idelay = int.Parse(PlayerPrefs.GetString("retentionLaunchTimeStamp2", "")) - GetCurrentTimeStamp();

            // English players get the stage-2 text; other locales reuse the stage-1 text with the
            // stage-2 identifiers.
            if (LocaleManager.instance.currentLocale.languageName == "English")
            {
                NotificationController.instance.setNotification(Idelay, strGameTitle, LocaleManager.instance.GetTextFromID("txt_retentionNotificationText2"),
                             "RETENTIONREWARD2", "1", "RETENTIONREWARD2", "lannolin_christmascookie", "Default", 1, true);
            }
            else
            {
                NotificationController.instance.setNotification(Idelay, strGameTitle, LocaleManager.instance.GetTextFromID("txt_retentionNotificationText1"),
                             "RETENTIONREWARD2", "1", "RETENTIONREWARD2", "lannolin_christmascookie", "Default", 1, true);
            }



        }

        if (isMegaReward && GetCurrentTimeStamp() < int.Parse(PlayerPrefs.GetString("retentionLaunchTimeStamp3", "")) && PlayerPrefs.GetInt("isDoneRetention3", 0) == 0)
        {
            float Idelay = int.Parse(PlayerPrefs.GetString("retentionLaunchTimeStamp3", "")) - GetCurrentTimeStamp();

            NotificationController.instance.setNotification(Idelay, strGameTitle, LocaleManager.instance.GetTextFromID("txt_retentionNotificationText3"),
            "RETENTIONREWARD3", "1", "RETENTIONREWARD3", "lannolin_christmascookie", "Default", 1, true);


        }

        if (isMegaReward && PlayerPrefs.GetInt("retentionRetryE1", 0) >= retentionTries1)
        {
            // The delay counts from the moment focus is lost, not from a stored time, so each loss
            // of focus schedules it StopDay days ahead again.
            float Idelay = ((60 * 60 * 24) * retentionStopDay1);

            NotificationController.instance.setNotification(Idelay, strGameTitle, LocaleManager.instance.GetTextFromID("txt_retentionNotificationText4"),
          "RETENTIONREWARD_EPI1", "1", "RETENTIONREWARD_EPI1", "lannolin_christmascookie", "Default", 1, true);
        }

        if (isMegaReward && PlayerPrefs.GetInt("retentionRetryE2", 0) >= retentionTries2)
        {
            float Idelay = ((60 * 60 * 24) * retentionStopDay2);

            NotificationController.instance.setNotification(Idelay, strGameTitle, LocaleManager.instance.GetTextFromID("txt_retentionNotificationText4"),
          "RETENTIONREWARD_EPI2", "1", "RETENTIONREWARD_EPI2", "lannolin_christmascookie", "Default", 1, true);
        }

        if (isMegaReward && PlayerPrefs.GetInt("retentionRetryE3", 0) >= retentionTries3)
        {
            float Idelay = ((60 * 60 * 24) * retentionStopDay3);

            NotificationController.instance.setNotification(Idelay, strGameTitle, LocaleManager.instance.GetTextFromID("txt_retentionNotificationText4"),
          "RETENTIONREWARD_EPI3", "1", "RETENTIONREWARD_EPI3", "lannolin_christmascookie", "Default", 1, true);
        }

        if (isMegaReward && PlayerPrefs.GetInt("retentionRetryE4", 0) >= retentionTries4)
        {
            float Idelay = ((60 * 60 * 24) * retentionStopDay4);

            NotificationController.instance.setNotification(Idelay, strGameTitle, LocaleManager.instance.GetTextFromID("txt_retentionNotificationText4"),
          "RETENTIONREWARD_EPI4", "1", "RETENTIONREWARD_EPI4", "lannolin_christmascookie", "Default", 1, true);
        }

        if (isMegaReward && PlayerPrefs.GetInt("retentionRetryE5", 0) >= retentionTries5)
        {
            float Idelay = ((60 * 60 * 24) * retentionStopDay5);

            NotificationController.instance.setNotification(Idelay, strGameTitle, LocaleManager.instance.GetTextFromID("txt_retentionNotificationText4"),
          "RETENTIONREWARD_EPI5", "1", "RETENTIONREWARD_EPI5", "lannolin_christmascookie", "Default", 1, true);
        }

        if (isMegaReward && PlayerPrefs.GetInt("retentionRetryE6", 0) >= retentionTries6)
        {
            float Idelay = ((60 * 60 * 24) * retentionStopDay6);

            NotificationController.instance.setNotification(Idelay, strGameTitle, LocaleManager.instance.GetTextFromID("txt_retentionNotificationText4"),
          "RETENTIONREWARD_EPI6", "1", "RETENTIONREWARD_EPI6", "lannolin_christmascookie", "Default", 1, true);
        }

        if (isMegaReward)
        {
            int lastRetentionTimeStamp = GetCurrentTimeStamp();
            // Records when notifications were last scheduled.
            PlayerPrefs.SetString("lastRetentionTimeStamp", lastRetentionTimeStamp.ToString());
        }

    }
}
