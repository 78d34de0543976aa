/*
 * Fills one arena ranking row from its info record: race and class marks, score and gear-score
 * text from interface templates, the rank with an ordinal suffix, and an optional country flag.
 * The info button requests that character's details.
 */
using System.Text;
using UnityEngine;

public class CArenaRankCell : UIReuseScrollViewCell
{
	public UILabel m_NameLabel;

	public UILabel m_RankLabel;

	public UILabel m_RankPointLabel;

	public UISprite m_ClassMark;

	public UISprite m_RaceMark;

	public UILabel m_GearScoreLabel;

	public UI2DSprite m_CountrySprite;

	public UILabel m_CountryLabel;

	private CArenaRankCellData m_Data;

	public override void UpdateData(IReuseCellData CellData)
	{
		this.m_Data = (CellData as CArenaRankCellData);
		// Race sprite ids are offset by gender: 300 + Race for Gender 0, otherwise 400 + Race. So
		// Race 2 with Gender 1 uses sprite 402, and the class sprite is 99 + Class.
		if (this.m_Data.m_Info.Gender == 0)
		{
			IGlobal.DataMgr.SetAtlasSprite(300u + this.m_Data.m_Info.Race, this.m_RaceMark);
		}
		else
		{
			IGlobal.DataMgr.SetAtlasSprite(400u + this.m_Data.m_Info.Race, this.m_RaceMark);
		}
		IGlobal.DataMgr.SetAtlasSprite(99u + this.m_Data.m_Info.Class, this.m_ClassMark);
		this.m_RankPointLabel.text = string.Format(IGlobal.DataMgr.GetInterFaceText(724u), this.m_Data.m_Info.Score);
		this.m_RankLabel.text = this.m_Data.m_Info.Rank.DisplayWithSuffix();
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append(this.m_Data.m_Info.szName);
		this.m_NameLabel.text = stringBuilder.ToString();
		stringBuilder.Clear();
		stringBuilder.AppendFormat(IGlobal.DataMgr.GetInterFaceText(723u), this.m_Data.m_Info.GearScore);
		this.m_GearScoreLabel.text = stringBuilder.ToString();
		// Both fallback branches clear the flag and country name, since a reused cell would
		// otherwise keep the previous row's country.
		if (GlobalLocal.UseSelectCountry)
		{
			SCountryDef? countryDef = IGlobal.DataMgr.GetCountryDef(this.m_Data.m_Info.Country);
			if (countryDef.HasValue)
			{
				IGlobal.DataMgr.SetAtlasSprite2D(countryDef.Value.AtlasId, this.m_CountrySprite, true);
				this.m_CountryLabel.text = countryDef.Value.Name;
			}
			else
			{
				this.m_CountrySprite.sprite2D = null;
				this.m_CountryLabel.text = string.Empty;
			}
		}
		else
		{
			this.m_CountrySprite.sprite2D = null;
			this.m_CountryLabel.text = string.Empty;
		}
		Global.InDungeonMgr.Arena.ReqPage((uint)this.m_Data.m_Id);
	}

	public void OnInfoBtnClick()
	{
		// The request is skipped while the VIEW network lock is held.
		if (!Global.NetworkMgr.IsNetLock(ENET_LOCK.VIEW))
		{
			Global.NetworkMgr.ReqViewCharacterInfo(this.m_Data.m_Info.Idx);
		}
	}
}
