/*
 * Records the world scale at Start, then on each LateUpdate rescales locally by comparing the
 * current world scale with that record.
 */
using UnityEngine;

public class ScaleKeeper : MonoBehaviour
{
    Vector3 lossyScale;
    void Start()
    {
        lossyScale = transform.lossyScale;
    }

    void LateUpdate()
    {
        transform.localScale = transform.localScale.DiffEveryAxis(transform.lossyScale.DiffEveryAxis(lossyScale));
    }
}
