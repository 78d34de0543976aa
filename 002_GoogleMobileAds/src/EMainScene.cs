public enum EMainScene
{
	MAINSCENE_SELECT,
}
