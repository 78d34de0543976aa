/// <summary>
/// One member, SET, holding the default value 0.
/// </summary>
public enum EGUILD_JOINWAIT_TYPE
{
	SET,
}
