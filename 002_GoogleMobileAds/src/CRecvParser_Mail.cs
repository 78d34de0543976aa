/*
 * Handles the server's mail replies. Each handler wraps the received buffer in a CPacketReader,
 * reads the reply struct, and for list and info replies then reads as many trailing records as the
 * header's count field says. Results go into Global.PostMgr state (NewPost, RecvAll, the post
 * list) and into the mailbox window when one is active. While RecvAll is set, replies chain into
 * each other. AnsPostInfo schedules a claim or a delete, AnsGetPostItem asks for a delete, and
 * AnsDeletePost opens the next post. A negative Rtn shows the error text and, in those three
 * handlers, clears RecvAll so the chain stops.
 */
using UnityEngine;
using PacketDef;
using PacketDataDef;
using NetWork.Tcp;

public class CRecvParser_Mail
{
    /// <summary>
    /// The Conditional attribute keeps calls to this method only in builds where UNITY_EDITOR is
    /// defined, and the body is empty, so it has no effect in any build.
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    void DisplayPacket( string MethodName, string Value )
    {
    }

    /// <summary>
    /// Releases the MAIL lock before parsing, so the lock is freed even when the reply carries an
    /// error. Any positive bNewPost sets NewPost (0 gives false, 3 gives true), and
    /// CheckNoticContents then runs with the new flag.
    /// </summary>
    public bool AnsPostCount( CBuffer PacketBuff )
    {    
        Global.NetworkMgr.NetUnLock( ENET_LOCK.MAIL );

        CPacketReader PacketReader = new CPacketReader( PacketBuff.Buff, PacketBuff.BuffSize );
        ANS_POSTCOUNT Packet = PacketReader.Read<ANS_POSTCOUNT>();

        // A negative Rtn is an error code: its text is shown as a popup and NewPost keeps its old
        // value.
        if( Packet.Header.Rtn < 0 )
        {
            Global.NoticeMgr.AddPopUpNotice( IGlobal.DataMgr.GetErrorText( Packet.Header.Rtn ) );
            return true;
        }

        if( 0 < Packet.bNewPost )
        {
            Global.PostMgr.NewPost = true;
        }
        else
        {
            Global.PostMgr.NewPost = false;
        }

        Global.ContentsMgr.CheckNoticContents();

        return true;
    }

    /// <summary>
    /// Init runs before the adds, so after this reply PostMgr holds only the posts from this
    /// packet.
    /// </summary>
    public bool AnsPostList( CBuffer PacketBuff )
    {
        CPacketReader PacketReader = new CPacketReader( PacketBuff.Buff, PacketBuff.BuffSize );

        ANS_POSTLIST Packet = PacketReader.Read<ANS_POSTLIST>();

        Global.NetworkMgr.NetUnLock( ENET_LOCK.MAIL );

        Global.PostMgr.Init();

        POST_LIST[] PostList = null;
        // A PostNum of zero or below reads no records and adds nothing, but ReSetUI and
        // SetPostInfo still run with that count.
        if( Packet.PostNum > 0 )
        {
            PostList = new POST_LIST[Packet.PostNum];
            for( int i = 0; i < Packet.PostNum; i++ )
            {
                // Each Read advances the reader, so the records must be read in order straight
                // after the header.
                PostList[i] = PacketReader.Read<POST_LIST>();
                Global.PostMgr.AddPost( PostList[i] );
            }
        }

        Global.PostMgr.ReSetUI();
        Global.PostMgr.SetPostInfo( Packet.PageSize, Packet.PostNum );

        // Stops the waiting window with no delay.
        Global.WindowMgr.WaitingWindow.Stop( 0.0f );
        return true;
    }

