public enum EMinimpMode
{
	EMM_NONE,
	None = EMM_NONE,
	EMM_WORLD_MINIMAP,
	EMM_CHANGE_CUR_MAP,
	EMM_CHANGE_WORLD_MAP,
	Minimap,
	SimpleMinimap,
	Field_Map,
	DISABLE,
}
