/*
 * Shows one messenger-list row for a friend or a blocked character, and builds the context menu
 * that opens when the row's button is pressed. UpdateData fills the labels and sprites; block-list
 * rows show dashes instead of level, gear score and login state. SetPopupList then rebuilds the
 * menu entries from the list type and the current party and guild state. Each menu entry pairs an
 * interface text id with one of the private actions at the end of the class, which send network
 * requests or drive other windows using the cell's current m_Data.
 */
using System.Collections.Generic;
using UnityEngine;


#region CFriendListCell
public class CFriendListCell : UIReuseScrollViewCell
{
    /// <summary>
    /// The menu entry kinds; SetPopupList decides which are offered, and the order it adds them is
    /// their order in m_MenuBtn.
    /// </summary>
    public enum EFRIENDPOPUP_TYPE
    {
        EPOPUP_TYPE_SHOWINFO = 0,
        EPOPUP_TYPE_WHISPER,
        EPOPUP_TYPE_DELETEFRIEND,
        EPOPUP_TYPE_INVITEPARTY,
        EPOPUP_TYPE_INVITEGUILD,
        EPOPUP_TYPE_DELETEBLOCK,
    }

    #region Define
    public UISprite m_RaceSprite;
    public UISprite m_ClassSprite;
    public UILabel m_CharNameLabel;
    public UILabel m_LevLabel;
    public UILabel m_GearScoreLabel;
    public UILabel m_LoginStateLabel;
    #endregion
    private CFriendListData m_Data;
    /// <summary>
    /// Rebuilt on each successful UpdateData and passed as-is to the popup window; index i
    /// corresponds to m_PopupList[i].
    /// </summary>
    private SPopUpMenuBtn[] m_MenuBtn = null;
    /// <summary>
    /// Scratch list, cleared at the start of each SetPopupList.
    /// </summary>
    private List<EFRIENDPOPUP_TYPE> m_PopupList = new List<EFRIENDPOPUP_TYPE>();

    public override void UpdateData(IReuseCellData CellData)
    {
        m_Data = CellData as CFriendListData;

        if (null == m_Data)
            return;

        m_CharNameLabel.text = m_Data.m_CharName;
        // The race sprite id is 300 + race for male characters and 400 + race otherwise, so a
        // non-male character of race 2 gets 402.
        if (m_Data.m_Gender == (byte)EGENDER_TYPE.GENDER_MALE)
            IGlobal.DataMgr.SetAtlasSprite(300u + m_Data.m_Race, m_RaceSprite);
        else
            IGlobal.DataMgr.SetAtlasSprite(400u + m_Data.m_Race, m_RaceSprite);

        //차단목록
        if (m_Data.m_MessListType == EFRIEND_LIST_TYPE.ELIST_TYPE_BLOCK)
        {
            // Blocked characters show '-' in all three stat labels instead of their values.
            m_LevLabel.text = string.Format("{0}", "-");
            m_GearScoreLabel.text = string.Format("{0}", "-");
            m_LoginStateLabel.text = string.Format("{0}", "-");
        }
        else
        {
            m_LevLabel.text = string.Format("{0}", m_Data.m_Lev);
            m_GearScoreLabel.text = string.Format("{0}", m_Data.m_GearsCore);
            // An m_bConnect of exactly 1 picks one interface text; any other value picks the
            // other.
            m_LoginStateLabel.text = string.Format("{0}", m_Data.m_bConnect == (byte)1 ? IGlobal.DataMgr.GetInterFaceText(4122) : IGlobal.DataMgr.GetInterFaceText(3054));
        }

        SetRaceSprite();
        SetPopupList();
    }

    public void OnBtnClick()
    {
        // Opens the shared popup menu window with this cell's current entries at the fixed
        // position (120, 45).
        CPopUpMenuWindow PopUpWin = Global.WindowMgr.GetDynamicWindow<CPopUpMenuWindow>(EWINDOW_ID.PopUpMenuWindow);
        Vector2 pos;
        pos.x = 120.0f;
        pos.y = 45.0f;
		PopUpWin.SetPopUpMenu(m_MenuBtn, pos);
        PopUpWin.SetActiveWindow(true);
    }

    private void SetRaceSprite()
    {
        // Blocked rows get both sprites cleared. Otherwise the class picks sprite 100, 101 or 102
        // for warrior, archer or sorcerer, and any other class sets no class sprite.
        if (m_Data.m_MessListType == EFRIEND_LIST_TYPE.ELIST_TYPE_BLOCK)
        {
            m_ClassSprite.spriteName = string.Empty;
            m_RaceSprite.spriteName = string.Empty;
        }
        else
        {
            switch ((ECHARACTER_CLASS)m_Data.m_Class)
            {
                case ECHARACTER_CLASS.CHARACTER_CLASS_WARRIOR:
                    IGlobal.DataMgr.SetAtlasSprite(100, m_ClassSprite);
                    break;
                case ECHARACTER_CLASS.CHARACTER_CLASS_ARCHER:
                    IGlobal.DataMgr.SetAtlasSprite(101, m_ClassSprite);
                    break;
                case ECHARACTER_CLASS.CHARACTER_CLASS_SORCERER:
                    IGlobal.DataMgr.SetAtlasSprite(102, m_ClassSprite);
                    break;
            }
            if (m_Data.m_Gender == (byte)EGENDER_TYPE.GENDER_MALE)
                IGlobal.DataMgr.SetAtlasSprite(300u + m_Data.m_Race, m_RaceSprite);
            else
                IGlobal.DataMgr.SetAtlasSprite(400u + m_Data.m_Race, m_RaceSprite);
        }
    }

