/*
 * Shows the monster collection. One grid lists the fields that at least one monster booty links
 * to, and another lists the booties of the selected field together with the player's own booty
 * state. The booty definition list is loaded once in InitWindow, and IsMapCollect, GetMinMapId and
 * SetPage each scan it by LinkId. Choosing a monster opens the level-up popup through
 * SetLevelUpPage, which caches the definition and its current-level price for OnLevelUpBtn to
 * confirm and send. isOpenPopup records whether the popup's display-stack entry was pushed, so
 * each push is matched by a single pop. MoveMap checks a field jump and then offers teleporting or
 * walking.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class CMonsterCollectWindow : CWindow
{
    /// <summary>
    /// Monster cells for the field in m_CurFieldId, rebuilt by SetPage.
    /// </summary>
    public UIReuseGrid m_Grid;
    /// <summary>
    /// Map cells, one per field that has collectable monsters, rebuilt on each activation by
    /// SetMapCell.
    /// </summary>
    public UIReuseGrid m_MapGrid;
    public CMonsterCollectLevlUp m_LevelUp;
    public TweenColor m_HelpBtn;
    public GameObject m_HelpPanel;

    /// <summary>
    /// Field shown by the monster grid; UIReset rebuilds the page from it.
    /// </summary>
    private ushort m_CurFieldId = 0;
    /// <summary>
    /// Selection for the level-up popup, null while no popup target exists; set by SetLevelUpPage
    /// and cleared by SetTab and OnCloseSlot.
    /// </summary>
    private SBootyDEF? m_CurBootyDEF;
    /// <summary>
    /// Price row for going from the current level to the next, found by SetLevelUpPage;
    /// OnLevelUpBtn does nothing while it is null.
    /// </summary>
    private SBootyExpPrice? m_CurBootyExpPrice;

    /// <summary>
    /// Filled in InitWindow with monster type and subtype booty definitions; while null, the grids
    /// stay empty and IsMapCollect returns false.
    /// </summary>
    private List<SBootyDEF> m_BootyDefList;

    /// <summary>
    /// True only between the display-stack push in SetLevelUpPage and the matching pop or reset.
    /// </summary>
    private bool isOpenPopup;

    /// <summary>
    /// Serializable so that the popup's parts can be assigned as one nested group on the window.
    /// </summary>
    [System.Serializable]
    public class CMonsterCollectLevlUp
    {
        /// <summary>
        /// Root object of the popup; its active state is what UIReset checks before refreshing the
        /// popup.
        /// </summary>
        public GameObject Back;
        public UI2DSprite MonsterSprite;
        /// <summary>
        /// CurLevel shows the booty's level now and NextLevel shows that level plus one.
        /// </summary>
        public CStartLevel CurLevel;
        public CStartLevel NextLevel;

        public UILabel NameLabel;
        public UILabel PriceLabel;
    }

    /// <summary>
    /// Back button closes the level-up popup, whose display entry the window manager has already
    /// popped, and always reports the press as handled.
    /// </summary>
    public override bool AndroidBackBtn()
    {
        // Clearing the flag first stops OnCloseSlot from popping the display stack a second time.
        if (isOpenPopup)
        {
            isOpenPopup = false;
        }

        OnCloseSlot();
        return true;
    }

    protected override void InitWindow()
    {
        m_Grid.InitData(null);
        m_MapGrid.InitData(null);

        // Fills m_BootyDefList through the out parameter; every other lookup in the window depends
        // on this list.
        IGlobal.DataMgr.GetBootyList(EBOOTY_TYPE.EBOOTY_TYPE_MONSTER, EBOOTY_SUBTYPE.EBOOTY_SUBTYPE_MONSTER, out m_BootyDefList);
    }

    public override void SetActiveWindow(bool bActive)
    {
        base.SetActiveWindow(bActive);

        // Hiding the window while the popup is open drops the popup's stack entry, and the flag is
        // cleared so a later OnCloseSlot does not pop again.
        if (bActive == false && isOpenPopup == true)
        {
            isOpenPopup = false;
            Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.EWINDOW_ID_UI_MONSTER_LEVELUP);
        }
    }

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);

        if (bActive == true)
        {
            // The map list is rebuilt on every activation, before a tab is chosen.
            SetMapCell();

            // Opens on the hero's current field if any booty links to it; otherwise falls back to
            // the lowest linked field, e.g. hero on 12 with booties on 5 and 3 gives tab 3.
            ushort FieldId = Global.HERO.ObjectInfo.m_FieldId;
            if (IsMapCollect(FieldId) == false)
            {
                FieldId = GetMinMapId();
            }

            SetTab(FieldId);

            // If the advice was already seen, the color tween is frozen at its start value;
            // otherwise it restarts from the beginning to draw attention.
            if (Global.GameMgr.m_AdviceData.IsFirst(CAdviceData.EADVICE_NAME.EADVICE_NAME_MONSTER_COLLECT) == false)
            {
                m_HelpBtn.to = m_HelpBtn.from;
                m_HelpBtn.value = m_HelpBtn.from;
            }
            else
            {
                m_HelpBtn.ResetToBeginning();
                m_HelpBtn.PlayForward();
            }
        }
    }

    private void SetMapCell()
    {
        m_MapGrid.ClearItem(false);

        // With no field definitions the grid stays cleared and is not refreshed.
        List<SFieldDEF> Defs = IGlobal.DataMgr.GetFieldDef(EFIELD_TYPE.EFIELD_TYPE_FIELD);
        if (Defs == null)
        {
            return;
        }

        for (int i = 0; i < Defs.Count; i++)
        {
            // Only fields some booty links to become cells, kept in the order of the field
            // definitions.
            if (IsMapCollect(Defs[i].Id))
            {
                CMonsterCollectMapCellData pData = new CMonsterCollectMapCellData();

                pData.FieldDef = Defs[i];

                m_MapGrid.AddItem(pData, false);
            }
        }
        // Cells are refreshed once after all of them are added.
        m_MapGrid.UpdateAllCellData();
    }

    /// <summary>
    /// Linear scan: true if any loaded booty links to the field, and false when the list is missing
    /// or has no match.
    /// </summary>
    private bool IsMapCollect(ushort FieldId)
    {
        if (m_BootyDefList == null)
        {
            return false;
        }

        for (int i = 0; i < m_BootyDefList.Count; i++)
        {
            if (m_BootyDefList[i].LinkId == FieldId)
            {
                return true;
            }
        }

        return false;
    }

    private ushort GetMinMapId()
    {
        // Zero marks "not set yet", so the first LinkId seeds the minimum; e.g. LinkIds 7, 4, 9
        // give 4, and a null or empty list gives 0.
        ushort MinMapId = 0;

        if (m_BootyDefList == null)
        {
            return MinMapId;
        }
        
        for (int i = 0; i < m_BootyDefList.Count; i++)
        {
            if (MinMapId == 0)
            {
                MinMapId = m_BootyDefList[i].LinkId;
            }
            else
            {
                MinMapId = (ushort)Mathf.Min(MinMapId, m_BootyDefList[i].LinkId);
            }
        }

        return MinMapId;
    }

    public void SetTab(ushort FieldId)
    {
        // Switching tabs drops the cached level-up selection before the page is rebuilt.
        m_CurBootyDEF = null;
        m_CurBootyExpPrice = null;

        SetPage(FieldId);
        // Map cells are refreshed after m_CurFieldId changes, so they can reflect the newly
        // selected field.
        m_MapGrid.UpdateAllCellData();
    }

    public void UIReset()
    {
        // Rebuilds the current field's page with fresh booty state from BootyMgr.
        SetPage(m_CurFieldId);

        // An open popup is refreshed silently (bNotic false); if the booty can no longer level,
        // SetLevelUpPage closes the popup without a notice.
        if (m_CurBootyDEF.HasValue == true && m_LevelUp.Back.gameObject.activeSelf == true)
        {
            SetLevelUpPage(m_CurBootyDEF, false);
        }
    }

    public void SetPage(ushort FieldId)
    {
        // The field is recorded even when no booty list is loaded.
        m_CurFieldId = FieldId;

        m_Grid.ClearItem(false);

        if (m_BootyDefList == null)
        {
            return;
        }

        // IDX counts only the matching booties, so cells are numbered 0..n-1 within the field;
        // e.g. matches at list positions 2 and 5 get 0 and 1.
        int IDX = 0;

        for (int i = 0; i < m_BootyDefList.Count; i++)
        {
            if (m_BootyDefList[i].LinkId == FieldId)
            {
                CMonsterCollectCellData pData = new CMonsterCollectCellData();

                pData.m_IDX = IDX;
                pData.m_Def = m_BootyDefList[i];
                // The cell keeps whatever GetBooty returns; elsewhere a null booty or an amount of
                // zero is treated as not owned.
                pData.m_Booty = Global.BootyMgr.GetBooty(m_BootyDefList[i].Id);

                m_Grid.AddItem(pData, false);

                IDX++;
            }
        }

        m_Grid.UpdateAllCellData();
    }

    public ushort GetCurFieldId()
    {
        return m_CurFieldId;
    }
    
    public void SetLevelUpPage(SBootyDEF? Def, bool bNotic = true)
    {
        // A null definition simply closes the popup.
        if (Def.HasValue == false)
        {
            OnCloseSlot();
            return;
        }

        m_CurBootyDEF = Def;

        CBooty pBooty = Global.BootyMgr.GetBooty(m_CurBootyDEF.Value.Id);

        // Not owned, or amount zero or below, counts as level 0, so the first level-up targets
        // level 1.
        byte CurLv = (pBooty == null || pBooty.GetAmount() <= 0) ? (byte)0 : pBooty.GetLevel();
        int iMaxLv = IGlobal.DataMgr.GetBootyExpMaxLev(m_CurBootyDEF.Value.Id);

        // Looks up the experience row for the next level; if there is none the booty cannot level
        // further, so a notice is shown only when bNotic is true and the popup closes.
        SBootyExp? NextExpTable = IGlobal.DataMgr.GetBootyExpTable(Def.Value.ExpTableId, (byte)(CurLv + 1));
        if (NextExpTable.HasValue == false)
        {
            if (bNotic == true)
            {
                Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(847));
            }

            OnCloseSlot();
            return;
        }

        // Reset before the search so a price from a previously selected booty is never reused.
        m_CurBootyExpPrice = null;
        List<SBootyExpPrice> ExpPrice = IGlobal.DataMgr.GetBootyExpPrice(Def.Value.ExpTableId);
        if (ExpPrice != null)
        {
            for (int i = 0; i < ExpPrice.Count; i++)
            {
                // Only price rows with PriceType 0 are considered, and the first one whose Lev
                // equals the current level is used; e.g. at level 2 the Lev 2 row prices the step
                // to 3.
                if (ExpPrice[i].PriceType != 0)
                {
                    continue;
                }

                if (ExpPrice[i].Lev == CurLv)
                {
                    m_CurBootyExpPrice = ExpPrice[i];
                    break;
                }
            }
        }

        // No price for this level is handled like the maximum-level case: optional notice, then
        // close.
        if (m_CurBootyExpPrice.HasValue == false)
        {
            if (bNotic == true)
            {
                Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(847));
            }

            OnCloseSlot();
            return;
        }

        IGlobal.DataMgr.SetAtlasSprite2D(Def.Value.ModelId, m_LevelUp.MonsterSprite, true);

        m_LevelUp.NameLabel.text = IGlobal.DataMgr.GetNameText(Def.Value.NameId);

        m_LevelUp.CurLevel.SetMaxLevel(iMaxLv);
        m_LevelUp.NextLevel.SetMaxLevel(iMaxLv);

        m_LevelUp.CurLevel.SetLevel(CurLv);
        m_LevelUp.NextLevel.SetLevel(CurLv + 1);

        // The n0 format adds group separators and no decimals, e.g. 12500 becomes 12,500 under an
        // English culture.
        m_LevelUp.PriceLabel.text = string.Format("{0:n0}", m_CurBootyExpPrice.Value.Price);

        m_LevelUp.Back.gameObject.SetActive(true);

        // Pushes the display-stack entry only on first open; refreshing an open popup or picking
        // another monster does not push again.
        if (isOpenPopup == false)
        {
            isOpenPopup = true;
            Global.WindowMgr.AddDisplayPopup(EWINDOW_ID.EWINDOW_ID_UI_MONSTER_LEVELUP, this);
        }
    }

    public void OnCloseSlot()
    {
        // Hides the popup and clears the selection, then pops the stack entry only if
        // SetLevelUpPage pushed it.
        m_LevelUp.Back.gameObject.SetActive(false);
        m_CurBootyDEF = null;
        m_CurBootyExpPrice = null;

        if (isOpenPopup == true)
        {
            isOpenPopup = false;
            Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.EWINDOW_ID_UI_MONSTER_LEVELUP);
        }
    }

    public void OnLevelUpBtn()
    {
        // A missing selection, missing price or zero price makes the button do nothing.
        if (m_CurBootyDEF.HasValue == false)
        {
            return;
        }

        if (m_CurBootyExpPrice.HasValue == false)
        {
            return;
        }

        if (m_CurBootyExpPrice.Value.Price == 0)
        {
            return;
        }

        // The required hero level comes from the field the booty links to; LevMin 0 means no
        // requirement.
        SFieldDEF? Field = IGlobal.DataMgr.GetFieldDef(m_CurBootyDEF.Value.LinkId);
        if (Field.HasValue == true)
        {
            if (Field.Value.LevMin != 0)
            {
                if (Global.HERO.ObjectInfo.m_Lev < Field.Value.LevMin)
                {
                    Global.NoticeMgr.AddPopUpNotice(string.Format(IGlobal.DataMgr.GetInterFaceText(727), Field.Value.LevMin));
                    return;
                }
            }
        }

        // While the territory network lock is held, the press is silently ignored.
        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.TERRITORY) == true)
        {
            return;
        }

        string Text = string.Format(IGlobal.DataMgr.GetInterFaceText(849), IGlobal.DataMgr.GetNameText(m_CurBootyDEF.Value.NameId));

        // The box shows the price in its point type; the callback reads the cached selection when
        // the player answers, not when the box is created.
        Global.WindowMgr.CreateMsgBoxPoint(string.Empty, Text, (EPOINT_TYPE)m_CurBootyExpPrice.Value.PriceType, m_CurBootyExpPrice.Value.Price, this, delegate(bool b)
        {
            if (b == true)
            {
                Global.NetworkMgr.ReqLevelUpBooty(m_CurBootyDEF.Value.Id, m_CurBootyExpPrice.Value.PriceType);
            }
        });
    }

    public void MoveMap(ushort MapIdx)
    {
        // Checks run in order: in a dungeon, stunned, already on the target field, dead; each of
        // these except dead shows a notice and stops.
        if (Global.InDungeonMgr.IsInDun == true)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(167));
            return;
        }

        if (Global.HERO != null && Global.HERO.ObjectState.IsStun == true)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(197));
            return;
        }

        if (Global.SceneMgr.CurrentFieldID == MapIdx)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(843));
            return;
        }

        if (Global.HERO.ObjectState.IsDie == true)
        {
            return;
        }

        string Text = string.Empty;

        SFieldDEF? FieldDef = IGlobal.DataMgr.GetFieldDef(MapIdx);
        if (FieldDef.HasValue == true)
        {
            // The hero's level must lie within the field's LevMin..LevMax, where 0 means no bound;
            // exceeding the maximum also stops the hero's movement.
            if (FieldDef.Value.LevMin != 0)
            {
                if (Global.HERO.ObjectInfo.m_Lev < FieldDef.Value.LevMin)
                {
                    Global.NoticeMgr.AddPopUpNotice(string.Format(IGlobal.DataMgr.GetInterFaceText(365), FieldDef.Value.LevMin));
                    return;
                }
            }

            if (FieldDef.Value.LevMax != 0)
            {
                if (Global.HERO.ObjectInfo.m_Lev > FieldDef.Value.LevMax)
                {
                    Global.HERO.MoveStop();
                    Global.NoticeMgr.AddPopUpNotice(string.Format(IGlobal.DataMgr.GetInterFaceText(366), FieldDef.Value.LevMax));
                    return;
                }
            }

            // Text stays empty when the field has no definition, and the boxes below still open.
            Text = string.Format(IGlobal.DataMgr.GetInterFaceText(2000), IGlobal.DataMgr.GetNameText(FieldDef.Value.NameId));
        }

        // Cost of a paid move; when there is no entry, point type 0 and a balance of 0 are passed
        // instead.
        SPointUse? PointUseData = IGlobal.DataMgr.GetPointUse(EPOINTUSE_TYPE.EPOINTUSE_TYPE_MOVE);

        StringBuilder SB = new StringBuilder();
        // The VIP path asks a plain yes/no question and sends the move request without checking
        // points; "[-]" is the NGUI tag that ends a color run.
        if (Global.VipMgr.IsVipMove() == true)
        {
            SB.Clear();
            SB.Append(IGlobal.DataMgr.GetInterFaceText(450));
            SB.AppendLine();
            SB.Append("[-]");
            SB.Append(Text);

            Global.WindowMgr.CreateMsgBox(SB.ToString(), EMSG_BOX_STYLE.EMSG_BOX_STYLE_YN, this, delegate(bool bResult)
            {
                if (bResult == true)
                {
                    Global.WindowMgr.WaitingWindow.Play(false, true);

                    if (Global.HERO.ObjectState.IsAutoHunting)
                        Global.HERO.AutoManager.StopAutoHunting();

                    Global.NetworkMgr.ReqMoveWorldMap(MapIdx);
                }
            });
        }
        else
        {
            // Non-VIP players get three buttons: Yes pays for a teleport and Third walks there;
            // any other result does nothing.
            Global.WindowMgr.CreateMsgBox3Btn(
                Text,
                IGlobal.DataMgr.GetInterFaceText(2002),
                IGlobal.DataMgr.GetInterFaceText(2001),
                IGlobal.DataMgr.GetInterFaceText(2003),
                true,
                false,
                true,
                (EPOINT_TYPE)(PointUseData == null ? 0 : PointUseData.Value.PointType),
                PointUseData == null ? 0 : PointUseData.Value.PointBalance,
                this,
                delegate (EMsgBox3Btn_Result Result)
                {
                    switch (Result)
                    {
                        case EMsgBox3Btn_Result.Yes:
                            if (Global.HERO.ObjectState.IsAutoHunting)
                                Global.HERO.AutoManager.StopAutoHunting();

                            long Point = PointUseData == null ? 0 : PointUseData.Value.PointBalance;
                            EPOINT_TYPE PointType = (EPOINT_TYPE)(PointUseData == null ? 0 : PointUseData.Value.PointType);

                            // Stops if the hero cannot cover the cost; otherwise a second box asks
                            // the player to confirm the exact price before the request is sent.
                            if (Global.HERO != null && Global.HERO.Money.CheckPoint(PointType, Point, true) == false)
                            {
                                break;
                            }

                            Global.WindowMgr.CreateMsgBoxPoint(string.Empty, string.Format(IGlobal.DataMgr.GetInterFaceText(2600), Point), PointType, Point, this, delegate(bool bResult)
                            {
                                if (bResult == true)
                                {
                                    Global.WindowMgr.WaitingWindow.Play(false, true);
                                    Global.NetworkMgr.ReqMoveWorldMap(MapIdx);

                                    if (Global.GameMgr.m_GuideData != null)
                                    {
                                        Global.WindowMgr.ActiveWindow(EWINDOW_ID.EWINDOW_ID_UI_COMPASS, false);
                                    }
                                }
                            });

                            break;
                        case EMsgBox3Btn_Result.Third:
                            if (Global.HERO.ObjectState.IsAutoHunting)
                                Global.HERO.AutoManager.StopAutoHunting();

                            // Walking is handed to the auto manager, and the system window is
                            // hidden so the hero can move.
                            Global.HERO.AutoManager.MoveToField(MapIdx);

                            if (Global.GameMgr.m_GuideData != null)
                            {
                                Global.WindowMgr.ActiveWindow(EWINDOW_ID.EWINDOW_ID_UI_COMPASS, false);
                            }

                            Global.WindowMgr.HideSystemWindow();
                            break;
                    }
                }
            );
        }
    }

    public void OnHelpButtonClick()
    {
        // Stops the pulse and marks the advice as seen, so the next OnActive keeps the button
        // static.
        m_HelpBtn.to = m_HelpBtn.from;
        m_HelpBtn.value = m_HelpBtn.from;
        if (Global.GameMgr.m_AdviceData.IsFirst(CAdviceData.EADVICE_NAME.EADVICE_NAME_MONSTER_COLLECT))
        {
            Global.GameMgr.m_AdviceData.FirstLock(CAdviceData.EADVICE_NAME.EADVICE_NAME_MONSTER_COLLECT);
        }

        // Toggles the help panel and hides any item tooltip when the panel opens.
        if (m_HelpPanel.gameObject.activeSelf == true)
        {
            m_HelpPanel.gameObject.SetActive(false);
        }
        else
        {
            m_HelpPanel.gameObject.SetActive(true);

            Global.ItemMgr.HideToolTip();
        }
    }

    /// <summary>
    /// Only step 128 is handled: the target's method is added to the help button's click list, and
    /// the button and its Background widget are returned; any other step logs an error and returns
    /// nulls.
    /// </summary>
    public void EnableGuide(EGUIDE_STEP step, MonoBehaviour target, string FunctionName, out GameObject go, out UIWidget widget)
    {
        widget = null;
        go = null;

        switch (step)
        {
            case EGUIDE_STEP.STEP_128:
                {
                    UIButton button = FindButton("WindowBack/Help/HelpBtn", out widget);
                    if (button != null)
                    {
                        EventDelegate ptr = new EventDelegate(target, FunctionName);
                        button.onClick.Add(ptr);

                        go = button.gameObject;
                    }
                }
                break;

            default:
                Debug.LogError("Astra Guide Out of Range..." + step);
                return;
        }
    }

    public void DisableGuide(EGUIDE_STEP curStep)
    {
        switch (curStep)
        {
            case EGUIDE_STEP.STEP_129:
                {
                    UIWidget widget;
                    UIButton button = FindButton("WindowBack/Help/HelpBtn", out widget);
                    // Removes the entry at index 1, taking the guide listener to be the one after
                    // the button's own handler, and only when more than one entry exists.
                    if (button != null && button.onClick.Count > 1)
                    {
                        button.onClick.RemoveAt(1);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Finds the child at the path under this window and its Background child; logs and returns
    /// null with a null widget when either one is missing.
    /// </summary>
    private UIButton FindButton(string childName, out UIWidget widget)
    {
        widget = null;
        Transform child = this.transform.Find(childName);

        if (child == null)
        {
            Debug.LogError("FindChild() == null");
            return null;
        }

        UIButton button = child.GetComponent<UIButton>();
        Transform background = button.transform.Find("Background");
        if (background == null)
        {
            Debug.LogError("FindChild() == null");
            return null;
        }
        widget = background.GetComponent<UIWidget>();

        return button;
    }

    /// <summary>
    /// Sends the level-up request on a positive answer, as the callback passed in OnLevelUpBtn
    /// does.
    /// </summary>
    private void OnLevelUpMsgBoxResult(bool b)
    {
        if (b == true)
        {
            Global.NetworkMgr.ReqLevelUpBooty(m_CurBootyDEF.Value.Id, m_CurBootyExpPrice.Value.PriceType);
        }
    }
}
