/*
 * Drives the map window, which switches between a compact minimap, a full panel with current-map
 * and world-map tabs, and a simplified map used inside combat instances. It keeps the shared
 * Global.MiniMap supplied with anchor transforms so that object draws into the right rectangle.
 * OnBtnOpenMap picks one of three paths from the instance state; on the full-map path LoadMapData
 * fills the monster and NPC grids, and choosing an entry leads to LoadLocationTracking, which
 * marks that object's spawn points. OnBtnMap checks level and hero state, then asks for
 * confirmation before requesting a field move or starting an auto-move. EnterMap shows a fading
 * field title, chained through tween callbacks and the Co_WaitingMapName coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;


public class CMapWindow : CWindow
{
    public GameObject m_Minimap;
    public GameObject m_CloseButton;

    public GameObject m_TabBtn;
    public GameObject m_CurMap;
    public GameObject m_WorldMap;
    public GameObject m_MapBack;
    public GameObject m_WindowBack;
    /// <summary>
    /// Index 0 is the current-map tab and index 1 the world-map tab; both tab handlers index the
    /// array directly, so it needs at least two entries.
    /// </summary>
    public CButtonControl[] m_Tab;
    /// <summary>
    /// Shows the hero's x and z coordinates and is refreshed by Co_HeroPos.
    /// </summary>
    public UILabel m_PosText;

    public UILabel m_CurMapName;
    public UILabel m_MiniMapName;
    public UILabel m_TopMapName;

    /// <summary>
    /// Fades the field title in forward and out in reverse; its onFinished list is swapped between
    /// EnterMapFadeIn and EnterMapFadeOut.
    /// </summary>
    public TweenAlpha m_TopMapNameTweenAlpha;
    public UILabel m_TopMapExplain;

    public TweenAlpha m_TopMapExplainTweenAlpha;

    public GameObject m_MapArea;
    /// <summary>
    /// Lists from LoadMapData; each cell's selection is cancelled by broadcasting OnBtnCancel
    /// through SendMessageFromCellList.
    /// </summary>
    public UIReuseGrid m_GridListNPC;
    public UIReuseGrid m_GridListMonster;
    /// <summary>
    /// Anchor corners given to Global.MiniMap in InitWindow; the FullCurMap pair is restored
    /// whenever the simple map is switched off.
    /// </summary>
    public GameObject m_ShortLeftTop;
    public GameObject m_ShortRightBottom;
    public GameObject m_FullCurMapLeftTop;
    public GameObject m_FullCurMapRightBottom;
    
    /// <summary>
    /// Shown by SimpleMapActive(true), whose anchor corners then replace the FullCurMap pair on the
    /// minimap.
    /// </summary>
    public GameObject m_SimpleMap;
    public GameObject m_SimpleMapLeftTop;
    public GameObject m_SimpleMapRightBottom;
    /// <summary>
    /// Each button's m_InspectorTempData holds a field index; InitWindow hides buttons whose field
    /// has no definition, and OnBtnMap reads the same value as the move target.
    /// </summary>
    public CButtonControl[] m_MapBtns;

    /// <summary>
    /// Only EWS_CHANGE_CUR and EWS_CHANGE_WORLD are handled by the tab handlers; any other value
    /// logs an error. Each handler acts only when the state actually changes.
    /// </summary>
    EMAP_WIN_STATE m_eState;

    /// <summary>
    /// Written only by SimpleMapActive, so it mirrors whether the simplified map object is shown.
    /// </summary>
    private bool m_IsSimpleMap;

    public bool IsSimpleMap { get { return m_IsSimpleMap; } }

    /// <summary>
    /// Starts with every full-map part hidden and both tabs unhighlighted, then hands the anchor
    /// corners to the minimap and recomputes its viewport.
    /// </summary>
    protected override void InitWindow()
    {
        m_TabBtn.SetActive(false);
        m_MapArea.SetActive(false);
        m_MapBack.SetActive(false);
        m_WindowBack.SetActive(false);
        m_CurMapName.gameObject.SetActive(false);
        for (int i = 0; i < m_Tab.Length; ++i)
        {
            m_Tab[i].SetHighlight(false);
        }

        if (Global.MiniMap != null)
        {
            Global.MiniMap.m_ShortLeftTop = m_ShortLeftTop.transform;
            Global.MiniMap.m_ShortRightBottom = m_ShortRightBottom.transform;
            Global.MiniMap.m_FullCurMapLeftTop = m_FullCurMapLeftTop.transform;
            Global.MiniMap.m_FullCurMapRightBottom = m_FullCurMapRightBottom.transform;
            // Called only after all four anchor corners are assigned.
            Global.MiniMap.m_MinimapViewPortSet.SetViewPort();
        }

        for (int i = 0; i < m_MapBtns.Length; ++i)
        {
            ushort MapIdx = (ushort)m_MapBtns[i].m_InspectorTempData;

            SFieldDEF? FieldDef = IGlobal.DataMgr.GetFieldDef(MapIdx);
            // A missing field definition hides the button, and any found definition shows it.
            GlobalUtill.GameObjectActive(m_MapBtns[i].gameObject, FieldDef == null ? false : true);
        }
    }

    /// <summary>
    /// Both map panels start hidden, so the window opens in its compact form until
    /// SetActiveMap(true) runs.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        m_CurMap.SetActive(false);
        m_WorldMap.SetActive(false);
    }


    public EMAP_WIN_STATE MapState { get { return m_eState; } }

    /// <summary>
    /// Activation forces the compact minimap and starts the coordinate display. Deactivation stops
    /// it and, if the field title is showing, stops its pending fade timer and hides the title and
    /// explanation so they don't stay on screen.
    /// </summary>
    public override void OnActive(bool bActive)
    {
        if (bActive)
        {
            SetActiveMap(false);
            // Coroutines here are started by name, which lets StopCoroutine with the same string
            // stop them.
            StartCoroutine("Co_HeroPos");
        }
        else
        {
            StopCoroutine("Co_HeroPos");

            if (m_TopMapName != null && m_TopMapName.gameObject.activeSelf)
            {
                StopCoroutine("Co_WaitingMapName");
                m_TopMapName.gameObject.SetActive(false);
                m_TopMapExplain.gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Last displayed hero position. It starts at Vector3.zero, and the label is rewritten only
    /// when the position differs from it.
    /// </summary>
    Vector3 m_OldPos;
    /// <summary>
    /// Shared by Co_HeroPos, OnBtnMap and EnterMap; each clears it before use.
    /// </summary>
    protected StringBuilder SB = new StringBuilder();
    /// <summary>
    /// Polls once per frame end for as long as the window is active. For example, a position of
    /// (12.4, y, 5.6) is written as "012, 006": the "000" format pads to three digits and rounds,
    /// and y is ignored.
    /// </summary>
    IEnumerator Co_HeroPos()
    {
        WaitForEndOfFrame wait = new WaitForEndOfFrame();
        while (true)
        {
            if (Global.HERO != null && Global.HERO.Unit != null && m_OldPos != Global.HERO.Unit.UnitTransform.position)
            {
                m_OldPos = Global.HERO.Unit.UnitTransform.position;
                SB.Clear();
                SB.AppendFormat("{0:000}, {1:000}", m_OldPos.x, m_OldPos.z);
                m_PosText.text = SB.ToString();
            }

            yield return wait;
        }
    }

    /// <summary>
    /// Returns true when either full-map panel is showing, not when the compact minimap is.
    /// </summary>
    public bool IsActiveMiniMap()
    {
        if (m_WorldMap.activeSelf || m_CurMap.activeSelf)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Shows the compact minimap and hides the close and tab buttons, or the reverse, so the tabs
    /// can't be clicked while the minimap is up.
    /// </summary>
    public void SetActiveMiniMap(bool bActive)
    {

        m_CloseButton.SetActive(!bActive);

        m_TabBtn.SetActive(!bActive);  // 미니맵에서 클릭 불가 하도록 처리
        m_Minimap.SetActive(bActive);
    }

    /// <summary>
    /// Opening shows the buttons, hides the compact minimap and lands on the current-map tab.
    /// Closing hides every full-map part and also leaves simple-map mode, which restores the full
    /// anchors.
    /// </summary>
    public void SetActiveMap(bool bActive)
    {


        m_CloseButton.SetActive(bActive);

        m_TabBtn.SetActive(bActive);
        m_Minimap.SetActive(!bActive);

        if (bActive)
        {
            // Set to world first so OnTabCurMap sees a change and actually switches to the current
            // map; if the state were already current, the switch would be skipped.
            m_eState = EMAP_WIN_STATE.EWS_CHANGE_WORLD;
            OnTabCurMap();
            m_WindowBack.SetActive(true);
            m_CurMapName.gameObject.SetActive(true);
        }
        else
        {
            m_CurMap.SetActive(false);
            m_WorldMap.SetActive(false);
            m_MapBack.SetActive(false);
            m_WindowBack.SetActive(false);
            m_CurMapName.gameObject.SetActive(false);
            SimpleMapActive(false);
        }
    }

    /// <summary>
    /// Also moves the minimap's full-map anchors between the simple-map pair and the regular pair,
    /// so the minimap draws into whichever panel is visible.
    /// </summary>
    public void SimpleMapActive(bool bActive)
    {
        m_IsSimpleMap = bActive;
        m_Minimap.SetActive(!bActive);

        m_SimpleMap.gameObject.SetActive(bActive);

        if (bActive)
        {
            if (Global.MiniMap != null)
            {
                Global.MiniMap.m_FullCurMapLeftTop = m_SimpleMapLeftTop.transform;
                Global.MiniMap.m_FullCurMapRightBottom = m_SimpleMapRightBottom.transform;
            }
        }
        else
        {
            if (Global.MiniMap != null)
            {
                Global.MiniMap.m_FullCurMapLeftTop = m_FullCurMapLeftTop.transform;
                Global.MiniMap.m_FullCurMapRightBottom = m_FullCurMapRightBottom.transform;
            }
        }
    }

    /// <summary>
    /// The minimap is put back in world mode and its markers are removed before the simple map is
    /// hidden.
    /// </summary>
    public void OnCloseSimpleMap()
    {
        if (Global.MiniMap != null)
        {
            Global.MiniMap.ChangeMode(EMinimpMode.EMM_WORLD_MINIMAP);
            Global.MiniMap.RemoveLoactionTracking();
        }

        SimpleMapActive(false);
    }

    /// <summary>
    /// Highlights tab 0, and only when coming from the world state does it show the current map
    /// with its backdrop and change the minimap mode.
    /// </summary>
    public void OnTabCurMap()
    {
        m_Tab[0].SetHighlight(true);
        m_Tab[1].SetHighlight(false);

        switch (m_eState)
        {
            case EMAP_WIN_STATE.EWS_CHANGE_CUR:
                break;

            case EMAP_WIN_STATE.EWS_CHANGE_WORLD:
                m_eState = EMAP_WIN_STATE.EWS_CHANGE_CUR;
                m_WorldMap.SetActive(false);
                m_CurMap.SetActive(true);
                m_MapBack.SetActive(true);

                if (Global.MiniMap != null)
                {
                    Global.MiniMap.ChangeMode(EMinimpMode.EMM_CHANGE_CUR_MAP);
                }
                break;

            default:
                Debug.LogError("Out of Range");
                break;
        }
    }
	
	/// <summary>
	/// The world map is shown without the backdrop; m_MapBack appears only with the current map.
	/// </summary>
	public void OnTabWorldMap()
	{
        m_Tab[0].SetHighlight(false);
        m_Tab[1].SetHighlight(true);

        switch (m_eState)
        {
            case EMAP_WIN_STATE.EWS_CHANGE_CUR:
                m_eState = EMAP_WIN_STATE.EWS_CHANGE_WORLD;
                m_WorldMap.SetActive(true);
                m_CurMap.SetActive(false);
                m_MapBack.SetActive(false);
                if (Global.MiniMap != null)
                {
                    Global.MiniMap.ChangeMode(EMinimpMode.EMM_CHANGE_WORLD_MAP);
                }
                break;

            case EMAP_WIN_STATE.EWS_CHANGE_WORLD:
                break;

            default:
                Debug.LogError("Out of Range");
                break;
        }
	}

	public void OnBtnClose()
	{
        SetActiveWindow(false);
	}

    /// <summary>
    /// Has three paths. In an ordinary instance (no PvP, guild war, siege or battle) it offers to
    /// leave the instance. In those combat instances it shows the simplified map. Outside any
    /// instance it opens the full map.
    /// </summary>
    public void OnBtnOpenMap()
    {
        if (Global.InDungeonMgr.IsInDun && !Global.InDungeonMgr.Pvp.IsPvp && !Global.InDungeonMgr.GuildWar.IsGuildWar && !Global.InDungeonMgr.SiegeWar.IsSiegeWar && !Global.InDungeonMgr.Battle.IsBattle)
        {
            if (Global.HERO != null)
            {
                if (Global.HERO.ObjectState.IsStun == true)
                {
                    Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(197));	// 스턴 상태에서는 이용 할 수 없다
                    return;
                }
            }

            // IndunLogout runs only if the player confirms; declining leaves everything unchanged.
            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(165), EMSG_BOX_STYLE.EMSG_YESorNO, this,
                delegate(bool bResult)
                {
                    if (bResult == true)
                    {
                        Global.InDungeonMgr.IndunLogout();
                    }
                });
        }
        else if (Global.InDungeonMgr.Pvp.IsPvp || Global.InDungeonMgr.GuildWar.IsGuildWar || Global.InDungeonMgr.SiegeWar.IsSiegeWar || Global.InDungeonMgr.Battle.IsBattle)
        {
            SIndunDEF? IndunDef = IGlobal.DataMgr.GetIndunDef(Global.InDungeonMgr.InDunFieldId);
            if (IndunDef.HasValue == true)
            {
                // An instance whose definition has SubType 411 gets no map at all; a missing
                // definition falls through to the simple map.
                if (IndunDef.Value.SubType == 411)  
                {
                    return;
                }
            }

            SimpleMapActive(true);
            if (Global.MiniMap != null)
            {
                // The minimap gets EMM_NONE here, unlike the current-map mode used on the full-map
                // path, and its markers are cleared.
                Global.MiniMap.ChangeMode(EMinimpMode.EMM_NONE);
                Global.MiniMap.RemoveLoactionTracking();
            }
            CChatWindow ChatDungeonWnd = Global.WindowMgr.GetActiveWindow<CChatWindow>(EWINDOW_ID.ChatWindow);
            if (ChatDungeonWnd != null)
            {
                // The chat layer changes only when the chat is active in its small dungeon layout.
                if (ChatDungeonWnd.IsActive() == true && ChatDungeonWnd.WinType == ECAHTWIN_SIZE_TYPE.ECHATWIN_SMALL_DUNGEON)
                {
                    ChatDungeonWnd.SetLayer(false);
                }
            }
        }
        else
        {
            // Opens the full map on the current-map tab and registers MapWindow on the display
            // stack; OnBtnCloseMap pops it again.
            SetActiveMap(true);
            Global.WindowMgr.AddDisplayWindow(EWINDOW_ID.MapWindow, null);
            if (Global.MiniMap != null)
            {
                Global.MiniMap.ChangeMode(EMinimpMode.EMM_CHANGE_CUR_MAP);
                Global.MiniMap.RemoveLoactionTracking();
                // The monster and NPC lists are filled only when Global.MiniMap exists.
                LoadMapData(Global.MiniMap.m_MapIdx);
            }

            Global.WindowMgr.HideSystemWindow(this);
        }
    }

    /// <summary>
    /// Closes the same way as OnBtnCloseMap but does not pop the display stack, and always returns
    /// true.
    /// </summary>
    public override bool AndroidBackBtn()
    {
        Close(false);
        // 튜토리얼
        if (Global.GameMgr.m_GuideData != null)
        {
            Global.WindowMgr.ActiveWindow(EWINDOW_ID.EWINDOW_ID_TUTORIAL_SHADE, false);
        }
        return true;
    }
    // 미니맵
	public void OnBtnCloseMap()
    {
        Close(false);
        // 튜토리얼
        if (Global.GameMgr.m_GuideData != null)
        {
            Global.WindowMgr.ActiveWindow(EWINDOW_ID.EWINDOW_ID_TUTORIAL_SHADE, false);
        }
        Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.MapWindow);
	}

    // 지도
    public void OnBtnMap(CButtonControl ButtonControl)
    {
        if (Global.InDungeonMgr.IsInDun)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(167));   // 이동 할 수 없음.
            return;
        }

        if (Global.HERO != null)
        {
            if (Global.HERO.ObjectState.IsStun == true)
            {
                Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(197));	// 스턴 상태에서는 이용 할 수 없다
                return;
            }
        }

        // The same field index that InitWindow used to decide whether the button is visible.
        int MapIdx = (int)ButtonControl.m_InspectorTempData;

        if (Global.SceneMgr.CurrentFieldID == MapIdx)
            return;

        if( Global.HERO.ObjectState.IsDie )
        {
            return;
        }

        string strTitle = string.Empty;
        SFieldDEF? FieldDef = IGlobal.DataMgr.GetFieldDef((ushort)MapIdx);
        if (FieldDef.HasValue)
        {
            // A LevMin of 0 means no lower limit. For example, with LevMin 30 and hero level 25
            // the notice is formatted with 30 and the method returns.
            if (FieldDef.Value.LevMin != 0)
            {
                if (Global.HERO.ObjectInfo.m_Lev < FieldDef.Value.LevMin)
                {
                    Global.NoticeMgr.AddPopUpNotice(string.Format(IGlobal.DataMgr.GetInterFaceText(365), FieldDef.Value.LevMin));
                    return;
                }
            }

            // A LevMax of 0 means no upper limit; an over-level hero is also stopped before the
            // notice appears.
            if (FieldDef.Value.LevMax != 0)
            {
                if (Global.HERO.ObjectInfo.m_Lev > FieldDef.Value.LevMax)
                {
                    Global.HERO.MoveStop();
                    Global.NoticeMgr.AddPopUpNotice(string.Format(IGlobal.DataMgr.GetInterFaceText(366), FieldDef.Value.LevMax));
                    return;
                }
            }

            // The title is built only when the field has a definition; otherwise it stays empty in
            // both dialogs.
            strTitle = string.Format(IGlobal.DataMgr.GetInterFaceText(2000), IGlobal.DataMgr.GetNameText(FieldDef.Value.NameId));
        }

        // If there is no cost entry, both dialogs below fall back to EPOINT_ACORN with a balance
        // of 0.
        SPointUse? PointUseData = IGlobal.DataMgr.GetPointUse(EPOINTUSE_TYPE.EPOINTUSE_MAP_BTN);

        // VIP moves get a single yes/no box and no point cost.
        if (Global.VipMgr.IsVipMove())
        {
            SB.Clear();
            SB.Append(IGlobal.DataMgr.GetInterFaceText(450)); //이동 하시겠습니까? [-]
            SB.AppendLine();
            // In NGUI label markup "[-]" closes the preceding color tag before the title.
            SB.Append("[-]");
            SB.Append(strTitle);
            Global.WindowMgr.CreateMsgBox(SB.ToString(), EMSG_BOX_STYLE.EMSG_YESorNO, this,
                delegate(bool bResult)
                {
                    // On yes it pops the display entry, shows the waiting indicator, stops auto
                    // hunting and sends the move request before closing.
                    if (bResult)
                    {
                        Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.MapWindow);
                        Global.WindowMgr.WaitingWindow.Play(false, true, false, null);

                        if (Global.HERO.ObjectState.IsAutoHunting)
                        {
                            Global.HERO.AutoManager.StopAutoHunting();
                        }
                        Global.NetworkMgr.ReqMoveWorldMap((ushort)MapIdx);
                        Close(false);
                    }
                });
        }
        else
        {
            // Button 1 teleports for points after a second confirmation, button 3 walks there
            // through the auto manager, and any other result does nothing.
            Global.WindowMgr.CreateMsgBox3Btn(strTitle, IGlobal.DataMgr.GetInterFaceText(2002), IGlobal.DataMgr.GetInterFaceText(2001), IGlobal.DataMgr.GetInterFaceText(2003),
                                        true, false, true, (PointUseData == null ? EPOINT_TYPE.EPOINT_ACORN : (EPOINT_TYPE)PointUseData.Value.PointType), (PointUseData == null ? 0 : PointUseData.Value.PointBalance), this,
                delegate(EMsgBox3Btn_Result Result)
                {
                    switch (Result)
                    {
                        case EMsgBox3Btn_Result.EMB3_BTN1:
                            {
                                if (Global.HERO.ObjectState.IsAutoHunting)
                                {
                                    Global.HERO.AutoManager.StopAutoHunting();
                                }
                                
                                long RequiredPoint = PointUseData == null ? 0 : PointUseData.Value.PointBalance;
                                EPOINT_TYPE PointType = PointUseData == null ? EPOINT_TYPE.EPOINT_ACORN : (EPOINT_TYPE)PointUseData.Value.PointType;

                                if (Global.HERO != null)
                                {
                                    // If the point check fails, the switch breaks and no cost
                                    // confirmation is shown.
                                    if (!Global.HERO.Money.CheckPoint(PointType, RequiredPoint, true))
                                    {
                                        break;
                                    }
                                }

                                // The second box shows RequiredPoint; the move request is sent
                                // only when this box is accepted as well.
                                Global.WindowMgr.CreateMsgBoxPoint(string.Empty, string.Format(IGlobal.DataMgr.GetInterFaceText(2600), RequiredPoint), //텔레포트하시겠습니까?
                                                                        PointType, RequiredPoint, this,
                                    delegate(bool bResult2)
                                    {
                                        if (bResult2)
                                        {
                                            Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.MapWindow);
                                            Global.WindowMgr.WaitingWindow.Play(false, true, false, null);
                                            Global.NetworkMgr.ReqMoveWorldMap((ushort)MapIdx);
                                            Close(false);
                                            // 튜토리얼
                                            if (Global.GameMgr.m_GuideData != null)
                                            {
                                                Global.WindowMgr.ActiveWindow(EWINDOW_ID.EWINDOW_ID_TUTORIAL_SHADE, false);
                                            }
                                        }
                                    });
                            }
                            break;

                        case EMsgBox3Btn_Result.EMB3_BTN3:
                            {
                                if (Global.HERO.ObjectState.IsAutoHunting)
                                {
                                    Global.HERO.AutoManager.StopAutoHunting();
                                }
                                // Auto hunting is stopped first, then the hero moves to the field
                                // through the auto manager without any network move request from
                                // this window.
                                Global.HERO.AutoManager.MoveToField((ushort)MapIdx);
                                Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.MapWindow);
                                Close(false);
                                // 튜토리얼
                                if (Global.GameMgr.m_GuideData != null)
                                {
                                    Global.WindowMgr.ActiveWindow(EWINDOW_ID.EWINDOW_ID_TUTORIAL_SHADE, false);
                                }

                            }
                            break;
                    }
                });
        }
    }       
	
	/// <summary>
	/// Clears any location-tracking selection and cancels every cell before SetActiveMap(false)
	/// hides the panels, then returns the minimap to world mode. The lists and grids are emptied
	/// only when clearData is true.
	/// </summary>
	public void Close( bool clearData = false )
	{
		CloseBox ();

		if( m_MapArea.activeSelf )
		{
			// The selected cell is told to cancel and then forgotten, so a later Close does not
			// cancel it twice.
			if( m_SelectMapInfoCell )
			{
				m_SelectMapInfoCell.OnBtnCancel();
				m_SelectMapInfoCell = null;
			}
			
			m_MapArea.SetActive(false);
			if (m_CurMap.activeSelf == false)
				m_CurMap.SetActive( true );
			m_GridListMonster.SendMessageFromCellList("OnBtnCancel");
			m_GridListNPC.SendMessageFromCellList("OnBtnCancel");
		}

        SetActiveMap(false);
		
		if( Global.MiniMap != null )
		{
			Global.MiniMap.ChangeMode( EMinimpMode.EMM_WORLD_MINIMAP );
			Global.MiniMap.RemoveLoactionTracking();
		}
		
		if( clearData == true )
		{
			m_ListMapInfoDataMonster.Clear();
			m_ListMapInfoDataNPC.Clear();
			m_GridListNPC.ClearItem(false);
			m_GridListMonster.ClearItem(false);
		}
	}
	
	/// <summary>
	/// Turns a screen pixel position into UI units measured from the screen centre. For example, on
	/// a 1280x720 screen a point at (1000, 200) with a ratio of 1.5 becomes (360, -160) and then
	/// (540, -240).
	/// </summary>
	Vector3 ConvertMapPos2D(Vector3 mousePos)
	{
		float Ratio = Global.WindowMgr.Win_Root.m_UiRoot.pixelSizeAdjustment;
		Debug.Log(Ratio);
		float w = Screen.width;
		w *= 0.5f;
		float h = Screen.height;
		h *= 0.5f;
		Vector3 pos;
		pos.x = mousePos.x - w;
		pos.y = mousePos.y - h;
		pos.z = 0f;
		
		pos.x *= Ratio;
		pos.y *= Ratio;
		
		return pos;
	}
	
	public void OnMapAreaClick()
	{
	}

    /// <summary>
    /// Each entry's Index is the list count taken before it is added, so it matches its position in
    /// the list.
    /// </summary>
    private List<CMapInfoData> m_ListMapInfoDataNPC = new List<CMapInfoData>();
    private List<CMapInfoData> m_ListMapInfoDataMonster = new List<CMapInfoData>();


    /// <summary>
    /// Rebuilds both grids from the object manager's monster and NPC id sets, computing regen data
    /// only if both sets are empty and calling ClearCalcRegenData when done.
    /// </summary>
    public void LoadMapData(int MapIdx)
    {
        m_GridListMonster.ClearItem(false);
        m_GridListNPC.ClearItem(false);

        m_CurMap.SetActive(true);

        if (Global.ObjectMgr.hashSetMon.Count == 0 && Global.ObjectMgr.hashSetNPC.Count == 0)
        {
            Global.ObjectMgr.CalcRegenData();
        }
        

        m_GridListMonster.InitData(null);

        foreach (ushort iterID in Global.ObjectMgr.hashSetMon)
        {
            SMonsterDEF? MonsterDef = IGlobal.DataMgr.GetMonsterDef(iterID);
            if (MonsterDef != null)
            {
                // Monsters with Class 6 are left out; an id without a definition is still listed.
                if (MonsterDef.Value.Class == 6)
                {
                    continue;
                }
            }


            CMapInfoData MapInfo = new CMapInfoData();
            // For example, if the list already holds 3 entries, the new entry gets Index 3.
            MapInfo.Index = m_ListMapInfoDataMonster.Count;
            MapInfo.m_ObjectType = (ushort)OBJECT_TYPE.OT_MOB;
            MapInfo.m_ObjectId = iterID;
            m_ListMapInfoDataMonster.Add(MapInfo);
            m_GridListMonster.AddItem(MapInfo);
        }

        m_GridListMonster.UpdateAllCellData();

        m_GridListNPC.InitData(null);

        foreach (ushort iterID in Global.ObjectMgr.hashSetNPC)
        {
            CMapInfoData MapInfo = new CMapInfoData();
            MapInfo.Index = m_ListMapInfoDataNPC.Count;
            MapInfo.m_ObjectType = (ushort)OBJECT_TYPE.OT_NPC;
            MapInfo.m_ObjectId = iterID;
            m_ListMapInfoDataNPC.Add(MapInfo);
            m_GridListNPC.AddItem(MapInfo);
        }

        m_GridListNPC.UpdateAllCellData();
        
        // After the refill, every cell's selection is cancelled so no entry starts selected.
        m_GridListMonster.SendMessageFromCellList("OnBtnCancel");
        m_GridListNPC.SendMessageFromCellList("OnBtnCancel");

        Global.ObjectMgr.ClearCalcRegenData();

    }

    private CMapInfoCell m_SelectMapInfoCell;
    /// <summary>
    /// Assigning null also hides the map area, while assigning a cell does not show it;
    /// LoadLocationTracking writes the field directly instead.
    /// </summary>
    public CMapInfoCell SelectMapInfoCell
    {
        get
        {
            return m_SelectMapInfoCell;
        }

        set
        {
            m_SelectMapInfoCell = value;
            if (m_SelectMapInfoCell == null)
            {
                m_MapArea.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Shows the map area, cancels every cell's selection, stores the new cell, and then rebuilds
    /// the minimap markers for the chosen object.
    /// </summary>
    public void LoadLocationTracking(CMapInfoCell cell, ushort ObjectType, ushort ObjectId)
    {
        if (m_MapArea.activeSelf == false)
        {
            m_MapArea.SetActive(true);
        }

        m_GridListMonster.SendMessageFromCellList("OnBtnCancel");
        m_GridListNPC.SendMessageFromCellList("OnBtnCancel");

        m_SelectMapInfoCell = cell;

        if (Global.MiniMap != null)
        {
            // Existing markers are removed first, so only the newly chosen object's spawn points
            // are shown.
            Global.MiniMap.RemoveLoactionTracking();
            Global.MiniMap.StartUpdateMousePos();
            Global.MiniMap.SetSelectObject(ObjectType, ObjectId);

            Util.MultiDictionary<ushort, SRegenDataDEF> RegenDataDefAry = IGlobal.DataMgr.GetRegenDataDef();
            // Scans every regen entry under every key; each entry matching both type and id adds
            // one marker at its PosX and PosZ. For example, three matching entries produce three
            // markers.
            foreach (KeyValuePair<ushort, List<SRegenDataDEF>> iter in RegenDataDefAry.dic)
            {
                for (int i = 0; i < iter.Value.Count; i++)
                {
                    SRegenDataDEF RegenData = iter.Value[i];
                    if (RegenData.ObjectType == ObjectType && RegenData.ObjectId == ObjectId)
                    {
                        Global.MiniMap.AddLoactionTracking(ObjectType, RegenData.RegenId, RegenData.PosX, RegenData.PosZ);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Writes the field name into three labels. Fields that aren't cities also get the fading top
    /// title, plus a PvP explanation and notices where they apply.
    /// </summary>
    public void EnterMap(ushort FieldID)
    {
        SFieldDEF? FieldDef = IGlobal.DataMgr.GetFieldDef(FieldID);

        if ((FieldDef != null))
        {
            string Name = IGlobal.DataMgr.GetNameText(FieldDef.Value.NameId);
            m_CurMapName.text = Name;
            m_TopMapName.text = Name;
            SB.Clear();
            SB.Append(Name);
            m_MiniMapName.text = SB.ToString();
            if (FieldDef.Value.Type != (int)EFIELDTYPE.EFIELDTYPE_CITY)
            {
                m_TopMapName.gameObject.SetActive(true);
                // The handler list is cleared first because Co_WaitingMapName swaps in
                // EnterMapFadeOut; without clearing, both handlers would pile up.
                m_TopMapNameTweenAlpha.onFinished.Clear();
                m_TopMapNameTweenAlpha.onFinished.Add(new EventDelegate(this, "EnterMapFadeIn"));
                m_TopMapNameTweenAlpha.PlayForward();
                // Any nonzero PvP type shows the explanation; team and free types each add their
                // own notice on top.
                if (FieldDef.Value.PvpType != 0)
                {
                    m_TopMapExplain.text = IGlobal.DataMgr.GetInterFaceText(367);
                    m_TopMapExplain.gameObject.SetActive(true);
                    m_TopMapExplainTweenAlpha.PlayForward();
                }
                if (FieldDef.Value.PvpType == (int)EPVPFIELD_TYPE.EPVPFIELDTYPE_TEAM)
                {
                    Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(375));
                }
                if (FieldDef.Value.PvpType == (int)EPVPFIELD_TYPE.EPVPFIELDTYPE_FREE)
                {
                    Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(376));
                }
            }
        }
    }

    /// <summary>
    /// Runs when the forward fade finishes. Stopping before restarting keeps only one timer running
    /// when fields are entered in quick succession.
    /// </summary>
    public void EnterMapFadeIn()
    {
        StopCoroutine("Co_WaitingMapName");
        StartCoroutine("Co_WaitingMapName");
    }

    public void EnterMapFadeOut()
    {
        m_TopMapName.gameObject.SetActive(false);
        m_TopMapExplain.gameObject.SetActive(false);
    }

    /// <summary>
    /// After two seconds it points the title tween's callback at EnterMapFadeOut and reverses both
    /// tweens, so both objects are hidden once the title has faded.
    /// </summary>
    IEnumerator Co_WaitingMapName()
    {
        yield return new WaitForSeconds(2.0f);
        m_TopMapNameTweenAlpha.onFinished.Clear();
        m_TopMapNameTweenAlpha.onFinished.Add(new EventDelegate(this, "EnterMapFadeOut"));
        m_TopMapNameTweenAlpha.PlayReverse();
        m_TopMapExplainTweenAlpha.PlayReverse();
    }
}
