using UnityEngine;

/// <summary>
/// Empty struct holding no data.
/// </summary>
public struct SResWingStructDef
{
}

public enum EWING_TAB_KIND
{
    Wing,
    Costume,
    WING_COMPOSE,
    WING_COSTUME,
    EWING_TAB_WING,
    EWING_TAB_WING_SUIT,
}

public enum EWING_STATE
{
	/// <summary>
	/// OFF is 0, so a wing is hidden by default.
	/// </summary>
	EWING_STATE_VISIBLE_OFF,
	EWING_STATE_VISIBLE_ON,
	EQUIP,
	NONE,
	EWING_EQUIP,
	EWING_SLEEP,
	NORMAL,
	VISIBLE,
	HIDE,
	EQUIPED,
	ON,
	UPGRADE,
	EWING_STATE_CHANGE,
}

public enum EWING_COSTUME_GETTTYPE
{
    EWING_COSTUME_GETTTYPE_BUY,
    EWING_COSTUME_GETTTYPE_PRODUCT,
}
