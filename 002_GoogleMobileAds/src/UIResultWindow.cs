/*
 * Holds three reusable scroll-list cells that show rewards: decompose results, dungeon rewards and
 * event achievement rewards. Each UpdateData casts its cell data, looks up the item, booty or
 * point definition from the data manager by reward type, and fills an icon and labels. The click
 * handlers look the definition up again and open the matching tooltip. The achievement cell also
 * compares its own step with the achievement state held by its window to decide whether the
 * receive button is enabled, and sends the reward request on click.
 */
using UnityEngine;

#region CDecomposeResultCell
public class CDecomposeResultCell : UIReuseScrollViewCell
{
    public GameObject m_IconPos;
    public UILabel m_ItemNameLabel;
    public UILabel m_ItemCountLabel;

    /// <summary>
    /// Created on the first bind and kept, since the cell object is reused across rows.
    /// </summary>
    private CIcon2D m_Icon;
    private CDecomposeResultData m_Data;

    public override void UpdateData(IReuseCellData CellData)
    {
        m_Data = CellData as CDecomposeResultData;

        if (m_Icon == null)
        {
            // The icon is parented under m_IconPos, and OnIconClick is passed by name with this
            // cell as the click target.
            GameObject go = Global.WindowMgr.CreateIcon2D(m_IconPos.gameObject, this, "OnIconClick");
            m_Icon = go.GetComponent<CIcon2D>();
        }

        switch ((EPROPERTY_TYPE)m_Data.m_RewardType)
        {
            case EPROPERTY_TYPE.EPROPERTY_BOOTY:
                {
                    SBootyDEF? Def = IGlobal.DataMgr.GetBootyDef(m_Data.m_RewardId);
                    if (Def != null)
                    {
                        m_Icon.SetBooty(Def, 0);
                        m_ItemNameLabel.text = IGlobal.DataMgr.GetNameText(Def.Value.NameId);

                        // Equal bounds show a single count, so 3 and 3 give "x 3"; otherwise a
                        // range is shown, so 1 and 5 give "x 1 ~ 5".
                        if (m_Data.m_MinAmount == m_Data.m_MaxAmount)
                            m_ItemCountLabel.text = string.Format("x {0}", m_Data.m_MinAmount);
                        else
                            m_ItemCountLabel.text = string.Format("x {0} ~ {1}", m_Data.m_MinAmount, m_Data.m_MaxAmount);
                    }
                    break;
                }
            case EPROPERTY_TYPE.EPROPERTY_ITEM:
                {
                    SItemDEF? Def = IGlobal.DataMgr.GetItemDef(m_Data.m_RewardId);
                    if (Def != null)
                    {
                        m_Icon.SetItem(Def, 0u);
                        m_ItemNameLabel.text = IGlobal.DataMgr.GetNameText(Def.Value.NameId);

                        if (m_Data.m_MinAmount == m_Data.m_MaxAmount)
                            m_ItemCountLabel.text = string.Format("x {0}", m_Data.m_MinAmount);
                        else
                            m_ItemCountLabel.text = string.Format("x {0} ~ {1}", m_Data.m_MinAmount, m_Data.m_MaxAmount);
                    }
                    break;
                }
            case EPROPERTY_TYPE.EPROPERTY_POINT:
                {
                    SPointDEF? Def = IGlobal.DataMgr.GetPointDef((EPOINT_TYPE)m_Data.m_RewardId);
                    if (Def != null)
                    {
                        m_Icon.SetPoint(Def, 0);
                        // Point names come from game text, while booty and item names come from
                        // name text.
                        m_ItemNameLabel.text = IGlobal.DataMgr.GetGameText(Def.Value.NameId);

                        if (m_Data.m_MinAmount == m_Data.m_MaxAmount)
                            m_ItemCountLabel.text = string.Format("x {0}", m_Data.m_MinAmount);
                        else
                            m_ItemCountLabel.text = string.Format("x {0} ~ {1}", m_Data.m_MinAmount, m_Data.m_MaxAmount);
                    }
                    break;
                }
            // Any other reward type shows only the default sprite and leaves both labels
            // unchanged.
            default:
                {
                    m_Icon.SetDefaultSprite();
                    break;
                }

        }
    }
    public void OnIconClick(CBaseIcon Icon)
    {
        // Only booty and item rewards open a tooltip; point and other types do nothing here.
        switch ((EPROPERTY_TYPE)m_Data.m_RewardType)
        {
            case EPROPERTY_TYPE.EPROPERTY_BOOTY:
                {
                    SBootyDEF? Def = IGlobal.DataMgr.GetBootyDef(m_Data.m_RewardId);

                    if (Def != null)
                        Global.BootyMgr.ShowToolTip(Def);
                }
                break;
            case EPROPERTY_TYPE.EPROPERTY_ITEM:
                {
                    SItemDEF? Def = IGlobal.DataMgr.GetItemDef(m_Data.m_RewardId);
                    if (Def != null)
                        Global.ItemMgr.ShowSimpleToolTip(Def);
                }
                break;

        }

    }
}

