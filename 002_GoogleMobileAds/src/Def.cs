/// <summary>
/// The hero's item slot positions: equipment 0-31, inventory 32-181, pets 182-245.
/// </summary>
public static class Def
{
    public const ushort SLOT_RANGE_EQUIPMENT = 32;
    public const ushort SLOT_INDEX_RANGE_INVEN = 32;
    public const ushort SLOT_INDEX_RANGE_PET = 182;
    public const ushort SLOT_RANGE_TOTAL = 246;
}
