/*
 * The energy shop UI. It sets up translated texts and prices and offers two hard-currency
 * purchases: an energy refill and infinite energy. On success it closes with an animation; on
 * failure it shows a "no diamonds" prompt.
 */
using System;
using Common.Managers;
using Common.Managers.Analytics.Funnel;
using Common.Managers.States.UI;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace States {
    public class HPShopConnector : UIConnector {
        public MultipleText headerText;
        public Button energyForHC;
        public Button infiniteEnergy;
        public Button closeButton;
        public TextMeshProUGUI energyHCText;
        public TextMeshProUGUI infinityText;
        public MultipleText energyCostText;
        public MultipleText infinityCostText;
        /// <summary>
        /// Plays "Hide", then pops the state 0.5 seconds later. The timer is tied to this
        /// component.
        /// </summary>
        void CloseWithAnimation() {
            GetComponent<Animator>().SetTrigger("Hide");
            Observable.Timer(TimeSpan.FromSeconds(0.5)).Subscribe(l => {
                Manager.Get<StateMachineManager>().PopState();
            }).AddTo(this);
        }

        public void Init() {
            closeButton.AddClickListener(() => CloseWithAnimation());
            // infiniteEnergyTime is read as seconds.
            TimeSpan span = TimeSpan.FromSeconds(Manager.Get<ModelManager>().energy.infiniteEnergyTime);
            energyHCText.SetText(Manager.Get<TranslationsManager>().GetText("shop.energy.refiil", "REFILL"));
            // Only the Hours component of the span is shown, from 0 to 23. For example, 86400
            // seconds is one whole day, so Hours is 0 and the text reads "0hrs".
            infinityText.SetText(string.Format(Manager.Get<TranslationsManager>().GetText("shop.energy.infinity", "{0}hrs"), span.Hours));
            headerText.SetText(Manager.Get<TranslationsManager>().GetText("shop.energy.header", "MORE LIFE"));
            energyCostText.text = Manager.Get<ModelManager>().energy.energyCost.ToString();
            infinityCostText.text = Manager.Get<ModelManager>().energy.infiniteEnergyCost.ToString();
            // The refill button is hidden when energy is already at maximum.
            energyForHC.gameObject.SetActive(!Manager.Get<EnergyManager>().isEnergyMax());
            energyForHC.AddClickListener(() => {
                // Energy is added and the shop closes only after the purchase succeeds.
                if (Manager.Get<CurrencyManager>().TryToBuyHardCurrency(Manager.Get<ModelManager>().energy.energyCost, false)) {
                    Manager.Get<EnergyManager>().AddEnergy(Manager.Get<ModelManager>().energy.refillCount);
                    CloseWithAnimation();
                } else {
                    // On failure the shop stays open and the no-diamonds prompt gets an empty
                    // callback.
                    Manager.Get<ContentManager>().ShowNoDiamonds(value => { }, null);
                }
            });
            // The infinite energy purchase follows the same pattern as the refill.
            infiniteEnergy.AddClickListener(() => {
                if (Manager.Get<CurrencyManager>().TryToBuyHardCurrency(Manager.Get<ModelManager>().energy.infiniteEnergyCost, false)) {
                    Manager.Get<EnergyManager>().SetInfiniteEnergy();
                    CloseWithAnimation();
                } else {
                    Manager.Get<ContentManager>().ShowNoDiamonds(value => { }, null);
                }
            });
            GetComponent<Animator>().SetTrigger("Show");
        }
    }
}
