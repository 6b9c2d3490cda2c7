using System;
using GoogleMobileAds.Api;
using UnityEngine;

public class AdMobController_Banner : Singleton<AdMobController_Banner>
{
	private BannerView bannerView;

	private bool isRequestForLoad = false;
	private bool isBannerDownload = false;

	private string adUnitId = "unexpected_platform";

	void Start()
	{

	}

	public void Init(){ EnableAdMob ();}

	private void EnableAdMob()
	{
#if UNITY_ANDROID

        if (IpAddressManager.Instance.gameUserType == IpAddressManager.GameUser.Live || !(Debug.isDebugBuild)){
			adUnitId = string.Empty;
		} else {
			adUnitId= "ca-app-pub-3940256099942544/6300978111";
		}
			
#elif UNITY_IOS
			adUnitId = "unexpected_platform";
		Debug.Log ("invalid platform");
#else
			adUnitId = "unexpected_platform";
			Debug.Log ("invalid platform");
#endif

		Invoke ("RequestBanner", 3f);
	}

	private void RequestBanner()
	{
		this.isRequestForLoad = false;
		if(isInternetAvailable())
		{
			if (this.bannerView != null) {
				this.bannerView.Destroy();
			}
			this.isBannerDownload = false;
			this.isRequestForLoad = true;
			this.bannerView = new BannerView(adUnitId, AdSize.SmartBanner, AdPosition.Bottom);

			// Called when an ad request has successfully loaded.
			this.bannerView.OnAdLoaded += this.HandleAdLoaded;
			// Called when an ad request failed to load.
			this.bannerView.OnAdFailedToLoad += this.HandleAdFailedToLoad;
			// Called when an ad is clicked.
			this.bannerView.OnAdOpening += this.HandleAdOpened;
			// Called when the user returned from the app after an ad click.
			this.bannerView.OnAdClosed += this.HandleAdClosed;
			// Called when the ad click caused the user to leave the application.
			this.bannerView.OnAdLeavingApplication += this.HandleAdLeftApplication;

			// Create an empty ad request.
			AdRequest request = this.CreateAdRequest();

			// Load the banner with the request.
			this.bannerView.LoadAd(request);
		}
	}


	private void DestroyBanner()
	{
		if (this.bannerView != null) {
			this.bannerView.Destroy ();
		}
	}

	private AdRequest CreateAdRequest()
	{
		bool canTakeChildDirectedAds = false;
		return new AdRequest.Builder().TagForChildDirectedTreatment (canTakeChildDirectedAds).Build();
	}

	public void ShowBanner()
	{
		bool isBannerShowed = false;
		if (this.isBannerDownload && this.bannerView != null) {
			isBannerShowed = true;
			this.bannerView.Show ();
		}
		if (!isRequestForLoad && !isBannerShowed) {
			CancelInvoke ("RequestBanner");
			Invoke ("RequestBanner", 10f);
		}
	}

	public void HideBanner()
	{
		if (this.bannerView != null) {
			this.bannerView.Hide ();
		}
	}

	#region Banner callback handlers

	public void HandleAdLoaded(object sender, EventArgs args)
	{
		this.isBannerDownload = true;
		isRequestForLoad = false;
		HideBanner ();
	}

	public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		this.isBannerDownload = false;
		Invoke ("RequestBanner", 120f);
	}

	public void HandleAdOpened(object sender, EventArgs args)
	{
	}

	public void HandleAdClosed(object sender, EventArgs args)
	{
	}

	public void HandleAdLeftApplication(object sender, EventArgs args)
	{
	}

	bool isInternetAvailable()
	{
		if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork || Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork) {
			return true;
		}
		return false;
	}

	#endregion
}
