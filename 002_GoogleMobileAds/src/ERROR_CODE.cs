/// <summary>
/// The skill manager's refusals, as the error codes that mean them.
/// </summary>
public enum ERROR_CODE
{
	NEED_MORE_WEAPON = EERROR_CODE.NO_SKILLWEAPON,
	NEED_MORE_MP = EERROR_CODE.NOTENOUGH_CHARACTERMP,
}
