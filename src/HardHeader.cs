/*
 * Sets the hard-level header label to its translated text once, when the object starts.
 */
using Common.Managers;
using UnityEngine;
using UnityEngine.UI;

public class HardHeader : MonoBehaviour
{
    public Image indiactorImage;
    public MultipleText text;

    void Start()
    {
        text.SetText(Manager.Get<TranslationsManager>().GetText("hard.level.header", "HARD   LEVEL"));
    }
}
