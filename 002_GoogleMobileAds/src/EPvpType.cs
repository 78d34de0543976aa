public enum EPvpType
{
	PT_NONE,
	CHAMPIONSHIP,
}
