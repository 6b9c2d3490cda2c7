/*
 * Runs the lives popup. Start chooses which buttons show from LifeController's lives count, and
 * when no lives remain, the device is online and a video ad is ready, it enlarges the panel to fit
 * the video button. Each button blocks input, plays tap feedback and acts after 0.5 seconds. The
 * actions are buying a full refill with coins, opening the Facebook lives or login screen, or
 * playing a rewarded video whose completion event closes the popup. isCloseButtonPress records
 * whether the popup was left through close, which OnDisable needs.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LannoLin.Controllers;

public class LifeScreen : MonoBehaviour {
	
	public GameObject btnCoins;
	public GameObject btnReload;
	public GameObject btnAskFriend;
	public GameObject btnSendLives;
	public GameObject btnVideo;
	public GameObject lifeRefillInstruction;
	/// <summary>
	/// Start sets this to 10 regardless of the Inspector value.
	/// </summary>
	public int LifeRefillCoinValue = 10;
	
	public Text LifeText;
	public GameObject NextLife;
	public GameObject txt_refillmessage;
	
	/// <summary>
	/// Starts true, so a popup disabled without any button press counts as closed; the other
	/// buttons set it to false.
	/// </summary>
	bool isCloseButtonPress = true;
	
	// Use this for initialization
	void Start () 
	{
		btnSendLives.SetActive(false);

		// With at least one life, the coin and reload buttons are hidden; with all lives, the
		// next-life timer is hidden too.
		if(Singleton<LifeController>.Instance.livesCount > 0)
		{
			if(Singleton<LifeController>.Instance.livesCount == Singleton<LifeController>.Instance.maxLivesCount)
			{
				NextLife.SetActive(false);
			}
			
			btnCoins.SetActive(false);
			btnReload.SetActive(false);
		}      
		else if(UserProfile.instance.isInternetAvailable() && Singleton<AdMobController>.Instance.IsAdAvailable(AdMobController.AdPlacement.LifeScreen, AdMobController.AdType.Video))
		{
			// The panel is resized to fit the video button when a life video is ready online.
			transform.Find("MainContent").GetComponent<RectTransform> ().sizeDelta = new Vector2(614,750);
			btnSendLives.SetActive(false);
			btnVideo.gameObject.SetActive(true);
		}
		
		if(txt_refillmessage != null)
		{
			if(FacebookHelper.instance.isUserLoggedIn())
				txt_refillmessage.GetComponent<Text>().setTextWithID("txt_liferefillconnect");
			else
				txt_refillmessage.GetComponent<Text>().setTextWithID("txt_liferefillconnect");
		}
		
		LifeRefillCoinValue = 10 ;
		if(LifeText != null)
		{
			LifeText.text = LifeRefillCoinValue+string.Empty;
		}
	}
	
	void OnEnable ()
	{
		LifeController.OnLifeCountUpdatedEvent += OnLifeCountUpdated;
		
		AdMobController.OnAdVideoCompleted += SupersonicAds_OnAdVideoCompleted;
		AdMobController.OnAdVideoFailed += SupersonicAds_OnAdVideoFailed;
	}
	
	void  OnDisable ()
	{
		LifeController.OnLifeCountUpdatedEvent -= OnLifeCountUpdated;
		
		AdMobController.OnAdVideoCompleted -= SupersonicAds_OnAdVideoCompleted;
		AdMobController.OnAdVideoFailed -= SupersonicAds_OnAdVideoFailed;

		// TryOtherGameScreen spawns only when LifeController exists, no lives remain, the popup
		// was left through close and the PlayerPrefs key is not yet -1. The key is set to -1
		// first, so later closes skip it.
		if(Singleton<LifeController>.Instance != null && Singleton<LifeController>.Instance.livesCount == 0 && isCloseButtonPress && PlayerPrefs.GetInt("ShowSpotAdBannerLifeController", 0) != -1)
		{
			PlayerPrefs.SetInt("ShowSpotAdBannerLifeController",-1);
			StackManager.instance.SpawnUIScreen("TryOtherGameScreen", false);
		}
	}
	
	/// <summary>
	/// The refill instruction is hidden when full. Otherwise it is shown, and once a life exists
	/// the reload button is hidden and the btnCoins tween with id "1" restarts.
	/// </summary>
	void OnLifeCountUpdated(int livesCount, bool isFull)
	{
		if(isFull)
		{
			lifeRefillInstruction.SetActive(false);
		}
		else
		{
			lifeRefillInstruction.SetActive(true);
			
			if(livesCount > 0)
			{
				btnReload.SetActive(false);
				btnCoins.GetComponent<DOTweenAnimation>().DORestartById("1");
			}
		}
	}
	
	public void OnCloseButtonPressed(Transform clickedButton)
	{
		if(InputController.canInput)
		{
			InputController.instance.DisableInputForDelay(0.5f);
			GameUIController.instance.OnButtonTap(clickedButton);
			isCloseButtonPress = true;
			Invoke("OnClose",0.5f);
		}
	}
	
	public void OnReloadClick(Button clickedButton)
	{
		if(InputController.canInput)
		{
			InputController.instance.DisableInputForDelay(0.5f);
			GameUIController.instance.OnButtonTap(clickedButton);
			isCloseButtonPress = false;
			
			Invoke("OnReload",0.5f);
		}
	}
	
	void OnReload()
	{
		// With a balance of 25, the refill costs 10, leaves 15 and fills lives to maxLivesCount.
		// With a balance of 8, the popup closes and the shop opens instead.
		if(UserProfile.CurrencyBalance >= LifeRefillCoinValue)
		{
			UserProfile.DeductCurrency(LifeRefillCoinValue);
			Singleton<LifeController>.Instance.AddLife(Singleton<LifeController>.Instance.maxLivesCount,true);
			Singleton<LifeController>.Instance.RefreshTimerData();
			OnClose();
		}
		else
		{
			OnClose();
			StackManager.instance.SpawnUIScreen("ShopScreen",false);
			// lastScreen is set after the shop has been spawned.
			ShopScreen.lastScreen = "LifeScreen";
		}
	}
	
	void OnClose()
	{
		StackManager.instance.OnBackButtonPressed();
	}

	public void OnAskFriendsButtonPressed(Transform clickedButton)
	{
		if(InputController.canInput)
		{
			InputController.instance.DisableInputForDelay(0.5f);
			GameUIController.instance.OnButtonTap(clickedButton);
			isCloseButtonPress = false;

			// The despawn animation and delay are turned off so that this popup leaves at once,
			// before the Facebook screen spawns.
			if(GetComponent<WindowTransition>() != null)
			{
				GetComponent<WindowTransition>().doAnimateOnDespawn = false;
				GetComponent<WindowTransition>().DespawnDelay = 0;
			}

			StackManager.instance.OnBackButtonPressed(true);
			// Logged-in players get the lives screen; others get the login screen.
			if(FacebookHelper.instance.isUserLoggedIn())
				StackManager.instance.SpawnUIScreen("Facebook-Lives",false);
			else
				StackManager.instance.SpawnUIScreen("FacebookLogin_New",false);
		}
	}
	
	public void OnWatchVideoButtonPressed(Transform clickedButton)
	{
		if(InputController.canInput)
		{
			InputController.instance.DisableInputForDelay(0.5f);
			GameUIController.instance.OnButtonTap(clickedButton);
			isCloseButtonPress = false;
			Invoke ("onWatchVideo", 0.5f);
		}
	}
	
	void onWatchVideo()
	{
		// When offline, no ad is requested; input is blocked again and the common error message is
		// shown.
		if(UserProfile.instance.isInternetAvailable())
		{
			Singleton<AdMobController>.Instance.ShowRewardedVideo(AdMobController.AdPlacement.LifeScreen);
		}
		else
		{
			InputController.instance.DisableInputForDelay(0.5f);
			StackManager.instance.ShowMessage("txt_error", "common_msg_1");
		}
	}
	
	void SupersonicAds_OnAdVideoCompleted()
	{
		// The reward coroutine runs on the EpisodeScreenManager instance, and the popup closes 0.5
		// seconds later.
		EpisodeScreenManager.instance.StartCoroutine("OnWatchVideoComplete");
		Invoke("OnClose",0.5f);
	}
	
	void SupersonicAds_OnAdVideoFailed()
	{
		
	}
}
