/// <summary>
/// Declares one named value, eUSER_NORMAL, which takes the default value 0.
/// </summary>
public enum UserState
{
	eUSER_NORMAL,
}
