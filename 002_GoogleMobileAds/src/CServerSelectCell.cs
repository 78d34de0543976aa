/*
 * Fills one server row from a server group and an optional character on that server. It shows lock
 * prefixes, a server load text and the character's level and name. The row can click itself once
 * on fill so that the last used server starts out selected.
 */
using UnityEngine;

public class CServerSelectCell : UIReuseScrollViewCell
{
    private CServerSelectData m_Data = null;
    public UILabel m_szServerName;
    public UILabel m_szServerState;
    public UILabel m_szServerChrName;
    public UISprite m_ServerSelectSprite;

    public override void UpdateData(IReuseCellData CellData)
    {
        m_Data = CellData as CServerSelectData;

        // The name is rebuilt from empty on each fill, because the lock prefixes are appended with
        // +=.
        m_szServerName.text = string.Empty;
        // LOCK and BILL_LOCK are checked separately, so a server with both flags gets both
        // prefixes in that order.
        if (0 != (m_Data.ServerGroupList.Value.Attrib & (int)PacketDataDef.ESERVER_ATTRIBUTE.LOCK))
            m_szServerName.text += IGlobal.DataMgr.GetInterFaceText(343);
        if (0 != (m_Data.ServerGroupList.Value.Attrib & (int)PacketDataDef.ESERVER_ATTRIBUTE.BILL_LOCK))
            m_szServerName.text += IGlobal.DataMgr.GetInterFaceText(344);


        m_szServerName.text += m_Data.ServerGroupList.Value.szName;
        if (m_Data.CharacterInfo != null)
        {
            // The "[00ff00]" prefix is an NGUI color tag that shows the text in green.
            m_szServerChrName.text = string.Format("[00ff00]Lv.{0} {1}", m_Data.CharacterInfo.Value.Lev, m_Data.CharacterInfo.Value.szName);
        }
        else
            m_szServerChrName.text = string.Empty;
            
        // Entropy values other than LOW, MEDIUM and HIGH keep index 0, so interface text 0 is
        // shown.
        uint iStateInterfaceIdx = 0;
        switch((PacketDataDef.ESERVER_ENTROPY)m_Data.ServerGroupList.Value.Entropy)
        {
            case PacketDataDef.ESERVER_ENTROPY.LOW:
                iStateInterfaceIdx = 23;
                break;
            case PacketDataDef.ESERVER_ENTROPY.MEDIUM:
                iStateInterfaceIdx = 24;
                break;
            case PacketDataDef.ESERVER_ENTROPY.HIGH:
                iStateInterfaceIdx = 25;
                break;
        }

        m_szServerState.text = IGlobal.DataMgr.GetInterFaceText(iStateInterfaceIdx);

        if(m_Data.m_bLastSelectServer)
        {
            // The flag is cleared before clicking, so later fills of the same data do not select
            // the row again.
            m_Data.m_bLastSelectServer = false;
            OnBtnClick();
        }
    }

    public void OnBtnClick()
    {
        if (null == m_Data)
            return;

        CServerSelectWindow win = Global.WindowMgr.GetActiveWindow<CServerSelectWindow>(EWINDOW_ID.ServerSelectWindow);
        if (win != null)
        {
            // The window receives this row's sprite and server group and decides how selection is
            // marked.
            win.BtnCheck(m_ServerSelectSprite, m_Data.ServerGroupList);
        }
    }

}
