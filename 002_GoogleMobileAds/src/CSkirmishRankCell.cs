/*
 * Fills one skirmish ranking row with rank, name, level, race and class marks and the kill and
 * death counts. The row background turns green when it belongs to the current hero.
 */
using UnityEngine;

public class CSkirmishRankCell : UIReuseScrollViewCell
{
    public UISprite m_Back;
    public UILabel m_NameLabel;
    public UILabel m_RankLabel;
    public UILabel m_LevlLabel;
    public UILabel m_FightingLabel;

    public UISprite m_ClassMark;
    public UISprite m_RaceMark;
    public UISprite m_RankSprite;

    public CSkirmishRankCellData m_Data = null;

    public override void UpdateData(IReuseCellData CellData)
    {
        m_Data = CellData as CSkirmishRankCellData;

        m_RankLabel.text = string.Empty;
        // A rank of zero or less shows no rank text and no sprite; ranks 1 to 3 also get sprite 55
        // plus the rank.
        if (m_Data.Rank > 0)
        {
            m_RankLabel.text = m_Data.Rank.DisplayWithSuffix();
            if (m_Data.Rank <= 3)
            {
                m_RankSprite.gameObject.SetActive(true);
                IGlobal.DataMgr.SetAtlasSprite(55 + m_Data.Rank, m_RankSprite);
            }
            else
                m_RankSprite.gameObject.SetActive(false);
        }
        else
        {
            m_RankLabel.text = string.Empty;
            m_RankSprite.gameObject.SetActive(false);
        }
        m_NameLabel.text = m_Data.szName;
        m_LevlLabel.text = string.Format("Lv.{0}", m_Data.Lev);
        // The race mark uses base 300 for gender 0 and 400 otherwise; the class mark uses base 99.
        if (m_Data.Gender == 0)
        {
            IGlobal.DataMgr.SetAtlasSprite(300u + m_Data.Race, m_RaceMark);
        }
        else
        {
            IGlobal.DataMgr.SetAtlasSprite(400u + m_Data.Race, m_RaceMark);
        }

        IGlobal.DataMgr.SetAtlasSprite(99u + m_Data.Class, m_ClassMark);
        // Kills and deaths are always shown, even when both are zero.
        m_FightingLabel.text = string.Format(IGlobal.DataMgr.GetInterFaceText(580), m_Data.Kill, m_Data.Death);

        // The row is compared with the hero by index; with no hero present, every row stays white.
        if (Global.HERO != null && Global.HERO.ObjectIdentity.m_Idx == m_Data.Idx)
        {
            m_Back.color = Color.green;
        }
        else
        {
            m_Back.color = Color.white;
        }
    }
}
