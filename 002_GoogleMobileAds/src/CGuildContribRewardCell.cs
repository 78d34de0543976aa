/*
 * Draws one reward entry in a contribution row as an icon and an amount. Reward type 1 uses the
 * fixed sprite 30, and any other type treats Id as a point type and shows that point's icon.
 */
using UnityEngine;

public class CGuildContribRewardCell : UIReuseScrollViewCell
{
    public UI2DSprite m_RewardSprite;
    public UILabel m_ExplainLabel;

    private CGuildContribRewardCellData m_Data;

	public override void UpdateData(IReuseCellData CellData)
	{
        m_Data = CellData as CGuildContribRewardCellData;
        if (null == m_Data)
        {
            return;
        }

        SGuildContribReward? _RewardData = m_Data.m_RewardData;
        if (false == _RewardData.HasValue)
        {
            return;
        }

        if (m_Data.m_RewardData.Value.Type == 1)
        {
            // Item
            IGlobal.DataMgr.SetAtlasSprite2D(30, m_RewardSprite);
        }
        else
        {
            // Point
            SPointDEF? _PointData = IGlobal.DataMgr.GetPointDef((EPOINT_TYPE)m_Data.m_RewardData.Value.Id);
            if (_PointData.HasValue)
            {
                IGlobal.DataMgr.SetAtlasSprite2D(_PointData.Value.IconId, m_RewardSprite);
            }
        }

        // n0 groups digits without decimals, so 2500 shows as 2,500 under en-US culture; a missing
        // point definition leaves the old icon but this text is still updated.
        m_ExplainLabel.text = string.Format("{0:n0}",m_Data.m_RewardData.Value.Amount);
	}

}
