public enum EIndunAttrib
{
	MG_ONE_TIME,
}
