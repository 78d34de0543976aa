/// <summary>
/// Three values numbered from 0, with NONE at 0 and LOAD_MODEL at 2.
/// </summary>
public enum EFIELD_LOADTYPE
{
	NONE,
	LOAD_REGEN,
	LOAD_MODEL
};
