/*
 * Executes a skill for a character caster, failing without a caster or target, and otherwise
 * running the action for the skill's ActionId.
 */
using UnityEngine;

public class CSkillActionRunCharacter : CSkillActionRun
{
    public CSkillActionRunCharacter(CBaseObject BaseObject)
    {
        m_Caster = BaseObject;
    }

    public override bool ExecuteSkill(SSkillDEF? SkillDef, ushort LinkId)
    {
        if (m_Caster == null)
        {
            return false;
        }

        m_CurrentSkillDef = SkillDef;
        m_Target = m_Caster.GetTarget();

        if (m_Target == null)
        {
            return false;
        }

        // The action for an ActionId is created only when it does not already exist, and is reused
        // afterwards.
        if (!IsAction(m_CurrentSkillDef.Value.ActionId))
        {
            CreateAction(m_CurrentSkillDef.Value.ActionId);
        }
        return ExecuteAction(m_CurrentSkillDef.Value.ActionId , true);
    }
}
