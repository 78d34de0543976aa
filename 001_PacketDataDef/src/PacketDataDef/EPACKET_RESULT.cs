namespace PacketDataDef
{
    /// <summary>
    /// Result codes of an answer's Rtn; they are negative, and their absolute value is the error
    /// text id.
    /// </summary>
    public enum EPACKET_RESULT : short
    {
        RESULT_INDUNLOBBY_REWARD_PRICE_MISMATCH = -1,
    };
}
