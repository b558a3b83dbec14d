using UnityEngine;
using UnityEngine.UI;
using Common.Managers;
using TMPro;
using Common.Managers.IAP;
using States;
using UniRx;
using System;

public class HCShopItem : MonoBehaviour {
    public TextMeshProUGUI hcCount;
    public MultipleText priceText;
    public Button buyButton;

    /// <summary>
    /// Sets up a hard-currency pack tile. The package content is expected to hold an "HC" entry, or
    /// the indexer throws.
    /// </summary>
    public void Init(IAPModel.Package package, Action onStart, Action onFinish) {
        hcCount.SetText(string.Format("{0} <sprite=\"diamondIcon\" index=0>", package.content["HC"]));
        priceText.SetText(string.Format(Manager.Get<TranslationsManager>().GetText("shop.buy", "BUY {0}"), GetIAPInformation(package.iapIdentifier)));

        RemoteValidationIAPManager iapManager = Manager.Get<RemoteValidationIAPManager>();
        buyButton.AddClickListener(() => {
            onStart();
            // Each click's 15 second timer and success callback share this flag, so the timeout
            // reports no connection only if this purchase's grant has not happened yet.
            bool packageGranted = false;
            // A new timer starts on every click; an error disposes it. If validation succeeds
            // after 15 seconds, onFinish runs twice: once here and once in the success callback.
            IDisposable timeout = Observable.Timer(System.TimeSpan.FromSeconds(15)).Subscribe(l =>
            {
               if (!packageGranted)
               {
                  onFinish();
                  Manager.Get<ContentManager>().ShowNoInternetConnection((b) => { });
               }
            });
                                                                 
            Manager.Get<RemoteValidationIAPManager>().Buy(iapManager.GetProductInfo(package.iapIdentifier),  (Response response) => {
                onFinish();
                packageGranted = true;
                GrantPackage(package);
            },
            (string error) => {
                timeout.Dispose();
                onFinish();
                Debug.LogError(error);
            });
        });
    }


    private void GrantPackage(IAPModel.Package package) {
        package.GrantPackage();
    }

    public string GetIAPInformation(string iap) {
        return Manager.Get<RemoteValidationIAPManager>().GetProductPrice(iap);
    }
}
