/*
 * Subscribes a callback to state-enter events from every ObservableStateMachineTrigger behaviour
 * on the object's Animator, ending the subscriptions with the object; a null object or missing
 * Animator does nothing.
 */
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

public static class ObservableExtensions
{
    public static void AddStateMachineObserableEnter(this GameObject obj, Action<ObservableStateMachineTrigger.OnStateInfo> onInfoAction)
    {
        if (obj == null)
            return;
        
        var animator = obj.GetComponent<Animator>();
        
        if (animator == null)
            return;

        var behaviors = animator.GetBehaviours<ObservableStateMachineTrigger>();
			
        Array.ForEach(behaviors, behavior =>
        {
            behavior.OnStateEnterAsObservable()
                .Subscribe(stateInfo =>
                {
                    onInfoAction.Invoke(stateInfo);
                })
                .AddTo(obj);
        });
    }
}
