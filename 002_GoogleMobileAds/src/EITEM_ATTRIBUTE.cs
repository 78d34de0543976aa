/// <summary>
/// A flags enum with one bit, EIA_NOT_EQUIP, equal to 1.
/// </summary>
[System.Flags]
public enum EITEM_ATTRIBUTE
{
	EIA_NOT_EQUIP = 1 << 0,
}
