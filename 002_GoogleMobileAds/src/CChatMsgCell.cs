/*
 * Draws one line of chat in a reused scroll list, or, for a row marked as the selected cell, a bar
 * of action buttons for the message's sender. UpdateData colors the text by chat type, with a
 * separate color for names containing "[GM]", and shows a race mark on a message's first line.
 * OnClick either follows a system link (character info or item tooltip) or passes the row to the
 * chat window. The button handlers open yes/no boxes and send party, guild or friend requests or
 * add a block entry. m_Buttons is indexed by EButton, so the inspector order of the array must
 * match the enum order.
 */
using UnityEngine;

public class CChatMsgCell : UIReuseScrollViewCell
{
    private enum EButton
    {
        INFO = 0,
        WHISPER,
        FRIEND,
        PARTY,
        GUILD,
        BLOCK,
        BOOKMARK,
    }

    public UILabel m_CellText;
    public UISprite m_RaceMark;

    public GameObject m_BtnCell;
    public UIButton[] m_Buttons;

    private CChatMsgData m_Data;

    public override void UpdateData(IReuseCellData CellData)
    {
        m_Data = CellData as CChatMsgData;

        // The button bar and race mark are hidden first so a reused cell carries nothing over from
        // its previous row; later branches turn them back on.
        m_BtnCell.SetActive( false );
        m_RaceMark.gameObject.SetActive( false );

        if ( true == m_Data.m_bSelectCell )
        {
            m_CellText.text = string.Empty;
            
            SetButton();
        }
        else
        {
            // NGUI markup parsing is off by default so player text is shown literally; only system
            // messages turn it back on.
            m_CellText.supportEncoding = false;

            //# GM 표시를 확인한다.
            if ( m_Data.m_ChatData.SendInfo.UserType != 1 && m_Data.m_ChatData.SendInfo.szName.IndexOf( "[GM]" ) >= 0 )
            {
                m_CellText.color = NGUIText.ParseColor( "ff0000", 0 );
            }
            else
            {
                switch ( m_Data.m_ChatData.ChatType )
                {
                    case ECHAT_TYPE.SYSTEM:
                        m_CellText.color = NGUIText.ParseColor( "ffffff", 0 );
                        m_CellText.supportEncoding = true;
                        break;
                    case ECHAT_TYPE.DEFAULT:
                        m_CellText.color = NGUIText.ParseColor( "ff8c00", 0 );
                        break;
                    case ECHAT_TYPE.ALL:
                        m_CellText.color = NGUIText.ParseColor( "ff8c00", 0 );
                        break;
                    case ECHAT_TYPE.PARTY:
                        m_CellText.color = NGUIText.ParseColor( "1DDB16", 0 );
                        break;
                    case ECHAT_TYPE.GUILD:
                        m_CellText.color = NGUIText.ParseColor( "12eaff", 0 );
                        break;
                    case ECHAT_TYPE.BATTLE:
                        m_CellText.color = NGUIText.ParseColor( "8041D9", 0 );
                        break;
                    case ECHAT_TYPE.WHISPER:
                        m_CellText.color = NGUIText.ParseColor( "FFFF00", 0 );
                        break;
                }
            }

            m_CellText.text = m_Data.m_CellText;

            // Only the row flagged as the start of a message gets a race mark; continuation rows
            // keep the mark hidden.
            if ( true == m_Data.m_bCellStart )
            {
                SetRaceMark();
            }
        }
    }

    void SetRaceMark()
    {
        switch ( m_Data.m_ChatData.ChatType )
        {
            case ECHAT_TYPE.SYSTEM:
                m_RaceMark.gameObject.SetActive( false );
                break;
            case ECHAT_TYPE.DEFAULT:
            case ECHAT_TYPE.ALL:
            case ECHAT_TYPE.PARTY:
            case ECHAT_TYPE.GUILD:
            case ECHAT_TYPE.WHISPER:
            case ECHAT_TYPE.BATTLE:
                // Each race uses its own fixed atlas id. The mark is shown only when
                // SetAtlasSprite reports success, and an unknown race keeps it hidden.
                switch ( (ECHARACTER_RACE)m_Data.m_ChatData.SendInfo.Race )
                {
                    case ECHARACTER_RACE.LIGHT:
						if( IGlobal.DataMgr.SetAtlasSprite( 200, m_RaceMark ) == true )
						{
                        	m_RaceMark.gameObject.SetActive( true );
						}
                        break;
                    case ECHARACTER_RACE.DARK:
						if( IGlobal.DataMgr.SetAtlasSprite( 201, m_RaceMark ) == true )
						{
                        	m_RaceMark.gameObject.SetActive( true );
						}
                        break;
                    case ECHARACTER_RACE.ALTERNA:
						if( IGlobal.DataMgr.SetAtlasSprite( 202, m_RaceMark ) == true )
						{
                        	m_RaceMark.gameObject.SetActive( true );
						}
                        break;
                    default:
                        m_RaceMark.gameObject.SetActive( false );
                        break;
                }

                break;
        }
    }

