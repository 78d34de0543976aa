/// <summary>
/// The plain box (BOX_STYLE_MIN) is the default value, which the creators that set no style leave (the count box, the
/// box priced by the caller); the booty sale's box is set by its own creator.
/// </summary>
public enum ENUMBER_BOX_STYLE
{
	BOX_STYLE_MIN,
	BOX_STYLE_SELL,
	BOX_STYLE_BUY,
	BOX_STYLE_SELL_BOOTY,
	ENUMBER_BOX_STYLE_ICON = BOX_STYLE_MIN,
}
