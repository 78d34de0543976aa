/*
 * Shows one guild boss entry in a reusable list: the point cost with its icon, the boss name and
 * level from the monster table, the boss image, and a marker when the reward has already been
 * received. Selecting the cell forwards the boss data, this cell's selection sprite and the reward
 * flag to the owning guild boss window, but only while that window is active.
 */
using UnityEngine;


#region CGuildBossCell
public class CGuildBossCell : UIReuseScrollViewCell
{
    #region Define
    public UILabel m_PointLabel;
    public UILabel m_NameLabel;
    public UILabel m_BossLevLabel;
    public UI2DSprite m_BossImage;
    public UI2DSprite m_PointImage;
    public UISprite m_SelectSprite;
    public UISprite m_RewardRecv;
    #endregion


    private CGuildBossCellData m_Data = null;


    public override void UpdateData(IReuseCellData CellData)
    {
        m_Data = CellData as CGuildBossCellData;

        if (m_Data == null)
            return;

        if (m_Data.m_GuildBossData == null)
            return;

        // The point label and icon are set only when the point definition exists; the name and
        // level likewise need the monster definition.
        SPointDEF? Def = IGlobal.DataMgr.GetPointDef((EPOINT_TYPE)m_Data.m_GuildBossData.Value.PointType);
        if (Def != null)
        {
            // Formatted with group separators, so under an English culture 12345 becomes 12,345.
            m_PointLabel.text = string.Format("{0:n0}", m_Data.m_GuildBossData.Value.PointBalance);
            IGlobal.DataMgr.SetAtlasSprite2D(Def.Value.IconId, m_PointImage);
        }

        SMonsterDEF? MonDef = IGlobal.DataMgr.GetMonsterDef(m_Data.m_GuildBossData.Value.MonsterId);
        if (MonDef != null)
        {
            m_NameLabel.text = IGlobal.DataMgr.GetNameText(MonDef.Value.NameId);
            m_BossLevLabel.text = string.Format(IGlobal.DataMgr.GetInterFaceText(241), MonDef.Value.Lev);
        }

        IGlobal.DataMgr.SetAtlasSprite2D(m_Data.m_GuildBossData.Value.ImageId, m_BossImage);

        // Visibility is changed only when it differs from the wanted state.
        if (m_Data.m_bRewardRecv == true)//보상을 받았다면
        {
            if (m_RewardRecv.gameObject.activeSelf == false)
                m_RewardRecv.gameObject.SetActive(true);
        }
        else//보상을 받지 않았다면
        {
            if (m_RewardRecv.gameObject.activeSelf == true)
                m_RewardRecv.gameObject.SetActive(false);
        }
    }


    public void OnSelectBoss()
    {
        if (null == m_Data.m_GuildBossWin)
            return;

        if (m_Data.m_GuildBossWin.IsActive() == false)
            return;

        m_Data.m_GuildBossWin.OnSelectBoss(m_Data.m_GuildBossData, m_SelectSprite, m_Data.m_bRewardRecv);
    }
}
#endregion CGuildBossCell
