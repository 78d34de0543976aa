/*
 * Renders one chat message row in a reusable scroll list. UpdateData takes a CChatMsgData, picks
 * the label color from the sender and chat type, and then sets the text. A sender whose name
 * contains "[GM]" but whose user type is not GM gets its own fixed color instead of the channel
 * color. Only system messages turn on NGUI markup parsing. Dragging a cell asks the active chat
 * window to update its scroll.
 */
using UnityEngine;

public class CSmallChatCell : UIReuseScrollViewCell {
    public UILabel m_CellText;

    CChatMsgData m_Data;

    public override void UpdateData(IReuseCellData CellData)
    {
        m_Data = CellData as CChatMsgData;
        // Encoding is reset on every reuse, so a recycled cell that last showed a system message
        // does not keep markup parsing on.
        m_CellText.supportEncoding = false;

        if (m_Data.m_ChatData.SendInfo.UserType != (byte)EAccount_UserType.ACCOUNT_USERTYPE_GM &&
            m_Data.m_ChatData.SendInfo.szName.IndexOf("[GM]") >= 0)
        {
            m_CellText.color = NGUIText.ParseColor("ff0000", 0);
        }
        else
        {
            // A chat type not listed here keeps the color from the cell's previous use.
            switch (m_Data.m_ChatData.ChatType)
            {
                case ECHAT_TYPE.ECHAT_TYPE_SYSTEM:
                    m_CellText.color = m_CellText.color = NGUIText.ParseColor("ffffff", 0);

                    m_CellText.supportEncoding = true;
                    break;
                case ECHAT_TYPE.ECHAT_TYPE_ALL:
                    m_CellText.color = NGUIText.ParseColor("ff8c00", 0);
                    break;
                case ECHAT_TYPE.ECHAT_TYPE_TEAM:
                    m_CellText.color = NGUIText.ParseColor("ff8c00", 0);
                    break;
                case ECHAT_TYPE.ECHAT_TYPE_NEIGHBOR:
                    m_CellText.color = NGUIText.ParseColor("1DDB16", 0);
                    break;
                case ECHAT_TYPE.ECHAT_TYPE_SQUARE:
                    m_CellText.color = NGUIText.ParseColor("12eaff", 0);
                    break;
                case ECHAT_TYPE.ECHAT_TYPE_PARTY:
                    m_CellText.color = NGUIText.ParseColor("8041D9", 0);
                    break;
                case ECHAT_TYPE.ECHAT_TYPE_GUILD:
                    m_CellText.color = NGUIText.ParseColor("FFFF00", 0);
                    break;
            }
        }

        m_CellText.text = m_Data.m_CellText;
    }

    void OnDrag(Vector2 delta)
    {
        CChatWindow ChatWin = Global.WindowMgr.GetActiveWindow<CChatWindow>(EWINDOW_ID.ChatWindow);
        if (null != ChatWin)
        {
            ChatWin.SetScroll();
        }
    }
}
