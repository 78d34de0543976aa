/// <summary>
/// Skill slots Q (0) to F4 and C; the astra window reads three tabs of three slots from EQUICK_SLOT_ASTRA1 up to EQUICK_SLOT_ASTRA_TEMP.
/// </summary>
public enum EQUICK_SLOT
{
	EQUICK_Q = 0,
	EQUICK_F4 = 4,
	EQUICK_C = 5,
	EQUICK_F6 = 6,
	LOWER_SLOT1,
	LOWER_SLOT2,
	ENCHANT,
	BUFF,
	QUICK_HP,
	QUICK_INLIFE,
	QUICK_INMANA,
	QUICK_DUN_RETURN,
	QUICK_EVENT_DUNGEON_SKIP,
	EQUICK_SLOT_ASTRA1 = 20,
	EQUICK_SLOT_ASTRA_TEMP = 29,
}
