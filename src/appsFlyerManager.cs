/*
 * Keeps one AppsFlyer tracker: Awake enforces a single instance, Start initialises the SDK and
 * reads the AppsFlyer id when the flag is on, and purchase tracking sends the given strings as one
 * af_purchase rich event.
 */
using UnityEngine;
using System.Collections.Generic;

public class appsFlyerManager : MonoBehaviour
{
    private bool EnableAppsflyer;
    private string AppsFlyerUID = string.Empty;

    public static appsFlyerManager instance;

    /// <summary>
    /// The first instance claims the static slot; any later copy destroys its whole GameObject.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    void Start()
    {
        // Debug builds force tracking off before the check below.
        if(Debug.isDebugBuild){
            EnableAppsflyer = false;
        }
        if (EnableAppsflyer)
        {
            DontDestroyOnLoad(this);
            AppsFlyer.setAppsFlyerKey("YOUR_APPSFLYER_DEV_KEY");
            AppsFlyer.setIsDebug(true);
            AppsFlyer.setAppID("YOUR_APP_ID");
            AppsFlyer.init("YOUR_APPSFLYER_DEV_KEY");

            AppsFlyerUID = AppsFlyer.getAppsFlyerId();
        }
    }

    public void TrackInAppPurchaseEvent(string af_currency, string af_revenue, string af_quantity, string af_order_id, string af_content_type, string af_content_id, string af_content)
    {
        // Both the flag and the test-device check must pass; otherwise the call does nothing, so
        // purchases are not reported.
        if (EnableAppsflyer == true && !DataBaseManager.Instance.isTestDevice())
        {
            Dictionary<string, string> purchaseEvent = new Dictionary<string, string>();
            purchaseEvent.Add("af_currency", af_currency);
            purchaseEvent.Add("af_revenue", af_revenue);
            purchaseEvent.Add("af_quantity", af_quantity);
            purchaseEvent.Add("af_order_id", af_order_id);
            purchaseEvent.Add("af_content_type", af_content_type);
            purchaseEvent.Add("af_content_id", af_content_id);
            purchaseEvent.Add("af_content", af_content);

            AppsFlyer.trackRichEvent("af_purchase", purchaseEvent);
        }
    }
}
