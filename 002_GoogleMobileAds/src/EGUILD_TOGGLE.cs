/// <summary>
/// One member, GUILD, holding the default value 0.
/// </summary>
public enum EGUILD_TOGGLE
{
	GUILD,
}
