using UnityEngine;

/// <summary>
/// The on-screen move stick: while pressed (mPressed), dragging moves the stick, and position is
/// its offset from the centre scaled to the radius (length at most 1). Releasing recentres it.
/// </summary>
public class UIJoystick : MonoBehaviour
{
    public float radius = 100f;

    public bool mPressed = false;

    public Vector2 position = Vector2.zero;

    private Vector2 mOffset = Vector2.zero;

    private void OnPress(bool Pressed)
    {
        mPressed = Pressed;
        mOffset = Vector2.zero;
        position = Vector2.zero;
    }

    private void OnDrag(Vector2 Delta)
    {
        if (!mPressed || radius <= 0f)
            return;
        mOffset += Delta;
        if (mOffset.magnitude > radius)
            mOffset = mOffset.normalized * radius;
        position = mOffset / radius;
    }
}
