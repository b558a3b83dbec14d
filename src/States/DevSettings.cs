/*
 * A developer settings state whose start runs only the base setup; the connector handles every
 * control.
 */
using Common.Managers;
using Common.Managers.States;
using UnityEngine;

namespace States
{
    public class DevSettings : HomeDesignState<DevSettingsConnector>
    {
        public override void StartState(StartParameter startParameter)
        {
            base.StartState(startParameter);
        }
    }
}
