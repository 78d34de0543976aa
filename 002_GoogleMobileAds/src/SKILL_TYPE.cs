/// <summary>
/// Declares one named value, PASSIVE, which takes the default value 0.
/// </summary>
public enum SKILL_TYPE
{
	PASSIVE,
}
