/*
 * Fills and runs the limited-time offer popup. Start picks one offer SKU and shows either the
 * bundle or the coins layout with its banner, discount, reward text and buy button, then counts a
 * shop open. OnEnable and OnDisable hook the purchase and offer-completed events and time how long
 * the screen stays up. A buy tap disables input and starts a purchase for the button's StoreSKU.
 * The purchase-completed handler re-enables input, records which offer sold and closes the popup
 * when it came from an offer source. OnDisable reports time spent and source to the database when
 * Constants.AWSSync is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;

public class OfferScreen : MonoBehaviour
{
    /// <summary>
    /// Layout roots for the two offer kinds; SetShopData hides both and shows only the one matching
    /// the chosen SKU, and their parent holds the shared sale badge and buy button.
    /// </summary>
    public Transform BundleContent;
    public Transform CoinsContent;

    /// <summary>
    /// Name of the screen that opened this popup; it must be set before Start, because
    /// SetOfferScreenType and the close and offer-completed handlers match substrings of it.
    /// </summary>
    [HideInInspector]
    public string lastScreen = string.Empty;

    /// <summary>
    /// Holds a start timestamp while the screen is shown and is turned into whole elapsed seconds
    /// in OnDisable.
    /// </summary>
    float spentTime;

    [HideInInspector]
    public bool isPopupClicked;

    private string offerDescreption = string.Empty;
    /// <summary>
    /// Offer description of the SKU the player tapped or bought; a value longer than one character
    /// in OnDisable resets the shop count.
    /// </summary>
    private string clickedInApp = string.Empty;

    /// <summary>
    /// Where the offer was shown, set from lastScreen by SetOfferScreenType; it decides whether
    /// shop details are logged and whether a successful purchase closes the popup.
    /// </summary>
    DataBaseManager.OfferPurchasedFrom offerScreenType = DataBaseManager.OfferPurchasedFrom.OfferPopup;
    /// <summary>
    /// Set only after a successful offer purchase, by CheckInAppPurchaseStatus.
    /// </summary>
    DataBaseManager.PurchaseType purchaseType;

    public Text txtTitle;

    void Start()
    {
        // SetShopData runs first because it calls SetOfferScreenType; DatabaseUpdate then restarts
        // the spentTime clock that OnEnable also set.
        SetShopData();
        DatabaseUpdate();

        if (txtTitle != null)
        {
            if (LocaleManager.instance.currentLocale.languageLocale == "EN")
            {
                txtTitle.text = OfferController.Instance.GetOfferTitle();
            }
            else
            {
                txtTitle.text = LocaleManager.instance.GetTextFromID("txtOfferTitle");
            }
        }
    }

    public void OnCloseButtonPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            // Input is blocked for a second so repeated taps cannot queue more closes while
            // OnClose waits half a second.
            InputController.Instance.DisableInputForDelay(1.0f);
            GameUIController.instance.OnButtonTap(clickedButton.transform, true);
            Invoke("OnClose", 0.5f);
        }
    }

    void OnClose()
    {
        StackManager.Instance.OnBackButtonPressed(true);
    }

    void OnEnable()
    {
        FirebaseController.analytics.LogScreenName(ScreenName.offer_limitedtime.ToString());
        InAppDataManager.OnPurchaseCompleted += OnPurchaseCompletedEvent;
        OfferController.OnOfferCompleted += OfferController_OnOfferCompleted;
        spentTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// When the offer ends, a popup opened from a level-fail screen destroys itself; popups from
    /// other sources stay until closed.
    /// </summary>
    private void OfferController_OnOfferCompleted()
    {
        InputController.Instance.DisableInputForDelay(1.0f);

        if (lastScreen.Contains("LevelFail"))
        {
            Destroy(gameObject);
        }
    }

    void OnDisable()
    {
        // When this popup sits under the LevelFail screen, the FacebookContainer sibling is turned
        // back on as the popup goes away.
        if (transform.parent.name == "LevelFail")
        {
            transform.parent.Find("FacebookContainer").gameObject.SetActive(true);
        }
        InAppDataManager.OnPurchaseCompleted -= OnPurchaseCompletedEvent;
        OfferController.OnOfferCompleted -= OfferController_OnOfferCompleted;

        // Converts the stored start time into elapsed seconds rounded up, e.g. opened at 120.2 s
        // and closed at 131.5 s gives Ceil(11.3) = 12; a negative result is replaced by a random
        // whole number from 3 to 6.
        spentTime = Mathf.Ceil(Time.realtimeSinceStartup - spentTime);
        if (spentTime < 0)
        {
            spentTime = UnityEngine.Random.Range(3, 7);
        }

        if (Constants.AWSSync)
        {
            // Only offer-popup sources are logged as shop visits, with the shop-open count as it
            // stood before any purchase.
            if (offerScreenType == DataBaseManager.OfferPurchasedFrom.OfferPopup)
            {
                DataBaseManager.Instance.InsertUserShopDetails(lastScreen, spentTime, clickedInApp, UserProfile.instance.GetShopCountBeforePurchase(), offerScreenType.ToString());
            }

            if (clickedInApp.Length > 1)
            {
                UserProfile.instance.ResetShopCountOnPurchase();
            }
        }

        // When purchaseType is Coins, the individual and all-users offer tables are also updated
        // on close, using the source and popup-click flag current at that time.
        if (purchaseType == DataBaseManager.PurchaseType.Coins)
        {
            DataBaseManager.Instance.UpdateIndividualOfferTable(purchaseType, offerScreenType, isPopupClicked);
            DataBaseManager.Instance.UpdateAllUsersOfferTable(OfferController.Instance.GetOfferDynamoDbName(), purchaseType, offerScreenType, isPopupClicked);
        }
    }

    void DatabaseUpdate()
    {
        UserProfile.instance.UpdateShopOpenCount();
        spentTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Chooses the SKU and fills one layout. Offer type "Both" picks between the first two
    /// OfferInAppSkus at even odds; any other type uses the first. The chosen SkuData supplies the
    /// reward text, price, consumable flag and pre-discount price; a SKU containing "bundle" uses
    /// the bundle layout with its power list, otherwise the coins layout is used.
    /// </summary>
    void SetShopData()
    {
        BundleContent.gameObject.SetActive(false);
        CoinsContent.gameObject.SetActive(false);

        int rand = 0;
        string sku = string.Empty;

        if (OfferController.Instance.GetOfferType() == "Both")
        {
            rand = 0;
            // Random.Range with int bounds excludes the top, so rand is 1 to 100: 51 to 100 picks
            // the first SKU and 1 to 50 the second, 50% each.
            rand = Random.Range(1, 101);
            if (rand > 50)
            {
                sku = OfferController.Instance.OfferInAppSkus[0];
            }
            else
            {
                sku = OfferController.Instance.OfferInAppSkus[1];
            }
        }
        else
        {
            sku = OfferController.Instance.OfferInAppSkus[0];
        }

        // Sets offerScreenType from lastScreen before any purchase can be logged; for episode and
        // shop sources it also counts one more popup show.
        SetOfferScreenType();

        SkuData selectedProduct = InAppDataManager.instance.InAppData.Find(f => f.sku == sku);

        if (sku.Contains("bundle"))
        {
            BundleContent.gameObject.SetActive(true);
            if (OfferController.Instance.IsOfferBannerDownloaded)
            {
                // ImageToDisplay holds a 1-based banner number, so a value of 2 picks
                // ImageList[1]; a number larger than the loaded list keeps the layout's existing
                // sprite.
                int imgId = OfferController.ImageToDisplay["Bundle"];
                int index = OfferController.Instance.bannerSpriteList.FindIndex(f => f.OfferType == "Bundle");
                if (imgId <= OfferController.Instance.bannerSpriteList[index].ImageList.Count)
                    BundleContent.Find("Image-Coins").GetComponent<Image>().sprite = OfferController.Instance.bannerSpriteList[index].ImageList[imgId - 1];
            }

            BundleContent.parent.Find("Sale-Container/Image-Sale/Text-offer").GetComponent<Text>().text = OfferController.Instance.OfferDiscount.ToString() + "%";

            // rewardtext is an integer string formatted with invariant grouping, e.g. "12500"
            // becomes "12,500", and put where the localized text has "###".
            string msg = int.Parse(selectedProduct.rewardtext).ToString("##,#", System.Globalization.CultureInfo.InvariantCulture);
            msg = LocaleManager.instance.GetTextFromID("txt_coins_TB").Replace("###", msg);

            // Counts non-coin, non-life rewards with a non-zero value; seven or more are shown as
            // all powers, fewer as the count, e.g. 3 fills "###" with "3".
            List<PurchaseRewards> currentPower = selectedProduct.purchaserewardsdata.FindAll(f => f.rewardtype != "coin" && f.rewardtype != "power-20" && f.rewardvalue != 0);

            if (currentPower.Count >= 7)
            {
                msg = msg + " + " + LocaleManager.instance.GetTextFromID("txtAllPowers");
            }
            else
            {
                msg = msg + " + " + LocaleManager.instance.GetTextFromID("txtPowers").Replace("###", currentPower.Count.ToString());
            }

            // The "power-20" reward is hours of life: 1 uses the singular text, more than 1 fills
            // "###" with the hours, and 0 adds nothing.
            int newLifeTime = selectedProduct.purchaserewardsdata.Find(f => f.rewardtype == "power-20").rewardvalue;

            if (newLifeTime == 1)
            {
                msg = msg + " + " + LocaleManager.instance.GetTextFromID("txt1HrLife");
            }
            else if (newLifeTime > 1)
            {
                msg = msg + " + " + LocaleManager.instance.GetTextFromID("txtHrsLife").Replace("###", newLifeTime.ToString());
            }

            BundleContent.Find("Text").GetComponent<Text>().text = msg;

            List<PurchaseRewards> dataObj = selectedProduct.purchaserewardsdata;
            Transform powerContainer = BundleContent.Find("Power-Container");
            // Each reward whose type names a child of Power-Container turns that child on and
            // shows its value, with an "h" suffix for the life hours; rewards without a matching
            // child are skipped.
            foreach (PurchaseRewards item in dataObj)
            {
                if (powerContainer.Find(item.rewardtype) != null)
                {
                    if (item.rewardtype == "power-20")
                    {
                        powerContainer.Find(item.rewardtype).gameObject.SetActive(true);
                        powerContainer.Find(item.rewardtype + "/Text").GetComponent<Text>().text = item.rewardvalue + "h";
                    }
                    else
                    {
                        powerContainer.Find(item.rewardtype).gameObject.SetActive(true);
                        powerContainer.Find(item.rewardtype + "/Text").GetComponent<Text>().text = (item.rewardvalue).ToString();
                    }
                }
            }

            // e.g. price "$4.99" gives "bundle_4.99".
            offerDescreption = "bundle" + selectedProduct.price;
            offerDescreption = offerDescreption.Replace('$', '_');

            BundleContent.parent.Find("btn-buy/Text").GetComponent<Text>().text = selectedProduct.price;
            // The buy button's StoreSKU carries the SKU and the consumable flag (isconsumable 1
            // means true); OnPurchase later reads the SKU from it.
            BundleContent.parent.Find("btn-buy").GetComponent<StoreSKU>().SKU = selectedProduct.sku;
            BundleContent.parent.Find("btn-buy").GetComponent<StoreSKU>().isConsumable = selectedProduct.isconsumable == 1 ? true : false;
            BundleContent.parent.Find("btn-buy/previous-discount/txt-prevoius-discount").GetComponent<Text>().text = (selectedProduct.actualprice).ToString();

        }
        else
        {
            CoinsContent.gameObject.SetActive(true);
            if (OfferController.Instance.IsOfferBannerDownloaded)
            {
                // Same banner choice as the bundle branch but keyed "Coin"; this layout uses the
                // coin discount and has no power rewards.
                int imgId = OfferController.ImageToDisplay["Coin"];
                int index = OfferController.Instance.bannerSpriteList.FindIndex(f => f.OfferType == "Coin");

                if (imgId <= OfferController.Instance.bannerSpriteList[index].ImageList.Count)
                    CoinsContent.Find("Image-Coins").GetComponent<Image>().sprite = OfferController.Instance.bannerSpriteList[index].ImageList[imgId - 1];
            }

            CoinsContent.parent.Find("Sale-Container/Image-Sale/Text-offer").GetComponent<Text>().text = OfferController.Instance.CoinsOfferDiscount.ToString() + "%";
            string msg = int.Parse(selectedProduct.rewardtext).ToString("##,#", System.Globalization.CultureInfo.InvariantCulture);
            msg = LocaleManager.instance.GetTextFromID("txt_coins_TB").Replace("###", msg);
            CoinsContent.Find("Text").GetComponent<Text>().text = msg;

            offerDescreption = "coins" + selectedProduct.price;
            offerDescreption = offerDescreption.Replace('$', '_');

            CoinsContent.parent.Find("btn-buy/Text").GetComponent<Text>().text = selectedProduct.price;
            CoinsContent.parent.Find("btn-buy").GetComponent<StoreSKU>().SKU = selectedProduct.sku;
            CoinsContent.parent.Find("btn-buy").GetComponent<StoreSKU>().isConsumable = selectedProduct.isconsumable == 1 ? true : false;
            CoinsContent.parent.Find("btn-buy/previous-discount/txt-prevoius-discount").GetComponent<Text>().text = (selectedProduct.actualprice).ToString();
        }
    }

    /// <summary>
    /// Order matters: "ShopScreen_Coin_Old" also contains "ShopScreen", so it is tested first; any
    /// source that is neither episode nor shop counts as the level-fail banner.
    /// </summary>
    void SetOfferScreenType()
    {
        if (lastScreen.Contains("ShopScreen_Coin_Old"))
        {
            offerScreenType = DataBaseManager.OfferPurchasedFrom.ShopScreenCoins;
        }
        else if (lastScreen.Contains("Episode") || lastScreen.Contains("ShopScreen"))
        {
            offerScreenType = DataBaseManager.OfferPurchasedFrom.OfferPopup;
            OfferController.Instance.UpdatePopupShowCount();
        }
        else
        {
            offerScreenType = DataBaseManager.OfferPurchasedFrom.LevelFailBanner;
        }
    }

    public void OnBuyButtonPressed(Transform clicked)
    {
        if (InputController.canInput)
        {
            // Input stays disabled until OnPurchase finds no connection or
            // OnPurchaseCompletedEvent runs, blocking further taps meanwhile.
            InputController.Instance.DisableInput();
            GameUIController.instance.OnButtonTap(clicked.transform, true);

            // Started by name with the tapped button as its single argument.
            StartCoroutine("OnPurchase", clicked);
        }
    }

    /// <summary>
    /// Waits 0.4 s, then either shows a connection error and re-enables input, or starts the
    /// purchase for the button's SKU and records that SKU's offer description in clickedInApp.
    /// </summary>
    IEnumerator OnPurchase(Transform btn)
    {
        yield return new WaitForSeconds(0.4f);
        if (!UserProfile.instance.isInternetAvailable())
        {
            InputController.Instance.EnableInput();
            StackManager.Instance.ShowMessage("txt_error", "common_msg_1");
        }
        else
        {
            InAppDataManager.instance.PurchaseProduct(btn.GetComponent<StoreSKU>().SKU, true);

            SkuData selecteditem = InAppDataManager.instance.GetSkuDataForKey(btn.GetComponent<StoreSKU>().SKU);
            if (selecteditem != null)
            {
                clickedInApp = selecteditem.inappdescription;
            }
            selecteditem = null;
        }
    }

    void OnPurchaseCompletedEvent(bool didSucceded)
    {
        // The purchased product id is read from the PlayerPrefs key "productId" rather than passed
        // with the event; input is re-enabled whatever the result.
        string Sku = PlayerPrefs.GetString("productId");

        InputController.Instance.EnableInput();

        if (didSucceded)
        {
            // Only SKUs containing "spuseroffer" are handled here; other successful purchases
            // change nothing in this screen beyond input.
            if (Sku != string.Empty && Sku.Contains("spuseroffer"))
            {
                SkuData selecteditem = InAppDataManager.instance.GetSkuDataForKey(Sku);
                PlayerPrefs.SetInt("PurchaseStatus", 1);

                if (selecteditem != null)
                {
                    clickedInApp = selecteditem.inappdescription;
                }

                // purchaseType must be set before the two table updates below, which report it.
                CheckInAppPurchaseStatus(Sku);

                // Only a popup opened as OfferPopup closes itself after a purchase; level-fail and
                // coin-shop sources stay open.
                if (offerScreenType == DataBaseManager.OfferPurchasedFrom.OfferPopup)
                {
                    StackManager.Instance.OnBackButtonPressed(true);
                }

                DataBaseManager.Instance.UpdateIndividualOfferTable(purchaseType, offerScreenType, isPopupClicked);
                DataBaseManager.Instance.UpdateAllUsersOfferTable(OfferController.Instance.GetOfferDynamoDbName(), purchaseType, offerScreenType, isPopupClicked);
            }
        }
        else
        {
            StackManager.Instance.SpawnUIScreen("PurchaseFailed", false, 0);
        }

    }

    /// <summary>
    /// Any SKU containing "coin" counts as a coin purchase and every other SKU as a bundle.
    /// </summary>
    void CheckInAppPurchaseStatus(string sku)
    {
        if (sku.Contains("coin"))
        {
            purchaseType = DataBaseManager.PurchaseType.Coins;
        }
        else
        {
            purchaseType = DataBaseManager.PurchaseType.Bundle;
        }
    }
}
