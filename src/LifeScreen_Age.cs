/*
 * A variant of the lives popup. Start shows the lives title with a confirm button when the player
 * has lives, or a get-more-lives title with the coin reload button when none remain. Reload spends
 * the coin value to fill lives or opens the shop when the balance is short. The event handling,
 * delayed close and one-time TryOtherGameScreen on closing with no lives follow LifeScreen,
 * without video or friend options.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LannoLin.Controllers;

public class LifeScreen_Age : MonoBehaviour {

	public GameObject btnCoins;
	public GameObject btnReload;
	public GameObject btnGreat;
	public Text Title_text;
	public GameObject lifeRefillInstruction;
	public int LifeRefillCoinValue = 10;
	
	public Text LifeText;
	public GameObject NextLife;
	
	bool isCloseButtonPress = true;
	
	// Use this for initialization
	void Start () 
	{
		// With lives left, the confirm button replaces reload, and the next-life timer hides when
		// lives are at maxLivesCount.
		if(Singleton<LifeController>.Instance.livesCount > 0)
		{
			if(Singleton<LifeController>.Instance.livesCount == Singleton<LifeController>.Instance.maxLivesCount)
			{
				NextLife.SetActive(false);
			}

			Title_text.setTextWithID("txtLives");
			btnReload.SetActive(false);
			btnGreat.SetActive(true);
		}
		else
		{
			btnReload.SetActive(true);
			btnGreat.SetActive(false);
			Title_text.setTextWithID("txt_getMoreLife");
		}
		
		// The Inspector value is overwritten, so the price shown reads "10".
		LifeRefillCoinValue = 10 ;
		if(LifeText != null)
		{
			LifeText.text = LifeRefillCoinValue+string.Empty;
		}
	}
	
	void OnEnable ()
	{
		LifeController.OnLifeCountUpdatedEvent += OnLifeCountUpdated;
	}
	
	void  OnDisable ()
	{
		LifeController.OnLifeCountUpdatedEvent -= OnLifeCountUpdated;
		// The PlayerPrefs key is shared with LifeScreen, so once either screen sets it to -1,
		// neither spawns TryOtherGameScreen again.
		if(Singleton<LifeController>.Instance != null && Singleton<LifeController>.Instance.livesCount == 0 && isCloseButtonPress && PlayerPrefs.GetInt("ShowSpotAdBannerLifeController", 0) != -1)
		{
			PlayerPrefs.SetInt("ShowSpotAdBannerLifeController",-1);
			StackManager.instance.SpawnUIScreen("TryOtherGameScreen", false);
		}
	}

	void OnLifeCountUpdated(int livesCount, bool isFull)
	{
		if(isFull)
		{
			lifeRefillInstruction.SetActive(false);
		}
		else
		{
			lifeRefillInstruction.SetActive(true);
			
			// A life gained during a refill hides reload and restarts the coin tween with id "1".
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
		// The comparison is >=, so a balance of exactly 10 still pays and ends at 0.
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
			// Sets the same lastScreen value that LifeScreen sets.
			ShopScreen.lastScreen = "LifeScreen";
		}
	}
	
	void OnClose()
	{
		StackManager.instance.OnBackButtonPressed();
	}

}
