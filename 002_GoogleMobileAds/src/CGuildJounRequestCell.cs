/*
 * Shows one pending guild join application with the applicant's name, level, gear score, race and
 * class icons, and lets a member accept or reject it. The buttons are enabled only when the
 * viewer's guild position allows accepting joins.
 */
using UnityEngine;

public class CGuildJounRequestCell : UIReuseScrollViewCell
{
    public UILabel m_NameLabel;
    public UILabel m_Lev;
    public UILabel m_GearsCoreInfo;
    public UISprite m_RaceType;
    public UISprite m_ClassType;

    public CButtonControl m_OkBtn;          // 승인 버튼   
    public CButtonControl m_CancelBtn;      // 거부 버튼

    private CGuildJounRequestCellData m_Data;

    public override void UpdateData(IReuseCellData CellData)
    {
        m_Data = CellData as CGuildJounRequestCellData;
        m_NameLabel.text = m_Data.m_CharName;
        m_Lev.text = string.Format(IGlobal.DataMgr.GetInterFaceText(241),m_Data.m_Lev);
        m_GearsCoreInfo.text = string.Format("{0}", m_Data.m_GearScore);

        // Race icons are offset by gender: 300 plus race for gender 0 and 400 plus race otherwise,
        // so race 2 with gender 1 uses sprite 402.
        if (m_Data.m_Gender == 0)
        {
            // 남자
            IGlobal.DataMgr.SetAtlasSprite(300u+ m_Data.m_Race, m_RaceType);
        }
        else
        {
            // 여자 
            IGlobal.DataMgr.SetAtlasSprite(400u+m_Data.m_Race, m_RaceType);
        }

        // Only three classes have an icon; any other class leaves the previous icon of this
        // recycled row.
        switch ((ECHARACTER_CLASS)m_Data.m_Class)
        {
            case ECHARACTER_CLASS.ECC_WARRIER:
                IGlobal.DataMgr.SetAtlasSprite(100, m_ClassType);
                break;
            case ECHARACTER_CLASS.ECC_MAGE:
                IGlobal.DataMgr.SetAtlasSprite(101, m_ClassType);
                break;
            case ECHARACTER_CLASS.ECC_THIEF:
                IGlobal.DataMgr.SetAtlasSprite(102, m_ClassType);
                break;
        }

        // 권한에 따른 버튼 비활성화
        SGuildPermit? _Permit = IGlobal.DataMgr.GetGuildPermit(Global.GuildMgr.MyPosition);
        // Both buttons start disabled, so a missing permit definition or an AcceptJoin other than
        // 1 keeps them off.
        m_OkBtn.m_Button.isEnabled = false;
        m_CancelBtn.m_Button.isEnabled = false;
        if (_Permit.HasValue)
        {
            if (_Permit.Value.AcceptJoin == 1)
            {
                m_OkBtn.m_Button.isEnabled = true;
                m_CancelBtn.m_Button.isEnabled = true;
            }
        }

    }

    // 승인 버튼
    public void OnAccept()
    {
        Global.WindowMgr.WaitingWindow.Play();
        // The second argument 1 accepts the application; OnCancel sends the same request with 0.
        Global.NetworkMgr.ReqAcceptJoinGuild(m_Data.m_CharacterIdx, 1);

        // 렌더링 전에 리스트에서 제거
        m_Data.m_Win.SetRemoveRequestList(m_Data.m_CharacterIdx);
    }

    // 거부 버튼
    public void OnCancel()
    {
        Global.WindowMgr.WaitingWindow.Play();
        // Unlike OnAccept, rejecting does not remove the entry from the window's request list.
        Global.NetworkMgr.ReqAcceptJoinGuild(m_Data.m_CharacterIdx, 0);
    }
}
