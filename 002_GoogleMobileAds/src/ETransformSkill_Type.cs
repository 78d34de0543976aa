/// <summary>
/// One named value, eTransformSkill_Type_Active, which takes the default value 0.
/// </summary>
public enum ETransformSkill_Type
{
	eTransformSkill_Type_Active,
}
