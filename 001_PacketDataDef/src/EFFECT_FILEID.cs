/// <summary>
/// Every value is explicit, so reordering entries keeps their numbers, and WING_LEVELUP (56) sits
/// below PUSHPULL (57).
/// </summary>
public enum EFFECT_FILEID
{
	TARGET_SELECT = 50,
	LEVELUP = 52,
	TRANSFORM = 54,
	PUSHPULL = 57,
	WING_LEVELUP = 56,
	MOUSE_POS = 59,
	TELEPORT = 61,
	QUEST_POS = 71,
	QUEST1 = 72,
	QUEST2 = 73,
	MOVESTOP = 81,
	ATTACKSTOP = 82,
	STUN = 83,
	ITEMSTOP = 84,
	PVP_RANGE = 86,
};
