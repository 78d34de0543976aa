/*
 * Holds the mail entries received from the server, in the order they arrive, and passes them to
 * the mailbox window. A request goes out through the network manager only when the MAIL lock is
 * not set. Replies are stored with AddPost. ReSetUI, OpenFirstPost and SetPostInfo then push the
 * stored data into the mailbox window when it is open. Entries are found by post index with linear
 * scans, and each lookup acts on the first match only. NewPost and RecvAll are only stored here
 * for other code to set and read.
 */
using System.Collections.Generic;

// 우편 정보 관리 클래스
public class CPostManager
{
    private bool m_bNewNewPost;
    public bool NewPost
    {
        get { return m_bNewNewPost; }
        set { m_bNewNewPost = value; }
    }

    private bool m_bRecvAll;
    public bool RecvAll
    {
        get { return m_bRecvAll; }
        set { m_bRecvAll = value; }
    }

    /// <summary>
    /// Entries are kept in AddPost order. Index 0 is the first post added since the last Init.
    /// </summary>
    private List<SPostInfo> m_PostList = new List<SPostInfo>();

    public void Init()
    {
        m_PostList.Clear();
    }

    /// <summary>
    /// Returns 0 when the list is empty.
    /// </summary>
    public long GetFirstIdx()
    {
        if (m_PostList.Count > 0)
        {
            SPostInfo Data = m_PostList[0];
            return Data.Info.Idx;
        }

        return 0;
    }

    public long GetLastIdx()
    {
        if (m_PostList.Count > 0)
        {
            SPostInfo Data = m_PostList[m_PostList.Count - 1];
            return Data.Info.Idx;
        }

        return 0;
    }

    public void ReqPostCount()
    {
        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.MAIL) == true)
            return;

        Global.NetworkMgr.ReqPostCount();
    }

    public void ReqPostList(long PostIdx)
    {
        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.MAIL))
            return;

        // The waiting window starts only after a request is actually sent. A locked request has
        // already returned without showing it.
        Global.NetworkMgr.ReqPostList(PostIdx);

        // 로딩바 처리
        Global.WindowMgr.WaitingWindow.Play(true, true, false);
    }

    public void AddPost(PacketDataDef.POST_LIST Info)
    {
        SPostInfo PostInfo = new SPostInfo();

        PostInfo.Info = Info;
        // RemoveTime keeps the LiftTime value exactly as it came in the packet.
        PostInfo.RemoveTime = Info.LiftTime;

        m_PostList.Add(PostInfo);
    }

    public void ReSetUI()
    {
        CMailBoxWindow MailBoxWindow = Global.WindowMgr.GetActiveWindow<CMailBoxWindow>(EWINDOW_ID.MailBoxWIndow);
        if (null == MailBoxWindow)
            return;

        if (MailBoxWindow.IsActive())
        {
            // Every stored mail is added on each call, in list order, and then the check is opened
            // for the first one.
            for (int i = 0; i < m_PostList.Count; i++)
            {
                MailBoxWindow.AddMail(m_PostList[i].Info);
            }

            if (m_PostList.Count != 0)
            {
                SPostInfo tempInfo = m_PostList[0];
                MailBoxWindow.OpenPostCheck(tempInfo.Info.Idx);
            }
        }
    }

    public void OpenFirstPost()
    {
        CMailBoxWindow MailBoxWindow = Global.WindowMgr.GetActiveWindow<CMailBoxWindow>(EWINDOW_ID.MailBoxWIndow);
        if (null == MailBoxWindow)
            return;

        if (m_PostList.Count != 0)
        {
            SPostInfo tempInfo = m_PostList[0];
            MailBoxWindow.OpenPost(tempInfo.Info.Idx);
        }
    }

    public void SetPostInfo(int PageSize, ushort ListNum)
    {
        CMailBoxWindow MailBoxWindow = Global.WindowMgr.GetActiveWindow<CMailBoxWindow>(EWINDOW_ID.MailBoxWIndow);

        if (null == MailBoxWindow)
            return;

        if (MailBoxWindow.IsActive())
        {
            MailBoxWindow.SetPostInfo(PageSize, ListNum);
        }
    }

    public void RemovePost(long PostIdx)
    {
        for (int i = 0; i < m_PostList.Count; i++)
        {
            SPostInfo Data = m_PostList[i];

            if (Data.Info.Idx == PostIdx)
            {
                // Only the first post with this index is removed, and the loop stops at once.
                m_PostList.Remove(m_PostList[i]);
                break;
            }
        }

        // The window is told about the deletion even when no stored post matched.
        CMailBoxWindow MailBoxWindow = Global.WindowMgr.GetActiveWindow<CMailBoxWindow>(EWINDOW_ID.MailBoxWIndow);

        if (null != MailBoxWindow)
            if (MailBoxWindow.IsActive())
                MailBoxWindow.AnsDeletePost(PostIdx);
    }

    public uint GetLifeTime(long PostIdx)
    {
        for (int i = 0; i < m_PostList.Count; i++)
        {
            SPostInfo Data = m_PostList[i];

            if (Data.Info.Idx == PostIdx)
            {
                SPostInfo pPost = m_PostList[i];
                // LiftTime is taken as an absolute point on the Time.time clock. If LiftTime is
                // below the current time, 0 is returned.
                var remain = pPost.Info.LiftTime - UnityEngine.Time.time;
                // For example, a LiftTime of 500 at Time.time 120.5 leaves 379.5, which the cast
                // truncates to 379.
                return remain > 0 ? (uint)remain : 0;
            }
        }

        // A post that is not found also returns 0, the same value as an expired post.
        return 0;
    }

    public void SetRead(long PostIdx, byte bRead = 1)
    {
        for (int i = 0; i < m_PostList.Count; i++)
        {
            SPostInfo Data = m_PostList[i];

            if (Data.Info.Idx == PostIdx)
            {
                // The entry is rebuilt and written back through the list indexer rather than
                // edited in place. Only the first match is changed, and bRead defaults to 1.
                SPostInfo TempData = new SPostInfo();

                TempData.Info = m_PostList[i].Info;
                TempData.Info.bRead = bRead;
                TempData.RemoveTime = m_PostList[i].RemoveTime;

                m_PostList[i] = TempData;

                break;
            }
        }
    }
}
