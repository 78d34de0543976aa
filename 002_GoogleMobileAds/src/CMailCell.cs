/*
 * Shows one mail row with sender, subject, read or unread mark and selection mark. Clicking asks
 * the mailbox window to request that mail's details.
 */
using UnityEngine;


public class CMailCell : UIReuseScrollViewCell
{
    CMailData m_Data = null;

    public long m_MailIdx = 0;
    byte m_bRead = 0;
    public UILabel m_MailSender;
    public UILabel m_MailSubject;
    public UISprite m_MailRead;
    public UISprite m_MailNotRead;
    public UISprite m_MailSelect;
    public bool m_bOpenCheck = false;

    //=========================================================================================
    override public void UpdateData(IReuseCellData CellData)
    {
        m_Data = CellData as CMailData;

        m_MailIdx = m_Data.m_MailIdx;
        m_bRead = m_Data.m_bRead;

        m_MailSender.text = m_Data.m_szSenderName;
        m_MailSubject.text = m_Data.m_szTitle;

        // All three marks are hidden first so a reused row keeps none of the previous mail's
        // marks. A bRead of 0 shows the unread mark and 1 shows the read mark; any other value
        // shows neither.
        m_MailRead.gameObject.SetActive(false);
        m_MailNotRead.gameObject.SetActive(false);
        m_MailSelect.gameObject.SetActive(false);

        switch (m_bRead)
        {
            case 0:
                m_MailNotRead.gameObject.SetActive(true);
                break;
            case 1:
                m_MailRead.gameObject.SetActive(true);
                break;
        }

        m_MailSelect.gameObject.SetActive(false);
        // The selection mark shows only when the mailbox window is active and reports this mail
        // index as selected.
        CMailBoxWindow MailBoxWin = Global.WindowMgr.GetActiveWindow<CMailBoxWindow>(EWINDOW_ID.MailBoxWIndow);
        if((null != MailBoxWin) && (MailBoxWin.IsActive()))
        {
            if (MailBoxWin.IsSelectIdx(m_Data.m_MailIdx))
                m_MailSelect.gameObject.SetActive(true);
        }
    }

    public void OnBtnClick()
    {
        CMailBoxWindow m_MailBoxWin = Global.WindowMgr.GetActiveWindow<CMailBoxWindow>(EWINDOW_ID.MailBoxWIndow);
        if (m_MailBoxWin == null)
            return;

        // The request uses m_MailIdx, copied from the data in UpdateData.
        m_MailBoxWin.ReqPostInfo(m_MailIdx);
    }
}
