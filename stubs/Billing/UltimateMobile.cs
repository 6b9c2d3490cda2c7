// Stand-in for Stan's Assets Ultimate Mobile billing (UM_InAppPurchaseManager): connects and lists the game's products, and answers every purchase unpaid.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

public class UM_InAppProduct
{
    public string id;
    public string AndroidId;
    public string CurrencyCode = string.Empty;
    public string LocalizedPrice = string.Empty;
    public long PriceAmountMicros;
    /// <summary>Owned by the player on the store. Only UM_InAppPurchaseManager.SetProductBoughtForTests sets it.</summary>
    public bool IsPurchased;
}

public class UM_BillingConnectionResult
{
    public bool isSuccess;
    public string message = string.Empty;
}

/// <summary>Google Play's purchase record.</summary>
public class GooglePurchaseTemplate
{
    public string OrderId = string.Empty;
    public string SKU = string.Empty;
    public string Token = string.Empty;
    public string Signature = string.Empty;
    public string OriginalJson = string.Empty;
}

public class UM_PurchaseResult
{
    public bool isSuccess;
    public UM_InAppProduct product;
    /// <summary>Google Play's billing response code: 0 OK, 1 user cancelled, 4 item unavailable, 7 item already owned.</summary>
    public int ResponceCode;
    public GooglePurchaseTemplate Google_PurchaseInfo = new GooglePurchaseTemplate();
}

/// <summary>The billing client: the service connection and the purchase flow, answered on the player loop's next frame.</summary>
public class UM_InAppClient
{
    public event Action<UM_BillingConnectionResult> OnServiceConnected;
    public event Action<UM_PurchaseResult> OnPurchaseFinished;

    public bool IsConnected { get; private set; }

    /// <summary>Connects to the store and lists the products (UM_InAppPurchaseManager.InAppProducts).</summary>
    public void Connect()
    {
        Engine.RunLater(() =>
        {
            UM_InAppPurchaseManager.LoadProducts();
            IsConnected = true;
            OnServiceConnected?.Invoke(new UM_BillingConnectionResult { isSuccess = true, message = "Billing service connected" });
        });
    }

    public bool IsProductPurchased(string id) => UM_InAppPurchaseManager.Owned(id) != null;

    /// <summary>No payment can be made here: a purchase never succeeds. An owned product answers 7 (already owned)
    /// with its record, an unknown one 4, any other 1 (the flow ended unpaid).</summary>
    internal void Purchase(string productId)
    {
        Engine.RunLater(() =>
        {
            UM_InAppPurchaseManager.LoadProducts();
            var product = UM_InAppPurchaseManager.InAppProducts.FirstOrDefault(p => p.id == productId || p.AndroidId == productId);
            var result = new UM_PurchaseResult { isSuccess = false, product = product ?? new UM_InAppProduct { id = productId, AndroidId = productId } };
            var owned = UM_InAppPurchaseManager.Owned(productId);
            if (!IsConnected) { result.ResponceCode = 3; Debug.Log("[Billing] purchase of " + productId + ": billing unavailable, not connected"); }
            else if (owned != null) { result.ResponceCode = 7; result.Google_PurchaseInfo = owned; Debug.Log("[Billing] purchase of " + productId + ": already owned"); }
            else if (product == null) { result.ResponceCode = 4; Debug.Log("[Billing] purchase of " + productId + ": item unavailable"); }
            else { result.ResponceCode = 1; Debug.Log("[Billing] purchase of " + productId + ": not paid"); }
            OnPurchaseFinished?.Invoke(result);
        });
    }

    internal void Reset() { IsConnected = false; OnServiceConnected = null; OnPurchaseFinished = null; }
}

/// <summary>
/// The billing manager. Its products are the ones the game registers for Google Play: each distinct sku of
/// Resources "Xmls/Data_xml/InAppData" (sku_google/skudetail: sku, price, currencyCode).
/// </summary>
public class UM_InAppPurchaseManager
{
    static readonly Dictionary<string, GooglePurchaseTemplate> owned = new Dictionary<string, GooglePurchaseTemplate>();
    static List<UM_InAppProduct> products;

    static UM_InAppPurchaseManager()
    {
        Engine.OnReset += () => { owned.Clear(); products = null; Client.Reset(); };
    }

    public static UM_InAppPurchaseManager instance { get; } = new UM_InAppPurchaseManager();
    public static UM_InAppClient Client { get; } = new UM_InAppClient();

    public static List<UM_InAppProduct> InAppProducts
    {
        get { LoadProducts(); return products; }
    }

    public void Purchase(string productId) => Client.Purchase(productId);

    /// <summary>For tests only: marks a product as bought on the store (owned by the player), with a purchase record.
    /// Nothing in the game or the start calls it.</summary>
    public static void SetProductBoughtForTests(string productId)
    {
        var order = "GPA.3300-" + new System.Random().Next(1000, 9999) + "-" + new System.Random().Next(1000, 9999);
        var token = Guid.NewGuid().ToString("N");
        owned[productId] = new GooglePurchaseTemplate
        {
            OrderId = order, SKU = productId, Token = token, Signature = string.Empty,
            OriginalJson = "{\"orderId\":\"" + order + "\",\"productId\":\"" + productId + "\",\"purchaseTime\":" + DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()
                + ",\"purchaseState\":0,\"purchaseToken\":\"" + token + "\"}",
        };
        foreach (var p in InAppProducts.Where(p => p.id == productId)) p.IsPurchased = true;
    }

    internal static GooglePurchaseTemplate Owned(string id) => id != null && owned.TryGetValue(id, out var t) ? t : null;

    internal static void LoadProducts()
    {
        if (products != null) return;
        products = new List<UM_InAppProduct>();
        var asset = Resources.Load<TextAsset>("Xmls/Data_xml/InAppData");
        if (asset == null) { Debug.LogWarning("[Billing] no product list (Resources Xmls/Data_xml/InAppData)"); return; }
        var doc = XDocument.Parse(asset.text);
        foreach (var d in doc.Descendants("sku_google").Descendants("skudetail"))
        {
            var sku = (string)d.Attribute("sku");
            if (string.IsNullOrEmpty(sku) || products.Any(p => p.id == sku)) continue;
            var code = (string)d.Attribute("currencyCode") ?? "USD";
            var priceText = new string(((string)d.Attribute("price") ?? "").Where(c => char.IsDigit(c) || c == '.').ToArray());
            decimal.TryParse(priceText, NumberStyles.Number, CultureInfo.InvariantCulture, out var price);
            products.Add(new UM_InAppProduct
            {
                id = sku, AndroidId = sku, CurrencyCode = code, LocalizedPrice = Format(price, code),
                PriceAmountMicros = (long)(price * 1000000m), IsPurchased = owned.ContainsKey(sku),
            });
        }
    }

    /// <summary>The price as the store shows it in the currency's own format ("$0.99"), or "0.99 EUR" when no culture has it.</summary>
    static string Format(decimal price, string code)
    {
        try
        {
            foreach (var c in CultureInfo.GetCultures(CultureTypes.SpecificCultures))
            {
                RegionInfo r;
                try { r = new RegionInfo(c.Name); } catch { continue; }
                if (r.ISOCurrencySymbol == code) return price.ToString("C", c);
            }
        }
        catch (Exception) { }
        return price.ToString("0.00", CultureInfo.InvariantCulture) + " " + code;
    }
}
