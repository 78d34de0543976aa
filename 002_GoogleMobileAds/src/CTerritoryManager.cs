/*
 * Holds the client's copy of territory progress, one CHARACTER_TERRITORY slot per type, indexed by
 * Type. The array is sized from GetTerritoryMax() in the constructor. Start sets a slot's state to
 * 1 with a timer, End sets it to 2, and TerritoryReward returns it to 0. The upgrade checks
 * combine the slot's grade, the next grade's definition, the hero's level and material stock. The
 * NewTerritory flag latches true once any upgrade is possible.
 */
using System.Collections.Generic;
public class CTerritoryManager
{
	public CTerritoryManager()
	{
		m_ProgressTerritory = new PacketDataDef.CHARACTER_TERRITORY[IGlobal.DataMgr.GetTerritoryMax()];
	}

	public bool NewTerritory
	{
		get { return m_bNewNewTerritory; }
		set { m_bNewNewTerritory = value; }
	}

	public void Init()
	{
		// Init writes each slot's Type as its own index, which keeps Set, which stores by
		// Territory.Type, consistent with lookups by index.
		for (ushort i = 0; i < m_ProgressTerritory.Length; i++)
		{
			m_ProgressTerritory[i].Type = i;
			m_ProgressTerritory[i].Grade = 0;
			m_ProgressTerritory[i].State = 0;
			m_ProgressTerritory[i].LeftTime = 0.0f;
			m_ProgressTerritory[i].Count = 0;
        }

		m_bNewNewTerritory = false;
		m_bFirstUpGradeCheck = false;
	}
	public void InitCount()
	{
		for (ushort i = 0; i < m_ProgressTerritory.Length; i++)
		{
			m_ProgressTerritory[i].Count = 0;
		}
	}

	/// <summary>
	/// There is no bounds check, so a Type at or beyond the array length throws
	/// IndexOutOfRangeException.
	/// </summary>
	public void Set(PacketDataDef.CHARACTER_TERRITORY Territory)
	{
		m_ProgressTerritory[Territory.Type] = Territory;
	}
	/// <summary>
	/// The nullable wrapper always holds a value, and an out-of-range idx throws instead of
	/// returning null.
	/// </summary>
	public PacketDataDef.CHARACTER_TERRITORY? Get(ushort idx)
	{
		return m_ProgressTerritory[idx];
	}

	/// <summary>
	/// An out-of-range Type is ignored, and the type must have a grade-1 definition. Grade itself
	/// is stored without any check against the maximum.
	/// </summary>
	public void LevelUp(ushort Type, ushort Grade)
	{
		if (m_ProgressTerritory.Length - 1 < Type)
			return;

		STerritoryDef? kTerritoryDef = IGlobal.DataMgr.GetTerritoryList(Type, 1);

		if (kTerritoryDef == null)
			return;

		m_ProgressTerritory[Type].Grade = Grade;
    }

	public void Start(ushort Idx, float Time)
	{
		m_ProgressTerritory[Idx].LeftTime = Time;
		m_ProgressTerritory[Idx].State = 1;
	}
	public void End(ushort Idx)
	{
		m_ProgressTerritory[Idx].LeftTime = 0.0f;
		m_ProgressTerritory[Idx].State = 2;
	}
	public void TerritoryReward(ushort idx)
	{
		m_ProgressTerritory[idx].State = 0;
		m_ProgressTerritory[idx].LeftTime = 0.0f;
    }

	public void TerritoryCount(ushort idx)
	{
		m_ProgressTerritory[idx].Count++;
    }

	/// <summary>
	/// End and TerritoryReward zero LeftTime, so this is true while any slot was started and not
	/// yet ended.
	/// </summary>
	public bool IsRunningTimer()
	{
		for (int i = 0; i < m_ProgressTerritory.Length; i++)
		{
			if (m_ProgressTerritory[i].LeftTime != 0.0f)
				return true;
		}

		return false;
    }

	public bool IsRecvReward()
	{
		for (int i = 0; i < m_ProgressTerritory.Length; i++)
		{
			if (m_ProgressTerritory[i].State == 2)
				return true;
		}

		return false;
	}

	/// <summary>
	/// Once true, the flag stays set until Init runs or the property setter clears it.
	/// </summary>
	public void CheckNew()
	{
		if (m_bNewNewTerritory == false)
		{
			m_bNewNewTerritory = IsUpGrade();
		}
	}

	/// <summary>
	/// CheckNew runs only on the first call that passes true. Every call refreshes the contents
	/// notices.
	/// </summary>
	public void CheckUpgradeNew(bool bFirstCheck = false)
	{
		if (m_bFirstUpGradeCheck == false && bFirstCheck == true)
		{
			CheckNew();
			m_bFirstUpGradeCheck = true;
		}
		
		Global.ContentsMgr.CheckNoticContents();
    }

