/// <summary>
/// Two equipment tabs numbered from 0, where NORMAL is 0 and COSTUME is 1.
/// </summary>
public enum EEQUIPMENTTAB
{
	NORMAL,
	COSTUME,
}
