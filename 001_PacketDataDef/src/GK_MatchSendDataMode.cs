/// <summary>
/// Send modes: RELIABLE is 0, the default value, and UNRELIABLE is 1.
/// </summary>
public enum GK_MatchSendDataMode {

	RELIABLE   = 0,
	UNRELIABLE = 1,
}
