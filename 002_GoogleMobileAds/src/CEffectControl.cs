/*
 * Base for the parts of a CEffect: it registers with m_ParentBase in Awake, and End must invoke
 * its callback for a fade-out to finish.
 */
using System;
using UnityEngine;

public class CEffectControl : MonoBehaviour
{
    public CEffect      m_ParentBase;

    protected virtual  void  Awake()
    {
        if(m_ParentBase != null )
        { 
            m_ParentBase.ConnectEffectControl(this);   
        }
    }

    public virtual void SetAttackSpeed(float AttackSpeed)
    {
        Debug.LogWarning("override me");
    }

    public virtual void Play()
    {
    }


    public virtual void End(Action EndCallBack)
    {
        Debug.LogWarning("override me");
    }
}
