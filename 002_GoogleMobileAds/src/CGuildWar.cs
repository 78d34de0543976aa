/*
 * Tracks guild war state: an in-war flag, a request flag, connection details per field id and a
 * state per character. The add methods insert or overwrite by key, and the getters return null
 * when either the key or the map is missing. UpdateGuildWarIndunMemberState turns a character's
 * stored score into its job-name title. The state methods drive the skirmish window from start
 * banner to guild result. EndLoadSession drops member states and the skirmish window but keeps
 * field info.
 */
using System.Collections.Generic;
using PacketDataDef;
using UnityEngine;

public class CGuildWar
{
    private bool m_IsGuildWar;

    private bool m_IsGuildWarRequest;

    /// <summary>
    /// Created on the first add and keyed by field id, so each field has one entry and a later add
    /// replaces the earlier one.
    /// </summary>
    private Dictionary<ushort, SGuildWarInfo> m_GuildWarInfoList;

    /// <summary>
    /// Keyed by Info.Idx. UpdateGuildWarIndunMemberState looks it up with a character's
    /// ObjectIdentity.m_Idx.
    /// </summary>
    private Dictionary<ulong, GUILDWARINDUNMEMBERSTATE_INFO> m_GuildWarIndunMemberState;

    public bool IsGuildWar
    {
        get { return m_IsGuildWar; }
    }

    public bool IsGuildWarRequest
    {
        get { return m_IsGuildWarRequest; }
        set { m_IsGuildWarRequest = value; }
    }

    public struct SGuildWarInfo
    {
        public uint Token;
        public ushort FieldId;
        public PacketDataDef.SERVER_INFO ServerInfo;
    }

    /// <summary>
    /// Empties both maps but keeps the instances; either map may still be null if nothing was ever
    /// added.
    /// </summary>
    public void Init()
    {
        m_IsGuildWar = false;
        m_IsGuildWarRequest = false;

        if (m_GuildWarInfoList != null)
        {
            m_GuildWarInfoList.Clear();
        }

        if (m_GuildWarIndunMemberState != null)
        {
            m_GuildWarIndunMemberState.Clear();
        }
    }

    public void AnsLoginInDun()
    {
        m_IsGuildWar = true;
    }

    public void AnsLoginSession()
    {
        m_IsGuildWar = false;
    }

    public void EndLoadGuildPvp()
    {
        m_IsGuildWar = true;
    }

