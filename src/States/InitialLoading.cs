/*
 * The boot state. On each update it decides between showing the data protection policy popup and
 * moving on to LevelChooser. A PlayerPrefs flag set on acceptance lets later launches skip the
 * popup. Consent is reported to every manager only once, and entry to LevelChooser waits until
 * levels are loaded; StartGame ignores repeated calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Common.Managers;
using Common.Managers.ModelStructure;
using Common.Managers.States;

using UnityEngine;
using UnityEngine.SocialPlatforms;
using Common.Managers.Analytics.Funnel;
using DefaultNamespace;
using Common.Managers.States.Platforms.Ads.Heyzap;

namespace States {
    public class InitialLoading : HomeDesignState<InitialLoadingConnector> {
        /// <summary>
        /// PlayerPrefs key holding 1 once the policy has been accepted; 0 is the default when the
        /// key is absent.
        /// </summary>
        const string defaultRodoKey = "hasShownDefaultRodo";
        const string defaultRodoMessage = "Dear Player!\n\nDue to the changes in personal data protection regulations you need to accept the updated terms of service and Personal Data Administrator information to play this game.";

        Sprite logoBlackResource;
        bool wasLogoLoaded;

        public Sprite logoBlack;

        private bool gameStarted;
        private bool wasConsentSpecifiedSet;
        private float endTime;

        /// <summary>
        /// Guarded by gameStarted, so the SetState happens at most once.
        /// </summary>
        public void StartGame() {
            if (gameStarted) {
                return;
            }

            gameStarted = true;
            Manager.Get<StateMachineManager>().SetState<LevelChooser>(new LevelChooserStart(-1, -1));
        }

        protected override bool hasBackground => false;
        protected override bool canShowBanner => true;

        protected override bool ShowsBanner => true;
        bool wasRodoShown => PlayerPrefs.GetInt(defaultRodoKey, 0) == 1;

        public override void StartState(StartParameter parameter) {
            base.StartState(parameter);
            // endTime is set here and again in SpecifyConsent. TryToGoToTitle needs real time to
            // pass it.
            endTime = Time.realtimeSinceStartup;
            connector.Init();
        }

        public override void FinishState() {
            logoBlackResource = null;
            Resources.UnloadAsset(logoBlackResource);
            base.FinishState();
        }

        /// <summary>
        /// Runs on every update, so each branch may be reached repeatedly until the state changes.
        /// </summary>
        public override void UpdateState() {
            base.UpdateState();
            // After acceptance the popup branch is skipped entirely.
            if (wasRodoShown) {
                TryToGoToTitle();
            } else if (Manager.Get<AbstractModelManager>().ModelCheck()) {
                if (Manager.Get<ModelManager>().policyPopupSettings.GetEnabled()) {
                    ShowRodoPolicy();
                } else {
                    TryToGoToTitle();
                }
            } else {
                // When the model check fails, the download error handler leads to the policy
                // popup.
                Manager.Get<AbstractModelManager>().CheckModelDownloadError(n => ShowRodoPolicy());
            }
        }

        /// <summary>
        /// Pushes the popup only if the state machine has a PolicyPopupState registered.
        /// </summary>
        void ShowRodoPolicy() {
            if (Manager.Get<StateMachineManager>().ContainsState(typeof(PolicyPopupState))) {
                Queue<PolicyPopupData> data = GetDefaultRodoData();
                Manager.Get<StateMachineManager>().PushState<PolicyPopupState>(new PolicyPopupStateStartParameter(data, OnRodoAccepted));
                HomeDesignFunnel.Instance.RaiseFunnelEvent(HomeDesignFunnelType.RODO_SHOWN.ToString());
            }
        }

        /// <summary>
        /// Reports consent as true on the first call; later calls skip that step.
        /// </summary>
        void TryToGoToTitle() {
            SpecifyConsent(true);
            bool canFlipToStart = false;
            // FacebookCheck returns "tester" here, so timePassed depends only on
            // realtimeSinceStartup exceeding endTime.
            bool timePassed = Time.realtimeSinceStartup > endTime && FacebookCheck() != "not-logged-in";

            // Nothing proceeds until PolicyPopupModule permits a start.
            if (!PolicyPopupModule.AllowToStart()) {
                return;
            }
            // HeyzapAdsCheck returns true, so once starting is allowed the decision rests on
            // StartGameCheck alone.
            if (timePassed || canFlipToStart || HeyzapAdsCheck()) {
                if (StartGameCheck()) {
                    this.StartGame();
                }
            }
        }
        public bool StartGameCheck() {
            return Manager.Get<LevelManager>().levelsLoaded;
        }

        /// <summary>
        /// Only the first call has any effect. It also moves endTime to the current time.
        /// </summary>
        void SpecifyConsent(bool consent) {
            if (wasConsentSpecifiedSet) {
                return;
            }

            wasConsentSpecifiedSet = true;
            SpecifyConsentInManagers(consent);
            endTime = Time.realtimeSinceStartup;
            Debug.Log("Consent specified");
        }

        void SpecifyConsentInManagers(bool consentAquired) {
            var managers = ManagersContainer.get.GetManagers();
            foreach (Manager manager in managers) {
                manager.OnConsentSpecified(consentAquired);
            }
        }

        /// <summary>
        /// Returns true only when it pushed the popup. That requires the offline flag or an enabled
        /// setting, a stored flag of 0, and a registered PolicyPopupState.
        /// </summary>
        bool TryShowRodoPolicy(bool fromOffline = false) {
            if (fromOffline || Manager.Get<ModelManager>().policyPopupSettings.GetEnabled()) {
                if (PlayerPrefs.GetInt(defaultRodoKey, 0) == 0 &&
                    Manager.Get<StateMachineManager>().ContainsState(typeof(PolicyPopupState))) {
                    Queue<PolicyPopupData> data = GetDefaultRodoData();
                    Manager.Get<StateMachineManager>().PushState<PolicyPopupState>(new PolicyPopupStateStartParameter(data, OnRodoAccepted));
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Consent is reported before the model is assumed downloaded, and the flag is persisted so
        /// later updates take the wasRodoShown branch.
        /// </summary>
        public void OnRodoAccepted() {
            SpecifyConsent(true);
            if (Manager.Contains<AbstractModelManager>()) {
                StartCoroutine(Manager.Get<AbstractModelManager>().AssumeModelDownloaded(0));
            }
            Common.Managers.States.StartingPolicyShowState.wasInitialPolicyShown = true;
            PlayerPrefs.SetInt(defaultRodoKey, 1);
            HomeDesignFunnel.Instance.RaiseFunnelEvent(HomeDesignFunnelType.RODO_OK.ToString());
            StartCoroutine(CheckGameStart());
        }

        /// <summary>
        /// Checks once per frame, at end of frame, and starts the game as soon as levels are
        /// loaded.
        /// </summary>
        IEnumerator CheckGameStart() {
            for(;;) {
                if (this.StartGameCheck()) {
                    this.StartGame();
                    break;
                }
                yield return new WaitForEndOfFrame();
            }
        }

        /// <summary>
        /// Builds a one-entry queue with id 0, no checkbox, and the built-in English message as
        /// fallback for the translation key.
        /// </summary>
        Queue<PolicyPopupData> GetDefaultRodoData() {
            Queue<PolicyPopupData> dataQueue = new Queue<PolicyPopupData>();

            PolicyPopupData data = new PolicyPopupData();
            data.popupId = 0;
            data.showCheckbox = false;
            data.url = ConstructRodoFullPolicyURL();
            data.messageKey = "policy.popup.message.rodo.short";
            data.defaultText = defaultRodoMessage;
            data.context = "RodoPolicy";

            dataQueue.Enqueue(data);

            return dataQueue;
        }

        /// <summary>
        /// Appends the URL-escaped game name, the bundle identifier and a fixed android platform as
        /// query parameters.
        /// </summary>
        string ConstructRodoFullPolicyURL() {
            string url = "http://projectx-mobile.apps.example/policy/policyOneStep";
            url += "?gamename=" + WWW.EscapeURL(Manager.Get<ConnectionInfoManager>().gameName);
            url += "&packageid=" + VersionDependend.applicationBundleIdentifier;
            url += "&platform=android";

            return url;
        }

        void GoToError(Action onClick) {
        }

        bool HeyzapAdsCheck() {
            return true;
        }

        string FacebookCheck() {
            return "tester";
        }
    }
}
