public enum EQUEST_SUBJECT_TYPE
{
	GOTO,
	TIME,
}
