/// <summary>
/// A single named value, EATTEND_WEEK, explicitly numbered 2 rather than 0.
/// </summary>
public enum EATTEND_GROUP
{
	EATTEND_WEEK = 2,
}
