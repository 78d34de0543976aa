/// <summary>
/// Costume slots numbered implicitly, from HAIR at 0 to CLOACK at 5.
/// </summary>
public enum ECharacterInfo_Costume
{
	HAIR,
	FACE,
	WEAPON,
	WING,
	TAIL,
	CLOACK,
}
