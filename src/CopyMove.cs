/*
 * Each frame, moves this object by its item's displacement since Start, scaled by ratio.
 */
using UnityEngine;

[ExecuteAlways]
public class CopyMove : MonoBehaviour
{
	Vector3 pos;
	Vector3 otherPos;
    public Transform item;
    public float ratio = 0.01f;

    void Start()
	{
		pos = transform.position;
		otherPos = item.position;
	}

	void LateUpdate()
	{
		transform.position = pos + (item.position - otherPos) * ratio;
	}
}
