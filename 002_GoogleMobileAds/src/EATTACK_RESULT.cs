/// <summary>
/// 0 is a plain hit; the results sit in the low six bits of the damage packet's Rtn.
/// </summary>
public enum EATTACK_RESULT
{
	MISS = 1,
	BLOCK,
	RANGE,
	CRITICAL,
	GUARD,
	PIERCE,
}
