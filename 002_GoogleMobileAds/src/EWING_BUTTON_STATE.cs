/// <summary>
/// Two states: OFF is 0, which is also the default, and ON is 1.
/// </summary>
public enum EWING_BUTTON_STATE
{
	OFF,
	ON,
}
