/*
 * Maps progress t through an easing curve, then scales the result onto from..to. Nothing here
 * clamps t; FloatAnimator clamps it before calling.
 */
using UnityEngine;

namespace Common.Utils
{
    public enum EaseType
    {
        Lerp,
        InQuad,
        InOutQuad,
        InOutCubic,
        InOutQuart
    }

    public static class Easing
    {
        /// <summary>
        /// The value between from and to at progress t (0..1) on the given curve.
        /// </summary>
        public static float Ease(EaseType type, float from, float to, float t)
        {
            return from + (to - from) * Ease(type, t);
        }

        private static float Ease(EaseType type, float t)
        {
            switch (type)
            {
                case EaseType.InQuad:
                    return t * t;
                case EaseType.InOutQuad:
                    return InOut(t, 2);
                case EaseType.InOutCubic:
                    return InOut(t, 3);
                case EaseType.InOutQuart:
                    return InOut(t, 4);
                default:
                    // Lerp, and any other value, passes t through unchanged.
                    return t;
            }
        }

        private static float InOut(float t, float power)
        {
            // With power 2, t=0.25 gives 2×0.0625=0.125 and t=0.75 gives 1−0.25/2=0.875, and both
            // halves meet at 0.5 when t=0.5.
            return t < 0.5f ? Mathf.Pow(2, power - 1) * Mathf.Pow(t, power) : 1 - Mathf.Pow(2 - 2 * t, power) / 2;
        }
    }
}
