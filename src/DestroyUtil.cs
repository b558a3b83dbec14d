/*
 * Destroys a GameObject, skipping null and already-destroyed ones, since Unity's != treats both as
 * null.
 */
using UnityEngine;

public static class DestroyUtil
{
    public static void DestroyIfNotNull(GameObject obj)
    {
        if (obj != null)
        {
            Object.Destroy(obj);
        }
    }
}
