/// <summary>
/// One member, ON, given the explicit value 1.
/// </summary>
public enum EGUILD_ACCEPT_JOIN
{
	ON = 1,
}
