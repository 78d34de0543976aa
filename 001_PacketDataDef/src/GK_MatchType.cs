/// <summary>
/// Match kinds: TurnBased is 0, the default value, and RealTime is 1.
/// </summary>
public enum GK_MatchType {

	TurnBased = 0,
	RealTime  = 1,
}
