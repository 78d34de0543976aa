/// <summary>
/// Skill target kinds (SSkillDEF.Target: ENEMY alone, or the FRIEND and SELF bits) and the count of
/// equipment positions.
/// </summary>
public static class GlobalDefine
{
    public const ushort TARGET_ENEMY = 0x01;
    public const ushort TARGET_FRIEND = 0x02;
    public const ushort TARGET_SELF = 0x04;

    public const int nEqipPosMax = (int)EITEM_EQUIP.ITEM_EQUIP_MAX;
}
