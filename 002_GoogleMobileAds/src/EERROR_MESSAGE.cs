/// <summary>
/// A full inventory, as the error code that means it.
/// </summary>
public enum EERROR_MESSAGE
{
	EEM_INVEN_NO_SPACE = EERROR_CODE.NOTENOUGH_ITEMSLOT,
}
