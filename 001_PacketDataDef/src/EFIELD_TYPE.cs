/// <summary>
/// EFIELD_TYPE_UNKNOWN is 0, so EFIELD_TYPE_VILLAGE through EFIELD_TYPE_INDUN run from 1 to 3.
/// </summary>
public enum EFIELD_TYPE
{
	EFIELD_TYPE_UNKNOWN = 0,
	EFIELD_TYPE_VILLAGE,
	EFIELD_TYPE_FIELD,
	EFIELD_TYPE_INDUN,
}
