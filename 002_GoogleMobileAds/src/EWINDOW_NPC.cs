public enum EWINDOW_NPC
{
	NPC_WINDOW,
}
