/*
 * Fills its label with the translated not-enough-diamonds message on start.
 */
using Common.Managers;
using TMPro;
using UnityEngine;

public class NoDiamondsContent : MonoBehaviour {

    public TextMeshProUGUI text;

	void Start () {
        text.SetText(Manager.Get<TranslationsManager>().GetText("no.diamonds.content", "You don't have enought diamonds!"));
	}
}
