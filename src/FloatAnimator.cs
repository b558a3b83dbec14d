using System;
using Common.Utils;
using UnityEngine;

/// <summary>
/// Eases a value from one number to another over a duration on its own object, then calls onEnd
/// and destroys that object. The returned object can be destroyed to stop the animation early.
/// </summary>
public class FloatAnimator : MonoBehaviour
{
    private Action<float> onValue;
    private Action onEnd;
    private float from;
    private float to;
    private float duration;
    private float time;
    private EaseType ease;

    public static GameObject CreateNewAnimation(Action<float> onValue, float from, float to, float duration, Action onEnd, bool backwards = false, EaseType ease = EaseType.Lerp)
    {
        GameObject obj = new GameObject("FloatAnimator");
        FloatAnimator animator = obj.AddComponent<FloatAnimator>();
        animator.onValue = onValue;
        animator.onEnd = onEnd;
        animator.from = from;
        animator.to = to;
        animator.duration = duration;
        animator.ease = ease;
        return obj;
    }

    void Update()
    {
        time += Time.deltaTime;
        float t = duration > 0 ? Mathf.Clamp(time / duration, 0, 1) : 1;
        if (onValue != null)
        {
            onValue(Easing.Ease(ease, from, to, t));
        }
        if (t >= 1)
        {
            Destroy(gameObject);
            if (onEnd != null)
            {
                onEnd();
            }
        }
    }
}
