/*
 * Every frame, also in edit mode, moves keptObject to this transform's position plus an offset.
 * Each allow flag decides whether that axis follows this transform or keeps keptObject's current
 * value. asLocal first rotates the offset into this transform's orientation.
 */
using UnityEngine;

[ExecuteAlways]
public class PositionKeeper : MonoBehaviour
{
    public Vector3 positionOffset;
    public GameObject keptObject;
    public bool asLocal;
    public bool allowX = true;
    public bool allowY = true;
    public bool allowZ = true;

    // Update is called once per frame
    void Update()
    {
        keptObject.transform.position = GetPos();
    }

    public Vector3 GetPos()
    {
        Vector3 position = new Vector3(
            allowX ? transform.position.x : keptObject.transform.position.x,
            allowY ? transform.position.y : keptObject.transform.position.y,
            allowZ ? transform.position.z : keptObject.transform.position.z);
        if (asLocal)
        {
            return position + transform.TransformDirection(positionOffset);
        }
        return position + positionOffset;
    }
}
