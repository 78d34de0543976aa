/*
 * Runs the mailbox window: a paged list of mails in a reusable grid, a detail pane for the
 * selected mail, and up to MAX_ATTACHITEM reward icons. Opening the window clears it and requests
 * the first page from the post manager. Replies from the network come back through AddMail,
 * SetPostInfo, AnsPostInfo, AnsDeletePost and AnsGetPostItem, and scrolling to the end requests
 * the next page until a short page marks the last one. m_SelectMailIdx ties the detail pane to the
 * remove and receive buttons, and m_PostItem keeps the selected mail's attachments so that
 * clicking a reward icon can show its tooltip.
 */
using UnityEngine;

public class CMailBoxWindow : CWindow
{
	/// <summary>
	/// Also sizes m_PostItem and bounds the icon loops in AnsPostInfo and AnsGetPostItem, so
	/// m_RwdPos needs at least this many entries.
	/// </summary>
	public static uint MAX_ATTACHITEM = 5;		// 한번에 수거할 수 있는 최대 아이템수


	public UILabel	m_SenderName;
	public UILabel	m_LifeTime;
	public UILabel	m_MailSubject;
	public UILabel	m_MailContents;
    public UILabel  m_RecvTimeLabel;
	public GameObject	m_Reward;


	public UIButton	m_RemoveBtn;
	public UIButton	m_RecvBtn;

	public UISprite[]	m_RwdPos;		// 보상 아이템 위치 정보
	private CIcon2D[]	m_RwdIcon;

	public UIReuseGrid		m_Grid;
	public UIScrollBar		m_Scroll;					// 스크롤바 핸들링 예외시키기위해

    /// <summary>
    /// 0 means no mail is selected; the remove and receive handlers and IsSelectIdx all treat it
    /// that way.
    /// </summary>
    private long            m_SelectMailIdx = 0;        // 메일 큐에서 첫번째거에 대한 처리

    /// <summary>
    /// Set by SetPostInfo when a page comes back short; it stops ScrollValueChange from requesting
    /// more pages.
    /// </summary>
    private bool			m_bLastPage = false;         // 마지막 페이지
    /// <summary>
    /// Lets OpenPostCheck auto-open a mail only once after each Clear or ClearPostList.
    /// </summary>
    private bool            m_bFirstOpen = true;

	/// <summary>
	/// Holds the selected mail's attachments by icon slot; null marks an empty slot, so ShowToolTip
	/// ignores clicks on it.
	/// </summary>
	private System.Nullable<PacketDataDef.POST_ITEM>[] m_PostItem = new System.Nullable<PacketDataDef.POST_ITEM>[(int)MAX_ATTACHITEM];

	protected override void InitWindow ()
	{
		m_RwdIcon = new CIcon2D[m_RwdPos.Length];

		for(int i = 0 ; i < m_RwdPos.Length ; ++i)
		{
			m_RwdIcon[i] = Global.WindowMgr.CreateIcon2D(m_RwdPos[i].gameObject, this, "OnRewardIconClick").GetComponent<CIcon2D>();
			// The icon's Data holds its slot index, which OnRewardIconClick passes back as the
			// index into m_PostItem.
			m_RwdIcon[i].Data = i;
		}

		m_Grid.InitData(null);

		Clear();
	}
	public override void OnActive (bool bActive)
	{
		base.OnActive (bActive);

		if(bActive == true)
		{
			// Opening resets the detail pane and paging state, then requests the list starting
			// from index 0.
			Clear();
            Global.PostMgr.ReqPostList(0);
		}
		else
		{
			// Closing refreshes the unread post count and removes the post alarm notice.
			Global.NetworkMgr.ReqPostCount();
			Global.NoticeMgr.DeleteNoticeAlarm(ENoticeAlarmType.POST_ALARM, ENoticeAlarmSubType.POST_ALARM, true);	//-- Delete Post Alarm;
		}
	}
    #region 메일 제어
    /// <summary>
    /// Resets the detail pane, buttons and paging flags but leaves grid items in place.
    /// </summary>
    public void Clear()
	{
		m_Reward.SetActive(false);
        m_RecvTimeLabel.gameObject.SetActive(false);
		m_RemoveBtn.isEnabled = false;
		m_RecvBtn.isEnabled = false;

        m_SelectMailIdx = 0;
		m_SenderName.text = string.Empty;
		m_LifeTime.text = string.Empty;
		m_MailSubject.text = string.Empty;
		m_MailContents.text = string.Empty;

        m_bLastPage = false;
        m_bFirstOpen = true;
    }

