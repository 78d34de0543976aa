/// <summary>
/// Bit masks the server uses in object state and damage packets.
/// </summary>
public static class CommonConstants
{
    /// <summary>
    /// Restrictions on an object (SetRestric): it cannot move, attack, or use items and link skills.
    /// </summary>
    [System.Flags]
    public enum RESTRIC_STATE_BIT : uint
    {
        MOVE = 0x01,
        ATTACK = 0x02,
        LINKSKILL = 0x04,
    }

    /// <summary>
    /// Bits of a damage result byte above the attack result (low six bits) and the extended hit
    /// effect (0x40): NO_DOWN keeps the target at 1 HP.
    /// </summary>
    [System.Flags]
    public enum HURTED_TYPE_MASK_BIT : uint
    {
        NO_DOWN = 0x80,
    }
}
