/*
 * Builds a booster purchase window. Init fills in the title, the booster with its stock and its
 * description, then clones the hidden offerButton template once for each model offer under
 * offersParent. Each clone's click calls Buy with its own offer. A successful purchase adds the
 * boosters, reports a stat when a session exists and closes the window. Close destroys the window
 * before it calls onFinish.
 */
using System;
using System.Collections.Generic;
using Common.Managers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Common.UI
{
    /// <summary>
    /// Sells a booster for hard currency, one button per offer of the model. Closing destroys the
    /// shop and calls onFinish.
    /// </summary>
    public class BoosterShop : MonoBehaviour
    {
        public MultipleText titleText;
        public BoosterRepresentation boosterRepresentation;
        public BoosterDescriptionItem description;
        public Button offerButton;
        public Transform offersParent;
        public Button closeButton;

        private Action onFinish;

        public void Init(IBooster booster, Action onFinish)
        {
            this.onFinish = onFinish;
            BoosterManager boosters = Manager.Get<BoosterManager>();
            titleText.text = Manager.Get<TranslationsManager>().GetText("buy.boosters", "BUY BOOSTERS");
            boosterRepresentation.Init(booster, boosters.GetBoosterCount(booster.name), true);
            description.Init(boosters.GetBoosterDescription(booster.name));
            closeButton.AddClickListener(Close, true);
            // The template stays hidden and only its active clones show, so null offers leave the
            // shop with no buy button.
            offerButton.gameObject.SetActive(false);
            List<IAPModel.BoosterPackage> offers = Manager.Get<ModelManager>().iap.GetBoosterOffers(booster.name);
            if (offers == null)
            {
                return;
            }
            foreach (IAPModel.BoosterPackage offer in offers)
            {
                GameObject item = Instantiate(offerButton.gameObject, offersParent);
                item.SetActive(true);
                Button button = item.GetComponent<Button>();
                // The label reads like "x3  50" (count, then cost), followed by a TextMeshPro
                // sprite tag that draws the diamond icon inline.
                button.GetComponentInChildren<TextMeshProUGUI>().SetText(string.Format("x{0}  {1} <sprite=\"diamondIcon\" index=0>", offer.count, offer.cost));
                // The lambda captures the foreach variable, and C# gives each iteration its own
                // copy, so each button buys the package it was built for.
                button.AddClickListener(() => Buy(booster, offer), true);
            }
        }

        /// <summary>
        /// Without enough diamonds the no-diamonds popup opens and the shop stays.
        /// </summary>
        private void Buy(IBooster booster, IAPModel.BoosterPackage offer)
        {
            if (Manager.Get<CurrencyManager>().TryToBuyHardCurrency(offer.cost, false))
            {
                Manager.Get<BoosterManager>().AddBooster(booster.name, offer.count);
                // The report reads the level under way; a passive booster may be bought before the first.
                if (SessionInfo.current != null)
                {
                    States.Minigame.StatInformation info = States.Minigame.GetStatInfoStatic();
                    Singleton<MatchStatSender>.get.BoosterBought(info.roomName, info.designName, info.desingNumber, info.movesMax, info.movesCurrent, info.adShown, booster.name, offer.count, offer.cost);
                }
                Close();
            }
            else
            {
                // The callback passed here does nothing and the shop stays open, so the player can
                // try again after getting diamonds.
                Manager.Get<ContentManager>().ShowNoDiamonds(b => { }, null);
            }
        }

        private void Close()
        {
            // Unity carries out Destroy at the end of the frame, so onFinish still runs on this
            // instance afterwards.
            Destroy(gameObject);
            if (onFinish != null)
            {
                onFinish();
            }
        }
    }
}
