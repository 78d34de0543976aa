using UnityEngine;

/// <summary>
/// Holds the render queue given to a 3D effect shown inside the UI (m_queues); widgets that must
/// draw over it start above it. Nothing is drawn, so no material is changed here.
/// </summary>
public class UI3DObjectRenderQueue : MonoBehaviour
{
    public int m_queues = 3000;
}
