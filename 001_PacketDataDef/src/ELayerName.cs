/// <summary>
/// Layer kinds numbered 0 to 11; POINTER_CHARACTER reuses Unit's value, 3.
/// </summary>
public enum ELayerName
{
	Hero,
	Monster,
	Npc,
	Unit,
	Terrain,
	NPCModel,
	MonsterModel,
	DefaultModel,
	ELN_DropBox,
	ELN_QuestPlace,
	POINTER_HERO,
	RegenGroup,
	POINTER_CHARACTER = Unit,
}
