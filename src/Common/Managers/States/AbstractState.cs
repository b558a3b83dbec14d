using UnityEngine;

namespace Common.Managers.States
{
    /// <summary>
    /// A state of the StateMachineManager. Started when set or pushed, frozen while another state
    /// is pushed above it and unfrozen when that one is popped, finished when popped or replaced.
    /// Only the current (top) state gets UpdateState, once a frame.
    /// </summary>
    public abstract class AbstractState : MonoBehaviour
    {
        public virtual void StartState(StartParameter startParameter)
        {
        }

        public virtual void FreezeState()
        {
        }

        public virtual void UnfreezeState()
        {
        }

        public virtual void PrepareState()
        {
        }

        public virtual void FinishState()
        {
        }

        public virtual void UpdateState()
        {
        }
    }
}
