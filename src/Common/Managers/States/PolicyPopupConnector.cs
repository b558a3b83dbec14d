/*
 * The policy popup's message text and accept button, used by PolicyPopupState.
 */
using Common.Managers.States.UI;
using TMPro;
using UnityEngine.UI;

namespace Common.Managers.States
{
    public class PolicyPopupConnector : UIConnector
    {
        public TextMeshProUGUI message;
        public Button acceptButton;
    }
}
