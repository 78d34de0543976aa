public enum EPOS_TYPE
{
	EPOS_SUPPORT,
}
