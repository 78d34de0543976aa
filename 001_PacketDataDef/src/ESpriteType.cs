/// <summary>
/// Four sprite kinds, plain and 2D variants, valued 0 to 3 in order.
/// </summary>
public enum ESpriteType
{
	Sprite,
	Sprite_2D,
	NGUI,
	NGUI_2D,
}
