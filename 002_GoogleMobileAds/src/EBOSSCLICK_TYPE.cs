/// <summary>
/// One member, NOT, which takes the default value 0.
/// </summary>
public enum EBOSSCLICK_TYPE
{
	NOT,
}
