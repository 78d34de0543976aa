/*
 * A boss ranking popup. It lists ranking rows in a reusable grid and shows the hero's own rank and
 * record on one line. It can place its background near a screen point, and a dungeon button runs a
 * series of checks before opening the challenge screen. Showing or hiding the window adds it to or
 * pops it from the window manager's display stack. Deactivating it destroys the dynamic window.
 */
using UnityEngine;

public class CBossRankingWindow : CWindow
{
    //Attribute
    public UISprite m_WindowBack;
    public UIReuseGrid m_Grid;
    public UILabel m_HeroRecord;
    public UIButton m_DungeonButton;

    /// <summary>
    /// Set through SetIndunId before OnDungeon. OnDungeon uses it for both the dungeon and the
    /// field definition lookups.
    /// </summary>
    ushort m_InDunId = 0;

    //Implement
    protected override void InitWindow()
    {
        m_Grid.InitData(null);
    }

    public override void SetActiveWindow(bool bActive)
    {
        base.SetActiveWindow(bActive);
        if (bActive)
            Global.WindowMgr.AddDisplayPopup(EWINDOW_ID.EWINDOW_ID_BESTRANKING_WINDOW, this);
        else
            Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.EWINDOW_ID_BESTRANKING_WINDOW);
    }

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);
        if ( false == bActive  )
        {
            // Any deactivation destroys the whole dynamic window, so it has to be created again
            // before the next use.
            Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.EWINDOW_ID_BESTRANKING_WINDOW);
        }
    }

    public void ClearRanking()
    {
        m_Grid.ClearItem(true);
    }

    public void HeroRecord(uint Rank, uint Record)
    {
        // A rank of zero clears the line.
        if (0 == Rank)
        {
            m_HeroRecord.text = string.Empty;
            return;
        }

        string Color = "[FFFFFF]";
        if (1 == Rank)
            Color = "[FF0000]";
        else if (2 == Rank)
            Color = "[FFFF00]";
        else if (3 == Rank)
            Color = "[0000FF]";

        // Ranks 1 to 3 get red, yellow and blue; all others are white. The record is shown in
        // thousandths with integer division and group separators: 1234567 shows as 1,234.
        m_HeroRecord.text = string.Format("{0}{1}[-] : {2}    {3:n0}", 
            Color, Rank.DisplayWithSuffix(), Global.HERO.ObjectIdentity.m_Name, (Record / 1000));
    }

    public void AddRanking(uint Rank, string Name, uint Record)
    {
        CBossRankingData RankData = new CBossRankingData();

        RankData.m_Rank = Rank;
        RankData.m_RankName = Name;
        RankData.m_Record = Record;

        m_Grid.AddItem(RankData, false);
    }

    public void UpdateUI()
    {
        // Refreshes every visible cell from the grid's data after rows are added or cleared.
        m_Grid.UpdateAllCellData();
    }

    public void SetPosition(Vector2 Pos)
    {
        Camera UiCamera = UICamera.currentCamera;
        if (null != UiCamera)
        {
            //주의!!!!!! NGUI Position을 고려하여 넣어줘야 함... 다른곳보고 따라하지 말것.
            Pos.x = Mathf.Clamp01(Pos.x / Screen.width);
            Pos.y = Mathf.Clamp01(Pos.y / Screen.height);

            // Works out the background's width and height as fractions of the viewport. With
            // screen height 720 and Scale 1, HeightPixels is 360; a 400-wide background on a
            // 1280-wide screen gives 360 * 400 / 1280 = 0.1125.
            float Scale = UiCamera.orthographicSize / (m_WindowBack.transform.parent.lossyScale.y);
            float HeightPixels = Screen.height * 0.5f / Scale;
            Vector2 ScreenSize = new Vector2((HeightPixels * m_WindowBack.width / Screen.width)
                , (HeightPixels * m_WindowBack.height / Screen.height));

            // X is capped at 1 minus the width fraction, and Y is kept at least the height
            // fraction.
            Pos.x = Mathf.Min(Pos.x, 1.0f - ScreenSize.x);
            Pos.y = Mathf.Max(Pos.y, ScreenSize.y);

            m_WindowBack.transform.position = UiCamera.ViewportToWorldPoint(Pos);
            // After the world position is set, the local position is snapped to whole units.
            Pos = m_WindowBack.transform.localPosition;
            Pos.x = Mathf.Round(Pos.x);
            Pos.y = Mathf.Round(Pos.y);
            m_WindowBack.transform.localPosition = Pos;
        }
    }

    public void SetDungeonButton(bool bEnable)
    {
        m_DungeonButton.isEnabled = bEnable;
    }

    public void SetIndunId(ushort IndunId)
    {
        m_InDunId = IndunId;
    }

    public void OnDungeon()
    {
        // A pending PVP request blocks entry and shows a wait message.
        if (true == Global.InDungeonMgr.Pvp.IsPvpRequest)
        {
            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText((uint)EInterfaceTextId.OPERATION_WAIT_PVP), EMSG_BOX_STYLE.EMBStyle_Ok, this, null);
            return;
        }

        // 레벨제한 체크
        SIndunDEF? pIndunDef = IGlobal.DataMgr.GetIndunDef(m_InDunId);
        if (pIndunDef != null)
        {
            // A nonzero minimum level above the hero's level stops entry. The message uses the
            // field name, and it is shown only if the field definition exists; entry is blocked
            // either way.
            if (pIndunDef.Value.LevMin != 0 && pIndunDef.Value.LevMin > Global.HERO.ObjectInfo.m_Lev)
            {
                SFieldDEF? pFieldDef = IGlobal.DataMgr.GetFieldDef(m_InDunId);
                if(pFieldDef != null)
                {
                    string szMsg = string.Format(IGlobal.DataMgr.GetInterFaceText((uint)EInterfaceTextId.FIELD_RESTRICT_LEV), IGlobal.DataMgr.GetNameText(pFieldDef.Value.NameId), pIndunDef.Value.LevMin);
                    Global.WindowMgr.CreateMsgBox(szMsg, EMSG_BOX_STYLE.EMBStyle_Ok, this, null);
                }
                return;
            }
        }

        // 컨텐츠 활성화 체크
        if (false == Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.eCONTENT_LIMIT_DUNGEON, true, this))
            return;

        // Opens the hero menu on its challenge view. If the dungeon enter window is active, its
        // chapter-4 challenge button is clicked.
        CHeroMenuWindow HeroMenuWin = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
        if (null != HeroMenuWin)
        {
            HeroMenuWin.SetActiveWindow(true);
            HeroMenuWin.OnShowChallenge();

            CDungeonEnterWindow DungeonEnterWindow = Global.WindowMgr.GetActiveWindow<CDungeonEnterWindow>(EWINDOW_ID.DungeonEnterWindow);
            if (null != DungeonEnterWindow)
            {
                DungeonEnterWindow.OnClickDungeonBtn(DungeonEnterWindow.m_ChallengeBtn01[(int)ECHAPTER_TYPE.ECHAPTER_TYPE_4]);
            }

            // The ranking window closes only when the hero menu was found.
            SetActiveWindow(false);
        }
    }

    public void OnClose()
    {
        SetActiveWindow(false);
    }
}
