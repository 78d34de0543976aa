/// <summary>
/// Three values from 0, so E_CRITICARLFILTER is 0, E_LOWHP is 1 and E_DIE is 2.
/// </summary>
public enum EFILTER_ID
{
	E_CRITICARLFILTER = 0,
	E_LOWHP,
	E_DIE
}
