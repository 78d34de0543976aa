public enum ELOGO_TYPE
{
	Non,
	RalreVo,
	Sniper,
	GoogleLogo,
	CompanyOnly,
}
