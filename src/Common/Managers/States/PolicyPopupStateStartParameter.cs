/*
 * Carries the queue of policies that PolicyPopupState shows in order, and the action it runs after
 * the last one is accepted.
 */
using System;
using System.Collections.Generic;

namespace Common.Managers.States
{
    public class PolicyPopupStateStartParameter : StartParameter
    {
        public Queue<PolicyPopupData> data;
        public Action onAccepted;

        public PolicyPopupStateStartParameter(Queue<PolicyPopupData> data, Action onAccepted)
        {
            this.data = data;
            this.onAccepted = onAccepted;
        }
    }
}
