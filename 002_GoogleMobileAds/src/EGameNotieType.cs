/// <summary>
/// One member, GAMENOTICETYPE_QUEST1, with the default value 0.
/// </summary>
public enum EGameNotieType
{
	GAMENOTICETYPE_QUEST1,
}
