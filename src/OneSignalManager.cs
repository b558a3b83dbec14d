/*
 * Starts OneSignal push notifications only once the consent decision is known, passing that
 * decision on; Init is left empty.
 */
using Common.Managers;
using UnityEngine;

public class OneSignalManager : Manager {
	public string appId;

	public override void Init () {
	}

	public override void OnConsentSpecified (bool isConsentAcquired) {
		OneSignal.UserDidProvideConsent (isConsentAcquired);
		OneSignal.StartInit (this.appId, null).HandleNotificationOpened (new OneSignal.NotificationOpened (OneSignalManager.HandleNotificationOpened)).EndInit ();
		// Notifications that arrive while the app is in focus are shown as system notifications.
		OneSignal.inFocusDisplayType = OneSignal.OSInFocusDisplayOption.Notification;
	}

	private static void HandleNotificationOpened (OSNotificationOpenedResult result) {
	}
}
