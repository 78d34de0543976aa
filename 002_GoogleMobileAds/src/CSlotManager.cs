using System.Collections.Generic;

/// <summary>
/// The hero's quick slots as the server keeps them (QUICKSLOT_INFO: slot id and object id):
/// skill slots EQUICK_Q..EQUICK_C hold skill ids, the astra slots EQUICK_SLOT_ASTRA1..ASTRA_TEMP
/// hold astra ids, every other slot holds an item id. UpdateSkillUI shows them on the bottom
/// window (skill slot n on skill icon n, the life and mana potions on quick item icons 0 and 1).
/// </summary>
public class CSlotManager
{
    private Dictionary<EQUICK_SLOT, SQuickSlotSkill> m_SkillSlot = new Dictionary<EQUICK_SLOT, SQuickSlotSkill>();
    private Dictionary<EQUICK_SLOT, SQuickSlotItem> m_ItemSlot = new Dictionary<EQUICK_SLOT, SQuickSlotItem>();
    private Dictionary<EQUICK_SLOT, SQuickSlotAstra> m_AstraSlot = new Dictionary<EQUICK_SLOT, SQuickSlotAstra>();

    public void Init()
    {
        m_SkillSlot.Clear();
        m_ItemSlot.Clear();
        m_AstraSlot.Clear();
    }

    private static bool IsSkillSlot(EQUICK_SLOT Slot)
    {
        return Slot >= EQUICK_SLOT.EQUICK_Q && Slot <= EQUICK_SLOT.EQUICK_C;
    }

    private static bool IsAstraSlot(EQUICK_SLOT Slot)
    {
        return Slot >= EQUICK_SLOT.EQUICK_SLOT_ASTRA1 && Slot <= EQUICK_SLOT.EQUICK_SLOT_ASTRA_TEMP;
    }

    /// <summary>
    /// Stores one slot as the server sent it; object id 0 empties the slot.
    /// </summary>
    public void AddQuitSlot(PacketDataDef.QUICKSLOT_INFO Info)
    {
        EQUICK_SLOT Slot = (EQUICK_SLOT)Info.SlotId;
        if (IsSkillSlot(Slot))
        {
            m_SkillSlot.Remove(Slot);
            if (Info.ObjectId != 0)
            {
                SQuickSlotSkill Skill = new SQuickSlotSkill();
                Skill.m_SlotInfo = Info;
                Skill.m_Skill = Global.SkillMgr.GetHeroSkillLearnList(Info.ObjectId);
                m_SkillSlot.Add(Slot, Skill);
            }
        }
        else if (IsAstraSlot(Slot))
        {
            m_AstraSlot.Remove(Slot);
            if (Info.ObjectId != 0)
            {
                SQuickSlotAstra Astra = new SQuickSlotAstra();
                Astra.m_SlotInfo = Info;
                m_AstraSlot.Add(Slot, Astra);
            }
        }
        else
        {
            m_ItemSlot.Remove(Slot);
            if (Info.ObjectId != 0)
            {
                SQuickSlotItem Item = new SQuickSlotItem();
                Item.m_SlotInfo = Info;
                m_ItemSlot.Add(Slot, Item);
            }
        }
    }

    public void UpdateQuickSlot(PacketDataDef.QUICKSLOT_INFO Info)
    {
        AddQuitSlot(Info);
    }

    /// <summary>
    /// Puts ObjectId (a skill that replaced the old one) into the slot.
    /// </summary>
    public void UpdateQuickSlot(EQUICK_SLOT Slot, ushort ObjectId)
    {
        PacketDataDef.QUICKSLOT_INFO Info = new PacketDataDef.QUICKSLOT_INFO();
        Info.SlotId = (ushort)Slot;
        Info.ObjectId = ObjectId;
        AddQuitSlot(Info);
    }

    /// <summary>
    /// Sets the item of an item slot here (0 empties it); the caller tells the server.
    /// </summary>
    public void AddQuitSlotItem(EQUICK_SLOT Slot, ushort ItemDefID)
    {
        PacketDataDef.QUICKSLOT_INFO Info = new PacketDataDef.QUICKSLOT_INFO();
        Info.SlotId = (ushort)Slot;
        Info.ObjectId = ItemDefID;
        AddQuitSlot(Info);
        UpdateSkillUI();
    }

    public ushort GetQuitSlotItemID(EQUICK_SLOT Slot)
    {
        SQuickSlotItem Item;
        if (m_ItemSlot.TryGetValue(Slot, out Item))
            return Item.m_SlotInfo.ObjectId;
        return 0;
    }

    public ushort GetQuitSlotItemID(int SlotId)
    {
        return GetQuitSlotItemID((EQUICK_SLOT)SlotId);
    }

    public bool IsSetQuitSlotItem(EQUICK_SLOT Slot)
    {
        return GetQuitSlotItemID(Slot) != 0;
    }

    public bool IsQuitSlotItem(EQUICK_SLOT Slot, uint ItemDefID)
    {
        ushort Id = GetQuitSlotItemID(Slot);
        return Id != 0 && Id == ItemDefID;
    }

