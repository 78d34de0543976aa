/// <summary>
/// Aliased values: Character, EMT_CHARACTER and CHARACTER are 0, the Monster names are 1, and Npc
/// and EMT_NPC are 2.
/// </summary>
public enum EMODEL_TYPE
{
	Character,
	EMT_CHARACTER = Character,
	CHARACTER = Character,
	Monster,
	EMT_MONSTER = Monster,
	MONSTER = Monster,
	Npc,
	EMT_NPC = Npc,
}
