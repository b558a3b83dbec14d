using UnityEngine;

public class ShaderSetter : MonoBehaviour
{
    void Update()
    {
        // Time.time is scaled and stops advancing while Time.timeScale is zero.
        Shader.SetGlobalFloat("_RealTime", Time.time);
    }
}
