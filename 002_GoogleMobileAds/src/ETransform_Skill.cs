/// <summary>
/// Values 0 and 1, followed by TransformSkill_Max, which is 2, the count of the values before it.
/// </summary>
public enum ETransform_Skill
{
	TransformSkill_One,
	TransformSkill_Two,
	TransformSkill_Max,
}
