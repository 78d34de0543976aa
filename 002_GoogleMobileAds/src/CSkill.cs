/// <summary>
/// Holds a skill's id, cooldown value, optional definition, icon and optional linked parent skill.
/// </summary>
public class CSkill
{
	public ushort			m_SkillId				= 0;
	
	public uint				m_CoolTime				= 0;	// Mill

	public SSkillDEF?		m_SkillDef				= null;
	
	public CSkillIcon		m_Icon					= null;

    public CSkill			m_ParentSkill			= null;		// -- Linked Parent Skill
	
	public CSkill()
	{
	}
}
