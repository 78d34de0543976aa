/// <summary>
/// Item positions of the character info window: Charm is the extra slot after the equipment
/// ranges that holds the pet (as EEQUIPMENT_POS.PEW_ADDITIONAL), outside the hero equipment range
/// that the window also keys by position; the costume pieces run from the costume range's start.
/// </summary>
public enum EInvenTory
{
	Charm = EEQUIPMENT_POS.PEW_ADDITIONAL,
	Costume_Hair = EITEM_EQUIP.ITEM_EQUIP_COSTUME_BEGIN,
	Costume_Face,
	Costume_Weapon,
	Costume_Wing,
	Costume_Tail,
	Costume_Aura,
}