    public void OnClick()
    {
        // Clicks are ignored while the database window is open.
        if ( Global.WindowMgr.IsActiveWindow( EWINDOW_ID.DATABASEWINDOW ) == true )
        {
            return;
        }

        // A link type other than NOT makes this a link line: INFO requests the sender's character
        // info when the view lock is free and Idx is positive, and ITEM or QUEST shows a tooltip
        // for LinkId, passing 5.0f.
        if( m_Data.m_ChatData.LinkType != (int)EBOSSCLICK_TYPE.NOT )
        {
            switch( (ESYSTEMNOTICE_TYPE)m_Data.m_ChatData.LinkType )
            {
                case ESYSTEMNOTICE_TYPE.INFO:
                    if( !Global.NetworkMgr.IsNetLock(ENET_LOCK.VIEW) && 0 < m_Data.m_ChatData.SendInfo.Idx )
                    {
            			Global.NetworkMgr.ReqViewCharacterInfo( m_Data.m_ChatData.SendInfo.Idx );
                    }
                    break;

                case ESYSTEMNOTICE_TYPE.ITEM:
                case ESYSTEMNOTICE_TYPE.QUEST:
                    SItemDEF? ItemDef = IGlobal.DataMgr.GetItemDef( m_Data.m_ChatData.LinkId );

                    if( ItemDef != null )
                    {
                        Global.ItemMgr.ShowSimpleToolTip( ItemDef, true, 5.0f );
                    }
                    break;
            }
        }
        else
        {
            // Plain lines without a sender name, or sent by the hero, do nothing; all others go to
            // the chat window's OnCellClick.
            if ( string.IsNullOrEmpty( m_Data.m_ChatData.SendInfo.szName ) == true )
            {
                return;
            }

            if ( Global.HERO.ObjectIdentity.m_Idx == m_Data.m_ChatData.SendInfo.Idx )
            {
                return;
            }

            CChatWindow Window = Global.WindowMgr.GetActiveWindow<CChatWindow>(EWINDOW_ID.ChatWindow);

            if ( Window != null )
            {
                Window.OnCellClick( m_Data );
            }
        }
    }

    public void SetButton()
    {
        m_BtnCell.SetActive( true );

        // Party invite is enabled when the hero has no party, or when the hero owns the party and
        // the sender is not in it.
        if ( Global.PartyMgr.IsParty == false || ( Global.PartyMgr.IsPartyMember( m_Data.m_ChatData.SendInfo.Idx ) == false && Global.PartyMgr.IsPartyOwner == true ) )
        {
            m_Buttons[ (int)EButton.PARTY ].isEnabled = true;
        }
        else
        {
            m_Buttons[ (int)EButton.PARTY ].isEnabled = false;
        }

        bool bAccessPermit = false;

        // Guild invite needs all of these: the hero is in a guild, the sender is not a member, and
        // the hero's position has AcceptJoin ON.
        if ( Global.GuildMgr.GuildId != 0 )
        {
            if ( Global.GuildMgr.IsGuildMember( m_Data.m_ChatData.SendInfo.szName ) == false )
            {
                SGuildPermit? permitInfo = IGlobal.DataMgr.GetGuildPermit( Global.GuildMgr.MyPosition );
                if( permitInfo.HasValue == true )
                {
                    if( permitInfo.Value.AcceptJoin == (int)EGUILD_ACCEPT_JOIN.ON )
                    {
                        bAccessPermit = true;
                    }
                }
            }
        }

        if ( bAccessPermit == true )
        {
            m_Buttons[ (int)EButton.GUILD ].isEnabled = true;
        }
        else
        {
            m_Buttons[ (int)EButton.GUILD ].isEnabled = false;
        }

        // Friend and block are turned off together if the sender is already a friend or already
        // blocked.
        if ( Global.FriendMgr.IsFriend( m_Data.m_ChatData.SendInfo.Idx ) == true || Global.FriendMgr.IsBlockUser( m_Data.m_ChatData.SendInfo.Idx ) == true )
        {
            m_Buttons[ (int)EButton.FRIEND ].isEnabled = false;

            m_Buttons[ (int)EButton.BLOCK ].isEnabled = false;
        }
        else
        {
            m_Buttons[ (int)EButton.FRIEND ].isEnabled = true;

            m_Buttons[ (int)EButton.BLOCK ].isEnabled = true;
        }
    }

    //## 정보보기.
    public void OnButton0()
    {
        ReqInfo();
    }

