/// <summary>
/// Bit flags that can be combined: TARGETRANGE is 1 and INSTALATTACK is 2.
/// </summary>
[System.Flags]
public enum ESKILL_ATTRIB
{
	TARGETRANGE = 1 << 0,
	INSTALATTACK = 1 << 1,
}
