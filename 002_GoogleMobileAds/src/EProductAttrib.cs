/// <summary>
/// Bit-flag set whose only flag, PET, is bit 0, which has the value 1.
/// </summary>
[System.Flags]
public enum EProductAttrib
{
	PET = 1 << 0,
}
