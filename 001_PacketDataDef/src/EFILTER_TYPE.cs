/// <summary>
/// EFILTER_TYPE_MAX equals 3, the count of filter types declared before it.
/// </summary>
public enum EFILTER_TYPE
{
	EFILTER_TYPE_ALL = 0,
	EFILTER_TYPE_CREATE_CHARACTER,
	EFILTER_TYPE_CHAT,
	EFILTER_TYPE_MAX
}
