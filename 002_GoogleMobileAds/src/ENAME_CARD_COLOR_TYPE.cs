/// <summary>
/// Each NORMAL is followed by its critical colour; the skill manager adds 1 to a NORMAL.
/// </summary>
public enum ENAME_CARD_COLOR_TYPE
{
	HP,
	MP,
	DAMAGE_NORMAL,
	DAMAGE_CRITICAL,
	MONDAMAGE_NORMAL,
	MONDAMAGE_CRITI,
}
