/*
 * Runs the lifetime of one visual effect object. Play sets a dead time scaled by attack speed and
 * starts every connected CEffectControl; for LIFE_TIME_EVENT effects it also starts a per-frame
 * coroutine that calls EffectEnd once that time passes. EffectEnd and EffectFadeOut run the stored
 * end callback at most once, then either return the object to the dynamic pool, after restoring
 * its parent, scale and particle sizes, or destroy it. Particle sizes are recorded in Awake as a
 * flat list, and later multiplied by a uniform scale factor or reset from it. Controls register
 * through ConnectEffectControl and then receive attack speed changes and Play and End calls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CEffect : MonoBehaviour
{
#region ConstantDefine

#endregion

#region PublicMember
    /// <summary>
    /// Chooses how the effect ends: LIFE_TIME_EVENT ends by timer in Co_Update, ANI_EVENT ends when
    /// the object is disabled, and FADE_IN_FADE_OUT ends through EffectFadeOut once every control
    /// reports back.
    /// </summary>
    public EEFFECT_LIFE_TYPE m_LifeType;
    /// <summary>
    /// Seconds from Play to EffectEnd for LIFE_TIME_EVENT effects, divided by AttackSpeed when that
    /// is not 1.
    /// </summary>
    public float m_LifeTime;
    public bool m_OnlyParticle;

    /// <summary>
    /// Set when UpdateParticleScale changes the sizes and cleared when the object goes back to the
    /// pool, so particle sizes are only reset if they were changed.
    /// </summary>
    private bool m_RevertParticle = false;
    /// <summary>
    /// A changed value is forwarded to every connected control and becomes the simulation speed of
    /// each non-null particle system; setting the same value again only stores it.
    /// </summary>
    public float AttackSpeed
    {
        get { return m_AttackSpeed; }
        set 
        {
            if(m_AttackSpeed != value)
            {
                if(m_ListEffectControl != null)
                {
                    for(int i = 0; i < m_ListEffectControl.Count; ++i)
                    {
                        m_ListEffectControl[i].SetAttackSpeed(value);
                    }
                }

                if(m_Particles != null)
                {
                    for(int i = 0; i < m_Particles.Count; ++i)
                    {
                        if (m_Particles[i] == null)
                            continue;

                        ParticleSystem.MainModule main = m_Particles[i].main;
                        main.simulationSpeed = value;
                    }
                }
            }
        
            m_AttackSpeed = value; 
        }
    }
#endregion

#region PrivateMember    
    /// <summary>
    /// True when a DynamicPoolObject component is present; decides between pool Despawn and Destroy
    /// when the effect ends.
    /// </summary>
    bool                    m_DynamicPoolObject;
    /// <summary>
    /// Time.time at which Co_Update ends the effect.
    /// </summary>
    float                   m_DeadTime;
    /// <summary>
    /// Cleared right after it runs, so one SetEffectEndCallBack gives at most one call.
    /// </summary>
    CallBackEffectEnd       m_CallBack;
    object                  m_CallBackRtn;
    Vector3                 m_OriginalSize;
    private float           m_AttackSpeed = 1.0f;
#endregion

    // 파티클시스템이 돌릴때 scale에 따라 시스템을 조정해 줘야 한다. -- 2016-01-12
    public List<ParticleSystem> m_Particles;
    /// <summary>
    /// Uniform scale the particles were last sized for; UpdateParticleScale() compares the
    /// transform against it.
    /// </summary>
    private Vector3 m_OldScale;
    /// <summary>
    /// Flat list of initial sizes: for each non-null particle its start size multiplier, then its
    /// renderer's length and velocity scale if it has a renderer. With particle A having a renderer
    /// and B not, it reads [A size, A length, A velocity, B size], and every reader must walk it in
    /// that same order.
    /// </summary>
    List<float> m_ListInitalSize = new List<float>();
    public Vector3 OriginalSize { get { return m_OriginalSize; } }

#region UnityDefault
    protected virtual void Awake()
    {
        if (GetComponent<DynamicPoolObject>() != null)
            m_DynamicPoolObject = true;
        else
            m_DynamicPoolObject = false;

        // Kept so a pooled instance can be returned at the scale it had when created.
        m_OldScale = m_OriginalSize = transform.localScale;
        SetDefaultScaleParticels();
    }

    void OnDisable()
    {
        // Disabling an ANI_EVENT effect returns it to the pool or destroys it without running the
        // end callback.
        if (m_LifeType == EEFFECT_LIFE_TYPE.ANI_EVENT)
            EffectEnd(false);
    }

    /// <summary>
    /// Empty here; CEffectAttach overrides it to pass the scale on to its attach controls.
    /// </summary>
    public virtual void SetSacleFormAttachControl(float scale)
    {
        
    }
#endregion

    /// <summary>
    /// Checks at each frame end until m_DeadTime is reached, then ends the effect with its callback
    /// and stops.
    /// </summary>
    IEnumerator Co_Update()
    {
        WaitForEndOfFrame endofFrame = new WaitForEndOfFrame();
        while (true)
        {
            if (m_DeadTime <= Time.time)
            {
                EffectEnd(true);
                m_DeadTime = 0;
                break;
            }
            yield return endofFrame;
        }
    }
 
    public void Play()
    {
        // Example: m_LifeTime 2 at AttackSpeed 2 gives a dead time 1 second from now.
        if (m_AttackSpeed != 1.0f )
            m_DeadTime = Time.time + m_LifeTime / m_AttackSpeed;
        else
            m_DeadTime = Time.time + m_LifeTime;

        if (m_ListEffectControl != null)
        {
            for (int i = 0; i < m_ListEffectControl.Count; i++)
            {
                m_ListEffectControl[i].Play();
            }
        }

        switch (m_LifeType)
        {
            case EEFFECT_LIFE_TYPE.LIFE_TIME:

                break;
            case EEFFECT_LIFE_TYPE.LIFE_TIME_EVENT:
                if (m_DeadTime != 0)
                {
                    // Stopping first keeps a replayed effect from running two timers at once.
                    StopCoroutine("Co_Update");
                    if (gameObject.activeSelf)//중지된 상태에서 코루틴을 사용할 경우 경고메시지 나오는 것 방지
                        StartCoroutine("Co_Update");
                }
                break;
            case EEFFECT_LIFE_TYPE.FADE_IN_FADE_OUT:
          
                break;
         }
    }

    /// <summary>
    /// The stored value is handed back to the callback when the effect ends.
    /// </summary>
    public void SetEffectEndCallBack(CallBackEffectEnd CallBack, object CallBackRtn)
    {
        m_CallBackRtn = CallBackRtn;
        m_CallBack = CallBack;
    }

    public  object  GetCallBackRtn()
    {
        return m_CallBackRtn;
    }

    public void EffectFadeOut(bool bCallBack)
    {
        if (m_CallBack != null && bCallBack)
        {
            m_CallBack(m_CallBackRtn);
            m_CallBack = null;
        }

        // Other life types only get the callback here and are neither pooled nor destroyed by this
        // method; an empty control list also leaves the object as it is.
        if (m_LifeType == EEFFECT_LIFE_TYPE.FADE_IN_FADE_OUT && m_ListEffectControl != null)
        {
            // Count starts at the number of controls and the check is zero or below, so the pool or
            // destroy step runs once every control has sent its End callback.
            int EndCnt = m_ListEffectControl.Count;
            for (int i = 0; i < m_ListEffectControl.Count; i++)
            {
                m_ListEffectControl[i].End(delegate ()
                {
                    if ((--EndCnt) <= 0)
                    {
                        if (m_DynamicPoolObject)
                        {
                            if (Global.DynamicPoolMgr != null)
                            {
                                // Restoring parent and scale lets a reused instance spawn as it
                                // did the first time.
                                if (Global.DynamicPoolMgr.BaseTransform != transform.parent)
                                    transform.parent = Global.DynamicPoolMgr.BaseTransform;
                                if (transform.localScale != m_OriginalSize)
                                    transform.localScale = m_OriginalSize;
                            }

                            if(m_RevertParticle)
                            {
                                m_RevertParticle = false;
                                RevertDefaultParticleScale();
                            }

                            Global.DynamicPoolMgr.Despawn(gameObject);
                        }
                        else
                        {
                            Destroy(gameObject);
                        }
                    }
                });
            }
        }
    }

    public void EffectEnd(bool bCallBack = false)
    {
        if (m_CallBack != null && bCallBack)
        {
            m_CallBack(m_CallBackRtn);
            m_CallBack = null;
        }

        // Pooled objects are put back under the pool base, reset to the scale from Awake and have
        // particle sizes restored before Despawn; all others are destroyed.
        if (m_DynamicPoolObject)
        {
            if (Global.DynamicPoolMgr != null)
            {
                if (Global.DynamicPoolMgr.BaseTransform != transform.parent)
                    transform.parent = Global.DynamicPoolMgr.BaseTransform;
                if (transform.localScale != m_OriginalSize)
                    transform.localScale = m_OriginalSize;
            }

            if (m_RevertParticle)
            {
                m_RevertParticle = false;
                RevertDefaultParticleScale();
            }

            Global.DynamicPoolMgr.Despawn(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }
    
    public void AutoDestroy()
    {
        EffectEnd(true); 
    }

    public void PlayParticles()
    {
        for (int i = 0; i < m_Particles.Count; i++)
            m_Particles[i].Play();
    }

    public void StopParticles()
    {
        for (int i = 0; i < m_Particles.Count; i++)
            m_Particles[i].Stop();
    }

    #region Scale Particles

    void SetDefaultScaleParticels()
    {
        // Keeps a second call from appending the sizes again and shifting every index.
        if (m_ListInitalSize.Count != 0)
            return;

        for(int i = 0; i < m_Particles.Count; ++i)
        {
            if (m_Particles[i] == null)
            {
                Debug.LogWarning(string.Format("Particles == null index:{0} name:{1}",i, name));
                continue;
            }

            // 파티클 추가할 시 마다 하나 추가해줘야 함.
            m_ListInitalSize.Add(m_Particles[i].main.startSizeMultiplier);
            var renderer = m_Particles[i].GetComponent<ParticleSystemRenderer>();
            if(renderer)
            {
                m_ListInitalSize.Add(renderer.lengthScale);
                m_ListInitalSize.Add(renderer.velocityScale);
            }
        }
    }

    /// <summary>
    /// Resets the sizes recorded in Awake, walking m_ListInitalSize in the same order it was
    /// filled.
    /// </summary>
    public void RevertDefaultParticleScale()
    {
        int index = 0;
        for (int i = 0; i < m_Particles.Count; ++i)
        {
            if (m_Particles[i] == null)
            {                
                continue;
            }

            var main = m_Particles[i].main;
            main.startSize = m_ListInitalSize[index++];
            var renderer = m_Particles[i].GetComponent<ParticleSystemRenderer>();
            if (renderer)
            {
                renderer.lengthScale = m_ListInitalSize[index++];
                renderer.velocityScale = m_ListInitalSize[index++];
            }
        }
    }

    /// <summary>
    /// Resizes particles to the transform's x scale when it differs from m_OldScale, and returns
    /// false when there is nothing to resize. Example: x scale 2 with a recorded start size of 0.5
    /// sets 1.0.
    /// </summary>
    public bool UpdateParticleScale()
    {
        if (m_Particles.Count == 0)
            return false;

        if (m_OldScale == transform.localScale)
            return false;

        m_RevertParticle = true;

        int index = 0;
        // Scale is uniform, so one axis gives the factor; a uniform scale of 1 gives 1.
        float finalScale = transform.localScale.x;
        for (int i = 0; i < m_Particles.Count; ++i)
        {
            if (m_Particles[i] == null)
            {             
                continue;
            }

            var main = m_Particles[i].main;
            main.startSize = m_ListInitalSize[index++] * finalScale;

            var renderer = m_Particles[i].GetComponent<ParticleSystemRenderer>();
            if(renderer)
            {
                renderer.lengthScale =m_ListInitalSize[index++] * finalScale;
                renderer.velocityScale = m_ListInitalSize[index++] * finalScale;
            }
        }

        return true;
    }

    /// <summary>
    /// Resizes by an explicit factor and stores it as a uniform m_OldScale; a factor of 1 returns
    /// false without touching the particles.
    /// </summary>
    public bool UpdateParticleScale(float scale)
    {
        if (m_Particles.Count == 0)
            return false;

        if (scale == 1.0f)
            return false;

        m_RevertParticle = true;
        if (scale == 1)
        {
            m_OldScale = Vector3.one;
        }
        else
            m_OldScale.Set(scale, scale, scale);

        if (m_OldScale == Vector3.one)
        {
            int index = 0;
            for (int i = 0; i < m_Particles.Count; ++i)
            {
                if (m_Particles[i] == null)
                {                    
                    continue;
                }

                var main = m_Particles[i].main;
                main.startSize = m_ListInitalSize[index++];

                var renderer = m_Particles[i].GetComponent<ParticleSystemRenderer>();
                if (renderer)
                {
                    renderer.lengthScale = m_ListInitalSize[index++];
                    renderer.velocityScale = m_ListInitalSize[index++];
                }
            }
        }
        else
        {
            int index = 0;
            for (int i = 0; i < m_Particles.Count; ++i)
            {
                if (m_Particles[i] == null)
                {                    
                    continue;
                }

                var main = m_Particles[i].main;
                // Example: scale 1.5 on a recorded start size of 2 sets 3.
                main.startSize = m_ListInitalSize[index++] * scale;

                var renderer = m_Particles[i].GetComponent<ParticleSystemRenderer>();
                if (renderer)
                {
                    renderer.lengthScale = m_ListInitalSize[index++] * scale;
                    renderer.velocityScale = m_ListInitalSize[index++] * scale;
                }
            }
        }

        return true;
    }

    #endregion

    /// <summary>
    /// Called from CEffectControl.Awake; the list is created on first use, so it stays null for
    /// effects without controls.
    /// </summary>
    public void ConnectEffectControl(CEffectControl control)
    {
        if (m_ListEffectControl == null)
            m_ListEffectControl = new List<CEffectControl>();

        m_ListEffectControl.Add(control);

        
    }
    private List<CEffectControl> m_ListEffectControl;
}
