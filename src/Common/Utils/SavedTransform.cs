using UnityEngine;

namespace Common.Utils
{
    /// <summary>
    /// Placement kept in the inspector and put back on this transform on demand.
    /// </summary>
    public class SavedTransform : MonoBehaviour
    {
        public Vector3 position;
        public Vector3 rotation;
        public Vector3 scale = Vector3.one;

        public void SetOnThis()
        {
            transform.position = position;
            transform.eulerAngles = rotation;
            transform.localScale = scale;
        }
    }
}