#endregion CDecomposeResultCell

#region CDungeonRewardCell
public class CDungeonRewardCell : UIReuseScrollViewCell
{
    public GameObject m_RewardSprite;
    /// <summary>
    /// Created on the first bind; unlike the decompose cell, no click method name is passed when it
    /// is created.
    /// </summary>
    private CIcon2D m_RewardIcon;
    public UILabel m_RewardLabel;

    private CDungeonRewardCellData m_Data;

    public override void UpdateData(IReuseCellData CellData)
    {
        m_Data = CellData as CDungeonRewardCellData;

        if (m_RewardIcon == null)
        {
            GameObject go = Global.WindowMgr.CreateIcon2D(m_RewardSprite.gameObject, this);
            m_RewardIcon = go.GetComponent<CIcon2D>();
        }

        // A missing reward clears the label and resets the icon, then stops before any lookup.
        if (m_Data.m_IndunReward == null)
        {
            m_RewardLabel.text = string.Empty;

            m_RewardIcon.SetDefaultSprite();
            return;
        }

        switch ((EINDUN_REWARDTYPE)m_Data.m_IndunReward.Value.Type)
        {
            case EINDUN_REWARDTYPE.EINDUN_REWARD_TYPE_ITEM:
                {
                    SItemDEF? Def = IGlobal.DataMgr.GetItemDef(m_Data.m_IndunReward.Value.ItemId);
                    if (Def != null)
                    {
                        m_RewardIcon.SetItem(Def);
                        m_RewardLabel.text = IGlobal.DataMgr.GetNameText(Def.Value.NameId);
                    }
                }
                break;
            case EINDUN_REWARDTYPE.EINDUN_REWARD_TYPE_BOOTY:
                {
                    SBootyDEF? Def = IGlobal.DataMgr.GetBootyDef(m_Data.m_IndunReward.Value.ItemId);
                    if (Def != null)
                    {
                        m_RewardIcon.SetBooty(Def);
                        m_RewardLabel.text = IGlobal.DataMgr.GetNameText(Def.Value.NameId);
                    }
                }
                break;
            case EINDUN_REWARDTYPE.EINDUN_REWARD_TYPE_POINT:
                {
                    SPointDEF? Def = IGlobal.DataMgr.GetPointDef((EPOINT_TYPE)m_Data.m_IndunReward.Value.ItemId);
                    if (Def != null)
                    {
                        m_RewardIcon.SetPoint(Def);
                        m_RewardLabel.text = IGlobal.DataMgr.GetGameText(Def.Value.NameId);
                    }
                }
                break;
            case EINDUN_REWARDTYPE.EINDUN_REWARD_TYPE_INDUN_POINT:
                {
                    // Dungeon points have no definition lookup; a fixed coin sprite and interface
                    // text are used instead.
                    m_RewardIcon.SetBackSprite(EICON_SPRITE_ID.ICON_SPRITE_COIN_ATLAS_29);
                    m_RewardLabel.text = IGlobal.DataMgr.GetInterFaceText(13);
                }
                break;
        }
        
    }
    /// <summary>
    /// Icon clicks and cell clicks share one path.
    /// </summary>
    public void OnIconClick(CBaseIcon Icon)
    {
        OnCellClick();
    }
    public void OnCellClick()
    {
        // Guards against both null data and a missing reward, since UpdateData can bind either.
        if (m_Data == null || m_Data.m_IndunReward == null)
            return;

        switch ((EINDUN_REWARDTYPE)m_Data.m_IndunReward.Value.Type)
        {
            case EINDUN_REWARDTYPE.EINDUN_REWARD_TYPE_ITEM:
                {
                    SItemDEF? Def = IGlobal.DataMgr.GetItemDef(m_Data.m_IndunReward.Value.ItemId);
                    if (Def != null)
                        Global.ItemMgr.ShowSimpleToolTip(Def);
                }
                break;
            case EINDUN_REWARDTYPE.EINDUN_REWARD_TYPE_BOOTY:
                {
                    SBootyDEF? Def = IGlobal.DataMgr.GetBootyDef(m_Data.m_IndunReward.Value.ItemId);

                    if (Def != null)
                        Global.BootyMgr.ShowToolTip(Def);

                }
                break;
            case EINDUN_REWARDTYPE.EINDUN_REWARD_TYPE_POINT:
                {
                    // Point tooltips go through the currency manager by point type; dungeon points
                    // have no tooltip.
                    CCurrencyManager.ShowToolTip((EPOINT_TYPE)m_Data.m_IndunReward.Value.ItemId);

                }
                break;
            case EINDUN_REWARDTYPE.EINDUN_REWARD_TYPE_INDUN_POINT:
                {
                }
                break;
        }

    }
}
#endregion CDungeonRewardCell

