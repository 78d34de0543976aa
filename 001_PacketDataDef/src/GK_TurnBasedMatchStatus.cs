/// <summary>
/// Turn-based match states 0 to 3; a zeroed value reads as Unknown.
/// </summary>
public enum GK_TurnBasedMatchStatus {

	Unknown  = 0,
	Open     = 1,
	Ended    = 2,
	Matching = 3,
}
