using UnityEngine;

/// <summary>
/// Measures frames per second while enabled (m_Fps, over m_UpdateInterval seconds). ShowFps and
/// HideFps switch it on and off. Nothing is drawn, so the figure is only kept, not shown.
/// </summary>
public class CFPS : MonoBehaviour
{
    public float m_UpdateInterval = 0.5f;

    public float m_Fps = 0f;

    private float m_Time = 0f;
    private int m_Frames = 0;

    public void ShowFps()
    {
        m_Time = 0f;
        m_Frames = 0;
        enabled = true;
    }

    public void HideFps()
    {
        enabled = false;
    }

    private void Update()
    {
        m_Time += Time.unscaledDeltaTime;
        ++m_Frames;
        if (m_Time >= m_UpdateInterval && m_Time > 0f)
        {
            m_Fps = m_Frames / m_Time;
            m_Time = 0f;
            m_Frames = 0;
        }
    }
}
