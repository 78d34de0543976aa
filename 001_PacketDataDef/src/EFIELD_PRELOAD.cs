/// <summary>
/// LOAD_ALL is explicitly 0, so LOAD_MON follows as 1 and LOAD_NPC as 2.
/// </summary>
public enum EFIELD_PRELOAD
{
	LOAD_ALL = 0,
	LOAD_MON,
	LOAD_NPC,
};
