/*
 * Loads the in-app product catalogue from an XML resource into a list of SkuData, then fills in
 * store currency and localized prices once the billing service connects. A purchase starts in
 * PurchaseProduct and comes back through OnPurchaseFlowFinishedAction. For live users it then goes
 * through VerifyPurchases, GetResponceFromServer and CheckForUserServerData, and all paths end in
 * purchaseResult. The responceState flag makes purchaseResult act only once per purchase, and it
 * is reset before each new attempt. Owned products found on a reconnect are reported through the
 * same analytics and result path as a fresh purchase.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using System;
using System.Xml.Linq;
using DG.Tweening;

/// <summary>
/// Scene-persistent singleton. The first instance survives scene loads and later copies destroy
/// themselves, so callers reach it through the static instance field.
/// </summary>
public class InAppDataManager : MonoBehaviour
{
    /// <summary>
    /// Raised with false from the failure branch of purchaseResult, and with true only from
    /// CallPurchaseCompleteEvent. In debug or creator builds PurchaseProduct does nothing unless at
    /// least one handler is subscribed.
    /// </summary>
    public static event Action<bool> OnPurchaseCompleted;

    public XDocument xDoc_InAppData;
    public static InAppDataManager instance;
    [HideInInspector]
    public List<SkuData> InAppData = new List<SkuData>();
    /// <summary>
    /// Product ids reported as already owned (response code 7) are added here and never removed.
    /// </summary>
    List<string> InAppBuySkuData = new List<string>();
    /// <summary>
    /// Set true once the first successful billing connection has matched at least one store product
    /// to an entry. After that, OnBillingConnectFinishedAction only handles recovery of owned
    /// products.
    /// </summary>
    public bool isGetLocizationPrice;
    /// <summary>
    /// Guard for purchaseResult: while true, later calls are ignored. PurchaseProduct and
    /// VerifyPurchases reset it to false.
    /// </summary>
    bool responceState = false;
    bool CalledFromPurchase = false;
    /// <summary>
    /// Holds "8" only between a -1008 purchase failure and the next reconnect.
    /// OnBillingConnectFinishedAction clears it after it recovers owned products.
    /// </summary>
    string ErrorCode = string.Empty;
    /// <summary>
    /// Sku of the most recent PurchaseProduct call; purchaseResult uses it to find the entry to
    /// record.
    /// </summary>
    string pId = string.Empty;
    [HideInInspector]
    public string CurrancyCode = "USD";
    [HideInInspector]
    public string PurchaseReceipt = string.Empty;
    [HideInInspector]
    public string Signature = string.Empty;
    /// <summary>
    /// Owned products gathered during recovery after a -1008 failure. Entries already here are kept
    /// out of lstPendingPurchaseData_1.
    /// </summary>
    List<string> lstPendingPurchaseData = new List<string>();
    [HideInInspector]
    public string OrderReceiptId = string.Empty;
    /// <summary>
    /// Owned products seen on the first successful connection, which CompletePendingTransaction
    /// logs later.
    /// </summary>
    List<string> lstPendingPurchaseData_1 = new List<string>();
    [HideInInspector]
    public bool isVerifiedInApp = false;
    [HideInInspector]
    public bool CalledFromAwake = false;

    void Awake()
    {
        // Holds "Unknown" until the first successful billing connection copies the store currency
        // code.
        CurrancyCode = "Unknown";

        if (instance== null)
        {
            //If I am the first instance, make me the Singleton
            instance = this;
            DontDestroyOnLoad(this.gameObject);
            // In creator mode no billing listener is attached, and InitSkus skips the connect as
            // well.
            if (!GameEditor.withCreator)
            {
                UM_InAppPurchaseManager.Client.OnServiceConnected += OnBillingConnectFinishedAction;
            }
        }
        else
        {
            //If a Singleton already exists and you find
            //another reference in scene, destroy it!
            Destroy(this.gameObject);
        }
    }

    void OnEnable()
    {
        // The list must be loaded first, because the connect callback fills prices into the
        // entries it already holds.
        GetInAppData();
        InitInAppProducts();
    }

    void OnDisable()
    {
    }

    public void InitInAppProducts()
    {
        // The connect is scheduled by method name, so renaming InitSkus would silently break the
        // delay.
        Invoke("InitSkus", 0.3f);
    }

    void InitSkus()
    {
        if (!GameEditor.withCreator)
        {
            UM_InAppPurchaseManager.Client.Connect();
        }
    }

    public void InitInAppXML()
    {
        // The document is parsed only once and cached for GetInAppData and GetSKUOfferData.
        if (xDoc_InAppData == null)
        {
            xDoc_InAppData = XMLParser.ParseXML("Xmls/Data_xml/InAppData", XMLParser.FileLocation.ApplicationResource);
        }
    }

    public void GetInAppData()
    {
        InitInAppXML();
        // The list is built only when it is empty, so repeated OnEnable calls do not duplicate
        // entries.
        if (InAppData == null || InAppData.Count <= 0)
        {
            IEnumerable<XElement> skus =
             from sku in xDoc_InAppData.Descendants("sku_google")
             select sku;

            // Only the first sku_google element is read. Every child node must be an element,
            // because the foreach casts each node to XElement.
            IEnumerable<XNode> nodesSkuData = skus.ElementAt(0).Nodes();

            foreach (XElement childNode in nodesSkuData)
            {
                string l_id = childNode.Attribute("id").Value.ToString();
                string l_offerid = childNode.Attribute("offerid").Value.ToString();
                // The id and offerid attributes are looked up again in GetSKUOfferData to build a
                // full SkuData entry.
                SkuData currSkuData = GetSKUOfferData(l_id.ToString(), l_offerid.ToString());
                // SkuData does not override Equals, so this compares references. Each newly built
                // entry is added, and a null from an unmatched id is added at most once.
                if( !InAppData.Contains( currSkuData ) )
                {
                    InAppData.Add( currSkuData );
                }
            }
        }
    }

    /// <summary>
    /// Replays analytics for products found owned at the first connection. The entries stay in
    /// lstPendingPurchaseData_1, so a second call logs them again.
    /// </summary>
    public void CompletePendingTransaction()
    {
        if (lstPendingPurchaseData_1.Count > 0)
        {
            for (int i = 0; i < lstPendingPurchaseData_1.Count; i++)
            {
                // GetSkuDataForKey returns null for an unknown sku, and the next line then
                // dereferences it.
                SkuData l_SkuData = GetSkuDataForKey(lstPendingPurchaseData_1[i]);
                l_SkuData.purchaseData = null;
                UserProfile.instance.PurchaseMarketingFlurry(l_SkuData);
                OnBuySuccessFullFlurry(l_SkuData);
            }
        }
    }

    /// <summary>
    /// One handler serves two cases. Before prices are known, it merges store data into InAppData.
    /// Afterwards, it recovers owned products only when ErrorCode marks a -1008 failure.
    /// </summary>
    void OnBillingConnectFinishedAction(UM_BillingConnectionResult result)
    {
        if (!isGetLocizationPrice)
        {
            if (result.isSuccess)
            {
                foreach (UM_InAppProduct product in UM_InAppPurchaseManager.InAppProducts)
                {
                    // Store products are matched to catalogue entries by sku. Store products with
                    // no entry are skipped.
                    int indexOfId = InAppData.FindIndex(f => f.sku == product.id);
                    if (indexOfId > -1)
                    {
                        CurrancyCode = product.CurrencyCode;
                        InAppData[indexOfId].currencycode = product.CurrencyCode;
                        isGetLocizationPrice = true;
                        if (product.LocalizedPrice != "0.99 $")
                        {
                            InAppData[indexOfId].price = product.LocalizedPrice;
                        }

                        // PriceAmountMicros is stored as given; this code does no micro-unit
                        // conversion.
                        InAppData[indexOfId].microprice = product.PriceAmountMicros;
                        if (product.IsPurchased )
                        {
                            if (!lstPendingPurchaseData.Contains(product.id))
                            {
                                lstPendingPurchaseData_1.Add(product.id);
                            }
                        }
                    }
                }
            }
        }
        else
        {
            if (result.isSuccess && ErrorCode == "8")
            {
                foreach (UM_InAppProduct product in UM_InAppPurchaseManager.InAppProducts)
                {
                    if (product.IsPurchased && !lstPendingPurchaseData.Contains(product.id))
                    {
                        lstPendingPurchaseData.Add(product.id);
                    }
                }
                // After a -1008 failure, every owned product is logged. Only the first sets the
                // verified flag and a synthetic receipt id and then reports success, so one batch
                // produces one purchaseResult call.
                if (lstPendingPurchaseData.Count > 0)
                {
                    for (int i = 0; i < lstPendingPurchaseData.Count; i++)
                    {
                        SkuData l_SkuData = GetSkuDataForKey(lstPendingPurchaseData[i]);
                        l_SkuData.purchaseData = null;
                        UserProfile.instance.PurchaseMarketingFlurry(l_SkuData);
                        OnBuySuccessFullFlurry(l_SkuData);
                        if (i == 0) 
                        {
                            this.isVerifiedInApp = true;
                            // With no store receipt, the order id is built from "No_Receipt_", the
                            // short user id and the total in-app count.
                            this.OrderReceiptId = "No_Receipt_" + UserProfile.instance.GetShortUniqueId() + "_" + UserProfile.GetTotalInAppCount();
                            purchaseResult(true);
                        }
                    }
                }
                ErrorCode = string.Empty;
            }
        }
        // The handler removes itself after each connection. Every later Connect must first
        // subscribe it again, as the recovery paths in OnPurchaseFlowFinishedAction do.
        UM_InAppPurchaseManager.Client.OnServiceConnected -= OnBillingConnectFinishedAction;
    }

    /// <summary>
    /// Final step of every purchase path. On success it syncs the purchase for pId through
    /// UserProfile and does not raise OnPurchaseCompleted here. On failure it raises the event with
    /// false and disables common sync.
    /// </summary>
    public void purchaseResult( bool boolpurchaseResult )
    {
        if ( !responceState )
        {
            responceState = true;
            
            // With AWS sync on, purchase data is inserted before the outcome is handled, on
            // success and failure alike.
            if (Constants.AWSSync)
            {
                Singleton<DataBaseManager>.Instance.InsertUserPurchaseData(false);
            }

            if (boolpurchaseResult)
            {
                // An empty pId means PurchaseProduct has not run. Success from owned-product
                // recovery alone then records nothing here.
                if (pId != string.Empty)
                {
                    SkuData l_SkuData = GetSkuDataForKey(pId);
                    if (!Constants.AWSSync)
                    {
                        Singleton<DataBaseManager>.Instance.DisableCommonSync(false);
                    }
                    UserProfile.instance.UpdateInappInAWS(l_SkuData, CalledFromAwake);
                }
            }
            else
            {
                if (OnPurchaseCompleted != null)
                {
                    OnPurchaseCompleted(false);
                }
                Singleton<DataBaseManager>.Instance.DisableCommonSync(false);
            }
        }
    }

    public void CallPurchaseCompleteEvent(string sku)
    {
        if (OnPurchaseCompleted!=null)
        {
            OnPurchaseCompleted(true);
        }
    }

    /// <summary>
    /// Builds one catalogue entry from the first skudetail under the first sku_google whose id and
    /// offerid both match. It returns null when none matches. A missing attribute on a matched node
    /// throws.
    /// </summary>
    SkuData GetSKUOfferData(string ID, string OfferID)
    {
        XElement skuNode = (from ele1 in xDoc_InAppData.Descendants("sku_google") select ele1).FirstOrDefault().Descendants("skudetail").Where(ele => ele.Attribute("id").Value == ID.ToString() && ele.Attribute("offerid").Value == OfferID.ToString()).FirstOrDefault();

        if( skuNode != null )
        {
            string sku = skuNode.Attribute("sku").Value;
            string price = skuNode.Attribute("price").Value;
            string pricesymbol = skuNode.Attribute("pricesymbol").Value;
            string currencyCode = skuNode.Attribute("currencyCode").Value;
            int isconsumable = 1;
            int.TryParse(skuNode.Attribute("pricesymbol").Value, out isconsumable);
            string rewardtext = skuNode.Attribute("rewardtext").Value;
            string inappdescription = skuNode.Attribute("description").Value;
            // Unlike the int.TryParse calls here, float.Parse throws on a missing or malformed
            // baseprice.
            float baseprice = float.Parse(skuNode.Attribute("baseprice").Value);
            string discount = skuNode.Attribute("discount").Value;
            // The actualprice attribute is stored with "$" prepended, whatever currencyCode says.
            string actualprice = "$" + skuNode.Attribute("actualprice").Value;
            List<PurchaseRewards> purchaseRewardsData = new List<PurchaseRewards>();
            if (skuNode.HasElements)
            {
                foreach (XElement l_node in skuNode.Elements("reward"))
                {
                    string rewardtype = l_node.Attribute("rewardtype").Value;
                    int rewardvalue = 0;
                    // A reward value that does not parse becomes 0 instead of failing the entry.
                    int.TryParse(l_node.Attribute("reward").Value, out rewardvalue);
                    PurchaseRewards purchaseReward = new PurchaseRewards(rewardtype, rewardvalue);
                    // PurchaseRewards has no Equals override, so this is a reference check. Each
                    // reward element yields an entry.
                    if (!purchaseRewardsData.Contains(purchaseReward))
                    {
                        purchaseRewardsData.Add(purchaseReward);
                    }
                }
            }

            // int.Parse(ID) throws on a non-numeric id. The initializer runs after the constructor
            // and replaces its defaults for baseprice, discount and actualprice.
            return new SkuData( int.Parse(ID), OfferID, sku, pricesymbol, currencyCode, price, isconsumable, rewardtext, inappdescription, purchaseRewardsData ){
                baseprice = baseprice, discount = discount, actualprice = actualprice};
        }
        return null;
    }

    /// <summary>
    /// Resets the per-purchase state before anything else, so the guard in purchaseResult can
    /// accept exactly one outcome for this attempt.
    /// </summary>
    public void PurchaseProduct(string productId, bool isConsumable)
    {
        pId = productId;
        responceState = false;
        CalledFromAwake = false;
        isVerifiedInApp = false;
        // Saved so that a test purchase reported as "android.test.purchased" can be mapped back to
        // the product actually requested.
        PlayerPrefs.SetString("productId", productId);

        Singleton<DataBaseManager>.Instance.EnableCommonSync(true);

        // Debug and creator builds skip the store entirely and go straight to the success path.
        if (Debug.isDebugBuild || GameEditor.withCreator)
        {
            if (OnPurchaseCompleted != null)
            {
                SkuData l_SkuData = GetSkuDataForKey(productId);
                l_SkuData.purchaseData = null;
                UserProfile.instance.PurchaseMarketingFlurry(l_SkuData);
                OnBuySuccessFullFlurry(l_SkuData);
                purchaseResult(true);
            }
        }
        else
        {
            // Removing the handler before adding it keeps exactly one subscription across repeated
            // purchases. The handler also removes itself when it runs.
            UM_InAppPurchaseManager.Client.OnPurchaseFinished -= OnPurchaseFlowFinishedAction;
            UM_InAppPurchaseManager.Client.OnPurchaseFinished += OnPurchaseFlowFinishedAction;
            UM_InAppPurchaseManager.instance.Purchase(productId);
        }
    }

    /// <summary>
    /// SingleOrDefault returns null when no entry matches and throws when two entries share the
    /// sku.
    /// </summary>
    public SkuData GetSkuDataForKey(string _sku)
    {
        return InAppData.SingleOrDefault(item => item.sku == _sku);
    }

    void VerifyPurchases(UM_PurchaseResult result)
    {
        // The guard is reset here as well, so the verification chain can still report a result.
        responceState = false;
        string url = ServerSettings.Host + "/verify_google_com.php";
        WWWForm form = new WWWForm();
        form.AddField("data", result.Google_PurchaseInfo.OriginalJson);
        form.AddField("signature", result.Google_PurchaseInfo.Signature);
        form.AddField("currencycode", CurrancyCode);
        // Throws if the product is missing from InAppData, because the null entry's price is read.
        form.AddField("price", GetSkuDataForKey(result.product.id).price);
        form.AddField("isnew", "1");
        form.AddField("game", "christmascookie");
        //start the corutine to verify the purchase
        StartCoroutine("GetResponceFromServer", new WWW(url, form));
    }

    /// <summary>
    /// Waits one second and then continues to the user-data check; the WWW response is not read.
    /// The threshold timer is started and stopped by name, and Unity can only stop a coroutine by
    /// name if it was started by name.
    /// </summary>
    IEnumerator GetResponceFromServer(WWW purchaseData)
    {
        StartCoroutine("ThresholdTimerForServerResponse");
        yield return new WaitForSeconds(1f);
        StopCoroutine("ThresholdTimerForServerResponse");
        bool purchaseState = true;
        if (purchaseState)
        {
            CheckForUserServerData();
        }
        else
        {
            purchaseResult(purchaseState);
        }
    }

    void CheckForUserServerData()
    {
        // With AWS sync on, success is reported either when the coin-detail event arrives or when
        // ThresholdTimerForAWSResponse expires, whichever comes first. If the profile has already
        // synced, it reports success at once.
        if (Constants.AWSSync)
        {
            DataBaseManager.OnUserCoinDetailFetched += OnUserGoldReceived;
            StartCoroutine("ThresholdTimerForAWSResponse");
            if (!Singleton<DataBaseManager>.Instance.isSyncBefore)
            {
                Singleton<DataBaseManager>.Instance.GetUserProfileData(UserProfile.uniqueId);
            }
            else
            {
                OnUserGoldReceived(true);
            }
        }
        else
        {
            OnUserGoldReceived(true);
        }
    }

    /// <summary>
    /// Fallback for a missing AWS reply: after UserProfile.DefaultThresoldTime seconds it stops
    /// listening and reports success anyway.
    /// </summary>
    IEnumerator ThresholdTimerForAWSResponse()
    {
        yield return new WaitForSeconds(UserProfile.DefaultThresoldTime);
        DataBaseManager.OnUserCoinDetailFetched -= OnUserGoldReceived;
        purchaseResult(true);
    }

    /// <summary>
    /// Unsubscribes first, so a late event cannot fire twice. It stops the fallback timer only if
    /// no result has been reported yet.
    /// </summary>
    void OnUserGoldReceived(bool isReceived = false)
    {
        DataBaseManager.OnUserCoinDetailFetched -= OnUserGoldReceived;
        if (!responceState)
        {
            StopCoroutine("ThresholdTimerForAWSResponse");
            purchaseResult(true);
        }
    }

    /// <summary>
    /// Handles the store's purchase outcome. Success and the already-owned code both attach Google
    /// purchase info, log analytics, and then verify on the server for live users or report success
    /// directly otherwise. Code -1008 defers to a reconnect, and any other failure reports false.
    /// </summary>
    void OnPurchaseFlowFinishedAction(UM_PurchaseResult result)
    {
        Debug.Log("IADM :: OnPurchaseFlowFinishedAction :: " + result.isSuccess);
        if (result.isSuccess)
        {
            string productId = result.product.AndroidId;
            //For Test Purchased
            if (Debug.isDebugBuild && productId == "android.test.purchased")
            {
                productId = PlayerPrefs.GetString("productId");//Note:: For Test Data only
            }
        	// An unknown product id gives null here, and the next line throws.
        	SkuData l_SkuData = GetSkuDataForKey(productId);
            l_SkuData.purchaseData = null;
            // Each call replaces any previous purchase data with this attempt's JSON, signature
            // and order id.
            l_SkuData.purchaseData = new PurchaseData(result.Google_PurchaseInfo.OriginalJson, result.Google_PurchaseInfo.Signature, result.Google_PurchaseInfo.OrderId);
            UserProfile.instance.PurchaseMarketingFlurry(l_SkuData);
            OnBuySuccessFullFlurry(l_SkuData);

            if (Singleton<IpAddressManager>.Instance.gameUserType == IpAddressManager.GameUser.Live)
            {
                PurchaseReceipt = result.Google_PurchaseInfo.OriginalJson;
                Signature = result.Google_PurchaseInfo.Signature;
                OrderReceiptId = result.Google_PurchaseInfo.OrderId;
                VerifyPurchases(result);
            }else{
                // Users who are not live skip server verification. Their order id is the short
                // user id joined to the total in-app count, for example "abc_3".
                OrderReceiptId = UserProfile.instance.GetShortUniqueId() + "_" + UserProfile.GetTotalInAppCount();
                purchaseResult(true);
            }
        }
        else
        {
            if (result.ResponceCode == 7)
            {
                //check if already purchased and positive feedback required
                bool isPurchased = UM_InAppPurchaseManager.Client.IsProductPurchased(result.product.id);
                isPurchased = true;
                if (isPurchased)
                {
                    //positive feedback
		            string productId = result.product.id;
                    InAppBuySkuData.Add( productId );
                    //For Test Purchased
                    if (Debug.isDebugBuild && productId == "android.test.purchased")
                    {
                        productId = PlayerPrefs.GetString("productId");//Note:: For Test Data only
                    }
		            SkuData l_SkuData = GetSkuDataForKey(productId);
                    l_SkuData.purchaseData = null;
                    l_SkuData.purchaseData = new PurchaseData(result.Google_PurchaseInfo.OriginalJson, result.Google_PurchaseInfo.Signature, result.Google_PurchaseInfo.OrderId);
                    UserProfile.instance.PurchaseMarketingFlurry(l_SkuData);
                    OnBuySuccessFullFlurry(l_SkuData);
                    if (Singleton<IpAddressManager>.Instance.gameUserType == IpAddressManager.GameUser.Live)
                    {
                        OrderReceiptId = result.Google_PurchaseInfo.OrderId;
                        VerifyPurchases(result);
                    }else{
                        OrderReceiptId = UserProfile.instance.GetShortUniqueId() + "_" + UserProfile.GetTotalInAppCount();
                        purchaseResult(true);
                    }
                }
                else
                {
                    purchaseResult(false);
                }
                // Reconnects so that OnBillingConnectFinishedAction runs again. Because
                // isGetLocizationPrice is already true and ErrorCode is not "8", that run only
                // removes itself.
                UM_InAppPurchaseManager.Client.OnServiceConnected += OnBillingConnectFinishedAction;
                UM_InAppPurchaseManager.Client.Connect();
            }

			else if (result.ResponceCode == -1008) {
				ErrorCode = "8";
                // Marks the failure, then reconnects so that OnBillingConnectFinishedAction can
                // collect owned products and finish them.
                UM_InAppPurchaseManager.Client.OnServiceConnected += OnBillingConnectFinishedAction;
                UM_InAppPurchaseManager.Client.Connect();
			} else {
                purchaseResult(false);
			}
        }
        // Removed on every outcome, so each PurchaseProduct call subscribes afresh.
        UM_InAppPurchaseManager.Client.OnPurchaseFinished -= OnPurchaseFlowFinishedAction;
    }

    void OnBuySuccessFullFlurry(SkuData data)
    {
        // Null entries, such as unknown skus, are skipped silently.
        if (data != null)
        {
            string l_Amount = data.price;
            FlurryController.instance.LogFlurryEvent("Inapp_Purchase", "1_Main_Shop_Inapp", "Successfully_Inapp_Purchase_Of_" + l_Amount);
        }
    }

    /// <summary>
    /// The price before the discount, in the same form as the given price: "$2.99" at 50 (%) gives
    /// "$5.98". With no discount, or a price without a number, the price is returned as it is.
    /// </summary>
    public string GetActualPriceFromDiscount(string price, string discount)
    {
        int first = price.IndexOfAny("0123456789".ToCharArray());
        int last = price.LastIndexOfAny("0123456789".ToCharArray());
        float off = 0;
        float.TryParse(discount, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out off);
        if (first < 0 || off <= 0 || off >= 100)
        {
            return price;
        }
        // Digits and separators between the first and last digit form the number. The separator is
        // ',' only when a comma sits three places from the end. For example "1.234,50 €" with
        // discount "25" parses as 1234.50, divides by 0.75 to get 1646, and returns "1646,00 €",
        // without the thousands separator.
        string number = price.Substring(first, last - first + 1);
        char separator = number.Length > 3 && number[number.Length - 3] == ',' ? ',' : '.';
        float value = 0;
        // The non-decimal separator is removed as a thousands mark, and a decimal comma becomes
        // '.', so "1,299" parses as 1299. A number that still fails to parse gives 0, and the
        // result is then "0.00" in the price's format.
        float.TryParse(number.Replace(separator == ',' ? "." : ",", string.Empty).Replace(',', '.'), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value);
        string actual = (value * 100f / (100f - off)).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture).Replace('.', separator);
        return price.Substring(0, first) + actual + price.Substring(last + 1);
    }

    /// <summary>
    /// Tries an exact description match first, then drops the first word and looks for any
    /// description containing the rest. For example, "Buy 500 Coins" searches for "500 Coins". A
    /// one-word description leaves an empty remainder, which Contains matches in every entry.
    /// SingleOrDefault throws when more than one entry matches.
    /// </summary>
    public SkuData GetSkuDataForDescriptions(string _description)
    {
        if (InAppData.SingleOrDefault(item => item.inappdescription == _description) != null)
        {
            return InAppData.SingleOrDefault(item => item.inappdescription == _description);
        }
        else
        {
            string[] spl = _description.Split(' ');
            string paymentName = string.Empty;
            for (int i = 1; i < spl.Length; i++)
            {
                paymentName = paymentName + spl[i] + " ";
            }
            paymentName = paymentName.Trim();
            if (InAppData.SingleOrDefault(item => item.inappdescription.Contains(paymentName)) != null)
            {
                return InAppData.SingleOrDefault(item => item.inappdescription.Contains(paymentName));
            }
        }
        return null;
    }
}

/// <summary>
/// One catalogue product. Identity and reward fields come from the XML; currencycode, price and
/// microprice are overwritten by the store on the first connection; purchaseData is attached per
/// purchase.
/// </summary>
public class SkuData
{

    public SkuData(int _id, string _offerid, string _sku,string _pricesymbol, string _currencycode, string _price, int _isconsumable, string _rewardtext, string _inappdescription, List<PurchaseRewards> _purchaserewardsdata)
    {
        id = _id;
        offerid = _offerid;
        sku = _sku;
        pricesymbol = _pricesymbol;
        currencycode = _currencycode;
        price = _price;
        isconsumable = _isconsumable;
        rewardtext = _rewardtext;
        inappdescription = _inappdescription;
        purchaserewardsdata = _purchaserewardsdata;
        baseprice = 0.0f;
        discount = "0";
        // These defaults apply only when the caller sets nothing else; GetSKUOfferData replaces
        // all three.
        actualprice = "0";
    }

    public int id { get; set; }
    public string offerid { get; set; }
    public string sku { get; set; }
    public string pricesymbol { get; set; }
    public string currencycode { get; set; }
    public string price { get; set; }
    public float baseprice { get; set; }
    public int isconsumable { get; set; }
    public string rewardtext { get; set; }
    public string inappdescription { get; set; }
    public List<PurchaseRewards> purchaserewardsdata { get; set; }
    public PurchaseData purchaseData { get; set; }
    public float microprice { get; set; }
    public string discount { get; set; }
    public string actualprice { get; set; }
}

/// <summary>
/// One reward element of a product: its type text and an integer amount, with 0 when the attribute
/// did not parse.
/// </summary>
public class PurchaseRewards
{
    public PurchaseRewards(string _rewardtype, int _rewardvalue)
    {
        rewardtype = _rewardtype;
        rewardvalue = _rewardvalue;
    }
    public string rewardtype { get; set; }
    public int rewardvalue { get; set; }
}

/// <summary>
/// Google purchase details attached to a SkuData entry. The three-argument constructor does not set
/// ProductPrice or ProductSKU.
/// </summary>
public class PurchaseData
{
    public PurchaseData()
    {
        
    }
    public PurchaseData(string _GooglePurchaseJson, string _GooglePurhcaseSignature, string _TransactionID)
    {
        GooglePurchaseJson = _GooglePurchaseJson;
        GooglePurhcaseSignature = _GooglePurhcaseSignature;
        TransactionID = _TransactionID;
    }
    public string GooglePurchaseJson { get; set; }
    public string GooglePurhcaseSignature { get; set; }
    public string ProductPrice { get; set; }
    public string ProductSKU { get; set; }
    public string TransactionID { get; set; }
}
