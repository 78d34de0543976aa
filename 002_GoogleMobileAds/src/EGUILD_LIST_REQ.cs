public enum EGUILD_LIST_REQ
{
	GUILD_FIND,
}
