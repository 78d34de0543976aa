/// <summary>
/// Connection states 0 to 2; a zeroed value reads as Unknown.
/// </summary>
public enum GK_PlayerConnectionState {

	Unknown      = 0,
	Connected    = 1,
	Disconnected = 2,
}
