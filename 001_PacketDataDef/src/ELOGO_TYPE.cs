public enum ELOGO_TYPE
{
	Non,
	RalreVo,
	Sniper,
	// GlobalLocal.LogoType's names for the two logo sequences that CLoginWindow plays
	GoogleLogo = Sniper,
	CompanyOnly = RalreVo,
}
