using System;
using UnityEngine;
using UnityEngine.UI;

public static class UnityExtensions
{
    /// <summary>
    /// With replace set, the listeners added before are dropped first. A null action is allowed:
    /// popups and the minigame pass one for buttons whose click is handled elsewhere.
    /// </summary>
    public static void AddClickListener(this Button button, Action action, bool replace = false)
    {
        if (replace)
        {
            button.onClick.RemoveAllListeners();
        }
        button.onClick.AddListener(() => action?.Invoke());
    }

    public static Vector3 Add(this Vector3 v, float x, float y, float z)
    {
        return new Vector3(v.x + x, v.y + y, v.z + z);
    }

    public static Vector3 WithZ(this Vector3 v, float z)
    {
        return new Vector3(v.x, v.y, z);
    }

    /// <summary>
    /// Divides axis by axis.
    /// </summary>
    public static Vector3 DiffEveryAxis(this Vector3 v, Vector3 by)
    {
        return new Vector3(v.x / by.x, v.y / by.y, v.z / by.z);
    }

    public static Color WithAlpha(this Color c, float a)
    {
        return new Color(c.r, c.g, c.b, a);
    }

    public static bool IsActive(this GameObject obj)
    {
        return obj.activeSelf;
    }

    /// <summary>
    /// Depth first; null when no descendant has the name.
    /// </summary>
    public static Transform FindChildRecursively(this Transform transform, string name)
    {
        foreach (Transform child in transform)
        {
            if (child.name == name)
            {
                return child;
            }
            Transform found = child.FindChildRecursively(name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    public static void DestroyAllChildren(this Transform transform)
    {
        foreach (Transform child in transform)
        {
            UnityEngine.Object.Destroy(child.gameObject);
        }
    }
}
