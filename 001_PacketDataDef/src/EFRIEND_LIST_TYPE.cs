/// <summary>
/// Two list kinds, where ELIST_TYPE_FRIEND is 0 and ELIST_TYPE_BLOCK is 1.
/// </summary>
public enum EFRIEND_LIST_TYPE
{
	ELIST_TYPE_FRIEND = 0,
	ELIST_TYPE_BLOCK,
}
