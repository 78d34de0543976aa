/*
 * Holds the client's siege war data: an active flag, the current siege dungeon id, and four tables
 * keyed by field or dungeon id for server connection info, matching prices, owning guilds and tax
 * rates. The login, load and phase methods mirror CPvp's: they set or clear the flag and show,
 * hide or destroy the map and skirmish windows. Each Add method creates its table on first use and
 * inserts or overwrites by key. The Get methods return null or 0 when the table or key is missing.
 * Init clears the tables but keeps the instances.
 */
using System.Collections.Generic;

/// <summary>
/// Owning guild of one siege dungeon. AddOwnerGuildId fills MemberInfo, and it is searched for
/// GUILD_POSITION_01 to find the guild master.
/// </summary>
public class COwnerGuildInfo
{
    public ulong GuildId = 0;
    public string GuildName = null;
    public List<PacketDataDef.GUILDMEMBER_INFO> MemberInfo = null;
}

public class CSiegeWar
{
    // Info    
    public struct SSiegeWarInfo
    {
        /// <summary>
        /// Stored per FieldId by AddSiegeWarInfoList together with the ServerInfo received with it.
        /// </summary>
        public uint Token;
        public ushort FieldId;
        public PacketDataDef.SERVER_INFO ServerInfo;
    }

    public struct SSiegeWarMatchingInfo
    {
        public ushort IndunId;
        /// <summary>
        /// Filled from int arguments in AddSiegeWarMatchingInfo.
        /// </summary>
        public long Price;
        public long MinPrice;
    }
  
    private bool m_IsSiegeWar = false;
    private ushort m_SiegeWarIndunId = 0;
    /// <summary>
    /// Each of these tables stays null until its first Add call.
    /// </summary>
    private Dictionary<ushort, SSiegeWarMatchingInfo> m_SiegeWarMatching = null;
    private Dictionary<ushort, SSiegeWarInfo> m_SiegeWarInfoList = null;
    private Dictionary<ushort, COwnerGuildInfo> m_OwnerGuild = null;
    /// <summary>
    /// GetTaxRate also returns 0 for an unknown dungeon, so a 0% rate looks the same as a missing
    /// entry.
    /// </summary>
    private Dictionary<ushort, ushort> m_TaxRates = null; // 세율( 10 == 10% )

    public ushort SiegeWarIndunId { get { return m_SiegeWarIndunId; } set { m_SiegeWarIndunId = value; } }
    public bool IsSiegeWar { get { return m_IsSiegeWar; } }

    /// <summary>
    /// Empties each table that exists. The member lists of the owner entries are cleared before the
    /// owner table itself. SiegeWarIndunId is left as it is.
    /// </summary>
    public void Init()
    {
        if (m_SiegeWarInfoList != null)
        {
            m_SiegeWarInfoList.Clear();
        }


        if (m_SiegeWarMatching != null)
        {
            m_SiegeWarMatching.Clear();
        }

        if (m_TaxRates != null)
        {
            m_TaxRates.Clear();
        }

        if (m_OwnerGuild != null)
        {
            foreach (KeyValuePair<ushort, COwnerGuildInfo> Owner in m_OwnerGuild)
            {
                COwnerGuildInfo Info = Owner.Value;
                if (Info.MemberInfo != null)
                {
                    Info.MemberInfo.Clear();
                }
            }
            m_OwnerGuild.Clear();
        }

        m_IsSiegeWar = false;        
    }

    public void AnsLoginInDun()
    {
        m_IsSiegeWar = true;
    }

    public void AnsLoginSession()
    {
        m_IsSiegeWar = false;
    }

    public void EndLoadSiegeWar()
    {
        m_IsSiegeWar = true;
    }