    /// <summary>
    /// True when the slot holds an item that the inventory has.
    /// </summary>
    public bool IsQuitSlotUseItem(EQUICK_SLOT Slot)
    {
        ushort Id = GetQuitSlotItemID(Slot);
        return Id != 0 && Global.ItemMgr.GetItemCount_Inven(Id) > 0;
    }

    /// <summary>
    /// The points (the item table's Value) that the slot's item restores; 0 without an item.
    /// </summary>
    public int GetQuitSlotUseItemPoint(EQUICK_SLOT Slot)
    {
        ushort Id = GetQuitSlotItemID(Slot);
        if (Id == 0)
            return 0;
        SItemDEF? Def = IGlobal.DataMgr.GetItemDef(Id);
        return Def.HasValue ? Def.Value.Value : 0;
    }

    /// <summary>
    /// Uses one of the slot's item from the inventory.
    /// </summary>
    public void QuitSlotUseItem(EQUICK_SLOT Slot)
    {
        ushort Id = GetQuitSlotItemID(Slot);
        if (Id == 0)
            return;
        CItem Item = Global.ItemMgr.Find_Inven_DefID_Count(Id, false);
        if (Item != null)
            Global.ItemMgr.ItemUse(Item.m_SlotPos, 1, true);
    }

    public CSkill GetSKill(EQUICK_SLOT Slot)
    {
        SQuickSlotSkill Skill;
        if (!m_SkillSlot.TryGetValue(Slot, out Skill))
            return null;
        if (Skill.m_Skill == null)
        {
            Skill.m_Skill = Global.SkillMgr.GetHeroSkillLearnList(Skill.m_SlotInfo.ObjectId);
            m_SkillSlot[Slot] = Skill;
        }
        return Skill.m_Skill;
    }

    public Dictionary<EQUICK_SLOT, SQuickSlotSkill> GetQuickSkillSLotList()
    {
        List<EQUICK_SLOT> Slots = new List<EQUICK_SLOT>(m_SkillSlot.Keys);
        for (int i = 0; i < Slots.Count; ++i)
            GetSKill(Slots[i]);
        return m_SkillSlot;
    }

    public bool IsAddSkillSlot(ushort SkillId)
    {
        foreach (SQuickSlotSkill Skill in m_SkillSlot.Values)
        {
            if (Skill.m_SlotInfo.ObjectId == SkillId)
                return true;
        }
        return false;
    }

    public ushort GetAstra(EQUICK_SLOT Slot)
    {
        SQuickSlotAstra Astra;
        if (m_AstraSlot.TryGetValue(Slot, out Astra))
            return Astra.m_SlotInfo.ObjectId;
        return 0;
    }

    /// <summary>
    /// Shows the skill slots and the potion slots on the bottom window, when it is open.
    /// </summary>
    public void UpdateSkillUI()
    {
        CBottomWindow Bottom = Global.WindowMgr.GetActiveWindow<CBottomWindow>(EWINDOW_ID.BottomWindow);
        if (Bottom == null)
            return;

        for (EQUICK_SLOT Slot = EQUICK_SLOT.EQUICK_Q; Slot <= EQUICK_SLOT.EQUICK_C; ++Slot)
            Bottom.BindSkill(GetSKill(Slot), (int)Slot);

        EQUICK_SLOT[] Potions = { EQUICK_SLOT.QUICK_INLIFE, EQUICK_SLOT.QUICK_INMANA };
        for (ushort i = 0; i < Potions.Length && i < Bottom.m_QuickItemIcon.Length; ++i)
        {
            ushort Id = GetQuitSlotItemID(Potions[i]);
            if (Id != 0)
                Bottom.BindQuickItem(i, Id);
            else
                Bottom.UnBindQuickItem(i);
        }
    }

    /// <summary>
    /// Starts the cool-down on the bottom window's quick item icons that show this item.
    /// </summary>
    public void SetQuitSlotPostionCoolTime(ushort ItemDefID)
    {
        CBottomWindow Bottom = Global.WindowMgr.GetActiveWindow<CBottomWindow>(EWINDOW_ID.BottomWindow);
        if (Bottom == null)
            return;
        for (int i = 0; i < Bottom.m_QuickItemIcon.Length; ++i)
        {
            if (Bottom.m_QuickItemIcon[i].m_ItemDefID != 0 && Bottom.m_QuickItemIcon[i].m_ItemDefID == ItemDefID)
                Bottom.m_QuickItemIcon[i].SetCoolTime();
        }
    }

    /// <summary>
    /// Starts the cool-down on the quick item icons whose item is in the cool-down group.
    /// </summary>
    public void SetQuitSlotPostionCoolTimeGroup(ushort GroupId)
    {
        CBottomWindow Bottom = Global.WindowMgr.GetActiveWindow<CBottomWindow>(EWINDOW_ID.BottomWindow);
        if (Bottom == null || GroupId == 0)
            return;
        for (int i = 0; i < Bottom.m_QuickItemIcon.Length; ++i)
        {
            if (Bottom.m_QuickItemIcon[i].m_ItemDefID == 0)
                continue;
            SItemDEF? Def = IGlobal.DataMgr.GetItemDef(Bottom.m_QuickItemIcon[i].m_ItemDefID);
            if (Def.HasValue && Def.Value.GroupId == GroupId)
                Bottom.m_QuickItemIcon[i].SetCoolTime();
        }
    }
}
