/*
 * Runs a messenger window with three tabs: a server friend list, a block list, and a Facebook view
 * split into a friend grid and an invite grid. Showing the window or picking a list tab calls
 * LoadList, which rebuilds m_Grid from Global.FriendMgr for the current m_ListType. The Facebook
 * tab logs in if needed and then calls OFaceBookRefreshBtn. That method clears both Facebook
 * grids, asks Global.FacebookMgr to stream friend and invite entries into them, and starts
 * CO_LoadWWWTexture to download each entry's picture as entries arrive. The flags m_ReqFriends,
 * m_StartLoadPictUrl and m_StopLoadPictUrl coordinate the request and the coroutine, and hiding
 * the window resets all three.
 */
using UnityEngine;
using PacketDataDef;
using System.Collections;
using System.Collections.Generic;

public class CMessengerWindow : CWindow 
{
    /// <summary>
    /// LoadList indexes this array by the integer value of m_ListType, so the toggles must follow
    /// the enum order.
    /// </summary>
    public UIToggle[] m_Toggle;
    public UIReuseGrid m_Grid;
    public UIReuseGrid m_FaceBookFriendGrid;                        // FaceBook FriendGrid
    public UIReuseGrid m_FaceBookInviteGrid;                        // FaceBook InviteGrid
    public UIToggle[] m_FacebookBackToggle;
    public GameObject m_FaceBookFriendView;
    public GameObject m_FaceBookInviteView;
    public UILabel m_FriendCountLabel;
    public UILabel m_BlockListToolTipLabel;
    public GameObject m_UseBtn;
    public GameObject m_FriendListBack;
    public GameObject m_FaceBookBack;
    public UILabel m_FacebookFriendInfo;
    public GameObject m_ListInfo;
    public CButtonControl m_FaceBookLoginBtn;
    public CButtonControl m_FaceBookRefreshBtn;
    /// <summary>
    /// Picks which list LoadList builds into m_Grid and is copied into every row's data; Tab02
    /// leaves it unchanged.
    /// </summary>
    EFRIEND_LIST_TYPE m_ListType;
    /// <summary>
    /// True while CO_LoadWWWTexture runs; OFaceBookRefreshBtn will not start a new request while it
    /// is set.
    /// </summary>
    bool m_StartLoadPictUrl = false;
    /// <summary>
    /// Set by the ReqFriends completion callback to tell the coroutine that no more entries will
    /// arrive, so it may exit once both grids are caught up.
    /// </summary>
    bool m_StopLoadPictUrl = false;
    /// <summary>
    /// Blocks overlapping friend requests; it is cleared by the completion callback or when the
    /// window hides.
    /// </summary>
    bool m_ReqFriends = false;

    protected override void InitWindow()
    {
        m_Grid.InitData( null );
        m_FaceBookFriendGrid.InitData(null);
        m_FaceBookInviteGrid.InitData(null);
        m_ListType = EFRIEND_LIST_TYPE.ELIST_TYPE_FRIEND;

        GlobalUtill.GameObjectActive(m_FriendListBack, true);
        GlobalUtill.GameObjectActive(m_FaceBookBack, false);
        GlobalUtill.GameObjectActive(m_ListInfo, true);
    }

    public override void OnActive( bool bActive )
    {
        base.OnActive( bActive );
        if( bActive == true )
        {
            LoadList();
        }
        else
        {
            // Coroutines are stopped before the flags are cleared; otherwise a request cut short
            // here would leave OFaceBookRefreshBtn refusing every later refresh.
            StopAllCoroutines();
            m_ReqFriends = false;
            m_StartLoadPictUrl = false;
            m_StopLoadPictUrl = false;
            Global.WindowMgr.WaitingWindow.Stop( 0.0f );
			Global.FacebookMgr.ReqFriendCallBackReset();
        }
    }

    public void Clear()
    {
        m_Grid.ClearItem( true );
        m_ListType = EFRIEND_LIST_TYPE.ELIST_TYPE_FRIEND;
    }

    // 친구 리스트
    public void Tab00()
    {
        // Toggle change events fire on both check and uncheck, so each tab handler reacts only
        // when its toggle becomes true.
        if( UIToggle.current == null )
            return;

        if (UIToggle.current.value == false)
            return;

        m_ListType = EFRIEND_LIST_TYPE.ELIST_TYPE_FRIEND;
        GlobalUtill.GameObjectActive(m_FriendListBack, true);
        GlobalUtill.GameObjectActive(m_FaceBookBack, false);
        LoadList();
    }