#region CEventAchieveCell
public class CEventAchieveCell : UIReuseScrollViewCell
{
    public UILabel m_TitleLabel;
    public UILabel m_AmountLabel;
    public UISprite m_RecvCompleteSprite;
    public UI2DSprite m_RewardIcon;
    public TweenAlpha m_RecvAlarmSprite;
    public CButtonControl m_RecvBtn;

    private CEventAchieveCellData m_Data;

    /// <summary>
    /// Binds only when every piece of achievement data is present and the owning window is active;
    /// otherwise the cell keeps whatever it showed last.
    /// </summary>
    public override void UpdateData(IReuseCellData CellData)
    {
        m_Data = CellData as CEventAchieveCellData;
        if (m_Data == null)
            return;

        if (m_Data.m_AchieveDef == null)//이벤트 업적 데이터가 없을 시 return
            return;

        if (m_Data.m_AchieveProcess == null)
            return;

        if (m_Data.m_AchieveRewardList == null)
            return;

        if (null == m_Data.m_Win)
            return;

        if (m_Data.m_Win.IsActive() == false)//업적 UI가 켜져 있지 않으면 return
            return;

        SetUI();
        SetBtnState();
    }

    private void SetUI()
    {
        // The title fills interface text 33 with this step's Progress value.
        m_TitleLabel.text = string.Format(IGlobal.DataMgr.GetInterFaceText(33), m_Data.m_AchieveProcess.Value.Progress);

        // Only the first reward in the list is shown; an empty list leaves the amount label and
        // icon untouched.
        if (0 < m_Data.m_AchieveRewardList.Count)
        {
            switch ((EPROPERTY_TYPE)m_Data.m_AchieveRewardList[0].Type)
            {
                case EPROPERTY_TYPE.EPROPERTY_ITEM:
                    {
                        SItemDEF? item = IGlobal.DataMgr.GetItemDef(m_Data.m_AchieveRewardList[0].ItemId);

                        if (item != null)
                        {
                            // The label has two lines: the name, then "x" and the amount, for
                            // example "x10" on the second line.
                            m_AmountLabel.text = string.Format("{0}\nx{1}", IGlobal.DataMgr.GetNameText(item.Value.NameId), m_Data.m_AchieveRewardList[0].Amount);
                            IGlobal.DataMgr.SetAtlasSprite2D(item.Value.IconId, m_RewardIcon);
                        }
                    }
                    break;
                case EPROPERTY_TYPE.EPROPERTY_POINT:
                    {
                        SPointDEF? item = IGlobal.DataMgr.GetPointDef((EPOINT_TYPE)m_Data.m_AchieveRewardList[0].ItemId);

                        if (item != null)
                        {
                            m_AmountLabel.text = string.Format("{0}\nx{1}", IGlobal.DataMgr.GetGameText(item.Value.NameId), m_Data.m_AchieveRewardList[0].Amount);
                            IGlobal.DataMgr.SetAtlasSprite2D(item.Value.IconId, m_RewardIcon);
                        }
                    }
                    break;
            }
        }
    }

