/*
 * Lets the player pick people to invite from four community lists shown in one reusable grid,
 * while a second grid holds the chosen invitees. Each tab handler rebuilds the community grid from
 * bookmarks, online friends, online guild members or connected party members. Every entry goes
 * through AddCommunity, which drops anyone below the level set by SetLevel and marks people
 * already in the invite grid. OnInviteButton turns the invite grid into a list of user indexes for
 * the InviteAction callback, and OnClose runs CloseAction once before hiding the window.
 * Deactivation clears both callbacks and destroys the dynamic window, so callers must set them
 * again for each showing.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CInviteWindow : CWindow
{    
    public UIReuseGrid m_CommunityGrid;
    public UIReuseGrid m_InviteGrid;

    /// <summary>
    /// Receives the selected users from OnInviteButton. Cleared when the window deactivates.
    /// </summary>
    private Action<List<PacketDataDef.USER_INFO>> m_InviteAction;
    public Action<List<PacketDataDef.USER_INFO>> InviteAction { set { m_InviteAction = value; } }
    
    private Action m_CloseAction;
    public Action CloseAction { set { m_CloseAction = value; } }


    /// <summary>
    /// Minimum level for community entries. The value 0 turns the filter off.
    /// </summary>
    private UInt16 m_Level;


    protected override void InitWindow()
    {
        m_CommunityGrid.InitData(null);
        m_InviteGrid.InitData(null);
    }

    

    public override void SetActiveWindow(bool bActive)
    {
        base.SetActiveWindow(bActive);

        // Registers the window on the popup display stack when it is shown, and pops it when it is
        // hidden.
        if (bActive)
            Global.WindowMgr.AddDisplayPopup(EWINDOW_ID.InviteWindow, null);
        else
            Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.InviteWindow);
    }

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);

        // On deactivation both callbacks are released and the dynamically created window is
        // destroyed.
        if(!bActive)
        {
            if(m_InviteAction != null)
                m_InviteAction = null;

            if(m_CloseAction != null)
                m_CloseAction = null;

            Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.InviteWindow);
        }
    }

    public void SetLevel(ushort Level)
    {
        m_Level = Level;
    }

    public void SetDepth(int Depth)
    {
        var Panel = gameObject.GetComponent<UIPanel>();
        // The window panel sits one above the given depth and both scroll view panels sit two
        // above it, so for depth 10 they get 11 and 12 and the lists draw over the window.
        Panel.depth = Depth + 1;

        m_InviteGrid.m_ReuseScrollView.panel.depth = Depth + 2;
        m_CommunityGrid.m_ReuseScrollView.panel.depth = Depth + 2;

    }

    public void AddCommunity(UInt64 Idx, string Name, UInt16 Level, UInt16 Race, UInt16 Class, byte Gender, UInt32 Gear,bool bInvite)
    {
        // With m_Level 20, a level-19 user is skipped and a level-20 user is added. With m_Level
        // 0, everyone is added.
        if(m_Level != 0 && Level < m_Level)
            return;

        CInviteCellData Data = new CInviteCellData();
        Data.m_Idx = Idx;
        Data.m_Name = Name;
        Data.m_Level = Level;
        Data.m_Class = Class;
        Data.m_Gear = Gear;
        Data.m_Gender = Gender;
        Data.m_Race = Race;
        Data.m_bInvite = bInvite;

        // Added without a refresh. Each list builder refreshes the grid once, after its loop.
        m_CommunityGrid.AddItem(Data,false);
    }

    public void SetCommunityInvite(string Name, bool bInvite)
    {
        // Only the first entry with a matching name is updated, and no grid refresh happens here,
        // so the change shows after UIReset or a rebuild.
        List<IReuseCellData> CommuniyList = m_CommunityGrid.DataList;
        for (int i = 0; i < CommuniyList.Count; ++i)
        {
            CInviteCellData Data = CommuniyList[i] as CInviteCellData;
            if(Data != null && Data.m_Name.Equals(Name))
            {
                Data.m_bInvite = bInvite;
                break;
            }            
        }
    }

    public void AddInvite(CInviteCellData Data, bool bUpdata)
    {
        m_InviteGrid.AddItem(Data, bUpdata);
    }

    public void DeleteInvite(CInviteCellData Data, bool bUpdata)
    {
        m_InviteGrid.RemoveItem(Data,bUpdata);
    }

    /// <summary>
    /// Matches invitees by name, not by index, as the community builders do when they call it.
    /// </summary>
    public bool IsInviteList(string Name)
    {
        List<IReuseCellData> InviteList = m_InviteGrid.DataList;
        for (int i = 0; i < InviteList.Count; ++i)
        {
            CInviteCellData Data = InviteList[i] as CInviteCellData;
            if (Data != null && Data.m_Name.Equals(Name))
                return true;
        }

        return false;
    }

    /// <summary>
    /// Comparison for List.Sort that gives descending order: higher level first, then higher gear
    /// score when levels are equal. For levels 30 and 25 it returns -1, so the level-30 entry comes
    /// first. Equal level and gear return 0. Both items must be CInviteCellData.
    /// </summary>
    private int SetSort(IReuseCellData D1, IReuseCellData D2)
    {
        CInviteCellData Data1 = D1 as CInviteCellData;
        CInviteCellData Data2 = D2 as CInviteCellData;

        if (Data1.m_Level < Data2.m_Level)
            return 1;

        if(Data1.m_Level == Data2.m_Level)
        {
            if(Data1.m_Gear < Data2.m_Gear)
                return 1;
            else if(Data1.m_Gear == Data2.m_Gear)
                return 0;

            return -1;
        }

        return -1;

    }

    private void SetPartyList()
    {
        m_CommunityGrid.ClearItem(false);

        Dictionary<UInt64, PacketDataDef.PARTYMEMBER_INFO> Party = Global.PartyMgr.GetParty();
        if (Party == null)
            return;

        Dictionary<ulong, PacketDataDef.PARTYMEMBER_INFO>.Enumerator data = Party.GetEnumerator();
        while (data.MoveNext())
        {
            // Skips disconnected members and the hero, who is matched by dictionary key against
            // the hero's index.
            if (data.Current.Value.bConnect == 0)
            {
                continue;
            }
            if (Global.HERO.ObjectIdentity.m_Idx == data.Current.Key)
            {
                continue;
            }
                       
            AddCommunity(data.Current.Value.UserIdx, data.Current.Value.szName, data.Current.Value.Lev, data.Current.Value.Race, 
                         data.Current.Value.Class, data.Current.Value.Gender, data.Current.Value.GearScore, IsInviteList(data.Current.Value.szName));
        }

        // Only the party tab is sorted. The other tabs keep the order of their source collections.
        m_CommunityGrid.DataList.Sort(SetSort);
        m_CommunityGrid.UpdateAllCellData();
    }
    
    private void SetGuildList()
    {
        m_CommunityGrid.ClearItem(false);

        List<PacketDataDef.GUILDMEMBER_INFO> MemberList = Global.GuildMgr.OnLineMembList;

        for (int i = 0; i < MemberList.Count; ++i)
        {
            // The hero is excluded by name here, whereas the party list compares indexes.
            if (Global.HERO.ObjectIdentity.m_Name.Equals(MemberList[i].szName))
                continue;

            AddCommunity(MemberList[i].UserIdx, MemberList[i].szName, MemberList[i].Lev, MemberList[i].Race,
                MemberList[i].Class, MemberList[i].Gender, MemberList[i].GearScore, IsInviteList(MemberList[i].szName));
        }

        m_CommunityGrid.UpdateAllCellData();
    }

    private void SetFriendList()
    {
        m_CommunityGrid.ClearItem(false);

        List<PacketDataDef.FRIEND_INFO> FriendList = Global.FriendMgr.FriendList;

        for (int i = 0; i < FriendList.Count; ++i)
        {
            // Offline friends are left out.
            if (FriendList[i].bConnect == 0)
                continue;            

            AddCommunity(FriendList[i].UserIdx, FriendList[i].szName, FriendList[i].Lev, FriendList[i].Race, 
                FriendList[i].Class, FriendList[i].Gender, FriendList[i].GearScore, IsInviteList(FriendList[i].szName));
        }

        m_CommunityGrid.UpdateAllCellData();
    }


    private void SetBookmarkList()
    {
        m_CommunityGrid.ClearItem(false);

        Dictionary<UInt64, PacketDataDef.CHATCHARACTER_INFO> BookmarkList = Global.ChatMgr.GetBookmarkUserList();
       
        if (BookmarkList != null)
        {
            Dictionary<UInt64, PacketDataDef.CHATCHARACTER_INFO>.Enumerator Bookmark = BookmarkList.GetEnumerator();
            while (Bookmark.MoveNext())
            {
                // Bookmarks have no connection filter and pass a gear score of 0.
                AddCommunity(Bookmark.Current.Value.UserIdx, Bookmark.Current.Value.szName, Bookmark.Current.Value.Lev,
                    Bookmark.Current.Value.Race, Bookmark.Current.Value.Class, Bookmark.Current.Value.Gender,0, IsInviteList(Bookmark.Current.Value.szName));
            }
        }       

        m_CommunityGrid.UpdateAllCellData();
    }


    public void UIReset()
    {
        m_CommunityGrid.UpdateAllCellData();
    }
        
    public void OnTab0()
    {
        // An NGUI toggle fires its handler both when it turns on and when it turns off, so only
        // the toggle turning on rebuilds the list.
        if (UIToggle.current == null)
            return;

        if (!UIToggle.current.value)
            return;

        SetBookmarkList();
    }

    public void OnTab1()
    {
        if (UIToggle.current == null)
            return;

        if (!UIToggle.current.value)
            return;

        SetFriendList();
    }

    public void OnTab2()
    {
        if (UIToggle.current == null)
            return;

        if (!UIToggle.current.value)
            return;

        SetGuildList();
    }

    public void OnTab3()
    {
        if (UIToggle.current == null)
            return;

        if (!UIToggle.current.value)
            return;

        SetPartyList();
    }

    public void OnClose()
    {
        // The close callback fires at most once and is cleared before the window is hidden.
        if(m_CloseAction != null)
        {
            m_CloseAction();
            m_CloseAction = null;
        }       

        SetActiveWindow(false);
    }
       
    public void OnInviteButton()
    {
        // InviteList stays null when the invite grid is empty, so the callback then receives null
        // instead of an empty list.
        List<PacketDataDef.USER_INFO> InviteList = null;
        List<IReuseCellData> TempInviteList = m_InviteGrid.DataList;
        for (int i = 0; i < TempInviteList.Count; ++i)
        {
            if (InviteList == null)
                InviteList = new List<PacketDataDef.USER_INFO>();

            CInviteCellData Data = TempInviteList[i] as CInviteCellData;

            PacketDataDef.USER_INFO Info = new PacketDataDef.USER_INFO();
            // Only the user index is filled in each USER_INFO.
            Info.Idx = Data.m_Idx;

            InviteList.Add(Info);
        }

        if (m_InviteAction != null)
            m_InviteAction(InviteList);
    }
}
