/*
 * Delays the start of an effect's Animation. Play hides the object by zeroing its scale, and a
 * coroutine waits out the delay, shortened by the parent effect's AttackSpeed, then restores the
 * saved scale and plays the animation. SetAttackSpeed sets the playback speed of the default clip.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CEffectAnimationControl : CEffectControl
{
    /// <summary>
    /// Seconds before the animation starts at AttackSpeed 1; a delay of 0.6 at speed 2 waits 0.3.
    /// </summary>
    public float m_AnimationDelayTime;

    private Vector3 m_OriginalScale;
    private bool m_OriginalScaleSaved;

    IEnumerator Co_UpdateDelayTimer(Vector3 localScale)
    {
  
        if (m_ParentBase.AttackSpeed == 1.0f)
        {
            yield return new WaitForSeconds(m_AnimationDelayTime);
        }
        else
        {
            yield return new WaitForSeconds(m_AnimationDelayTime/ m_ParentBase.AttackSpeed);
        }

        // Brings back the scale that Play set to zero.
        transform.localScale = localScale;

        GetComponent<Animation>().Play();
    }

    public override void SetAttackSpeed(float AttackSpeed)
    {
        if (GetComponent<Animation>()[GetComponent<Animation>().clip.name].speed != AttackSpeed)
            GetComponent<Animation>()[GetComponent<Animation>().clip.name].speed = AttackSpeed;
    }

    public override void Play()
    {
        // With a zero delay Play does nothing here.
        if (m_AnimationDelayTime != 0)
        {
            GetComponent<Animation>().playAutomatically = false;
            // The original scale is kept once and passed to the coroutine, so the original size comes
            // back when the animation starts.
            if (!m_OriginalScaleSaved)
            {
                m_OriginalScale = transform.localScale;
                m_OriginalScaleSaved = true;
            }
            StartCoroutine("Co_UpdateDelayTimer", m_OriginalScale);
            transform.localScale = Vector3.zero;
        }
    }
}
