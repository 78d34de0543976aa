namespace PacketDataDef
{
    public enum EACCOUNT_TYPE
    {
        ACCOUNT_NONE,
        NONE = ACCOUNT_NONE,
        E_ACCT_NONE = ACCOUNT_NONE,
        ACCOUNT_GUEST,
        ACCOUNT_GOOGLE,
        ACCOUNT_FACEBOOK,
        ACCOUNT_GPS,
        ENUM_AT_GOOGLEOAUTH,
        ENUM_AT_FACEBOOK,
        ENUM_AT_GAMECENTERFORIOS,
        ENUM_AT_GUEST,
        Google,
        FaceBook,
        FACEBOOK = FaceBook,
        EACCOUNT_TYPE_FACEBOOK = FaceBook,
        GameCenter,
        Guest,
        EACCOUNT_TYPE_GAME,
    }
}
