/// <summary>
/// Declares one named value, SINGLE, which takes the default value 0.
/// </summary>
public enum ESKILL_SCOPE
{
	SINGLE,
}