    /// <summary>
    /// Only member states are cleared here; field info survives until Init.
    /// </summary>
    public void EndLoadSession()
    {
        m_IsGuildWar = false;

        if (m_GuildWarIndunMemberState != null)
        {
            m_GuildWarIndunMemberState.Clear();
        }

        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.SkirmishWindow);
    }

    public void WaitState()
    {
        m_IsGuildWar = true;

        Global.WindowMgr.HideWindow(EWINDOW_ID.MOB_DEAD);

        var Map = Global.WindowMgr.GetActiveWindow<CMapWindow>(EWINDOW_ID.MapWindow);
        if (Map != null)
        {
            Map.OnBtnOpenMap();
        }
    }

    public void BeginState()
    {
        Global.HERO.AutoManager.AutoUseItem();

        Global.WindowMgr.HideWindow(EWINDOW_ID.MOB_DEAD);

        var Skirmish = Global.WindowMgr.GetDynamicWindow<CSkirmishWindow>(EWINDOW_ID.SkirmishWindow);
        if (Skirmish != null)
        {
            if (Skirmish.IsActive() == false)
            {
                Skirmish.SetActiveWindow(true);
            }

            Skirmish.ShowStart();
        }
    }

    public void RunState(float RunTime)
    {
        Global.WindowMgr.HideWindow(EWINDOW_ID.MOB_DEAD);

        var Skirmish = Global.WindowMgr.GetActiveWindow<CSkirmishWindow>(EWINDOW_ID.SkirmishWindow);
        if (Skirmish != null)
        {
            Skirmish.HideStart();
        }
    }

    /// <summary>
    /// Stops auto hunting and closes the war view and trade windows. It then shows the guild result
    /// in the skirmish window, activating the window first if hidden.
    /// </summary>
    public void EndState(bool Result, float TimeOut, INDUNREWARD_INFO[] Info, GUILDWARINDUNGUILD_INFO[] GuildInfo)
    {
        Global.HERO.AutoManager.StopAutoHunting();

        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.GUILD_WAR_VIEW);
        Global.WindowMgr.HideWindow(EWINDOW_ID.TRADE);

        var Skirmish = Global.WindowMgr.GetDynamicWindow<CSkirmishWindow>(EWINDOW_ID.SkirmishWindow);
        if (Skirmish != null)
        {
            if (Skirmish.IsActive() == false)
            {
                Skirmish.SetActiveWindow(true);
            }

            Skirmish.ShowResult_Guild(Result, Info, GuildInfo);
        }
    }

    public void DestroyState()
    {
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.GUILD_WAR_OBSERVER);
    }

    public void AddGuildWarInfoList(ushort FieldId, uint Token, PacketDataDef.SERVER_INFO ServerInfo)
    {
        if (m_GuildWarInfoList == null)
        {
            m_GuildWarInfoList = new Dictionary<ushort, SGuildWarInfo>();
        }

        var Info = new SGuildWarInfo();
        Info.Token = Token;
        Info.FieldId = FieldId;
        Info.ServerInfo = ServerInfo;

        if (m_GuildWarInfoList.ContainsKey(FieldId))
        {
            m_GuildWarInfoList[FieldId] = Info;
        }
        else
        {
            m_GuildWarInfoList.Add(FieldId, Info);
        }
    }

    /// <summary>
    /// Returns a copy of the stored struct, or null when the field has no entry or no map exists
    /// yet.
    /// </summary>
    public SGuildWarInfo? GetGuildWarInfo(ushort FieldId)
    {
        if (m_GuildWarInfoList != null && m_GuildWarInfoList.ContainsKey(FieldId))
        {
            return m_GuildWarInfoList[FieldId];
        }
        return null;
    }

    public void AddGuildWarIndunMemberState(PacketDataDef.GUILDWARINDUNMEMBERSTATE_INFO Info)
    {
        if (m_GuildWarIndunMemberState == null)
        {
            m_GuildWarIndunMemberState = new Dictionary<ulong, GUILDWARINDUNMEMBERSTATE_INFO>();
        }

        if (m_GuildWarIndunMemberState.ContainsKey(Info.Idx))
        {
            m_GuildWarIndunMemberState[Info.Idx] = Info;
        }
        else
        {
            m_GuildWarIndunMemberState.Add(Info.Idx, Info);
        }
    }

    public GUILDWARINDUNMEMBERSTATE_INFO? GetGuildWarIndunMemberState(ulong Idx)
    {
        if (m_GuildWarIndunMemberState == null)
        {
            return null;
        }

        if (m_GuildWarIndunMemberState.ContainsKey(Idx))
        {
            return m_GuildWarIndunMemberState[Idx];
        }

        return null;
    }

    /// <summary>
    /// A character with no stored state keeps its current title. When bUpdate is true, it is
    /// forwarded to SetJobName.
    /// </summary>
    public void UpdateGuildWarIndunMemberState(CCharacter Character, bool bUpdate = true)
    {
        if (Character == null)
        {
            return;
        }

        var Info = GetGuildWarIndunMemberState(Character.ObjectIdentity.m_Idx);
        if (Info != null)
        {
            var Title = string.Empty;
            // Scores of 0 or 1 give an empty title, which clears it. A score of 3 gives the
            // format's prefix followed by +3.
            if (Info.Value.Score > 1)
            {
                Title = string.Format("[FF5E00]+{0}", Info.Value.Score);
            }
            Character.SetJobName(Title, bUpdate);
        }
    }
}
