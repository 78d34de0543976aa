/// <summary>
/// Participant states 0 to 5; a zeroed value reads as Unknown.
/// </summary>
public enum GK_TurnBasedParticipantStatus {

	Unknown  = 0,
	Invited  = 1,
	Declined = 2,
	Matching = 3,
	Active   = 4,
	Done     = 5,
}
