/*
 * Shows paged ranking lists for five categories in a reusable grid: two character rankings and
 * three dungeon rankings. Choosing a tab clears the grid, resets the page counter and requests
 * page 0. Rows come back through AddRank, AddRankByIndun or AddRankByBattle, one packet entry per
 * call, and UpdateRankUI then refreshes the cells. ReqPage asks for the next page once the grid
 * holds enough rows. It never advances CurPage or sets IsEndPage itself: SetTab resets both, and
 * otherwise they change only through the public properties. Every request also starts the waiting
 * window.
 */
using UnityEngine;

public class CRankWindow : CWindow
{
    public UILabel m_TitleLabel;
    public CButtonControl[] m_Tab;
    public UIReuseGrid m_Grid;
    public UILabel m_MyRankLabel;

    /// <summary>
    /// Active tab. Its int value is also the index of the matching button in m_Tab.
    /// </summary>
    ERANKWIN_TYPE m_Type;
    bool m_IsEndPage;
    ushort m_CurPage;
    /// <summary>
    /// Rows per server page. ReqPage divides by it, so it must be nonzero before paging starts.
    /// </summary>
    ushort m_PageSize;

    public bool IsEndPage { get { return m_IsEndPage; } set { m_IsEndPage = value; } }
    public ushort CurPage { get { return m_CurPage; } set { m_CurPage = value; } }
    public ushort PageSize { get { return m_PageSize; } set { m_PageSize = value; } }

    protected override void InitWindow()
    {
        // The grid starts with no data; rows arrive only through the Add methods.
        m_Grid.InitData(null);
    }

    public override void OnActive(bool bActive)
    {
        if(bActive == true)
        {
            // Each activation reloads the level ranking from page 0. It calls SetTab directly, so
            // the same-tab guard in OnTab0 does not apply.
            SetTab(ERANKWIN_TYPE.eERANKWIN_TYPE_CHARACTER_LV);
        }
    }

    public void SetTab(ERANKWIN_TYPE Type)
    {
        m_Type = Type;

        // Clears the previous tab's rows before the new request, so row numbering in the Add
        // methods restarts at 1.
        m_Grid.ClearItem(true);

        for (int i = 0; i < m_Tab.Length; ++i)
        {
            // Buttons are matched to categories by position: the button at index (int)m_Type is
            // highlighted and supplies the title text.
            if ((int)m_Type == i)
            {
                m_Tab[i].SetHighlight(true);
                m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText((uint)m_Tab[i].m_InterfaceTextID);
            }
            else
            {
                m_Tab[i].SetHighlight(false);
            }
        }
     
        
        // Resets paging so ReqPage starts over for the new category.
        m_CurPage = 0;
        IsEndPage = false;

        // Character rankings pass a selector of 0 or 1 for the tab. Dungeon rankings pass a
        // dungeon id and a second selector. Both send the current page, which is 0 here.
        switch (m_Type)
        {
            case ERANKWIN_TYPE.eERANKWIN_TYPE_CHARACTER_LV:
                Global.NetworkMgr.ReqCharacterRankingList(0, m_CurPage);
                break;
            case ERANKWIN_TYPE.eERANKWIN_TYPE_CHARACTER_GEARSCORE:
                Global.NetworkMgr.ReqCharacterRankingList(1, m_CurPage);
                break;
            case ERANKWIN_TYPE.eERANKWIN_TYPE_INDUN_TRIAL_OF_KLEIN:
                Global.NetworkMgr.ReqCharacterIndunRankingList(4000, 0, m_CurPage);
                break;
            case ERANKWIN_TYPE.eERANKWIN_TYPE_INDUN_ISHAR_NEMAND_RIVER:
                Global.NetworkMgr.ReqCharacterIndunRankingList(4300, 0, m_CurPage);
                break;
            case ERANKWIN_TYPE.eERANKWIN_TYPE_INDUN_TRAINING_GROUND_OF_KING_ARCH:
                Global.NetworkMgr.ReqCharacterIndunRankingList(7500, 1, m_CurPage);
                break;
        }
        
        Global.WindowMgr.WaitingWindow.Play(true, true, false, null);
    }

    public void ReqPage(ushort UIRankCount)
    {
        // Only asks for more once the grid holds a full page beyond m_CurPage. With PageSize 20
        // and m_CurPage 0, 19 rows give 19/20 = 0 and the method returns; 20 rows give 1, so page
        // 1 is requested. Because of integer division, a partial page never triggers a request.
        if (UIRankCount / PageSize <= m_CurPage)
            return;

        // Stops once the last page has been flagged through IsEndPage.
        if (IsEndPage == true)
            return;

        // Uses the same category mapping as SetTab but asks for m_CurPage + 1. m_CurPage itself is
        // left unchanged here.
        switch (m_Type)
        {
            case ERANKWIN_TYPE.eERANKWIN_TYPE_CHARACTER_LV:
                Global.NetworkMgr.ReqCharacterRankingList(0, (ushort)(m_CurPage + 1));
                break;
            case ERANKWIN_TYPE.eERANKWIN_TYPE_CHARACTER_GEARSCORE:
                Global.NetworkMgr.ReqCharacterRankingList(1, (ushort)(m_CurPage + 1));
                break;
            case ERANKWIN_TYPE.eERANKWIN_TYPE_INDUN_TRIAL_OF_KLEIN:
                Global.NetworkMgr.ReqCharacterIndunRankingList(4000, 0, (ushort)(m_CurPage + 1));
                break;
            case ERANKWIN_TYPE.eERANKWIN_TYPE_INDUN_ISHAR_NEMAND_RIVER:
                Global.NetworkMgr.ReqCharacterIndunRankingList(4300, 0, (ushort)(m_CurPage + 1));
                break;
            case ERANKWIN_TYPE.eERANKWIN_TYPE_INDUN_TRAINING_GROUND_OF_KING_ARCH:
                Global.NetworkMgr.ReqCharacterIndunRankingList(7500, 1, (ushort)(m_CurPage + 1));
                break;
        }

        Global.WindowMgr.WaitingWindow.Play(true, true, false, null);
    }

