/*
 * Stacks skill popups. For a known skill, AddDramatic calls TweenDunch on each tracked entry, then
 * adds a prefab instance under the start anchor, set up with the skill's icon. When an instance's
 * alpha tween finishes, it is removed from the list and TweenAlphaFinished is called on it. Any
 * OnActive call clears the list without destroying instances.
 */
#define CD_LOG


//------------------------------------------------------------------------

using UnityEngine;
using System.Collections.Generic;
using System;

public class CAstraDramaticWindow : CWindow
{
    public GameObject m_DramaticStartPos;
    public GameObject m_AstraDramatic_Prefab;

    private List<CAstraDramatic> m_DramaticList = new List<CAstraDramatic>();

    protected override void InitWindow()
    {
    }

    public override void OnActive(bool bActive)
    {
        m_DramaticList.Clear();
    }

    public void AddDramatic(UInt16 Id)
    {
        SSkillDEF? OSkillDef = IGlobal.DataMgr.GetSkillDef(Id);
        if (OSkillDef != null)
        {
            for (int i = 0; i < m_DramaticList.Count; ++i)
            {
                if (null != m_DramaticList[i])
                    m_DramaticList[i].TweenDunch();
            }

            CAstraDramatic getDramaticEffect = CreateAstraDramatic();
            getDramaticEffect.Init(OSkillDef.Value.IconId);
            m_DramaticList.Add(getDramaticEffect);
        }
    }

    public CAstraDramatic CreateAstraDramatic()
    {
        GameObject go = null;
        if (m_AstraDramatic_Prefab != null)
        {
            go = NGUITools.AddChild(m_DramaticStartPos, m_AstraDramatic_Prefab);
            // Applies the anchor's layer to its children so the new instance is drawn on the
            // window's layer.
            NGUITools.SetChildLayer(m_DramaticStartPos.transform, m_DramaticStartPos.layer);

            CAstraDramatic obj = go.GetComponent<CAstraDramatic>();
            // The delegate is bound by method name, and its argument is this instance, so
            // DramaticFinished knows which entry ended.
            EventDelegate fin = new EventDelegate(this, "DramaticFinished");
            fin.parameters[0].obj = obj;
            fin.parameters[0].expectedType = typeof(CAstraDramatic);
            obj.m_DramaticAlpha.onFinished.Add(fin);

            return obj;
        }

        // Returns null when no prefab is assigned.
        return null;
    }

    public void DramaticFinished(CAstraDramatic Obj)
    {
        m_DramaticList.Remove(Obj);
        Obj.TweenAlphaFinished();
    }
}
