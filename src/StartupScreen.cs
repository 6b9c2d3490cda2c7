/*
 * Drives the startup offer popup. On enable it logs the screen, subscribes to purchase completion,
 * records a start time and fills either the coins panel or the bundle panel from SKU data chosen
 * by the offer show count modulo 3. The buy button waits 0.4 s, checks connectivity and starts a
 * purchase. The completion event re-enables input and, when the bought product id contains
 * "startupoffer", marks the purchase and closes the screen. On disable it unsubscribes, turns the
 * start time into seconds spent, leaving out time spent unfocused, and records shop and offer data
 * when AWS sync is on.
 */
using UnityEngine;
using LannoLin.Controllers;
using UnityEngine.UI;
using System.Collections;
using System.Globalization;
using System.Linq;
using System;
using System.Collections.Generic;

public class StartupScreen : MonoBehaviour
{
	private float spentTime;
	/// <summary>
	/// This field is never reassigned in this class and is passed to the shop log as the screen
	/// label.
	/// </summary>
	private string lastScreen = "LevelFail";
	private float pauseStartTime;
	private string clickedInApp = string.Empty;
	private bool didPurchase;
	
    public Transform CoinsContent;
	public Transform BundleContent;


    [SerializeField]
    AudioClip a_sale;
    /// <summary>
    /// Blocks input for a short time, plays the tap sound and the scale animation, then closes
    /// after 0.4 s through Invoke by method name.
    /// </summary>
    public void OnCloseButtonPressed(Transform  clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.Instance.DisableInputForDelay();
            GameUIController.instance.OnButtonTap();
            GameUIController.instance.Object_Scale_Animation(clickedButton, 0);
            Invoke("OnClose", 0.4f);
        }
        
    }

    void OnClose()
    {
        StackManager.Instance.OnBackButtonPressed(true);
    }

    void Start()
	{
        // Start runs once per component, so the sale clip plays on the first show only and not
        // when the screen is enabled again.
        Invoke("PlaySaleClip", 0.75f);
    }

    void PlaySaleClip()
    {
        if (AudioManager.isSoundEnabled)
            transform.audioSource().Play();
    }

    void OnEnable ()
	{
		FirebaseController.analytics.LogScreenName (ScreenName.offer_startup.ToString ());
		InAppDataManager.OnPurchaseCompleted += OnPurchaseCompletedEvent;

		// spentTime holds the start timestamp until OnDisable turns it into a duration.
		spentTime = Time.realtimeSinceStartup;

		SetStarterPackData ();
    }

	void SetStarterPackData()
	{

		string skuId = "com.lannolin.christmascookie.startupofferbundl1";
		// The remainder picks the offer. 1 gives the first coins SKU and 2 gives the second; any
		// other remainder, including 0 or a negative one, gives the bundle. For example, a count
		// of 4 leaves 1, so coins1 is shown.
		if (StartupOfferController.Instance.GetOfferShowCount ()%3 == 1)
			skuId = "com.lannolin.christmas.cookie.startupoffercoins1";
		else if (StartupOfferController.Instance.GetOfferShowCount ()%3 == 2)
			skuId = "com.lannolin.christmas.cookie.startupoffercoins2";
		else 
			skuId = "com.lannolin.christmas.cookie.startupofferbundle1";

		// Coin SKUs fill the coins panel and all others fill the bundle panel. Both branches find
		// their labels and button by child path under the panel's parent, so renaming those UI
		// objects breaks this code.
		if (skuId.Contains ("coins")) {
			SkuData skuData = InAppDataManager.instance.GetSkuDataForKey (skuId);
			CoinsContent.parent.Find ("Sale-Container/Image-Sale/Text-offer").GetComponent<Text> ().text = skuData.discount.ToString () + "%";
			// rewardtext must parse as an int or int.Parse throws. "##,#" with the invariant
			// culture groups thousands, so 25000 becomes "25,000", and the result replaces "###"
			// in the localized text.
			string coinsStr = int.Parse (skuData.rewardtext).ToString ("##,#", CultureInfo.InvariantCulture);
			coinsStr = LocaleManager.instance.GetTextFromID ("txt_coins_TB").Replace ("###", coinsStr);
			CoinsContent.Find ("Text").GetComponent<Text> ().text = coinsStr;

			// Uses the store's localized price when it is available; otherwise it joins the
			// currency symbol and the base price.
			if (InAppDataManager.instance.isGetLocizationPrice) {
				CoinsContent.parent.Find ("btn-buy/Text").GetComponent<Text> ().text = skuData.price;
			} else {
				CoinsContent.parent.Find ("btn-buy/Text").GetComponent<Text> ().text = skuData.pricesymbol + string.Empty + skuData.baseprice;
			}
			CoinsContent.parent.Find ("btn-buy").GetComponent<StoreSKU> ().SKU = skuData.sku;
            // isconsumable is stored as an int, and only 1 counts as consumable.
            CoinsContent.parent.Find("btn-buy").GetComponent<StoreSKU>().isConsumable = skuData.isconsumable == 1 ? true : false;
            CoinsContent.parent.Find ("btn-buy/previous-discount/txt-prevoius-discount").GetComponent<Text>().text =  InAppDataManager.instance.GetActualPriceFromDiscount(skuData.price, skuData.discount.ToString());

			CoinsContent.gameObject.SetActive (true);
		} else {
			SkuData skuData = InAppDataManager.instance.GetSkuDataForKey (skuId);
			BundleContent.parent.Find ("Sale-Container/Image-Sale/Text-offer").GetComponent<Text> ().text = skuData.discount.ToString () + "%";
			string coinsStr = int.Parse (skuData.rewardtext).ToString ("##,#", CultureInfo.InvariantCulture);
			coinsStr = LocaleManager.instance.GetTextFromID ("txt_coins_TB").Replace ("###", coinsStr);
            // Non-coin rewards with a nonzero value count as powers, and both "coins" and "coin"
            // are excluded. For example, coins, hammer 1 and bomb 0 give a count of 1.
            List<PurchaseRewards> powers = skuData.purchaserewardsdata.FindAll(r => r.rewardtype != "coins" && r.rewardtype != "coin" && r.rewardvalue != 0);
            coinsStr = coinsStr + " + " + LocaleManager.instance.GetTextFromID("txtPowers").Replace ("###", powers.Count.ToString());
			BundleContent.Find ("Text").GetComponent<Text> ().text = coinsStr;

			if (InAppDataManager.instance.isGetLocizationPrice) {
				BundleContent.parent.Find ("btn-buy/Text").GetComponent<Text> ().text = skuData.price;
			} else {
				BundleContent.parent.Find ("btn-buy/Text").GetComponent<Text> ().text = skuData.pricesymbol + string.Empty + skuData.baseprice;
			}
			BundleContent.parent.Find ("btn-buy").GetComponent<StoreSKU> ().SKU = skuData.sku;
            BundleContent.parent.Find("btn-buy").GetComponent<StoreSKU>().isConsumable = skuData.isconsumable == 1 ? true : false;
            BundleContent.parent.Find ("btn-buy/previous-discount/txt-prevoius-discount").GetComponent<Text>().text = InAppDataManager.instance.GetActualPriceFromDiscount(skuData.price, skuData.discount.ToString());

			BundleContent.gameObject.SetActive (true);
		}
	}

    void OnDisable()
    {
        // Pairs with the subscription in OnEnable, so a hidden screen no longer reacts to
        // purchases.
        InAppDataManager.OnPurchaseCompleted -= OnPurchaseCompletedEvent;

        // Turns the stored start time into whole seconds, rounded up.
        spentTime = Mathf.Ceil(Time.realtimeSinceStartup - spentTime);

        // A negative span falls back to a random 3 to 6 seconds, because the int overload of
        // Random.Range excludes 7.
        if (spentTime < 0)
            spentTime = UnityEngine.Random.Range(3, 7);
        if (Constants.AWSSync)
		{
			DataBaseManager.Instance.InsertUserShopDetails(lastScreen, spentTime, clickedInApp, UserProfile.instance.GetShopCountBeforePurchase(), "Startup Offer");
			// Applies the same modulo-3 mapping as SetStarterPackData to tag the offer that is
			// recorded with the purchase flag.
			if (StartupOfferController.Instance.GetOfferShowCount () % 3 == 1)
				DataBaseManager.Instance.InsertStarterOfferData ("coin1", didPurchase ? 1 : 0);
			else if (StartupOfferController.Instance.GetOfferShowCount () % 3 == 2)
				DataBaseManager.Instance.InsertStarterOfferData ("coin2", didPurchase ? 1 : 0);
			else
				DataBaseManager.Instance.InsertStarterOfferData ("bundle1", didPurchase ? 1 : 0);
		}

		// The shop visit count before purchase is reset only when this offer was bought.
		if (didPurchase) 
		{
			UserProfile.instance.ResetShopCountOnPurchase ();
		}
    }

    public void OnBuyButtonPressed(Transform clicked)
    {
        if (InputController.canInput)
        {

            // Input stays disabled with no timeout; in this class it comes back only on
            // OnPurchase's offline path or in OnPurchaseCompletedEvent.
            InputController.Instance.DisableInput();
            GameUIController.instance.OnButtonTap();
            StartCoroutine("OnPurchase", clicked);
        }
    }

    IEnumerator OnPurchase(Transform btn)
	{
		yield return new WaitForSeconds(0.4f);

        if(!UserProfile.instance.isInternetAvailable())
		{
			InputController.Instance.EnableInput();
			StackManager.Instance.ShowMessage("txt_error","common_msg_1",false);
		}
		else{
			// clickedInApp keeps the SKU description for the shop log written in OnDisable.
			InAppDataManager.instance.PurchaseProduct (btn.GetComponent<StoreSKU> ().SKU, true);
			SkuData purchasedSku = InAppDataManager.instance.GetSkuDataForKey (btn.GetComponent<StoreSKU> ().SKU);
			if (purchasedSku != null) {
				clickedInApp = purchasedSku.inappdescription;
			}
		}
		
    }

	void OnPurchaseCompletedEvent (bool didSucceded)
	{
		InputController.Instance.EnableInput ();
		if (didSucceded) {
			// The completion event is static, so only a stored productId containing "startupoffer"
			// counts as this screen's purchase. An empty id is ignored.
			string purchasedFrom = PlayerPrefs.GetString ("productId", string.Empty);
			if (purchasedFrom != string.Empty && purchasedFrom.Contains ("startupoffer")) {
				didPurchase = true;
				StackManager.Instance.OnBackButtonPressed (true);
			}
		}
    }

    void OnApplicationFocus(bool isFocus)
    {
        if (isFocus)
        {
            // The paused span is added to the stored start time, so OnDisable's subtraction leaves
            // it out. For example, start 100, pause 110, resume 130 gives 120, and a disable at
            // 140 gives 20 seconds.
            spentTime = spentTime + (Mathf.Ceil(Time.realtimeSinceStartup) - pauseStartTime);
        }
        else
        {
            pauseStartTime = Mathf.Ceil(Time.realtimeSinceStartup);
        }
    }
}
