/// <summary>
/// Atlas sprite ids: race names at KENTAURR + race and + 10 + race, class names at KENTAURR_WARRIOR + class.
/// </summary>
public enum ECHARACTER_NAME
{
	KENTAURR = 0,
	KENTAURR_WARRIOR = 20,
}
