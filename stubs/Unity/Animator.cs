// Stand-in for UnityEngine.Animator and StateMachineBehaviour (Unity engine): no curves are played;
// SetTrigger/Play enter the state of that name in the animation step of the frame (after the coroutines,
// before LateUpdate) and call OnStateExit/OnStateEnter of the behaviours. `transitions` ("From>To")
// name states that follow another one frame later, like an exit-time transition. As in the engine, the
// behaviours are made anew when the animator's object is deactivated, so those seen before hear no more states.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string m_Name;
        public bool IsName(string name) => m_Name == name;
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash) { }
        public virtual void OnStateMachineExit(Animator animator, int stateMachinePathHash) { }
    }

    public class Animator : Behaviour
    {
        static readonly List<(Animator animator, string state, int frame)> s_Pending = new List<(Animator, string, int)>();
        [SerializeField] StateMachineBehaviour[] behaviours = new StateMachineBehaviour[0];
        [SerializeField] string[] transitions = new string[0];
        readonly Dictionary<string, object> m_Parameters = new Dictionary<string, object>();
        string m_State;

        public T[] GetBehaviours<T>() where T : StateMachineBehaviour => behaviours.OfType<T>().ToArray();
        public void SetTrigger(string name) => Enter(name, Time.frameCount);
        public void Play(string stateName) => Enter(stateName, Time.frameCount);
        public void SetBool(string name, bool value) => m_Parameters[name] = value;
        public void SetFloat(string name, float value) => m_Parameters[name] = value;
        internal void RenewBehaviours() => behaviours = behaviours.Select(b => Instantiate(b)).ToArray();

        void Enter(string state, int frame)
        {
            if (isActiveAndEnabled) s_Pending.Add((this, state, frame));
        }

        internal static void Step()
        {
            s_Pending.RemoveAll(p => p.animator.m_Destroyed);
            foreach (var p in s_Pending.Where(p => p.frame <= Time.frameCount).ToArray())
            {
                s_Pending.Remove(p);
                var a = p.animator;
                if (!a.isActiveAndEnabled) continue;
                if (a.m_State != null)
                    foreach (var b in a.behaviours) Player.Guard(() => b.OnStateExit(a, new AnimatorStateInfo { m_Name = a.m_State }, 0));
                a.m_State = p.state;
                foreach (var b in a.behaviours) Player.Guard(() => b.OnStateEnter(a, new AnimatorStateInfo { m_Name = p.state }, 0));
                foreach (var t in a.transitions)
                    if (t.Split('>') is string[] ft && ft.Length == 2 && ft[0] == p.state) a.Enter(ft[1], Time.frameCount + 1);
            }
        }

        internal static void Reset() => s_Pending.Clear();
    }
}
