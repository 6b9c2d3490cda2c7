using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The studio's other games offered on the spot-ad button and popups. lstSpotAdsDisplay follows
/// UserProfile.SpotAdPriorityList (same order, so an index is valid in both lists);
/// DisplaySpotAdIndex is the first game that is neither installed nor already opened from a spot
/// ad (PlayerPrefs "SpotAds_" + name), or -1 when none is left.
/// </summary>
public class SpotAdsManager : MonoBehaviour
{
	[Serializable]
	public class SpotAdsClass
	{
		public string ApplicationName;
		public string GooglePackageName;
		public string PackageName;
		public bool isApplicationInstall;
	}

	static SpotAdsManager _instance;

	public static SpotAdsManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<SpotAdsManager>();
				if (_instance == null)
					_instance = new GameObject("SpotAdsManager").AddComponent<SpotAdsManager>();
			}
			return _instance;
		}
	}

	/// <summary>Raised when DisplayIndexinScreen(true) has chosen the game again.</summary>
	public static event Action OnSpotAdsUpdate;

	[HideInInspector]
	public int DisplaySpotAdIndex = -1;

	/// <summary>Set by CrossPromotionBannerManager once the banner sprites are loaded.</summary>
	[HideInInspector]
	public bool IsBannerDownloaded;

	List<SpotAdsClass> spotAds = new List<SpotAdsClass>();

	/// <summary>The games come from the cloud; the listeners hear once the game to show is chosen.</summary>
	void Start()
	{
		DataBaseManager.Instance.GetOtherGamesBanners(() => DisplayIndexinScreen(true));
	}

	public List<SpotAdsClass> lstSpotAdsDisplay
	{
		get
		{
			if (!MatchesPriorityList())
				BuildDisplayList();
			return spotAds;
		}
	}

	/// <summary>
	/// Chooses the game to show; with isUpdate (after a game was opened) the listeners are told.
	/// </summary>
	public void DisplayIndexinScreen(bool isUpdate)
	{
		List<SpotAdsClass> games = lstSpotAdsDisplay;
		DisplaySpotAdIndex = games.FindIndex(g => !g.isApplicationInstall && PlayerPrefs.GetInt("SpotAds_" + g.ApplicationName, 0) != 1);
		if (isUpdate && OnSpotAdsUpdate != null)
		{
			OnSpotAdsUpdate();
		}
	}

	bool MatchesPriorityList()
	{
		List<OtherGamesBanner> games = UserProfile.SpotAdPriorityList;
		if (games.Count != spotAds.Count)
			return false;
		for (int i = 0; i < games.Count; i++)
		{
			if (games[i].GameName != spotAds[i].ApplicationName || games[i].PackageName != spotAds[i].PackageName)
				return false;
		}
		return true;
	}

	void BuildDisplayList()
	{
		List<SpotAdsClass> list = new List<SpotAdsClass>();
		foreach (OtherGamesBanner game in UserProfile.SpotAdPriorityList)
		{
			SpotAdsClass spotAd = new SpotAdsClass();
			spotAd.ApplicationName = game.GameName;
			spotAd.GooglePackageName = game.PackageName;
			spotAd.PackageName = game.PackageName;
			spotAd.isApplicationInstall = isAppInstall(game.PackageName);
			list.Add(spotAd);
		}
		spotAds = list;
	}

	bool isAppInstall(string packageName)
	{
		if (Application.platform != RuntimePlatform.Android || string.IsNullOrEmpty(packageName))
			return false;

		AndroidJavaClass objCustomUnityPlugin = new AndroidJavaClass("com.lannolin.androidunityplugin.PluginUtilityCollection");
		AndroidJavaClass unityActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject objJavaActivity = unityActivity.GetStatic<AndroidJavaObject>("currentActivity");
		return objCustomUnityPlugin.CallStatic<bool>("appInstalledOrNot", objJavaActivity, packageName);
	}
}
