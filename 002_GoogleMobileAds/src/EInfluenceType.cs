/// <summary>
/// One member, EIT_DASH, holding the default value 0.
/// </summary>
public enum EInfluenceType
{
	EIT_DASH,
}
