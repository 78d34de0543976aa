/// <summary>
/// One member, TIME, holding the default value 0.
/// </summary>
public enum EINDUN_PRICE
{
	TIME,
}
