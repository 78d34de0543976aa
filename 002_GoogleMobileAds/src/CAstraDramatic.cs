using UnityEngine;

/// <summary>
/// A pop-up that shows a learned astra skill's icon and fades out. The window pushes older
/// pop-ups up (TweenDunch) when a new one appears and removes each one when its fade ends.
/// </summary>
public class CAstraDramatic : MonoBehaviour
{
    public UISprite m_Icon;

    /// <summary>
    /// The fade; the window adds its finish handler to onFinished.
    /// </summary>
    public TweenAlpha m_DramaticAlpha;

    /// <summary>
    /// How far a pop-up moves up when a newer one appears, and how long that takes.
    /// </summary>
    public float m_DunchHeight = 60f;
    public float m_DunchDuration = 0.2f;

    public void Init(uint IconId)
    {
        if (m_Icon != null)
            IGlobal.DataMgr.SetAtlasSprite(IconId, m_Icon);
        m_DramaticAlpha.ResetToBeginning();
        m_DramaticAlpha.PlayForward();
    }

    public void TweenDunch()
    {
        TweenPosition.Begin(gameObject, m_DunchDuration, transform.localPosition + new Vector3(0f, m_DunchHeight, 0f));
    }

    public void TweenAlphaFinished()
    {
        Destroy(gameObject);
    }
}
