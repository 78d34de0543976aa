/// <summary>
/// One member, GENDER_MALE, with the default value 0.
/// </summary>
public enum EGENDER_TYPE
{
	GENDER_MALE,
}
