/*
 * Shows a booster's description string in its TextMeshPro label.
 */
using TMPro;
using UnityEngine;

public class BoosterDescriptionItem : MonoBehaviour
{
    public TextMeshProUGUI text;

    public void Init(string description)
    {
        text.SetText(description);
    }
}
