using UnityEngine;

public class ShaderSetter : MonoBehaviour
{
    void Update()
    {
        // Unscaled, so it keeps advancing while Time.timeScale is zero.
        Shader.SetGlobalFloat("_RealTime", Time.unscaledTime);
    }
}
