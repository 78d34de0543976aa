/*
 * Effect that holds attach controls and passes a scale factor to each of them, logging a warning
 * when the array is unset.
 */
using UnityEngine;

public class CEffectAttach : CEffect
{
    #region EffectAttach
    public CEffectAttachControl[]      m_Controls;

    public override void SetSacleFormAttachControl(float scale)
    {
        if(m_Controls == null)
        {
            Debug.LogWarning("controls is null");
            return;
        }

        for(int i = 0; i < m_Controls.Length; ++i)
        {
            m_Controls[i].SetScale(scale);
        }
    }
    #endregion
}
