/// <summary>
/// One member, EVENT, given the explicit value 1.
/// </summary>
public enum EGUILD_TOGGLE_STATE
{
	EVENT = 1,
}
