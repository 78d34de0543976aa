/// <summary>
/// Declares one named value, PORTAL, which takes the default value 0.
/// </summary>
public enum ENPC_FUNC
{
	PORTAL,
}
