/// <summary>
/// A flags enum with a single bit, MG_ONE_TIME, equal to 1.
/// </summary>
[System.Flags]
public enum EIndunAttrib
{
	MG_ONE_TIME = 1 << 0,
}
