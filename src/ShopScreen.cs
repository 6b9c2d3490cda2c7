/*
 * Fills and runs the in-app purchase shop. On enable it copies SKU, reward text and price from
 * InAppDataManager.InAppData into the rows under ShopContentRoot and into two separate rows,
 * Coin-2 and Coin-5. It also subscribes to purchase completion and may schedule a theme sale
 * popup. A purchase press waits 0.4s, checks connectivity, then buys the SKU held by the button's
 * parent. On disable, the static lastScreen picks a screen to reopen and is then cleared.
 */
using System.Collections;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class ShopScreen : MonoBehaviour
{
	#region PUBLIC_VARS
	public Transform ShopContentRoot;
	#endregion
	public static string lastScreen = string.Empty;

	#region UI_CALLBACKS
	public void OnCloseButtonPressed()
	{
		if (InputController.canInput)
		{
			InputController.instance.DisableInputForDelay(0.5f);
			GameUIController.instance.OnButtonTap(null, true);
			StackManager.instance.OnBackButtonPressed(true);
		}
	}

	private void OnEnable()
	{
		// The theme sale is scheduled only when the sibling EpisodeScreen is active, the session
		// count exceeds DisplaySession, and the stored count for the current sale is below
		// currentSaleCount.
		if (transform.parent.Find("EpisodeScreen").gameObject.activeSelf && Paying_NonPayingMangaer.instance.Session > Paying_NonPayingMangaer.instance.DisplaySession && PlayerPrefs.GetInt(UserProfile.instance.currentSale + "Count", 0) < UserProfile.instance.currentSaleCount)
		{
			InputController.instance.EnableInput();
			Invoke("OpenThemeSale", 1);
		}
		InAppDataManager.OnPurchaseCompleted += OnPurchaseCompletedEvent;
		SetShopData();
		if (StartupOfferController.Instance.doShowOnShopScreen)
			StartupOfferController.Instance.ShowStartupOffer(false);
	}


	/// <summary>
	/// Entries 1 and 4 are skipped in the loop because they belong to Coin-2 and Coin-5. Tracing i,
	/// the children receive entries 0, 2, 3, 5, 6 and so on. With n children (n at least 4),
	/// InAppData therefore needs n+2 entries. With isGetLocizationPrice the store's localized price
	/// is shown, otherwise the symbol followed by the base price.
	/// </summary>
	private void SetShopData()
	{
		int i = 0;
		foreach (Transform item in ShopContentRoot)
		{
			
            SkuData sData = InAppDataManager.instance.InAppData[i];
            if (i == 1 || i == 4)
            {
                i++;
                sData = InAppDataManager.instance.InAppData[i];
            }
            item.GetComponent<StoreSKU>().SKU = sData.sku;
			item.Find("Text").GetComponent<Text>().text = sData.rewardtext;
			if (InAppDataManager.instance.isGetLocizationPrice)
			{
                item.FindChild("btn-buy").FindChild("Text").GetComponent<Text>().text = sData.price;
			}
			else
			{
                item.FindChild("btn-buy").FindChild("Text").GetComponent<Text>().text = sData.pricesymbol +string.Empty+ sData.baseprice;
			}
            i++;
		}
        SkuData sData1 = InAppDataManager.instance.InAppData[1];
        Transform item1 = ShopContentRoot.parent.Find("Coin-2").transform;
        item1.GetComponent<StoreSKU>().SKU = sData1.sku;
        item1.Find("Text").GetComponent<Text>().text = sData1.rewardtext;
        if (InAppDataManager.instance.isGetLocizationPrice)
        {
            item1.FindChild("btn-buy").FindChild("Text").GetComponent<Text>().text = sData1.price;
        }
        else
        {
            item1.FindChild("btn-buy").FindChild("Text").GetComponent<Text>().text = sData1.pricesymbol + string.Empty + sData1.baseprice;
        }

        item1 = null;
        sData1 = InAppDataManager.instance.InAppData[4];
        item1 = ShopContentRoot.parent.Find("Coin-5").transform;
        item1.GetComponent<StoreSKU>().SKU = sData1.sku;
        item1.Find("Text").GetComponent<Text>().text = sData1.rewardtext;
        if (InAppDataManager.instance.isGetLocizationPrice)
        {
            item1.FindChild("btn-buy").FindChild("Text").GetComponent<Text>().text = sData1.price;
        }
        else
        {
            item1.FindChild("btn-buy").FindChild("Text").GetComponent<Text>().text = sData1.pricesymbol + string.Empty + sData1.baseprice;
        }
		// Input is re-enabled while the current sale is still below its display count.
		if (PlayerPrefs.GetInt(UserProfile.instance.currentSale + "Count", 0) < UserProfile.instance.currentSaleCount)
			InputController.instance.EnableInput();

		if (UserProfile.GetTotalInAppCount() >= 1)
		{
			foreach (Transform obj in ShopContentRoot)
			{
				if (obj.name != "Coin-2" || obj.name != "Coin-5")
				{
					obj.SetAsFirstSibling();
				}
			}
		}
	}

	void OpenThemeSale()
	{
		InputController.instance.DisableInputForDelay(1);
		// The sale is rechecked after the 1s delay and needs a last unlocked level above 1. The
		// two shine effects are hidden while the sale popup is open, and EnableParticles restores
		// them.
		if (UserProfile.LastUnlokedLevel > 1 && PlayerPrefs.GetInt(UserProfile.instance.currentSale + "Count", 0) < UserProfile.instance.currentSaleCount)
		{
			StackManager.instance.SpawnUIScreen("ThemeSale_Single", false);
			ShopContentRoot.parent.Find("Coin-2/sale_coin_shine_small").gameObject.SetActive(false);
			ShopContentRoot.parent.Find("Coin-5/sale_coin_shine_small").gameObject.SetActive(false);
		}
	}
	public void EnableParticles()
	{
		ShopContentRoot.parent.Find("Coin-2/sale_coin_shine_small").gameObject.SetActive(true);
		ShopContentRoot.parent.Find("Coin-5/sale_coin_shine_small").gameObject.SetActive(true);
	}

	public void OnPurchaseButtonPressed(UnityEngine.UI.Button btn)
	{
		if (InputController.canInput)
		{
			InputController.instance.DisableInputForDelay(0.5f);
			GameUIController.instance.OnButtonTap(btn, true);
			// StartCoroutine with a string name resolves OnPurchase by name, so renaming it breaks
			// this call.
			StartCoroutine("OnPurchase", btn);
		}
	}

	/// <summary>
	/// Each buy button must be a direct child of the object carrying StoreSKU. If that component is
	/// missing, input is simply re-enabled.
	/// </summary>
	IEnumerator OnPurchase(UnityEngine.UI.Button btn)
	{
		yield return new WaitForSeconds(0.4f);
		if (!UserProfile.instance.isInternetAvailable())
		{
			InputController.instance.DisableInputForDelay(0.5f);
			StackManager.instance.ShowMessage("txt_error", "common_msg_1", false);
		}
		else if (btn.transform.parent.GetComponent<StoreSKU>() != null)
		{
			string skuString = btn.transform.parent.GetComponent<StoreSKU>().SKU;
			StoreSKU SKU_component = btn.transform.parent.GetComponent<StoreSKU>();
			SkuData data = InAppDataManager.instance.GetSkuDataForKey(skuString);
            InAppDataManager.instance.PurchaseProduct(skuString, SKU_component.isConsumable);
		}
		else
		{
			InputController.instance.EnableInput();
		}
	}

	/// <summary>
	/// Input is re-enabled for both outcomes. Success stores PurchaseStatus as 1, and failure shows
	/// a note.
	/// </summary>
	private void OnPurchaseCompletedEvent(bool obj)
	{
		InputController.instance.EnableInput();
		if (obj)
		{
            PlayerPrefs.SetInt("PurchaseStatus", 1);
		}
		else
		{
			StackManager.instance.ShowMessage("txt_note",  "txt_inapp_fail", false);
		}
	}

	private void OnDisable()
	{
		InAppDataManager.OnPurchaseCompleted -= OnPurchaseCompletedEvent;
		// Rescue-type callers are reopened by tournament state. Outside a tournament "Rescue" is
		// spawned; with a Level_10 tournament active the Level_10 variant is spawned; otherwise
		// the Level_5 variant is spawned.
		if (lastScreen == "Rescue" || lastScreen == "Rescue-Objective-Video-Level_5" || lastScreen == "Rescue-Objective-Video-Level_10")
		{
			if (!Singleton<TournamentManager>.Instance.IsTournamentLevelRunning)
				StackManager.instance.SpawnUIScreen("Rescue", false, 0.5f);
			else if (Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Contains(TournamentTypes.Level_10))
				StackManager.instance.SpawnUIScreen("Rescue-Objective-Video-Level_10", false, 0.7f);
			else
				StackManager.instance.SpawnUIScreen("Rescue-Objective-Video-Level_5", false, 0.7f);
		}
		else if (lastScreen == "PowerPurchase1")
		{
			// PowerPurchase1 to PowerPurchase3 reopen the gameplay shop with the matching number,
			// only when gameplay UI exists.
			if (GamePlayUI.instance)
				GamePlayUI.instance.GamePlayRoot.GetComponent<GameProcess>().showShop(1);
		}
		else if (lastScreen == "PowerPurchase2")
		{
			if (GamePlayUI.instance)
				GamePlayUI.instance.GamePlayRoot.GetComponent<GameProcess>().showShop(2);
		}
		else if(lastScreen == "PowerPurchase3")
		{
			if (GamePlayUI.instance)
				GamePlayUI.instance.GamePlayRoot.GetComponent<GameProcess>().showShop(3);
		}
		// Clearing lastScreen keeps a later close of the shop from reopening the same screen.
		lastScreen = string.Empty;
	}
	#endregion
}
