/*
 * Fills its label with the translated connection-error message when the object starts.
 */
using Common.Managers;
using TMPro;
using UnityEngine;

public class NoConnectionContent : MonoBehaviour {

    public TextMeshProUGUI text;

	void Start () {
        text.SetText(Manager.Get<TranslationsManager>().GetText("connection.error.shop", "Something went wrong! Check your connection and restart the game."));
	}
}
