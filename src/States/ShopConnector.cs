using System;
using System.Collections.Generic;
using Common.Managers;
using Common.Managers.States.UI;
using UnityEngine;
using UnityEngine.UI;

namespace States
{
    /// <summary>
    /// One tile per package; the blocker covers the shop while a purchase is validated.
    /// </summary>
    public class ShopConnector : UIConnector
    {
        public MultipleText headerText;
        public Button closeButton;
        public Transform hcParent;
        public Transform bundleParent;
        public GameObject hcItemPrefab;
        public GameObject bundleItemPrefab;
        public GameObject blocker;

        public void Init(List<IAPModel.Package> hcPackages, List<IAPModel.Package> bundles, Action onClose)
        {
            headerText.SetText(Manager.Get<TranslationsManager>().GetText("shop.header", "SHOP"));
            closeButton.AddClickListener(onClose, true);
            // Starts hidden. It is shown only while a tile reports a purchase in progress.
            blocker.SetActive(false);
            foreach (IAPModel.Package package in hcPackages)
            {
                // The first callback covers the shop and the second uncovers it. All tiles share
                // one blocker, so one purchase blocks every tile.
                Instantiate(hcItemPrefab, hcParent).GetComponent<HCShopItem>().Init(package, () => blocker.SetActive(true), () => blocker.SetActive(false));
            }
            foreach (IAPModel.Package package in bundles)
            {
                Instantiate(bundleItemPrefab, bundleParent).GetComponent<PackageShopItem>().Init(package, () => blocker.SetActive(true), () => blocker.SetActive(false));
            }
            // Triggered after the tiles exist, so the show animation includes them.
            GetComponent<Animator>().SetTrigger("Show");
        }
    }
}
