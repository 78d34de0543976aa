/// <summary>
/// One member, SPAWN, with the default value 0.
/// </summary>
public enum EEFFECT_STATE
{
	SPAWN,
}
