namespace PacketDataDef
{
    /// <summary>
    /// Lock bits of a server group's Attrib, tested with &amp;; they take bits that ESERVER_ATTRIB leaves free.
    /// </summary>
    [System.Flags]
    public enum ESERVER_ATTRIBUTE
    {
        LOCK = 4,
        BILL_LOCK = 8,
    }
}
