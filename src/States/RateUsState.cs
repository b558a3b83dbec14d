/*
 * Runs the rate-us popup state. StartState hooks the connector's apply and return callbacks, sets
 * the translated title and button labels and builds the stars. Apply opens this app's market page,
 * marks the time-based prompt as rated, pops the state and then runs onReturn. Return runs
 * onReturn and then pops.
 */
using System;
using Common.Extensions;
using Common.Managers;
using Common.Managers.States;
using Common.Managers.States.UI;
using Common.MVC.Popup;
using I2.Loc;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;
using UnityUtilities;
using Random = System.Random;

namespace States
{
    public class RateUsState : HomeDesignState<RateUsStateConnector>
    {
        public class RateUsStateParameter : StartParameter
        {
            public Action onReturn;
        }

        private RateUsStateParameter rateUsStateParameter;

        public override void StartState(StartParameter parameter)
        {
            base.StartState(parameter);
            rateUsStateParameter = parameter as RateUsStateParameter;
            TranslationsManager translationsManager = Manager.Get<TranslationsManager>();
            
            connector.onApplyButtonClicked = OnApply;
            connector.onReturnButtonClicked = OnReturn;

            connector.title.text = translationsManager.GetText("rate.header", "DO YOU ENJOY OUR GAME?");
            connector.send.text = translationsManager.GetText("rate.button", "SEND STARS");

            connector.CreateStars();
        }

        private void OnApply(int starNo)
        {
            Application.OpenURL("market://details?id=" + Application.identifier);
            Manager.Get<ModelManager>().timeBasedRateUs.RatedAlready();
            Manager.Get<StateMachineManager>().PopState();
            // The order differs from OnReturn: here the state is popped before onReturn runs.
            rateUsStateParameter.onReturn();
        }

        private void OnReturn()
        {
            rateUsStateParameter.onReturn();
            Manager.Get<StateMachineManager>().PopState();
        }
    }
}