    private void SetPopupList()
    {
        m_PopupList.Clear();

        if (m_Data.m_MessListType == EFRIEND_LIST_TYPE.ELIST_TYPE_FRIEND)
        {
            m_PopupList.Add(EFRIENDPOPUP_TYPE.EPOPUP_TYPE_SHOWINFO);
            m_PopupList.Add(EFRIENDPOPUP_TYPE.EPOPUP_TYPE_WHISPER);
            m_PopupList.Add(EFRIENDPOPUP_TYPE.EPOPUP_TYPE_DELETEFRIEND);

            // Party invite is offered when the player is in no party, or owns the current one.
            if (Global.PartyMgr.IsParty == false || Global.PartyMgr.IsPartyOwner == true)
                m_PopupList.Add(EFRIENDPOPUP_TYPE.EPOPUP_TYPE_INVITEPARTY);

            // Guild invite needs guild membership (a non-zero guild id) and a permit for the
            // player's position whose AcceptJoin is 1; if the permit is missing, nothing is added.
            if (Global.GuildMgr.GuildId != 0)
            {
                SGuildPermit? Permit = IGlobal.DataMgr.GetGuildPermit(Global.GuildMgr.MyPosition);
                if (Permit != null)
                {
                    if (Permit.Value.AcceptJoin == (byte)1)
                        m_PopupList.Add(EFRIENDPOPUP_TYPE.EPOPUP_TYPE_INVITEGUILD);
                }
            }

        }
        else
        {
            // Any list type other than friend gets only the unblock entry.
            m_PopupList.Add(EFRIENDPOPUP_TYPE.EPOPUP_TYPE_DELETEBLOCK);
        }

        m_MenuBtn = null;
        // The array is sized to the entries just chosen. For example, a friend row while the
        // player has no party and no guild yields four entries.
        m_MenuBtn = new SPopUpMenuBtn[m_PopupList.Count];
        for (int i = 0; i < m_PopupList.Count; ++i)
        {
            switch (m_PopupList[i])
            {
                case EFRIENDPOPUP_TYPE.EPOPUP_TYPE_SHOWINFO:
                    m_MenuBtn[i].InterfaceMsgID = 4021;
                    // The callbacks are instance methods, so they read m_Data when clicked, not
                    // when the menu was built.
                    m_MenuBtn[i].ClickCallBack = ShowInfo;
                    break;
                case EFRIENDPOPUP_TYPE.EPOPUP_TYPE_WHISPER:
                    m_MenuBtn[i].InterfaceMsgID = 3004;
                    m_MenuBtn[i].ClickCallBack = Whisper;
                    break;
                case EFRIENDPOPUP_TYPE.EPOPUP_TYPE_DELETEFRIEND:
                    m_MenuBtn[i].InterfaceMsgID = 3030;
                    m_MenuBtn[i].ClickCallBack = DeleteFriend;
                    break;
                case EFRIENDPOPUP_TYPE.EPOPUP_TYPE_INVITEPARTY:
                    m_MenuBtn[i].InterfaceMsgID = 670;
                    m_MenuBtn[i].ClickCallBack = InviteParty;
                    break;
                case EFRIENDPOPUP_TYPE.EPOPUP_TYPE_INVITEGUILD:
                    m_MenuBtn[i].InterfaceMsgID = 3024;
                    m_MenuBtn[i].ClickCallBack = InviteGuild;
                    break;
                case EFRIENDPOPUP_TYPE.EPOPUP_TYPE_DELETEBLOCK:
                    m_MenuBtn[i].InterfaceMsgID = 3031;
                    m_MenuBtn[i].ClickCallBack = DeleteBlock;
                    break;
            }
        }
    }

    #region ExtraFunc
    private void ShowInfo()
    {
        // Does nothing while the VIEW net lock is set.
        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.VIEW))
            return;

        Global.NetworkMgr.ReqViewCharacterInfo(m_Data.m_Idx);
    }

    private void Whisper()
    {
        // Opens the chat window if needed and closes the hero menu if it is shown. It then
        // switches chat to big mode on the all tab, with the whisper target filled in by character
        // name.
        CChatWindow ChatWin = Global.WindowMgr.GetDynamicWindow<CChatWindow>(EWINDOW_ID.ChatWindow);
        if (null != ChatWin)
        {
            if (ChatWin.IsActive() == false)
                ChatWin.SetActiveWindow(true);

            CHeroMenuWindow HeroMenu = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
            if (null != HeroMenu && HeroMenu.IsActive())
                HeroMenu.OnClose();

            ChatWin.SetChatWin(ECAHTWIN_SIZE_TYPE.ECTS_BIG);
            ChatWin.SetBigMode(EChatTab.All_TYPE, true);
            ChatWin.SetWhisperInput(m_Data.m_CharName);
        }
    }

    private void DeleteFriend()
    {
        Global.NetworkMgr.ReqDeleteFriend(m_Data.m_CharName);
    }

    private void InviteParty()
    {
        Global.NetworkMgr.ReqJoinParty(m_Data.m_Idx);
    }

    private void InviteGuild()
    {
        Global.NetworkMgr.ReqInviteGuild(m_Data.m_Idx);
    }

    private void DeleteBlock()
    {
        // Removes the block locally, then reloads the messenger list only if that window exists
        // and is active.
        Global.FriendMgr.DeleteBlock(m_Data.m_Idx);

        CMessengerWindow MessWin = Global.WindowMgr.GetActiveWindow<CMessengerWindow>(EWINDOW_ID.MessengerWindow);
        if (null != MessWin)
        {
            if (MessWin.IsActive())
                MessWin.LoadList();
        }
    }
    #endregion
}

#endregion CFriendListCell
