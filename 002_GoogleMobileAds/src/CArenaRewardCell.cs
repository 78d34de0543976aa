/*
 * Shows one arena reward tier: a rank label built from m_ArenaReward and an icon with a
 * name-and-amount label built from m_IndunReward. One StringBuilder is reused for both texts and
 * emptied between them.
 */
using System;
using System.Text;
using UnityEngine;

public class CArenaRewardCell : UIReuseScrollViewCell
{
	public UILabel m_RankLabel;

	public UILabel m_NameLabel;

	public GameObject m_ItemPos;

	private CIcon2D m_Icon;

	private CArenaRewardCellData m_Data;

	public override void UpdateData(IReuseCellData CellData)
	{
		this.m_Data = (CellData as CArenaRewardCellData);
		// The icon is made once per reused cell, with no click target, at 70 by 70.
		if (this.m_Icon == null)
		{
			this.m_Icon = Global.WindowMgr.CreateIcon2D(this.m_ItemPos.gameObject, null, null).GetComponent<CIcon2D>();
			this.m_Icon.SetSize(70, 70);
		}
		StringBuilder stringBuilder = new StringBuilder();
		// Type 0 prints ranks with ordinal suffixes: a single rank alone, or a range split over
		// three lines as min, "~" and max. Other types fill interface template 757 with one rank,
		// or 758 with both ranks.
		if (this.m_Data.m_ArenaReward.Type == 0)
		{
			if (this.m_Data.m_ArenaReward.MinRank == this.m_Data.m_ArenaReward.MaxRank)
			{
				stringBuilder.Append(this.m_Data.m_ArenaReward.MinRank.DisplayWithSuffix());
			}
			else
			{
				stringBuilder.AppendFormat("{0}\n~\n{1}", this.m_Data.m_ArenaReward.MinRank.DisplayWithSuffix(), this.m_Data.m_ArenaReward.MaxRank.DisplayWithSuffix());
			}
			this.m_RankLabel.text = stringBuilder.ToString();
		}
		else
		{
			if (this.m_Data.m_ArenaReward.MinRank == this.m_Data.m_ArenaReward.MaxRank)
			{
				stringBuilder.AppendFormat(IGlobal.DataMgr.GetInterFaceText(757u), this.m_Data.m_ArenaReward.MinRank);
			}
			else
			{
				stringBuilder.AppendFormat(IGlobal.DataMgr.GetInterFaceText(758u), this.m_Data.m_ArenaReward.MinRank, this.m_Data.m_ArenaReward.MaxRank);
			}
			this.m_RankLabel.text = stringBuilder.ToString();
		}
		// Emptying the builder here keeps the rank text out of the reward label built next.
		if (stringBuilder.Length > 0)
		{
			stringBuilder.Remove(0, stringBuilder.Length);
		}
		// The reward type picks the definition table: 3 is an item, 4 a booty and 2 a point, while
		// 1 uses a plain icon back with interface text 13 as its name. Each fills template 746
		// with the name and MinAmount. Other types, or a missing definition, do not update the
		// icon or the name label.
		switch (this.m_Data.m_IndunReward.Type)
		{
		case 3:
		{
			SItemDEF? itemDef = IGlobal.DataMgr.GetItemDef(this.m_Data.m_IndunReward.ItemId);
			if (itemDef.HasValue)
			{
				this.m_Icon.SetItem(itemDef, 0u, true);
				stringBuilder.AppendFormat(IGlobal.DataMgr.GetInterFaceText(746u), IGlobal.DataMgr.GetNameText(itemDef.Value.NameId), this.m_Data.m_IndunReward.MinAmount);
				this.m_NameLabel.text = stringBuilder.ToString();
			}
			break;
		}
		case 4:
		{
			SBootyDEF? bootyDef = IGlobal.DataMgr.GetBootyDef(this.m_Data.m_IndunReward.ItemId);
			if (bootyDef.HasValue)
			{
				this.m_Icon.SetBooty(bootyDef, 0u);
				stringBuilder.AppendFormat(IGlobal.DataMgr.GetInterFaceText(746u), IGlobal.DataMgr.GetNameText(bootyDef.Value.NameId), this.m_Data.m_IndunReward.MinAmount);
				this.m_NameLabel.text = stringBuilder.ToString();
			}
			break;
		}
		case 2:
		{
			SPointDEF? pointDef = IGlobal.DataMgr.GetPointDef((EPOINT_TYPE)this.m_Data.m_IndunReward.ItemId);
			if (pointDef.HasValue)
			{
				this.m_Icon.SetPoint(pointDef, 0u);
				stringBuilder.AppendFormat(IGlobal.DataMgr.GetInterFaceText(746u), IGlobal.DataMgr.GetGameText(pointDef.Value.NameId), this.m_Data.m_IndunReward.MinAmount);
				this.m_NameLabel.text = stringBuilder.ToString();
			}
			break;
		}
		case 1:
			this.m_Icon.SetBackSprite(EICON_SPRITE_ID.ICON);
			stringBuilder.AppendFormat(IGlobal.DataMgr.GetInterFaceText(746u), IGlobal.DataMgr.GetInterFaceText(13u), this.m_Data.m_IndunReward.MinAmount);
			this.m_NameLabel.text = stringBuilder.ToString();
			break;
		}
	}
}