	/// <summary>
	/// Empties the grid and resets paging and the detail pane; unlike Clear, it leaves m_Reward's
	/// active state unchanged.
	/// </summary>
	public void ClearPostList()
	{
        m_Grid.ClearItem(true);
		m_RecvTimeLabel.gameObject.SetActive(false);
		m_RemoveBtn.isEnabled = false;
		m_RecvBtn.isEnabled = false;

        m_SelectMailIdx = 0;
        m_SenderName.text = string.Empty;
		m_LifeTime.text = string.Empty;
		m_MailSubject.text = string.Empty;
		m_MailContents.text = string.Empty;

        m_bLastPage = false;
        m_bFirstOpen = true;
    }
    public bool IsSelectIdx(long Idx)
    {
        if (m_SelectMailIdx == 0)
        {
            return false;
        }

        if (Idx == m_SelectMailIdx)
        {
            return true;
        }
        return false;
    }

	public void AddMail(PacketDataDef.POST_LIST PData)
	{
        bool bIsAdd = false;
        // Scans all cells so that a mail already in the grid, for example from an overlapping
        // page, is not added a second time.
        for( int i = 0; i < m_Grid.MaxCellData; ++i )
        {
            CMailData _Data = m_Grid.GetCellData(i) as CMailData;
            if( _Data.m_MailIdx == PData.Idx )
            {
                bIsAdd = true;
            }
        }

        if( bIsAdd == false )
        {
            CMailData _md = new CMailData();
            _md.m_MailIdx = PData.Idx;
            _md.m_bRead = PData.bRead;
            _md.m_szSenderName = PData.szSenderName;
            _md.m_szTitle = PData.szTitle;
            _md.m_Type = PData.Type;

            m_Grid.AddItem(_md, false);
        }
    }

    public void OpenPostCheck( long Idx )
    {
        m_Grid.UpdateAllCellData();

        // 처음 오픈일경우에만
        if( m_bFirstOpen == true )
        {
            m_bFirstOpen = false;
            Global.NetworkMgr.ReqPostInfo( Idx );
        }
    }

    public void OpenPost(long Idx)
    {
        m_Grid.UpdateAllCellData();

        // Unlike OpenPostCheck, this always requests the mail's details.
        Global.NetworkMgr.ReqPostInfo( Idx );
    }

    public void AnsDeletePost(long Idx)
    {
        for (int i = 0; i < m_Grid.MaxCellData; ++i)
        {
            CMailData _Data = m_Grid.GetCellData(i) as CMailData;
            if (_Data.m_MailIdx == Idx)
            {
                // Removes only the first cell with this index, then refreshes the grid.
                m_Grid.RemoveItem(_Data, false);
                break;
            }
        }
        m_Grid.UpdateAllCellData();

        // If the deleted mail was the selected one, the detail pane and buttons are reset to the
        // nothing-selected state.
        if( m_SelectMailIdx == Idx )
        {
            m_Reward.SetActive( false );
            m_RemoveBtn.isEnabled = false;
            m_RecvBtn.isEnabled = false;

            m_SelectMailIdx = 0;
            m_SenderName.text = string.Empty;
            m_LifeTime.text = string.Empty;
            m_MailSubject.text = string.Empty;
            m_MailContents.text = string.Empty;

            m_RecvBtn.isEnabled = false;
        }
    }

