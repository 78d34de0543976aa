/*
 * Fills one boss ranking row with a colored rank, a name and a record.
 */
using UnityEngine;

public class CBossRankingCell : UIReuseScrollViewCell
{
	public UILabel m_RankLabel;

	public UILabel m_NameLabel;

	public UILabel m_RecordLabel;

	private CBossRankingData m_Data;

	public override void UpdateData(IReuseCellData CellData)
	{
		this.m_Data = (CellData as CBossRankingData);
		// Ranks 1, 2 and 3 get red, yellow and blue color tags and the rest get white; "[-]"
		// closes the tag.
		string text = "[FFFFFF]";
		if (this.m_Data.m_Rank == 1u)
		{
			text = "[FF0000]";
		}
		else if (this.m_Data.m_Rank == 2u)
		{
			text = "[FFFF00]";
		}
		else if (this.m_Data.m_Rank == 3u)
		{
			text = "[0000FF]";
		}
		this.m_RankLabel.text = string.Format("{0}{1}[-] :", text, this.m_Data.m_Rank.DisplayWithSuffix());
		this.m_NameLabel.text = this.m_Data.m_RankName;
		// Unsigned integer division drops the last three digits before grouping, so 1234567 is
		// shown as 1,234.
		this.m_RecordLabel.text = string.Format("{0:n0}", this.m_Data.m_Record / 1000u);
	}
}
