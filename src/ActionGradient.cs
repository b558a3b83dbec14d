using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fades in a dialogue's top and bottom gradients from clear to their own colour.
/// </summary>
public static class ActionGradient
{
    public const float DURATION = 0.5f;

    public static void Show(Dialogue dialogue)
    {
        foreach (Image gradient in new[] { dialogue.gradientTop, dialogue.gradientBottom })
        {
            if (gradient == null)
            {
                continue;
            }
            Color color = gradient.color;
            gradient.color = color.WithAlpha(0);
            gradient.gameObject.SetActive(true);
            FloatAnimator.CreateNewAnimation(a => gradient.color = color.WithAlpha(a), 0, color.a, DURATION, null);
        }
    }
}
