using UnityEngine;
using System;
using GoogleMobileAds.Api;

public class AdMobController : Singleton<AdMobController>
{
    public enum AdType
    {
        Banner=1,
        Video=2
    }
    public enum AdPlacement
    {
        Rescue=1,
        LifeScreen=2,
        BoostScreen=3,
        Other=4
    }
    RewardBasedVideoAd rewardBasedVideo;

    public static event Action OnAdVideoCompleted;
    public static event Action OnAdVideoFailed;



	string adUnitId = "unexpected_platform";

    AdPlacement lastAdPlacement = AdPlacement.Other;

    int MaxLifeAdsInSession = 3;
    int MaxBoostAdsInSession = 3;
    int MaxRescueAdsInSession = 4;

    int powerAdShownCount;
	int lifeAdShownCount;
    int rescueAdShownCount;
    int MinLastUnlockedLevel = 10;

	bool PauseCalled=false;
	bool isAdClicked=false;
	bool isWatchSuccessfully = false;
	bool isWatchfailed = false;
	bool isVideoDownload = false;

    void Start(){
        Init();
    }
    void OnEnable()
    {
    }


    public void Init()
    {
        EnableAdMob();
        Singleton<AdMobController_Interstitial>.Instance.Init();
    }
    void EnableAdMob()
    {
        if (Singleton<IpAddressManager>.Instance.gameUserType == IpAddressManager.GameUser.Live || !Debug.isDebugBuild)
        {
            adUnitId = "YOUR_ADMOB_REWARDED_AD_UNIT_ID";
        }
        else{
            adUnitId = "ca-app-pub-3940256099942544/5224354917";
        }

        #if UNITY_ANDROID && !UNITY_EDITOR
        rewardBasedVideo = RewardBasedVideoAd.Instance;
        rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
        rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
        rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
        rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
        #endif

        if (Debug.isDebugBuild)
        {
            Debug.Log("RESCUE BUG AdMob :: EnableAdMob Called 2 " + adUnitId);
        }

        Invoke ("RequestVideo", 5f);
    }


#if UNITY_ANDROID && !UNITY_EDITOR
    void OnDisable()
    {
        if (this.rewardBasedVideo != null)
        {
            this.rewardBasedVideo.OnAdLoaded -= HandleRewardBasedVideoLoaded;
            this.rewardBasedVideo.OnAdFailedToLoad -= HandleRewardBasedVideoFailedToLoad;
            this.rewardBasedVideo.OnAdRewarded -= HandleRewardBasedVideoRewarded;
            this.rewardBasedVideo.OnAdClosed -= HandleRewardBasedVideoClosed;
        }
    }
#endif

    public void ResetAdsSessionCount()
    {
        this.lifeAdShownCount = 0;
        this.powerAdShownCount = 0;
        this.rescueAdShownCount = 0;
    }
    public bool CheckIfAdsToBeServed()
    {
        bool flag = false;

        int appLaunchCount = PlayerPrefs.GetInt("appLaunchCount", 0);

        if (UserProfile.LastUnlokedLevel > PlayerPrefs.GetInt("AdLastUnlockedLevel", MinLastUnlockedLevel))
        {
            if (UserProfile.CurrentLevel > MinLastUnlockedLevel || UserProfile.instance.GetCurrentRunningSpecialTheme() != string.Empty)
            {
				if (appLaunchCount > 1) {
					flag = true;
				}
            }
        }

        return flag;
	}

	public bool IsAdAvailable(AdPlacement adFrom, AdType type = AdType.Video){
		bool flag = false;

		if(UserProfile.instance.isInternetAvailable() && CheckIfAdsToBeServed() && type == AdType.Video){

			if (adFrom == AdPlacement.BoostScreen) {
				if (this.powerAdShownCount < MaxBoostAdsInSession) {
					#if UNITY_ANDROID && !UNITY_EDITOR
					if (this.rewardBasedVideo != null && this.rewardBasedVideo.IsLoaded()) {
						flag = true;
					}
					#endif
				}
			} else if (adFrom == AdPlacement.Rescue) {
				if (rescueAdShownCount < MaxRescueAdsInSession) {

					#if UNITY_ANDROID && !UNITY_EDITOR
					if (this.rewardBasedVideo != null && this.rewardBasedVideo.IsLoaded()) {
						flag = true;
					}
					#endif
				}
                } else if (adFrom == AdPlacement.LifeScreen) {
					if (this.lifeAdShownCount < MaxLifeAdsInSession) {

						#if UNITY_ANDROID && !UNITY_EDITOR
						if (this.rewardBasedVideo != null && this.rewardBasedVideo.IsLoaded()) {
							flag = true;
						}
						#endif
					}
                }
				
			} 
		return flag;
	}
	private void UpdateAdShownCount()
    {
        if (this.lastAdPlacement == AdPlacement.LifeScreen)
        {
            this.lifeAdShownCount++;
        }
        else if (this.lastAdPlacement == AdPlacement.Rescue)
        {
            this.rescueAdShownCount++;
        }
        else if (this.lastAdPlacement == AdPlacement.BoostScreen)
        {
            this.powerAdShownCount++;
        }

        int totalAdsViewCount = PlayerPrefs.GetInt("TotalAdsShown", 0);
        totalAdsViewCount++;
        PlayerPrefs.SetInt("TotalAdsShown", totalAdsViewCount);
    }

