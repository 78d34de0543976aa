using UnityEngine;

/// <summary>
/// Plays the sound effect m_ID through IGlobal.SoundAction when its trigger happens on this
/// object (a click).
/// </summary>
public class UIABPlaySound : MonoBehaviour
{
    public enum Trigger
    {
        OnClick,
    }

    public int m_ID;

    public Trigger trigger = Trigger.OnClick;

    private void OnClick()
    {
        if (trigger == Trigger.OnClick && enabled && IGlobal.SoundAction != null)
            IGlobal.SoundAction.PlaySFX((uint)m_ID);
    }
}
