// Stand-in for the OneSignal push SDK (global OneSignal): logs what it is asked and does nothing else; no notification ever arrives.
using UnityEngine;

public class OneSignal
{
    public delegate void NotificationOpened(OSNotificationOpenedResult result);

    public enum OSInFocusDisplayOption
    {
        None,
        InAppAlert,
        Notification
    }

    public class UnityBuilder
    {
        /// <summary>
        /// The handler is dropped and never called, unlike the real SDK, which calls it when a
        /// notification is opened.
        /// </summary>
        public UnityBuilder HandleNotificationOpened(NotificationOpened handler)
        {
            Debug.Log("OneSignal.HandleNotificationOpened");
            return this;
        }

        public void EndInit()
        {
            Debug.Log("OneSignal.EndInit");
        }
    }

    public static OSInFocusDisplayOption inFocusDisplayType
    {
        set { Debug.Log("OneSignal.inFocusDisplayType " + value); }
    }

    public static void UserDidProvideConsent(bool consent)
    {
        Debug.Log("OneSignal.UserDidProvideConsent " + consent);
    }

    public static UnityBuilder StartInit(string appId, string googleProjectNumber = null)
    {
        Debug.Log("OneSignal.StartInit " + appId);
        return new UnityBuilder();
    }
}

public class OSNotificationOpenedResult
{
}
