/*
 * Overlay messages and their input data: each content's Init copies its elements object's text,
 * and for the hard-currency kind its sprite, onto the label and Image assigned on the prefab, so
 * those widgets must be set before Init runs.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Common.Utils
{
    /// <summary>
    /// Base of the short messages shown over the game; the overlay manager animates and removes
    /// them.
    /// </summary>
    public class OverlayContent : MonoBehaviour
    {
    }

    public class TextOverlayElements
    {
        public string text;
    }

    public class HardCurrencyOverlayElements
    {
        public string text;
        public Sprite sprite;
    }

    public class TextOverlayContent : OverlayContent
    {
        public TextMeshProUGUI text;

        public void Init(TextOverlayElements elements)
        {
            text.SetText(elements.text);
        }
    }

    public class HardCurrencyOverlayContent : OverlayContent
    {
        public TextMeshProUGUI text;
        public Image icon;

        public void Init(HardCurrencyOverlayElements elements)
        {
            text.SetText(elements.text);
            // The sprite is replaced on every Init, so a null sprite in the elements leaves the
            // icon without one.
            icon.sprite = elements.sprite;
        }
    }
}