    public int GetTotalAdsShown(){
        return PlayerPrefs.GetInt("TotalAdsShown", 0);
    }

    public bool ShowRewardedVideo(AdPlacement placement = AdPlacement.Other)
    {
        this.lastAdPlacement = placement;

        if (Debug.isDebugBuild)
        {
            Debug.LogError("AdMob :: RESCUE BUG lastAdPlacement : " + this.lastAdPlacement);
        }


        if (lastAdPlacement == AdPlacement.LifeScreen || lastAdPlacement == AdPlacement.Rescue
            || lastAdPlacement == AdPlacement.BoostScreen)
        {
            #if UNITY_ANDROID && !UNITY_EDITOR
            if (Debug.isDebugBuild)
            {
                Debug.LogError("AdMob :: RESCUE BUG this.rewardBasedVideo : " + this.rewardBasedVideo + " : " + (this.rewardBasedVideo != null ? this.rewardBasedVideo.IsLoaded().ToString(): "IsLoaded NULL"));
            }

            if (this.rewardBasedVideo != null && this.rewardBasedVideo.IsLoaded())
            {
                isAdClicked = true;
                this.rewardBasedVideo.Show();



                return true;
            }
            #endif
        }
        return false;
    }

    private void RequestVideo(){
		isVideoDownload = false;
		isWatchfailed = false;
		isWatchSuccessfully = false;
        #if UNITY_ANDROID && !UNITY_EDITOR
			if(IsInvoking("CheckVideoFailed")){
				CancelInvoke("CheckVideoFailed");
			}
			Invoke ("CheckVideoFailed", 60f);
			this.rewardBasedVideo.LoadAd(this.CreateAdRequest(), this.adUnitId);
        #endif
    }

    void CheckVideoFailed(){
        #if UNITY_ANDROID && !UNITY_EDITOR
        CancelInvoke ("CheckVideoFailed");
		if(isWatchfailed){
			isWatchfailed = false;
			Invoke("RequestVideo",60f);
		} else {
			if(!isVideoDownload){
				Invoke ("CheckVideoFailed", 60f);
			}
		}
        #endif
    }

#if UNITY_ANDROID && !UNITY_EDITOR
	private AdRequest CreateAdRequest() {
        bool ChildDirected = false;
		return new AdRequest.Builder ().TagForChildDirectedTreatment (ChildDirected).Build ();
	}
#endif


    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
		if(isAdClicked){
			isWatchSuccessfully = true;

			Debug.Log(" AdMob :: BasedVideoRewarded event received for " 
	            + args.Amount.ToString() + " " + args.Type);
		}


    }

    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
		if(isAdClicked){
			isWatchfailed = true;

			Debug.Log(" AdMob :: BasedVideoClosed event received");
		}

    }

    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
		isVideoDownload = true;

		Debug.Log(" AdMob :: BasedVideoLoaded event received");
    }
    
    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
		isWatchfailed = true;

        Debug.Log(" AdMob :: VideoFailedToLoad event received with message: "
            + args.Message);
    }

	void SuccessfullyAdDisplay(){
		Debug.Log(" AdMob :: SuccessfullyAdDisplay "+isWatchSuccessfully+" :: "+isWatchfailed);
		if (isWatchSuccessfully) {
			//call for success
			AdsSuccessfullyCallback();
		} else if(isWatchfailed){
			//call for failed
			AdsfailedCallback();
		}
		isAdClicked = false;
		isVideoDownload = false;
		isWatchfailed = false;

		CancelInvoke ("CheckVideoFailed");
		isWatchSuccessfully = false;
		Invoke ("RequestVideo", 10f);

	}
    public void AdsSuccessfullyCallback()
    {
		UpdateAdShownCount();
        if (OnAdVideoCompleted != null)
        {
            OnAdVideoCompleted();
        }
    }
    public void AdsfailedCallback()
    {
        if (OnAdVideoFailed != null)
        {
            OnAdVideoFailed();
        }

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
			if (isAdClicked) {
				Invoke ("SuccessfullyAdDisplay", 0.5f);
			}
		}
	}


}
