public enum EQUEST_SUBJECT_TYPE
{
	// CQuestManager's name for a goal at a place of a field: EQUEST_SUBJECTTYPE.FIELDTIME, which CAutoManager walks to
	GOTO = (int)EQUEST_SUBJECTTYPE.FIELDTIME,
	TIME = 1,
}
