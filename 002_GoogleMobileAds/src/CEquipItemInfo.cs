/*
 * Tracks the items equipped in up to 32 slots, indexed by the EITEM_EQUIP value cast to int.
 * SetItem fills or clears a slot, and the Is* queries report whether a slot holds an item, loaded
 * model parts or a model id.
 */
using UnityEngine;

public class CEquipItemInfo
{
	public CEquipItemInfo.CItemInfo this[EITEM_EQUIP Pos]
	{
		get
		{
			return m_EquipmentItem[(int)Pos];
		}
	}
	// 장착 아이템 정보
	public CEquipItemInfo.CItemInfo[] ItemInfo
	{
		get
		{
			return m_EquipmentItem;
		}
	}

	private CEquipItemInfo.CItemInfo[] m_EquipmentItem = new CEquipItemInfo.CItemInfo[32];

	public CEquipItemInfo()
	{
	}
	/// <summary>
	/// A null Def empties the slot. Otherwise an existing slot object is reused, so its EnhanceEff
	/// and PartsInfo survive the update.
	/// </summary>
	public void SetItem(EITEM_EQUIP Pos, byte Enhance, SItemDEF? Def, bool bBasePartsActive)
	{
		if (Def == null)
		{
			m_EquipmentItem[(int)Pos] = null;
			return;
		}
		if (m_EquipmentItem[(int)Pos] == null)
		{
			m_EquipmentItem[(int)Pos] = new CEquipItemInfo.CItemInfo();
		}
		m_EquipmentItem[(int)Pos].Enhance = Enhance;
		m_EquipmentItem[(int)Pos].Def = Def;
		m_EquipmentItem[(int)Pos].bBasePartsActive = bBasePartsActive;
	}

	/// <summary>
	/// Ends any running enhance effect before dropping it, then resets the level to 0. An empty
	/// slot is left alone.
	/// </summary>
	public void SetEnchantZero(EITEM_EQUIP Pos)
	{
		int num = (int)Pos;
		if (m_EquipmentItem[num] == null)
		{
			return;
		}
		if (m_EquipmentItem[num].EnhanceEff != null)
		{
			m_EquipmentItem[num].EnhanceEff.EffectEnd(false);
			m_EquipmentItem[num].EnhanceEff = null;
		}
		m_EquipmentItem[num].Enhance = 0;
	}

	public bool IsEquipment(EITEM_EQUIP Pos)
	{
		if (m_EquipmentItem[(int)Pos] == null)
		{
			return false;
		}
		return true;
	}

	public bool IsLoadModel(EITEM_EQUIP Pos)
	{
		if (m_EquipmentItem[(int)Pos] == null)
		{
			return false;
		}
		if (m_EquipmentItem[(int)Pos].PartsInfo == null)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Takes a raw slot index and checks the definition's ModelId; a ModelId of 0 counts as no
	/// model.
	/// </summary>
	public bool IsLoadModelCnt(int Pos)
	{
		if (m_EquipmentItem[Pos] == null)
		{
			return false;
		}
		if (m_EquipmentItem[Pos].Def.Value.ModelId == 0)
		{
			return false;
		}
		return true;
	}

	public void ClearAll()
	{
		for (int i = 0; i < m_EquipmentItem.Length; i++)
		{
			if (m_EquipmentItem[i] != null)
			{
				m_EquipmentItem[i] = null;
			}
		}
	}

	public class CItemInfo : System.ICloneable
	{
		public byte Enhance;
		public SItemDEF? Def;
		public CEffect EnhanceEff;
		public CPartsInfo PartsInfo;
		public bool bBasePartsActive;

		/// <summary>
		/// Shallow copy: the clone shares the same EnhanceEff and PartsInfo objects as the source.
		/// </summary>
		public object Clone()
		{
			return new CEquipItemInfo.CItemInfo
			{
				Enhance = this.Enhance,
				Def = this.Def,
				EnhanceEff = this.EnhanceEff,
				PartsInfo = this.PartsInfo,
				bBasePartsActive = this.bBasePartsActive
			};
		}
	}
}
