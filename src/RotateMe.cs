/*
 * Spins the object by speed degrees per second on each axis, using unscaled time so it keeps
 * turning while paused.
 */
using UnityEngine;

public class RotateMe : MonoBehaviour {

    public Vector3 speed;
    public Space space = Space.Self;

    void Update () {
        transform.Rotate(new Vector3(speed.x * Time.unscaledDeltaTime,
            speed.y * Time.unscaledDeltaTime, speed.z * Time.unscaledDeltaTime), space);
    }
}
