/*
 * A purchasable package card. Init builds one content entry per item in the package, sets the
 * title, header color and price button, and wires the button to buy through the remote-validation
 * IAP manager. onStart runs on each click, and onFinish runs when the purchase ends, fails or
 * times out. A successful purchase then calls the package's GrantPackage.
 */
using Common.Managers;
using Common.Managers.IAP;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

using States;
using System;
using System.Collections.Generic;


public class PackageShopItem : MonoBehaviour {
    public Transform itemsParent;
    public Image header;
    public MultipleText headerTittle;
    public GameObject packageContentItem;
    public Button button;
    public MultipleText buttonText;



    public void Init(IAPModel.Package package, Action onStart, Action onFinish) {
        CreateItems(package);
        headerTittle.SetText(package.GetTitleTranslation());
        header.color = package.packageColor;
        // The translated "BUY {0}" pattern gets the store price string for this package's
        // identifier.
        buttonText.SetText(string.Format(Manager.Get<TranslationsManager>().GetText("shop.buy", "BUY {0}"), GetIAPInformation(package.iapIdentifier)));

        RemoteValidationIAPManager iapManager = Manager.Get<RemoteValidationIAPManager>();
        button.AddClickListener(() => {
            onStart();
            // Each click's timeout and success callback share this flag, so the no-connection
            // message appears only if this purchase's grant has not happened within 15 seconds.
            bool packageGranted = false;
            // Each click starts its own timer, which an error cancels. A success arriving after
            // 15 seconds still grants the package, but onFinish runs twice.
            IDisposable timeout = Observable.Timer(System.TimeSpan.FromSeconds(15)).Subscribe(l => {
                if (!packageGranted)
                {
                    onFinish();
                    Manager.Get<ContentManager>().ShowNoInternetConnection((b) => { });
                }
            });
            // The product info comes from the manager fetched before the click, while Buy is
            // called on a fresh lookup of the same manager type.
            Manager.Get<RemoteValidationIAPManager>().Buy(iapManager.GetProductInfo(package.iapIdentifier), (Response response) => {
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

    /// <summary>
    /// Entries are created in the dictionary's enumeration order, each reset to the parent's local
    /// origin.
    /// </summary>
    private void CreateItems(IAPModel.Package package) {
        foreach (KeyValuePair<string, int> item in package.content) {
            GameObject go = Instantiate(packageContentItem, itemsParent);
            go.transform.localPosition = Vector3.zero;
            go.GetComponent<PackageContentItem>().Init(item.Key, item.Value);
        }
    }

    private void GrantPackage(IAPModel.Package package) {
        package.GrantPackage();
    }

    public string GetIAPInformation(string iap) {
        return Manager.Get<RemoteValidationIAPManager>().GetProductPrice(iap);
    }
}
