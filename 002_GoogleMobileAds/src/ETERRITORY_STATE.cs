/// <summary>
/// 0 idle, 1 upgrading on a timer, 2 reward ready (CTerritoryManager).
/// </summary>
public enum ETERRITORY_STATE
{
	READY = 0,
	COOL = 1,
	COMPLETE = 2,
}
