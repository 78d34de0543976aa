/*
 * CItem holds one inventory item's client-side state. This includes its definition rows, fetched
 * through IGlobal.DataMgr, and per-instance values: enhance level, reforge level and exp, packed
 * polishing slots, four option slots, count, lock, durability, lifetime and cooldown times. Init
 * is the only place m_ItemDef is assigned, so it must run before SetEnhanced, SetReforge,
 * SetPolishing or any getter that reads m_ItemDef.Value. The setters copy packet values and
 * rebuild ability dictionaries keyed by EITEMABILITY_TYPE, which the GetItem*Ability methods hand
 * to Global.ItemMgr for totals. When an icon is linked, count, enhance, lock and cooldown changes
 * are forwarded to it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CItem : IDisposable
{
	bool disposed = false;

	public long m_IDX;
	public ushort m_ItemDefID;
	public ushort m_SlotPos;

	/// <summary>
	/// Optional UI icon; every setter that touches it checks for null first, so an unlinked item
	/// updates its state silently.
	/// </summary>
	CItemIcon2D m_LinkIcon;
	SItemDEF? m_ItemDef;
	SItemLimit? m_ItemLimit;
	SItemEnhance? m_ItemEnhanceDef;
	SItemReforge? m_ItemReforgeDef;

	public struct Ability
	{
		public ushort AbilityId;
	}
	
	public struct OptionItem
	{
		public ushort OptionItemId;
		public ushort OptionItemAbilityId;
		public Dictionary<EITEMABILITY_TYPE, float> OptionItemAbility;
	}
	
	/// <summary>
	/// Ability tables per source; these four stay null until Init, SetEnhanced, SetReforge or
	/// SetOptionItem fill them.
	/// </summary>
	Dictionary<EITEMABILITY_TYPE, float> m_ItemAbility;
	Dictionary<EITEMABILITY_TYPE, float> m_EnhancedAbility;
	Dictionary<EITEMABILITY_TYPE, float> m_ReforgeAbility;
	Dictionary<EITEMABILITY_TYPE, float> m_CraftAbility;
	/// <summary>
	/// Created eagerly because GetItemAllAbility reads its Count; Count is 0 only until the first
	/// SetPolishing, which writes a key for every type.
	/// </summary>
	Dictionary<EITEMABILITY_TYPE, float> m_PolishingAbility = new Dictionary<EITEMABILITY_TYPE, float>();
	uint m_ReforgeEXP;
	byte m_ReforgeLev;
	byte m_Enhanced;
	/// <summary>
	/// Four polishing levels packed one byte per slot, slot 0 in the lowest byte.
	/// </summary>
	uint m_Ability;
	ushort m_AbilityCount;
	int m_LifeTime;
	/// <summary>
	/// Absolute Time.time at which the lifetime runs out.
	/// </summary>
	float m_LifeEndTime;

	uint m_Count = 1;

	bool m_bLock;
	
	float m_CoolStartTime;
	float m_CoolEndTime;

	int m_Durability;
	
	/// <summary>
	/// Four option slots; OptionItemId 0 marks a slot as empty.
	/// </summary>
	OptionItem[] m_Option = new OptionItem[4];

	public CItem()
	{

	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Both the Dispose and finalizer paths null the dictionaries and the option array, and the
	/// disposed flag turns repeat calls into no-ops; afterwards any method touching m_Option or
	/// m_PolishingAbility throws NullReferenceException.
	/// </summary>
	protected virtual void Dispose(bool disposing)
	{
		if (!disposed)
		{
			if (disposing)
			{
			}
			disposed = true;

			// Set large fields to null.
			m_Option = null;
			m_ItemAbility = null;
			m_EnhancedAbility = null;
			m_ReforgeAbility = null;
			m_PolishingAbility = null;
			m_CraftAbility = null;
		}
	}

	// Use C# destructor syntax for finalization code.
	~CItem()
	{
		// Simply call Dispose(false).
		Dispose(false);
	}

	//---------------------------------------------------------------------------------------------------
	public SItemDEF? ItemDef
	{
		get
		{
			return m_ItemDef;
		}
	}

	public SItemLimit? ItemLimit
	{
		get
		{
			return m_ItemLimit;
		}
	}

	public SItemEnhance? ItemEnhanceDef
	{
		get
		{
			return m_ItemEnhanceDef;
		}
	}

	public SItemReforge? ItemReforgeDef
	{
		get
		{
			return m_ItemReforgeDef;
		}
	}

	public CItemIcon2D LinkIcon
	{
		get
		{
			return m_LinkIcon;
		}
	}

	//---------------------------------------------------------------------------------------------------
	public void Init(SItemDEF? Def)
	{
		m_ItemDef = Def;
		
		// Def must hold a value, otherwise Def.Value throws InvalidOperationException.
		m_ItemLimit = IGlobal.DataMgr.GetItemLimit(Def.Value.LimitId);
		
		m_ItemAbility = IGlobal.DataMgr.GetItemAbilitybyDic(Def.Value.AbilityId);
		// Enhance data is cleared here and refilled only by SetEnhanced; m_Enhanced itself is not
		// reset.
		m_EnhancedAbility = null;
		m_ItemEnhanceDef = null;
		
		// Looked up with whatever m_ReforgeLev currently holds (0 on a fresh item); the reforge
		// ability stays null until SetReforge.
		m_ItemReforgeDef = IGlobal.DataMgr.GetItemReforge(m_ItemDef.Value.ReforgeId, m_ReforgeLev);
		m_ReforgeAbility = null;
	}

	public EITEM_REFORGE_TYPE GetItemReforgeType()
	{
		// With no reforge row the type is 0, the case GetItemAllAbility_Default treats as the
		// plain branch.
		return (EITEM_REFORGE_TYPE)(ItemReforgeDef.HasValue ? ItemReforgeDef.Value.Type : 0);
	}
	
	public float GetItemAllAbility(EITEMABILITY_TYPE Type)
	{
		EITEM_REFORGE_TYPE ReforgeType = GetItemReforgeType();

		// Reforge ability is passed only when the level is above 0, and polishing only after
		// SetPolishing has filled the dictionary.
		return Global.ItemMgr.Calculate_ItemAllAbility(Type, m_ItemAbility, m_EnhancedAbility, ReforgeType, m_ReforgeLev > 0 ? m_ReforgeAbility : null, m_PolishingAbility.Count == 0 ? null : m_PolishingAbility, m_CraftAbility);
	}

	public float GetItemAllAbility_Default(EITEMABILITY_TYPE Type)
	{
		EITEM_REFORGE_TYPE ReforgeType = GetItemReforgeType();

		// Enhance and craft abilities are left out; reforge ability is included only for reforge
		// type 0 with a level above 0.
		if (ReforgeType == 0)//일반
		{
			return Global.ItemMgr.Calculate_ItemAllAbility(Type, m_ItemAbility, null, ReforgeType, m_ReforgeLev > 0 ? m_ReforgeAbility : null,
				m_PolishingAbility.Count == 0 ? null : m_PolishingAbility, null);
		}
		else
		{
			return Global.ItemMgr.Calculate_ItemAllAbility(Type, m_ItemAbility, null, ReforgeType, null,
				m_PolishingAbility.Count == 0 ? null : m_PolishingAbility, null);
		}
	}

	public float GetItemBaseAbility(EITEMABILITY_TYPE Type)
	{
		// Returns 0 when the type is absent from the base table. For reforge type 0 with a level
		// above 0, the reforge bonus is folded into the base value.
		if(m_ItemAbility != null && m_ItemAbility.ContainsKey(Type))
		{
			EITEM_REFORGE_TYPE ReforgeType = GetItemReforgeType();
			if(ReforgeType == 0 && m_ReforgeLev > 0)
			{
				return (m_ItemAbility[Type] + Global.ItemMgr.Calculate_Ability(Type, m_ReforgeAbility, m_ItemAbility));
			}
			else
			{
				return m_ItemAbility[Type];
			}
				
		}
		return 0;
	}

	public float GetItemEnhanceAbility(EITEMABILITY_TYPE Type)
	{
		// Enhance bonus is computed against GetItemBaseAbility, so for type-0 reforged items it is
		// scaled from the value that already includes the reforge bonus.
		return Global.ItemMgr.Calculate_Ability(Type, m_EnhancedAbility, GetItemBaseAbility(Type));
	}

	public float GetReforgeAbility_Polishingability(EITEMABILITY_TYPE Type)
	{
		EITEM_REFORGE_TYPE ReforgeType = GetItemReforgeType();
		// Only SPECIAL reforges yield an extra value derived from the polishing table; every other
		// case returns 0.
		if(ReforgeType == EITEM_REFORGE_TYPE.SPECIAL && m_ReforgeLev > 0)
		{
			return Global.ItemMgr.Calculate_Ability(Type, m_ReforgeAbility, m_PolishingAbility);
		}
		else
		{
			return 0;
		}
	}

	public float GetCraftAbility(EITEMABILITY_TYPE Type, int OptionIdx)
	{
		// OptionIdx must be 0–3. The dictionary indexer throws KeyNotFoundException if Type is
		// missing from that option's table.
		if(m_Option[OptionIdx].OptionItemId != 0)
		{
			if (m_Option[OptionIdx].OptionItemAbility == null)
				return 0;
			return m_Option[OptionIdx].OptionItemAbility[Type];
		}
		return 0;
	}

	public float GetCraftAbility(EITEMABILITY_TYPE Type)
	{
		// Null until SetOptionItem runs; after that every type has a key, so the indexer cannot
		// miss.
		return m_CraftAbility[Type];
	}

	public Dictionary<EITEMABILITY_TYPE, float> GetItemEnhancedAbility()
	{
		return m_EnhancedAbility;
	}

	public Dictionary<EITEMABILITY_TYPE, float> GetItemBaseAbility()
	{
		return m_ItemAbility;
	}

	public Dictionary<EITEMABILITY_TYPE, float> GetItemReforgeAbility()
	{
		return m_ReforgeAbility;
	}

	public Dictionary<EITEMABILITY_TYPE, float> GetItemPolishingAbility()
	{
		return m_PolishingAbility;
	}

	/// <summary>
	/// Example: m_Ability 0x00000305 gives slot 0 level 5, slot 1 level 3, slots 2 and 3 level 0.
	/// </summary>
	public byte GetPolishingAbility(EABILITY_NUM i) 
	{
		switch (i)
		{
			case EABILITY_NUM.EABILITY_NUM_SLOT0:
				return (byte)((m_Ability >> 0) & 0xFF);
			case EABILITY_NUM.EABILITY_NUM_SLOT1:
				return (byte)((m_Ability >> 8) & 0xFF);
			case EABILITY_NUM.EABILITY_NUM_SLOT2:
				return (byte)((m_Ability >> 16) & 0xFF);
			case EABILITY_NUM.EABILITY_NUM_SLOT3:
				return (byte)((m_Ability >> 24) & 0xFF);
			default:
				return 0;
		}
	}

	public int GetAddPolishingAbilityCount()
	{
		int AbilityCount = 0;
		// Counts slots with a non-zero level; 0x00000305 yields 2. This is derived locally, unlike
		// m_AbilityCount, which comes from the packet.
		for (EABILITY_NUM abilityNumber = EABILITY_NUM.EABILITY_NUM_SLOT0; abilityNumber < EABILITY_NUM.EABILITY_NUM_MAX; ++abilityNumber)
		{
			byte Ablity = GetPolishingAbility(abilityNumber);
			if (Ablity > 0)
				AbilityCount++;
		}

		return AbilityCount;
	}

	public ushort GetPolishingAbilityCount()
	{
		return m_AbilityCount;
	}

	public void AddLinkIcon(CItemIcon2D Icon)
	{
		m_LinkIcon = Icon;
	}

	public void DelLinkIcon()
	{
		m_LinkIcon = null;
	}

	public CItemIcon2D GetLinkIcon()
	{
		return m_LinkIcon;
	}

	//---------------------------------------------------------------------------------------------------
	public void SetEnhanced(byte Enhanced)
	{
		// A zero level returns early and keeps the previous enhance data. If the lookup fails,
		// m_Enhanced still changes and the icon shows it, but the old def and ability stay.
		if (Enhanced == 0)
			return;

		m_Enhanced = Enhanced;
		SItemEnhance? EnhanceDef = IGlobal.DataMgr.GetItemEnhance(ItemDef.Value.EnhanceId, m_Enhanced);
		if (EnhanceDef.HasValue)
		{
			m_ItemEnhanceDef = EnhanceDef;
			m_EnhancedAbility = IGlobal.DataMgr.GetItemAbilitybyDic(EnhanceDef.Value.AbilityId);
		}

		if (m_LinkIcon != null)
			m_LinkIcon.SetEnhanced(m_Enhanced);


	}

	public void SetReforge(byte level, uint Exp)
	{
		m_ReforgeLev = level;
		m_ReforgeEXP = Exp;

		// If no row exists for this level, m_ReforgeAbility keeps the table from the previous
		// level.
		m_ItemReforgeDef = IGlobal.DataMgr.GetItemReforge(m_ItemDef.Value.ReforgeId, m_ReforgeLev);
		if (m_ItemReforgeDef != null)
			m_ReforgeAbility = IGlobal.DataMgr.GetItemAbilitybyDic(m_ItemReforgeDef.Value.AbilityId);
	}

	public void SetPolishing(PacketDataDef.ITEM_INFO Info)
	{
		m_Ability = Info.Ability;
		m_AbilityCount = Info.AbilityCount;

		//돌려준 만큼 추가해준 어빌리티만 더해 초기화 준비.
		for (EITEMABILITY_TYPE i = EITEMABILITY_TYPE.ITEMABILITY_TYPE_BEGIN; i < EITEMABILITY_TYPE.EITEMABILITY_TYPE_MAX; i++)
			m_PolishingAbility[i] = 0;
	
		// Keys were just reset for types from ITEMABILITY_TYPE_BEGIN up to MAX, so only a
		// polishing type outside that range is logged and skipped. Several slots of the same type
		// add together.
		if (m_ItemDef.Value.PolishingId > 0)
		{
			for (EABILITY_NUM abilityNumber = EABILITY_NUM.EABILITY_NUM_SLOT0; abilityNumber < EABILITY_NUM.EABILITY_NUM_MAX; ++abilityNumber)
			{
				// Each slot's byte is used as the polishing level for the table lookup.
				byte AbilityLev = GetPolishingAbility(abilityNumber);
				if (AbilityLev > 0)
				{
					SItemPolishing? ItemPolishing = IGlobal.DataMgr.GetItemPolishing(m_ItemDef.Value.PolishingId, AbilityLev);
					if (ItemPolishing != null)
					{
						if (m_PolishingAbility.ContainsKey((EITEMABILITY_TYPE)ItemPolishing.Value.Type))
							m_PolishingAbility[(EITEMABILITY_TYPE)ItemPolishing.Value.Type] += ItemPolishing.Value.Value;
						else
							Debug.LogError("SetPolishing Err - ItemId: "+ Info.ItemId+ " Pos: "+ Info.Pos+" EITEMABILITY_TYPE : " + (EITEMABILITY_TYPE)ItemPolishing.Value.Type);
					}
				}
			}
		}
		
	}

	public void GetReforge(out byte level, out uint Exp)
	{
		level = m_ReforgeLev;
		Exp = m_ReforgeEXP;
	}

	public int GetOptionCount()
	{
		if (!ItemDef.HasValue)
			return 0;
		
		int cnt = 0;

		// Counts filled slots whose item differs from the craft row's ItemId. Example: ids
		// {ItemCraft.ItemId, 7, 0, 9} give 2.
		SItemCraft? ItemCraft = IGlobal.DataMgr.GetItemCraft(m_ItemDef.Value.CraftId, m_ItemDef.Value.Grade);
		
		if (!ItemCraft.HasValue)
			return 0;
			
		for (int i = 0; i < m_Option.Length; i++)
		{
			if (0 < m_Option[i].OptionItemId)
			{
				if (ItemCraft.Value.ItemId != m_Option[i].OptionItemId)
					cnt++;
			}
		}
		return cnt;
	}

	public OptionItem? GetOptionItem(int OptionIdx)
	{
		// An index of 4 or more returns null; a negative index throws IndexOutOfRangeException.
		if (OptionIdx < 4)
			return m_Option[OptionIdx];

		return null;
	}

	public bool GetEmptyOptionItem(out ushort OptionIdx)
	{
		// 4, one past the last slot, is left in OptionIdx when every slot is taken.
		OptionIdx = 4;
		for (ushort i = 0; i < m_Option.Length; i++)
		{
			if (m_Option[i].OptionItemId == 0)
			{
				OptionIdx = i;
				return true;
			}
		}

		return false;
	}

	public bool IsFullOptionItem()
	{
		for (int i = 0; i < m_Option.Length; i++)
		{
			if (m_Option[i].OptionItemId == 0)
				return false;
		}

		return true;
	}

	public bool IsEmptyOptionItem(int iSlotIdx)
	{
		// An index past the end counts as not empty.
		if (m_Option.Length <= iSlotIdx)
			return false;
		if (m_Option[iSlotIdx].OptionItemId != 0)
			return false;
		return true;
	}

	public void SetOptionItem(PacketDataDef.ITEM_INFO Info)
	{
		// All four ids are overwritten from the packet before the craft totals are rebuilt.
		m_Option[0].OptionItemId = Info.Option0;
		m_Option[1].OptionItemId = Info.Option1;
		m_Option[2].OptionItemId = Info.Option2;
		m_Option[3].OptionItemId = Info.Option3;

		
		// Built once with a key for every type, then zeroed on every call so the totals reflect
		// only the current options.
		if (m_CraftAbility == null)
		{
			m_CraftAbility = new Dictionary<EITEMABILITY_TYPE, float>();
			for (int i = 0; i < (int)EITEMABILITY_TYPE.EITEMABILITY_TYPE_MAX; i++)
			{
				m_CraftAbility.Add((EITEMABILITY_TYPE)i, 0);
			}
		}
		
		for (int i = 0; i < (int)EITEMABILITY_TYPE.EITEMABILITY_TYPE_MAX; i++)
			m_CraftAbility[(EITEMABILITY_TYPE)i] = 0;

		for (int j = 0; j < 4; j++)
		{
			// Empty slots and ids without a definition get a null table, which
			// GetCraftAbility(Type, int) reports as 0.
			if (m_Option[j].OptionItemId == 0)
			{
				m_Option[j].OptionItemAbility = null;
				continue;
			}

			SItemDEF? Def = IGlobal.DataMgr.GetItemDef(m_Option[j].OptionItemId);
			if (Def == null)
			{
				m_Option[j].OptionItemAbility = null;
				continue;
			}

			// The ability id is updated only when a definition is found.
			m_Option[j].OptionItemAbilityId = Def.Value.AbilityId;
			m_Option[j].OptionItemAbility = IGlobal.DataMgr.GetItemAbilitybyDic(Def.Value.AbilityId);

			if (m_Option[j].OptionItemAbility == null)
				continue;

			// Types missing from an option's ability table add nothing.
			for (int abilityNumber = 0; abilityNumber < (int)EITEMABILITY_TYPE.EITEMABILITY_TYPE_MAX; ++abilityNumber)
			{
				float OptionValue;
				if (m_Option[j].OptionItemAbility.TryGetValue((EITEMABILITY_TYPE)abilityNumber, out OptionValue))
					m_CraftAbility[(EITEMABILITY_TYPE)abilityNumber] += OptionValue;
			}
		}
	}

	//---------------------------------------------------------------------------------------------------
	public byte GetEnhanced()
	{
		return m_Enhanced;
	}

	//---------------------------------------------------------------------------------------------------
	public uint GetReforgeExp()
	{
		return m_ReforgeEXP;
	}

	public byte GetReforgeLev()
	{
		return m_ReforgeLev;
	}

	public void SetReforgeExp(uint ReforgeExp)
	{
		m_ReforgeEXP = ReforgeExp;
	}

	public void SetReforgeLev(byte ReforgeLev)
	{
		m_ReforgeLev = ReforgeLev;
	}

	//---------------------------------------------------------------------------------------------------
	public void SetLifeTime(int LifeTime)
	{
		m_LifeTime = LifeTime;
		// Example: SetLifeTime(60) at Time.time 100 sets the end to 160; GetLifeTime at 130.7
		// returns 29 (truncated), and 0 from 160 onward.
		m_LifeEndTime = Time.time + m_LifeTime;
	}

	public int GetLifeTime()
	{
		int LifeTime = (int)(m_LifeEndTime - Time.time);
		if (LifeTime <= 0)
			return 0;
		return LifeTime;
	}

	//---------------------------------------------------------------------------------------------------
	public void SetItemCount(uint ItemCount)
	{
		// The count change is forwarded to the icon so the displayed stack matches.
		m_Count = ItemCount;
		if (m_LinkIcon != null)
			m_LinkIcon.SetCount(m_Count);
	}

	public void AddItemCount(uint ItemCount)
	{
		m_Count += ItemCount;
		if (m_LinkIcon != null)
			m_LinkIcon.SetCount(m_Count);
	}

	public void SubItemCount(uint ItemCount)
	{
		m_Count -= ItemCount;
		if (m_LinkIcon != null)
			m_LinkIcon.SetCount(m_Count);
	}

	public uint GetItemCount()
	{
		return m_Count;
	}
	
	public void SetItemDuarability(int Durability)
	{
		// Writes the same field as SetDurability.
		m_Durability = Durability;
	}

	public int GetDuarability()
	{
		return m_Durability;
	}

	//---------------------------------------------------------------------------------------------------
	public void SetLock(bool bLock, bool bUI = true)
	{
		m_bLock = bLock;
		// Passing bUI false changes the lock without touching the icon's check mark.
		if (m_LinkIcon != null && bUI == true)
			m_LinkIcon.SetCheck(bLock);
	}

	public bool IsLock()
	{
		return m_bLock;
	}

	//---------------------------------------------------------------------------------------------------
	public void SetCoolTime()
	{
		// Only items with a non-zero table cooldown start one; the same duration is also applied
		// to the item's group through ItemMgr.
		if (m_ItemDef != null)
		{
			if (m_ItemDef.Value.CoolTime != 0)
			{
				SetCoolTime(GetCoolTimeDef());
				Global.ItemMgr.SetItemCoolTimeGroup(m_ItemDefID, m_ItemDef.Value.GroupId, GetCoolTimeDef());
			}
		}
	}

	public void SetCoolTime(float CoolTime)
	{
		// Restarts the window from now, replacing any running one.
		m_CoolStartTime = Time.time;
		m_CoolEndTime = m_CoolStartTime + CoolTime;

		if (m_LinkIcon != null)
			m_LinkIcon.SetCoolTime(CoolTime, true);
	}

	public float GetCoolTimeDef()
	{
		// Table value is in milliseconds: 1500 becomes 1.5 seconds.
		return (float)m_ItemDef.Value.CoolTime / 1000;
	}

	/// <summary>
	/// Compares only against Time.time, inclusive at the end instant.
	/// </summary>
	public bool IsCoolTime()
	{
		//  연속해서 눌러도 쿨타임이 쌓이지 않아야함.
		if (m_CoolEndTime >= Time.time)
			return true;
		return false;
	}

	public float GetEndCoolTime()
	{
		return m_CoolEndTime;
	}

	public float GetStartCoolTime()
	{
		return m_CoolStartTime;
	}

	/// <summary>
	/// These setters write raw Time.time values and do not update the icon.
	/// </summary>
	public void SetEndCoolTime(float CoolEndTime)
	{
		m_CoolEndTime = CoolEndTime;
	}

	public void SetStartCoolTime(float CoolStartTime)
	{
		m_CoolStartTime = CoolStartTime;
	}

	//---------------------------------------------------------------------------------------------------
	public EITEM_GRADE GetItemGrade()
	{
		// Requires Init to have run; the table grade is cast directly to EITEM_GRADE.
		return (EITEM_GRADE)m_ItemDef.Value.Grade;
	}

	//---------------------------------------------------------------------------------------------------
	public void SetDurability(int Durability)
	{
		// Same field as SetItemDuarability.
		m_Durability = Durability;
	}
	
	public int GetDurability()
	{
		return m_Durability;
	}
}
