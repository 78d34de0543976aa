namespace PacketDataDef
{
    /// <summary>
    /// NUM counts the states and is not a real state; keep it last when adding values.
    /// </summary>
    public enum ESERVER_ENTROPY
    {
        SERVER_ENTROPY_NORMAL,
        SERVER_ENTROPY_BUSY,
        SERVER_ENTROPY_FULL,

        SERVER_ENTROPY_NUM,
        SERVERGROUPENTROPY_GENERAL,
        SERVERGROUPENTROPY_BUSY,
        SERVERGROUPENTROPY_SUPER_BUSY,
        LOW,
        MEDIUM,
        HIGH,
    };
}
