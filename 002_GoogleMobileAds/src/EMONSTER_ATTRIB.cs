/// <summary>
/// Flags: EMONSTER_ATTRIB_MERCY is 1 and NAMED is 2, each testable separately with &amp;.
/// </summary>
[System.Flags]
public enum EMONSTER_ATTRIB
{
	EMONSTER_ATTRIB_MERCY = 1 << 0,
	NAMED = 1 << 1,
}
