namespace PacketDataDef
{
    /// <summary>
    /// Achievement attribute values of the cash-shop growth achievements, compared with an
    /// achievement's Attrib.
    /// </summary>
    public enum ECASHACHIEVETYPE
    {
        CASH_ACHIEVETYPE_GROWTH_1 = 1,
    };
}
