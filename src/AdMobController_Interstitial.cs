using UnityEngine;
using System;
using GoogleMobileAds.Api;

public class AdMobController_Interstitial : Singleton<AdMobController_Interstitial>
{
	InterstitialAd interstitial;

	string adUnitId = "unexpected_platform";

    bool PauseCalled = false;
    bool isinterstitialSuccessfully = false;
    bool isinterstitialfailed = false;
    bool isinterstitialDownload = false;
    bool isRequestInterstitial = false;

    void Start(){
        PlayerPrefs.SetInt("StoreVideoAdLevel",0);
    }

    public void Init()
    {
        EnableAdMob();
    }

    void EnableAdMob()
    {
        if (Singleton<IpAddressManager>.Instance.gameUserType == IpAddressManager.GameUser.Live || !Debug.isDebugBuild)
        {
            adUnitId = "YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID";
        }
        else
        {
            adUnitId = "ca-app-pub-3940256099942544/1033173712";
        }

        Debug.Log(" AdMob :: AdMobController_Interstitial EnableAdMob");
    }

    public void RequestInterstitial()
    {
		if (!isRequestInterstitial && isShowInterstitialInLevel () && !IsAdAvailable () && UserProfile.GetTotalInAppCount () <= 0) {
            Debug.Log(" AdMob :: AdMobController_Interstitial RequestInterstitial 2");
			isinterstitialfailed = false;
			isinterstitialSuccessfully = false;
			if (interstitial != null) {
				interstitial.Destroy ();
			}
			isRequestInterstitial = true;
			if (UserProfile.GetTotalInAppCount () == 0) {
				#if UNITY_ANDROID && !UNITY_EDITOR
				interstitial = new InterstitialAd (adUnitId);
				// Register for ad events.
				interstitial.OnAdLoaded += HandleInterstitialLoaded;
				interstitial.OnAdFailedToLoad += HandleInterstitialFailedToLoad;
				interstitial.OnAdOpening += HandleInterstitialOpened;
				interstitial.OnAdClosed += HandleInterstitialClosed;
				interstitial.OnAdLeavingApplication += HandleInterstitialLeftApplication;
				interstitial.LoadAd (this.CreateAdRequest ());
				#endif
			}
		}
    }

    public bool isShowInterstitialInLevel(){
		bool isshow = false;
		int appLaunchCount = PlayerPrefs.GetInt ("appLaunchCount", 0);
		if (UserProfile.LastUnlokedLevel > 10) { 
			if (UserProfile.CurrentLevel > 10 && appLaunchCount > 1 && UserProfile.GetTotalInAppCount() <= 0) {
				int currentLevel = UserProfile.CurrentLevel;
				int videAdLastShowLevel = PlayerPrefs.GetInt ("StoreVideoAdLevel",0);
				if(UserProfile.CurrentLevel >= UserProfile.LastUnlokedLevel - 1){
					if (videAdLastShowLevel == 0 || ( 
						    currentLevel >= videAdLastShowLevel && (currentLevel - videAdLastShowLevel) % 3 == 0)
					) {
						isshow = true;
					}
				}

			}
		}
		return isshow;
	}

	#if UNITY_ANDROID && !UNITY_EDITOR
	private AdRequest CreateAdRequest() {
        bool ChildDirected = false;
		return new AdRequest.Builder ().TagForChildDirectedTreatment (ChildDirected).Build ();
	}
	#endif

	public void HandleInterstitialLoaded(object sender, EventArgs args)
	{
        isinterstitialDownload = true;
        Debug.Log(" AdMob :: HandleInterstitialLoaded event received");
	}

	public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
        isRequestInterstitial = false;
        isinterstitialfailed = true;
		Debug.Log(" AdMob :: HandleInterstitialFailedToLoad event received with message: "
			+ args.Message);
	}

	public void HandleInterstitialOpened(object sender, EventArgs args)
	{
		Debug.Log(" AdMob :: HandleInterstitialOpened event received");
	}

	public void HandleInterstitialClosed(object sender, EventArgs args)
	{
        isinterstitialSuccessfully = true;
        Debug.Log(" AdMob :: HandleInterstitialClosed event received");
	}

	public void HandleInterstitialLeftApplication(object sender, EventArgs args)
	{
		Debug.Log(" AdMob :: HandleInterstitialLeftApplication event received");
	}

    public bool IsAdAvailable()
    {
		bool flag = false;
		if(UserProfile.GetTotalInAppCount()==0 && interstitial != null && interstitial.IsLoaded())
		{
			flag = true;
		}
		return flag;
    }

    public bool ShowInterstitial(int CurrentLevel)
    {
        if (interstitial != null && interstitial.IsLoaded())
        {
            PlayerPrefs.SetInt("StoreVideoAdLevel", CurrentLevel+3);
            interstitial.Show();
            isRequestInterstitial = false;
            Invoke("SuccessfullyAdDisplay", 25f);
            return true;
        }
        return false;
    }
    void SuccessfullyAdDisplay()
    {
        isinterstitialSuccessfully = false;
        isinterstitialDownload = false;
        isinterstitialfailed = false;
    }

	void OnApplicationFocus(bool focus){

		if(focus){
			if(PauseCalled){
				PauseCalled = false;
				CallFromPause (!focus);
			}
		} else {
			if(!PauseCalled){
				PauseCalled = true;
				CallFromPause (!focus);
			}
		}

	}
	void OnApplicationPause(bool ispaused){
		if (ispaused) {
			if (!PauseCalled) {
				PauseCalled = true;
				CallFromPause (ispaused);
			}
		} else {
			if (PauseCalled) {
				PauseCalled = false;
				CallFromPause (ispaused);
			}
		}

	}

	void CallFromPause(bool IsPaused){
		if (!IsPaused) {
			if (isinterstitialSuccessfully) {
				Invoke ("SuccessfullyAdDisplay", 0.5f);
			}
		}
	}

}
