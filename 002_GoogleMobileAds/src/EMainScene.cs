/// <summary>
/// One member, MAINSCENE_SELECT, explicitly numbered 2.
/// </summary>
public enum EMainScene
{
	MAINSCENE_SELECT = 2,
}
