/// <summary>
/// Values run from 0 to 4 in order, from EFIELD_PVPTYPE_OFF through EFIELD_PVPTYPE_GUILD.
/// </summary>
public enum EFIELD_PVPTYPE
{
	EFIELD_PVPTYPE_OFF = 0,
	EFIELD_PVPTYPE_ON,
	EFIELD_PVPTYPE_ALWAYS,
	EFIELD_PVPTYPE_PARTY,
	EFIELD_PVPTYPE_GUILD,
}
