/// <summary>
/// Two values, where EDUNGEON_UI_TYPE_DUNGEON is 0 and EDUNGEON_UI_TYPE_CHALLANGE is 1.
/// </summary>
public enum EDUNGEON_UI_TYPE
{
	EDUNGEON_UI_TYPE_DUNGEON = 0,
	EDUNGEON_UI_TYPE_CHALLANGE,
}
