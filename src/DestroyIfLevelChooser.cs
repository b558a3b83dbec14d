/*
 * While the state machine is in the level chooser state, this object is kept last among its
 * siblings, and its destruction is scheduled once, one second later, with the timer tied to this
 * component's lifetime.
 */
using Common.Managers;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UniRx;

public class DestroyIfLevelChooser : MonoBehaviour
{
    public bool timerSet;
    void Update()
    {
        if (Manager.Get<StateMachineManager>().IsCurrentStateA<States.LevelChooser>()) {
            transform.SetAsLastSibling();
            if (!timerSet) {
                Observable.Timer(TimeSpan.FromMilliseconds(1000))
                .Subscribe(_ =>
                {
                    DestroyUtil.DestroyIfNotNull(gameObject);
                })
                .AddTo(this);
                timerSet = true;
            }
        }
    }
}
