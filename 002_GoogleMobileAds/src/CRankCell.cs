/*
 * Fills one ranking row with rank, name, level, race, class, country and a single score line. The
 * score line shows the first value that is present, in this order: gear score, cleared rounds with
 * time, time alone, then kills and deaths. Sprites are chosen by adding the row's value to a fixed
 * atlas base id. After each update the cell asks the active rank window for a page using the row's
 * m_Id. Clicking the row requests that character's info unless the VIEW network lock is held.
 */
using System.Text;

public class CRankCell : UIReuseScrollViewCell
{
    public UILabel m_NameLabel;
    public UILabel m_RankLabel;
    public UILabel m_LevlLabel;
    public UILabel m_FightingLabel;

    public UISprite m_ClassMark;
    public UISprite m_RaceMark;
    public UISprite m_RankSprite;

    public UI2DSprite m_CountrySprite;
    public UILabel m_CountryLabel;

    private CRankCellData m_Data = null;

    public override void UpdateData(IReuseCellData CellData)
    {
        m_Data = CellData as CRankCellData;

        int iRank = (int)m_Data.Rank;
        m_RankLabel.text = iRank.DisplayWithSuffix();

        // Only the top three ranks get a sprite; for example, rank 2 uses atlas id 57.
        if (m_Data.Rank <= 3)
        {
            m_RankSprite.gameObject.SetActive(true);
            IGlobal.DataMgr.SetAtlasSprite(55 + m_Data.Rank, m_RankSprite);
        }
        else
            m_RankSprite.gameObject.SetActive(false);

        m_NameLabel.text = m_Data.szName;
        m_LevlLabel.text = string.Format("Lv.{0}", m_Data.Lev);
        // The race mark base depends on gender: 300 for gender 0 and 400 otherwise, so race 2 with
        // gender 1 uses id 402.
        if (m_Data.Gender == 0)
        {
            IGlobal.DataMgr.SetAtlasSprite(300u + m_Data.Race, m_RaceMark);
        }
        else
        {
            IGlobal.DataMgr.SetAtlasSprite(400u + m_Data.Race, m_RaceMark);
        }

        // The class mark uses base 99, so class 1 uses id 100.
        IGlobal.DataMgr.SetAtlasSprite(99u + m_Data.Class, m_ClassMark);
        // Country fields are cleared when country selection is off or the country definition is
        // not found, so a reused row keeps no old flag.
        if (GlobalLocal.UseSelectCountry)
        {
            SCountryDef? oCountryDef = IGlobal.DataMgr.GetCountryDef((byte)m_Data.Country);
            if (null != oCountryDef)
            {
                IGlobal.DataMgr.SetAtlasSprite2D(oCountryDef.Value.AtlasId, m_CountrySprite);
                m_CountryLabel.text = oCountryDef.Value.Name;
            }
            else
            {
                m_CountrySprite.sprite2D = null;
                m_CountryLabel.text = string.Empty;
            }
        }
        else
        {
            m_CountrySprite.sprite2D = null;
            m_CountryLabel.text = string.Empty;
        }

        StringBuilder stb = new StringBuilder();
        // A non-zero gear score takes priority over every time or kill value.
        if (0 != m_Data.GearScore)
        {
            m_FightingLabel.text = string.Format(IGlobal.DataMgr.GetInterFaceText(199), m_Data.GearScore);
        }
        else if (0 != m_Data.RunningTime && 0 != m_Data.ClearRound)
        {
            stb.AppendFormat(IGlobal.DataMgr.GetInterFaceText(477), m_Data.ClearRound);
            stb.Append(" ");
            // Total minutes and seconds are shown, so hours are folded into minutes. For example,
            // 3,725,000 ms is shown as 62 minutes 5 seconds.
            System.TimeSpan span = System.TimeSpan.FromMilliseconds(m_Data.RunningTime);
            // Under one minute, format 323 shows seconds only; otherwise format 322 gets total
            // minutes and the seconds part.
            if (0 != (int)span.TotalMinutes)
            {
                stb.AppendFormat(IGlobal.DataMgr.GetInterFaceText(322), (int)span.TotalMinutes, span.Seconds);
            }
            else
            {
                stb.AppendFormat(IGlobal.DataMgr.GetInterFaceText(323), span.Seconds);
            }
            m_FightingLabel.text = stb.ToString();
        }
        else if (0 != m_Data.RunningTime)
        {
            System.TimeSpan span = System.TimeSpan.FromMilliseconds(m_Data.RunningTime);
            if (0 != (int)span.TotalMinutes)
            {
                stb.AppendFormat(IGlobal.DataMgr.GetInterFaceText(322), (int)span.TotalMinutes, span.Seconds);
            }
            else
            {
                stb.AppendFormat(IGlobal.DataMgr.GetInterFaceText(323), span.Seconds);
            }
            m_FightingLabel.text = stb.ToString();
        }
        else if (0 != m_Data.Kill || 0 != m_Data.Death)
        {
            stb.AppendFormat(IGlobal.DataMgr.GetInterFaceText(580), m_Data.Kill, m_Data.Death);
            m_FightingLabel.text = stb.ToString();
        }
        else
        {
            m_FightingLabel.text = string.Empty;
        }

        // Runs on every fill, and only while the rank window is open.
        var oRankWindow = Global.WindowMgr.GetActiveWindow<CRankWindow>(EWINDOW_ID.RankWindow);
        if (null != oRankWindow)
            oRankWindow.ReqPage(m_Data.m_Id);
    }

    public void OnBtnClick()
    {
        // Nothing is sent while a VIEW request is still locked.
        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.VIEW))
            return;
        Global.NetworkMgr.ReqViewCharacterInfo(m_Data.Idx);
    }
}
