public enum EMinimpMode
{
	EMM_NONE,
	None = EMM_NONE,
	Minimap,
	SimpleMinimap,
	Field_Map,
	DISABLE,
	// CMapWindow's names: the field's minimap, the map window's current-map tab (the field map), its world-map tab (the camera off)
	EMM_WORLD_MINIMAP = Minimap,
	EMM_CHANGE_CUR_MAP = Field_Map,
	EMM_CHANGE_WORLD_MAP = None,
}
