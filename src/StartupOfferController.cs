/*
 * Decides whether the startup offer may be shown and spawns its screen. Half a second after start,
 * CheckforStartupOffer enables it, together with the shop and episode show flags, for players with
 * no in-app purchases who have reached the remote-config level while the offer is enabled
 * remotely. ShowStartupOffer clears the flag for the screen it was called from, counts the show in
 * PlayerPrefs and spawns the screen when online.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StartupOfferController : Singleton<StartupOfferController>
{
    [HideInInspector]
    public bool isStartupOfferAvailable;

    [HideInInspector]
    public bool doShowOnShopScreen;

    [HideInInspector]
    public bool doShowOnEpisodeScreen;

    [HideInInspector]
    public bool doShowPopup;

    List<int> lstOfferLevels = new List<int>();


    IEnumerator Start()
    {
        yield return new WaitForSeconds(.5f);
        CheckforStartupOffer();
    }

    public void CheckforStartupOffer()
    {
        if (UserProfile.GetTotalInAppCount() == 0)
        {
            if(FirebaseController.remoteConfig.isstartuopfferenable && UserProfile.LastUnlokedLevel >= FirebaseController.remoteConfig.startupoffer_level)
            {
                isStartupOfferAvailable = true;
                doShowOnShopScreen = true;
                doShowOnEpisodeScreen = true;
            }
            else
            {
                isStartupOfferAvailable = false;
                doShowOnShopScreen = false;
                doShowOnEpisodeScreen = false;
            }
        }
        else
        {
            // Paying players lose availability, but the shop and episode flags keep whatever
            // values they had.
            isStartupOfferAvailable = false;
        }
    }

    public void ShowStartupOffer(bool isFromEpisode = false)
    {
        LannoLin.Controllers.InputController.Instance.DisableInputForDelay(1.0f);
        StartCoroutine(SpawnUIScreenWithDelay(isFromEpisode));
    }

    IEnumerator SpawnUIScreenWithDelay(bool isFromEpisode)
    {
        yield return new WaitForSeconds(0.0f);
        // Each origin shows the offer once per check: only the calling screen's flag is cleared,
        // leaving the other able to show it.
        if (isFromEpisode)
        {
            doShowOnEpisodeScreen = false;
        }
        else
        {
            doShowOnShopScreen = false;
        }
       
        // The show is counted even when no screen is spawned for lack of internet.
        UpdateOfferShowCount();

        if (UserProfile.instance.isInternetAvailable())
        {
          LannoLin.Controllers.StackManager.Instance.SpawnUIScreen("StartupScreen", false);
        }
    }

    public void UpdateOfferShowCount()
    {
        int count = PlayerPrefs.GetInt("StartupOfferShowCount", 0);
        count++;
        PlayerPrefs.SetInt("StartupOfferShowCount", count);
    }

    public int GetOfferShowCount()
    {
        return PlayerPrefs.GetInt("StartupOfferShowCount",0);
    }
}
