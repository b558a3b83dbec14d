using System;
using System.Collections.Generic;
using System.Linq;
using Common.Managers.States;
using UnityEngine;

namespace Common.Managers
{
    /// <summary>
    /// Runs the game's states as a stack. The states are the AbstractState components found on
    /// this object and its children at Init, one per type. Only the top state is current: it gets
    /// UpdateState every frame, while the ones below it stay frozen. Every change is logged as
    /// "State: set|push|pop Name (stack: Bottom, ..., Top)".
    /// </summary>
    public class StateMachineManager : Manager
    {
        readonly Dictionary<Type, AbstractState> states = new Dictionary<Type, AbstractState>();
        readonly List<AbstractState> stack = new List<AbstractState>();

        public AbstractState currentState
        {
            get { return stack.Count > 0 ? stack[stack.Count - 1] : null; }
        }

        public override void Init()
        {
            foreach (AbstractState state in GetComponentsInChildren<AbstractState>(true))
            {
                states[state.GetType()] = state;
            }
        }

        /// <summary>
        /// Finishes every state on the stack, top first, then starts T alone.
        /// </summary>
        public void SetState<T>(StartParameter startParameter = null) where T : AbstractState
        {
            AbstractState state = Find(typeof(T));
            if (state == null)
            {
                return;
            }
            while (stack.Count > 0)
            {
                AbstractState top = currentState;
                stack.RemoveAt(stack.Count - 1);
                top.FinishState();
            }
            Begin("set", state, startParameter);
        }

        /// <summary>
        /// Freezes the current state and starts T above it.
        /// </summary>
        public void PushState<T>(StartParameter startParameter = null) where T : AbstractState
        {
            AbstractState state = Find(typeof(T));
            if (state == null)
            {
                return;
            }
            if (currentState != null)
            {
                currentState.FreezeState();
            }
            Begin("push", state, startParameter);
        }

        /// <summary>
        /// Finishes the current state and unfreezes the one below it.
        /// </summary>
        public void PopState()
        {
            AbstractState top = currentState;
            if (top == null)
            {
                return;
            }
            stack.RemoveAt(stack.Count - 1);
            Log("pop", top);
            top.FinishState();
            if (currentState != null)
            {
                currentState.UnfreezeState();
            }
        }

        public bool ContainsState(Type type)
        {
            return states.ContainsKey(type);
        }

        public bool IsCurrentStateA<T>()
        {
            return currentState is T;
        }

        void Update()
        {
            if (currentState != null)
            {
                currentState.UpdateState();
            }
        }

        AbstractState Find(Type type)
        {
            AbstractState state;
            if (!states.TryGetValue(type, out state))
            {
                Debug.LogError("State: " + type.Name + " is not on the state machine");
            }
            return state;
        }

        // The state is on the stack before it starts, so it may already pop itself in StartState.
        void Begin(string change, AbstractState state, StartParameter startParameter)
        {
            stack.Add(state);
            Log(change, state);
            state.StartState(startParameter);
        }

        void Log(string change, AbstractState state)
        {
            Debug.Log("State: " + change + " " + state.GetType().Name + " (stack: " + string.Join(", ", stack.Select(s => s.GetType().Name)) + ")");
        }
    }
}
