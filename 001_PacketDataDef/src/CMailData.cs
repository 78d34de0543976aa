using System;
using UnityEngine;

public class CMailData : IReuseCellData
{
    private int m_Idx = 0;
    public int Index
    {
        get { return m_Idx; }
        set { m_Idx = value; }
    }

    /// <summary>
    /// Server-side identifier of the mail, distinct from the list Index.
    /// </summary>
    public long         m_MailIdx       = 0;                // DB index
    public string       m_szSenderName;                     // 보낸 사람
    public string       m_szTitle;                          // 제목
    public UInt16       m_Type          = 0;                // 읽음/읽지 않음 타입
    public byte         m_bRead         = 0;                // 읽음/읽지 않음 타입

}
