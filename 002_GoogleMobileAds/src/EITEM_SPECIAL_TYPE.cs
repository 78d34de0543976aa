/// <summary>
/// One member, TICKET, holding the default value 0.
/// </summary>
public enum EITEM_SPECIAL_TYPE
{
	TICKET,
}
