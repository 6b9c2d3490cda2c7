/*
 * A popup that sells three uses of a power for coins. OnEnable subscribes to the coin-fetch event,
 * resets Power_Id to 1 and pauses gameplay after 0.25 s. Start then shows the content and price
 * for that power. A buy tap runs OnBuy at once or after 0.4 s. OnBuy either deducts the price and
 * adds three uses, or sends the player to the shop. CheckCoinsOnServer, OnUserGoldReceived and
 * StartThresholdTimer form a server fetch with a timeout that ends in OnBuy.
 */
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;

public class PowerPurchase : MonoBehaviour {
	//Variables
	public Transform PowerContainer;
	public Text CoinTex;	
	public Text PowerTitle;
	public Text PowerContain;
    public int Power_Id;
    /// <summary>
    /// The default of 25 is replaced in Start by 45, 24 or 35 for powers 1, 2 and 3.
    /// </summary>
    int coinsToPurcahse = 25;

    private DataBaseManager.RequestStages lastRequestStage = DataBaseManager.RequestStages.NotDefined;

    void OnEnable()
    {
        DataBaseManager.OnUserCoinDetailFetched += new System.Action<bool>(OnUserGoldReceived);
        // Start reads Power_Id after this line, so only a value assigned between activation and
        // Start selects a different power.
        Power_Id = 1;
        Invoke("DisableGamePlayTouch", 0.25f);
    }

    void DisableGamePlayTouch()
    {
        if (GamePlayUI.instance)
        {
            GamePlayUI.instance.isGamePaused = true;
        }
    }
    void Start()
    {
        // With Power_Id 0, the content and price keep their existing state and the price stays at
        // 25.
        if (Power_Id != 0)
        {
            PowerContainer.Find("Content_01").gameObject.SetActive(Power_Id == 1);
            PowerContainer.Find("Content_02").gameObject.SetActive(Power_Id == 2);
            PowerContainer.Find("Content_03").gameObject.SetActive(Power_Id == 3);

            if (Power_Id == 1)
            {
                coinsToPurcahse = 45;
                PowerTitle.setTextWithID("helpMatch_LT_0");
                PowerContain.setTextWithID("txt_powerpurchase1");
            }
            else if(Power_Id == 2)
            {
                coinsToPurcahse = 24;
                PowerTitle.setTextWithID("txtpowertitle_2");
                PowerContain.setTextWithID("txt_powerpurchase2");
            }
            else if (Power_Id == 3)
            {
                coinsToPurcahse = 35;
                PowerTitle.setTextWithID("txtpowertitle_3");
                PowerContain.setTextWithID("txt_powerpurchase3");
            }

            // Concatenating with an empty string turns the price into text, for example "45".
            CoinTex.text = coinsToPurcahse + string.Empty;
        }
    }

    public void OnBuyButtonClick(Button clickedButton) 
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(clickedButton, true);
            // With AWSSync on, the purchase runs immediately; otherwise it runs 0.4 s later.
            if (Constants.AWSSync)
            {
                OnBuy();
            }
            else
            {
                Invoke("OnBuy", 0.4f);
            }
		}
	}

    /// <summary>
    /// A timeout of UserProfile.DefaultThresoldTime is started first. If OnUserGoldReceived arrives
    /// before it, the timer is cancelled and the purchase proceeds; otherwise StartThresholdTimer
    /// shows the error. The full profile is fetched if no sync has happened yet, otherwise only the
    /// coin count.
    /// </summary>
    void CheckCoinsOnServer()
    {
        if (Constants.AWSSync)
        {
            CancelInvoke("StartThresholdTimer");
            Invoke("StartThresholdTimer", UserProfile.DefaultThresoldTime);
            Singleton<DataBaseManager>.Instance.EnableCommonSync(false, 0.0f);
            if (!Singleton<DataBaseManager>.Instance.isSyncBefore)
            {
                Singleton<DataBaseManager>.Instance.GetUserProfileData(UserProfile.uniqueId);
            }
            else
            {
                Singleton<DataBaseManager>.Instance.GetUserCoin();
            }
        }
        else
        {
            OnUserGoldReceived(true);
        }
    }

    /// <summary>
    /// The isReceived value is not checked, so a failed fetch still goes on to OnBuy.
    /// </summary>
    void OnUserGoldReceived(bool isReceived)
    {
        Singleton<DataBaseManager>.Instance.DisableCommonSync(false);
        CancelInvoke("StartThresholdTimer");
        OnBuy();
    }

    void StartThresholdTimer()
    {

        Singleton<DataBaseManager>.Instance.DisableCommonSync(false);
        StackManager.instance.ShowMessage("txt_error", "common_msg_1", false);
    }

	void OnBuy()
	{
		// For example, a balance of 50 with a price of 45 leaves 5 coins, adds 3 uses and closes
		// the popup after 0.3 s. A balance of 40 goes to the shop instead.
		if(UserProfile.CurrencyBalance >= coinsToPurcahse)
		{
			UserProfile.DeductCurrency(coinsToPurcahse, false);
            UserProfile.UpdateCurrencyBalance();
           
            if (Constants.AWSSync)
            {
                UserProfile.instance.SetPowerCount(Power_Id, (UserProfile.instance.GetPowerCount(Power_Id) + 3));
                
                // The in-game power counter is refreshed only while a level is being played.
                if(GamePlayUI.instance != null && GamePlayUI.instance.isGamePlay)
				{
				    GamePlayUI.instance.setGamePowerTextCount(Power_Id);
				}
                Invoke("OnClose", 0.3f);
            }
            else
            {
                UserProfile.instance.SetPowerCount(Power_Id, (UserProfile.instance.GetPowerCount(Power_Id) + 3));
                if( GamePlayUI.instance != null && GamePlayUI.instance.isGamePlay)
				{
				    GamePlayUI.instance.setGamePowerTextCount(Power_Id);                    
				}

                Invoke("OnClose", 0.3f);
            }
		}
		else
		{
			// The popup is removed and "PowerPurchase" plus the id is stored so the shop can refer
			// back to it. That non-empty value also keeps OnDisable from unpausing the game.
			StackManager.instance.PopScreeen ();
			ShopScreen.lastScreen = "PowerPurchase"+Power_Id;
			StackManager.instance.SpawnUIScreen("ShopScreen",false);
			Destroy(this.gameObject);
		}
	}
   
	public void OnCloseClick(Transform clickedButton)
	{
        if(InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(clickedButton, true);
            Invoke("OnClose", 0.5f);
        }
	}
   
	void OnClose()
	{
		StackManager.instance.OnBackButtonPressed (true);
	}

    void OnDisable()
    {
        DataBaseManager.OnUserCoinDetailFetched -= new System.Action<bool>(OnUserGoldReceived);
        // The game is unpaused only when no shop trip was recorded.
        if (GamePlayUI.instance && ShopScreen.lastScreen == string.Empty)
        {
            GamePlayUI.instance.isGamePaused = false;
        }
    }
}
