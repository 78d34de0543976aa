public enum EMinimpMode
{
	None,
	Minimap,
	SimpleMinimap,
	Field_Map,
	DISABLE,
	// CMapWindow's names: the field's minimap, the map window's current-map tab (the field map), its world-map tab (the camera off), the war fields' simple map
	EMM_WORLD_MINIMAP = Minimap,
	EMM_CHANGE_CUR_MAP = Field_Map,
	EMM_CHANGE_WORLD_MAP = None,
	EMM_NONE = SimpleMinimap,
}
