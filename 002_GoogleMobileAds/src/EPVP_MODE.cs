public enum EPVP_MODE
{
	Friendly,
}
