/*
 * A state with no behaviour beyond the base start, shown through EmptyConnector.
 */
using Common.Managers.States;

namespace States
{
    public class Empty : HomeDesignState<EmptyConnector>
    {
        public override void StartState(StartParameter startParameter)
        {
            base.StartState(startParameter);
        }
    }
}
