using Common.Managers.States.UI;

namespace Common.Managers.States
{
    /// <summary>
    /// Shows the queued policies one after another. Accepting the last one pops this state and then
    /// calls the parameter's onAccepted.
    /// </summary>
    public class PolicyPopupState : UIConnectedState<PolicyPopupConnector>
    {
        /// <summary>
        /// True from the start of the popup until it is finished.
        /// </summary>
        public static bool isShown;

        PolicyPopupStateStartParameter param;

        public override void StartState(StartParameter startParameter)
        {
            param = (PolicyPopupStateStartParameter) startParameter;
            base.StartState(startParameter);
            isShown = true;
            connector.acceptButton.onClick.AddListener(OnAccept);
            ShowCurrent();
        }

        public override void FinishState()
        {
            isShown = false;
            base.FinishState();
        }

        protected override void InitConnector()
        {
            instantiatedPrefab.transform.SetParent(Manager.Get<CanvasManager>().canvas.transform, false);
            instantiatedPrefab.transform.SetAsLastSibling();
        }

        void ShowCurrent()
        {
            PolicyPopupData data = param.data.Peek();
            connector.message.text = Manager.Get<TranslationsManager>().GetText(data.messageKey, data.defaultText);
        }

        void OnAccept()
        {
            param.data.Dequeue();
            if (param.data.Count > 0)
            {
                ShowCurrent();
                return;
            }
            Manager.Get<StateMachineManager>().PopState();
            if (param.onAccepted != null)
            {
                param.onAccepted();
            }
        }
    }
}
