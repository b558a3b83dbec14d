/*
 * Builds a combined shake rotation. The controller keeps at most one ShakeRotationModifier per
 * RotationLayers value, and each CalculateCurrentRotation call multiplies their rotations in enum
 * order, using scaled or unscaled frame time. A modifier returns identity until StartShake sets
 * its countdown. It then gives random Euler angles whose bound shrinks linearly to zero as the
 * time runs out.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Common.Behaviours.RotationEffects
{
    public enum RotationLayers
    {
        ShakeRotation
    }

    /// <summary>
    /// Combines the rotations of its modifiers, in layer order.
    /// </summary>
    public class RotationEffectsController
    {
        private readonly SortedDictionary<RotationLayers, ShakeRotationModifier> modifiers = new SortedDictionary<RotationLayers, ShakeRotationModifier>();
        private readonly bool unscaledTime;

        public RotationEffectsController(bool unscaledTime)
        {
            this.unscaledTime = unscaledTime;
        }

        public void AddModifier(RotationLayers layer, ShakeRotationModifier modifier)
        {
            // A second modifier on the same layer replaces the first.
            modifiers[layer] = modifier;
        }

        public Quaternion CalculateCurrentRotation()
        {
            float deltaTime = unscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
            Quaternion rotation = Quaternion.identity;
            foreach (ShakeRotationModifier modifier in modifiers.Values)
            {
                // Each call advances every modifier's countdown by one frame's time, so calling it
                // twice in a frame makes the fade run twice as fast.
                rotation = rotation * modifier.GetRotation(deltaTime);
            }
            return rotation;
        }
    }

    /// <summary>
    /// Random turns of up to intensity degrees on each axis, fading out over shakeDuration seconds.
    /// </summary>
    public class ShakeRotationModifier
    {
        public float intensity;
        public float shakeDuration;
        private float timeLeft;

        public void StartShake()
        {
            timeLeft = shakeDuration;
        }

        public Quaternion GetRotation(float deltaTime)
        {
            if (timeLeft <= 0)
            {
                return Quaternion.identity;
            }
            timeLeft -= deltaTime;
            // With intensity 10, shakeDuration 2 and 1.5 s left, power is 7.5 degrees. A zero
            // shakeDuration never gets here, because StartShake then leaves timeLeft at 0.
            float power = intensity * Mathf.Max(timeLeft, 0) / shakeDuration;
            return Quaternion.Euler(Random.Range(-power, power), Random.Range(-power, power), Random.Range(-power, power));
        }
    }
}
