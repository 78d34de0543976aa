/// <summary>
/// The support (pet) slot is the worn pet's position (EITEM_EQUIP.ITEM_TICKET_PET).
/// </summary>
public enum EPOS_TYPE
{
	EPOS_SUPPORT = EITEM_EQUIP.ITEM_TICKET_PET,
}
