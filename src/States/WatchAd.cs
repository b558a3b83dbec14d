using System;
using System.Collections;
using Common.Managers;
using Common.Managers.States;
using UnityEngine;

namespace States
{
    /// <summary>
    /// Shows a rewarded ad. No ad network is linked: the ad counts as shown and watched to the end,
    /// so the state pops itself on the next frame and calls onSuccess.
    /// </summary>
    public class WatchAd : HomeDesignState<EmptyConnector>
    {
        /// <summary>
        /// onSuccess: the ad was watched. An ad is never closed early (onSkip) or missing (onNoAd)
        /// here, so those are not kept.
        /// </summary>
        public class WatchAdStartParameter : StartParameter
        {
            public Action onSuccess;

            public WatchAdStartParameter(Action onSuccess, Action onSkip, Action onNoAd)
            {
                this.onSuccess = onSuccess;
            }
        }

        public override void StartState(StartParameter startParameter)
        {
            base.StartState(startParameter);
            StartCoroutine(ShowAd(startParameter as WatchAdStartParameter));
        }

        private IEnumerator ShowAd(WatchAdStartParameter param)
        {
            Debug.Log("WatchAd: ad shown");
            yield return null;
            Debug.Log("WatchAd: ad finished");
            Manager.Get<StateMachineManager>().PopState();
            if (param != null && param.onSuccess != null)
            {
                param.onSuccess();
            }
        }
    }
}