    private void SetBtnState()//보상 버튼 상태 설정
    {
        // A cell for a different achievement from the window's current one keeps its button state
        // unchanged.
        if (m_Data.m_Win.m_AchieveData.Value.AchieveId != m_Data.m_AchieveDef.Value.Id)//설정한 업적과 UI에서 보여줄 업적이 일치하지 않으면 return
            return;

        // The value returned for this row's process id is compared with the window's ProcessId in
        // the branches below.
        ushort ProcessCount = IGlobal.DataMgr.GetBeforeAchieveProcessId(m_Data.m_AchieveProcess.Value.ProcessId);

        // Example: with a returned value of 5, a window ProcessId of 5, and this row's Progress 10
        // against a window Progress of 12, the reward is claimable. The alarm is shown, the
        // complete marker hidden and the button enabled. With a window ProcessId of 6 and the same
        // progress, the row counts as received: the complete marker is shown and the button
        // disabled.
        if (ProcessCount == m_Data.m_Win.m_AchieveData.Value.ProcessId
            && m_Data.m_AchieveProcess.Value.Progress <= m_Data.m_Win.m_AchieveData.Value.Progress)//현재 진행도가 서버에서 받은 진행도와 같거나 작을때
        {
            #region 버튼 상태 변경
            if (m_RecvCompleteSprite.gameObject.activeSelf == true)
                m_RecvCompleteSprite.gameObject.SetActive(false);

            if (m_RecvAlarmSprite.gameObject.activeSelf == false)
                m_RecvAlarmSprite.gameObject.SetActive(true);

            //비활성화->활성화
            m_RecvBtn.SetEnabled(true, true);
            #endregion 버튼 상태 변경
        }
        else if (ProcessCount < m_Data.m_Win.m_AchieveData.Value.ProcessId
            && m_Data.m_AchieveProcess.Value.Progress <= m_Data.m_Win.m_AchieveData.Value.Progress)
        {
            #region 버튼 상태 변경
            if (m_RecvCompleteSprite.gameObject.activeSelf == false)
                m_RecvCompleteSprite.gameObject.SetActive(true);

            if (m_RecvAlarmSprite.gameObject.activeSelf == true)
                m_RecvAlarmSprite.gameObject.SetActive(false);

            //활성화->비활성화
            m_RecvBtn.SetEnabled(false, true);

            #endregion 버튼 상태 변경
        }
        else if (ProcessCount > m_Data.m_Win.m_AchieveData.Value.ProcessId)//활성화->비활성화
        {
            #region 버튼 상태 변경
            // When the returned value is greater than the window's ProcessId, both markers are
            // hidden and the button is disabled, whatever the progress.
            if (m_RecvCompleteSprite.gameObject.activeSelf == true)
                m_RecvCompleteSprite.gameObject.SetActive(false);

            if (m_RecvAlarmSprite.gameObject.activeSelf == true)
                m_RecvAlarmSprite.gameObject.SetActive(false);

            m_RecvBtn.SetEnabled(false, true);
            #endregion
        }
        else //비활성화->비활성화
        {
            #region 버튼 상태 변경
            // Reached when the returned value is equal or lower but this row's Progress exceeds
            // the window's; the result matches the branch above.
            if (m_RecvCompleteSprite.gameObject.activeSelf == true)
                m_RecvCompleteSprite.gameObject.SetActive(false);

            if (m_RecvAlarmSprite.gameObject.activeSelf == true)
                m_RecvAlarmSprite.gameObject.SetActive(false);

            m_RecvBtn.SetEnabled(false, true);
            #endregion
        }
    }

    public void OnRecvBtnClick()
    {
        // Sends the reward request only if the achievement manager reports a waiting reward in
        // this category and the ACHIEVE net lock is clear.
        if (Global.AchieveMgr.IsRecvStanbyProcessbyCategory(m_Data.m_AchieveDef.Value.Category) == true)
        {
            if (Global.NetworkMgr.IsNetLock(ENET_LOCK.ACHIEVE) == false)
                Global.NetworkMgr.ReqRewardAchieve(m_Data.m_AchieveProcess.Value.ProcessId, m_Data.m_AchieveDef.Value.Id);
        }
    }

    public void OnClick()
    {
        if (0 < m_Data.m_AchieveRewardList.Count)
        {
            switch ((EPROPERTY_TYPE)m_Data.m_AchieveRewardList[0].Type)
            {
                case EPROPERTY_TYPE.EPROPERTY_ITEM:
                    {
                        SItemDEF? item = IGlobal.DataMgr.GetItemDef(m_Data.m_AchieveRewardList[0].ItemId);

                        if (item != null)
                            Global.ItemMgr.ShowSimpleToolTip(item);
                    }
                    break;
                case EPROPERTY_TYPE.EPROPERTY_POINT:
                    {
                        SPointDEF? item = IGlobal.DataMgr.GetPointDef((EPOINT_TYPE)m_Data.m_AchieveRewardList[0].ItemId);

                        // The tooltip uses the Type field of the looked-up point definition rather
                        // than the reward id itself.
                        if (item != null)
                            CCurrencyManager.ShowToolTip((EPOINT_TYPE)item.Value.Type);
                    }
                    break;
            }
        }
    }
}
#endregion CEventAchieveCell
