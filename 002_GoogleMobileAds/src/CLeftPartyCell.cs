/*
 * Fills one party member row with name, level, gear score, class icon and country flag, using the
 * member stored by the last UpdateData call. Clicking the row opens a popup menu. Its buttons
 * depend on whether the local player owns the party and whether a PvP match is running. Those
 * buttons call ReqQuitParty, ReqViewCharacterInfo and SetWhisper, which act on the member held in
 * m_Data.
 */
using UnityEngine;

public class CLeftPartyCell : UIReuseScrollViewCell
{
    public UILabel m_UserName;
    public UILabel m_UserLevel;
    public UILabel m_UserGearscore;
    public UISprite m_Class;
    public UI2DSprite m_CountrySprite;

    CLeftPartyData m_Data = null;

    //=========================================================================================
    public override void UpdateData(IReuseCellData CellData)
    {
        m_Data = CellData as CLeftPartyData;

        // The leader tag is added only for the owner and only outside PvP; in PvP every name is
        // shown bare.
        if ((Global.PartyMgr.PartyOwnerIdx == m_Data.m_PartyData.Idx) && !Global.InDungeonMgr.Pvp.IsPvp)
        {
            m_UserName.text = string.Format("[{0}] {1}", IGlobal.DataMgr.GetInterFaceText(682), m_Data.m_PartyData.szName);
        }
        else
        {
            m_UserName.text = m_Data.m_PartyData.szName;
        }

        // A bConnect of 1 and a bConnect of 0 each add their own status text. Any other value, or
        // any PvP match, shows only the level.
        if ((m_Data.m_PartyData.bConnect == 1) && !Global.InDungeonMgr.Pvp.IsPvp)
        {

            m_UserLevel.text = string.Format("Lv.{0} ({1})", m_Data.m_PartyData.Lev, IGlobal.DataMgr.GetInterFaceText(4122));

        }
        else if ((m_Data.m_PartyData.bConnect == 0) && !Global.InDungeonMgr.Pvp.IsPvp)
        {
            m_UserLevel.text = string.Format("Lv.{0} ({1})", m_Data.m_PartyData.Lev, IGlobal.DataMgr.GetInterFaceText(3054));
        }
        else
        {
            m_UserLevel.text = string.Format("Lv.{0}", m_Data.m_PartyData.Lev);
        }

        m_UserGearscore.text = string.Format("{0}: {1}", IGlobal.DataMgr.GetInterFaceText(4036), m_Data.m_PartyData.GearScore);

        // The class sprite id is 99 plus the class value, so class 2 uses sprite 101.
        IGlobal.DataMgr.SetAtlasSprite(99u + m_Data.m_PartyData.Class, m_Class);

        // The flag is cleared when country selection is off or the country has no definition, so a
        // reused row never keeps the previous member's flag.
        if (GlobalLocal.UseSelectCountry)
        {
            SCountryDef? _CountryDef = IGlobal.DataMgr.GetCountryDef(m_Data.m_PartyData.Country);
            if (_CountryDef != null)
                IGlobal.DataMgr.SetAtlasSprite2D(_CountryDef.Value.AtlasId, m_CountrySprite);
            else
                m_CountrySprite.sprite2D = null;
        }
        else
            m_CountrySprite.sprite2D = null;


        if (m_Class.gameObject.activeSelf == false)
            m_Class.gameObject.SetActive(true);
    }

    public void OnBtnClick()
    {
        CPopUpMenuWindow _PopUpMenuWin = Global.WindowMgr.GetDynamicWindow<CPopUpMenuWindow>(EWINDOW_ID.PopUpMenuWindow);

        SPopUpMenuBtn[] _PopUpMenuData;
        // Non-owners and anyone in PvP get one button (view info). Outside PvP the owner gets
        // three: ReqQuitParty, ReqViewCharacterInfo and SetWhisper.
        if ((Global.PartyMgr.IsPartyOwner == false) || Global.InDungeonMgr.Pvp.IsPvp)
        {
            _PopUpMenuData = new SPopUpMenuBtn[1];

            _PopUpMenuData[0].InterfaceMsgID = 3020;
            _PopUpMenuData[0].ClickCallBack = ReqViewCharacterInfo;
        }
        else
        {
            _PopUpMenuData = new SPopUpMenuBtn[3];

            _PopUpMenuData[0].InterfaceMsgID = 671;
            _PopUpMenuData[0].ClickCallBack = ReqQuitParty;

            _PopUpMenuData[1].InterfaceMsgID = 3020;
            _PopUpMenuData[1].ClickCallBack = ReqViewCharacterInfo;

            _PopUpMenuData[2].InterfaceMsgID = 3004;
            _PopUpMenuData[2].ClickCallBack = SetWhisper;
        }

        Vector2 _BtnSize;
        _BtnSize.x = 120.0f;
        _BtnSize.y = 45.0f;

        BoxCollider _BoxCollider = GetComponent<Collider>() as BoxCollider;
        Vector3 _PopUpMenuPos = Vector3.zero;
        // The menu is placed to the right of the row: the x offset is the collider width plus half
        // a button width, so a collider 300 wide gives 300 + 60 = 360.
        _PopUpMenuPos.x += _BoxCollider.size.x + _BtnSize.x / 2;

        _PopUpMenuWin.SetPopUpMenu(_PopUpMenuData, _BtnSize, transform, _PopUpMenuPos);
    }

    public void ReqQuitParty()
    {
        string _InterfaceMsg = null;
        // Text 676 is used when the target is the hero. For any other member, text 675 is
        // formatted with that member's name.
        if (m_Data.m_PartyData.Idx == Global.HERO.ObjectIdentity.m_Idx)
            _InterfaceMsg = IGlobal.DataMgr.GetInterFaceText(676);
        else
            _InterfaceMsg = string.Format(IGlobal.DataMgr.GetInterFaceText(675), m_Data.m_PartyData.szName);

        CLeftPartyWindow _LeftPartyWin = Global.WindowMgr.GetActiveWindow<CLeftPartyWindow>(EWINDOW_ID.LeftPartyWindow);
        // The quit request is sent only when the player confirms, with the member index read from
        // m_Data when the answer arrives.
        Global.WindowMgr.CreateMsgBox(_InterfaceMsg, EMSG_BOX_STYLE.EMBS_OK_CANCEL, _LeftPartyWin, delegate (bool bResult)
        {
            if (bResult)
                Global.NetworkMgr.ReqQuitParty(m_Data.m_PartyData.Idx);
        });
    }

    public void ReqViewCharacterInfo()
    {
        // While the VIEW network lock is held, the click does nothing and no request is sent.
        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.VIEW))
            return;

        Global.NetworkMgr.ReqViewCharacterInfo(m_Data.m_PartyData.Idx);
    }

    public void SetWhisper()
    {
        // The chat window is opened if it is closed and an active hero menu is closed. Then the
        // chat switches to big mode on the whisper tab with this member's name filled in as
        // target.
        CChatWindow ChatWin = Global.WindowMgr.GetDynamicWindow<CChatWindow>(EWINDOW_ID.ChatWindow);
        if (null != ChatWin)
        {
            if (!ChatWin.IsActive())
                ChatWin.SetActiveWindow(true);

            CHeroMenuWindow Win = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
            if (null != Win && Win.IsActive())
                Win.OnClose();

            ChatWin.SetChatWin(ECAHTWIN_SIZE_TYPE.ECSTY_CHAT_BIG_SIZE);
            ChatWin.SetBigMode(EChatTab.CHAT_TOTAL_WHISPER, true);
            ChatWin.SetWhisperInput(m_Data.m_PartyData.szName);
        }
    }
}