    /// <summary>
    /// Unlike the list handlers, the item records are read only when the mailbox window exists and
    /// is active; otherwise the trailing bytes are left unread.
    /// </summary>
    public bool AnsPostInfo( CBuffer PacketBuff )
    {
        Global.NetworkMgr.NetUnLock( ENET_LOCK.MAIL );

        CPacketReader PacketReader = new CPacketReader( PacketBuff.Buff, PacketBuff.BuffSize );

        ANS_POSTINFO Packet = PacketReader.Read<ANS_POSTINFO>();

        Global.NetworkMgr.NetUnLock( ENET_LOCK.MAIL );

        if( Packet.Header.Rtn < 0 )
        {
            Global.NoticeMgr.AddPopUpNotice( IGlobal.DataMgr.GetErrorText( Packet.Header.Rtn ) );
            Global.PostMgr.RecvAll = false;
            return true;
        }

        CMailBoxWindow MailBoxWindow = Global.WindowMgr.GetActiveWindow<CMailBoxWindow>( EWINDOW_ID.MailBoxWIndow );
        // With no mailbox window the handler returns early and leaves RecvAll unchanged.
        if( null == MailBoxWindow )
        {
            return true;
        }
        else
        {
            if( MailBoxWindow.IsActive() )
            {
                POST_ITEM[] PostItem = null;
                if( Packet.PostItemNum > 0 )
                {
                    PostItem = new POST_ITEM[Packet.PostItemNum];
                    for( int i = 0; i < Packet.PostItemNum; i++ )
                    {
                        PostItem[i] = PacketReader.Read<POST_ITEM>();
                    }
                }

                MailBoxWindow.AnsPostInfo( Packet.PostInfo, PostItem, Packet.PostItemNum );

                // Continues the receive-all chain after a 0.5 second wait. A post with items is
                // claimed through ReqGetPostItem, and a post without items goes straight to
                // ReqDeletePost. The callback ignores its result argument and captures Packet to
                // reach PostInfo.Idx.
                if( Global.PostMgr.RecvAll )
                {
                    if( Packet.PostItemNum > 0 )
                    {
                        Global.WindowMgr.WaitingWindow.PlayWaitTime( delegate( bool result ) {
                            Global.WindowMgr.WaitingWindow.Stop( 0.0f );
                            Global.NetworkMgr.ReqGetPostItem( Packet.PostInfo.Idx );
                        }, EMSG_BOX_STYLE.YES, 0.5f );
                    }
                    else
                    {
                        Global.WindowMgr.WaitingWindow.PlayWaitTime( delegate( bool result ) {
                            Global.WindowMgr.WaitingWindow.Stop( 0.0f );
                            Global.NetworkMgr.ReqDeletePost( Packet.PostInfo.Idx );
                        }, EMSG_BOX_STYLE.YES, 0.5f );
                    }
                }
            }
            else
            {
                // If the window exists but is not active, the chain is stopped.
                Global.PostMgr.RecvAll = false;
            }
        }
        return true;
    }

    /// <summary>
    /// Releases both the MAIL and ITEM locks, because claiming post items touches both.
    /// </summary>
    public bool AnsGetPostItem( CBuffer PacketBuff )
    {
        Global.NetworkMgr.NetUnLock( ENET_LOCK.MAIL );
        Global.NetworkMgr.NetUnLock( ENET_LOCK.ITEM );

        CPacketReader PacketReader = new CPacketReader( PacketBuff.Buff, PacketBuff.BuffSize );

        ANS_GETPOSTITEM Packet = PacketReader.Read<ANS_GETPOSTITEM>();

        Global.NetworkMgr.NetUnLock( ENET_LOCK.MAIL );

        if( Packet.Header.Rtn < 0 )
        {
            Global.NoticeMgr.AddPopUpNotice( IGlobal.DataMgr.GetErrorText( Packet.Header.Rtn ) );
            Global.PostMgr.RecvAll = false;
            return true;
        }

        CMailBoxWindow MailBoxWindow = Global.WindowMgr.GetActiveWindow<CMailBoxWindow>( EWINDOW_ID.MailBoxWIndow );
        // The window is told which post was claimed only if it exists.
        if( MailBoxWindow != null )
        {
            MailBoxWindow.AnsGetPostItem( Packet.PostIdx );
        }

        // The delete request is sent whether or not the window is open, so a claimed post is
        // always followed by its deletion.
        Global.NetworkMgr.ReqDeletePost( Packet.PostIdx );

        return true;
    }

