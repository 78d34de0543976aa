public enum EPVP_MODE
{
	Friendly = 1,   // PvpType 0 is a field without PvP (EPvpType.PT_NONE)
}
