/// <summary>
/// The support (pet) slot is the extra equipment slot.
/// </summary>
public enum EPOS_TYPE
{
	EPOS_SUPPORT = EEQUIPMENT_POS.PEW_ADDITIONAL,
}
