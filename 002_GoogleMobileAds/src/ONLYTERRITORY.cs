/// <summary>
/// Declares one named value, NORMAL, which takes the default value 0.
/// </summary>
public enum ONLYTERRITORY
{
	NORMAL,
}
