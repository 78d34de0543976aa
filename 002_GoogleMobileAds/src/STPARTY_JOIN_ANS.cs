/// <summary>
/// Answer to a party invitation, sent as AnsJoinParty's Rtn; 0 (what a blocked user's invite gets)
/// declines.
/// </summary>
public enum STPARTY_JOIN_ANS
{
    STPARTY_JOIN_WITHPARTY = 1,
    STPARTY_JOIN_NEWPARTY = 0,
}
