namespace PacketDataDef
{
    /// <summary>
    /// Bit flags of a server group's Attrib; they take bits above those of ESERVER_ATTRIB, which
    /// the same field carries.
    /// </summary>
    public enum ESERVER_ATTRIBUTE
    {
        LOCK = 4096,
        BILL_LOCK = 8192,
    };
}
