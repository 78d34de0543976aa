/*
 * Fills one reusable row of the guild contribution list from a CGuildContribCellData and turns its
 * button press into a contribution request. UpdateData stores the row data and then runs
 * SetExplainInfo, SetReward and SetBtnState in turn. Each of those helpers, and the click
 * handlers, reads the stored m_Data, so they assume UpdateData has already accepted non-null data
 * with a contribution value. A press goes through OnBtnClick, which sends the request at once for
 * the boss grade types. For the character damage types it first asks for confirmation in
 * GuildDonate. Both paths end in GuildContrib, which starts the waiting window and calls the
 * network manager.
 */
using UnityEngine;

public class CGuildContribCell : UIReuseScrollViewCell
{
    public UIReuseGrid m_Grid;

    public UISprite m_Back;
    public UI2DSprite m_RewardSprite;
    public UILabel m_TitleLabel;
    public UILabel m_NameLabel;
    public UILabel m_RewardExplain;

    public CButtonControl m_ContribBtn;

    private CGuildContribCellData m_Data;


	public override void UpdateData(IReuseCellData CellData)
	{
        m_Data = CellData as CGuildContribCellData;
        // A null or wrong-typed cell data stops here and leaves the row showing whatever it
        // displayed before, since no label is cleared.
        if (null == m_Data)
        {
            return;
        }

        SGuildContrib? _GuildContribData = m_Data.m_ContribData;
        if (false == _GuildContribData.HasValue)
        {
            return;
        }

        // All three helpers read the m_Data stored above, and each one replaces only its own
        // widgets.
        SetExplainInfo();
        SetReward();
        SetBtnState();
	}

    // 버튼 상단 정보
    void SetExplainInfo()
    {
        // Type 1 shows only a text line with the point icon hidden; any other type shows the icon
        // of the contribution's point type together with its balance.
        if (m_Data.m_iContribType == 1)
        {
            // 길드 활동 공헌도
            if (true == m_RewardSprite.gameObject.activeSelf)
            {
                m_RewardSprite.gameObject.SetActive(false);
            }

            m_RewardExplain.text = IGlobal.DataMgr.GetInterFaceText(15001);
        }
        else
        {
            if (false == m_RewardSprite.gameObject.activeSelf)
            {
                m_RewardSprite.gameObject.SetActive(true);
            }

            // If no point definition is found, the sprite keeps its previous image but the balance
            // text below is still written.
            SPointDEF? _PointData = IGlobal.DataMgr.GetPointDef((EPOINT_TYPE)m_Data.m_ContribData.Value.PointType);
            if (_PointData.HasValue)
            {
                IGlobal.DataMgr.SetAtlasSprite2D(_PointData.Value.IconId, m_RewardSprite);
            }

            // The n0 format adds group separators and drops decimals, so a balance of 150000 shows
            // as 150,000 under en-US culture.
            string _Point = string.Format("{0:n0}", m_Data.m_ContribData.Value.PointBalance);
            m_RewardExplain.text = string.Format(IGlobal.DataMgr.GetInterFaceText(15002), _Point);
        }
    }

    // 보상 정보
    void SetReward()
    {
        // The nested grid is emptied first so a recycled row never keeps rewards from the data it
        // showed before; a null list leaves it empty.
        m_Grid.InitData(null);
        m_Grid.ClearItem();

        if (null != m_Data.m_RewardList)
        {
            for (int i = 0; i < m_Data.m_RewardList.Count; i++)
            {
                CGuildContribRewardCellData _Data = new CGuildContribRewardCellData();
                _Data.m_RewardData = m_Data.m_RewardList[i];
                m_Grid.AddItem(_Data);
            }
        }

        // Refreshing after all items are added lets each CGuildContribRewardCell draw its entry.
        m_Grid.UpdateAllCellData();
    }

