/// <summary>
/// Error-text ids; the inventory one is the error code of a full inventory.
/// </summary>
public enum Errors
{
	QUICK_ITEM_REGISTERD_RESULT_POPUP,
	NOTENOUGH_INVENTORY_RESULT_POPUP = EERROR_CODE.NOTENOUGH_ITEMSLOT,
}
