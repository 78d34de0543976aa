public enum OBJECT_TYPE
{
	OT_MOB,
	OT_NPC,
}