    //## 귓속말.
    public void OnButton1()
    {
        CChatWindow Window = Global.WindowMgr.GetActiveWindow<CChatWindow>(EWINDOW_ID.ChatWindow );

        //### 반드시 큰 모드(입력 가능모드) 이어야 한다.
        Window.SetBigMode( EChatTab.TOTAL, true ); 
        Window.SetWhisperInput( m_Data.m_ChatData.SendInfo.szName );
    }

    //## 친구초대.
    public void OnButton2()
    {
        ReqInviteFriend();
    }

    //## 파티초대.
    public void OnButton3()
    {
        ReqParty();
    }

    //## 길드초대.
    public void OnButton4()
    {
        ReqInviteGuild();
    }

    //## 차단하기.
    public void OnButton5()
    {
        InsertBlockList();
    }

    //## 즐겨찾기 추가.
    public void OnButton6()
    {
        CChatWindow Window = Global.WindowMgr.GetActiveWindow<CChatWindow>(EWINDOW_ID.ChatWindow);

        Window.AddBookmark( m_Data.m_ChatData.SendInfo );
    }

    void ReqInfo()
    {
        if( !Global.NetworkMgr.IsNetLock(ENET_LOCK.VIEW) )
		{
            Global.NetworkMgr.ReqViewCharacterInfo( m_Data.m_ChatData.SendInfo.Idx );
        }
    }

    void ReqParty()
    {
        //클라이언트 검증. 전투그룹 체크함.
        if (Global.PartyMgr.PartyCount >= 4 )
        {
            Global.NoticeMgr.AddPopUpNotice( IGlobal.DataMgr.GetInterFaceText( IngameText.ID._ERROR_3053 ) );
            return;
        }

        string msgBody = string.Format( IGlobal.DataMgr.GetInterFaceText( IngameText.ID._PARTYWINDOW_INVITE_REQ ), m_Data.m_ChatData.SendInfo.szName );
        // Every invite or block action asks in a yes/no box first, and the request is sent only on
        // yes.
        Global.WindowMgr.CreateMsgBox( msgBody, EMSG_BOX_STYLE.YN, null, 
            ( bool result ) => 
            {
                if (result == true)
                {
                    Global.NetworkMgr.ReqJoinParty( m_Data.m_ChatData.SendInfo.Idx);
                }

                return;
            } );
    }

    public void ReqInviteGuild()
    {
        //append message
        string strBody = string.Format( IGlobal.DataMgr.GetInterFaceText( IngameText.ID._INVITE_GUILD_MSG_MEMBERINVITE ), m_Data.m_ChatData.SendInfo.szName );
        Global.WindowMgr.CreateMsgBox( strBody, EMSG_BOX_STYLE.YN, null, 
            ( bool result ) => 
        {
            if( result == true )
            {
                Global.NetworkMgr.ReqInviteGuild( m_Data.m_ChatData.SendInfo.Idx );
            }

            return;
        } );
    }

    public void ReqInviteFriend()
    {
        //append message
        string strBody = string.Format( IGlobal.DataMgr.GetInterFaceText( IngameText.ID._FRIEND_ADD_STRING ), m_Data.m_ChatData.SendInfo.szName );
        Global.WindowMgr.CreateMsgBox( strBody, EMSG_BOX_STYLE.YN, null, 
            ( bool result ) => 
        {
            if( result == true )
            {
                Global.NetworkMgr.ReqInsertFriend( m_Data.m_ChatData.SendInfo.szName );
            }

            return;
        } );
    }

    private void InsertBlockList()
    {
        //차단하기 전에 확인 메시지를 보낸다.
        string strBody = string.Format( IGlobal.DataMgr.GetInterFaceText( IngameText.ID._FRIEND_BLOCK_STRING ), m_Data.m_ChatData.SendInfo.szName );
        Global.WindowMgr.CreateMsgBox( strBody, EMSG_BOX_STYLE.YN, null, 
            ( bool result ) => 
        {
            if ( result == true )
            {
                Global.FriendMgr.InsertBlock( m_Data.m_ChatData.SendInfo.Class, m_Data.m_ChatData.SendInfo.Race, m_Data.m_ChatData.SendInfo.szName, m_Data.m_ChatData.SendInfo.Idx );
            
                // Friend and block are disabled at once, without waiting for this cell to be
                // redrawn.
                m_Buttons[ (int)EButton.FRIEND ].isEnabled = false;
                m_Buttons[ (int)EButton.BLOCK ].isEnabled = false;
            }
            
            return;
        } );

    }

    void OnDrag( Vector2 delta )
    {
        // Dragging a chat line is passed on to the chat window's SetScroll.
        CChatWindow Window = Global.WindowMgr.GetActiveWindow<CChatWindow>(EWINDOW_ID.ChatWindow);

        if ( null != Window )
        {
            Window.SetScroll();
        }
    }
}
