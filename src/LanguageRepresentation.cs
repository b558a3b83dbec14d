/*
 * One selectable language entry: Init labels it from the translation key for the language, sets
 * its flag and wires the click callback, and SetActive colors it as selected or not.
 */
using System;
using Common.Managers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LanguageRepresentation : MonoBehaviour
{

    public TextMeshProUGUI text;
    public Image flag;
    public Image background;
    public Color selected;
    public Color deselected;
    private SystemLanguage systemLanguage;

    public void Init(SystemLanguage systemLanguage, Sprite sprite, Action onClick)
    {
        this.systemLanguage = systemLanguage;
        // The lowered enum name forms the key, e.g. SystemLanguage.English gives
        // "settings.language.english".
        string language = systemLanguage.ToString().ToLower();

        text.text = Manager.Get<TranslationsManager>().GetText("settings.language." + language);
        flag.sprite = sprite;
        GetComponent<Button>().AddClickListener(onClick);
    }

    public void SetActive(bool enabled)
    {
        background.color = enabled ? selected : deselected;
        // Selecting also switches the app language; deselecting only recolors.
        if (enabled)
        {
            Manager.Get<TranslationsManager>().UpdateCurrentLanguage(systemLanguage);
        }
    }
}
