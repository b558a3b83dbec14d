using TMPro;
using UnityEngine;

namespace Common.GameUI
{
    public static class CoinCounterAnimation
    {
        public const float DURATION = 1f;

        /// <summary>
        /// Counts the text under holder up (or down) from one amount to the other.
        /// </summary>
        public static void Animate(GameObject holder, int from, int to)
        {
            TextMeshProUGUI text = holder.GetComponentInChildren<TextMeshProUGUI>();
            if (text == null)
            {
                return;
            }
            text.SetText(from.ToString());
            FloatAnimator.CreateNewAnimation(v => text.SetText(((int)Mathf.Lerp(from, to, v)).ToString()), 0, 1, DURATION, () => text.SetText(to.ToString()));
        }
    }
}
