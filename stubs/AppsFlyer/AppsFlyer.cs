// Stand-in for the AppsFlyer SDK (AppsFlyerSDK): logs what it is asked and does nothing else.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace AppsFlyerSDK
{
    public static class AppsFlyer
    {
        public static void setAppsFlyerKey(string key) { Debug.Log("AppsFlyer.setAppsFlyerKey " + key); }
        public static void setAppID(string appId) { Debug.Log("AppsFlyer.setAppID " + appId); }
        public static void init(string devKey, string gameObject) { Debug.Log("AppsFlyer.init " + devKey + " " + gameObject); }
        public static void setCustomerUserID(string id) { Debug.Log("AppsFlyer.setCustomerUserID " + id); }

        public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
        {
            Debug.Log("AppsFlyer.trackRichEvent " + eventName + " {" + string.Join(", ", eventValues.Select(v => v.Key + ": " + v.Value)) + "}");
        }
    }
}