    /// <summary>
    /// Confirmation handler for delete-all; it acts only on OK. It requests the first mail's
    /// details and sets RecvAll to true when RecvAll is still false and the first index is
    /// positive.
    /// </summary>
    private void ReqClearPostList(bool bResult)
    {
        if( bResult == false )
        {
            return ;
        }

        if( Global.PostMgr.RecvAll == false )
        {
            long firstIdx = Global.PostMgr.GetFirstIdx();
            if( 0 < firstIdx )
            {
                m_Grid.UpdateAllCellData();
                Global.NetworkMgr.ReqPostInfo( firstIdx );

                Global.PostMgr.RecvAll = true;
            }
        }
    }
    #endregion

    public void ReqPostInfo(long iSelectIdx)
    {
        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.MAIL) == true)
        {
            return;
        }

        // Re-selecting the mail that is already shown sends no request.
        if (m_SelectMailIdx == iSelectIdx)
        {
            return ;
        }



		Global.NetworkMgr.ReqPostInfo(iSelectIdx);
    }

    #region 패킷 응답 함수
    public void AnsPostInfo(PacketDataDef.POST_INFO info, PacketDataDef.POST_ITEM[] item, int iRwdNum)
	{
        m_RecvTimeLabel.gameObject.SetActive(true);

		Global.PostMgr.SetRead(info.Idx, 1);				

		Global.ItemMgr.HideToolTip();

        m_SelectMailIdx = info.Idx;
		m_SenderName.text = info.szSenderName;
		m_MailSubject.text = info.szTitle;
		m_MailContents.text = "";
		
		switch((EPOST_TYPE)info.Type)
		{
		case EPOST_TYPE.JACKPOT:
		case EPOST_TYPE.DUNGEON_CLEAR:
		case EPOST_TYPE.DUNGEON_RECORD:
		case EPOST_TYPE.SUPER_TOWER:
			// Contents of these types are expected as "id/message". Without a slash, the id stays
			// 0 and the message stays empty, and the contents text stays empty when the id has no
			// dungeon or field definition.
			int indexSlash = info.szContents.IndexOf("/");
			ushort uiDgId = 0;
			string strMsg = string.Empty;
			if(indexSlash != -1)
			{
				string dgIdStr = info.szContents.Substring(0, indexSlash);
				uiDgId = ushort.Parse(dgIdStr);
				strMsg = info.szContents.Substring(indexSlash+1, info.szContents.Length-(indexSlash+1));
			}

			SIndunDEF? indunDef = IGlobal.DataMgr.GetIndunDef(uiDgId);
			if(indunDef == null)
				break;

			SFieldDEF? fieldDef = IGlobal.DataMgr.GetFieldDef(indunDef.Value.Id);
			if(fieldDef == null)
				break;

			// Shows the field name found through the dungeon definition, followed by the text
			// after the slash.
			m_MailContents.text = string.Format("{0} {1}", IGlobal.DataMgr.GetNameText(fieldDef.Value.NameId), strMsg);
			break;


		case EPOST_TYPE.WING_COMPLETE:
			indexSlash = info.szContents.IndexOf("/");
			uiDgId = 0;
			strMsg = string.Empty;
			if(indexSlash != -1)
			{
				string dgIdStr = info.szContents.Substring(0, indexSlash);
				uiDgId = ushort.Parse(dgIdStr);
				strMsg = info.szContents.Substring(indexSlash+1, info.szContents.Length-(indexSlash+1));
			}

			// The interface text shown has the id 4165 plus the id parsed before the slash.
			m_MailContents.text = string.Format("{0} {1}", IGlobal.DataMgr.GetInterFaceText((uint)(4165 + uiDgId)), strMsg);
			break;

		default:
			m_MailContents.text = info.szContents;
			break;
		}

		uint lifetime = Global.PostMgr.GetLifeTime(info.Idx);
		// Remaining lifetime is in seconds. More than one day rounds up to days, more than one
		// hour shows whole hours, and anything less shows minutes. For example, 200000 s gives 2
		// days and 27200 s over, so 3 days; 90000 s gives 1 day, then 25 hours; 5000 s gives 1
		// hour, then 83 minutes.
		uint day = lifetime / 86400;
		uint second = lifetime % 86400;
		uint count = 0;
		string szCount=string.Empty;
		m_LifeTime.text = string.Empty;

		if(lifetime > 0)
		{
			if(day > 1)
			{
				if(second > 0)
					count = day + 1;
				else
					count = day;

				szCount = IGlobal.DataMgr.GetInterFaceText(858);
			}
			else
			{
				day = lifetime / 3600;
				if(day > 1)
				{
					count = day;
					szCount = IGlobal.DataMgr.GetInterFaceText(859);
				}
				else
				{
					count = lifetime / 60;
					szCount = IGlobal.DataMgr.GetInterFaceText(860);
				}
			}

			m_LifeTime.text = count.ToString() + szCount;
		}


		m_RemoveBtn.isEnabled = true;
		// Receive is disabled here and turned back on below only if the mail has rewards.
		m_RecvBtn.isEnabled = false;

		for(int i = 0; i < m_Grid.MaxCellData; ++i)
		{
			CMailData _Data = m_Grid.GetCellData(i) as CMailData;
			if(_Data.m_MailIdx == info.Idx)
			{
				// Copies the server's read flag into the grid cell so the list shows the mail as
				// read.
				_Data.m_bRead = info.Read;
			}
		}
		m_Grid.UpdateAllCellData();

		// 보상 수령처리
		m_Reward.SetActive(false);
		// Every slot is hidden and cleared first, so no icon or tooltip from a previously viewed
		// mail is left behind.
		for(uint i = 0 ; i < MAX_ATTACHITEM; ++i)
		{
			m_RwdIcon[i].gameObject.SetActive(false);
			m_PostItem[i] = null;
		}

		if(iRwdNum > 0)
		{
			m_Reward.SetActive(true);
			m_RecvBtn.isEnabled = true;
			// Only the first iRwdNum entries of item are used, each going into the slot with the
			// same index.
			for(int i = 0 ; i < iRwdNum; ++i)
			{
				m_PostItem[i] = item[i];

				m_RwdIcon[i]. gameObject.SetActive(true);
				m_RwdIcon[i].Reset();

				switch((EPOSTITEM_TYPE)item[i].Type)
				{
				case EPOSTITEM_TYPE.ITEM:
					SItemDEF? itemDef = IGlobal.DataMgr.GetItemDef(item[i].ItemId);
					
					if(itemDef != null)
						m_RwdIcon[i].SetItem(itemDef, (EITEM_SUB_GRADE)item[i].Lev, item[i].Amount, true);
					break;
				case EPOSTITEM_TYPE.POINT:
					m_RwdIcon[i].SetPointSprite((EPOINT_TYPE)item[i].ItemId);
					m_RwdIcon[i].SetCount(item[i].Amount);
					break;
				case EPOSTITEM_TYPE.BOOTY:
					SBootyDEF? bootyDef = IGlobal.DataMgr.GetBootyDef(item[i].ItemId);

					if(bootyDef != null)
						m_RwdIcon[i].SetBooty(bootyDef, item[i].Amount);
					break;
				case EPOSTITEM_TYPE.EXP:
					m_RwdIcon[i].SetBackSprite(EICON_SPRITE_ID.ICON_SPRITE_EXP);
					m_RwdIcon[i].SetCount(item[i].Amount);
					break;
				}
			}
		}
	}

	/// <summary>
	/// After the items are collected, the icons and reward panel are hidden and receive is
	/// disabled; the mail stays selected.
	/// </summary>
	public void AnsGetPostItem(long Idx)
	{
		for(uint i = 0 ; i < MAX_ATTACHITEM; ++i)
		{
			m_RwdIcon[i].gameObject.SetActive(false);
		}

		m_Reward.SetActive(false);

		m_RecvBtn.isEnabled = false;
    }
    #endregion

    #region 툴팁 관련
    public void OnRewardIconClick(CBaseIcon Icon)
	{
		ShowToolTip((int)Icon.Data);
	}

	void ShowToolTip(int iSelectBtn)
	{
		if(m_PostItem[iSelectBtn] == null)
			return;

		// The tooltip shown depends on the attachment type; a type not handled here shows nothing.
		if (m_PostItem[iSelectBtn].Value.Type == (ushort)EPOSTITEM_TYPE.ITEM)
		{
			SItemDEF? itemDef = IGlobal.DataMgr.GetItemDef(m_PostItem[iSelectBtn].Value.ItemId);

			if(itemDef == null)
				return;

			Global.ItemMgr.ShowSimpleToolTip(itemDef, false, 0);
		}
		else if (m_PostItem[iSelectBtn].Value.Type == (ushort)EPOSTITEM_TYPE.BOOTY)
		{
			SBootyDEF? bootyDef = IGlobal.DataMgr.GetBootyDef(m_PostItem[iSelectBtn].Value.ItemId);

			if(bootyDef == null)
				return;

			Global.BootyMgr.ShowToolTip(bootyDef);
		}
		else if (m_PostItem[iSelectBtn].Value.Type == (ushort)EPOSTITEM_TYPE.POINT)
		{
			CCurrencyManager.ShowToolTip((EPOINT_TYPE)m_PostItem[iSelectBtn].Value.ItemId, (long)m_PostItem[iSelectBtn].Value.Amount);
		}
		else if (m_PostItem[iSelectBtn].Value.Type == (ushort)EPOSTITEM_TYPE.EXP)
		{
            CCurrencyManager.ShowToolTipExp((long)m_PostItem[iSelectBtn].Value.Amount);
		}
	}
    #endregion

    #region UI 버튼 인풋처리
    public void OnBtnRemove()						// 아이템제거버튼
	{
        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.MAIL) == true)
        {
            return;
        }

        if (m_SelectMailIdx == 0)
        {
            return;
        }

		// The delete request uses m_SelectMailIdx as it is when OK is pressed, not when the button
		// was clicked.
		Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(855), EMSG_BOX_STYLE.OK_CANCEL, this
			, (bool bResult ) => { if(bResult) Global.NetworkMgr.ReqDeletePost(m_SelectMailIdx); } );
	}
	public void OnBtnRecv()				// 아이템수거버튼
	{
        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.MAIL) == true)
        {
            return;
        }

		if (m_SelectMailIdx == 0)
			return ;

		Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(857), EMSG_BOX_STYLE.OK_CANCEL, this
			, (bool bResult ) => { if(bResult) Global.NetworkMgr.ReqGetPostItem(m_SelectMailIdx); } );
	}

	public void OnBtnRemoveAll()		// 일괄 삭제버튼
	{
        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.MAIL) == true)
        {
            return;
        }

		// The confirmation box appears only when the grid holds at least one mail.
		if (m_Grid.MaxCellData > 0)
		{
			Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(856), EMSG_BOX_STYLE.OK_CANCEL, this, ReqClearPostList);
		}
	}
	#endregion

    public void SetReadAll()
    {
        for (int i = 0; i < m_Grid.MaxCellData; ++i)
        {
            CMailData _Data = m_Grid.GetCellData( i ) as CMailData;
            // Marks each cell read (1) locally and then redraws the grid.
            _Data.m_bRead = 1;
        }
        m_Grid.UpdateAllCellData();
    }

    public void SetPostInfo( int PageSize, ushort ListNum )
    {
        // A page with fewer entries than the page size is the last one; for example, 7 of 20 sets
        // m_bLastPage.
        if( ListNum < PageSize )
        {
            m_bLastPage = true;
        }
    }

    public void ScrollValueChange()
    {
        if( IsActive() == false )
        {
            return;
        }

        // The next page is requested only when the scroll bar reaches the end, more pages remain
        // and no request is already showing the waiting window. The request starts after the last
        // index the post manager holds.
        if( m_Scroll.value >= 1.0f && m_bLastPage == false && Global.WindowMgr.WaitingWindow.IsActive() == false )
        {
            Global.PostMgr.ReqPostList( Global.PostMgr.GetLastIdx() );
        }
    }
}
