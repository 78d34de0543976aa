/// <summary>
/// Declares one named value, BURNING, which takes the default value 0.
/// </summary>
public enum INDUN_PRICE_TYPE
{
	BURNING,
}
