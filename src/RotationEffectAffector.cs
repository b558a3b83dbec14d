/*
 * Exposes a static instance that sets this object's rotation every frame from a
 * RotationEffectsController holding one shake modifier. Awake builds both objects, so it must run
 * before Update or Shake. Shake sets the intensity and duration and then starts the shake.
 */
using Common.Behaviours.RotationEffects;
using UnityEngine;

public class RotationEffectAffector : MonoBehaviour
{
    private static RotationEffectAffector _instance;
    public RotationEffectsController controller;
    public ShakeRotationModifier shakeModifier;

    public static RotationEffectAffector instance
    {
        get { return _instance; }
    }

    private void Awake()
    {
        // If several of these exist, the last one to run Awake wins.
        _instance = GetComponent<RotationEffectAffector>();

        shakeModifier = new ShakeRotationModifier();
        controller = new RotationEffectsController(false);
        controller.AddModifier(RotationLayers.ShakeRotation, shakeModifier);
    }
    private void Update()
    {
        transform.rotation = controller.CalculateCurrentRotation();
    }

    public void Shake(float intensity, float duration)
    {
        shakeModifier.intensity = intensity;
        shakeModifier.shakeDuration = duration;
        shakeModifier.StartShake();
    }
}
