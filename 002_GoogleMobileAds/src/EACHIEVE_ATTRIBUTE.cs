public enum EACHIEVE_ATTRIBUTE
{
	CASH,
}
