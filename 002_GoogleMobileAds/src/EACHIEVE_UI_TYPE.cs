/// <summary>
/// DAILY is set to 1, so HERO takes the next value, 2.
/// </summary>
public enum EACHIEVE_UI_TYPE
{
	DAILY = 1,
	HERO,
}
