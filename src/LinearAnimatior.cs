using UnityEngine;

/// <summary>
/// Pulses the local scale around its starting value: each axis swings by scale at its own frequency
/// (cycles per second).
/// </summary>
public class LinearAnimatior : MonoBehaviour
{
    private Vector3 baseScale;
    private Vector3 scale;
    private Vector3 frequency;
    private float time;

    public void SetScaleAnimation(Vector3 scale, Vector3 frequency)
    {
        baseScale = transform.localScale;
        this.scale = scale;
        this.frequency = frequency;
        time = 0;
    }

    void Update()
    {
        time += Time.deltaTime;
        float k = 2 * (float)System.Math.PI * time;
        transform.localScale = baseScale + new Vector3(scale.x * Mathf.Sin(k * frequency.x), scale.y * Mathf.Sin(k * frequency.y), scale.z * Mathf.Sin(k * frequency.z));
    }
}
