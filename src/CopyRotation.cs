/*
 * Each LateUpdate, also in edit mode, sets this object's rotation to item's world rotation.
 */
using UnityEngine;

[ExecuteAlways]
public class CopyRotation : MonoBehaviour
{
    public Transform item;

    void Start()
    {
    }

    void LateUpdate()
    {
        transform.rotation = item.rotation;
    }
}
