/*
 * Keeps a singleton catalogue of purchasable items. On enable it builds SkuData entries from an
 * XML resource and collects their SKU strings. After a short delay it connects the billing client,
 * whose connection callback copies live store prices onto the matching entries. PurchaseProduct
 * stores the requested id in PlayerPrefs and starts the purchase. The purchase-finished callback
 * looks the item up by SKU, attaches the receipt data, passes it to UserProfile for rewards and
 * raises OnPurchaseCompleted. An already-owned failure can still grant the item, at most once per
 * product id per session, tracked in a private list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

public class InAppDataManager_Old : MonoBehaviour
{
	#region PUBLIC_VARIABLES
	public XDocument xDoc_InAppData;
	static public InAppDataManager_Old instance;
	/// <summary>
	/// Filled once from XML by GetInAppData. Entries are matched by their sku field both in price
	/// updates and in purchase lookups.
	/// </summary>
	[HideInInspector] public List<SkuData> InAppData = new List<SkuData>();
	public List<string> InAppSKUs = new List<string>();
	public static event Action<bool> OnPurchaseCompleted;
	#endregion

	#region PRIVATE_VARIABLES
	/// <summary>
	/// Product ids already granted through the already-owned path. A repeated already-owned
	/// response for an id in this list reports failure instead of rewarding again.
	/// </summary>
	private List<string> InAppBuySkuData = new List<string>();
	/// <summary>
	/// Compared against result.ResponceCode to recognise an item that the store says is already
	/// owned.
	/// </summary>
	private const int BILLING_RESPONSE_ITEM_ALREADY_OWNED = 7;
	#endregion

	public string GOOGLEBASE64ENCODEKEY = string.Empty;

	#region UNITY_CALLBACKS
	private void Awake()
	{
		if (instance == null) {
			instance = this;

		} else {
			Destroy(gameObject);
			return;
		}
	
	}

	public int ProductListReceived;
	bool gotResponse = false;
	private void OnEnable()
	{
		CalledFromAwake=false;
		BadResponse=false;
		// The catalogue must be loaded first, because InitInAppProducts reads InAppData to build
		// the SKU list.
		GetInAppData();
		InitInAppProducts();
		
		// Handlers are added on every enable and removed in OnDisable, so disabling and
		// re-enabling does not stack subscriptions.
		UM_InAppPurchaseManager.Client.OnServiceConnected += OnBillingConnectFinishedAction;
		UM_InAppPurchaseManager.Client.OnPurchaseFinished += OnPurchaseFlowFinishedAction;
	}

	private void OnDisable(){
		UM_InAppPurchaseManager.Client.OnServiceConnected -= OnBillingConnectFinishedAction;
		UM_InAppPurchaseManager.Client.OnPurchaseFinished -= OnPurchaseFlowFinishedAction;
	}

	public void InitInAppProducts()
	{
		if (InAppData != null || InAppData.Count >= 1) {
			foreach (SkuData item in InAppData) {
				if(!InAppSKUs.Contains(item.sku)){
					InAppSKUs.Add(item.sku);
				}
			}
		}

		// Connect is deferred by 0.3 seconds through Invoke, so the handler subscriptions made
		// after this call in OnEnable are in place before it runs.
		Invoke ("InitSkus", 0.3f);
	}

	void InitSkus(){
		UM_InAppPurchaseManager.Client.Connect (); 
	}

	public void InitInAppXML()
	{
		// The XML is parsed only once; later calls reuse the parsed document.
		if (xDoc_InAppData == null) {

			xDoc_InAppData = XMLParser.ParseXML ("Xmls/Data_xml/InAppData", XMLParser.FileLocation.ApplicationResource, false, "None");
		}
	}


	public void GetInAppData()
	{
		InitInAppXML();

		// The list is built only when it is empty, so repeated enables do not re-read the XML.
		if(InAppData == null || InAppData.Count <= 0)
		{
			var skuIDNode = xDoc_InAppData.Descendants("skuids").Select(sku => sku);

			// Reads the children of the first skuids element. Each child must carry id and offerid
			// attributes, because reading .Value on a missing attribute throws.
			foreach (XElement skuIDs in skuIDNode.ElementAt(0).Nodes())
			{
				string itemID = skuIDs.Attribute("id").Value.ToString();
				string offerID = skuIDs.Attribute("offerid").Value.ToString();

				// Looks up the skudetail entry that matches this id and offer pair.
				SkuData skdeData = GetSKUOfferData(itemID.ToString(),offerID.ToString());

				if (!InAppData.Contains(skdeData))
				{
					InAppData.Add(skdeData);
				}

			}
		}
	}

	/// <summary>
	/// Runs after Connect. On success, each product the billing manager reports is matched to an
	/// entry by sku, and its currency code, localized price string and micro-unit price overwrite
	/// the XML values. Products with no matching entry are ignored.
	/// </summary>
	private void OnBillingConnectFinishedAction(UM_BillingConnectionResult result) {
		
		if (result.isSuccess){

			foreach(UM_InAppProduct product in UM_InAppPurchaseManager.InAppProducts) {
				
				int index = InAppData.FindIndex(f => f.sku == product.id);
				if(index>-1){
					InAppData[index].currencycode = product.CurrencyCode;
					InAppData[index].price = product.LocalizedPrice;
					InAppData[index].microprice = product.PriceAmountMicros;

				}
			}
		}
		else{
			Debug.Log("Failed to connect");
		}


	}

		
	/// <summary>
	/// Finds the first skudetail under the first sku_google element whose id and offerid equal the
	/// arguments. It turns that element's attributes and reward children into a SkuData, or returns
	/// null if none matches. int.Parse requires ID to be numeric.
	/// </summary>
	SkuData GetSKUOfferData(string ID,string OfferID)
	{
		XElement skudetailVal = (from skudetail in
			(from sku_google in xDoc_InAppData.Descendants ("sku_google") select sku_google).FirstOrDefault ().Descendants ("skudetail")
			where
				skudetail.Attribute ("id").Value == ID.ToString()
			&& skudetail.Attribute ("offerid").Value == OfferID.ToString() select skudetail).FirstOrDefault ();


		if (skudetailVal != null) {
			string SKU = skudetailVal.Attribute ("sku").Value;
			string price_value = skudetailVal.Attribute ("price").Value;
			string price_symbol = skudetailVal.Attribute ("pricesymbol").Value;
			string currencyCode = skudetailVal.Attribute ("currencyCode").Value;
			int priceValue = 1;
			int.TryParse (skudetailVal.Attribute ("pricesymbol").Value,out priceValue);
			string rewardtext = skudetailVal.Attribute ("rewardtext").Value;
			string comments = skudetailVal.Attribute ("description").Value;


			List<PurchaseRewards> purchaseRewardsList = new List<PurchaseRewards>();

			if (skudetailVal.HasElements) {
				// Each reward child becomes a PurchaseRewards with its type and integer amount; an
				// amount that fails to parse becomes 0.
				foreach (XElement reward in skudetailVal.Elements("reward")) 
				{
					string rewardType = reward.Attribute ("rewardtype").Value;
					int rewardValue = 0;
					int.TryParse (reward.Attribute ("reward").Value, out rewardValue);

					PurchaseRewards purchaseRewards = new PurchaseRewards (rewardType, rewardValue);
					if (!purchaseRewardsList.Contains (purchaseRewards))
						purchaseRewardsList.Add (purchaseRewards);
				}
			}

			return new SkuData (int.Parse (ID), OfferID, SKU,price_symbol, currencyCode, price_value, priceValue, rewardtext, comments, purchaseRewardsList);


		} else {
			return null;
		}
	}

	/// <summary>
	/// Every product is reported as consumable, whatever the id.
	/// </summary>
	public bool isConsumable(string productID)
	{
		return true;
	}
		
	public void PurchaseProduct(string productId, bool isConsumable)
	{
		CalledFromAwake=false;
		BadResponse=false;
		Debug.LogError("InApp Issue :: inside GoogleIAB Purchase Product 0 = "+productId);
		// The requested id is kept so the finished callback can put it in place of the test
		// product id in debug builds.
		PlayerPrefs.SetString("productId",productId);

		 UM_InAppPurchaseManager.instance.Purchase(productId);
	}

	public SkuData GetSkuDataForKey(string _sku) {
		// SingleOrDefault returns null when no entry has this sku, and throws if more than one
		// does.
		return InAppData.SingleOrDefault(item => item.sku == _sku);
	}

	#endregion

	/// <summary>
	/// On success: resolve the SkuData by store product id, attach the order JSON, signature and
	/// order id, grant rewards, notify listeners with true and log analytics. On failure, only an
	/// already-owned response can still grant, and only when the store reports the product as
	/// purchased and the id is not already in InAppBuySkuData. Every other outcome raises
	/// OnPurchaseCompleted(false).
	/// </summary>
	private void OnPurchaseFlowFinishedAction(UM_PurchaseResult result) {
		
		if (result.isSuccess) {

			Debug.Log ("InApp Issue :: PurchaseSucceededEvent  " + result.product.id);

			string productId = result.product.AndroidId;


			// When a debug build buys the static test product, it is mapped back to the id stored
			// by PurchaseProduct, so the real catalogue entry is rewarded.
			if (Debug.isDebugBuild && productId == "android.test.purchased") {
				productId = PlayerPrefs.GetString("productId");
			}


			SkuData data = GetSkuDataForKey(productId);
		
				PurchaseData purchaseData = null;

				purchaseData = new PurchaseData(result.Google_PurchaseInfo.OriginalJson,result.Google_PurchaseInfo.Signature, result.Google_PurchaseInfo.OrderId);

				// Requires the product id to match a catalogue sku, since GetSkuDataForKey returns
				// null otherwise.
				data.purchaseData = purchaseData;
				UserProfile.ProcessInAppReward(data);

				if (OnPurchaseCompleted != null) {
					OnPurchaseCompleted (true);
				}


				UserProfile.instance.PurchaseMarketingFlurry(data);

				OnBuySuccessFullFlurry(data);
		} else {


			Debug.LogError("InApp Issue :: inside GoogleIAB Purchase Failed Product 0 = "+result.ResponceCode.ToString());

			bool canApplyData = true;
			if (InAppBuySkuData.Count > 0)
				canApplyData = false;

			if(result.ResponceCode == BILLING_RESPONSE_ITEM_ALREADY_OWNED){

				if((canApplyData) || (!InAppBuySkuData.Contains(result.product.id))){
					bool isPurchased = UM_InAppPurchaseManager.Client.IsProductPurchased(result.product.id);
					Debug.LogError("InApp Issue :: inside GoogleIAB Purchase Failed Product result.ResponceCode Result = "+isPurchased);
					if (isPurchased == true) {


						Debug.Log ("InApp Issue :: PurchaseSucceededEvent  " + result.product.id);

						string productId = result.product.id;

						// The id is recorded before rewarding, so a later already-owned response
						// for the same id takes the false branch.
						InAppBuySkuData.Add(productId);
						if (Debug.isDebugBuild && productId == "android.test.purchased") {
							productId = PlayerPrefs.GetString("productId");
						}


						SkuData data = GetSkuDataForKey(productId);

						PurchaseData purchaseData = null;

						purchaseData = new PurchaseData(result.Google_PurchaseInfo.OriginalJson,result.Google_PurchaseInfo.Signature, result.Google_PurchaseInfo.OrderId);

						data.purchaseData = purchaseData;
						UserProfile.ProcessInAppReward(data);

						if (OnPurchaseCompleted != null) {
							OnPurchaseCompleted (true);
						}


						UserProfile.instance.PurchaseMarketingFlurry(data);

						OnBuySuccessFullFlurry(data);

					}else if (OnPurchaseCompleted != null) {
						OnPurchaseCompleted(false);
					}
				}else if (OnPurchaseCompleted != null) {
					OnPurchaseCompleted(false);
				}

			}else if (OnPurchaseCompleted != null) {
				OnPurchaseCompleted(false);
			}

		}
	}

	/// <summary>
	/// Logs a success analytics event whose label ends with the item's localized price string. It
	/// does nothing for null data.
	/// </summary>
	private void OnBuySuccessFullFlurry(SkuData data)
	{
		if (data != null) {
			string price = data.price;
			FlurryController.instance.LogFlurryEvent ("Inapp_Purchase","1_Main_Shop_Inapp","Successfully_Inapp_Purchase_Of_"+price);
		}
	}
	bool BadResponse;
	bool CalledFromAwake = false;

}
