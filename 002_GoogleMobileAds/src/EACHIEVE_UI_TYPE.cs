public enum EACHIEVE_UI_TYPE
{
	DAILY,
	HERO,
}
