using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the animation hidden at zero scale for a delay scaled by the parent's speed, then restores
/// scale and plays.
/// </summary>
public class CEffectAnimationControl : CEffectControl
{
    public float m_AnimationDelayTime;

    IEnumerator Co_UpdateDelayTimer(Vector3 localScale)
    {
  
        if (m_ParentBase.AttackSpeed == 1.0f)
        {
            yield return new WaitForSeconds(m_AnimationDelayTime);
        }
        else
        {
            // Delay shrinks with speed: 1 second at speed 2 waits 0.5 seconds.
            yield return new WaitForSeconds(m_AnimationDelayTime/ m_ParentBase.AttackSpeed);
        }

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
        if (m_AnimationDelayTime != 0)
        {
            GetComponent<Animation>().playAutomatically = false;
            // Scale is passed to the coroutine before being zeroed, so the original size comes
            // back when the animation starts.
            StartCoroutine("Co_UpdateDelayTimer", transform.localScale);
            transform.localScale = Vector3.zero;
        }
    }
}
