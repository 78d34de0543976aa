/// <summary>
/// The create window indexes its gender buttons by the raw value.
/// </summary>
public enum ECHARACTER_GENDER
{
	MALE = 0,
	ECG_MALE = MALE,
	ECHARACTER_GENDER_MALE = MALE,
	FEMALE = 1,
	ECG_FAMALE = FEMALE,
	ECHARACTER_GENDER_FEMALE = FEMALE,
	SEX_NONE = 2,
	NONE = SEX_NONE,
}
