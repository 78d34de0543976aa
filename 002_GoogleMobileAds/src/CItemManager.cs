/*
 * Keeps the client's model of one character's items: a fixed slot array covering equipment,
 * inventory and pet ranges, a warehouse map keyed by item index, map drop objects keyed by drop
 * id, and item group cooldowns keyed by group id. Server data enters through CreatItem, DeletItem,
 * the warehouse methods and Net_GetItem/Net_GetBoxItem, which build CItem objects from item
 * definitions and then refresh open windows through UIReset. User actions go the other way:
 * TryItemUse and the room checks run first, then the item is locked with SetLock and a request
 * goes out through Global.NetworkMgr, and the request methods do not change the slot array
 * themselves. The rest computes gear scores from ability tables, drives equip visuals and enhance
 * effects on a CBaseObject, and shows item tooltips.
 */
using System.Collections.Generic;
using System;
using System.Text;
using UnityEngine;
using Navigation;

/// <summary>
/// Several methods here call Global.ItemMgr instead of using this, so those calls act on the global
/// instance rather than on the receiving object.
/// </summary>
public class CItemManager
{
	/// <summary>
	/// Created on first use by DropParents and kept across scene loads; every drop effect is
	/// parented under it.
	/// </summary>
	private Transform m_DropItemParent;

	// position is used instead of literal values, because it can easily cnange due to expansion
	// slot index[   0 -  31] equipment
	// slot index[  32 - 181] Inventory
	// slot index[182 - 245] Pet
	private CItem[] m_Items = new CItem[Def.SLOT_RANGE_TOTAL];

	/// <summary>
	/// Keyed by the item's IDX rather than by slot; the entry count, not any position, is what
	/// IsEmptySlotWarehouse compares against m_WarehouseMaxSize.
	/// </summary>
	private Dictionary<Int64, CItem> m_WarehouseItem = new Dictionary<Int64, CItem>();
	/// <summary>
	/// Drop entries are added only inside the effect-creation callback in AddDropItem, so an id is
	/// absent from this map until its effect exists.
	/// </summary>
	private Dictionary<uint, SDropItem?> m_DropItem = new Dictionary<uint, SDropItem?>();
	/// <summary>
	/// One entry per cooldown group; SetItemCoolTimeGroup refreshes the times of an existing entry
	/// in place, and Init clears the whole map.
	/// </summary>
	private Dictionary<uint, SGroupCoolTime?> m_GroupCoolTime = new Dictionary<uint, SGroupCoolTime?>();

	/// <summary>
	/// Exclusive upper bound for the inventory scans in EmptySlot_Inven, EmptySlotCount_Inven,
	/// IsEmptySlotPos and Find_Inven_ItemEquipType; the other inventory scans stop at
	/// Def.SLOT_INDEX_RANGE_PET instead.
	/// </summary>
	private ushort m_InvenMaxSize = 182;
	/// <summary>
	/// Capacity limit for the warehouse; compared against the dictionary's entry count.
	/// </summary>
	private ushort m_WarehouseMaxSize = 150;

	public CItemManager()
	{
	}

	/// <summary>
	/// The setter does no range check, so a value above the slot array length would make the scans
	/// that use it index past the array.
	/// </summary>
	public ushort InvenMaxSize
	{
		get
		{
			return m_InvenMaxSize;
		}
		set
		{
			m_InvenMaxSize = value;
		}
	}

	public ushort WarehouseMaxSize
	{
		get
		{
			return m_WarehouseMaxSize;
		}
		set
		{
			m_WarehouseMaxSize = value;
		}
	}
	/// <summary>
	/// Resets cooldowns, the two capacities, every slot, the warehouse and the drop objects; drop
	/// effects are ended through ClearDropItem rather than simply forgotten.
	/// </summary>
	public void Init()
	{
		m_GroupCoolTime.Clear();

		m_InvenMaxSize = 182;
		m_WarehouseMaxSize = 150;

		// Slots are set to null without calling Dispose, unlike DeletItem, which disposes the
		// removed item.
		for (int i = 0; i < m_Items.Length; i++)
		{
			m_Items[i] = null;
		}
		DeleteWarehouseItemAll();
		m_WarehouseItem.Clear();

		if (null != m_DropItem)
		{
			ClearDropItem();
		}
	}

	/// <summary>
	/// Returns null both for an out-of-range slot and for an empty one, so callers cannot tell
	/// these two cases apart.
	/// </summary>
	public CItem FindItem(ushort SlotPos)
	{
		if (m_Items.Length <= SlotPos)
		{
			return null;
		}

		if (null != m_Items[SlotPos])
		{
			return m_Items[SlotPos];
		}

		return null;
	}

