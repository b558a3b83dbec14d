/*
 * Leaves both the Init and consent hooks of its validation base class empty.
 */
using Common.Managers;
using Common.Managers.IAP;
using UnityEngine;

public class IAPManager : RemoteValidationIAPManager {
	public override void Init () {
	}

	public override void OnConsentSpecified (bool consentAquired) {
	}
}
