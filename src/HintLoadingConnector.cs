/*
 * Runs the shader transition for the hint loading screen through the global "_Transition" float.
 * An intro animation calls onWait when it completes, and a timer calls Hide after param.time
 * seconds. Hide calls onFinish, plays the reverse animation and then destroys the screen.
 */
using Common.Managers.States.UI;
using UnityEngine;
using System;
using Common.Managers;
using Common.Utils;
using UniRx;
using UnityEngine.UI;

public class HintLoadingConnector : UIConnector {
    public Transform hintParent;
    
    /// <summary>
    /// onWait and onFinish are invoked without null checks, so both must be non-null. The timer
    /// starts alongside the intro animation and does not wait for it to finish.
    /// </summary>
    public void Init(HintLoading.HintLoadingStart param) {
        FloatAnimator.CreateNewAnimation(v => {
                Shader.SetGlobalFloat("_Transition", v);
        }, 1, 0, 1,() => param.onWait(), true, EaseType.InOutQuad);
        // AddTo ties the timer to this GameObject, so destroying the screen early cancels the
        // pending Hide.
        Observable.Timer(TimeSpan.FromSeconds(param.time)).Subscribe(l => {
            Hide(param);
        }).AddTo(this.gameObject);
    }

    private void Hide(HintLoading.HintLoadingStart param) {
        // onFinish runs before the outgoing animation begins, not after it ends.
        param.onFinish();
        FloatAnimator.CreateNewAnimation(v => {
            Shader.SetGlobalFloat("_Transition", v);
        }, 0, 1, 0.75f, () => DestroyUtil.DestroyIfNotNull(this.gameObject), true, EaseType.InOutQuad);
    }
}
