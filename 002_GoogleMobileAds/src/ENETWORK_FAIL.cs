public enum ENETWORK_FAIL
{
	NOTHANK_PARTY_REQUEST,
	// the server's answer to the inviter when the invitation is refused (CANCEL_JOINPARTY as it crosses the wire)
	NOT_OWERPARTY = -3203,
}
