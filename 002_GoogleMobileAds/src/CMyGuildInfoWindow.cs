/*
 * Shows the player's own guild: header labels, a notice that members with the notice permission
 * can edit, and a reusable grid of members filtered by one of three tabs (all, online, offline).
 * m_eMemberListType is the shared state that picks which of Global.GuildMgr's online and offline
 * lists fill the grid. OnActive and the tab handlers rebuild the grid through SetMemberGrid, while
 * AddGuildMember, DeleteGuildMember and SynGuildMember patch it in place and then call
 * UpdateMemberGrid to refresh each row's data. A row action needs its target stored through
 * SetClickCellInfo before CellClick runs, because every action reads those fields and most clear
 * them afterwards.
 */
using UnityEngine;
using System;

public class CMyGuildInfoWindow : CWindow
{
    #region MyRegion

    public UILabel m_GuildName;
    public UILabel m_GuildLev;
    public UILabel m_GuildRank;

    public UILabel m_GUildNotice;

    public UILabel m_GUildMember;
    public UILabel m_GuildTotalContrib;
    public UISlider m_GuildExp;

    public UIInput m_GuildNoticeInput;

    public UIReuseGrid m_Grid;
    public UIReuseScrollView m_ReuseScrollView;

    /// <summary>
    /// OnActive indexes this array by the integer value of m_eMemberListType, so element i must be
    /// the toggle for the list type whose enum value is i.
    /// </summary>
    public UIToggle[] m_Toggle;

    /// <summary>
    /// OnActive sets each button's m_TempData to an interface text id, which OnToggleInfoBtnClick
    /// shows as a tooltip; the array needs at least three elements.
    /// </summary>
    public CButtonControl[] m_ToggleInfo;


    /// <summary>
    /// InitWindow sets this to ALL and only the OnTab handlers change it. OnActive does not reset
    /// it, so the last chosen tab is kept when the window is shown again.
    /// </summary>
    private EGUILDMEMBER_LIST_TYPE m_eMemberListType;

    //설정된 길드 권한
    private SGuildPermit? m_PermitData = null;

    //길드원 클릭 정보
    ulong m_iSelectMemberIdx = 0;
    /// <summary>
    /// These fields and the index above are filled by SetClickCellInfo. CellClick ignores a click
    /// while the index or position is 0 or the name is empty, and the actions reset all three to
    /// these defaults.
    /// </summary>
    UInt16 m_iSelectMemberPosition = 0;
    string m_szSelectMemberName = string.Empty;

    #endregion

    #region Override

    protected override void InitWindow()
    {
        m_Grid.InitData(null);
		m_eMemberListType = EGUILDMEMBER_LIST_TYPE.EGUILDMEMBER_LIST_TYPE_ALL;
	}

