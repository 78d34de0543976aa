/*
 * Holds the hero's point balances by EPOINT_TYPE, each stored as a CCurrency with an optional
 * timer measured against Unity's Time.time. SetCurrency, AddCurrency and SubCurrency change a
 * balance and then call UpdateUI, which refreshes either the exp booster display or the hero menu
 * and the territory upgrade badges. SetCurrency also reruns CContentsManager.CheckNoticContents
 * when an existing VP, enchant stone or rune balance changes. Static helpers build tooltips
 * through one shared StringBuilder and map notice types to point names and values.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// One balance plus its timer. When InitTime is nonzero, m_EndTime = Time.time + InitTime; for
/// example, Time.time 100 and InitTime 30 give 130.
/// </summary>
public class CCurrency
{
	public	EPOINT_TYPE	m_PointType;
	public	long		m_Point;
	/// <summary>
	/// An absolute Time.time value. It stays 0 when the currency is created with InitTime 0.
	/// </summary>
	public	float		m_EndTime;
	public	float		m_InitTime;

	public CCurrency(EPOINT_TYPE PointType, long Point, float InitTime)
	{
		m_PointType = PointType;
		m_Point		= Point;
		m_InitTime	= InitTime;
		if( m_InitTime != 0.0f )
		{
			m_EndTime	= Time.time + m_InitTime;
		}
	}

	/// <summary>
	/// A zero InitTime keeps the previous timer, so callers that pass the default 0 leave it
	/// untouched.
	/// </summary>
	public void SetEndTime( float InitTime )
	{
		if( InitTime != 0.0f )
		{
			m_InitTime	= InitTime;
			m_EndTime	= Time.time + m_InitTime;
		}
	}
}

public class CCurrencyManager
{
	private Dictionary<EPOINT_TYPE, CCurrency>	m_Currencys = new Dictionary<EPOINT_TYPE, CCurrency>();
	/// <summary>
	/// Shared by all the static tooltip methods, each of which clears it before formatting.
	/// </summary>
	static StringBuilder SB = new StringBuilder();
	public CCurrencyManager()
	{

	}

	/// <summary>
	/// Returns the live entry, not a copy, or null for an unknown type.
	/// </summary>
	public CCurrency GetCurrencyData( EPOINT_TYPE PointType )
	{
		if( m_Currencys.ContainsKey(PointType) )
		{
			return m_Currencys[PointType];
		}

		return null;
	}

    /// <summary>
    /// Unknown types read as 0.
    /// </summary>
    public long GetCurrency(EPOINT_TYPE PointType)
	{
		if( m_Currencys.ContainsKey(PointType) )
		{
			return m_Currencys[PointType].m_Point;
		}

		return 0;
	}

    /// <summary>
    /// Replaces the balance and returns it. Only a change to an existing VP, enchant stone or rune
    /// balance sets bNew; the first insert does not. For example, rune 50 set to 50 sets nothing,
    /// while 50 set to 60 sets bNew.
    /// </summary>
    public long SetCurrency(EPOINT_TYPE PointType, long Point, float InitTime = 0)
	{
        bool bNew = false;
		if( !m_Currencys.ContainsKey(PointType) )
		{
			CCurrency Curr = new CCurrency(PointType, Point, InitTime);
			m_Currencys.Add(PointType, Curr);
		}
		else
		{
            if(PointType == EPOINT_TYPE.VP ||
                PointType == EPOINT_TYPE.ENCHANT_STONE ||
                PointType == EPOINT_TYPE.RUNE)
            {
                if(m_Currencys[PointType].m_Point != Point)
                {
                    bNew = true;
                }
            }

			m_Currencys[PointType].m_Point	= Point;
			m_Currencys[PointType].SetEndTime( InitTime );
        }

        UpdateUI(PointType);

        if (bNew)
        {
            UpdateNewUI();
            // bNew also reads Global.HERO here. The wing alarm is refreshed only when the hero has
            // a wing.
            if (Global.HERO.Wing != null)
            {
                Global.HERO.Wing.UpdateWingUpgradeAlarm();
            }
        }

		return m_Currencys[PointType].m_Point;
	}



    public void SetCurrencyInitTime(EPOINT_TYPE PointType, float InitTime = 0)
    {
        // Only existing entries get a timer; an unknown type is ignored.
        if (m_Currencys.ContainsKey(PointType))
        {
            m_Currencys[PointType].SetEndTime(InitTime);
        }
    }
    public long AddCurrency(EPOINT_TYPE PointType, long Point, float InitTime = 0)
	{
        // The first add inserts Point as the starting balance. Unlike SetCurrency, it never
        // triggers the notice recheck.
        if (!m_Currencys.ContainsKey(PointType))
		{
			CCurrency Curr = new CCurrency(PointType, Point, InitTime);
			m_Currencys.Add(PointType, Curr);
		}
		else
		{
			m_Currencys[PointType].m_Point += Point;
			m_Currencys[PointType].SetEndTime( InitTime );
		}

        UpdateUI(PointType);

		return m_Currencys[PointType].m_Point;
	}

    /// <summary>
    /// 사용
    /// </summary>
    public long SubCurrency(EPOINT_TYPE PointType, long Point)
	{
		// Subtraction clamps at zero. For example, balance 30 minus 50 gives 0, and 30 minus 10
		// gives 20. A balance already at 0 or below is left unchanged.
		if( m_Currencys.ContainsKey(PointType) )
		{
			if(m_Currencys[PointType].m_Point > 0)
			{
				if(m_Currencys[PointType].m_Point - Point <= 0)
				{
					m_Currencys[PointType].m_Point = 0;
				}
				else
				{
					m_Currencys[PointType].m_Point -= Point;
				}
			}

            UpdateUI(PointType);
            return m_Currencys[PointType].m_Point;
        }

        // An unknown type creates no entry, but the UI is still refreshed and 0 is returned.
        UpdateUI(PointType);
        return 0;
	}


    private void UpdateNewUI()
    {
        Global.ContentsMgr.CheckNoticContents();
    }

    private void UpdateUI(EPOINT_TYPE Type)
    {
        // The exp booster's points only drive the booster display on the hero state window. Every
        // other type updates the main menu and rechecks territory upgrade badges.
        if (Type == EPOINT_TYPE.OBEJCT_EXP)
        {
            CHeroStateWindow Win = Global.WindowMgr.GetActiveWindow<CHeroStateWindow>(EWINDOW_ID.HeroStateWindow);
            // The window is updated only when it exists and reports itself active.
            if (null != Win && Win.IsActive())
            {
                Win.UpdateExpBooster();
            }
        }
        else
        {
            CHeroMenuWindow Win = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
            if (Win != null && Win.IsActive())
            {
                Win.UpdatePoint(Type);
            }

            Global.TerritoryMgr.CheckUpgradeNew(false);
        }
    }
    /// <summary>
    /// 클라에는 아이템 개수 얻는 함수가 있으니 여기까지 올림. 사용 안할 것 같음.
    /// </summary>
    public uint GetAncientCoin()
    {
       // Reads the inventory item count, not the balance map.
       return Global.ItemMgr.GetItemCount_Inven((ushort)EITEM_ANCESTORAL_WEAPON_ID.ITEM_ANCIENTCOIN);
    }

    /// <summary>
    /// 재화 체크
    /// </summary>
    public bool CheckPoint(EPOINT_TYPE Type, long Amount, bool bNotice = true)
    {
        long Point = GetCurrency(Type);
        if ( Point < Amount )
        {
            if (bNotice)
            {
                SPointDEF? def = IGlobal.DataMgr.GetPointDef(Type);

                if (def != null)
                {
                    string notice = string.Format(IGlobal.DataMgr.GetInterFaceText(372), IGlobal.DataMgr.GetGameText(def.Value.NameId), Amount - Point);
                    Global.NoticeMgr.AddPopUpNotice(notice);
                }
            }

            return false;
        }

        return true;
    }

    public static void ShowToolTip(EPOINT_TYPE Type, long Point)
    {
        SPointDEF? def = IGlobal.DataMgr.GetPointDef(Type);
        SB.Clear();
        // Name, then the tooltip text after "[-]", then interface text 230 with Point formatted by
        // "n0", which uses the current culture's group separators.
        SB.AppendFormat("{0}\n[-]{1}\n{2}: {3:n0}", 
                                        IGlobal.DataMgr.GetGameText(def.Value.NameId), 
                                        IGlobal.DataMgr.GetGameText(def.Value.ToolTipId), 
                                        IGlobal.DataMgr.GetInterFaceText(230), Point);
        CGameToolTip.Show(SB.ToString(), true);
    }

    public static void ShowToolTip(EPOINT_TYPE Type)
    {
        SPointDEF? def = IGlobal.DataMgr.GetPointDef(Type);
        SB.Clear();
        SB.AppendFormat("{0}\n[-]{1}", IGlobal.DataMgr.GetGameText(def.Value.NameId), IGlobal.DataMgr.GetGameText(def.Value.ToolTipId));
        CGameToolTip.Show(SB.ToString(), true);
    }

    public static void ShowToolTipExp(long Exp)
    {
        SB.Clear();
        // Uses interface text 13 as the title in place of a point definition.
        SB.AppendFormat("{0}\n[-]{1}: {2:n0}",
                                        IGlobal.DataMgr.GetInterFaceText(13),
                                        IGlobal.DataMgr.GetInterFaceText(230), Exp);
        CGameToolTip.Show(SB.ToString(), true);
    }

    public static void ShowToolTipExp()
    {
        SB.Clear();
        SB.AppendFormat("{0}", IGlobal.DataMgr.GetInterFaceText(13));
        CGameToolTip.Show(SB.ToString(), true);
    }

    public static string GetPointName(EPOINT_TYPE Type)
    {
        SPointDEF? def = IGlobal.DataMgr.GetPointDef(Type);

        // Returns null when no point definition exists.
        if(def != null)
        {
            return IGlobal.DataMgr.GetGameText(def.Value.NameId);
        }

        return null;
    }

    public static string GetNoticTypePointName(EPointNoticType Type)
    {
        // Every case maps to a point type, except guild contribution, which uses interface text
        // 28. Unlisted types give null.
        switch(Type)
        {
            case EPointNoticType.EPOINTNOTIC_GOLD:
                return GetPointName(EPOINT_TYPE.HERO_GOLD);
            case EPointNoticType.EPOINTNOTIC_ENCHANTSTONE:
                return GetPointName(EPOINT_TYPE.ENCHANT_STONE);
            case EPointNoticType.EPOINTNOTIC_RUNE:
                return GetPointName(EPOINT_TYPE.RUNE);
            case EPointNoticType.EPOINTNOTIC_VP:
                return GetPointName(EPOINT_TYPE.VP);
            case EPointNoticType.EPOINTNOTIC_FP:
                return GetPointName(EPOINT_TYPE.FP);
            case EPointNoticType.EPOINTNOTIC_CASH:
                return GetPointName(EPOINT_TYPE.BASECASH);
            case EPointNoticType.EPOINTNOTIC_REVIVALSTONE:
                return GetPointName(EPOINT_TYPE.REVIVAL_STONE);
            case EPointNoticType.EPOINTNOTIC_ARENACOIN:
                return GetPointName(EPOINT_TYPE.ARENA_COIN);
            case EPointNoticType.EPOINTNOTIC_ARENARANK:
                return GetPointName(EPOINT_TYPE.ARENA_POINT);
            case EPointNoticType.EPOINTNOTIC_BUTLERLOYALTY:
                return GetPointName(EPOINT_TYPE.BUTLER_POINT);
            case EPointNoticType.EPOINTNOTIC_EXP:
                return GetPointName(EPOINT_TYPE.OBEJCT_EXP);
            case EPointNoticType.EPOINTNOTIC_PC_ADVANTAGE:
                return GetPointName(EPOINT_TYPE.CLAN_POINT);
            case EPointNoticType.EPOINTNOTIC_GUILD_CONTRIBUTION:
                return IGlobal.DataMgr.GetInterFaceText(28);
        }

        return null;
    }

    public static long GetNoticTypePoint(EPointNoticType Type)
    {
        // Returns 0 when there is no hero or no money holder. Guild contribution is read from
        // GuildMgr instead of the balance map.
        if(Global.HERO == null)
        {
            return 0;
        }

        if(Global.HERO.Money == null)
        {
            return 0;
        }

        switch (Type)
        {
            case EPointNoticType.EPOINTNOTIC_GOLD:
                return Global.HERO.Money.GetCurrency(EPOINT_TYPE.HERO_GOLD);
            case EPointNoticType.EPOINTNOTIC_ENCHANTSTONE:
                return Global.HERO.Money.GetCurrency(EPOINT_TYPE.ENCHANT_STONE);
            case EPointNoticType.EPOINTNOTIC_RUNE:
                return Global.HERO.Money.GetCurrency(EPOINT_TYPE.RUNE);
            case EPointNoticType.EPOINTNOTIC_VP:
                return Global.HERO.Money.GetCurrency(EPOINT_TYPE.VP);
            case EPointNoticType.EPOINTNOTIC_FP:
                return Global.HERO.Money.GetCurrency(EPOINT_TYPE.FP);
            case EPointNoticType.EPOINTNOTIC_CASH:
                return Global.HERO.Money.GetCurrency(EPOINT_TYPE.BASECASH);
            case EPointNoticType.EPOINTNOTIC_REVIVALSTONE:
                return Global.HERO.Money.GetCurrency(EPOINT_TYPE.REVIVAL_STONE);
            case EPointNoticType.EPOINTNOTIC_ARENACOIN:
                return Global.HERO.Money.GetCurrency(EPOINT_TYPE.ARENA_COIN);
            case EPointNoticType.EPOINTNOTIC_ARENARANK:
                return Global.HERO.Money.GetCurrency(EPOINT_TYPE.ARENA_POINT);
            case EPointNoticType.EPOINTNOTIC_BUTLERLOYALTY:
                return Global.HERO.Money.GetCurrency(EPOINT_TYPE.BUTLER_POINT);
            case EPointNoticType.EPOINTNOTIC_EXP:
                return Global.HERO.Money.GetCurrency(EPOINT_TYPE.OBEJCT_EXP);
            case EPointNoticType.EPOINTNOTIC_PC_ADVANTAGE:
                return Global.HERO.Money.GetCurrency(EPOINT_TYPE.CLAN_POINT);
            case EPointNoticType.EPOINTNOTIC_GUILD_CONTRIBUTION:
                return Global.GuildMgr.GuildInfo.Value.ContribPoint;
        }

        return 0;
    }
}
