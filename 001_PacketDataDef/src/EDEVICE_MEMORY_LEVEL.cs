/// <summary>
/// Int-backed levels numbered from 0, so None is 0 and LevelHigh is 11.
/// </summary>
public enum EDEVICE_MEMORY_LEVEL : int
{
	None,
	Low,
	Normal,
	High,
	LEVEL_1,
	LEVEL_2,
	LEVEL_3,
	MID,
	Middle,
	LevelLow,
	LevelMid,
	LevelHigh,
}
