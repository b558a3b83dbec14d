/*
 * Starts the AppsFlyer SDK when the manager initialises, sends a registration event once, and
 * reports each successful in-app purchase. RealInit subscribes OnIAP to the IAP manager's success
 * event before calling SendRegistration. A PlayerPrefs flag keeps the registration from being sent
 * again once it is stored.
 */
using System.Collections.Generic;
using System.Security;
using AppsFlyerSDK;
using Common.Managers;
using Facebook.Unity;
using Stores;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Purchasing;

public class AppsFlyerManager : Manager
{
    public override void Init()
    {
        RealInit("YOUR_APPSFLYER_DEV_KEY");
    }
    
    /// <summary>
    /// PlayerPrefs key; a value of 1 marks the registration event as already sent.
    /// </summary>
    public const string REGISTRATION_SEND = "registration_send_apps_flyer";

    public void RealInit(string sdkKey)
    {
        AppsFlyer.setAppsFlyerKey(sdkKey);
        AppsFlyer.setAppID(Application.identifier);
        AppsFlyer.init(sdkKey, "AppsFlyerTrackerCallbacks");
        
        Get<AbstractIAPManager>().onPurchaseSuccesful += OnIAP;
        SendRegistration();
    }

    public void SendRegistration()
    {
        if (PlayerPrefs.GetInt(REGISTRATION_SEND, 0 ) == 0)
        {
            Debug.Log("SEND: af_complete_registration");
            AppsFlyer.setCustomerUserID(Common.Utils.PlayerId.GetId());
            AppsFlyer.trackRichEvent ("af_complete_registration", new Dictionary<string, string>());
            // The flag is set before the server request is made, so the event is not sent again
            // whatever that request returns.
            PlayerPrefs.SetInt(REGISTRATION_SEND, 1);
            // Also reports the player id to the game server's registration debug endpoint.
            SimpleRequestMaker.MakeRequest(Get<ConnectionInfoManager>().homeURL, "match/DebugAppsFlyerRegistration", new Dictionary<string, object>()
            {
                {"playerId", Common.Utils.PlayerId.GetId()}
            });
        }
        else
        {
            Debug.LogError("AppsFlyer: af_complete_registration");
        }
        
    }

    public void OnIAP(object sender, AbstractIAPManager.ProductEvent productEvent)
    {
        Debug.Log("AppsFlyer LogPurchase");
        
        Product p = productEvent.product;
        // With no product there is nothing to report, so no event is sent.
        if (p == null)
        {
            Debug.Log("AppsFlyer LogPurchase -- eventnull");
            return;
        }
            
        Dictionary<string, string> eventValues = new Dictionary<string, string>();
        eventValues["af_currency"] = p.metadata.isoCurrencyCode;
        // Revenue is sent with two decimals: a price of 5 becomes "5.00".
        eventValues["af_revenue"] = string.Format("{0:0.00}", p.metadata.localizedPrice);
        eventValues["af_quantity"] = "1";
		
        AppsFlyer.trackRichEvent("af_purchase", eventValues);
        Debug.Log("AppsFlyer LogPurchase -- event send");
    }
}
