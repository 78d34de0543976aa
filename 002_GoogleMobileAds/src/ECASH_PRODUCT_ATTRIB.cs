/// <summary>
/// A flags enum with a single bit, ATTRIB_TIME, equal to 1.
/// </summary>
[System.Flags]
public enum ECASH_PRODUCT_ATTRIB
{
	ATTRIB_TIME = 1 << 0,
}