	/// <summary>
	/// Returns the first stack of the given definition id in slot order, scanning from the
	/// inventory start up to the pet range start.
	/// </summary>
	public CItem Find_Inven_DefID(ushort ItemDefId)
	{
		for (ushort i = Def.SLOT_INDEX_RANGE_INVEN; i < Def.SLOT_INDEX_RANGE_PET; i++)
		{
			if (null != m_Items[i])
			{
				if (m_Items[i].m_ItemDefID == ItemDefId)
				{
					return m_Items[i];
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Matches on the definition's Type, SubType and Value together; the first inventory slot
	/// meeting all three wins.
	/// </summary>
	public CItem Find_Inven_Type(EITEM_TYPE Type, EITEM_SUBTYPE SubType, int Value)
	{
		for (ushort i = Def.SLOT_INDEX_RANGE_INVEN; i < Def.SLOT_INDEX_RANGE_PET; i++)
		{
			if (null != m_Items[i])
			{
				if (m_Items[i].ItemDef.Value.Type == (ushort)Type)
				{
					if (m_Items[i].ItemDef.Value.SubType == (ushort)SubType)
					{
						if (m_Items[i].ItemDef.Value.Value == Value)
						{
							return m_Items[i];
						}
					}
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Picks, among all stacks of one definition, the largest count when bDesc is true and the
	/// smallest otherwise; on ties the earlier slot is kept because the comparisons are strict. For
	/// stacks 5, 12 and 3, bDesc gives the 12 stack and false gives the 3 stack.
	/// </summary>
	public CItem Find_Inven_DefID_Count(ushort ItemDefId, bool bDesc)
	{
		CItem Rtn = null;
		for (ushort i = Def.SLOT_INDEX_RANGE_INVEN; i < Def.SLOT_INDEX_RANGE_PET; i++)
		{
			if (null != m_Items[i])
			{
				if (m_Items[i].m_ItemDefID == ItemDefId)
				{
					if (null == Rtn)
					{
						Rtn = m_Items[i];
					}
					else if (bDesc)
					{
						if (Rtn.GetItemCount() < m_Items[i].GetItemCount())
						{
							Rtn = m_Items[i];
						}
					}
					else
					{
						if (Rtn.GetItemCount() > m_Items[i].GetItemCount())
						{
							Rtn = m_Items[i];
						}
					}
				}
			}
		}
		return Rtn;
	}

	/// <summary>
	/// Scans equipment slots 0 to 13 and keeps the last match found, then falls back to the first
	/// inventory match when nothing is equipped.
	/// </summary>
	public CItem Find_Equip_DefID(ushort ItemDefId)
	{
		CItem Rtn = null;
		for (ushort i = 0; i < 14; i++)
		{
			if (null != m_Items[i])
			{
				if (m_Items[i].m_ItemDefID == ItemDefId)
				{
					Rtn = m_Items[i];
				}
			}
		}

		if (null == Rtn)
		{
			Rtn = Find_Inven_DefID(ItemDefId);
		}

		return Rtn;
	}

	/// <summary>
	/// Finds the first inventory item of FindType whose subtype is the hero class's weapon subtype,
	/// with Grade 0 and a minimum level the hero has reached. A class outside the three listed
	/// keeps SubType 0.
	/// </summary>
	public CItem Find_Inven_ItemEquipType(EITEM_TYPE FindType)
	{
		EITEM_SUBTYPE SubType = 0;
		ushort Level = Global.HERO.ObjectInfo.m_Lev;

		switch ((ECHARACTER_CLASS)Global.HERO.ObjectInfo.m_Class)
		{
			case ECHARACTER_CLASS.char_swordman:
				SubType = EITEM_SUBTYPE.item_equip_weapon1;
				break;
			case ECHARACTER_CLASS.char_archer:
				SubType = EITEM_SUBTYPE.item_equip_weapon2;
				break;
			case ECHARACTER_CLASS.char_magician:
				SubType = EITEM_SUBTYPE.item_equip_weapon3;
				break;
		}
		// This scan stops at m_InvenMaxSize, unlike the other inventory lookups that stop at the
		// pet range start.
		for (ushort i = Def.SLOT_INDEX_RANGE_INVEN; i < m_InvenMaxSize; i++)
		{
			if (null != m_Items[i])
			{
				if (m_Items[i].ItemDef.Value.SubType == (ushort)SubType)
				{
					if (m_Items[i].ItemDef.Value.Type == (ushort)FindType)
					{
						if (0 == m_Items[i].ItemDef.Value.Grade)
						{
							// ItemLimit.Value throws if the item's LimitId has no limit entry, so
							// every candidate item needs one.
							SItemLimit? ItemLimit = IGlobal.DataMgr.GetItemLimit(m_Items[i].ItemDef.Value.LimitId);
							if (ItemLimit.Value.MinLev <= Level)
							{
								return m_Items[i];
							}
						}
					}
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Sums the counts of every inventory stack of the definition; for stacks of 10 and 25 the
	/// result is 35.
	/// </summary>
	public uint GetItemCount_Inven(ushort ItemDefId)
	{
		uint Amount = 0;

		for (ushort i = Def.SLOT_INDEX_RANGE_INVEN; i < Def.SLOT_INDEX_RANGE_PET; i++)
		{
			if (null != m_Items[i])
			{
				if (m_Items[i].m_ItemDefID == ItemDefId)
				{
					Amount += m_Items[i].GetItemCount();
				}
			}
		}

		return Amount;
	}

	/// <summary>
	/// Same summation as the definition-id overload but filtered by Type and SubType, so different
	/// definitions sharing those two values are added together.
	/// </summary>
	public uint GetItemCount_Inven(EITEM_TYPE Type, EITEM_SUBTYPE SubType)
	{
		uint Amount = 0;

		for (ushort i = Def.SLOT_INDEX_RANGE_INVEN; i < Def.SLOT_INDEX_RANGE_PET; i++)
		{
			if (null != m_Items[i])
			{
				if (m_Items[i].ItemDef.Value.Type == (ushort)Type)
				{
					if (m_Items[i].ItemDef.Value.SubType == (ushort)SubType)
					{
						Amount += m_Items[i].GetItemCount();
					}
				}
			}
		}

		return Amount;
	}

	/// <summary>
	/// Adds the definition's Value field as a third filter on top of Type and SubType.
	/// </summary>
	public uint GetItemCount_Inven(EITEM_TYPE Type, EITEM_SUBTYPE SubType, int Value)
	{
		uint Amount = 0;

		for (ushort i = Def.SLOT_INDEX_RANGE_INVEN; i < Def.SLOT_INDEX_RANGE_PET; i++)
		{
			if (null != m_Items[i])
			{
				if (m_Items[i].ItemDef.Value.Type == (ushort)Type)
				{
					if (m_Items[i].ItemDef.Value.SubType == (ushort)SubType)
					{
						if (m_Items[i].ItemDef.Value.Value == Value)
						{
							Amount += m_Items[i].GetItemCount();
						}
					}
				}
			}
		}

		return Amount;
	}

	/// <summary>
	/// Total held of one definition: the inventory sum plus matching items in equipment slots 0 to
	/// 13.
	/// </summary>
	public uint GetItemCount_Equip(ushort ItemDefId)
	{
		uint Amount = 0;
		Amount = GetItemCount_Inven(ItemDefId);

		for (ushort i = 0; i < 14; i++)
		{
			if (null != m_Items[i])
			{
				if (m_Items[i].m_ItemDefID == ItemDefId)
				{
					Amount += m_Items[i].GetItemCount();
				}
			}
		}

		return Amount;
	}

	/// <summary>
	/// Gives the lowest empty inventory slot below InvenMaxSize; on failure EmptySlot stays 0 and
	/// false is returned.
	/// </summary>
	public bool EmptySlot_Inven(out ushort EmptySlot)
	{
		EmptySlot = 0;
		for (ushort i = Def.SLOT_INDEX_RANGE_INVEN; i < InvenMaxSize; i++)
		{
			if (null == m_Items[i])
			{
				EmptySlot = i;
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Prefers an existing stack of the same id that can take Amount without passing the
	/// definition's stack limit, and otherwise falls back to the first empty slot.
	/// </summary>
	public bool EmptySlot_Inven(ushort Id, uint Amount, out ushort EmptySlot)
	{
		EmptySlot = 0;
		for (ushort i = Def.SLOT_INDEX_RANGE_INVEN; i < InvenMaxSize; i++)
		{
			if (null != m_Items[i])
			{
				if (m_Items[i].m_ItemDefID == Id)
				{
					// The limit comparison is inclusive: with a limit of 99, a stack of 95 accepts
					// 4 more but not 5.
					if (m_Items[i].GetItemCount() + Amount <= m_Items[i].ItemDef.Value.Amount)
					{
						EmptySlot = i;
						return true;
					}
				}
			}
		}
		return EmptySlot_Inven(out EmptySlot);
	}

	/// <summary>
	/// Counts free inventory slots below InvenMaxSize; TryItemUse, ItemUse and the cash shop check
	/// compare required slot counts against this value.
	/// </summary>
	public ushort EmptySlotCount_Inven()
	{
		ushort Count = 0;
		for (ushort i = Def.SLOT_INDEX_RANGE_INVEN; i < InvenMaxSize; i++)
		{
			if (null == m_Items[i])
			{
				Count++;
			}
		}

		return Count;
	}

	/// <summary>
	/// Searches the pet range from Def.SLOT_INDEX_RANGE_PET to the end of the slot array; UseEquip
	/// uses it when unequipping slot 30.
	/// </summary>
	public bool EmptySlot_Pet(out ushort EmptySlot)
	{
		EmptySlot = 0;
		for (ushort i = Def.SLOT_INDEX_RANGE_PET; i < Def.SLOT_RANGE_TOTAL; i++)
		{
			if (null == m_Items[i])
			{
				EmptySlot = i;
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Counts free slots in the pet range, the same span EmptySlot_Pet searches.
	/// </summary>
	public ushort EmptySlotCount_Pet()
	{
		ushort Count = 0;
		for (ushort i = Def.SLOT_INDEX_RANGE_PET; i < Def.SLOT_RANGE_TOTAL; i++)
		{
			if (null == m_Items[i])
			{
				Count++;
			}
		}

		return Count;
	}

	/// Item Grade 검색 Logic //
	public void GetEquipItemList(ref List<CItem> EquipGradeList)
	{
		// The ref argument is replaced by a new list, so a list the caller passed in is not filled
		// and is no longer referenced by the caller's variable.
		EquipGradeList = null;
		EquipGradeList = new List<CItem>();

		// Collects occupied slots 0 to 13 whose definition is present, in slot order.
		for (ushort i = 0; i < 14; i++)
		{
			if (null != m_Items[i])
			{
				if (m_Items[i].ItemDef.HasValue)
				{
					EquipGradeList.Add(m_Items[i]);
				}
			}
		}
	}

	/// <summary>
	/// Either slot may be empty: a null simply moves to the other position, and each moved item's
	/// m_SlotPos is updated to match its new array index.
	/// </summary>
	public void SwapItem(ushort SlotPosA, ushort SlotPosB)
	{
		if (m_Items.Length <= SlotPosA || m_Items.Length <= SlotPosB)
		{
			return;
		}

		CItem itemA = FindItem(SlotPosA);
		CItem itemB = FindItem(SlotPosB);

		if (null != itemA)
		{
			itemA.m_SlotPos = SlotPosB;
		}

		if (null != itemB)
		{
			itemB.m_SlotPos = SlotPosA;
		}

		m_Items[SlotPosA] = itemB;
		m_Items[SlotPosB] = itemA;
	}

	/// <summary>
	/// Builds a CItem from a server item record and puts it in the slot given by Info.Pos,
	/// replacing whatever was there. It returns null and leaves the array unchanged when the
	/// position is out of range or the definition lookup fails.
	/// </summary>
	public CItem CreatItem(PacketDataDef.ITEM_INFO Info)
	{
		if (Info.Pos >= Def.SLOT_RANGE_TOTAL)
		{
			return null;
		}

		SItemDEF? ItemDef = IGlobal.DataMgr.GetItemDef((ushort)Info.ItemId);
		if (ItemDef.HasValue)
		{
			CItem NewItem = new CItem();

			NewItem.m_IDX = Info.Idx;
			NewItem.m_ItemDefID = (ushort)Info.ItemId;
			NewItem.m_SlotPos = Info.Pos;

			// Init receives the definition first; the setters that follow fill count, enhancement,
			// lifetime, reforge level and experience, options, polishing and durability from the
			// packet.
			NewItem.Init(ItemDef);
			NewItem.SetItemCount((uint)Info.Amount);
			NewItem.SetEnhanced(Info.Enhanced);
			NewItem.SetLifeTime(Info.LifeTime);
			NewItem.SetReforge(Info.Lev, Info.Exp);
			NewItem.SetOptionItem(Info);
			NewItem.SetPolishing(Info);
			NewItem.SetDurability(Info.Durability);
			m_Items[Info.Pos] = NewItem;

			// Items placed in the equipment range are also equipped on the hero's model, loading
			// asynchronously and visibly.
			if (Info.Pos < Def.SLOT_RANGE_EQUIPMENT)
			{
				EquipItem(Global.HERO, Info.Enhanced, ItemDef, true, true, true, false);
			}

			// Copies an active group cooldown onto the new item so it shows the same remaining
			// time as other items of its group.
			float StartCoolTime, EndCoolTime;
			if (GetItemGroupCoolTime(ItemDef.Value.GroupId, out StartCoolTime, out EndCoolTime))
			{
				NewItem.SetStartCoolTime(StartCoolTime);
				NewItem.SetEndCoolTime(EndCoolTime);
			}

			// Slot 31 is paired with DeletItem, which calls VipMgr.Init when that slot is deleted.
			if (Info.Pos == 31)	// 운동복 착용하면 Vip 셋팅해줌
			{
				Global.VipMgr.SetVipType(NewItem);
			}
			return m_Items[Info.Pos];
		}

		return null;
	}

	/// <summary>
	/// Removes an item only when the slot holds an item whose IDX matches; an outdated IDX leaves
	/// the slot untouched.
	/// </summary>
	public void DeletItem(Int64 IDX, ushort SlotPos)
	{
		if (SlotPos >= Def.SLOT_RANGE_TOTAL)
		{
			return;
		}

		// The VIP reset runs before the empty and IDX checks, so it happens for slot 31 even if
		// nothing is deleted.
		if (SlotPos == 31)
		{
			Global.VipMgr.Init();
		}

		if (null == m_Items[SlotPos])
		{
			return;
		}

		if (m_Items[SlotPos].m_IDX != IDX)
		{
			return;
		}

		// The count is zeroed before Dispose, and the slot is cleared last so FindItem returns
		// null afterwards.
		m_Items[SlotPos].SetItemCount(0);
		m_Items[SlotPos].Dispose();
		m_Items[SlotPos] = null;
	}

	/// <summary>
	/// Builds a warehouse item from a server record; unlike CreatItem it does no equipping,
	/// cooldown copying or durability setup, and the entry is keyed by IDX.
	/// </summary>
	public CItem CreatWarehouseItem(PacketDataDef.ITEM_INFO Info)
	{
		// Removing an existing entry first keeps the Add below from throwing on a duplicate key
		// and disposes the replaced item.
		if (m_WarehouseItem.ContainsKey(Info.Idx))
		{
			DeleteWarehouseItem(Info.Idx);
		}

		SItemDEF? ItemDef = IGlobal.DataMgr.GetItemDef((ushort)Info.ItemId);
		if (ItemDef.HasValue)
		{
			CItem NewItem = new CItem();

			NewItem.m_IDX = Info.Idx;
			NewItem.m_ItemDefID = (ushort)Info.ItemId;
			NewItem.m_SlotPos = Info.Pos;

			NewItem.Init(ItemDef);
			NewItem.SetItemCount((uint)Info.Amount);
			NewItem.SetEnhanced(Info.Enhanced);
			NewItem.SetLifeTime(Info.LifeTime);
			NewItem.SetReforge(Info.Lev, Info.Exp);
			NewItem.SetOptionItem(Info);
			NewItem.SetPolishing(Info);

			m_WarehouseItem.Add(Info.Idx, NewItem);

			return NewItem;
		}

		return null;
	}

	/// <summary>
	/// Unknown indices are ignored; a present item is zeroed, disposed and then removed from the
	/// map.
	/// </summary>
	public void DeleteWarehouseItem(Int64 ItemIDX)
	{
		if (!m_WarehouseItem.ContainsKey(ItemIDX))
		{
			return;
		}
		m_WarehouseItem[ItemIDX].SetItemCount(0);
		m_WarehouseItem[ItemIDX].Dispose();
		m_WarehouseItem[ItemIDX] = null;
		m_WarehouseItem.Remove(ItemIDX);
	}

	/// <summary>
	/// Disposes each item before clearing; DeleteWarehouseItem is not used here, since removing
	/// entries during the foreach would invalidate the enumeration.
	/// </summary>
	public void DeleteWarehouseItemAll()
	{
		foreach (var item in m_WarehouseItem)
		{
			item.Value.Dispose();
		}
		m_WarehouseItem.Clear();
	}

	/// <summary>
	/// Returns null when the index is not in the warehouse.
	/// </summary>
	public CItem GetWarehouseItem(Int64 ItemIDX)
	{
		if (m_WarehouseItem.ContainsKey(ItemIDX))
		{
			return m_WarehouseItem[ItemIDX];
		}
		return null;
	}

	/// <summary>
	/// Hands out the live dictionary, so changes made by the caller change the manager's warehouse
	/// directly.
	/// </summary>
	public Dictionary<Int64, CItem> GetWarehouseItem()
	{
		return m_WarehouseItem;
	}

	/// <summary>
	/// Decides whether Amount units of a definition fit in the inventory by first pouring them into
	/// existing stacks and then counting the empty slots needed for the rest. ItemDef must have a
	/// value.
	/// </summary>
	public bool IsEmptySlotPos(SItemDEF? ItemDef, uint Amount)
	{
		int Remain = 0;
		int Remain_Amount = (int)Amount;
		int N = 0;

		for (ushort i = Def.SLOT_INDEX_RANGE_INVEN; i < InvenMaxSize; i++)
		{
			if (null != m_Items[i])
			{
				if (m_Items[i].m_ItemDefID == ItemDef.Value.Id)
				{
					// Remain is what would overflow this stack; a value of zero or less means
					// everything fits here. For a stack of 90 with limit 99 and 30 incoming,
					// Remain is 21, which carries on to the next stack.
					Remain = (int)(m_Items[i].GetItemCount() + Remain_Amount) - m_Items[i].ItemDef.Value.Amount;
					if (0 >= Remain)
					{
						return true;
					}
					else
					{
						Remain_Amount = Remain;
					}
				}
			}
		}
		// When Amount is zero and no matching stack was met, the result is false.
		if (0 == Remain_Amount)
		{
			return false;
		}
		// Rounds up to whole stacks: with 21 left and a limit of 99 one slot is needed, and 250
		// left with limit 99 needs 2 full stacks plus 1 more, so 3.
		N = Remain_Amount / ItemDef.Value.Amount + ((Remain_Amount % ItemDef.Value.Amount) > 0 ? 1 : 0);
		if (EmptySlotCount_Inven() >= N)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Same pouring approach as IsEmptySlotPos but for the warehouse, where the room limit is an
	/// entry count. Missing definitions and zero counts return false at once.
	/// </summary>
	public bool IsEmptySlotWarehouse(SItemDEF? ItemDef, uint ItemCount)
	{
		if (!ItemDef.HasValue)
		{
			return false;
		}
		if (0 == ItemCount)
		{
			return false;
		}

		int Remain = 0;
		int RemainAmount = (int)ItemCount;
		int PlusSlot = 0;

		if (ItemDef.HasValue)
		{
			// Only definitions that stack above 1 are poured into existing warehouse entries;
			// single-unit items always need new entries.
			if (ItemDef.Value.Amount > 1)
			{
				foreach (var Item in m_WarehouseItem)
				{
					CItem NewItem = Item.Value;
					if (null != NewItem)
					{
						if (NewItem.m_ItemDefID == ItemDef.Value.Id)
						{
							Remain = (int)(NewItem.GetItemCount() + RemainAmount) - ItemDef.Value.Amount;
							if (0 >= Remain)
							{
								return true;
							}

							RemainAmount = Remain;
						}
					}
				}
			}
		}

		if (0 == RemainAmount)
		{
			return false;
		}

		// A full warehouse is rejected before the slot arithmetic.
		if (m_WarehouseItem.Count >= m_WarehouseMaxSize)
		{
			return false;
		}

		// With 148 of 150 entries used, 250 units left and a stack limit of 99, PlusSlot is 3, and
		// 148 + 3 exceeds 150, so the check fails.
		PlusSlot = RemainAmount / ItemDef.Value.Amount + ((RemainAmount % ItemDef.Value.Amount) > 0 ? 1 : 0);

		if ((m_WarehouseItem.Count + PlusSlot) > m_WarehouseMaxSize)
		{
			return false;
		}

		return true;
	}

	#region Use Item Method

	/// <summary>
	/// True only for an item with a definition whose slot lies from the inventory start up to, but
	/// not including, the pet range.
	/// </summary>
	public bool IsItem_InInventory(CItem Item)
	{
		if (null == Item)
		{
			return false;
		}
		if (!Item.ItemDef.HasValue)
		{
			return false;
		}
		if (Def.SLOT_INDEX_RANGE_INVEN <= Item.m_SlotPos &&
			Def.SLOT_INDEX_RANGE_PET > Item.m_SlotPos)    //  Pet Slot은 Broadcast 항목 포함 안됨 
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// 창고 넣기 Error 체크 함수
	/// </summary>
	/// <param name="ItemDef"> Item 정의 </param>
	/// <param name="Item"> Item 포인터 </param>
	/// <returns></returns>
	public bool IsCheckWarehouseItem(SItemDEF? ItemDef, CItem Item)
	{
		if (!ItemDef.HasValue)
		{
			return false;
		}
		if (null == Item)
		{
			return false;
		}

		// A SpanType of 1 rejects the item; any other value passes, once both the definition and
		// the item are present.
		if (ItemDef.Value.SpanType == 1)
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// 아이템 상태가 변경될떄 호출 되는 UI 업데이트 함수
	/// </summary>
	public void UIReset(bool bUpdateViewModel = false, bool bWingAsync = true)
	{
		// Only windows that exist and are active are refreshed; closed windows are skipped.
		CEquipmentWindow EquipmentWindow = Global.WindowMgr.GetActiveWindow<CEquipmentWindow>(EWINDOW_ID.EquipmentWindow);
		if (null != EquipmentWindow && EquipmentWindow.IsActive())
		{
			EquipmentWindow.UIReset();
		}

		CInventoryWindow InventoryWindow = Global.WindowMgr.GetActiveWindow<CInventoryWindow>(EWINDOW_ID.InventoryWindow);
		if (null != InventoryWindow && InventoryWindow.IsActive())
		{
			InventoryWindow.UIReset();
		}

		CWarehouseWindow WarehouseWindow = Global.WindowMgr.GetActiveWindow<CWarehouseWindow>(EWINDOW_ID.WarehouseWindow);
		if (null != WarehouseWindow && WarehouseWindow.IsActive())
		{
			WarehouseWindow.UIReset();
		}

		CPetWindow ActivePetWindow = Global.WindowMgr.GetActiveWindow<CPetWindow>(EWINDOW_ID.PetWindow);
		if (null != ActivePetWindow && ActivePetWindow.IsActive())
		{
			ActivePetWindow.UpdatePetList();
		}

		CHeroMenuWindow HeroMenuWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
		if (null != HeroMenuWindow && HeroMenuWindow.IsActive())
		{
			HeroMenuWindow.UIReset(bUpdateViewModel, bWingAsync);
			HeroMenuWindow.UpdateItem();
		}

		// Runs whether or not any window was open.
		Global.TerritoryMgr.CheckUpgradeNew(false);
	}

	/// <summary>
	/// Asks an open inventory window to re-check its state limits; nothing happens if that window
	/// is closed.
	/// </summary>
	public void UpdateUIAccordingToRestric()
	{
		CInventoryWindow InventoryWindow = Global.WindowMgr.GetActiveWindow<CInventoryWindow>(EWINDOW_ID.InventoryWindow);
		if ((null != InventoryWindow) && InventoryWindow.IsActive())
		{
			InventoryWindow.CheckStateLimit();
		}
	}

	/// <summary>
	/// Item 착용
	/// </summary>
	/// <param name="BaseObject"></param>
	/// <param name="ItemDef"></param>
	public void EquipItem(CBaseObject BaseObject, byte Enhance, SItemDEF? ItemDef, bool bAsync, bool bVisible, bool ItemRemove = true, bool AddLoadModelCnt = false)
	{
		// ItemDef must have a value, since ItemDef.Value is read without a check. A missing limit
		// entry logs a warning and nothing is equipped.
		if (null == BaseObject)
		{
			return;
		}

		SItemLimit? ItemLimite = IGlobal.DataMgr.GetItemLimit(ItemDef.Value.LimitId);
		if (!ItemLimite.HasValue)
		{
			Debug.LogWarning("Limit == null LimitId:" + ItemDef.Value.LimitId);
			return;
		}
		EITEM_EQUIP Equip = (EITEM_EQUIP)ItemLimite.Value.Equip;

		// Parts 유무 체크
		bool IsParts = false;
		// Whether the model uses base parts depends on the object's gender, so the same item can
		// be equipped differently on different characters.
		IsParts = IGlobal.DataMgr.GetModelBasePartsActive((uint)ItemDef.Value.ModelId, (ECHARACTER_GENDER)BaseObject.ObjectInfo.m_Gender);

		// 착용됐을때 모델이 하나도 없는제 저장 하고 다른 Object들은 처리 하지 않음
		if (AddLoadModelCnt)
		{
			// While counting model loads, only the first load stays visible: once LoadModelCnt is
			// non-zero the later parts are equipped hidden.
			if (bVisible && 0 != BaseObject.Unit.LoadModelCnt)
			{
				bVisible = false;
			}

			// With the NOTLOADED_ALLPARTS flag set, hair parts are left out of the load count;
			// without it every equip adds one.
			if (BaseObject.ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.NOTLOADED_ALLPARTS))
			{
				if (GetCharParts(Equip) != ECHAR_PARTS.hair)
				{
					BaseObject.Unit.LoadModelCnt++;
				}
			}
			else
			{
				BaseObject.Unit.LoadModelCnt++;
			}
		}

		BaseObject.ItemEquip(Equip, IsParts, bAsync, bVisible, Enhance, ItemDef, ItemRemove);
	}

	/// <summary>
	/// Looks up the equip position through the item's limit entry; a missing limit means nothing is
	/// removed. ItemDef must have a value.
	/// </summary>
	public void UnEquipItem(CBaseObject BaseObject, SItemDEF? ItemDef, bool Async, bool CheckCostume = true)
	{
		if (null == BaseObject)
		{
			return;
		}

		SItemLimit? ItemLimite = IGlobal.DataMgr.GetItemLimit(ItemDef.Value.LimitId);
		if (!ItemLimite.HasValue)
		{
			return;
		}
		EITEM_EQUIP Equip = (EITEM_EQUIP)ItemLimite.Value.Equip;

		BaseObject.ItemRemoveEquip(Equip, true, CheckCostume);

        // After removal, an idle unit cross-fades into its Idle clip in loop mode.
        if (null != BaseObject.Unit && null != BaseObject.Unit.m_AniContorl)
        {
            if (BaseObject.Unit.m_AniContorl.IsIdle(true))
            {
                BaseObject.Unit.m_AniContorl.CrossFade(BaseObject.Unit.m_AniContorl[EAnimationType.Idle], WrapMode.Loop);
            }
        }
	}

	/// <summary>
	/// Stores the enhancement level on an equipped weapon slot and attaches the matching enhance
	/// effect to its model. Zero clears the enhancement; levels with no effect entry, or non-weapon
	/// items, get no new effect.
	/// </summary>
	public void SetEnhanceItemEffect(CBaseObject BaseObject, EITEM_EQUIP Type, ushort Enhance, SItemDEF? Def)
	{
		if (null == BaseObject)
		{
			return;
		}
		if (!Def.HasValue)
		{
			return;
		}
		// Monsters and NPCs carry no equipment, so this method acts only on characters.
		if (EOBJECT_TYPE.MONSTER == BaseObject.GetObjectType() ||
			EOBJECT_TYPE.NPC == BaseObject.GetObjectType())
		{
			return;
		}

		// The slot must already be equipped; EquipItemInfo[Type] being null means nothing to
		// enhance.
		if (null == BaseObject.EquipItemInfo[Type])
		{
			return;
		}

		if (0 == Enhance)
		{
			BaseObject.EquipItemInfo.SetEnchantZero(Type);
			return;
		}
		else
		{
			// Enhance is stored as a byte, so values above 255 wrap: 300 is stored as 44.
			BaseObject.EquipItemInfo[Type].Enhance = (byte)Enhance;
		}


		GameObject EquipmentGameObject = BaseObject.GetEquipmentGameObject(Type);
		if (null == EquipmentGameObject)
		{
			return;
		}

		// The effect table is looked up by the untruncated ushort level, not by the stored byte.
		SItemEnhanceEffect? EnhanceEffect = IGlobal.DataMgr.GetItemEnhanceEffect(Enhance);
		if (!EnhanceEffect.HasValue)
		{
			return;
		}

		uint EffectId = 0;
		// Costume weapons and equip weapons share the same three Weapon1/2/3 effect columns; every
		// other subtype returns without touching the effect.
		if ((ushort)EITEM_TYPE.ITEM_TYPE_COSTUME == Def.Value.Type)
		{
			switch ((EITEM_SUBTYPE)Def.Value.SubType)
			{
				case EITEM_SUBTYPE.item_armor_weapon1:
					EffectId = EnhanceEffect.Value.Weapon1;
					break;
				case EITEM_SUBTYPE.item_armor_weapon2:
					EffectId = EnhanceEffect.Value.Weapon2;
					break;
				case EITEM_SUBTYPE.item_armor_weapon3:
					EffectId = EnhanceEffect.Value.Weapon3;
					break;
				default:
					return;
			}
		}
		else if ((ushort)EITEM_TYPE.ITEM_TYPE_ITEM_EQUIP == Def.Value.Type)
		{
			switch ((EITEM_SUBTYPE)Def.Value.SubType)
			{
				case EITEM_SUBTYPE.item_equip_weapon1:
					EffectId = EnhanceEffect.Value.Weapon1;
					break;
				case EITEM_SUBTYPE.item_equip_weapon2:
					EffectId = EnhanceEffect.Value.Weapon2;
					break;
				case EITEM_SUBTYPE.item_equip_weapon3:
					EffectId = EnhanceEffect.Value.Weapon3;
					break;
				default:
					return;
			}
		}
		else
		{
			return;
		}

		// An effect id of 0 in the table leaves the current effect in place.
		if (0 != EffectId)
		{
			if (null != BaseObject.EquipItemInfo[Type].EnhanceEff)
			{
				BaseObject.EquipItemInfo[Type].EnhanceEff.EffectEnd(false);
				BaseObject.EquipItemInfo[Type].EnhanceEff = null;
			}
			// The old effect is ended before creation and again inside the callback, since the
			// callback may run after another call has stored an effect in the same slot.
			Global.EffectMgr.CreateEffect(EffectId, delegate(CEffect eff)
													{
														if (null == eff)
														{
															return;
														}

														if (null != EquipmentGameObject && null != BaseObject && null != BaseObject.Unit)
														{
															// Effects attach to the child named "Weapon_Dummy"
															// if the model has one, and otherwise to the
															// equipment object itself.
															Transform Dummy = EquipmentGameObject.transform.Find("Weapon_Dummy");
															if (null == Dummy)
															{
																Dummy = EquipmentGameObject.transform;
															}

															if (null != BaseObject.EquipItemInfo && null != BaseObject.EquipItemInfo[Type])
															{
																if (null != BaseObject.EquipItemInfo[Type].EnhanceEff)
																{
																	BaseObject.EquipItemInfo[Type].EnhanceEff.EffectEnd(false);
																	BaseObject.EquipItemInfo[Type].EnhanceEff = null;
																}
																// After reparenting, the local transform is reset so
																// the effect sits exactly on the attach point at
																// unit scale.
																eff.transform.position = Dummy.position;
																eff.transform.parent = Dummy;
																eff.transform.localScale = Vector3.one;
																eff.transform.localPosition = Vector3.zero;
																eff.transform.localRotation = Quaternion.identity;
																// The layer is copied to the effect and its children
																// so it renders with the same camera setup as the
																// weapon.
																eff.gameObject.layer = Dummy.gameObject.layer;
																GlobalUtill.SetChildLayer(eff.transform, Dummy.gameObject.layer);

																BaseObject.EquipItemInfo[Type].EnhanceEff = eff;
																eff.Play();
															}
															else
															{
																Debug.LogWarning("SetEnhanceItemEffect Unit==null or Unit.gameObject.activeSelf==false");
																eff.EffectEnd(false);
															}
														}
														else
														{
															eff.EffectEnd(false);
														}
													});
		}
	}

	/// <summary>
	/// Item를 사용할떄 착용 가능한지나, Network유무 등을 리턴
	/// </summary>
	/// <param name="Item"></param>
	/// <returns></returns>
	public bool TryItemUse(CItem Item, EITEM_EQUIP EquipPos, ushort Amount = 0)
	{
		// Checks run in order and stop at the first failure; only the level, class, slot, room and
		// place checks show a popup, while network lock, missing item or definition and a locked
		// item fail silently.
		if (Global.NetworkMgr.IsNetLock(ENET_LOCK.ITEM))
		{
			return false;
		}

		if (null == Item)
		{
			return false;
		}

		if (!Item.ItemDef.HasValue)
		{
			return false;
		}

		if (Item.IsLock())
		{
			return false;
		}

		// A stopped-item state on the hero and an active group cooldown both block use before any
		// definition limits are considered.
		if (Global.HERO.ObjectState.IsItemStop)
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(System.Math.Abs((short)(-1605))));
			return false;
		}

		if (IsItemGroupCoolTime(Item.ItemDef.Value.GroupId))
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(System.Math.Abs((short)(-1606))));
			return false;
		}

		// A zero Class, MinLev or MaxLev in the limit entry means that limit is not applied.
		if (Item.ItemLimit.HasValue)
		{
			if (Item.ItemLimit.Value.Class > 0)
			{
				if (Item.ItemLimit.Value.Class != Global.HERO.ObjectInfo.m_Class)
				{
					Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(System.Math.Abs((short)(-1604))));
					return false;
				}
			}

			if (Item.ItemLimit.Value.MinLev > 0)
			{
				if (Global.HERO.ObjectInfo.m_Lev < Item.ItemLimit.Value.MinLev)
				{
					Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(System.Math.Abs((short)(-1625))));
					return false;
				}
			}

			if (Item.ItemLimit.Value.MaxLev > 0)
			{
				if (Global.HERO.ObjectInfo.m_Lev > Item.ItemLimit.Value.MaxLev)
				{
					//  Max 제한 안내 메시지 추가
					Global.NoticeMgr.AddPopUpNotice(string.Format(IGlobal.DataMgr.GetInterFaceText(699), IGlobal.DataMgr.GetNameText(Item.ItemDef.Value.NameId), Item.ItemLimit.Value.MaxLev));
					return false;
				}
			}

			// Passing item_invalid skips the slot match, which is how ItemUse calls this; UseEquip
			// passes the item's own equip slot.
			if (EquipPos < EITEM_EQUIP.item_invalid)
			{
				if (Item.ItemLimit.Value.Equip != (ushort)EquipPos)
				{
					Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(System.Math.Abs((short)(-1604))));
					return false;
				}
			}
		}

		// A non-zero Amount means that many free inventory slots are required; the default 0 skips
		// the check.
		if (0 < Amount)
		{
			if (EmptySlotCount_Inven() < Amount)
			{
				Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(System.Math.Abs((short)(-1603))));
				return false;
			}
		}

		// 돌아가기 및 특정 아이템 사용제한 검증
		if ((ushort)EITEM_TYPE.ITEM_TYPE_ITEM_BUFF == Item.ItemDef.Value.Type)
		{
			if (Item.ItemDef.Value.SubType == (ushort)EITEM_SUBTYPE.etc_boot)
			{
				if (Global.InDungeonMgr.IsInDun)
				{
					Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(738));
					return false;	// 던전 중에는 돌아가기 불가
				}
			}
		}

		// 자연회복력 증가 버프 관련 체크
		if ((ushort)EITEM_TYPE.ITEM_TYPE_ITEM_ETC == Item.ItemDef.Value.Type)
		{
			if (Item.ItemDef.Value.SubType == (ushort)EITEM_SUBTYPE.bool_hprplus)
			{
				if (Global.InDungeonMgr.IsInDun)
				{
					SIndunDEF? InDunDef = IGlobal.DataMgr.GetIndunDef(Global.InDungeonMgr.InDunFieldId);
					if (InDunDef.HasValue)
					{
						if ((InDunDef.Value.Attrib & 2048u) > 0)
						{
							Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(System.Math.Abs((short)(-1635))));
							return false;	// 투기장에서 투기장 보상 효과인 자연회복력 증가 물약 사용 금지
						}
					}
				}

				if (Global.ObjectMgr.IsCharacterMonster((ushort)Item.ItemDef.Value.Value))
				{
					Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(797));
					return false;	// 몬스터는 인벤지움 효과 사용 금지
				}
			}
		}

		return true;
	}

	/// <summary>
	/// 아이템 상자 사용시 필요한 메모리량 리턴
	/// </summary>
	/// <param name="Item"></param>
	/// <returns></returns>
	public ushort TryItemBoxUseCount(CItem Item)
	{
		// Returns how many inventory slots opening the box may need: one per run of consecutive
		// box entries with the same GroupId, counting only entries whose Type is 0. Item must not
		// be null.
		if (!Item.ItemDef.HasValue)
		{
			return 0;
		}

		List<SItemBox> ItemBoxList = IGlobal.DataMgr.GetItemBox(Item.ItemDef.Value.Id);
		if (null == ItemBoxList)
		{
			return 0;
		}
		// Starts at -1 so the first counted entry always opens a new group.
		int LastGroupId = -1;
		ushort SlotCount = 0;
		for (int i = 0; i < ItemBoxList.Count; i++)
		{
			SItemBox NewBoxItem = ItemBoxList[i];
			if (0 != NewBoxItem.Type)
			{
				continue;
			}
			// Group ids that return after a different group are counted again: GroupIds 1, 1, 2, 1
			// give 3.
			if (NewBoxItem.GroupId != LastGroupId)
			{
				LastGroupId = NewBoxItem.GroupId;
				SlotCount++;
			}
		}
		return SlotCount;
	}

	/// <summary>
	/// Dispatches on item Type after the common use checks. Equipment toggles equipped state,
	/// consumables send a use request with a count that depends on subtype, and boxes first need
	/// room for their contents. Types not listed return false.
	/// </summary>
	public bool ItemUse(ushort SlotPos, ushort Count, bool bNotic = true)
	{
		CItem Item = FindItem(SlotPos);
		if (null == Item)
		{
			return false;
		}

		// item_invalid skips the slot match here; UseEquip repeats the checks with the real equip
		// slot.
		if (!TryItemUse(Item, EITEM_EQUIP.item_invalid, 0))
		{
			return false;
		}
		string strUseMsg = string.Format(IGlobal.DataMgr.GetInterFaceText(427), IGlobal.DataMgr.GetNameText(Item.ItemDef.Value.NameId));	// 아이템 사용
		bool bSet = false;
		switch ((EITEM_TYPE)Item.ItemDef.Value.Type)
		{
			case EITEM_TYPE.ITEM_TYPE_ARMOR:
			case EITEM_TYPE.ITEM_TYPE_ITEM_EQUIP:
			case EITEM_TYPE.ITEM_TYPE_ITEM_WING:
			case EITEM_TYPE.ITEM_TYPE_COSTUME:
				// The message is chosen from the item's current slot, which the request has not
				// changed yet: an equipped item gets the unequip text and any other gets the equip
				// text.
				if (Item.ItemLimit.Value.Equip < (ushort)EITEM_EQUIP.item_invalid)
				{
					bSet = UseEquip(Item);
					if (Item.m_SlotPos < Def.SLOT_RANGE_EQUIPMENT)
					{
						strUseMsg = string.Format(IGlobal.DataMgr.GetInterFaceText(439), IGlobal.DataMgr.GetNameText(Item.ItemDef.Value.NameId));	// 아이템 착용해제
					}
					else
					{
						strUseMsg = string.Format(IGlobal.DataMgr.GetInterFaceText(426), IGlobal.DataMgr.GetNameText(Item.ItemDef.Value.NameId));	// 아이템 장착
					}
					if (null != strUseMsg && bSet && bNotic)
					{
						Global.NoticeMgr.AddPopUpNotice(strUseMsg);
					}
				}
				break;
			case EITEM_TYPE.ITEM_TYPE_ITEM_ETC:
				if (Item.ItemDef.Value.SubType == (ushort)EITEM_SUBTYPE.etc_hp)
				{
					if (null != Global.HERO)
					{
						CBaseObjectStatus Status = Global.HERO.ObjectStatus;

						if (null != Status)
						{
							// Use is refused only when both HP and MP are full; either one being
							// below maximum allows it.
							if (Status.m_HP >= Status.m_MaxHP && Status.m_MP >= Status.m_MaxMP)
							{
								bSet = false;
								if (bNotic)
								{
									Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(235));	// HP가 가득차있습니다.
								}
							}
							else
							{
								bSet = UseItem(Item, 1);		// Potion은 1개만 사용
							}
						}
					}
				}
				else if (Item.ItemDef.Value.SubType == (ushort)EITEM_SUBTYPE.etc_potion)
				{
					if (null != Global.HERO)
					{
						if (Global.HERO.ObjectState.IsTransform)
						{
							bSet = false;
							if (bNotic)
							{
								Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(289));	// 현재 사용할 수 없는 아이템입니다.
							}
						}
						else
						{
							bSet = UseItem(Item, 1);		//  Portion은 1개만 사용
						}
					}
				}
				else if (Item.ItemDef.Value.SubType == (ushort)EITEM_SUBTYPE.etc_ticket ||
					Item.ItemDef.Value.SubType == (ushort)EITEM_SUBTYPE.etc_exp)
				{
					bSet = UseItem(Item, Count);     //  Ticket은 Count 만큼  사용
				}
				else
				{
					bSet = UseItem(Item, 1);		//  그밖에 아이템은 1개만 사용
				}
				break;
			case EITEM_TYPE.ITEM_TYPE_BOX:
				// The box is refused when TryItemBoxUseCount exceeds the free inventory slots.
				if (Global.ItemMgr.TryItemBoxUseCount(Item) > Global.ItemMgr.EmptySlotCount_Inven())
				{
					Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(System.Math.Abs((short)(-1603))));
					return false;
				}
				bSet = UseBoxItem(Item, Count);
				break;
		}
		return bSet;
	}



	/// <summary>
	/// Sends a use request only for items in the inventory range with no item network lock; the
	/// result is true either way, so ItemUse reports success even when no request went out.
	/// </summary>
	private bool UseItem(CItem Item, ushort Count)
	{
		if (Item.m_SlotPos >= Def.SLOT_INDEX_RANGE_INVEN &&
			Item.m_SlotPos < Def.SLOT_INDEX_RANGE_PET &&
			!Global.NetworkMgr.IsNetLock(ENET_LOCK.ITEM))
		{
			// The lock is set before the request is sent.
			Item.SetLock(true);

			Global.NetworkMgr.ReqUseItem(Item.m_SlotPos, Count);
		}

		return true;
	}

	/// <summary>
	/// Same guard and lock as UseItem but requests a count of 0.
	/// </summary>
	private bool TryNetItemUse(CItem Item)
	{
		if (Item.m_SlotPos >= Def.SLOT_INDEX_RANGE_INVEN &&
			Item.m_SlotPos < Def.SLOT_INDEX_RANGE_PET &&
			!Global.NetworkMgr.IsNetLock(ENET_LOCK.ITEM))
		{
			Item.SetLock(true);

			Global.NetworkMgr.ReqUseItem(Item.m_SlotPos, 0);
		}

		return true;
	}

	/// <summary>
	/// Rejects non-box items; otherwise it behaves like UseItem but sends the box request with the
	/// given amount.
	/// </summary>
	public bool UseBoxItem(CItem Item, ushort Amount)
	{
		if ((ushort)EITEM_TYPE.ITEM_TYPE_BOX != Item.ItemDef.Value.Type)
		{
			return false;
		}

		if (Item.m_SlotPos >= Def.SLOT_INDEX_RANGE_INVEN &&
			Item.m_SlotPos < Def.SLOT_INDEX_RANGE_PET &&
			!Global.NetworkMgr.IsNetLock(ENET_LOCK.ITEM))
		{
			Item.SetLock(true);

			Global.NetworkMgr.ReqUseBoxItem(Item.m_SlotPos, Amount);
		}

		return true;
	}

	/// <summary>
	/// 아이템 장착해제
	/// </summary>
	/// <param name="Item"></param>
	/// <returns></returns>
	public bool UseEquip(CItem Item)
	{
		// Runs TryItemUse with the item's own equip slot, so an item whose limit names another
		// slot fails here.
		if (!TryItemUse(Item, (EITEM_EQUIP)Item.ItemLimit.Value.Equip, 0))
		{
			return false;
		}

		if (Item.m_SlotPos < Def.SLOT_RANGE_EQUIPMENT)
		{
			ushort EmptySlot;
			bool IsEmpty = false;
			// Slot 30 unequips into the pet range, and other equipment slots unequip into the
			// inventory; with no free target slot the request is refused with a popup.
			if (30 == Item.m_SlotPos)
			{
				IsEmpty = EmptySlot_Pet(out EmptySlot);
			}
			else
			{
				IsEmpty = EmptySlot_Inven(out EmptySlot);
			}
			if (!IsEmpty)
			{
				Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(System.Math.Abs((short)(-1603))));
				return false;
			}

			// The request moves from the equipment slot to the free slot.
			if (!Global.NetworkMgr.IsNetLock(ENET_LOCK.ITEM))
			{
				Global.NetworkMgr.ReqEquipItem(Item.m_SlotPos, EmptySlot);
			}
		}
		else
		{
			// For an inventory item the target is the equipment slot numbered by its limit's Equip
			// value, used directly as an index into the slot array; whatever is equipped there is
			// locked as well.
			CItem EquipItem = FindItem(Item.ItemLimit.Value.Equip);
			if (null != EquipItem)
			{
				EquipItem.SetLock(true);
			}
			if (!Global.NetworkMgr.IsNetLock(ENET_LOCK.ITEM))
			{
				Global.NetworkMgr.ReqEquipItem(Item.ItemLimit.Value.Equip, Item.m_SlotPos);
			}
		}

		// The item is locked even when the network lock prevented the request from being sent.
		Item.SetLock(true);
		return true;
	}

	/// <summary>
	/// 아이템 버리기
	/// </summary>
	/// <param name="SlotPos"></param>
	/// <returns></returns>
	public bool ItemRemove(ushort SlotPos)
	{
		// Resolves the slot and delegates to the item overload; an empty slot returns false.
		CItem Item = FindItem(SlotPos);
		if (null == Item)
		{
			return false;
		}

		return ItemRemove(Item);
	}

	/// <summary>
	/// 아이템 버리기
	/// </summary>
	/// <param name="Item"></param>
	/// <returns></returns>
	public bool ItemRemove(CItem Item)
	{
		// Uses the IsNetLock overload without a lock kind, unlike the use paths, which check only
		// the item lock.
		if (Global.NetworkMgr.IsNetLock())
		{
			return false;
		}

		if (null == Item)
		{
			return false;
		}

		if (Item.IsLock())
		{
			return false;
		}

		// Locks the item before sending the removal request, and a locked item is rejected above,
		// so a second call before the reply does nothing.
		Item.SetLock(true);

		Global.NetworkMgr.ReqRemoveItem(Item.m_SlotPos);

		return true;
	}
	#endregion

	#region  Map Drop Item
	/// <summary>
	/// Ends each drop's effect before the map is cleared.
	/// </summary>
	public void ClearDropItem()
	{
		foreach (var itempair in m_DropItem)
		{
			CEffect ItemObj = itempair.Value.Value.ItemObject;
			if (null != ItemObj)
			{
				ItemObj.EffectEnd(false);
			}
		}
		m_DropItem.Clear();
	}

	/// <summary>
	/// Maps a property type and id to the drop object id from the matching definition table; an
	/// unknown type or a missing definition returns 0, which AddDropItem treats as nothing to
	/// spawn.
	/// </summary>
	public uint SelectDropObjectId(EPROPERTY_TYPE Type, ushort ItemId)
	{
		uint DropObjId = 0;

		switch (Type)
		{
			case EPROPERTY_TYPE.EPROPERTY_TYPE_ITEM:
				{
					SItemDEF? ItemDef = IGlobal.DataMgr.GetItemDef(ItemId);
					if (!ItemDef.HasValue)
					{
						return DropObjId;
					}
					DropObjId = ItemDef.Value.DropObjId;
				}
				break;
			case EPROPERTY_TYPE.EPROPERTY_TYPE_POINT:
				{
					SPointDEF? PointDef = IGlobal.DataMgr.GetPointDef((EPOINT_TYPE)ItemId);
					if (!PointDef.HasValue)
					{
						return DropObjId;
					}
					DropObjId = PointDef.Value.DropObjId;
				}
				break;
			case EPROPERTY_TYPE.EPROPERTY_TYPE_BOOTY:
				{
					SBootyDEF? BootyDef = IGlobal.DataMgr.GetBootyDef(ItemId);
					if (!BootyDef.HasValue)
					{
						return DropObjId;
					}
					DropObjId = BootyDef.Value.DropObjId;
				}
				break;
			default:
				break;
		}

		return DropObjId;
	}

	/// <summary>
	/// Spawns a drop that flies from the monster's position to a random point around it. Without a
	/// monster the start and end points are the same and the arc height is 1.
	/// </summary>
	public void AddDropItem(CMonster Monster, uint Id, ushort Type, ushort ItemId, int Amount, Vector3 Pos, uint LifeTime)
	{
		float DiffH = 1.0f;
		Vector3 StartPos = Pos;

		if (null != Monster)
		{
			// Picks a random whole-degree angle and turns it into an XZ offset scaled from the
			// monster's radius.
			float radian = UnityEngine.Random.Range(0, 360) * Mathf.Deg2Rad;
			Vector2 Vt;
			Vt.x = Vt.y = Monster.ObjectRadius();
			Vt.x = Vt.magnitude * Mathf.Cos(radian);
			Vt.y = Vt.magnitude * Mathf.Sin(radian);

			StartPos.x = StartPos.x + Vt.x;
			StartPos.z = StartPos.z + Vt.y;

			// The arc height is taken from the monster's height.
			DiffH = Monster.GetHeight();
		}

		// Pos is passed as the start and the offset point as the destination, so the drop leaves
		// the monster's position.
		AddDropItem(Id, Type, ItemId, Amount, Pos, StartPos, DiffH, LifeTime);
	}

	/// <summary>
	/// Replaces any drop with the same id, then creates the drop object asynchronously. The map
	/// entry, the timeout hook and the pickup callback are all set up inside the creation callback.
	/// </summary>
	public void AddDropItem(uint Id, ushort Type, ushort ItemId, int Amount, Vector3 StartPos, Vector3 DestPos, float Height, uint LifeTime)
	{
		DeleteDropItem(Id);

		uint DropObjId = SelectDropObjectId((EPROPERTY_TYPE)Type, ItemId);
		if (0 != DropObjId)
		{
			// The start point is snapped onto the navigation mesh before the effect is created
			// there.
			CPathFinder.SnapPointToCell(ref Global.NaviMap.m_NaviMesh, ref StartPos);

			Global.EffectMgr.CreateEffect(DropObjId, StartPos, delegate(CEffect eff)
																{
																	SDropItem DropItem;
																	if (null == eff)
																	{
																		Debug.LogWarning("AddDropItem eff=null drop_id=" + DropObjId);
																		return;
																	}
																	// The effect's lifetime bounds how long the drop
																	// stays.
																	eff.m_LifeTime = LifeTime;
																	eff.Play();

																	DropItem.Id = Id;
																	DropItem.ItemObject = eff;
																	DropItem.Type = Type;
																	DropItem.ItemId = ItemId;
																	DropItem.Amount = Amount;

																	if (null != DropItem.ItemObject)
																	{
																		DropItem.ItemObject.transform.localRotation = Quaternion.LookRotation(Vector3.back);
																		DropItem.ItemObject.transform.parent = DropParents();
																		// When the effect ends, DropTimeOut receives the
																		// drop id and removes the map entry.
																		DropItem.ItemObject.SetEffectEndCallBack(DropTimeOut, DropItem.Id);

																		CDropObject MoveObject = DropItem.ItemObject.GetComponent<CDropObject>();
																		// The callback handed to CDropObject.Init requests
																		// the pickup and removes the drop locally.
																		MoveObject.Init(StartPos, DestPos,
																						delegate
																						{
																							CEffect E = MoveObject.gameObject.GetComponent<CEffect>();
																							if (null != E)
																							{
																								E.Play();
																								// The drop is looked up again by the id stored with
																								// the effect, so a drop already removed does
																								// nothing.
																								SDropItem? Item = Global.ItemMgr.GetDropItem((uint)E.GetCallBackRtn());

																								if (Item.HasValue)
																								{
																									// For Type 0 the inventory needs room (a stack that
																									// can take the amount or an empty slot); otherwise a
																									// popup is shown and the collider is re-enabled so
																									// the drop can be tried again.
																									if (0 == DropItem.Type)
																									{
																										ushort EmptySlot;
																										if (!EmptySlot_Inven(Item.Value.ItemId, (uint)Item.Value.Amount, out EmptySlot))
																										{
																											Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(System.Math.Abs((short)(-1603))));
																											MoveObject.EnableCollider(true);
																											return;
																										}
																									}
																									// The pickup request is sent first, then the local
																									// drop and its effect are removed without waiting
																									// for a reply.
																									Global.NetworkMgr.ReqPickItem((uint)DropItem.Id);
																									Global.ItemMgr.DeleteDropItem((uint)DropItem.Id);
																								}
																							}
																						}
																		);
																		// Starts the move from start to destination using
																		// the given arc height.
																		MoveObject.Move(Height);
																	}
																	else
																	{
																		Debug.LogWarning("eff==null");
																	}
																	// Add throws if the id is already present; the
																	// DeleteDropItem call at the start removes an
																	// earlier entry with the same id.
																	m_DropItem.Add(DropItem.Id, DropItem);
																});
		}
		else
		{
			Debug.LogWarning("DropObjId == 0");
		}
	}

	/// <summary>
	/// CallBackRtn must be a boxed uint; the cast throws for any other type. Only the map entry is
	/// removed, since the effect has already ended.
	/// </summary>
	public void DropTimeOut(object CallBackRtn)
	{
		uint Id = (uint)CallBackRtn;

		if (m_DropItem.ContainsKey(Id))
		{
			m_DropItem.Remove(Id);
		}
	}

	/// <summary>
	/// Ends the drop's effect and removes its entry; unknown ids are ignored.
	/// </summary>
	public void DeleteDropItem(uint Id)
	{
		if (m_DropItem.ContainsKey(Id))
		{
			if (null != m_DropItem[Id].Value.ItemObject)
			{
				m_DropItem[Id].Value.ItemObject.EffectEnd(false);
			}
			m_DropItem.Remove(Id);
		}
	}

	/// <summary>
	/// Returns null for an unknown id, including drops whose effect is still being created.
	/// </summary>
	public SDropItem? GetDropItem(uint Id)
	{
		if (m_DropItem.ContainsKey(Id))
		{
			return m_DropItem[Id];
		}

		return null;
	}

	/// <summary>
	/// Creates the parent object once and marks it DontDestroyOnLoad so drops stay grouped across
	/// scene changes.
	/// </summary>
	private Transform DropParents()
	{
		if (null == m_DropItemParent)
		{
			GameObject root = new GameObject("DropItem");
			UnityEngine.Object.DontDestroyOnLoad(root);
			m_DropItemParent = root.transform;
		}
		return m_DropItemParent;
	}
	#endregion

	// 아이템 사용 잠금 설정
	public void SetLockItem(ushort SlotPos, bool bLock)
	{
		// Any slot at or above Def.SLOT_RANGE_TOTAL means every slot: passing that value locks or
		// unlocks all occupied slots.
		if (SlotPos >= Def.SLOT_RANGE_TOTAL)
		{
			for (ushort i = 0; i < Def.SLOT_RANGE_TOTAL; i++)
			{
				if (null != m_Items[i])
				{
					m_Items[i].SetLock(bLock, true);
				}
			}
		}
		else
		{
			if (null != m_Items[SlotPos])
			{
				m_Items[SlotPos].SetLock(bLock, true);
			}
		}
	}

	/// <summary>
	/// Starts a cooldown for a whole item group and pushes it to every inventory item of that
	/// group. A GroupId of 0 or a non-positive CoolTime does nothing.
	/// </summary>
	public void SetItemCoolTimeGroup(ushort ItemDefID, ushort GroupId, float CoolTime)
	{
		// Group 0 stands for no group, so it never gets a cooldown entry.
		if (0 == GroupId || 0 >= CoolTime)
		{
			return;
		}

		SGroupCoolTime GroupCoolTime, NewGroupCoolTime = new SGroupCoolTime();
		// An existing entry keeps its original ItemDefId; only the times change. With Time.time
		// 100 and CoolTime 5 the window becomes 100 to 105.
		if (m_GroupCoolTime.ContainsKey(GroupId))
		{
			GroupCoolTime = m_GroupCoolTime[GroupId].Value;
			GroupCoolTime.StartCoolTime = Time.time;
			GroupCoolTime.EndCoolTime = GroupCoolTime.StartCoolTime + CoolTime;
			m_GroupCoolTime[GroupId] = GroupCoolTime;
		}
		else
		{
			NewGroupCoolTime.GroupId = GroupId;
			NewGroupCoolTime.ItemDefId = ItemDefID;
			NewGroupCoolTime.StartCoolTime = Time.time;
			NewGroupCoolTime.EndCoolTime = NewGroupCoolTime.StartCoolTime + CoolTime;
			m_GroupCoolTime.Add(GroupId, NewGroupCoolTime);
		}

		// Set CoolTime Group
		for (ushort i = Def.SLOT_INDEX_RANGE_INVEN; i < Def.SLOT_INDEX_RANGE_PET; i++)
		{
			// Pet slots are not included in this loop.
			if (null != m_Items[i])
			{
				if (m_Items[i].ItemDef.Value.GroupId == GroupId)
				{
					m_Items[i].SetCoolTime(CoolTime);
				}
			}
		}
	}

	/// <summary>
	/// Returns the stored start and end times even when the cooldown has already expired; the out
	/// values are 0 when the group has no entry.
	/// </summary>
	public bool GetItemGroupCoolTime(ushort GroupId, out float StartCoolTime, out float EndCoolTime)
	{
		StartCoolTime = 0.0f;
		EndCoolTime = 0.0f;

		if (m_GroupCoolTime.ContainsKey(GroupId))
		{
			StartCoolTime = m_GroupCoolTime[GroupId].Value.StartCoolTime;
			EndCoolTime = m_GroupCoolTime[GroupId].Value.EndCoolTime;
			return true;
		}

		return false;
	}

	/// <summary>
	/// The end time is inclusive: a group ending at 105 still blocks use at exactly 105.
	/// </summary>
	public bool IsItemGroupCoolTime(ushort GroupId)
	{
		if (m_GroupCoolTime.ContainsKey(GroupId))
		{
			if (m_GroupCoolTime[GroupId].Value.EndCoolTime >= Time.time)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// 아이템 타입으로 Equip 검색
	/// </summary>
	/// <param name="ItemDef"> 아이템 정의 </param>
	/// <param name="Type"> 아이템 타입 </param>
	/// <param name="SubType"> 아이템 서브타입 </param>
	/// <returns></returns>
	public static bool CompItemType(SItemDEF? ItemDef, EITEM_TYPE Type, EITEM_SUBTYPE SubType)
	{
		if (ItemDef.HasValue)
		{
			// ITEM_SUBTYPE_UNKNOWN works as a wildcard, so only the Type has to match; any other
			// subtype must match together with the Type.
			if (EITEM_SUBTYPE.ITEM_SUBTYPE_UNKNOWN == SubType)
			{
				if (ItemDef.Value.Type == (ushort)Type)
				{
					return true;
				}

				return false;
			}
			else
			{
				if (ItemDef.Value.Type == (ushort)Type && ItemDef.Value.SubType == (ushort)SubType)
				{
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// 각 클래스의 무기류만 착용 유무 체크
	/// </summary>
	/// <param name="BaseObject"></param>
	/// <param name="Weapon"></param>
	/// <returns></returns>
	public bool IsEquipWeapon(CBaseObject BaseObject, ushort Weapon)
	{
		// Monsters and NPCs always fail this check.
		if (null == BaseObject)
		{
			return false;
		}

		if (EOBJECT_TYPE.MONSTER == BaseObject.GetObjectType() ||
			EOBJECT_TYPE.NPC == BaseObject.GetObjectType())
		{
			return false;
		}

		// Weapon is a requirement mask: 0 means no requirement and returns true. 8 or more accepts
		// any equip-type item in the weapon slots; otherwise bits 1, 2 and 4 accept weapon
		// subtypes 1, 2 and 3, so 5 accepts subtype 1 or 3.
		if (0 < Weapon)
		{
			for (ushort i = System.Convert.ToUInt16(EITEM_EQUIP.ITEM_EQUIP_RWEAPON); i <= System.Convert.ToUInt16(EITEM_EQUIP.ITEM_EQUIP_LWEAPON); i++)
			{
				EITEM_EQUIP Equip = (EITEM_EQUIP)i;
				if (null != BaseObject.EquipItemInfo[Equip])
				{
					if (Weapon >= 8)
					{
						//  무기류 검사
						if (CItemManager.CompItemType(BaseObject.EquipItemInfo[Equip].Def, EITEM_TYPE.ITEM_TYPE_ITEM_EQUIP, EITEM_SUBTYPE.ITEM_SUBTYPE_UNKNOWN))
						{
							return true;
						}
					}
					else
					{
						//  Class Weapon 검사
						if (0 != (Weapon & 1))
						{
							if (CItemManager.CompItemType(BaseObject.EquipItemInfo[Equip].Def, EITEM_TYPE.ITEM_TYPE_ITEM_EQUIP, EITEM_SUBTYPE.item_equip_weapon1))
							{
								return true;
							}
						}
						if (0 != (Weapon & 2))
						{
							if (CItemManager.CompItemType(BaseObject.EquipItemInfo[Equip].Def, EITEM_TYPE.ITEM_TYPE_ITEM_EQUIP, EITEM_SUBTYPE.item_equip_weapon2))
							{
								return true;
							}
						}
						if (0 != (Weapon & 4))
						{
							if (CItemManager.CompItemType(BaseObject.EquipItemInfo[Equip].Def, EITEM_TYPE.ITEM_TYPE_ITEM_EQUIP, EITEM_SUBTYPE.item_equip_weapon3))
							{
								return true;
							}
						}
					}
				}
			}

			return false;
		}

		// Reached only when Weapon is 0.
		return true;
	}

	/// <summary>
	/// 주무기, 보조 무기 착용 여부 체크
	/// </summary>
	/// <param name="BaseObject"></param>
	/// <returns></returns>
	public bool IsEquipWeapon(CBaseObject BaseObject)
	{
		if (null == BaseObject)
		{
			return false;
		}

		if (EOBJECT_TYPE.MONSTER == BaseObject.GetObjectType() ||
			EOBJECT_TYPE.NPC == BaseObject.GetObjectType())
		{
			return false;
		}

		if (null == BaseObject.EquipItemInfo)
		{
			return false;
		}

		// True as soon as any slot from the right-weapon slot through the left-weapon slot holds
		// an item, whatever that item is.
		for (ushort i = Convert.ToUInt16(EITEM_EQUIP.ITEM_EQUIP_RWEAPON); i <= Convert.ToUInt16(EITEM_EQUIP.ITEM_EQUIP_LWEAPON); i++)
		{
			EITEM_EQUIP Equip = (EITEM_EQUIP)i;
			if (null != BaseObject.EquipItemInfo[Equip])
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Same as the plain weapon check but over the costume weapon slot range.
	/// </summary>
	public bool IsEquipCostumeWeapon(CBaseObject BaseObject)
	{
		if (null == BaseObject)
		{
			return false;
		}

		if (EOBJECT_TYPE.MONSTER == BaseObject.GetObjectType() ||
			EOBJECT_TYPE.NPC == BaseObject.GetObjectType())
		{
			return false;
		}

		for (ushort i = (ushort)EITEM_EQUIP.ITEM_EQUIP_COSTUME_RWEAPON; i <= (ushort)EITEM_EQUIP.ITEM_EQUIP_COSTUME_LWEAPON; i++)
		{
			EITEM_EQUIP Equip = (EITEM_EQUIP)i;
			if (null != BaseObject.EquipItemInfo[Equip])
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// 서브 레벨 툴팁 유무 검사
	/// </summary>
	/// <param name="Item"></param>
	/// <returns></returns>
	public bool IsTrySubGrade(SItemDEF? Def)
	{
		if (!Def.HasValue)
		{
			return false;
		}
		// Only grades 2 and 3 qualify for a sub-grade tooltip.
		if (3 != Def.Value.Grade &&
			2 != Def.Value.Grade)
		{
			return false;
		}

		// Armor and equip items qualify; wings qualify unless they are item_wing1; every other
		// type does not.
		switch ((EITEM_TYPE)Def.Value.Type)
		{
			case EITEM_TYPE.ITEM_TYPE_ARMOR:
				return true;
			case EITEM_TYPE.ITEM_TYPE_ITEM_EQUIP:
				return true;
			case EITEM_TYPE.ITEM_TYPE_ITEM_WING:
				if ((ushort)EITEM_SUBTYPE.item_wing1 != Def.Value.SubType)
				{
					return true;
				}
				break;
			default:
				break;
		}
		return false;
	}

	/// <summary>
	/// Levels 1 to 5 select fixed atlas sprites and show the sprite; any other level hides it. Def
	/// is only checked for presence.
	/// </summary>
	public void SetSubGradeSprite(SItemDEF? Def, byte Lev, UISprite Sprite)
	{
		if (null == Sprite)
		{
			return;
		}
		if (!Def.HasValue)
		{
			return;
		}

		bool Set = true;
		switch (Lev)
		{
			case 1: IGlobal.DataMgr.SetAtlasSprite(170, Sprite);
				break;
			case 2: IGlobal.DataMgr.SetAtlasSprite(171, Sprite);
				break;
			case 3: IGlobal.DataMgr.SetAtlasSprite(172, Sprite);
				break;
			case 4: IGlobal.DataMgr.SetAtlasSprite(173, Sprite);
				break;
			case 5: IGlobal.DataMgr.SetAtlasSprite(174, Sprite);
				break;
			default: Set = false;
				break;
		}
		// The active state is changed only when it differs, so a repeat call causes no state
		// change.
		if (Set)
		{
			if (!Sprite.gameObject.activeSelf)
			{
				Sprite.gameObject.SetActive(true);
			}
		}
		else
		{
			if (Sprite.gameObject.activeSelf)
			{
				Sprite.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Spacial 툴팁 유무 검사
	/// </summary>
	/// <param name="Item"></param>
	/// <returns></returns>
	public bool IsTrySpecialView(SItemDEF? Def)
	{
		if (!Def.HasValue)
		{
			return false;
		}
		// A box qualifies only when its definition's Value is positive; other types never do.
		if (0 >= Def.Value.Value)
		{
			return false;
		}

		SItemDEF ItemDef = Def.Value;
		switch ((EITEM_TYPE)ItemDef.Type)
		{
			case EITEM_TYPE.ITEM_TYPE_BOX:
				{
					return true;
				}
			default:
				{
					return false;
				}
		}
	}

	/// <summary>
	/// 장착 부위에 따른 enum 타입 반환
	/// </summary>
	/// <param name="Type"></param>
	/// <returns></returns>
	public ECHAR_PARTS GetCharParts(EITEM_EQUIP Type)
	{
		// Normal and costume slots for the same body area map to the same part; unlisted slots
		// return NONE, which EquipItem treats as not hair.
		switch (Type)
		{
			case EITEM_EQUIP.ITEM_EQUIP_HEAD:
			case EITEM_EQUIP.ITEM_EQUIP_COSTUME_HEAD:
				return ECHAR_PARTS.hair;
			case EITEM_EQUIP.ITEM_EQUIP_BODY:
			case EITEM_EQUIP.ITEM_EQUIP_COSTUME_BODY:
				return ECHAR_PARTS.body;
			case EITEM_EQUIP.ITEM_EQUIP_RWEAPON:
			case EITEM_EQUIP.ITEM_EQUIP_COSTUME_RWEAPON:
				return ECHAR_PARTS.R_Weapon_Dummy;
			case EITEM_EQUIP.ITEM_EQUIP_LWEAPON:
			case EITEM_EQUIP.ITEM_EQUIP_COSTUME_LWEAPON:
				return ECHAR_PARTS.L_Weapon_Dummy;
			case EITEM_EQUIP.ITEM_EQUIP_FOOT:
			case EITEM_EQUIP.ITEM_EQUIP_COSTUME_FOOT:
				return ECHAR_PARTS.foot;
			case EITEM_EQUIP.ITEM_EQUIP_HAND:
			case EITEM_EQUIP.ITEM_EQUIP_COSTUME_HAND:
				return ECHAR_PARTS.hand;
			default:
				break;
		}
		return ECHAR_PARTS.NONE;
	}

	/// <summary>
	/// 아이템 능력치 계산 (Fixed Value)
	/// </summary>
	/// <param name="Type"></param>
	/// <param name="ItemAbility"></param>
	/// <param name="EnhancedAbility"></param>
	/// <param name="ReforgeType"></param>
	/// <param name="ReforgeCoefficient"></param>
	/// <param name="ReforgeAbility"></param>
	/// <returns></returns>
	public float Calculate_ItemAllAbility(EITEMABILITY_TYPE Type, Dictionary<EITEMABILITY_TYPE, float> ItemAbility,
		Dictionary<EITEMABILITY_TYPE, float> EnhancedAbility, EITEM_REFORGE_TYPE ReforgeType,
		Dictionary<EITEMABILITY_TYPE, float> ReforgeAbility, Dictionary<EITEMABILITY_TYPE, float> PolishingAbility, Dictionary<EITEMABILITY_TYPE, float> CraftAbility)
	{
		// The sum of base, enhancement, polishing, reforge and craft values for one ability. A
		// missing key in any dictionary that is not null throws KeyNotFoundException.
		float LevAbility = ItemAbility != null ? ItemAbility[Type] : 0;
		// The dictionary overload is called with the enhancement table as base and the item table
		// as list: item ATK 100, enhanced ATK_R 10 and enhanced ATK 5 give 100 × 0.1 + 5 = 15.
		float EnhancedAbilityValue = Calculate_Ability(Type, EnhancedAbility, ItemAbility);
		float ItemPolishingAbility = PolishingAbility != null ? PolishingAbility[Type] : 0;
		float ItemCraftAbility = CraftAbility != null ? CraftAbility[Type] : 0;

		float ReforgeAbilityValue = 0.0f;
		// 기본 능력치만큼(리포지 수치 제외) 리포지 수치 와 곱해서 리포지 능력치 구함
		switch (ReforgeType)
		{
			case EITEM_REFORGE_TYPE.EITEM_REFORGE_TYPE_REFORGE:
				{
					// Reforge scales the base plus enhancement: with that 115, reforge ATK_R 20
					// and ATK 3 give 115 × 0.2 + 3 = 26.
					ReforgeAbilityValue = Calculate_Ability(Type, ReforgeAbility, LevAbility + EnhancedAbilityValue);
				}
				break;
			case EITEM_REFORGE_TYPE.EITEM_REFORGE_TYPE_POLISHING:
				{
					// Polishing-type reforge is scaled from the polishing table instead of from
					// the base value.
					ReforgeAbilityValue = Calculate_Ability(Type, ReforgeAbility, PolishingAbility);
				}
				break;
		}

		// With every optional table null, only the item table contributes, which is how the
		// definition-only gear score uses this.
		return LevAbility + EnhancedAbilityValue + ItemPolishingAbility + ReforgeAbilityValue + ItemCraftAbility;
	}

	/// <summary>
	/// 아이템 리포지, 강화 등 옵션 계산시 계산값이 Def값을 초과하는지 비교해 리턴 함수
	/// </summary>
	/// <param name="Type"> 능력치 분류 </param>
	/// <param name="AbilityBase"> 아이템 Def 참조 값 </param>
	/// <param name="AbilityList"> 비교할 강화 또는 리포지 값 </param>
	/// <returns> Def값 초과 시 강화 또는 리포지 값 대입</returns>
	public float Calculate_Ability(EITEMABILITY_TYPE Type, Dictionary<EITEMABILITY_TYPE, float> AbilityBase,
		Dictionary<EITEMABILITY_TYPE, float> AbilityList)
	{
		// Either table being null yields 0. For a listed ability, the list's value is scaled by
		// the base table's matching _R percentage and the base table's flat value is added.
		if (null != AbilityBase && null != AbilityList)
		{
			float Rtn = 0.0f;
			switch (Type)
			{
				case EITEMABILITY_TYPE.EITEMABILITY_TYPE_ATK:
					Rtn = AbilityList[Type] * (AbilityBase[EITEMABILITY_TYPE.EITEMABILITY_TYPE_ATK_R] / 100.0f) + AbilityBase[Type];
					break;
				case EITEMABILITY_TYPE.EITEMABILITY_TYPE_MATK:
					Rtn = AbilityList[Type] * (AbilityBase[EITEMABILITY_TYPE.EITEMABILITY_TYPE_MATK_R] / 100.0f) + AbilityBase[Type];
					break;
				case EITEMABILITY_TYPE.EITEMABILITY_TYPE_DEF:
					Rtn = AbilityList[Type] * (AbilityBase[EITEMABILITY_TYPE.EITEMABILITY_TYPE_DEF_R] / 100.0f) + AbilityBase[Type];
					break;
				case EITEMABILITY_TYPE.EITEMABILITY_TYPE_MAGIC_RESIST:
					Rtn = AbilityList[Type] * (AbilityBase[EITEMABILITY_TYPE.EITEMABILITY_TYPE_MATK_R] / 100.0f) + AbilityBase[Type];
					break;
				case EITEMABILITY_TYPE.EITEMABILITY_TYPE_CRIPER:
					Rtn = AbilityList[Type] * (AbilityBase[EITEMABILITY_TYPE.EITEMABILITY_TYPE_CRIPER_R] / 100.0f) + AbilityBase[Type];
					break;
				case EITEMABILITY_TYPE.EITEMABILITY_TYPE_HIT:
					Rtn = AbilityList[Type] * (AbilityBase[EITEMABILITY_TYPE.EITEMABILITY_TYPE_HIT_R] / 100.0f) + AbilityBase[Type];
					break;
				case EITEMABILITY_TYPE.EITEMABILITY_TYPE_ATK_MATK:
					Rtn = AbilityList[Type] * (AbilityBase[EITEMABILITY_TYPE.EITEMABILITY_TYPE_ATK_MATK_R] / 100.0f) + AbilityBase[Type];
					break;
				case EITEMABILITY_TYPE.EITEMABILITY_TYPE_DEF_MAGIC_RESIST:
					Rtn = AbilityList[Type] * (AbilityBase[EITEMABILITY_TYPE.EITEMABILITY_TYPE_DEF_MAGIC_RESIST_R] / 100.0f) + AbilityBase[Type];
					break;
				default:
					// Abilities without a rate entry are scaled by their own value in AbilityBase
					// as a percentage, and a zero in the list short-circuits to 0.
					Rtn = 0 != AbilityList[Type] ? AbilityList[Type] * (AbilityBase[Type] / 100.0f) : 0;
					break;
			}
			return Rtn;
		}

		return 0;
	}

	/// <summary>
	/// 리포지 능력치 계산
	/// </summary>
	/// <param name="Type"></param>
	/// <param name="AbilityBase"></param>
	/// <param name="AbilityList"></param>
	/// <returns></returns>
	public float Calculate_Ability(EITEMABILITY_TYPE Type, Dictionary<EITEMABILITY_TYPE, float> AbilityBase,
		float Ability)
	{
		// Scalar version of the overload above: the given value takes the place of
		// AbilityList[Type]; a null table yields 0.
		if (null != AbilityBase)
		{
			switch (Type)
			{
				case EITEMABILITY_TYPE.EITEMABILITY_TYPE_ATK:
					// For ATK with input 115, ATK_R 20 and ATK 3 the result is 115 × 0.2 + 3 = 26.
					Ability = Ability * (AbilityBase[EITEMABILITY_TYPE.EITEMABILITY_TYPE_ATK_R] / 100.0f) + AbilityBase[Type];
					break;
				case EITEMABILITY_TYPE.EITEMABILITY_TYPE_MATK:
					Ability = Ability * (AbilityBase[EITEMABILITY_TYPE.EITEMABILITY_TYPE_MATK_R] / 100.0f) + AbilityBase[Type];
					break;
				case EITEMABILITY_TYPE.EITEMABILITY_TYPE_DEF:
					Ability = Ability * (AbilityBase[EITEMABILITY_TYPE.EITEMABILITY_TYPE_DEF_R] / 100.0f) + AbilityBase[Type];
					break;
				case EITEMABILITY_TYPE.EITEMABILITY_TYPE_MAGIC_RESIST:
					Ability = Ability * (AbilityBase[EITEMABILITY_TYPE.EITEMABILITY_TYPE_MATK_R] / 100.0f) + AbilityBase[Type];
					break;
				case EITEMABILITY_TYPE.EITEMABILITY_TYPE_CRIPER:
					Ability = Ability * (AbilityBase[EITEMABILITY_TYPE.EITEMABILITY_TYPE_CRIPER_R] / 100.0f) + AbilityBase[Type];
					break;
				case EITEMABILITY_TYPE.EITEMABILITY_TYPE_HIT:
					Ability = Ability * (AbilityBase[EITEMABILITY_TYPE.EITEMABILITY_TYPE_HIT_R] / 100.0f) + AbilityBase[Type];
					break;
				case EITEMABILITY_TYPE.EITEMABILITY_TYPE_ATK_MATK:
					Ability = Ability * (AbilityBase[EITEMABILITY_TYPE.EITEMABILITY_TYPE_ATK_MATK_R] / 100.0f) + AbilityBase[Type];
					break;
				case EITEMABILITY_TYPE.EITEMABILITY_TYPE_DEF_MAGIC_RESIST:
					Ability = Ability * (AbilityBase[EITEMABILITY_TYPE.EITEMABILITY_TYPE_DEF_MAGIC_RESIST_R] / 100.0f) + AbilityBase[Type];
					break;
				default:
					// Unlisted abilities treat the base table's value as a percentage of the
					// input: 50 with a table value of 10 gives 5.
					Ability = 0 != Ability ? Ability * (AbilityBase[Type] / 100.0f) : 0;
					break;
			}
			return Ability;
		}

		return 0;
	}

	/// <summary>
	/// 아이템 점수 계산
	/// </summary>
	/// <param name="Item"> 아이템 포인터 </param>
	/// <param name="ItemOwner"> 장착주체 정보 </param>
	/// <returns></returns>
	public float Calculate_ItemGearscore(CItem Item, SItemOwner? ItemOwner)
	{
		if (null == Item)
		{
			return 0;
		}

		// Combined-attack and combined-defense values are added to both their physical and magical
		// parts before weighting.
		float PercentdRAP = Item.GetItemAllAbility(EITEMABILITY_TYPE.EITEMABILITY_TYPE_ATK_MATK);
		float PercentdRAV = Item.GetItemAllAbility(EITEMABILITY_TYPE.EITEMABILITY_TYPE_DEF_MAGIC_RESIST);

		float PAF = Item.GetItemAllAbility(EITEMABILITY_TYPE.EITEMABILITY_TYPE_ATK) + PercentdRAP;
		float MAF = Item.GetItemAllAbility(EITEMABILITY_TYPE.EITEMABILITY_TYPE_MATK) + PercentdRAP;
		float PDEF = Item.GetItemAllAbility(EITEMABILITY_TYPE.EITEMABILITY_TYPE_DEF) + PercentdRAV;
		float MDEF = Item.GetItemAllAbility(EITEMABILITY_TYPE.EITEMABILITY_TYPE_MAGIC_RESIST) + PercentdRAV;
		float STR = Item.GetItemAllAbility(EITEMABILITY_TYPE.EITEMABILITY_TYPE_STR);
		float INT = Item.GetItemAllAbility(EITEMABILITY_TYPE.EITEMABILITY_TYPE_INT);
		float PIERATK = Item.GetItemAllAbility(EITEMABILITY_TYPE.EITEMABILITY_TYPE_CRIPER);
		float PIERDEF = Item.GetItemAllAbility(EITEMABILITY_TYPE.EITEMABILITY_TYPE_AVOID);
		float EXPRATE = Item.GetItemAllAbility(EITEMABILITY_TYPE.EITEMABILITY_TYPE_EXPRATE);

		// The abilities are read before this check, yet a missing owner or level entry still
		// yields 0.
		if (!ItemOwner.HasValue)
		{
			return 0;
		}
		SCharacterLevDEF? LevDef = IGlobal.DataMgr.GetCharacterClassLevDEF(ItemOwner.Value.Class, ItemOwner.Value.Level);

		if (!LevDef.HasValue)
		{
			return 0;
		}
		// Weighted sum using per-class, per-level factors for attack. With PAF 100, factor 2, PDEF
		// + MDEF 20 and STR 4 and all else 0, the score is 200 + 30 + 20 = 250.
		return ((PIERATK * 0.8f) + (PAF * LevDef.Value.PhyScoreFactor + MAF * LevDef.Value.MagScoreFactor)
				+ ((PDEF + MDEF) * 1.5f) + (INT * 5.0f) + (STR * 5.0f) + (PIERDEF * 2.5f) + (EXPRATE * 100.0f));
	}

	/// <summary>
	/// 아이템 기본 능력치 기준 점수 계산
	/// </summary>
	/// <param name="Item"> 아이템 포인터 </param>
	/// <param name="ItemOwner"> 장착주체 정보 </param>
	/// <returns></returns>
	public float Calculate_ItemGearscore_Default(CItem Item, SItemOwner? ItemOwner)
	{
		if (null == Item)
		{
			return 0;
		}

		// Same formula as Calculate_ItemGearscore, but using the item's default ability values.
		float PercentdRAP = Item.GetItemAllAbility_Default(EITEMABILITY_TYPE.EITEMABILITY_TYPE_ATK_MATK);
		float PercentdRAV = Item.GetItemAllAbility_Default(EITEMABILITY_TYPE.EITEMABILITY_TYPE_DEF_MAGIC_RESIST);

		float PAF = Item.GetItemAllAbility_Default(EITEMABILITY_TYPE.EITEMABILITY_TYPE_ATK) + PercentdRAP;
		float MAF = Item.GetItemAllAbility_Default(EITEMABILITY_TYPE.EITEMABILITY_TYPE_MATK) + PercentdRAP;
		float PDEF = Item.GetItemAllAbility_Default(EITEMABILITY_TYPE.EITEMABILITY_TYPE_DEF) + PercentdRAV;
		float MDEF = Item.GetItemAllAbility_Default(EITEMABILITY_TYPE.EITEMABILITY_TYPE_MAGIC_RESIST) + PercentdRAV;
		float STR = Item.GetItemAllAbility_Default(EITEMABILITY_TYPE.EITEMABILITY_TYPE_STR);
		float INT = Item.GetItemAllAbility_Default(EITEMABILITY_TYPE.EITEMABILITY_TYPE_INT);
		float PIERATK = Item.GetItemAllAbility_Default(EITEMABILITY_TYPE.EITEMABILITY_TYPE_CRIPER);
		float PIERDEF = Item.GetItemAllAbility_Default(EITEMABILITY_TYPE.EITEMABILITY_TYPE_AVOID);
		float EXPRATE = Item.GetItemAllAbility_Default(EITEMABILITY_TYPE.EITEMABILITY_TYPE_EXPRATE);

		if (!ItemOwner.HasValue)
		{
			return 0;
		}
		SCharacterLevDEF? LevDef = IGlobal.DataMgr.GetCharacterClassLevDEF(ItemOwner.Value.Class, ItemOwner.Value.Level);
		if (!LevDef.HasValue)
		{
			return 0;
		}
		return ((PIERATK * 0.8f) + (PAF * LevDef.Value.PhyScoreFactor + MAF * LevDef.Value.MagScoreFactor)
				+ ((PDEF + MDEF) * 1.5f) + (INT * 5.0f) + (STR * 5.0f) + (PIERDEF * 2.5f) + (EXPRATE * 100.0f));
	}

	/// <summary>
	/// 아이템 Def 참조 기어스코어 계산
	/// </summary>
	/// <param name="ItemDef"> 아이템 정의 </param>
	/// <param name="ItemOwner"> 장착주체 정보 </param>
	/// <returns></returns>
	public float Calculate_ItemGearscore(SItemDEF? ItemDef, SItemOwner? ItemOwner)
	{
		if (!ItemDef.HasValue)
		{
			return 0;
		}

		// A definition whose ability id has no table yields 0.
		Dictionary<EITEMABILITY_TYPE, float> ItemAbility = IGlobal.DataMgr.GetItemAbilitybyDic(ItemDef.Value.AbilityId);
		if (null == ItemAbility)
		{
			return 0;
		}
		EITEM_REFORGE_TYPE ReforgeType = EITEM_REFORGE_TYPE.EITEM_REFORGE_TYPE_REFORGE;
		// All optional tables are null, so each term reduces to the definition's base ability
		// value.
		float PercentdRAP = Calculate_ItemAllAbility(EITEMABILITY_TYPE.EITEMABILITY_TYPE_ATK_MATK, ItemAbility, null, ReforgeType, null, null, null);
		float PercentdRAV = Calculate_ItemAllAbility(EITEMABILITY_TYPE.EITEMABILITY_TYPE_DEF_MAGIC_RESIST, ItemAbility, null, ReforgeType, null, null, null);

		float PAF = Calculate_ItemAllAbility(EITEMABILITY_TYPE.EITEMABILITY_TYPE_ATK, ItemAbility, null, ReforgeType, null, null, null) + PercentdRAP;
		float MAF = Calculate_ItemAllAbility(EITEMABILITY_TYPE.EITEMABILITY_TYPE_MATK, ItemAbility, null, ReforgeType, null, null, null) + PercentdRAP;
		float PDEF = Calculate_ItemAllAbility(EITEMABILITY_TYPE.EITEMABILITY_TYPE_DEF, ItemAbility, null, ReforgeType, null, null, null) + PercentdRAV;
		float MDEF = Calculate_ItemAllAbility(EITEMABILITY_TYPE.EITEMABILITY_TYPE_MAGIC_RESIST, ItemAbility, null, ReforgeType, null, null, null) + PercentdRAV;
		float STR = Calculate_ItemAllAbility(EITEMABILITY_TYPE.EITEMABILITY_TYPE_STR, ItemAbility, null, ReforgeType, null, null, null);
		float INT = Calculate_ItemAllAbility(EITEMABILITY_TYPE.EITEMABILITY_TYPE_INT, ItemAbility, null, ReforgeType, null, null, null);
		float PIERATK = Calculate_ItemAllAbility(EITEMABILITY_TYPE.EITEMABILITY_TYPE_CRIPER, ItemAbility, null, ReforgeType, null, null, null);
		float PIERDEF = Calculate_ItemAllAbility(EITEMABILITY_TYPE.EITEMABILITY_TYPE_AVOID, ItemAbility, null, ReforgeType, null, null, null);
		float EXPRATE = Calculate_ItemAllAbility(EITEMABILITY_TYPE.EITEMABILITY_TYPE_EXPRATE, ItemAbility, null, ReforgeType, null, null, null);

		if (!ItemOwner.HasValue)
		{
			return 0;
		}
		SCharacterLevDEF? LevDef = IGlobal.DataMgr.GetCharacterClassLevDEF(ItemOwner.Value.Class, ItemOwner.Value.Level);
		if (!LevDef.HasValue)
		{
			return 0;
		}
		return ((PIERATK * 0.8f) + (PAF * LevDef.Value.PhyScoreFactor + MAF * LevDef.Value.MagScoreFactor)
				+ ((PDEF + MDEF) * 1.5f) + (INT * 5.0f) + (STR * 5.0f) + (PIERDEF * 2.5f) + (EXPRATE * 100.0f));
	}

	#region  Wing Equip
	public void EquipWing(CBaseObject BaseObject, uint ModelId, bool bAsync, bool bVisible)
	{
		if (null == BaseObject)
		{
			return;
		}

		// 파일 유무 체크
		SModelFileList? FileList = IGlobal.DataMgr.GetModelFileList(ModelId);
		// A model with no file list entry is not equipped.
		if (!FileList.HasValue)
		{
			return;
		}

		// Parts 유무 체크
		bool IsParts = false;
		// The gender lookup decides whether base parts are used, in the same way as EquipItem.
		IsParts = IGlobal.DataMgr.GetModelBasePartsActive(ModelId, (ECHARACTER_GENDER)BaseObject.ObjectInfo.m_Gender);

		BaseObject.WingEquip(IsParts, bAsync, bVisible);
	}

	/// <summary>
	/// Removes the wing from the object; a null object is ignored.
	/// </summary>
	public void UnEquipWing(CBaseObject BaseObject)
	{
		if (null == BaseObject)
		{
			return;
		}

		BaseObject.WingRemoveEquip(false, false);
	}
	#endregion

	/// <summary>
	/// 아이템 등급에 따른 문자열 반환
	/// </summary>
	/// <param name="Grade"></param>
	/// <returns></returns>
	private string SetItemGrade(EITEM_GRADE Grade)
	{
		uint NameKey = 0;

		// Only the four listed grades have display text; any other grade gives an empty string.
		switch (Grade)
		{
			case EITEM_GRADE.EITEM_GRADE_COMMON:
				NameKey = 480;
				break;
			case EITEM_GRADE.EITEM_GRADE_MAGIC:
				NameKey = 481;
				break;
			case EITEM_GRADE.ITEM_GRADE_RARE:
				NameKey = 482;
				break;
			case EITEM_GRADE.ITEM_GRADE_UNIQUE:
				NameKey = 483;
				break;
			default:
				return string.Empty;
		}

		return IGlobal.DataMgr.GetInterFaceText(NameKey);
	}

	/// <summary>
	/// 아이템 툴팁을 텍스트로만 심플하게 만들어 보여주는 함수
	/// </summary>
	/// <param name="Def"></param>
	public void ShowSimpleToolTip(SItemDEF? Def, bool bIcon = false, float Time = 0.0f)
	{
		// Builds a plain-text tooltip line by line from the definition; Def must have a value
		// because Def.Value is read unchecked.
		StringBuilder SB = new StringBuilder();

		// 아이템 명
		SB.AppendFormat("{0}", IGlobal.DataMgr.GetNameText(Def.Value.NameId));
		// In NGUI markup, "[-]" ends a color the name text may have opened.
		SB.AppendFormat("[-]");
		SB.AppendLine();

		// 아이템 타입
		SB.AppendFormat("{0} : {1}", IGlobal.DataMgr.GetInterFaceText(499), IGlobal.DataMgr.GetInterFaceText((uint)(120000 + Def.Value.SubType)));

		// 아이템 Grade
		if (Def.Value.Type <= (ushort)EITEM_TYPE.ITEM_TYPE_ITEM_WING)
		{
			// The grade appears only for types up to ITEM_TYPE_ITEM_WING; the type text id is
			// 120000 plus SubType, so SubType 5 reads text 120005.
			SB.AppendFormat("   [#{0}[FFFFFF]]", SetItemGrade((EITEM_GRADE)Def.Value.Grade));
		}

		SB.AppendLine();

		// 착용제한 표시
		SItemLimit? Limit = IGlobal.DataMgr.GetItemLimit(Def.Value.LimitId);
		if (Limit.HasValue)
		{
			//Class
			if (0 != Limit.Value.Class)
			{
				// The class name id is 10000 plus 100 per class value, so class 2 reads name
				// 10200.
				SB.AppendFormat("{0} : {1}", IGlobal.DataMgr.GetInterFaceText(11), IGlobal.DataMgr.GetNameText((uint)(10000 + (100 * Limit.Value.Class))));
				SB.AppendLine();
			}

			//Level
			if (0 != Limit.Value.MinLev && 0 == Limit.Value.MaxLev)
			{
				SB.AppendFormat("{0} : {1}", IGlobal.DataMgr.GetInterFaceText(200), Limit.Value.MinLev);
				SB.AppendLine();
			}
			else if (0 == Limit.Value.MinLev && 0 != Limit.Value.MaxLev)
			{
				SB.AppendFormat("{0} : ~ {1}", IGlobal.DataMgr.GetInterFaceText(200), Limit.Value.MaxLev);
				SB.AppendLine();
			}
			else if (0 != Limit.Value.MinLev && 0 != Limit.Value.MaxLev)
			{
				SB.AppendFormat("{0} : {1} ~ {2}", IGlobal.DataMgr.GetInterFaceText(200), Limit.Value.MinLev, Limit.Value.MaxLev);
				SB.AppendLine();
			}
		}

		// Tool Tip Text
		SB.AppendFormat(IGlobal.DataMgr.GetGameText(Def.Value.ToolTipId));

		// The tooltip text is passed to AppendFormat as the format string, so braces inside it are
		// parsed as format items.
		if (0 != Def.Value.SubToolTipId)
		{
			SB.AppendLine();
			SB.AppendFormat(IGlobal.DataMgr.GetGameText(Def.Value.SubToolTipId));
		}

		// The icon variant shows Def's icon; a Time of 0 picks the Show overload without a time
		// argument.
		if (bIcon)
		{
			if (0.0f != Time)
			{
				CGameToolTip.Show(SB.ToString(), Def.Value.IconId, Time);
			}
			else
			{
				CGameToolTip.Show(SB.ToString(), Def.Value.IconId, true);
			}
		}
		else
		{
			if (0.0f != Time)
			{
				CGameToolTip.Show(SB.ToString(), Time, true);
			}
			else
			{
				CGameToolTip.Show(SB.ToString(), true);
			}
		}
	}

	/// <summary>
	/// Item Def 가 null이 아닐 경우 아이템 툴팁을 만들어주는 함수, Navi에서 호출됨
	/// </summary>
	/// <param name="Def"></param>
	public void ShowToolTipDef(SItemDEF? Def, bool bCloseCollider = false, int Depth = 0)
	{
		// Fills the owner from the hero's class and level and delegates, so stats are shown for
		// the local character.
		SItemOwner ItemOwner;
		ItemOwner.Class = (ECHARACTER_CLASS)Global.HERO.ObjectInfo.m_Class;
		ItemOwner.Level = Global.HERO.ObjectInfo.m_Lev;

		ShowToolTipDef(Def, ItemOwner, bCloseCollider, Depth);
	}

	/// <summary>
	/// 아이템 소유자가 올바르게 설정되어 있는 경우 사용, Navi에서 호출됨
	/// </summary>
	/// <param name="Def"></param>
	/// <param name="ItemOwner"></param>
	public void ShowToolTipDef(SItemDEF? Def, SItemOwner? ItemOwner, bool bCloseCollider = false, int Depth = 0)
	{
		CItemInfoWindow ItemInfoWindow = Global.WindowMgr.GetDynamicWindow<CItemInfoWindow>(EWINDOW_ID.ItemInfoWindow);
		if (null != ItemInfoWindow)
		{
			if (!ItemInfoWindow.IsActive())
			{
				ItemInfoWindow.SetActiveWindow(true);
			}

			// A Depth of 0 leaves the window's current depth.
			if (0 != Depth)
			{
				ItemInfoWindow.SetDepth(Depth);
			}
			ItemInfoWindow.SetItemToolTip(Def, ItemOwner, CItemInfoWindow.EType.Center, bCloseCollider);
		}
	}

	/// <summary>
	/// 아이템 툴팁을 만들어주는 함수로 Window에서 대부분 이 함수 호출
	/// </summary>
	/// <param name="Item"></param>
	/// <param name="Type"></param>
	public void ShowToolTip(CItem Item, EITEM_TOOL_TIP_TYPE Type, bool bCloseCollider = false, int Depth = 0)
	{
		// Uses the hero as owner, as the definition overload does.
		SItemOwner ItemOwner;
		ItemOwner.Class = (ECHARACTER_CLASS)Global.HERO.ObjectInfo.m_Class;
		ItemOwner.Level = Global.HERO.ObjectInfo.m_Lev;

		ShowToolTip(Item, ItemOwner, Type, bCloseCollider, Depth);
	}

	/// <summary>
	/// 아이템 착용대상이 다른 경우에 해당하며 속도등 잡템에도 사용 가능합니다, 주로 NPC 가 장착하고 있는 아이템에 사용
	/// </summary>
	/// <param name="Item"></param>
	/// <param name="ItemOwner"></param>
	/// <param name="Type"></param>
	public void ShowToolTip(CItem Item, SItemOwner? ItemOwner, EITEM_TOOL_TIP_TYPE Type, bool bCloseCollider = false, int Depth = 0)
	{
		// Opens the item info window if needed and hands it the item with an explicit owner.
		CItemInfoWindow ItemInfoWindow = Global.WindowMgr.GetDynamicWindow<CItemInfoWindow>(EWINDOW_ID.ItemInfoWindow);
		if (null != ItemInfoWindow)
		{
			if (!ItemInfoWindow.IsActive())
			{
				ItemInfoWindow.SetActiveWindow(true);
			}

			if (0 != Depth)
			{
				ItemInfoWindow.SetDepth(Depth);
			}
			ItemInfoWindow.SetItemToolTip(Item, ItemOwner, Type, bCloseCollider);
		}
	}

	/// <summary>
	/// 상세창이 어떤 방식으로 작동하는지에 따라 툴팁이 Hide되는 시점을 정해놓은, Navi에서 호출됨
	/// </summary>
	/// <param name="Item"></param>
	/// <param name="Type"></param>
	public void ShowToolTipView(CItem Item, CItemInfoWindow.EType Type, bool bCloseCollider = false, int Depth = 0)
	{
		// Uses the hero as owner and delegates to the owner overload.
		SItemOwner ItemOwner;
		ItemOwner.Class = (ECHARACTER_CLASS)Global.HERO.ObjectInfo.m_Class;
		ItemOwner.Level = Global.HERO.ObjectInfo.m_Lev;

		ShowToolTipView(Item, ItemOwner, Type, bCloseCollider, Depth);
	}

	/// <summary>
	/// Same flow as ShowToolTip but calls SetItemToolTipView with a window type.
	/// </summary>
	public void ShowToolTipView(CItem Item, SItemOwner? ItemOwner, CItemInfoWindow.EType Type, bool bCloseCollider = false, int Depth = 0)
	{
		CItemInfoWindow ItemInfoWindow = Global.WindowMgr.GetDynamicWindow<CItemInfoWindow>(EWINDOW_ID.ItemInfoWindow);
		if (null != ItemInfoWindow)
		{
			if (!ItemInfoWindow.IsActive())
			{
				ItemInfoWindow.SetActiveWindow(true);
			}

			if (0 != Depth)
			{
				ItemInfoWindow.SetDepth(Depth);
			}
			ItemInfoWindow.SetItemToolTipView(Item, ItemOwner, Type, bCloseCollider);
		}
	}

	/// <summary>
	/// 툴팁 윈도우 비활성화
	/// </summary>
	public void HideToolTip()
	{
		// Closes the info window only when it is currently active.
		CItemInfoWindow ItemInfoWindow = Global.WindowMgr.GetActiveWindow<CItemInfoWindow>(EWINDOW_ID.ItemInfoWindow);
		if (null != ItemInfoWindow)
		{
			ItemInfoWindow.Close();
		}
	}

	/// <summary>
	/// 캐시패키지 구입을 위하여 구매하는 아이템들의 공간을 체크하는 부분
	/// iCashProductID : 캐쉬프로덕트 인덱스
	/// </summary>
	/// <param name="iCashProductID"></param>
	/// <returns></returns>
	public bool CheckInvenforCashShop(ushort iCashProductID)
	{
		// Fails without a popup when the product or its item list is missing; otherwise the list
		// check below decides.
		SCashProduct? CashProductData = IGlobal.DataMgr.GetCashProduct(iCashProductID);
		if (!CashProductData.HasValue)
		{
			return false;
		}

		List<SCashProductitemList> ProductItemData = IGlobal.DataMgr.GetCashProductItemList(iCashProductID);
		if (null == ProductItemData)
		{
			return false;
		}

		// 캐쉬패키지 구매 처리에서 꾸러미안에 상품들로 인해 생기는 꽉참 문제 및 메모리 체크시 용량을 넘어서는 경우 처리
		return CheckInvenforCashShop(ProductItemData);
	}

	/// <summary>
	/// 캐시패키지 구입을 위하여(ProductItemData) 구매하는 아이템들의 공간을 체크하는 부분
	/// </summary>
	/// <param name="ProductItemData"></param>
	/// <returns></returns>
	public bool CheckInvenforCashShop(List<SCashProductitemList> ProductItemData)
	{
		// Each entry with Type 0 is checked on its own against the current inventory; earlier
		// entries are not counted as already placed.
		ushort NeedSpace = 0;

		for (int i = 0; i < ProductItemData.Count; i++)
		{
			if (ProductItemData[i].Type == (ushort)0)	//아이템 Type
			{
				ushort EmptySlot;
				// An entry adds to NeedSpace only when it can neither join a stack nor find any
				// empty slot.
				if (!EmptySlot_Inven(ProductItemData[i].Id, (uint)ProductItemData[i].Amount, out EmptySlot))
				{
					NeedSpace++;
				}
			}
		}

		// Fails with a popup when more slots are needed than are free.
		if (NeedSpace > Global.ItemMgr.EmptySlotCount_Inven())
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(System.Math.Abs((short)(-1603))));
			return false;
		}

		return true;
	}

	/// <summary>
	/// Applies a box opening result. Each item slot is set to its new count, points to their new
	/// balance and booty is added, and gains are collected into a message box. A consumed item's
	/// name and amount become the box title, and a flagged item can trigger a particle effect
	/// before the box.
	/// </summary>
	public void Net_GetBoxItem(PacketDataDef.ITEM_INFO[] ItemInfo, PacketDataDef.POINT_INFO[] PointInfo, PacketDataDef.BOOTY_INFO[] BootyInfo, bool bShowMagBox = true, bool bShowNotic = true, bool bBoxEff = true)
	{
		string ShowMagBoxText;
		CMsgItemBoxDataMake ItemBoxData = new CMsgItemBoxDataMake();
		int BlankCount = 0;
		uint BlankNameId = 0;
		bool IsParticle = false;

		if (null != ItemInfo)
		{
			SItemDEF? Def = null;
			for (int i = 0; i < ItemInfo.Length; i++)
			{
				short Amount = 0;
				// A known slot gets a delta against its current count; for 5 held and 3 reported,
				// Amount is -2.
				CItem NewItem = Global.ItemMgr.FindItem(ItemInfo[i].Pos);
				if (null != NewItem)
				{
					Def = NewItem.ItemDef;
					// The difference is cast to short, so gaps beyond the short range wrap.
					Amount = (short)(ItemInfo[i].Amount - NewItem.GetItemCount());
					if (0 < ItemInfo[i].Amount)
					{
						NewItem.SetItemCount((uint)ItemInfo[i].Amount);
					}
					else
					{
						// A reported count of 0 or less deletes the slot; Def was read before the
						// deletion, so it still names the removed item.
						Global.ItemMgr.DeletItem(ItemInfo[i].Idx, ItemInfo[i].Pos);
						Global.ItemMgr.HideToolTip();
					}
				}
				else
				{
					// An empty slot means the whole reported amount is new.
					Amount = ItemInfo[i].Amount;
					NewItem = Global.ItemMgr.CreatItem(ItemInfo[i]);
					Def = (null != NewItem) ? NewItem.ItemDef : null;
				}
				// Only positive deltas produce a notice and a box entry; the last item of the list
				// gets the final notice flag.
				if (0 < Amount && null != NewItem)		// 들어가는 부분 Notic & UpdateBox
				{
					if (bShowNotic)
					{
						Global.NoticeMgr.AddMsgNotice_Item(NewItem.ItemDef, (ushort)Amount, NewItem.m_SlotPos, (i == ItemInfo.Length - 1) ? true : false);
					}

					ItemBoxData.Insert(EMSGITEMBOX_TYPE.EMSGITEMBOX_TYPE_ITEM, (ushort)ItemInfo[i].ItemId, Amount, NewItem.GetReforgeLev());
				}
				else if (0 > Amount)
				{
					// A decrease records the consumed item's name and count; when several items
					// decrease, the last one in the list wins.
					if (Def.HasValue)
					{
						BlankNameId = Def.Value.NameId;
						BlankCount = Mathf.Abs(Amount);

						SItemDEF value = Def.Value;
						// The particle is used only when bit 128 of the definition's Attrib is set
						// and bBoxEff is true.
						if (0 != (value.Attrib & 128u))
						{
							IsParticle = (bBoxEff) ? true : false;
						}
					}
				}
			}

			// Windows are refreshed once after all item changes.
			Global.ItemMgr.UIReset();
		}

		if (null != PointInfo)		// 들어가는 부분 Notic & UpdateBox
		{
			for (int i = 0; i < PointInfo.Length; i++)
			{
				// The gain is the new balance minus the held balance, read before the balance is
				// overwritten.
				long value = PointInfo[i].Balance - Global.HERO.Money.GetCurrency((EPOINT_TYPE)PointInfo[i].Type);
				Global.HERO.Money.SetCurrency((EPOINT_TYPE)PointInfo[i].Type, PointInfo[i].Balance);

				if (0 < value)
				{
					ItemBoxData.Insert(EMSGITEMBOX_TYPE.EMSGITEMBOX_TYPE_POINT, PointInfo[i].Type, value, 0);
				}
			}
		}

		if (null != BootyInfo)		// 들어가는 부분 Notic & UpdateBox
		{
			for (int i = 0; i < BootyInfo.Length; i++)
			{
				// NoticBootyCount runs before AddBooty; its positive result is what gets listed.
				int value = Global.BootyMgr.NoticBootyCount(BootyInfo[i], bShowNotic);
				Global.BootyMgr.AddBooty(BootyInfo[i]);

				if (0 < value)
				{
					ItemBoxData.Insert(EMSGITEMBOX_TYPE.EMSGITEMBOX_TYPE_BOOTY, BootyInfo[i].BootyId, value, 0);
				}
			}
		}


		// A recorded consumed item chooses the formatted title with its name and count; otherwise
		// a fixed text is used.
		if (0 != BlankNameId)
		{
			ShowMagBoxText = string.Format(IGlobal.DataMgr.GetInterFaceText(778), IGlobal.DataMgr.GetNameText(BlankNameId), BlankCount);
		}
		else
		{
			ShowMagBoxText = IGlobal.DataMgr.GetInterFaceText(468);
		}

		// The parent is the active hero menu window, which may be null.
		CWindow Parent = Global.WindowMgr.GetActiveWindow<CWindow>(EWINDOW_ID.HeroMenuWindow);
		if (bShowMagBox)
		{
			// With the particle, the box is created inside the effect's completion callback
			// instead of at once.
			if (IsParticle)
			{
				Global.WindowMgr.CreateMsgItemBoxEffect(Parent, EMsgItemBoxEffectType.NONE, delegate
				{
					Global.WindowMgr.CreateMsgItemBox(ShowMagBoxText, Parent, ItemBoxData.Get());
				});
			}
			else
			{
				Global.WindowMgr.CreateMsgItemBox(ShowMagBoxText, Parent, ItemBoxData.Get());
			}
		}
	}

	/// <summary>
	/// Applies received items and points like Net_GetBoxItem, without booty, consumed-item titles
	/// or particles; the caller supplies the box text.
	/// </summary>
	public void Net_GetItem(PacketDataDef.ITEM_INFO[] ItemInfo, PacketDataDef.POINT_INFO[] PointInfo, bool bShowNotic, bool bShowMagBox, string ShowMagBoxText)
	{
		// Nothing is done when both arrays are null.
		if (null == ItemInfo && null == PointInfo)
		{
			return;
		}

		CMsgItemBoxDataMake ItemBoxData = new CMsgItemBoxDataMake();

		if (null != ItemInfo)
		{
			for (int i = 0; i < ItemInfo.Length; i++)
			{
				short Amount = 0;
				CItem NewItem = Global.ItemMgr.FindItem(ItemInfo[i].Pos);
				if (null != NewItem)
				{
					// Same delta rule as Net_GetBoxItem: the new count minus the held count, cast
					// to short.
					Amount = (short)(ItemInfo[i].Amount - NewItem.GetItemCount());
					if (0 < ItemInfo[i].Amount)
					{
						NewItem.SetItemCount((uint)ItemInfo[i].Amount);
					}
					else
					{
						Global.ItemMgr.DeletItem(ItemInfo[i].Idx, ItemInfo[i].Pos);
						Global.ItemMgr.HideToolTip();
					}
				}
				else
				{
					Amount = ItemInfo[i].Amount;
					NewItem = Global.ItemMgr.CreatItem(ItemInfo[i]);
				}

				if (0 < Amount && null != NewItem)		// 들어가는 부분 Notic & UpdateBox
				{
					if (bShowNotic)
					{
						Global.NoticeMgr.AddMsgNotice_Item(NewItem.ItemDef, (ushort)Amount, NewItem.m_SlotPos, (i == ItemInfo.Length - 1) ? true : false);
					}

					ItemBoxData.Insert(EMSGITEMBOX_TYPE.EMSGITEMBOX_TYPE_ITEM, (ushort)ItemInfo[i].ItemId, Amount, NewItem.GetReforgeLev());
				}
			}

			Global.ItemMgr.UIReset();
		}

		if (null != PointInfo)		// 들어가는 부분 Notic & UpdateBox
		{
			for (int i = 0; i < PointInfo.Length; i++)
			{
				long value = PointInfo[i].Balance - Global.HERO.Money.GetCurrency((EPOINT_TYPE)PointInfo[i].Type);
				Global.HERO.Money.SetCurrency((EPOINT_TYPE)PointInfo[i].Type, PointInfo[i].Balance);

				if (0 < value)
				{
					ItemBoxData.Insert(EMSGITEMBOX_TYPE.EMSGITEMBOX_TYPE_POINT, PointInfo[i].Type, value, 0);
				}
			}
		}

		if (bShowMagBox)
		{
			CWindow Parent = Global.WindowMgr.GetActiveWindow<CWindow>(EWINDOW_ID.HeroMenuWindow);
			// The box is created only when the collected data from ItemBoxData.Get is not null.
			if (null != ItemBoxData.Get())
			{
				Global.WindowMgr.CreateMsgItemBox(ShowMagBoxText, Parent, ItemBoxData.Get());
			}
		}
	}
}
