/// <summary>
/// One member, REFUSAL, holding the default value 0.
/// </summary>
public enum EGUILD_WAIT_TYPE
{
	REFUSAL,
}
