public enum ETERRITORY_TYPE
{
	MAX,
}
