// Stand-in for BezierSolution's BezierSpline and BezierPoint (BezierSolution asset): a cubic Bezier curve through the BezierPoints of the spline's child objects, in child order.
using UnityEngine;

namespace BezierSolution
{
    public class BezierPoint : MonoBehaviour
    {
        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }
    }

    public class BezierSpline : MonoBehaviour
    {
        public int Count
        {
            get { return Points().Length; }
        }

        public BezierPoint this[int index]
        {
            get { return Points()[index]; }
        }

        // normalizedT runs from 0 at the first point to 1 at the last, each segment taking an equal share.
        public Vector3 GetPoint(float normalizedT)
        {
            float t = Segment(normalizedT, out Vector3 p0, out Vector3 c0, out Vector3 c1, out Vector3 p1);
            float u = 1f - t;
            return p0 * (u * u * u) + c0 * (3f * u * u * t) + c1 * (3f * u * t * t) + p1 * (t * t * t);
        }

        public Vector3 GetTangent(float normalizedT)
        {
            float t = Segment(normalizedT, out Vector3 p0, out Vector3 c0, out Vector3 c1, out Vector3 p1);
            float u = 1f - t;
            return (c0 - p0) * (3f * u * u) + (c1 - c0) * (6f * u * t) + (p1 - c1) * (3f * t * t);
        }

        private BezierPoint[] Points()
        {
            return GetComponentsInChildren<BezierPoint>();
        }

        // Finds the segment holding normalizedT (clamped to the curve) and returns t within it. The
        // control points follow the neighbouring points (Catmull-Rom), so the curve runs smoothly
        // through every point.
        private float Segment(float normalizedT, out Vector3 p0, out Vector3 c0, out Vector3 c1, out Vector3 p1)
        {
            var points = Points();
            int last = points.Length - 1;
            float f = Mathf.Clamp(normalizedT, 0f, 1f) * last;
            int i = Mathf.Min((int)f, last - 1);
            Vector3 At(int k) => points[Mathf.Clamp(k, 0, last)].position;
            p0 = At(i);
            p1 = At(i + 1);
            c0 = p0 + (p1 - At(i - 1)) * (1f / 6f);
            c1 = p1 - (At(i + 2) - p0) * (1f / 6f);
            return f - i;
        }
    }
}