    public void AddRank(PacketDataDef.CHARACTERRANKING Info)
    {
        CRankCellData Data = new CRankCellData();

        // 1-based row number taken from the current grid size: with 40 rows present, the next row
        // gets 41. It restarts at 1 after SetTab clears the grid.
        Data.m_Id = (ushort)(m_Grid.DataList.Count + 1);

        Data.Rank = Info.Rank;
        Data.Idx = Info.Idx;
        Data.szName = Info.szName;
        Data.Race = Info.Race;
        Data.Class = Info.Class;
        Data.Lev = Info.Lev;
        Data.Gender = Info.Gender;
        Data.Country = Info.Country;
        Data.GearScore = Info.GearScore;
        Data.TotalExp = Info.TotalExp;

        // Fields this packet lacks are zeroed. The three Add methods each fill a different extra
        // group (gear score and exp, dungeon clear stats, kill and death) and zero the others.
        Data.RunningTime = 0;
        Data.ClearRound = 0;
        Data.ClearCount = 0;

        Data.Kill = 0;
        Data.Death = 0;

        m_Grid.AddItem(Data, false);
    }

    public void AddRankByIndun(PacketDataDef.CHARACTERINDUNCLEARRANKING Info)
    {
        CRankCellData Data = new CRankCellData();

        Data.m_Id = (ushort)(m_Grid.DataList.Count + 1);

        Data.Rank = Info.Rank;
        Data.Idx = Info.Idx;
        Data.szName = Info.szName;
        Data.Race = Info.Race;
        Data.Class = Info.Class;
        Data.Lev = Info.Lev;
        Data.Gender = Info.Gender;
        Data.Country = Info.Country;
        Data.GearScore = 0;
        Data.TotalExp = 0;

        // Beyond the shared character fields, only the dungeon clear stats come from this packet.
        Data.RunningTime = Info.RunningTime;
        Data.ClearRound = Info.ClearRound;
        Data.ClearCount = Info.ClearCount;

        Data.Kill = 0;
        Data.Death = 0;
        
        m_Grid.AddItem(Data, false);
    }

    public void AddRankByBattle(PacketDataDef.CHARACTERBATTLESCORERANKING Info)
    {
        CRankCellData Data = new CRankCellData();

        Data.m_Id = (ushort)(m_Grid.DataList.Count + 1);

        Data.Rank = Info.Rank;
        Data.Idx = Info.Idx;
        Data.szName = Info.szName;
        Data.Race = Info.Race;
        Data.Class = Info.Class;
        Data.Lev = Info.Lev;
        Data.Gender = Info.Gender;
        Data.Country = Info.Country;
        Data.GearScore = 0;
        Data.TotalExp = 0;

        Data.RunningTime = 0;
        Data.ClearRound = 0;
        Data.ClearCount = 0;

        // Kill and death are the only extra fields this packet fills.
        Data.Kill = Info.Kill;
        Data.Death = Info.Death;

        m_Grid.AddItem(Data, false);
    }

    public void SetMyRank(uint Rank)
    {
        // A rank of 0 is shown as "-" in the same format slot.
        if (Rank != 0)
            m_MyRankLabel.text = string.Format(IGlobal.DataMgr.GetInterFaceText(348), Rank);
        else
            m_MyRankLabel.text = string.Format(IGlobal.DataMgr.GetInterFaceText(348), "-");
    }

    public void UpdateRankUI()
    {
        // Refreshes every cell from the grid's data list, for use after a batch of Add calls.
        m_Grid.UpdateAllCellData();
    }

    public void OnTab0()
    {
        // A press on the active tab is ignored, so the grid is not cleared and page 0 is not
        // requested again. OnTab1 to OnTab4 follow the same pattern.
        if(m_Type == ERANKWIN_TYPE.eERANKWIN_TYPE_CHARACTER_LV)
            return;

        SetTab(ERANKWIN_TYPE.eERANKWIN_TYPE_CHARACTER_LV);
    }

    public void OnTab1()
    {
        if (m_Type == ERANKWIN_TYPE.eERANKWIN_TYPE_CHARACTER_GEARSCORE)
            return;

        SetTab(ERANKWIN_TYPE.eERANKWIN_TYPE_CHARACTER_GEARSCORE);
    }

    public void OnTab2()
    {
        if (m_Type == ERANKWIN_TYPE.eERANKWIN_TYPE_INDUN_TRIAL_OF_KLEIN)
            return;

        SetTab(ERANKWIN_TYPE.eERANKWIN_TYPE_INDUN_TRIAL_OF_KLEIN);
    }

    public void OnTab3()
    {
        if (m_Type == ERANKWIN_TYPE.eERANKWIN_TYPE_INDUN_ISHAR_NEMAND_RIVER)
            return;

        SetTab(ERANKWIN_TYPE.eERANKWIN_TYPE_INDUN_ISHAR_NEMAND_RIVER);
    }

    public void OnTab4()
    {
        if (m_Type == ERANKWIN_TYPE.eERANKWIN_TYPE_INDUN_TRAINING_GROUND_OF_KING_ARCH)
            return;

        SetTab(ERANKWIN_TYPE.eERANKWIN_TYPE_INDUN_TRAINING_GROUND_OF_KING_ARCH);
    }
}
