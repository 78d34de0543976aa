/// <summary>
/// Holds a single state, OK, which is fixed explicitly at 0.
/// </summary>
public enum EGOOGLE_IAP_STATE
{
	OK = 0,
}
