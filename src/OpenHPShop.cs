/*
 * Makes the button on this object push the HPShop state onto the state machine when clicked.
 */
using Common.Managers;
using States;
using UnityEngine;
using UnityEngine.UI;

public class OpenHPShop : MonoBehaviour {

	// Use this for initialization
	void Start () {
        GetComponent<Button>().AddClickListener(() => {Manager.Get<StateMachineManager>().PushState<HPShop>(); });
	}
}
