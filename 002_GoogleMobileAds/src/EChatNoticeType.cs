/// <summary>
/// Two members: PREMIUMACHIEVE is 0 and NORMALACHIEVE is 1.
/// </summary>
public enum EChatNoticeType
{
	PREMIUMACHIEVE,
	NORMALACHIEVE,
}
