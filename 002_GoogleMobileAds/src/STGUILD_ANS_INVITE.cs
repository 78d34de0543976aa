/// <summary>
/// Answer to a guild invitation, sent as AnsInviteGuild's bAccept.
/// </summary>
public enum STGUILD_ANS_INVITE
{
    STGUILD_ANS_REQ_DECLINE = 0,
    STGUILD_ANS_REQ_ACCEPT = 1,
}