    // 차단 리스트
    public void Tab01()
    {
        if (UIToggle.current == null)
            return;

        if (UIToggle.current.value == false)
            return;

        // 차단리스로 변경
        m_ListType = EFRIEND_LIST_TYPE.ELIST_TYPE_BLOCK;
        GlobalUtill.GameObjectActive(m_FriendListBack, true);
        GlobalUtill.GameObjectActive(m_FaceBookBack, false);
        LoadList();
    }

    // 페이스북 리스트
    public void Tab02()
    {
        if (UIToggle.current == null)
            return;

        if (UIToggle.current.value == false)
            return;

        // The Facebook tab hides the add-friend button and the friend background, and it does not
        // change m_ListType.
        GlobalUtill.GameObjectActive(m_UseBtn, false);
        GlobalUtill.GameObjectActive(m_FriendListBack, false);
        GlobalUtill.GameObjectActive(m_FaceBookBack, true);
        // All sub-tab toggles are cleared and the first is selected, so the Facebook view always
        // opens on the friend grid.
        for (int i = 0; i < m_FacebookBackToggle.Length; ++i)
            m_FacebookBackToggle[i].value = false;

        m_FacebookBackToggle[0].value = true;
        m_FaceBookFriendView.SetActive(true);
        m_FaceBookInviteView.SetActive(false);
        
        SetFacebook();
    }

    public void FacebookTab01()
    {
        if (UIToggle.current == null)
            return;

        if (UIToggle.current.value == false)
            return;
        m_FaceBookFriendView.SetActive(true);
        m_FaceBookInviteView.SetActive(false);
        // The cells are redrawn so that pictures loaded while this view was hidden appear.
        m_FaceBookFriendGrid.UpdateAllCellData();
    }

    public void FacebookTab02()
    {
        if (UIToggle.current == null)
            return;

        if (UIToggle.current.value == false)
            return;
        m_FaceBookFriendView.SetActive(false);
        m_FaceBookInviteView.SetActive(true);
        m_FaceBookInviteGrid.UpdateAllCellData();
    }

