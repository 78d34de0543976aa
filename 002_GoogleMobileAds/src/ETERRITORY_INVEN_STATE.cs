/// <summary>
/// Two states: Close is 0, which is also the default, and Open is 1.
/// </summary>
public enum ETERRITORY_INVEN_STATE
{
	Close,
	Open,
}