	public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);

        if (bActive == true)
        {
            // Old rows are dropped before SetMemberGrid refills the grid below.
            m_Grid.ClearItem();
            m_ToggleInfo[0].m_TempData = 3100u;
            m_ToggleInfo[1].m_TempData = 3101u;
            m_ToggleInfo[2].m_TempData = 3102u;

			// Cached guild info fills the header at once. Otherwise a request is sent with 0 for a
			// member and 1 for a non-member, and the header labels are not filled here.
			if (Global.GuildMgr.GuildInfo != null)
			{
				SetGuildInfo((PacketDataDef.MYGUILDINFO) Global.GuildMgr.GuildInfo);
			}
			else
			{
				Global.NetworkMgr.ReqGuildInfo((byte)(Global.GuildMgr.IsMember() ? 0 : 1), 0);
			}

			// All toggles are switched off and then the one for the kept list type is switched on,
			// so the highlighted tab matches m_eMemberListType. If a tab handler fires from this,
			// it does not rebuild the grid, because the type has not changed.
			ClearToggle();
			m_Toggle[(int) m_eMemberListType].value = true;

			SetMemberGrid();           
        }
    }

    void ClearToggle()
    {
        for (int i=0;i<m_Toggle.Length;i++)
        {
            m_Toggle[i].value = false;
        }
    }
    #endregion

    /// <summary>
    /// Blanks the header, drops the cached permission and empties the grid. The notice input, list
    /// type and selected member are left as they are.
    /// </summary>
    public void Clear()
    {
        m_GuildName.text = string.Empty;
        m_GuildLev.text = string.Empty;
        m_GuildRank.text = string.Empty;
        m_GUildMember.text = string.Empty;
        m_GUildNotice.text = string.Empty;
        m_GuildTotalContrib.text = string.Empty;

        m_GuildExp.value = 0;

        m_PermitData = null;

        m_Grid.ClearItem();
    }

    public void SetGuildInfo(PacketDataDef.MYGUILDINFO InfoData)
    {
        m_GuildName.text = InfoData.szGuildName;
        m_GuildLev.text = string.Format(IGlobal.DataMgr.GetInterFaceText(241), InfoData.Lev);

        // uint.MaxValue is the one ranking that is not printed through DisplayWithSuffix; it shows
        // a dash.
        if (InfoData.Ranking == uint.MaxValue)
        {
            m_GuildRank.text = "-";
        }
        else
        {
            m_GuildRank.text = InfoData.Ranking.DisplayWithSuffix();
        }

        m_GUildNotice.text = InfoData.szNotice;

        // The "n0" format adds group separators and no decimals, e.g. 1234567 becomes 1,234,567
        // under an en-US culture.
        m_GuildTotalContrib.text = string.Format("{0:n0}", InfoData.ContribPoint);

        // Without a level row for Lev, the member count and the exp bar keep their previous
        // values. The bar is the fraction of this level's Exp, e.g. Exp 250 against a level Exp of
        // 1000 gives 0.25.
        SGuildLev? GuildLevData = IGlobal.DataMgr.GetGuildLev(InfoData.Lev);
        if (GuildLevData != null)
        {
            // This uses the packet's MemberCnt. SetMemberGrid and SetGuildMemberCnt later write
            // the same label from the grid's row count instead.
            m_GUildMember.text = string.Format(IGlobal.DataMgr.GetInterFaceText(46), InfoData.MemberCnt,((SGuildLev)GuildLevData).TotalMemberCnt );
            m_GuildExp.value = (float)InfoData.Exp / (float)((SGuildLev)GuildLevData).Exp;
        }

        // The permission row comes from the player's own guild position. Notice == 1 swaps the
        // read-only label for the editable input, prefilled with the current notice. With no
        // permission row, neither object's active state changes.
        m_PermitData = IGlobal.DataMgr.GetGuildPermit(Global.GuildMgr.MyPosition);
        if (m_PermitData != null)
        {
            if (((SGuildPermit)m_PermitData).Notice == 1)
            {
                m_GuildNoticeInput.gameObject.SetActive(true);
                m_GUildNotice.gameObject.SetActive(false);

                m_GuildNoticeInput.value = InfoData.szNotice;
                m_GuildNoticeInput.label.text = InfoData.szNotice;
            }
            else
            {
                m_GuildNoticeInput.gameObject.SetActive(false);
                m_GUildNotice.gameObject.SetActive(true);
            }
        }
    }

    public void ChangeGuildNoticeSUbmit()
    {
        string szNotice = m_GuildNoticeInput.value;

        //공지 필터링
        if (!IGlobal.DataMgr.IsFilter(szNotice))
        {
            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(265), EMSG_BOX_STYLE.ONE_BUTTON);
        }
        else
        {
            Global.WindowMgr.WaitingWindow.PlayWaitTime(null, EMSG_BOX_STYLE.ONE_BUTTON);
            Global.NetworkMgr.ReqSetGuildNotice(szNotice);
        }

        // The input is cleared in both cases; SetNotice or SetGuildInfo refill it.
        m_GuildNoticeInput.value = string.Empty;
        m_GuildNoticeInput.label.text = string.Empty;
    }

    /// <summary>
    /// Writes the notice to both the label and the input, so whichever of the two is active shows
    /// it.
    /// </summary>
    public void SetNotice(string szNotice)
    {
        m_GUildNotice.text = szNotice;

        m_GuildNoticeInput.label.text = szNotice;
        m_GuildNoticeInput.value = szNotice;
    }

    /// <summary>
    /// Shows the number of rows in the grid, not the guild's full member count, against the level's
    /// member cap. For example, on the online tab with 3 rows and a cap of 30, the label gets 3 and
    /// 30. Nothing changes without cached guild info or a level row.
    /// </summary>
    public void SetGuildMemberCnt()
    {
        if (Global.GuildMgr.GuildInfo != null)
        {
            SGuildLev? GuildLevData = IGlobal.DataMgr.GetGuildLev( ((PacketDataDef.MYGUILDINFO)Global.GuildMgr.GuildInfo).Lev );
            if (GuildLevData != null)
            {
                m_GUildMember.text = string.Format(IGlobal.DataMgr.GetInterFaceText(46), m_Grid.MaxCellData, ((SGuildLev)GuildLevData).TotalMemberCnt);
            }
        }        
    }

    #region MemberList

    public void SetMemberGrid()
    {
        // GuildMgr.UpdateOfflineTime runs before any rows are built from its lists.
        Global.GuildMgr.UpdateOfflineTime();

        // A type matching none of the three cases leaves the grid as it is.
        switch (m_eMemberListType)
        {
            case EGUILDMEMBER_LIST_TYPE.EGUILDMEMBER_LIST_TYPE_ALL:
                SetMemberGrid_ALL();
                break;
            case EGUILDMEMBER_LIST_TYPE.EGUILDMEMBER_LIST_TYPE_ONLINE:
                SetMemberGrid_Online();
                break;
            case EGUILDMEMBER_LIST_TYPE.EGUILDMEMBER_LIST_TYPE_OFFINE:
                SetMemberGrid_OffLine();
                break;
        }

        if (Global.GuildMgr.GuildInfo != null)
        {
            SGuildLev? GuildLevData = IGlobal.DataMgr.GetGuildLev(((PacketDataDef.MYGUILDINFO)Global.GuildMgr.GuildInfo).Lev);
            if (GuildLevData != null)
            {
                m_GUildMember.text = string.Format(IGlobal.DataMgr.GetInterFaceText(46), m_Grid.MaxCellData, ((SGuildLev)GuildLevData).TotalMemberCnt);
            }
        }
    }

    /// <summary>
    /// Inserts one member row in place unless the current tab excludes it. The offline tab drops
    /// members whose LastConnect is 0, the online tab drops those whose LastConnect is not 0, and
    /// the all tab takes both. Null input does nothing.
    /// </summary>
    public void AddGuildMember(PacketDataDef.GUILDMEMBER_INFO? NewMemberInfo)
    {
        if (NewMemberInfo != null)
        {
            if (m_eMemberListType == EGUILDMEMBER_LIST_TYPE.EGUILDMEMBER_LIST_TYPE_OFFINE)
            {
                if (((PacketDataDef.GUILDMEMBER_INFO)NewMemberInfo).LastConnect == 0)
                {
                    return;
                }
            }
            if (m_eMemberListType == EGUILDMEMBER_LIST_TYPE.EGUILDMEMBER_LIST_TYPE_ONLINE)
            {
                if (((PacketDataDef.GUILDMEMBER_INFO)NewMemberInfo).LastConnect != 0)
                {
                    return;
                }
            }


            // Lowers the scroll value by 1/n * 1/(n+1), where n is the row count before the add.
            // For example, n = 9 and value 0.5 give 0.5 - 0.0111 = 0.4889. Negative results are
            // clamped to 0.
            float fPos = m_Grid.m_ReuseScrollView.verticalScrollBar.value-(((float)1/(float)m_Grid.MaxCellData) *((float)1/((float)m_Grid.MaxCellData+1)));
            if (0 > fPos)
            {
                fPos = 0;
            }

            // With fewer than 6 rows after the add, the position resets to 0. This also covers an
            // empty grid, where 1/0 gives an infinite offset.
            if (6 > (m_Grid.MaxCellData + 1))
            {
                fPos = 0;
            }

            CGuildMemberCellData menu = new CGuildMemberCellData();
            menu.m_GuildIdx = Global.GuildMgr.GuildId;
            menu.MemberInfo = NewMemberInfo;
            // The computed value is written back after AddItem, so the scrollbar ends at the
            // position derived above rather than wherever the add leaves it.
            m_Grid.AddItem(menu);
            
            m_Grid.m_ReuseScrollView.verticalScrollBar.value = fPos;


            // Refreshes all rows' data and then the row-count label.
            UpdateMemberGrid();
            SetGuildMemberCnt();

        }
    }

    /// <summary>
    /// Removes the row for this index, then refreshes the rest. An index not in the grid only
    /// triggers the refresh.
    /// </summary>
    public void DeleteGuildMember(ulong Idx)
    {
        GridGuildMemberDelete(Idx);
        UpdateMemberGrid();
    }

    /// <summary>
    /// Moves a member between tabs on login or logout. bLogin 0 removes the row from the online tab
    /// and adds it to the offline tab; any other value does the reverse. On the all tab, no rows
    /// move and only UpdateMemberGrid refreshes their data.
    /// </summary>
    public void SynGuildMember(ulong CharacterIdx, byte bLogin)
    {
        if (bLogin == 0)
        {
            switch (m_eMemberListType)
            {
                case EGUILDMEMBER_LIST_TYPE.EGUILDMEMBER_LIST_TYPE_ONLINE:
                    GridGuildMemberDelete(CharacterIdx);
                    break;
                case EGUILDMEMBER_LIST_TYPE.EGUILDMEMBER_LIST_TYPE_OFFINE:
                    GridGuildMemberAdd(CharacterIdx);
                    break;
            }
        }
        else
        {
            switch (m_eMemberListType)
            {
                case EGUILDMEMBER_LIST_TYPE.EGUILDMEMBER_LIST_TYPE_ONLINE:
                    GridGuildMemberAdd(CharacterIdx);
                    break;
                case EGUILDMEMBER_LIST_TYPE.EGUILDMEMBER_LIST_TYPE_OFFINE:
                    GridGuildMemberDelete(CharacterIdx);
                    break;
            }
        }

        UpdateMemberGrid();
    }

    /// <summary>
    /// Removes only the first row whose member Idx matches, then stops searching.
    /// </summary>
    void GridGuildMemberDelete(ulong Idx)
    {
        for (int i = 0; i < m_Grid.MaxCellData; i++)
        {
            CGuildMemberCellData cData = m_Grid.GetCellData(i) as CGuildMemberCellData;

            if (cData.MemberInfo.Value.Idx == Idx)
            {
                float fPos = m_Grid.m_ReuseScrollView.verticalScrollBar.value + ((float)1 / (float)(m_Grid.MaxCellData - 1) * (1 / m_Grid.MaxCellData));

                if (0 > fPos)
                {
                    fPos = 0;
                }
                
                // Once fewer than 6 rows remain, the scroll resets to 0, as in the add path.
                if (6 > (m_Grid.MaxCellData-1))
                {
                    fPos = 0;
                }

                m_Grid.RemoveItem(cData);
                m_Grid.m_ReuseScrollView.verticalScrollBar.value = fPos;
                break;
            }
        }
    }

    /// <summary>
    /// Looks the member up in the online list first and then the offline list, and adds a row only
    /// if found. The row-count label is refreshed either way.
    /// </summary>
    void GridGuildMemberAdd(ulong Idx)
    {
        PacketDataDef.GUILDMEMBER_INFO? MemberInfo = null;

        bool bOnline = false;
        //온라인인지 확인
        for (int i = 0; i < Global.GuildMgr.OnLineMembList.Count; i++)
        {
            if(Idx == Global.GuildMgr.OnLineMembList[i].Idx)
            {
                MemberInfo = Global.GuildMgr.OnLineMembList[i];
                bOnline = true;
                break;
            }
        }

        if(!bOnline)
        {
            for (int i = 0; i < Global.GuildMgr.OffLineMembList.Count; i++)
            {
                if (Idx == Global.GuildMgr.OffLineMembList[i].Idx)
                {
                    MemberInfo = Global.GuildMgr.OffLineMembList[i];
                    break;
                }
            }
        }



        if (MemberInfo != null)
        {
            // Same offset and clamps as in AddGuildMember: a negative result or fewer than 6 rows
            // after the add gives 0.
            float fPos = m_Grid.m_ReuseScrollView.verticalScrollBar.value - (((float)1 / (float)m_Grid.MaxCellData) * ((float)1 / (float)(m_Grid.MaxCellData + 1)));
            if (0 > fPos)
            {
                fPos = 0;
            }

            if (6 > (m_Grid.MaxCellData + 1))
            {
                fPos = 0;
            }


            CGuildMemberCellData cData = new CGuildMemberCellData();
            cData.m_GuildIdx = Global.GuildMgr.GuildId;
            cData.MemberInfo = MemberInfo;

            m_Grid.AddItem(cData);

            m_Grid.m_ReuseScrollView.verticalScrollBar.value = fPos;
        }

        SetGuildMemberCnt();
    }

    /// <summary>
    /// Refreshes the data of existing rows without rebuilding them, then redraws each
    /// GuildMemberCell. With no cell list it returns at once; with an empty grid it rebuilds
    /// everything through SetMemberGrid instead.
    /// </summary>
    public void UpdateMemberGrid()
    {
        if(m_Grid.CellListData == null)
        {
            return;
        }

        if(m_Grid.MaxCellData == 0)
        {
            SetMemberGrid();
            return;
        }

        for (int i = 0; i < m_Grid.MaxCellData; i++)
        {
            CGuildMemberCellData cData = m_Grid.GetCellData(i) as CGuildMemberCellData;

            if (cData != null)
            {
                bool bUpdate = false;


                // The tab decides which lists a row may be refreshed from: the online tab uses the
                // online list, the offline tab the offline list, and the all tab both, online
                // first.
                bool bOnline = false;
                if(m_eMemberListType == EGUILDMEMBER_LIST_TYPE.EGUILDMEMBER_LIST_TYPE_ONLINE || m_eMemberListType == EGUILDMEMBER_LIST_TYPE.EGUILDMEMBER_LIST_TYPE_ALL)
                {
                    bOnline = true;
                }

                bool bOffline = false;
                if(m_eMemberListType == EGUILDMEMBER_LIST_TYPE.EGUILDMEMBER_LIST_TYPE_OFFINE || m_eMemberListType == EGUILDMEMBER_LIST_TYPE.EGUILDMEMBER_LIST_TYPE_ALL)
                {
                    bOffline = true;
                }


                if (bOnline)
                {
                    //온라인인지 확인
                    for (int j = 0; j < Global.GuildMgr.OnLineMembList.Count; j++)
                    {
                        if (cData.MemberInfo.Value.Idx == Global.GuildMgr.OnLineMembList[j].Idx)
                        {
                            cData.MemberInfo = Global.GuildMgr.OnLineMembList[j];
                            bUpdate = true;
                            break;
                        }
                    }
                }
                

                // A row found in neither allowed list keeps its old MemberInfo.
                if (!bUpdate && bOffline)
                {
                    for (int j = 0; j < Global.GuildMgr.OffLineMembList.Count; j++)
                    {
                        if (cData.MemberInfo.Value.Idx == Global.GuildMgr.OffLineMembList[j].Idx)
                        {
                            cData.MemberInfo = Global.GuildMgr.OffLineMembList[j];
                            break;
                        }
                    }
                }
            }
        }

        

        // Cells are redrawn only after the data pass, so they show the refreshed MemberInfo.
        if(m_Grid.CellListData != null)
        {
            for(int i=0;i< m_Grid.CellListData.Length; i++)
            {
                GuildMemberCell memberCell = m_Grid.CellListData[i] as GuildMemberCell;

                if(null != memberCell)
                {
                    memberCell.UpdateMember();
                }
            }
        }

        SetGuildMemberCnt();
    }

    /// <summary>
    /// Online members are added before offline ones, so on the all tab online rows come first. The
    /// grid is redrawn once with UpdateAllCellData after all rows are in.
    /// </summary>
    void SetMemberGrid_ALL()
    {
        m_Grid.ClearItem(false);

        for (int i = 0; i < Global.GuildMgr.OnLineMembList.Count; i++)
        {
            CGuildMemberCellData menu = new CGuildMemberCellData();
            menu.m_GuildIdx = Global.GuildMgr.GuildId;
            menu.MemberInfo = Global.GuildMgr.OnLineMembList[i];

            if (menu.MemberInfo != null)
            {
                m_Grid.AddItem(menu, false);
            }
        }

        for (int i = 0; i < Global.GuildMgr.OffLineMembList.Count; i++)
        {
            CGuildMemberCellData menu = new CGuildMemberCellData();
            menu.m_GuildIdx = Global.GuildMgr.GuildId;
            menu.MemberInfo = Global.GuildMgr.OffLineMembList[i];

            if (menu.MemberInfo != null)
            {
                m_Grid.AddItem(menu, false);
            }
        }
        m_Grid.UpdateAllCellData();
        SetGuildMemberCnt();
    }

    /// <summary>
    /// Same as SetMemberGrid_ALL, but filled from the online list only.
    /// </summary>
    void SetMemberGrid_Online()
    {
        m_Grid.ClearItem(false);

        for (int i = 0; i < Global.GuildMgr.OnLineMembList.Count; i++)
        {
            CGuildMemberCellData menu = new CGuildMemberCellData();
            menu.m_GuildIdx = Global.GuildMgr.GuildId;
            menu.MemberInfo = Global.GuildMgr.OnLineMembList[i];

            if (menu.MemberInfo != null)
            {
                m_Grid.AddItem(menu, false);
            }
        }


        m_Grid.UpdateAllCellData();
        SetGuildMemberCnt();
    }

    /// <summary>
    /// Same as SetMemberGrid_ALL, but filled from the offline list only.
    /// </summary>
    void SetMemberGrid_OffLine()
    {
        m_Grid.ClearItem(false);

        for (int i = 0; i < Global.GuildMgr.OffLineMembList.Count; i++)
        {
            CGuildMemberCellData menu = new CGuildMemberCellData();
            menu.m_GuildIdx = Global.GuildMgr.GuildId;
            menu.MemberInfo = Global.GuildMgr.OffLineMembList[i];

            if (menu.MemberInfo != null)
            {
                m_Grid.AddItem(menu, false);
            }
        }        

        m_Grid.UpdateAllCellData();
        SetGuildMemberCnt();
    }

    #endregion

        
        

    #region Button
    /// <summary>
    /// Stores the member that the next CellClick action applies to. Calling it with zeros and an
    /// empty name clears the selection.
    /// </summary>
    public void SetClickCellInfo(ulong iIdx, UInt16 iPosition, string szName)
    {
        m_iSelectMemberIdx = iIdx;
        m_iSelectMemberPosition = iPosition;
        m_szSelectMemberName = szName;
    }





    public void OnTab0()
    {
        // Returns when no toggle is firing or the firing toggle was switched off, so only
        // switching a tab on counts. The grid is rebuilt only when the type actually changes.
        if(UIToggle.current == null)
        {
            return;
        }

        if (UIToggle.current.value == false)
        {
            return;
        }
        if (m_eMemberListType != EGUILDMEMBER_LIST_TYPE.EGUILDMEMBER_LIST_TYPE_ALL)
        {
            m_eMemberListType = EGUILDMEMBER_LIST_TYPE.EGUILDMEMBER_LIST_TYPE_ALL;
            SetMemberGrid();
        }
    }

    /// <summary>
    /// Same checks as OnTab0, for the online tab.
    /// </summary>
    public void OnTab1()
    {
        if (UIToggle.current == null)
        {
            return;
        }

        if (UIToggle.current.value == false)
        {
            return;
        }

        if (m_eMemberListType != EGUILDMEMBER_LIST_TYPE.EGUILDMEMBER_LIST_TYPE_ONLINE)
        {
            m_eMemberListType = EGUILDMEMBER_LIST_TYPE.EGUILDMEMBER_LIST_TYPE_ONLINE;
            SetMemberGrid();
        }
    }
    /// <summary>
    /// Same checks as OnTab0, for the offline tab.
    /// </summary>
    public void OnTab2()
    {
        if (UIToggle.current == null)
        {
            return;
        }

        if (UIToggle.current.value == false)
        {
            return;
        }

        if (m_eMemberListType != EGUILDMEMBER_LIST_TYPE.EGUILDMEMBER_LIST_TYPE_OFFINE)
        {
            m_eMemberListType = EGUILDMEMBER_LIST_TYPE.EGUILDMEMBER_LIST_TYPE_OFFINE;
            SetMemberGrid();
        }
    }

    public void OnToggleInfoBtnClick(CButtonControl BtnCtrl)
    {
        if(null == BtnCtrl)
        {
            return;
        }
        // m_TempData holds the text id set in OnActive.
        uint dwIndex = (uint)BtnCtrl.m_TempData;
        CGameToolTip.Show(IGlobal.DataMgr.GetInterFaceText(dwIndex), true);
    }

    /// <summary>
    /// Runs the chosen action on the member stored by SetClickCellInfo. The click is dropped if any
    /// of the three fields is unset, and unknown types only clear the selection.
    /// </summary>
    public void CellClick(EGUILD_CELLCLICK_TYPE eType)
    {
        //유효성 확인
        if (m_iSelectMemberIdx == 0)
        {
            return;
        }
        if (m_iSelectMemberPosition == 0)
        {
            return;
        }
        if( string.IsNullOrEmpty(m_szSelectMemberName) )
        {
            return;
        }

        switch(eType)
        {
            case EGUILD_CELLCLICK_TYPE.EXAMINE:
                Examine();
                break;
            case EGUILD_CELLCLICK_TYPE.WHISPER:
                whisper();
                break;
            // ChangePostion sends the given position code only after the player confirms the box.
            case EGUILD_CELLCLICK_TYPE.LEADER:
                //위임
                ChangePostion(5);
                break;
            case EGUILD_CELLCLICK_TYPE.CO_LEADER:
                //부마스터 임명
                ChangePostion(3);
                break;
            case EGUILD_CELLCLICK_TYPE.GENERAL:
                //장로 임명
                ChangePostion(4);
                break;
            case EGUILD_CELLCLICK_TYPE.MEMBER:
                //길드원 임명
                ChangePostion(2);
                break;
            case EGUILD_CELLCLICK_TYPE.ENTRUST:
                Entrust();
                break;
            case EGUILD_CELLCLICK_TYPE.DEPORT:
                Deport();
                break;
            // Unlike the other actions, Party leaves the selection set.
            case EGUILD_CELLCLICK_TYPE.PARTY:
                Party(); 
                break;
            default:
                SetClickCellInfo(0, 0, string.Empty);
                break;
        }
    }

    /// <summary>
    /// The view request is skipped while the VIEW network lock is held, but the selection is
    /// cleared either way.
    /// </summary>
    void Examine()
    {
		if (!Global.NetworkMgr.IsNetLock(ENET_LOCK.VIEW))
		{
			Global.NetworkMgr.ReqViewCharacterInfo(m_iSelectMemberIdx);
		}

		SetClickCellInfo(0, 0, string.Empty);
	}

    /// <summary>
    /// Opens chat full size on the whisper tab, addressed to the selected name, and closes the hero
    /// menu if it is open. If the chat window cannot be got, nothing happens and the selection
    /// stays.
    /// </summary>
    void whisper()
    {
        CChatWindow ChatWindow = Global.WindowMgr.GetDynamicWindow<CChatWindow>(EWINDOW_ID.ChatWindow);
        if (null != ChatWindow)
        {
            if(!ChatWindow.IsActive())
            {
                ChatWindow.SetActiveWindow(true);
            }


            CHeroMenuWindow HeroMenuWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);

            if (null != HeroMenuWindow && HeroMenuWindow.IsActive())
            {
                HeroMenuWindow.OnClose();
            }

            ChatWindow.SetChatWin(ECAHTWIN_SIZE_TYPE.FULL);
            ChatWindow.SetBigMode(EChatTab.WHISPER, true);
            ChatWindow.SetWhisperInput(m_szSelectMemberName);

            SetClickCellInfo(0, 0, string.Empty);
        }
	}

    /// <summary>
    /// The confirm text takes the name now, but the callback reads m_iSelectMemberIdx only when the
    /// box is answered, so the field must still hold the same member then. The selection is cleared
    /// on both yes and no.
    /// </summary>
    private void ChangePostion(UInt16 iPosition)
    {       

        Global.WindowMgr.CreateMsgBox(string.Format(IGlobal.DataMgr.GetInterFaceText(4151), m_szSelectMemberName), EMSG_BOX_STYLE.TWO_BUTTON, null,
            delegate (bool bResult)
            {
                if (bResult)
                {
                    Global.NetworkMgr.ReqChangeGuildPosition(m_iSelectMemberIdx, iPosition);
                }

                SetClickCellInfo(0, 0, string.Empty);
            }
        );
    }


    /// <summary>
    /// Confirms and then sends ReqChangeGuildMater for the selected member. As in ChangePostion,
    /// the index is read when the box is answered and the selection is cleared afterwards.
    /// </summary>
    void Entrust()
    {
        Global.WindowMgr.CreateMsgBox(string.Format(IGlobal.DataMgr.GetInterFaceText(4117), m_szSelectMemberName), EMSG_BOX_STYLE.TWO_BUTTON, null,
            delegate (bool bResult)
            {
                if (bResult)
                {
                    Global.NetworkMgr.ReqChangeGuildMater(m_iSelectMemberIdx);
                }

				SetClickCellInfo(0, 0, string.Empty);
			}
        );
    }

    /// <summary>
    /// Confirms and then sends ReqRejectGuildMember for the selected member, with the same timing
    /// and clearing as Entrust.
    /// </summary>
    void Deport()
    {
        Global.WindowMgr.CreateMsgBox(string.Format(IGlobal.DataMgr.GetInterFaceText(4118), m_szSelectMemberName), EMSG_BOX_STYLE.TWO_BUTTON, null,
            delegate (bool bResult)
            {
                if (bResult)
                {
                    Global.NetworkMgr.ReqRejectGuildMember(m_iSelectMemberIdx);
                }

				SetClickCellInfo(0, 0, string.Empty);
			}
        );
    }


    void Party()
    {
		// With a PartyCount of 4 or more, a notice is shown and no request is sent. Otherwise the
		// party request for the selected member goes out only after confirmation.
		if (Global.PartyMgr.PartyCount >= 4)
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(3053));
		}
		else
		{
			Global.WindowMgr.CreateMsgBox(string.Format(IGlobal.DataMgr.GetInterFaceText(674), m_szSelectMemberName), EMSG_BOX_STYLE.TWO_BUTTON, this,
				delegate (bool bResult)
				{
					if (bResult)
					{
						Global.NetworkMgr.ReqJoinParty(m_iSelectMemberIdx);
					}
				}
			);
		}
    }
    #endregion

}