    /// <summary>
    /// Removes the post locally and then opens the first remaining one, which keeps a receive-all
    /// run moving to the next post.
    /// </summary>
    public bool AnsDeletePost( CBuffer PacketBuff )
    {
        Global.NetworkMgr.NetUnLock( ENET_LOCK.MAIL );

        CPacketReader PacketReader = new CPacketReader( PacketBuff.Buff, PacketBuff.BuffSize );

        ANS_DELETEPOST Packet = PacketReader.Read<ANS_DELETEPOST>();

        Global.NetworkMgr.NetUnLock( ENET_LOCK.MAIL );

        if( Packet.Header.Rtn < 0 )
        {
            Global.NoticeMgr.AddPopUpNotice( IGlobal.DataMgr.GetErrorText( Packet.Header.Rtn ) );
            Global.PostMgr.RecvAll = false;
            return true;
        }

        Global.PostMgr.RemovePost( Packet.PostIdx );
        Global.PostMgr.OpenFirstPost();

        // A first index of zero or below ends the RecvAll chain.
        if( Global.PostMgr.GetFirstIdx() <= 0 )
        {
            Global.PostMgr.RecvAll = false;
        }

        // Drops the alarm that AnsAddPost registered under the same PostIdx.
        Global.NoticeMgr.DeleteNoticeAlarm( ENoticeAlarmType.MAIL, ENoticeAlarmSubType.MAIL_ID, Packet.PostIdx );
        return true;
    }

    public bool AnsClearPostList( CBuffer PacketBuff )
    {
        Global.NetworkMgr.NetUnLock( ENET_LOCK.MAIL );

        CPacketReader PacketReader = new CPacketReader( PacketBuff.Buff, PacketBuff.BuffSize );
        ANS_CLEARPOSTLIST Packet = PacketReader.Read<ANS_CLEARPOSTLIST>();

        Global.NetworkMgr.NetUnLock( ENET_LOCK.MAIL );

        if( Packet.Header.Rtn < 0 )
        {
            Global.NoticeMgr.AddPopUpNotice( IGlobal.DataMgr.GetErrorText( Packet.Header.Rtn ) );
            return true;
        }

        // With no mailbox window, PostMgr is not reset and keeps its posts; clearing only happens
        // while the window exists.
        CMailBoxWindow MailBoxWindow = Global.WindowMgr.GetActiveWindow<CMailBoxWindow>( EWINDOW_ID.MailBoxWIndow );
        if( null == MailBoxWindow )
        {
            return true;
        }
        else
        {
            MailBoxWindow.ClearPostList();
            Global.PostMgr.Init();
        }

        return true;
    }

    /// <summary>
    /// Pushes a new-mail notice. This handler does not touch any network lock.
    /// </summary>
    public bool AnsAddPost( CBuffer PacketBuff )
    {
        CPacketReader PacketReader = new CPacketReader( PacketBuff.Buff, PacketBuff.BuffSize );
        ANS_ADDPOST Packet = PacketReader.Read<ANS_ADDPOST>();

        if( Packet.Header.Rtn < 0 )
        {
            Global.NoticeMgr.AddPopUpNotice( IGlobal.DataMgr.GetErrorText( Packet.Header.Rtn ) );
            return true;
        }

        string str = string.Empty;

        // An empty or null sender name uses interface text 862 on its own. Otherwise text 861 is
        // formatted with the sender name. The same string goes to the popup and to the alarm keyed
        // by PostIdx.
        if( string.IsNullOrEmpty( Packet.szSenderName ) )
        {
            str = IGlobal.DataMgr.GetInterFaceText( 862 );
            Global.NoticeMgr.AddPopUpNotice( str );
            Global.NoticeMgr.AddNoticeAlarm( ENoticeAlarmType.MAIL, ENoticeAlarmSubType.MAIL_ID, str, Packet.PostIdx );
        }
        else
        {
            str = string.Format( IGlobal.DataMgr.GetInterFaceText( 861 ), Packet.szSenderName );
            Global.NoticeMgr.AddPopUpNotice( str );
            Global.NoticeMgr.AddNoticeAlarm( ENoticeAlarmType.MAIL, ENoticeAlarmSubType.MAIL_ID, str, Packet.PostIdx );
        }

        Global.PostMgr.NewPost = true;

        CMailBoxWindow MailBoxWindow = Global.WindowMgr.GetActiveWindow<CMailBoxWindow>(EWINDOW_ID.MailBoxWIndow );
        // When the mailbox is open and active, the local list is reset, a fresh list is requested
        // with argument 0, and the window's list is cleared so the new mail shows up.
        if(( null != MailBoxWindow ) &&
             MailBoxWindow.IsActive() )
        {
            Global.PostMgr.Init();

            Global.PostMgr.ReqPostList( 0 );
            
            MailBoxWindow.ClearPostList();
        }

        // Runs for every successful add, after NewPost has been set to true.
        Global.ContentsMgr.CheckNoticContents();

        return true;
    }
}
