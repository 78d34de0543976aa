using UnityEngine;

/// <summary>
/// Fits the viewport of the camera on this object to the screen rectangle between two UI corner
/// objects (topLeft, bottomRight) as seen by the UI camera (sourceCamera). SetViewPort applies it.
/// </summary>
public class UIViewportSet : MonoBehaviour
{
    public Camera sourceCamera;
    public Transform topLeft;
    public Transform bottomRight;

    public void SetViewPort()
    {
        Camera Cam = GetComponent<Camera>();
        if (Cam == null || sourceCamera == null || topLeft == null || bottomRight == null)
            return;
        if (Screen.width <= 0 || Screen.height <= 0)
            return;

        Vector3 TL = sourceCamera.WorldToScreenPoint(topLeft.position);
        Vector3 BR = sourceCamera.WorldToScreenPoint(bottomRight.position);
        Cam.rect = new Rect(TL.x / Screen.width, BR.y / Screen.height, (BR.x - TL.x) / Screen.width, (TL.y - BR.y) / Screen.height);
    }
}
