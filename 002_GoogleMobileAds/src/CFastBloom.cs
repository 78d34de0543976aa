using UnityEngine;

/// <summary>
/// The camera's bloom image effect and its settings (threshold, intensity, blur size and passes,
/// the shader). Nothing is drawn, so the effect is never rendered; the settings are only kept.
/// </summary>
public class CFastBloom : MonoBehaviour
{
    public Shader fastBloomShader;
    public float threshhold = 0.25f;
    public float intensity = 0.75f;
    public float blurSize = 1.0f;
    public int blurIterations = 1;
}
