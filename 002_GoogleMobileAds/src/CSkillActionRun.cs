/*
 * Holds a caster's skill actions. CreateAction builds node chains from skill-action data by
 * following LinkId and caches each node by action id, and ExecuteAction starts a cached chain.
 * Before an attack, ExecuteSkillTarget reads the caster's target and says whether to execute now
 * or first move into range. SetStartActionState and ActionEndEvent bracket an attack by setting
 * the attack flag and pausing path finding, and ActionEndEvent is handed to the nodes as the
 * chain-end callback. Create picks the subclass for hero, character or monster casters.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class CSkillActionRun
{
    protected CBaseObject m_Caster;
    protected CBaseObject m_Target;
    protected SSkillDEF? m_CurrentSkillDef;
    protected ushort m_CurrentLinkId;
    protected float m_FollowTime;

    public abstract bool ExecuteSkill(SSkillDEF? SkillDef, ushort LinkId);

    /// <summary>
    /// Nodes keyed by skill-action id; linked nodes share this cache, so a chain that links back to
    /// an earlier id reuses the existing node.
    /// </summary>
    protected Dictionary<int, CSkillActionNode> m_SkillAction = new Dictionary<int, CSkillActionNode>();

    protected CSkillActionRun()
    {

    }

    /// <summary>
    /// The base version only logs a warning; subclasses supply the per-frame work.
    /// </summary>
    public virtual void OnUpdate()
    {
        Debug.LogWarning("override me");
    }

    /// <summary>
    /// Returns null for any id that CreateAction has not cached.
    /// </summary>
    public CSkillActionNode GetSkillActionNode(int SkillActionID)
    {
        if (m_SkillAction.ContainsKey(SkillActionID))
            return m_SkillAction[SkillActionID];
        else
            return null;
    }

    /// <summary>
    /// Walks ChildSkillId links NextNodeCnt steps from the current definition. E.g. for 2: the
    /// first child is fetched with Cnt 1, which is too few, so Cnt becomes 2 and the second child
    /// is fetched and returned. A missing child or a chain that ends early gives back the current
    /// definition. m_CurrentSkillDef must hold a value whenever NextNodeCnt is above 0.
    /// </summary>
    public SSkillDEF? GetCurSkillDef(int NextNodeCnt)
    {
        if (NextNodeCnt == 0)return m_CurrentSkillDef;

        int Cnt = 1;
        if (m_CurrentSkillDef.Value.ChildSkillId == 0)return m_CurrentSkillDef;

        SSkillDEF? tSkillDef = m_CurrentSkillDef.Value;
        while (true)
        {
            tSkillDef = IGlobal.DataMgr.GetSkillDef(tSkillDef.Value.ChildSkillId);
            if (!tSkillDef.HasValue)
            {
                return m_CurrentSkillDef;
            }
            else
            {
                if (Cnt >= NextNodeCnt)
                {
                    return tSkillDef;
                }
                else
                {
                    if (tSkillDef.Value.ChildSkillId == 0)
                    {
                        return m_CurrentSkillDef;
                    }
                    Cnt++;
                }
            }
        }
    }

    /// <summary>
    /// Returns null when the caster has no unit or the type is not Play, Bullet or Dash.
    /// </summary>
    public CSkillActionNode CreatSkillActionNode(ESKILL_ACTION_TYPE ActType)
    {
        if (m_Caster == null || m_Caster.Unit == null)return null;

        switch (ActType)
        {
            case ESKILL_ACTION_TYPE.Play:
                return new CSkillActionNodePlay(m_Caster.Unit);
            case ESKILL_ACTION_TYPE.Bullet:
                return new CSkillActionNodeBullet(m_Caster.Unit);
            case ESKILL_ACTION_TYPE.Dash:
                return new CSkillActionNodeDash(m_Caster.Unit);
            default: return null;
        }
    }

    /// <summary>
    /// Registers the node before following LinkId, so a link to an id already cached reuses that
    /// node instead of recursing without end. Dictionary.Add throws if SkillActId is already
    /// cached, so check IsAction first. Missing data or an unsupported type gives null, which ends
    /// the chain at that link.
    /// </summary>
    public CSkillActionNode CreateAction(ushort SkillActId)
    {
        CSkillActionNode CurNode = null;
        SSkillAction? SkillAct = IGlobal.DataMgr.GetSkillAction(SkillActId);
        if(SkillAct.HasValue)
        {
            ESKILL_ACTION_TYPE ActionType = (ESKILL_ACTION_TYPE)SkillAct.Value.ActionType;
            CurNode = CreatSkillActionNode(ActionType);
            if (CurNode != null)
            {
                CurNode.Init(SkillAct.Value);
                m_SkillAction.Add(SkillActId, CurNode);
                if (SkillAct.Value.LinkId != 0)
                {
                    if (!m_SkillAction.ContainsKey(SkillAct.Value.LinkId))
                    {
                        CurNode.m_NextNode = CreateAction((ushort)SkillAct.Value.LinkId);
                    }
                    else
                    {
                        CurNode.m_NextNode = m_SkillAction[SkillAct.Value.LinkId];
                    }
                }
            }
            else
            {
                Debug.LogError("Eroror... ActionType: " + ActionType.ToString());
            }
        }
        
        return CurNode;
    }

    public bool ExecuteAction(int ActId, bool bIsAttack)
    {
        if (!m_SkillAction.ContainsKey(ActId))return false;

        if (bIsAttack)
        {
            if (m_Target != null && m_Target.Unit != null && m_Caster != null && m_Caster.Unit != null)
            {
                Vector3 Dir = m_Target.Unit.UnitTransform.position - m_Caster.Unit.UnitTransform.position;
                // A target straight above, straight below or at the same spot gives no horizontal
                // direction, so the caster's facing is left alone.
                if (Dir.x != 0f || Dir.z != 0f)
                {
                    m_Caster.Unit.LookAt(Vector3.Normalize(Dir));
                }
            }

            // ActionEndEvent goes in as the chain-end callback, so the attack flag and the
            // path-finder pause are undone when the chain finishes. Non-attack actions run with no
            // callback.
            SetStartActionState();
            if (!m_SkillAction[ActId].ActionStart(ActionEndEvent, 0))return false;
        }
        else
        {
            if (!m_SkillAction[ActId].ActionStart(null, 0))return false;
        }  
        return true;    
    }

    public void SetStartActionState()
    {
        if(m_Caster == null)
        {
            Debug.LogWarning("Check");
            return;
        }
        m_Caster.ObjectState.IsAttack = true;
        if(m_Caster.Unit != null)
        {
            m_Caster.Unit.PathFinderUpdatePause(true);
        }
    }

    public void ActionEndEvent()
    {
        if (m_Caster == null)
        {
            Debug.LogWarning("Check");
            return;
        }
        m_Caster.ObjectState.IsAttack = false;
        if (m_Caster.Unit != null)
        {
            m_Caster.Unit.PathFinderUpdatePause(false);
        }
    }

    public bool IsAction(int ActId)
    {
        return m_SkillAction.ContainsKey(ActId);
    }


    /// <summary>
    /// Also replaces m_Target with the caster's current target. It returns Follow when the gap left
    /// after the skill range and both radii exceeds the movement threshold; e.g. distance 10, range
    /// 5 and radii of 0.5 each leave 4.
    /// </summary>
    public ESKILL_TARGET_ACT_TYPE ExecuteSkillTarget(SSkillDEF? SkillDef)
    {
        if (m_Caster == null || m_Caster.Unit == null)return ESKILL_TARGET_ACT_TYPE.None;

        m_Target = m_Caster.GetTarget();
        if (m_Target != null && m_Target.Unit != null)
        {
            if (m_Caster == m_Target)//Self Cast
            {
                return ESKILL_TARGET_ACT_TYPE.Execute;
            }
            else
            {
                float Dist = Mathf.Abs(Vector3.Distance(m_Caster.Unit.UnitTransform.position, m_Target.Unit.UnitTransform.position));
                float MoveDist = SkillDef.Value.Distance + m_Caster.ObjectRadius() + m_Target.ObjectRadius();
                Dist = Dist - MoveDist;

                if (Dist > Navigation.CPathFinder._MOVEMENT_THRESHOLD)
                    return ESKILL_TARGET_ACT_TYPE.Follow;
                else
                    return ESKILL_TARGET_ACT_TYPE.Execute;
            }
        }
        else
        {
            return ESKILL_TARGET_ACT_TYPE.None;
        }
    }

    /// <summary>
    /// Returns null for a null object or any other object type.
    /// </summary>
    public static CSkillActionRun Create(EOBJECT_TYPE ObjType, CBaseObject BaseObject)
    {
        if (BaseObject != null)
        {
            switch (ObjType)
            {
                case EOBJECT_TYPE.OBJECT_TYPE_HERO:
                    {
                        return new CSkillActionRunHero(BaseObject);
                    }
                case EOBJECT_TYPE.OBJECT_TYPE_CHARACTER:
                    {
                        return new CSkillActionRunCharacter(BaseObject);
                    }

                case EOBJECT_TYPE.OBJECT_TYPE_MONSTER:
                    {
                        return new CSkillActionRunMonster(BaseObject);
                    }
            }
        }       
        return null;
    }
}