    // 버튼 상태
    void SetBtnState()
    {
        // The button is enabled from the data flag alone; the switch below sets only captions,
        // labels and the background.
        m_ContribBtn.m_Button.isEnabled = m_Data.m_bContrib;

        EGUILD_CONTRIBTYPE _ContribType = (EGUILD_CONTRIBTYPE)m_Data.m_ContribData.Value.ContribType;

        // A contribution type not listed here leaves the button text, labels and background from
        // this row's previous use.
        switch (_ContribType)
        {
            case EGUILD_CONTRIBTYPE.CONTRIB_GUILDCHARACTER_ATTACKDAMAGE:
                m_ContribBtn.SetText(4041);
                m_NameLabel.text = IGlobal.DataMgr.GetInterFaceText(4094);
                m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(15003);
                IGlobal.DataMgr.SetAtlasSprite(193, m_Back);
                break;
            case EGUILD_CONTRIBTYPE.CONTRIB_GUILDCHARACTER_ATTACKDAMAGE_SUCCESS:
                m_ContribBtn.SetText(4041);
                m_NameLabel.text = IGlobal.DataMgr.GetInterFaceText(4095);
                m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(15003);
                IGlobal.DataMgr.SetAtlasSprite(194, m_Back);      
                break;

            case EGUILD_CONTRIBTYPE.CONTRIB_GUILDBOSS_SELECT_GRADE:
                m_ContribBtn.SetText(4064);
                m_NameLabel.text = IGlobal.DataMgr.GetInterFaceText(4091);
                m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(15000);
                IGlobal.DataMgr.SetAtlasSprite(190, m_Back);      
                break;
            case EGUILD_CONTRIBTYPE.CONTRIB_GUILDBOSS_EXCEPT_GRADE:
                m_ContribBtn.SetText(4064); 
                m_NameLabel.text = IGlobal.DataMgr.GetInterFaceText(4092);
                m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(15000); 
                IGlobal.DataMgr.SetAtlasSprite(191, m_Back);      
                break;
            case EGUILD_CONTRIBTYPE.CONTRIB_GUILDBOSS_SUCCESS_GRADE:
                m_ContribBtn.SetText(4064);
                m_NameLabel.text = IGlobal.DataMgr.GetInterFaceText(4093);
                m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(15000); 
                IGlobal.DataMgr.SetAtlasSprite(192, m_Back);      
                break;

        }
    }

    public void OnBtnClick()
    {
        // While the guild network lock is set, the press is ignored.
        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.GUILD) == false)
        {
            EGUILD_CONTRIBTYPE _ContribType = (EGUILD_CONTRIBTYPE)m_Data.m_ContribData.Value.ContribType;

            switch (_ContribType)
            {
                // Both damage types ask for confirmation first; the three boss grade types send
                // the request directly.
                case EGUILD_CONTRIBTYPE.CONTRIB_GUILDCHARACTER_ATTACKDAMAGE:
                case EGUILD_CONTRIBTYPE.CONTRIB_GUILDCHARACTER_ATTACKDAMAGE_SUCCESS:
                    GuildDonate();
                    break;

                // 공헌도
                case EGUILD_CONTRIBTYPE.CONTRIB_GUILDBOSS_SELECT_GRADE:
                case EGUILD_CONTRIBTYPE.CONTRIB_GUILDBOSS_EXCEPT_GRADE:
                case EGUILD_CONTRIBTYPE.CONTRIB_GUILDBOSS_SUCCESS_GRADE:
                    GuildContrib();
                    break;
            }
        }
    }

    void GuildContrib()
    {
        Global.WindowMgr.WaitingWindow.Play();
        // The request carries m_iContribType, the same field that chose the explanation layout,
        // not the ContribType read from the contribution data.
        Global.NetworkMgr.ReqGuildContrib(m_Data.m_iContribType);
    }

    void GuildDonate()
    {
        SPointDEF? _PointData = IGlobal.DataMgr.GetPointDef((EPOINT_TYPE)m_Data.m_ContribData.Value.PointType);
        // Without a point definition no message box opens and nothing is sent.
        if (_PointData.HasValue)
        {
            string _Count = string.Format("{0:n0}", m_Data.m_ContribData.Value.PointBalance);
            string _Point = string.Format(IGlobal.DataMgr.GetInterFaceText(15010), _Count, IGlobal.DataMgr.GetGameText(_PointData.Value.NameId));
            // GuildContrib runs only on a yes answer; a no closes the box without any request.
            Global.WindowMgr.CreateMsgBox(_Point, EMSG_BOX_STYLE.YES_NO, null, delegate(bool bResult)
            {
                if (bResult == true)
                {
                    GuildContrib();
                }

            });
        }
    }
}
