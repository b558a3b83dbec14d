/*
 * Runs a popup state whose connector shows a level header, optional content and a play button.
 * StartState stores the parameter, initialises the connector, triggers the Show animation and
 * moves the popup to the front. The play button records the click, runs the action and triggers
 * Hide. When the animator enters its Hidden state, the state pops itself and reports through
 * onAnimationFinish whether the play button closed it.
 */
using System;
using Common.Managers;
using Common.Managers.States;
using Common.Utils;
using Newtonsoft.Json.Utilities;
using UnityEngine;
using UnityEngine.UI;
using UnityUtilities;
using UniRx;
using UniRx.Triggers;
using static Common.Managers.States.UI.UIConnector;

public class PassiveBoostersPopup : HomeDesignState<States.PassiveBoostersPopupConnector>
{
	public class PassiveBoostersPopupParam : Common.Managers.States.StartParameter
	{
		public int level;
		public GameObject content;
		public System.Action action;
		public System.Action<bool> onAnimationFinish;
		public System.Action onCancel;
		public bool hard;
	}

	private PassiveBoostersPopupParam startParam;
	
	/// <summary>
	/// Passed to onAnimationFinish so the caller can tell a play-button close from any other hide;
	/// it is reset on each start.
	/// </summary>
	private bool buttonClicked = false;

	public override void StartState(StartParameter startParameter)
	{
		startParam = startParameter as PassiveBoostersPopupParam;
		base.StartState(startParameter);
		buttonClicked = false;
		connector.Init(startParam);

		connector.mainButton.AddClickListener(() =>
		{
			buttonClicked = true;
			startParam.action?.Invoke();
			Hide();
		});

		connector.GetComponent<Animator>().SetTrigger("Show");
		connector.gameObject.AddStateMachineObserableEnter((state) =>
		{
			AnimatorBehavior(state.StateInfo);
        });
		connector.transform.SetAsLastSibling();
	}

    public override void UnfreezeState()
    {
        base.UnfreezeState();
        // Subscribes to animator state entries again after unfreezing, in the same way as
        // StartState, so reaching Hidden still pops the state.
        connector.gameObject.AddStateMachineObserableEnter((state) =>
        {
            AnimatorBehavior(state.StateInfo);
        });


    }

    private void AnimatorBehavior(AnimatorStateInfo info)
	{
		if(info.IsName("Hidden"))
		{
			Manager.Get<StateMachineManager>().PopState();
			// PopState runs before the callback, so onAnimationFinish is called with this popup
			// already popped.
			startParam.onAnimationFinish?.Invoke(buttonClicked);
		}
	}
	
	public void Hide()
	{
		connector.GetComponent<Animator>().SetTrigger("Hide");
	}
}
