/// <summary>
/// Interface-text ids that the code names rather than numbers; the rows sit in the interface text
/// list at these ids (90001 on, clear of the numbered ones).
/// </summary>
public static class IngameText
{
    public static class ID
    {
        public const uint _AUCTION_DATE = 90001;
        public const uint _CACSHSHOP_TITLE = 90002;
        public const uint _CASHSHOP_LIMIT02 = 90003;
        public const uint _CCASH_BUYBTNLABEL01 = 90004;
        public const uint _COUNTRY_SELECT_DESC01 = 90005;
        public const uint _ERROR_3053 = 90006;
        public const uint _FRIEND_ADD_STRING = 90007;
        public const uint _FRIEND_BLOCK_STRING = 90008;
        public const uint _INVITE_GUILD_MSG_MEMBERINVITE = 90009;
        public const uint _MINIMAPWINDOW_CHANNEL_NAME = 90010;
        public const uint _PARTYWINDOW_INVITE_REQ = 90011;
        public const uint _TIME_SEC = 90012;
        public const uint _TIME_SEC_DAY_TIME_HOUR = 90013;
        public const uint _TIME_SEC_MINUTE_SECOND = 90014;
        public const uint _TIME_SEC_TIME_HOUR_MINUTE = 90015;
    }
}
