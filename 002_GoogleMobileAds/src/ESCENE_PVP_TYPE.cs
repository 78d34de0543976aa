/// <summary>
/// Declares one named value, FREE, which takes the default value 0.
/// </summary>
public enum ESCENE_PVP_TYPE
{
	FREE,
}
