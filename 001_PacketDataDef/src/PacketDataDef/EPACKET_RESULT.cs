namespace PacketDataDef
{
    public enum EPACKET_RESULT
    {
    }
}
