namespace PacketDataDef
{
    /// <summary>
    /// Account kind sent to the server as the login packets' SId.
    /// </summary>
    public enum EACCOUNT_TYPE
    {
        ACCOUNT_NONE,
        ACCOUNT_GUEST,
        ACCOUNT_GOOGLE,
        ACCOUNT_FACEBOOK,
        ACCOUNT_GPS,
        ACCOUNT_GAMECENTER,
    };
}
