/*
 * Lists server groups, picks a default group and sends the enter request. AddServerList sorts the
 * groups with the last-used group first and skips hidden ones. It attaches each group's
 * last-played or highest-level character and fills the reusable grid, then resolves
 * m_SelectServer; SetSelectServer shows either the list or the enter panel. UpdateServerState and
 * DeleteServerState patch single grid entries, and BtnCheck moves the highlight to a given sprite
 * and selects its group. OnBtnServer enters the chosen group and saves it as the last server,
 * unless SetWaitingLines has a queue count showing.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class CServerSelectWindow : CWindow
{
    public GameObject m_List;
    public UIReuseGrid m_Grid;
    public UIButton m_ServerSelectBtn;
    private UISprite m_SelectBtn;

    public UILabel m_LastConnectServerName;
    public UILabel m_LastConnectServerChrName;

    public GameObject m_Enter;
    public UILabel m_ServerNameLabel;
    public UILabel m_ChrNameLabel;

    public GameObject m_WaitingLines;
    public UILabel m_WaitingLabel;

    private StringBuilder SB = new StringBuilder();

    private Boolean m_bWaiting = false;

    //==========================================================================
    protected override void InitWindow()
    {
        // Everything starts hidden, and the select button stays disabled until BtnCheck enables
        // it.
        m_Grid.InitData();

        GlobalUtill.GameObjectActive(m_List, false);
        GlobalUtill.GameObjectActive(m_WaitingLines, false);
        GlobalUtill.GameObjectActive(m_Enter, false);
        m_ServerSelectBtn.isEnabled = false;

        // Both are reset so a reused window starts with no selection. ConfigServer then reloads
        // the last group, and leaves 0 when there is no config.
        m_LastServer = 0;
        m_SelectServer = 0;

        ConfigServer();
    }

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);

        // While this window is active, the login window's m_Login is hidden; OnBtnBackToLogin
        // shows it again.
        if (bActive == true && Global.WindowMgr.LoginWindow != null)
        {
            Global.WindowMgr.LoginWindow.m_Login.SetActive(false);
        }
    }

    //==========================================================================
    private UInt16 m_LastServer = 0;
    /// <summary>
    /// Group id that OnBtnServer will enter; 0 means nothing is selected yet.
    /// </summary>
    private UInt16 m_SelectServer = 0;

    /// <summary>
    /// Puts the last-used group before all others and sorts the rest by ascending GrpId. With
    /// m_LastServer 3, ids 5, 1, 3 come out as 3, 1, 5.
    /// </summary>
    public Int32 CompareServerList(PacketDataDef.SERVERGROUP_INFO Info1, PacketDataDef.SERVERGROUP_INFO Info2)
    {
        if (m_LastServer == Info1.GrpId)
        {
            return -1;
        }
        else if (m_LastServer == Info2.GrpId)
        {
            return 1;
        }

        if (Info1.GrpId > Info2.GrpId)
        {
            return 1;
        }
        else if (Info1.GrpId == Info2.GrpId)
        {
            return 0;
        }

        return -1;
    }

    public void AddServerList(PacketDataDef.SERVERGROUP_INFO[] List, PacketDataDef.USER_CHARACTERINFO[] CharacterList)
    {
        if (List.Length == 0)
        {
            return;
        }

        // Array.Sort works in place, so the caller's array is reordered too.
        Array.Sort(List, CompareServerList);

        for (int n = 0; n < List.Length; ++n)
        {
            // Hidden groups get no grid cell and are also skipped in the selection pass below.
            if ((List[n].Attrib & (UInt16)PacketDataDef.ESERVER_ATTRIB.SERVER_ATTRIB_HIDE) != 0)
                continue;

        
            UInt64 LastChaIdx = Global.GameMgr.m_GameConfig.m_GameInfo.GetLastCharacterIdx(List[n].GrpId);

            CServerSelectData Data = new CServerSelectData();
            Data.ServerGroupList = List[n];
            Data.CharacterInfo = null;

            if (CharacterList != null)
            {
                // The first choice is the character whose index was saved as last played on this
                // group. A saved index of 0 never matches.
                Boolean bLto = false;
                for (int n2 = 0; n2 < CharacterList.Length; ++n2)
                {
                    if (CharacterList[n2].GrpId == List[n].GrpId &&
                        LastChaIdx != 0 &&
                        CharacterList[n2].Idx == LastChaIdx)
                    {
                        Data.CharacterInfo = CharacterList[n2];
                        bLto = true;
                        break;
                    }
                }

                if (bLto == false)
                {
                    // Otherwise the highest-level character on the group is used. The strict
                    // comparison keeps the earliest of equal levels, so levels 10, 25, 25 select
                    // the first 25. A group with no characters keeps null.
                    for (int n2 = 0; n2 < CharacterList.Length; ++n2)
                    {
                        if (CharacterList[n2].GrpId == List[n].GrpId &&
                            (Data.CharacterInfo == null || Data.CharacterInfo.Value.Lev < CharacterList[n2].Lev))
                        {
                            Data.CharacterInfo = CharacterList[n2];
                        }
                    }
                }
            }

            m_Grid.AddItem(Data, false);
        }

        // Cleared first so they stay empty when the last-used group is absent or hidden.
        this.m_LastConnectServerName.text = String.Empty;
        this.m_LastConnectServerChrName.text = String.Empty;

        for (int n = 0; n < List.Length; ++n)
        {
            if ((List[n].Attrib & (UInt16)PacketDataDef.ESERVER_ATTRIB.SERVER_ATTRIB_HIDE) != 0)
                continue;

            // The first force-connect group reached while nothing is selected becomes the default.
            // The last-used check below overrides it, and that group sorts first, so when visible
            // it is seen before any other force-connect group.
            if (m_SelectServer == 0 &&
                (List[n].Attrib & (UInt16)PacketDataDef.ESERVER_ATTRIB.SERVERGROUPATTRIB_FORCE_CONNECT) != 0)
            {
                m_SelectServer = List[n].GrpId;
            }


            if (m_LastServer == List[n].GrpId)
            {
                m_SelectServer = List[n].GrpId;
                m_LastConnectServerName.text = List[n].szName;

                UInt64 LastChaIdx = Global.GameMgr.m_GameConfig.m_GameInfo.GetLastCharacterIdx(List[n].GrpId);
                if (CharacterList != null)
                {
                    for (int n2 = 0; n2 < CharacterList.Length; ++n2)
                    {
                        if (CharacterList[n2].GrpId == List[n].GrpId &&
                            LastChaIdx != 0 &&
                            CharacterList[n2].Idx == LastChaIdx)
                        {
                            // Shows only the saved last-played character, not the highest-level
                            // fallback used for the grid cell.
                            m_LastConnectServerChrName.text = String.Format("[00ff00]Lv.{0} {1}", CharacterList[n2].Lev, CharacterList[n2].szName);
                            break;
                        }
                    }
                }
            }
        }

        // SetSelectServer reads the cells just added, so it must run after the grid is filled.
        SetSelectServer();
        m_Grid.UpdateAllCellData();
    }

    public void UpdateServerState(PacketDataDef.SERVERGROUP_INFO Info)
    {
        Boolean bLto = false;
        // Replaces the stored info of the entry with the same GrpId. An unknown group is appended
        // at the end with no character and without re-sorting.
        for (int n = 0; n < m_Grid.DataList.Count; ++n)
        {
            CServerSelectData Data = m_Grid.DataList[n] as CServerSelectData;

            if (Data != null)
            {
                if (Data.ServerGroupList.Value.GrpId == Info.GrpId)
                {
                    Data.ServerGroupList = Info;
                    bLto = true;
                    break;
                }
            }
        }

        if (bLto == false)
        {
            CServerSelectData Data = new CServerSelectData();
            Data.ServerGroupList = Info;
            Data.CharacterInfo = null;

            m_Grid.AddItem(Data, false);
        }

        m_Grid.UpdateAllCellData();
    }

    public void DeleteServerState(PacketDataDef.SERVERGROUP_INFO Info)
    {
        // Only the first entry with the same GrpId is removed. An unknown id changes nothing
        // except the redraw.
        for (int n = 0; n < m_Grid.DataList.Count; ++n)
        {
            CServerSelectData Data = m_Grid.DataList[n] as CServerSelectData;

            if (Data != null)
            {
                if (Data.ServerGroupList.Value.GrpId == Info.GrpId)
                {
                    m_Grid.RemoveItem(Data, false);
                    break;
                }
            }
        }

        m_Grid.UpdateAllCellData();
    }

    public void BtnCheck(UISprite SelctBtn, PacketDataDef.SERVERGROUP_INFO? ServerInfo)
    {
        // The previous highlight is hidden before the new sprite is shown. ServerInfo must hold a
        // value, and its GrpId becomes the group OnBtnServer enters.
        if (m_SelectBtn != null)
        {
            m_SelectBtn.gameObject.SetActive(false);
            m_ServerSelectBtn.isEnabled = true;
        }

        m_SelectBtn = SelctBtn;
        m_SelectBtn.gameObject.SetActive(true);
        m_ServerSelectBtn.isEnabled = true;
        m_SelectServer = ServerInfo.Value.GrpId;
    }

    private void ConfigServer()
    {
        if (Global.GameMgr.m_GameConfig == null)
        {
            return;
        }

        // m_LastServer drives the sort order and the default selection in AddServerList.
        m_LastServer = Global.GameMgr.m_GameConfig.m_GameInfo.m_LastServer;
    }  

    private void WriteLastConnectServer()
    {
        if (Global.GameMgr.m_GameConfig != null)
        {
            Global.GameMgr.m_GameConfig.m_GameInfo.SetLastServer(m_SelectServer);
            Global.GameMgr.m_GameConfig.m_GameInfo.Save();
        }
    }

    /// <summary>
    /// Static, and keyed by the group stored as m_LastServer in the config, not by this window's
    /// selection.
    /// </summary>
    public static void WriteLastConnectChaIdx(UInt64 ChaIdx)
    {
        if (Global.GameMgr.m_GameConfig != null)
        {
            Global.GameMgr.m_GameConfig.m_GameInfo.SetLastCharacterIdx(Global.GameMgr.m_GameConfig.m_GameInfo.m_LastServer, ChaIdx);
            Global.GameMgr.m_GameConfig.m_GameInfo.Save();
        }
    }    

    private void SetSelectServer()
    {
        Boolean bLto = false;
        if (m_SelectServer != 0)
        {
            // Walks the cells up to MaxCellData and marks the one whose group is selected, filling
            // the enter panel from it.
            for (int n = 0; n < m_Grid.MaxCellData; ++n)
            {
                CServerSelectData Data = m_Grid.GetCellData(n) as CServerSelectData;

                if (m_SelectServer == Data.ServerGroupList.Value.GrpId)
                {
                    Data.m_bLastSelectServer = true;

					uint RefID = 0;

					// Entropy picks text 23, 24 or 25 to follow the name; any other value leaves
					// RefID at 0.
					switch((PacketDataDef.ESERVER_ENTROPY)(Data.ServerGroupList.Value.Entropy))
					{
                        ///< 썰렁할 때
                        case PacketDataDef.ESERVER_ENTROPY.SERVERGROUPENTROPY_GENERAL: RefID = 23; break;
                        
                        ///< 좀 붐빌 때
                        case PacketDataDef.ESERVER_ENTROPY.SERVERGROUPENTROPY_BUSY: RefID = 24; break;
                        
                        ///< 매우 혼잡할 때
                        case PacketDataDef.ESERVER_ENTROPY.SERVERGROUPENTROPY_SUPER_BUSY: RefID = 25; break;
					}

                    m_ServerNameLabel.text = String.Format("{0} {1}", Data.ServerGroupList.Value.szName, IGlobal.DataMgr.GetInterFaceText(RefID));
                    
                    if (Data.CharacterInfo != null)
                    {
                        m_ChrNameLabel.text = String.Format("[FFFF00]Lv.{0} {1}", Data.CharacterInfo.Value.Lev, Data.CharacterInfo.Value.szName);
                    }
                    else
                    {
                        m_ChrNameLabel.text = string.Empty;
                    }

                    bLto = true;
                    break;
                }
            }
        }

        // A matched selection shows the enter panel; otherwise the list opens so a group must be
        // picked.
        if (bLto == true)
        {
            GlobalUtill.GameObjectActive(m_List, false);
            GlobalUtill.GameObjectActive(m_Enter, true);
        }
        else
        {
            GlobalUtill.GameObjectActive(m_List, true);
            GlobalUtill.GameObjectActive(m_Enter, false);
        }
    }
    //------------------------------------------------------------------------------------------------
    public void OnBtnServer()
    {
        // Entering is blocked while SetWaitingLines has the waiting display up.
        if (m_bWaiting == true)
        {
            return;
        }

        Global.WindowMgr.WaitingWindow.Play(true, true, false, null);
        
        // The request is sent only while connected to the entry server type. Otherwise the message
        // box's button quits the application.
        if (Global.NetworkMgr.ServerType == PacketDataDef.ESERVER_TYPE.SERVER_TYPE_ENTRY)
        {
            Global.NetworkMgr.ReqEnterServer(m_SelectServer);
        }
        else
        {
            Global.WindowMgr.WaitingWindow.Stop(0);

            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(98), EMSG_BOX_STYLE.ONE_BUTTON,
                null, (bResult) =>
                {
                    Global.GameMgr.AppliactionQuit();
                });
            return;
        }
        // The last server is saved and server data loaded right after the request, without waiting
        // for its reply.
        WriteLastConnectServer();
        Global.GameMgr.LoadServerData(m_SelectServer);
    }

    public void OnServerSelectBtn()
    {
        GlobalUtill.GameObjectActive(m_List, true);
        GlobalUtill.GameObjectActive(m_Enter, false);
    }

    public void OnBtnBackToLogin()
    {
        // Disconnects before closing, then restores the login window's button lock and panel.
        Global.NetworkMgr.Disconnect();

        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.ServerSelectWindow);

        if (Global.WindowMgr.LoginWindow != null)
        {
            Global.WindowMgr.LoginWindow.SetLoginBtnLock(false);
            Global.WindowMgr.LoginWindow.m_Login.SetActive(true);
        }
    }

    //==========================================================================
    public void OnWaitingBtn()
    {
        // Sends its request even while m_bWaiting is set, unlike OnBtnServer.
        Global.WindowMgr.WaitingWindow.Play(true, true, false, null);
        Global.NetworkMgr.ReqEnterServer(0);
    }

    public void SetWaitingLines(Boolean bActive, UInt32 Count)
    {
        if (bActive == true)
        {
            if (m_WaitingLines.activeSelf == false)
            {
                m_WaitingLines.SetActive(true);
            }
            // m_bWaiting follows the waiting display and gates OnBtnServer.
            m_bWaiting = true;

            // The shared builder is cleared and refilled, with Count as the first format argument
            // of text 294.
            SB.Clear();
            SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText(294), Count);
            m_WaitingLabel.text = SB.ToString();
        }
        else
        {
            if (m_WaitingLines.activeSelf == true)
            {
                m_WaitingLines.SetActive(false);
            }
            m_bWaiting = false;
        }
    }

    public Boolean IsServerList()
    {
        // True once the grid holds any entry, including ones added by UpdateServerState.
        return m_Grid.DataList.Count == 0 ? false : true;
    }
}
