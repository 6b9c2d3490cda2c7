using System;
using GoogleMobileAds.Api;
using UnityEngine;

public class AdMobController_BoostScreen : Singleton<AdMobController_BoostScreen>
{
	private RewardBasedVideoAd rewardBasedVideo;
	private bool PauseCalled;
	private bool isAdClicked;
	private bool isWatchSuccessfully;
	private bool isWatchfailed;
	private bool isVideoDownload;

	private string adUnitId = "unexpected_platform";

	void Awake()
	{
		
	}

	public void Init()
	{
		EnableAdMob ();
		name = "AdMobController_BoostScreen";
	}

	private void EnableAdMob()
	{
#if UNITY_ANDROID
        if (IpAddressManager.Instance.gameUserType == IpAddressManager.GameUser.Live || !(Debug.isDebugBuild)){
			adUnitId= "YOUR_BOOST_SCREEN_AD_UNIT_ID";
		} else {
			adUnitId= "ca-app-pub-3940256099942544/5224354917";
		}
			
#elif UNITY_IOS
        adUnitId = "unexpected_platform";
		Debug.Log("invalid platform");

#else
		adUnitId = "unexpected_platform";
		Debug.Log("invalid platform");

#endif

		
		rewardBasedVideo = RewardBasedVideoAd.Instance;
		rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
		rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
		rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
		rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;

		Invoke ("RequestVideo", 5f);
	}

	private void OnDisable()
	{
		if(rewardBasedVideo!=null){
			rewardBasedVideo.OnAdLoaded -= HandleRewardBasedVideoLoaded;
			rewardBasedVideo.OnAdFailedToLoad -= HandleRewardBasedVideoFailedToLoad;
			rewardBasedVideo.OnAdRewarded -= HandleRewardBasedVideoRewarded;
			rewardBasedVideo.OnAdClosed -= HandleRewardBasedVideoClosed;
		}
	}

	#region video callback handlers
	public void HandleRewardBasedVideoRewarded(object sender, Reward args)
	{
		if (isAdClicked) {
			this.isWatchSuccessfully = true;
		}
	}

	public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
	{	
		if (isAdClicked) {
			isWatchfailed = true;
		}
	}

	public void HandleRewardBasedVideoLoaded (object sender, EventArgs args)
	{
		this.isVideoDownload = true;
	}

	public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args) 
	{
		this.isWatchfailed = true;
	}
	#endregion


	private void RequestVideo()
	{
        isVideoDownload = false;
        isWatchfailed = false;
        isWatchSuccessfully = false;

        if (IsInvoking("CheckVideoFailed")) {
			CancelInvoke ("CheckVideoFailed");
		}
		Invoke ("CheckVideoFailed", 60f);
		
			rewardBasedVideo.LoadAd(CreateAdRequest(), adUnitId);
	}

	private AdRequest CreateAdRequest()
	{
		bool canTakeChildDirectedAds = false;
		return new AdRequest.Builder()			       
				.AddExtra("npa", "1")
				.TagForChildDirectedTreatment(canTakeChildDirectedAds)
				.Build();
	}

	public bool IsAdAvailable()
	{
		bool isVideoCached = false;
		if (rewardBasedVideo != null && rewardBasedVideo.IsLoaded()) {
			isVideoCached = true;
		}
		return isVideoCached;
	}

	public bool ShowRewardedVideo()
	{
		if (rewardBasedVideo != null && rewardBasedVideo.IsLoaded ()) {
            isAdClicked = true;
			rewardBasedVideo.Show ();
			return true;
		}
		return false;
	}

	void CheckVideoFailed()
	{
        CancelInvoke("CheckVideoFailed");
		if (isWatchfailed) {
			isWatchfailed = false;
			Invoke ("RequestVideo", 60f);
		} else if (!isVideoDownload) {
			Invoke ("CheckVideoFailed", 60f);
		}
	}

	void SuccessfullyAdDisplay()
	{
		if (isWatchSuccessfully) {
			AdMobController.Instance.AdsSuccessfullyCallback ();
		} else if (isWatchfailed) {
			AdMobController.Instance.AdsfailedCallback ();
		}
		this.isAdClicked = false;
		this.isVideoDownload = false;
		this.isWatchfailed = false;
		CancelInvoke ("CheckVideoFailed");
		this.isWatchSuccessfully = false;
		Invoke ("RequestVideo", 10f);
	}

	void CallFromPause(bool IsPaused)
	{
		if (!IsPaused && this.isAdClicked) {
			Invoke ("SuccessfullyAdDisplay", 0f);
		}
	}

	void OnApplicationFocus(bool focus){
		if (focus) {
			if (PauseCalled) {
				PauseCalled = false;
				CallFromPause (!focus);
			}
		} else {
			if (!PauseCalled) {
				PauseCalled = true;
				CallFromPause (!focus);
			}
		}
	}

	void OnApplicationPause(bool ispaused)
	{
		if (!ispaused) {
			if (PauseCalled) {
				PauseCalled = false;
				CallFromPause (ispaused);
			}
		} else {
			if (!PauseCalled) {
				PauseCalled = true;
				CallFromPause (ispaused);
			}
		}
	}
}
