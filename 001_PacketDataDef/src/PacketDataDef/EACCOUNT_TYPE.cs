namespace PacketDataDef
{
<<<<<<< HEAD
    public enum EACCOUNT_TYPE
    {
        ACCOUNT_NONE,
        NONE,
        E_ACCT_NONE,
=======
    /// <summary>
    /// Account kind sent to the server as the login packets' SId.
    /// </summary>
    public enum EACCOUNT_TYPE
    {
        ACCOUNT_NONE,
>>>>>>> wt-7
        ACCOUNT_GUEST,
        ACCOUNT_GOOGLE,
        ACCOUNT_FACEBOOK,
        ACCOUNT_GPS,
<<<<<<< HEAD
        ENUM_AT_GOOGLEOAUTH,
        ENUM_AT_FACEBOOK,
        ENUM_AT_GAMECENTERFORIOS,
        ENUM_AT_GUEST,
        Google,
        FaceBook,
        GameCenter,
        Guest,
        FACEBOOK,
        EACCOUNT_TYPE_FACEBOOK,
        EACCOUNT_TYPE_GAME,
    }
=======
    };
>>>>>>> wt-7
}