    public void EndLoadSession()
    {
        m_IsSiegeWar = false;
        // Destroys the skirmish window so that the next match builds a new one.
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.SkirmishWindow);
    }

    /// <summary>
    /// Unlike CPvp.WaitState, this opens the map whatever the dungeon sub-type.
    /// </summary>
    public void WaitState()
    {
        m_IsSiegeWar = true;

        // 거점점령
        Global.WindowMgr.HideWindow(EWINDOW_ID.WINDOW_ID_MINIMAP_FULLVIEW);

        // Open Map
        CMapWindow MapWindow = Global.WindowMgr.GetActiveWindow<CMapWindow>(EWINDOW_ID.MapWindow);
        if (MapWindow != null)
            MapWindow.OnBtnOpenMap();
    }

    /// <summary>
    /// Hides the minimap full view again, as each phase here does.
    /// </summary>
    public void BeginState()
    {
        Global.HERO.AutoManager.AutoUseItem();

        // 거점점령
        Global.WindowMgr.HideWindow(EWINDOW_ID.WINDOW_ID_MINIMAP_FULLVIEW);

        // Show Start
        CSkirmishWindow Window = Global.WindowMgr.GetDynamicWindow<CSkirmishWindow>(EWINDOW_ID.SkirmishWindow);
        if (Window != null)
        {
            if( !Window.IsActive() )
                Window.SetActiveWindow( true );

            Window.ShowStart();
        }
    }

    public void RunState(float RunTime)
    {
        // 거점점령
        Global.WindowMgr.HideWindow(EWINDOW_ID.WINDOW_ID_MINIMAP_FULLVIEW);

        // Hide Start
        CSkirmishWindow Window = Global.WindowMgr.GetActiveWindow<CSkirmishWindow>(EWINDOW_ID.SkirmishWindow);
        if (Window != null)
        {
            Window.HideStart();
        }
    }

    /// <summary>
    /// Stops auto hunting and closes the enter and map windows before the result screen shows the
    /// rewards and guild results.
    /// </summary>
    public void EndState(bool Result, float TimeOut, PacketDataDef.INDUNREWARD_INFO[] Info, PacketDataDef.SIEGEWARINDUNGUILD_INFO[] SiegewarGuildInfo)
    {
        Global.HERO.AutoManager.StopAutoHunting();

        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.DungeonEnterWindow);
        Global.WindowMgr.HideWindow(EWINDOW_ID.MapWindow);

        CSkirmishWindow Window = Global.WindowMgr.GetDynamicWindow<CSkirmishWindow>(EWINDOW_ID.SkirmishWindow);
        if (Window != null)
        {
            if( !Window.IsActive() )
                Window.SetActiveWindow( true );

            Window.ShowResult_Siegewar(Result, Info, SiegewarGuildInfo);
        }
    }

    public void DestroyState()
    {
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.WINDOW_ID_SIEGE_WAR_INFO);
    }

    /// <summary>
    /// Overwrites any entry with the same FieldId.
    /// </summary>
    public void AddSiegeWarInfoList(ushort FieldId, uint Token, PacketDataDef.SERVER_INFO ServerInfo)
    {
        if (m_SiegeWarInfoList == null)
        {
            m_SiegeWarInfoList = new Dictionary<ushort, SSiegeWarInfo>();
        }

        SSiegeWarInfo Info = new SSiegeWarInfo();
        Info.Token = Token;
        Info.FieldId = FieldId;
        Info.ServerInfo = ServerInfo;

        if (m_SiegeWarInfoList.ContainsKey(FieldId))
        {
            m_SiegeWarInfoList[FieldId] = Info;
        }
        else
        {
            m_SiegeWarInfoList.Add(FieldId, Info);
        }
    }


    public SSiegeWarInfo? GetSiegeWarInfo(ushort FieldId)
    {
        if (m_SiegeWarInfoList != null && m_SiegeWarInfoList.ContainsKey(FieldId))
            return m_SiegeWarInfoList[FieldId];

        return null;
    }

    /// <summary>
    /// The int prices are widened into the long fields. A repeated IndunId replaces the earlier
    /// entry.
    /// </summary>
    public void AddSiegeWarMatchingInfo(ushort IndunId, int Price, int MinPrice)
    {
        if (m_SiegeWarMatching == null)
        {
            m_SiegeWarMatching = new Dictionary<ushort, SSiegeWarMatchingInfo>();
        }

        SSiegeWarMatchingInfo Info = new SSiegeWarMatchingInfo();
        Info.IndunId = IndunId;
        Info.Price = Price;
        Info.MinPrice = MinPrice;

        if (m_SiegeWarMatching.ContainsKey(IndunId))
        {
            m_SiegeWarMatching[IndunId] = Info;
        }
        else
        {
            m_SiegeWarMatching.Add(IndunId, Info);
        }
    }

    public SSiegeWarMatchingInfo? GetSiegeWarMatchingInfo(ushort IndunId)
    {
        if (m_SiegeWarMatching != null && m_SiegeWarMatching.ContainsKey(IndunId))
            return m_SiegeWarMatching[IndunId];

        return null;
    }

    // Owner GuildID
    public void AddOwnerGuildId(ushort IndunId, ulong GuildId, string szGuildName, PacketDataDef.GUILDMEMBER_INFO[] Info)
    {
        if (m_OwnerGuild == null)
        {
            m_OwnerGuild = new Dictionary<ushort, COwnerGuildInfo>();
        }

        if (m_OwnerGuild.ContainsKey(IndunId))
        {
            if (m_OwnerGuild[IndunId].MemberInfo != null)
            {
                m_OwnerGuild[IndunId].MemberInfo.Clear();
            }
        }
        else
        {
            m_OwnerGuild.Add(IndunId, new COwnerGuildInfo());
        }

        m_OwnerGuild[IndunId].GuildId = GuildId;
        m_OwnerGuild[IndunId].GuildName = szGuildName;

        if (Info != null)
        {
            if (m_OwnerGuild[IndunId].MemberInfo == null)
            {
                m_OwnerGuild[IndunId].MemberInfo = new List<PacketDataDef.GUILDMEMBER_INFO>();
            }

            for (int i = 0; i < Info.Length; i++)
                m_OwnerGuild[IndunId].MemberInfo.Add(Info[i]);
        }
    }

    /// <summary>
    /// Returns 0 when the dungeon has no owner recorded.
    /// </summary>
    public ulong GetOwnerGuildId(ushort IndunId)
    {
        if (m_OwnerGuild != null && m_OwnerGuild.ContainsKey(IndunId))
            return m_OwnerGuild[IndunId].GuildId;

        return 0;
    }

    public COwnerGuildInfo GetOwnerGuildInfo(ushort IndunId)
    {
        if (m_OwnerGuild != null && m_OwnerGuild.ContainsKey(IndunId))
            return m_OwnerGuild[IndunId];

        return null;
    }

    /// <summary>
    /// Returns the Idx of the first member at GUILD_POSITION_01, or 0 if there is none or the
    /// member list is null.
    /// </summary>
    public ulong OwnerGuildMaster(ushort IndunId)
    {
        if (m_OwnerGuild != null && m_OwnerGuild.ContainsKey(IndunId))
        {
            COwnerGuildInfo Info = m_OwnerGuild[IndunId];
            if (Info != null && Info.MemberInfo != null)
            {
                for (int i = 0; i < Info.MemberInfo.Count; i++)
                {
                    PacketDataDef.GUILDMEMBER_INFO MemberInfo = Info.MemberInfo[i];
                    if (MemberInfo.Position == (int)EGUILD_POSITION.GUILD_POSITION_01)
                    {
                        return MemberInfo.Idx;
                    }
                }
            }
        }

        return 0;
    }

    /// <summary>
    /// Checks the owner guild of each dungeon. Returns true if Idx holds GUILD_POSITION_01 in any
    /// of them.
    /// </summary>
    public bool IsOwnerGuildMaster(ulong Idx)
    {
        if (m_OwnerGuild == null)
            return false;

        foreach (KeyValuePair<ushort, COwnerGuildInfo> Owner in m_OwnerGuild)
        {
            COwnerGuildInfo Info = Owner.Value;
            if (Info != null && Info.MemberInfo != null)
            {
                for (int i = 0; i < Info.MemberInfo.Count; i++)
                {
                    PacketDataDef.GUILDMEMBER_INFO MemberInfo = Info.MemberInfo[i];
                    if (MemberInfo.Position == (int)EGUILD_POSITION.GUILD_POSITION_01 && MemberInfo.Idx == Idx)
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Inserts the rate or replaces an earlier rate for the same IndunId.
    /// </summary>
    public void AddTaxRate(ushort IndunId, ushort TaxRate)
    {
        if (m_TaxRates == null)
        {
            m_TaxRates = new Dictionary<ushort, ushort>();
        }

        if (m_TaxRates.ContainsKey(IndunId))
        {
            m_TaxRates[IndunId] = TaxRate;
        }
        else
        {
            m_TaxRates.Add(IndunId, TaxRate);
        }
    }

    public ushort GetTaxRate(ushort IndunId)
    {
        if (m_TaxRates != null && m_TaxRates.ContainsKey(IndunId))
            return m_TaxRates[IndunId];

        return 0;
    }
}
