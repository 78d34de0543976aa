/// <summary>
/// None is 0, so the default value means no server move.
/// </summary>
public enum EFromToServer
{
	None = 0,

	SessionToInDun,		/// 로비 -> 인던
	InDunToSession,		/// 인던 -> 로비
	SessionToSession,
}
