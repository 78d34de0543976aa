/// <summary>
/// Declares one named value, TERRITORY, which takes the default value 0.
/// </summary>
public enum EREWARD_TYPE
{
	TERRITORY,
}
