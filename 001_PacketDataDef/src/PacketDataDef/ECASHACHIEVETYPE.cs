namespace PacketDataDef
{
    public enum ECASHACHIEVETYPE
    {
    }
}
