/*
 * Spawns a timed series of effects at attach points. When enabled, it first ends any CEffect
 * children left under it without their callbacks. A coroutine then walks m_AttachDatas, waiting
 * each entry's time and asking the effect manager to create the EffectID effect under the chosen
 * parent at the stored scale. Each created effect is placed at m_AttachSetPos with zero local
 * rotation, or moved to another attach point's world position and rotation, and then played.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CEffectAttachData
{
    public int m_AttachIdx;
    public int m_AttachValueIdx;
    public float m_Time;
}

public class CEffectAttachControl : MonoBehaviour
{
    public Transform[] m_ParentAttach;
    public Vector3 m_AttachSetPos;
    public int EffectID;
    public CEffectAttachData[] m_AttachDatas;

    #region local
    float m_Scale = 1.0f;
    #endregion
    void Awake()
    {
        Global.EffectMgr.Preload((uint)EffectID);
    }

    void OnEnable()
    {
        StartCoroutine("Co_Update");
        if (transform.childCount != 0)
        {
            for (int i = 0; i < transform.childCount; ++i)
            {
                CEffect effect = transform.GetChild(i).GetComponent<CEffect>();
                if (effect != null)
                {
                    effect.EffectEnd(false);
                }
            }
        }
    }

    void OnDisable()
    {
        // Disabling cancels the spawns still pending; enabling again starts from the first entry.
        StopCoroutine("Co_Update");
    }

    public void SetScale(float scale)
    {
        // Only affects effects created after the call.
        m_Scale = scale;
    }

    IEnumerator Co_Update()
    {
        int i = 0;
        while (i < m_AttachDatas.Length)
        {
            // Copied for each pass so the callback reads its own entry.
            var curIndx = i++;
          
            // Waits add up: times 0.5 and 0.5 spawn effects at 0.5 and 1.0 seconds after enabling.
            yield return new WaitForSeconds(m_AttachDatas[curIndx].m_Time);

            Global.EffectMgr.CreateEffect((uint)EffectID, m_ParentAttach[m_AttachDatas[curIndx].m_AttachIdx], m_Scale,
                delegate (CEffect eff)
                {
                    if (eff == null)
                        return;

                    // An index of -1 selects the fixed local offset instead of another attach
                    // point.
                    if (m_AttachDatas[curIndx].m_AttachValueIdx == -1)
                    {
                        eff.transform.localPosition = m_AttachSetPos;
                        eff.transform.localEulerAngles = Vector3.zero;
                    }
                    else
                    {
                        eff.transform.position = m_ParentAttach[m_AttachDatas[curIndx].m_AttachValueIdx].position;
                        eff.transform.eulerAngles = m_ParentAttach[m_AttachDatas[curIndx].m_AttachValueIdx].eulerAngles;
                    }

                    eff.Play();

                });
        }
    }
}
