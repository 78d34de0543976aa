/// <summary>
/// One value, NPC_WINDOW, defined to equal EWINDOW_ID.NpcWindow, so the two convert to the same
/// number.
/// </summary>
public enum EWINDOW_NPC
{
	NPC_WINDOW = EWINDOW_ID.NpcWindow,
}
