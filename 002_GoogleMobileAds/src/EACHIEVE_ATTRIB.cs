/// <summary>
/// Bit flags combinable with |: NONE is 0, and PERSONAL through PLAYITEMBOX are 1, 2, 4 and 8.
/// </summary>
[System.Flags]
public enum EACHIEVE_ATTRIB
{
	NONE = 0,
	PERSONAL = 1 << 0,
	SPECIAL = 1 << 1,
	PLAYNOTICE = 1 << 2,
	PLAYITEMBOX = 1 << 3,
}
