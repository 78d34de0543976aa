/// <summary>
/// Declares one named value, GUILD_BOSS_SPAWN, which takes the default value 0.
/// </summary>
public enum ESOUND_ID
{
	GUILD_BOSS_SPAWN,
}