	/// <summary>
	/// The next-grade definition is looked up at Grade + 1. For example, at grade 2 of max 5 with
	/// state 0, grade 3 is checked, and a required Lev of 20 against hero level 18 returns false.
	/// Types at or above COLLECTION are excluded here but not in the parameterless overload.
	/// </summary>
	public bool IsUpGrade(ushort Type)
	{
		if (Type >= (ushort)TerritoryKind.COLLECTION)
			return false;
		if (Type > m_ProgressTerritory.Length - 1)
			return false;

		int MaxGrade = IGlobal.DataMgr.GetTerritoryMax(m_ProgressTerritory[Type].Type);

		if (MaxGrade == 0)
			return false;
		if (m_ProgressTerritory[Type].Grade >= MaxGrade)
			return false;
		if (m_ProgressTerritory[Type].State != 0)
			return false;

		STerritoryDef? kTerritoryDef = IGlobal.DataMgr.GetTerritoryList(Type, (ushort)(m_ProgressTerritory[Type].Grade + 1));

		if (kTerritoryDef == null)
			return false;

		if (kTerritoryDef.Value.Lev > Global.HERO.ObjectInfo.m_Lev)
			return false;

		List<STerritoryMaterialList> MaterialList = IGlobal.DataMgr.GetTerritoryMaterialList(kTerritoryDef.Value.MaterialListId);

		return CheckUpGradeMaterial(MaterialList);
    }

	/// <summary>
	/// Returns at the first slot that passes every check, including materials.
	/// </summary>
	public bool IsUpGrade()
	{
		for (int i = 0; i < m_ProgressTerritory.Length; i++)
		{
            int MaxGrade = IGlobal.DataMgr.GetTerritoryMax(m_ProgressTerritory[i].Type);

			if (MaxGrade == 0)
				continue;
			if (m_ProgressTerritory[i].Grade >= MaxGrade)
				continue;
			if (m_ProgressTerritory[i].State != 0)
				continue;

			STerritoryDef? kTerritoryDef = IGlobal.DataMgr.GetTerritoryList(m_ProgressTerritory[i].Type, (ushort)(m_ProgressTerritory[i].Grade + 1));

			if (kTerritoryDef == null)
				continue;

			if (kTerritoryDef.Value.Lev > Global.HERO.ObjectInfo.m_Lev)
				continue;

			List<STerritoryMaterialList> MaterialList = IGlobal.DataMgr.GetTerritoryMaterialList(kTerritoryDef.Value.MaterialListId);

			if (MaterialList == null)
				continue;

			if (CheckUpGradeMaterial(MaterialList) == true)
				return true;
		}

		return false;
    }

    /// <summary>
    /// Every entry must be covered, and an empty list passes. An item or point entry with no
    /// definition is not checked. A missing booty fails only when its Amount is above zero. Any
    /// other property type passes.
    /// </summary>
    private bool CheckUpGradeMaterial(List<STerritoryMaterialList> MaterialList)
	{
		if (MaterialList == null)
			return false;

		for (int i = 0; i < MaterialList.Count; i++)
		{
			STerritoryMaterialList kTerritoryMaterialList = MaterialList[i];

			switch ((EPROPERTY_TYPE)kTerritoryMaterialList.Type)
			{
				case EPROPERTY_TYPE.ITEM:
					{
						SItemDEF? kItemDef = IGlobal.DataMgr.GetItemDef(MaterialList[i].Id);

						if (kItemDef != null)
						{
							if (MaterialList[i].Amount > Global.ItemMgr.GetItemCount_Inven(kItemDef.Value.Id))
								return false;
						}
					}
					break;
				case EPROPERTY_TYPE.BOOTY:
					{
						CBooty kBooty = Global.BootyMgr.GetBooty(kTerritoryMaterialList.Id);

						if (kBooty == null)
						{
							if (0 < MaterialList[i].Amount)
								return false;
						}

						if (kBooty != null)
						{
							if (MaterialList[i].Amount > kBooty.GetAmount())
								return false;
						}
					}
					break;
				case EPROPERTY_TYPE.POINT:
					{
						SPointDEF? kPointDef = IGlobal.DataMgr.GetPointDef((EPOINT_TYPE)MaterialList[i].Id);

						if (kPointDef != null)
						{
							if(MaterialList[i].Amount > Global.HERO.Money.GetCurrency((EPOINT_TYPE)kPointDef.Value.Type)) 
								return false;
                        }
					}
					break;
			}
		}

		return true;
	}

	PacketDataDef.CHARACTER_TERRITORY[] m_ProgressTerritory = null;

	bool m_bNewNewTerritory = false;
	bool m_bFirstUpGradeCheck = false;
}
