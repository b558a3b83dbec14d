/*
 * A loading state that shows a hint prefab picked by a HintEnum value and hands timing and
 * transitions to HintLoadingConnector. The hint can be chosen explicitly or at random through
 * StartWithRandomHint. FreezeState keeps the loading screen on top of its siblings, now and again
 * one frame later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Managers.States;
using UnityEngine;
using UniRx;

public class HintLoading : HomeDesignState<HintLoadingConnector> {
    public class HintLoadingStart : StartParameter {
        public HintEnum hintToShow;
        public float time;
        public Action onFinish;
        public Action onWait;

        public HintLoadingStart(HintEnum hintToShow,float time, Action onFinis, Action onMiddle) {
            this.hintToShow = hintToShow;
            this.time = time;
            this.onFinish = onFinis;
            this.onWait = onMiddle;
        }

        /// <summary>
        /// The parameter order differs from the constructor's: time comes last here.
        /// </summary>
        public static HintLoadingStart StartWithRandomHint(Action onFinis, Action onMiddle, float time) {
            int hintNumber = Enum.GetValues(typeof(HintEnum)).Length;
            // Random.Range with int bounds excludes the upper bound, so with N enum values the
            // result is 0 to N-1. For example, 3 values gives 0, 1 or 2.
            HintEnum randomEnum = (HintEnum) UnityEngine.Random.Range(0, hintNumber);
            return new HintLoadingStart(randomEnum, time, onFinis, onMiddle);
        }
    }

    public List<GameObject> hints;
    
    public override void StartState(Common.Managers.States.StartParameter startParameter) {
        base.StartState(startParameter);
        HintLoadingStart param = startParameter as HintLoadingStart;
        HintEnum hint = param.hintToShow;
        // When the hint has no matching prefab, the method returns before connector.Init, so the
        // transition, the timer and both callbacks never start.
        if ((int) hint >= hints.Count) {
            return;
        }
        // Old hint objects are cleared first so that only one hint is ever shown.
        connector.hintParent.DestroyAllChildren();
        GameObject hintObject = GameObject.Instantiate(hints[(int) hint], connector.hintParent);
        hintObject.transform.localScale = Vector3.one;
        connector.Init(param);
    }


    /// <summary>
    /// Returns early when no connector exists.
    /// </summary>
    public override void FreezeState() {
        if (connector == null) {
            return;
        }
        connector.transform.SetAsLastSibling();
        // Repeats the reorder one frame later so the screen ends up last even if another sibling
        // is moved after it during the current frame.
        Observable.TimerFrame(1).Subscribe(l => {connector.transform.SetAsLastSibling();});
    }
}
