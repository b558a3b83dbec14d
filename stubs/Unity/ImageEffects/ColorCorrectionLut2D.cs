// Stand-in for Unity Standard Assets' ColorCorrectionLut2D image effect: nothing is drawn; the lookup texture is kept and effectiveness steps over time.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class ColorCorrectionLut2D : MonoBehaviour
    {
        public float effectiveness = 1f;
        public Texture2D lut;
        private float target;
        private float speed;

        // Takes the new lookup texture at once and moves effectiveness to target (full when negative)
        // over duration seconds (one second when negative).
        public void ChangeOverTime(float target, float duration, Texture2D lut)
        {
            this.lut = lut;
            this.target = target < 0f ? 1f : target;
            speed = Mathf.Abs(this.target - effectiveness) / (duration < 0f ? 1f : duration);
        }

        private void Update()
        {
            if (speed == 0f)
            {
                return;
            }
            float step = speed * Time.deltaTime;
            float gap = target - effectiveness;
            if (Mathf.Abs(gap) <= step)
            {
                effectiveness = target;
                speed = 0f;
            }
            else
            {
                effectiveness += Mathf.Sign(gap) * step;
            }
        }
    }
}
