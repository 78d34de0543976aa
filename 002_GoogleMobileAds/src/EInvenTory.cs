/// <summary>
/// Item positions of the character info window: Charm is the worn pet's slot (EITEM_EQUIP.ITEM_TICKET_PET,
/// where the pet window and the server keep it), outside the hero equipment range that the window also keys
/// by position; the costume pieces run from the costume range's start.
/// </summary>
public enum EInvenTory
{
	Charm = EITEM_EQUIP.ITEM_TICKET_PET,
	Costume_Hair = EITEM_EQUIP.ITEM_EQUIP_COSTUME_BEGIN,
	Costume_Face,
	Costume_Weapon,
	Costume_Wing,
	Costume_Tail,
	Costume_Aura,
}
