/*
 * Attaches skill execution to a game object. Init stores the object, builds a CSkillActionRun when
 * the object has a Unit, and for EOBJECT_TYPE_C_UNIT objects starts a per-frame loop that calls
 * the runner's OnUpdate. The skill methods forward to that runner, so Init must have created one
 * before they are called. ExecuteSkill records the action id that StopEffect later uses to find
 * the node chain.
 */
using UnityEngine;
using System;
using System.Collections;

public class CSkillAction : MonoBehaviour
{
    private CSkillActionRun m_SkillActionRun;

    private CBaseObject m_BaseObject;
    private CBaseObject m_Target;

    public Vector3 m_StartActionPos;

    private int m_UseSkillActionID;
    public int UseSkillActionID
    {
        get { return m_UseSkillActionID; }
    }

    public CBaseObject Target
    {
        get { return m_Target; }
        set { m_Target = value; }
    }

    public void Init(CBaseObject BaseObject)
    {
        if (BaseObject == null)
            return;
        m_BaseObject = BaseObject;

        m_SkillActionRun = null;
        if (m_BaseObject.Unit != null)
        {
            m_SkillActionRun = CSkillActionRun.Create(m_BaseObject.GetObjectType(), m_BaseObject);
        }

        if (m_BaseObject.GetObjectType() == EOBJECT_TYPE.EOBJECT_TYPE_C_UNIT)
        {
            // Stopping by name first keeps repeated Init calls from running two update loops at
            // once.
            StopCoroutine("Co_Update");
            StartCoroutine("Co_Update");
        }
    }

    public void ClearData()
    {
        m_SkillActionRun = null;
        m_BaseObject = null;
        m_Target = null;
    }

    private IEnumerator Co_Update()
    {
        while (true)
        {
            // After ClearData the runner is null, so updates are skipped but the loop keeps
            // running.
            if (m_SkillActionRun != null)
            {
                m_SkillActionRun.OnUpdate();
            }
            yield return 0;
        }
    }

    public bool ExecuteSkill(SSkillDEF? SkillDef, ushort LinkId)
    {
        // Recorded before forwarding, so StopEffect targets this skill's nodes even if execution
        // returns false.
        m_UseSkillActionID = SkillDef.Value.ActionId;
        return m_SkillActionRun.ExecuteSkill(SkillDef, LinkId);
    }

    public bool ExecuteInvokeSkill(SSkillDEF? SkillDef, ushort LinkId)
    {
        if (!m_SkillActionRun.IsAction(SkillDef.Value.ActionId))
        {
            // Builds the action on first use, so an invoked skill can run without going through
            // ExecuteSkill.
            m_SkillActionRun.CreateAction(SkillDef.Value.ActionId);
        }
        return m_SkillActionRun.ExecuteAction(SkillDef.Value.ActionId, false);
    }

    public SSkillDEF? GetCurSkillDef(int NextNodeCnt)
    {
        return m_SkillActionRun.GetCurSkillDef(NextNodeCnt);
    }

    public CSkillActionRun SkillActionRun
    {
        get { return m_SkillActionRun; }
    }

    public void StopEffect()
    {
        CSkillActionNode skillActionNode = m_SkillActionRun.GetSkillActionNode(UseSkillActionID);
        if (skillActionNode != null)
        {
            skillActionNode.StopEffect();

            // Follows m_NextNode so every linked node of the chain has its effect stopped, not
            // only the first.
            while (skillActionNode.m_NextNode != null)
            {
                skillActionNode = skillActionNode.m_NextNode;
                skillActionNode.StopEffect();
            }
        }
    }

    public void SetWaitForEndOfFrameCallback(Action EndCallback)
    {
        StartCoroutine(Co_WaitForEndOfFrame(EndCallback));
    }

    private IEnumerator Co_WaitForEndOfFrame(Action EndCallback)
    {
        // Delays the callback until the current frame has finished rendering.
        yield return new WaitForEndOfFrame();
        EndCallback();
    }
}
