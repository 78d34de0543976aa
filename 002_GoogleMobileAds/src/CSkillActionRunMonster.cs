/*
 * Runs a monster's skill: takes the caster's current target, creates the action if it is missing,
 * and plays it at once, with no range check or chase. Returns false when there is no target.
 */
using UnityEngine;

public class CSkillActionRunMonster : CSkillActionRun
{
    public CSkillActionRunMonster( CBaseObject BaseObject )
	{
		m_Caster	= BaseObject;
	}
	
    override public bool ExecuteSkill( SSkillDEF? SkillDef, ushort LinkId )
	{
		if( null == m_Caster )
		{
			Debug.LogWarning( "Check" );
			return false;
		}
		
		m_CurrentSkillDef	= SkillDef;
		
		m_Target	= m_Caster.GetTarget();
		if( null == m_Target )
		{
			return false;
		}
		
		if( IsAction( m_CurrentSkillDef.Value.ActionId ) == false )
		{
			CreateAction( m_CurrentSkillDef.Value.ActionId );
		}

		bool bResult = ExecuteAction( m_CurrentSkillDef.Value.ActionId, true );
		return bResult;
	}
}