    public void UseBtn()
    {
        if (m_ListType == EFRIEND_LIST_TYPE.ELIST_TYPE_FRIEND)
        {
            // The callback receives the confirm flag and the entered name and runs later, after
            // the edit box closes.
            Global.WindowMgr.CreateMsgBoxEdit(IGlobal.DataMgr.GetInterFaceText(3033),
                this, delegate(bool b, string Name)
                {
                    if (b == true)
                    {
                        // An empty name, or one longer than 32 characters (33 and up), shows a
                        // notice and sends no request.
                        if (32 < Name.Length || string.IsNullOrEmpty(Name) == true)
                        {
                            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(390));
                            return;
                        }
                        // This is checked again because the user may have switched tabs before
                        // confirming.
                        if (m_ListType == EFRIEND_LIST_TYPE.ELIST_TYPE_FRIEND)
                        {
                            Global.NoticeMgr.AddPopUpNotice(string.Format(IGlobal.DataMgr.GetInterFaceText(686), Name));
                            Global.NetworkMgr.ReqInsertFriend(Name);
                        }
                    }
                }
                );
        }
    }

    public void LoadList()
    {
        m_Grid.ClearItem(true);

        for( int i = 0; i < m_Toggle.Length; ++i )
            m_Toggle[i].value = false;

        // Any list type without a matching toggle leaves every toggle unchecked.
        if ((int)m_ListType < m_Toggle.Length)
            m_Toggle[(int)m_ListType].value = true;

        ((Component)m_FriendCountLabel).gameObject.SetActive(false);
        ((Component)m_BlockListToolTipLabel).gameObject.SetActive(false);
        
        switch( m_ListType )
        {
        case EFRIEND_LIST_TYPE.ELIST_TYPE_FRIEND:
            LoadFriendList();
            ((Component)m_FriendCountLabel).gameObject.SetActive(true);
            // The count is m_Grid.MaxCellData, read after LoadFriendList has added the rows, shown
            // against a fixed 50.
            m_FriendCountLabel.text = string.Format("{0}/50", m_Grid.MaxCellData);
            m_UseBtn.SetActive( true );
            break;
        case EFRIEND_LIST_TYPE.ELIST_TYPE_BLOCK:
            LoadBlockList();
            ((Component)m_BlockListToolTipLabel).gameObject.SetActive(true);
            m_UseBtn.SetActive(false);
            break;
        }
    }

    /// <summary>
    /// Each FRIEND_INFO is copied into a row. Rows are added without a redraw, and the grid is
    /// refreshed once at the end; m_State is 1 for every friend row.
    /// </summary>
    void LoadFriendList()
    {
        m_Grid.ClearItem(false);

        for( int i = 0; i < Global.FriendMgr.FriendList.Count; ++i )
        {
            CFriendListData Data = new CFriendListData();
            PacketDataDef.FRIEND_INFO Info = Global.FriendMgr.FriendList[i];
            Data.m_Race = Info.Race;
            Data.m_Class = Info.Class;
            Data.m_Lev = Info.Lev;
            Data.m_GearsCore = Info.GearScore;
            Data.m_Idx = Info.Idx;
            Data.m_Gender = Info.Gender;
            Data.m_State = 1;
            Data.m_bConnect = Info.bConnect;
            Data.m_CharName  = Info.szName;
            Data.m_MessListType = m_ListType;
            m_Grid.AddItem( Data, false );
        }

        m_Grid.UpdateAllCellData();
    }

    /// <summary>
    /// Block rows carry only index, race, class and name, so level, gear score, gender and
    /// connection stay at their defaults.
    /// </summary>
    void LoadBlockList()
    {
        m_Grid.ClearItem(false);

        for( int i = 0; i < Global.FriendMgr.BlockList.Count; ++i )
        {
            CFriendListData Data = new CFriendListData();
            CFriendManager.sBLockInfo Info = Global.FriendMgr.BlockList[i];
            Data.m_Idx = Info.CharacterIdx;
            Data.m_Race = Info.Race;
            Data.m_Class = Info.Class;
            Data.m_CharName = Info.szName;
            Data.m_MessListType = m_ListType;
            m_Grid.AddItem( Data, false );
        }

        m_Grid.UpdateAllCellData();
    }

    void FacebookListClear()
    {
        m_FaceBookFriendGrid.ClearItem(false);
        m_FaceBookInviteGrid.ClearItem(false);
        // Stopping by string name matches the string-based StartCoroutine in LoadPictureUrl.
        StopCoroutine("CO_LoadWWWTexture");
    }
    
    /// <summary>
    /// m_Ui_Idx is the entry's position at insertion, so the third friend gets 2. Friend entries
    /// leave m_InviteId null, and m_Picture stays null until CO_LoadWWWTexture fills it. The first
    /// entry to arrive hides m_ListInfo.
    /// </summary>
    void LoadFacebookList(SFacebookFriendInfo Info)
    {
        CFaceBookFriendListData sInfo = new CFaceBookFriendListData();

        sInfo.m_Ui_Idx = m_FaceBookFriendGrid.DataList.Count;
        sInfo.m_Id = Info.Id;
        sInfo.m_InviteId = null;
        sInfo.m_Name = Info.Name;
        sInfo.m_PictureUrl = Info.PicUrl;
        sInfo.m_Picture = null;

        m_FaceBookFriendGrid.AddItem(sInfo, true);
        GlobalUtill.GameObjectActive(m_ListInfo, false);
    }

    void LoadFacebookList(SFacebookInviteFriendInfo Info)
    {
        CFaceBookFriendListData sInfo = new CFaceBookFriendListData();

        sInfo.m_Ui_Idx = m_FaceBookInviteGrid.DataList.Count;
        // Invite entries are the mirror case: m_Id is null and only m_InviteId identifies them.
        sInfo.m_Id = null;
        sInfo.m_InviteId = Info.InviteId;
        sInfo.m_Name = Info.Name;
        sInfo.m_PictureUrl = Info.PicUrl;
        sInfo.m_Picture = null;

        m_FaceBookInviteGrid.AddItem(sInfo, true);
        GlobalUtill.GameObjectActive(m_ListInfo, false);
    }

    // UI 갱신
    public void UpdateSocialFriendUI()
    {
        // Both grids are redrawn before the friend count label is refreshed.
        m_FaceBookFriendGrid.UpdateAllCellData();
        m_FaceBookInviteGrid.UpdateAllCellData();

        // 친구 숫자
        SetFacebookFriendInfo();
    }

    // 아이콘을 붙여라
    public void LoadPictureUrl()
    {
        // The coroutine is stopped before it is restarted, so only one instance walks the grids.
        StopCoroutine("CO_LoadWWWTexture");
        StartCoroutine("CO_LoadWWWTexture");
    }

    /// <summary>
    /// Each pass downloads at most one picture from each grid and then waits a frame, and a grid is
    /// redrawn once when its index catches up rather than after every picture. With three friends
    /// and one invite, pass 1 loads friend 0 and invite 0. Pass 2 loads friend 1 and redraws the
    /// invite grid, and pass 3 loads friend 2. Pass 4 redraws the friend grid and exits if the stop
    /// flag is set.
    /// </summary>
    IEnumerator CO_LoadWWWTexture()
    {
        m_StartLoadPictUrl = true;
        int m_LoadPictUrlIdx1 = 0;
        int m_LoadPictUrlIdx2 = 0;
        bool bUpdate1 = false;
        bool bUpdate2 = false;
        while ( true )
        {
            
            if (m_LoadPictUrlIdx1 < m_FaceBookFriendGrid.DataList.Count)
            {
                CFaceBookFriendListData Data = m_FaceBookFriendGrid.DataList[m_LoadPictUrlIdx1++] as CFaceBookFriendListData;
                // Yielding the WWW waits until the download finishes, and the using block disposes
                // it after the texture is read.
                using (WWW www = new WWW(Data.m_PictureUrl))
                {
                    yield return www;
                    Data.m_Picture = www.texture;
                    bUpdate1 = true;
                }
            }
            else if (bUpdate1)
            {
                m_FaceBookFriendGrid.UpdateAllCellData();
                bUpdate1 = false;
            }

            
            if (m_LoadPictUrlIdx2 < m_FaceBookInviteGrid.DataList.Count)
            {
                CFaceBookFriendListData Data = m_FaceBookInviteGrid.DataList[m_LoadPictUrlIdx2++] as CFaceBookFriendListData;
                using (WWW www = new WWW(Data.m_PictureUrl))
                {
                    yield return www;
                    Data.m_Picture = www.texture;
                    bUpdate2 = true;
                }
                
            }
            else if (bUpdate2)
            {
                m_FaceBookInviteGrid.UpdateAllCellData();
                bUpdate2 = false;
            }
            // The loop keeps polling until the request is done and both indices have reached their
            // counts, so entries that arrive late still get pictures.
            if (m_StopLoadPictUrl)
            {
                bool b1 = false;
                bool b2 = false;
                if (m_LoadPictUrlIdx1 >= m_FaceBookFriendGrid.DataList.Count)
                {
                    b1 = true;
                }
                if (m_LoadPictUrlIdx2 >= m_FaceBookInviteGrid.DataList.Count)
                {
                    b2 = true;
                }

                if (b1 && b2)
                {
                    m_FaceBookFriendGrid.UpdateAllCellData();
                    m_FaceBookInviteGrid.UpdateAllCellData();
                    break;
                }
            }

            yield return null;
        }

        // A coroutine stopped by StopCoroutine or StopAllCoroutines never reaches these lines;
        // hiding the window resets both flags itself.
        m_StartLoadPictUrl = false;
        m_StopLoadPictUrl = false;
    }

    // 페이스북 친구 숫자
    public void SetFacebookFriendInfo()
    {
        // Fills text 19003 with the current social friend count and the maximum.
        m_FacebookFriendInfo.text = string.Format(IGlobal.DataMgr.GetInterFaceText(19003), (Global.FriendMgr.GetSocialFriendCount()), (Global.FriendMgr.SocialFriendMax));
    }

    // 페이스북으로 설정했을때
    void SetFacebook()
    {
        // When logged out, a login is attempted automatically only if the SocialLink option is on.
        // A successful login whose link changed sends ReqUpdateSocialLink and leaves the refresh
        // to AnsUpdateSocialLink.
        if( Global.FacebookMgr.IsLogin == false )
        {
            if( Global.GameMgr.m_Option.SocialLink == true )
            {
                Global.WindowMgr.WaitingWindow.Play( true, true, false, null );
                Global.FacebookMgr.LoginFacebook( delegate( bool bRtn )
                {
                    Global.WindowMgr.WaitingWindow.Stop( 0.0f );
                    if( bRtn == true )
                    {
                        if( Global.GameMgr.m_Option.IsSocialLinkChange( EACCOUNT_TYPE.ACCOUNT_FACEBOOK, Global.FacebookMgr.GetUserID ) == true )
                        {
                            Global.NetworkMgr.ReqUpdateSocialLink( EACCOUNT_TYPE.ACCOUNT_FACEBOOK, Global.FacebookMgr.GetUserID );
                            return;
                        }
                        else
                        {
                            SetFacebookBtn();
                            OFaceBookRefreshBtn();
                        }
                    }
                }
                );
            }
        }
        else
        {
            OFaceBookRefreshBtn();
        }

        // This runs at once, before the asynchronous login returns, so the buttons show the
        // logged-out state until the callback updates them.
        SetFacebookBtn();
    }

    void SetFacebookBtn()
    {
        // The login button is hidden when the account itself is a Facebook account.
        if (Global.GameMgr.m_Option.AccountType == EACCOUNT_TYPE.ACCOUNT_FACEBOOK)
        {
            GlobalUtill.GameObjectActive(m_FaceBookLoginBtn.gameObject, false);
        }
        else
        {
            GlobalUtill.GameObjectActive(m_FaceBookLoginBtn.gameObject, true);
        }

        // Exactly one of the login and refresh buttons is enabled, depending on the login state.
        if( Global.FacebookMgr.IsLogin == true )
        {
            m_FaceBookLoginBtn.SetText( 19007 );
            m_FaceBookLoginBtn.SetEnabled( false, true );
            m_FaceBookRefreshBtn.SetEnabled( true, true );
        }
        else
        {
            m_FaceBookLoginBtn.SetText( 19006 );
            m_FaceBookLoginBtn.SetEnabled( true, true );
            m_FaceBookRefreshBtn.SetEnabled( false, true );
        }
    }

    // 페이스북 계정 연결하기
    public void OnFaceBookLoginBtn()
    {
        // When logged out, the user confirms first; a successful login then sends the link update
        // behind a waiting window.
        if( Global.FacebookMgr.IsLogin == false )
        {
            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(19008), EMSG_BOX_STYLE.YES_NO, this, delegate(bool b)
            {
                if (b == true)
                {
                    Global.WindowMgr.WaitingWindow.Play(true, true, false, null);
                    Global.FacebookMgr.LoginFacebook(delegate(bool bRtn)
                    {
                        Global.WindowMgr.WaitingWindow.Stop(0.0f);
                        if (bRtn == true)
                        {
                            Global.WindowMgr.WaitingWindow.Play(true, true, false, null);
                            Global.NetworkMgr.ReqUpdateSocialLink(EACCOUNT_TYPE.ACCOUNT_FACEBOOK, Global.FacebookMgr.GetUserID);
                        }
                    }
                    );
                }
            }
            );

            return;
        }

        // When already logged in, the link update is sent directly.
        Global.WindowMgr.WaitingWindow.Play( true, true, false, null );
        Global.NetworkMgr.ReqUpdateSocialLink( EACCOUNT_TYPE.ACCOUNT_FACEBOOK, Global.FacebookMgr.GetUserID );
    }

    /// <summary>
    /// After a link update the buttons are refreshed and a reload is attempted; OFaceBookRefreshBtn
    /// skips it if a request or a picture load is already running.
    /// </summary>
    public void AnsUpdateSocialLink()
    {
        SetFacebookBtn();
        OFaceBookRefreshBtn();
    }

    public void OFaceBookRefreshBtn()
    {
        if( Global.FacebookMgr.IsLogin == false )
            return;

        if( m_ReqFriends == true )
            return;

        if( m_StartLoadPictUrl == true )
            return;

        // The flag is set and the grids are cleared before requesting, and LoadPictureUrl runs
        // right away so the coroutine picks up entries as the callbacks add them.
        m_ReqFriends = true;
        FacebookListClear();
        Global.FriendMgr.ReqSocialFriendInfo( delegate( bool b )
        {
            SetFacebookFriendInfo();
            Global.FacebookMgr.ReqFriends(
                (SFacebookFriendInfo Info) => { LoadFacebookList(Info); },
                (SFacebookInviteFriendInfo Info) => { LoadFacebookList(Info); },
                (bool bRtn) =>
                {
                    // This runs whatever bRtn is, so the coroutine always gets its signal to
                    // finish.
                    m_StopLoadPictUrl = true;
                    m_ReqFriends = false;
                }
                );
        }
        );

        LoadPictureUrl();
    }
}
