public enum EMODEL_TYPE
{
	Character,
	Monster,
	Npc,
	EMT_CHARACTER,
	EMT_MONSTER,
	EMT_NPC,
	MONSTER,
	CHARACTER,
}
