/*
 * A generic modal popup state that fills a GenericPopupConnector with a header, button label,
 * optional content and optional header prefab, tints its ribbon and plays the "Show" trigger.
 * Pressing the main button records the click, runs the caller's action and plays "Hide". When the
 * animator enters the "Hidden" state, the popup pops itself off the state machine and reports
 * through onAnimationFinish whether the main button closed it. The popup type chosen in the
 * parameter selects which prefab path is loaded.
 */
using System;
using Common.Managers;
using Common.Managers.Analytics.Funnel;
using Common.Managers.States;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;
using States;

public class GenericPopup : HomeDesignState<GenericPopupConnector> {
    /// <summary>
    /// Set at the top of StartState and read by GetPathToPrefab, the click handler and
    /// AnimatorBehavior.
    /// </summary>
    GenericPopupParam startParam;
    /// <summary>
    /// Passed to onAnimationFinish, so callers can tell a main-button close (true) from a close
    /// started any other way, such as a direct Hide call (false).
    /// </summary>
    bool buttonClicked = false;

    public class GenericPopupParam : StartParameter {
        public string headerText;
        public string buttonText;
        public GameObject content;
        public Action action;
        public Action<bool> onAnimationFinish;
        public Action onCancel;
        public int popupType;

        public RibbonColor ribbonColor;
        /// <summary>
        /// When set, this colour takes precedence over ribbonColor in GetRibbonColor.
        /// </summary>
        public Color? overiddeColor;
        public GameObject popupHeader;

        public GenericPopupParam(string headerText, string buttonText, GameObject content, Action action, Action<bool> onAnimationFinish, Action onCancel, int popupType, RibbonColor color, Color? overiddeColor = null, GameObject popupHeader = null) {
            this.headerText = headerText;
            this.buttonText = buttonText;
            this.content = content;
            this.action = action;
            this.onAnimationFinish = onAnimationFinish;
            this.onCancel = onCancel;
            this.popupType = popupType;
            this.ribbonColor = color;
            if (overiddeColor.HasValue) {
                this.overiddeColor = overiddeColor;
            } else {
                this.overiddeColor = null;
            }
            this.popupHeader = popupHeader;
        }
    }

    public enum RibbonColor {
        Pink,
        Red
    }

    public Color ribbonRed;
    public Color ribbonPink;

    public override void StartState(StartParameter startParameter) {
        // Assigned before base.StartState because GetPathToPrefab reads popupType from it and
        // returns String.Empty while it is null.
        startParam = startParameter as GenericPopupParam;
        base.StartState(startParameter);
        // Reset on every start so the flag reflects only clicks made during this showing.
        buttonClicked = false;
        connector.Init(startParam);
        // Sets the flag before running the action and calling Hide, so the flag is already true
        // when the "Hidden" animator state later reaches AnimatorBehavior.
        connector.mainButton.AddClickListener(() => {
                buttonClicked = true;
                if (startParam.action != null) {
                    startParam.action();
                }
                 Hide();
                }, true);
        connector.GetComponent<Animator>().SetTrigger("Show");
        // Each animator state entry is forwarded to AnimatorBehavior, which reacts only to
        // "Hidden".
        connector.gameObject.AddStateMachineObserableEnter(state => AnimatorBehavior(state.StateInfo));
        // Moving to the last sibling makes the popup draw above the other UI under the same
        // parent.
        connector.transform.SetAsLastSibling();
        connector.ribbon.color = GetRibbonColor(startParam.ribbonColor, startParam.overiddeColor);
        // An optional header prefab is instantiated under the ribbon with its scale reset to one.
        if (startParam.popupHeader != null) {
            GameObject header = GameObject.Instantiate(startParam.popupHeader, connector.ribbon.transform);
            header.transform.localScale = Vector3.one;
        }
    }

    public Color GetRibbonColor(RibbonColor ribbonColor, Color? color) {
        // The override wins only when it is non-null and ObjectExtensions.HasValue also accepts
        // it. Otherwise the enum decides: Red with no override returns ribbonRed, and an enum
        // value outside the switch returns white.
        if (color.HasValue && ObjectExtensions.HasValue(color)) {
            return color.Value;
        }

        switch (ribbonColor) {
            case RibbonColor.Pink:
                return ribbonPink;
            case RibbonColor.Red:
                return ribbonRed;
            default:
                return Color.white;
        }
    }

    protected override string GetPathToPrefab() {
        if (startParam == null) {
            return String.Empty;
        }
        // popupType is an index into prefabsPaths, so it must lie within that array's range.
        return prefabsPaths[startParam.popupType];
    }

    void AnimatorBehavior(AnimatorStateInfo info) {
        if (info.IsName("Hidden")) {
            // The state is popped before the callback runs, so onAnimationFinish runs after the
            // popup has left the state stack.
            Manager.Get<StateMachineManager>().PopState();
            if (startParam.onAnimationFinish != null) {
                startParam.onAnimationFinish(buttonClicked);
            }
        }
    }

    /// <summary>
    /// Only starts the closing animation; the state is removed later, when AnimatorBehavior sees
    /// "Hidden".
    /// </summary>
    public void Hide() {
        connector.GetComponent<Animator>().SetTrigger("Hide");
    }
}
