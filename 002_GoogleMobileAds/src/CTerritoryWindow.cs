/*
 * Runs a territory screen inside the hero menu. It requests the territory list on start, then
 * fills one collection widget per territory type, an inventory grid of territory-type booty and a
 * detail panel for the chosen territory. ShowTerritoryInfo combines server state from TerritoryMgr
 * with table rows from DataMgr to fill labels, the material, cost and reward icons, and the button
 * states. m_SelectTerritory is the selection read by the produce, upgrade and icon callbacks, and
 * OnMapClick clears it. Two coroutines started by name drive timers: one updates collection timers
 * every frame and the other counts down the reset time once per second.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PacketDataDef;

public class CTerritoryWindow : CWindow
{
    /// <summary>
    /// Sized by ETERRITORY_TYPE.MAX and indexed by territory type value. Every slot must hold a
    /// CCollection, because SetData, UpdateUIDirector, UpdateHEROLevUp and UpdateUITimer are called
    /// on it directly.
    /// </summary>
    public CCollection[] m_Collections = new CCollection[(int)ETERRITORY_TYPE.MAX];
    public GameObject m_UIMap; // 지도화면 GameObject
    public UIButton m_MapBtn; // 지역 선택 버튼

    public GameObject m_UIObjInfomation; // 영토 정보 GameObject
    public UILabel m_ObjInfomationNameLabel; // 영토 이름 Label
    public UILabel m_ObjInfomationExplainLabel; // 영토 설명 Label
    public UILabel m_UpgradeLevLabel;   // 레벨 제한 Label
    public UILabel m_TryCountLabel;     // 영토 생산 횟수 제한 Label


    public GameObject m_UpgradeLabel;
    public GameObject m_CreateLabel;
    /// <summary>
    /// Built lazily in InitWindow, one icon per m_MaterialIconObj entry; SetMaterial indexes both
    /// arrays with the same index.
    /// </summary>
    CIcon2D[] m_MaterialIcon;   // 재료
    public GameObject[] m_MaterialIconObj;
    CIcon2D m_CreateCostIcon;   // 생산비용
    public GameObject m_CreateCostIconObj;
    CIcon2D m_RewardIcon;       // 보상
    public GameObject m_RewardIconObj;

    public UIButton m_Upgrade;
    public UIButton m_Produc;
    public UISprite m_ObjSprite;

    public UIReuseGrid m_ReuseGrid;
    #region TerritoryInit
    public UISprite m_BtnCollect;
    public UILabel m_UpdateInitTimeLabel;
    public UILabel m_UpdateStateInitWaitLabel;
    public TweenRotation m_InitWaitCircle;
    bool m_CoUpdateCollection = false; // 콜렉션 갱신 코루틴이 돌고 있는 지 체크	
    #endregion
    // UI 화면 좌측으로 Slide
    public TweenPosition m_TweenPosInventory;	

    /// <summary>
    /// Starts at the enum's zero value. OnBtnInventory toggles it between Close and Open, and
    /// ShowTerritoryInfo calls OnBtnInventory to close an open inventory.
    /// </summary>
    ETERRITORY_INVEN_STATE m_InvenState = 0; // 현재 인벤토리 상태

    // 현재 선택한 영토
    ETERRITORY_TYPE m_SelectTerritory = ETERRITORY_TYPE.MAX;

    /// <summary>
    /// Held so OnActive(false) can close a reward popup that is still open; the popup's close
    /// callback sets it back to null.
    /// </summary>
    CWindowEffectConsign m_EffectPopup;

    /// <summary>
    /// Icons are created only when their field is still null, so repeated calls reuse them, but
    /// SetSound is applied to all of them on every call.
    /// </summary>
    protected override void InitWindow()
    {
        m_ReuseGrid.InitData();

        if (m_MaterialIcon == null)
        {
            m_MaterialIcon = new CIcon2D[m_MaterialIconObj.Length];

            for (int i = 0; i < m_MaterialIconObj.Length; ++i)
            {
                if (m_MaterialIcon[i] == null)
                    m_MaterialIcon[i] = Global.WindowMgr.CreateIcon2D(m_MaterialIconObj[i], this, "OnMaterialClick").GetComponent<CIcon2D>();
            }
        }

        if (m_CreateCostIcon == null)
        {
            m_CreateCostIcon = Global.WindowMgr.CreateIcon2D(m_CreateCostIconObj, this, "OnCreateCostClick").GetComponent<CIcon2D>();
        }
        if (m_RewardIcon == null)
        {
            m_RewardIcon = Global.WindowMgr.CreateIcon2D(m_RewardIconObj, this, "OnRewardClick").GetComponent<CIcon2D>();
            // Offsets only the reward icon's local position by (5, -5, 0) after creation; the
            // material and cost icons keep their created position.
            m_RewardIcon.transform.localPosition = new Vector3(5, -5, 0);
        }

        for (int i = 0; i < m_MaterialIcon.Length; ++i)
        {
            m_MaterialIcon[i].SetSound();
        }
        m_CreateCostIcon.SetSound();
        m_RewardIcon.SetSound();
    }

    protected override void Start()
    {
        base.Start();

        // Shows the waiting window before the list request, with 10 passed as the wait time. If it
        // runs out, the callback stops the waiting window and calls OnBack on the hero menu window
        // when that window is active.
        Global.WindowMgr.WaitingWindow.PlayWaitTime(new MsgBoxEvent(delegate(bool result)
            {
                // 서버 응닷이 없을 시 처리 (타임 아웃)
                Global.WindowMgr.WaitingWindow.Stop();

                var heroMenuWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
                if (heroMenuWindow != null)
                {
                    heroMenuWindow.OnBack();
                }
            }),
            EMSG_BOX_STYLE.OK,
            10);

        Global.NetworkMgr.ReqTerritoryList();

        // The map stays hidden until InitTerritoryLIst turns it back on.
        m_UIMap.gameObject.SetActive(false);
    }

    public override void OnActive(bool bActive)
    {
        if (bActive)
        {
	        // Each activation starts with no territory shown: the detail panel is hidden, the map
	        // button disabled and every reset-time widget hidden until SetTerritoryInitTime runs.
	        m_UIObjInfomation.SetActive(false);
            m_MapBtn.isEnabled = false;

            m_UpdateInitTimeLabel.gameObject.SetActive(false);
            m_UpdateStateInitWaitLabel.gameObject.SetActive(false);
            m_InitWaitCircle.gameObject.SetActive(false);
        }
        else
        {
            // On deactivation the new-territory flag and the hero menu territory notice are
            // cleared, and an open reward popup is closed.
            Global.TerritoryMgr.NewTerritory = false;
            if (m_EffectPopup != null)
            {
                m_EffectPopup.Close();
            }
            Global.NoticeMgr.DeleteNoticeAlarm(ENoticeAlarmType.HEROMENU, ENoticeAlarmSubType.HEROMENU_TERRITORY, true);
        }

        // Runs on both activation and deactivation, so the reset countdown resumes only through a
        // new SetTerritoryInitTime call. The collection timer coroutine is not stopped here.
        StopCoroutine("Co_UpdateTerritoryInitTime");
    }

    // UI 초기화 및 CCollection Setting
    public void InitTerritoryLIst()
    {
        m_UIMap.gameObject.SetActive(true);
		
        #region CollectionSetting
        // Passes each type value as a ushort; the Length check keeps a shorter array from being
        // indexed past its end.
        for (ushort i = 0; i < (ushort)ETERRITORY_TYPE.MAX; ++i)
        {
            if (i >= m_Collections.Length)
                break;

            m_Collections[i].SetData(i);
        }

        // 수집중인 영토가 있다면
        if (Global.TerritoryMgr.IsRunningTimer())
        {
            // Sets the flag so CheckTimer will not start a second copy while this one runs.
            m_CoUpdateCollection = true;
            StartCoroutine("Co_UpdateCollection");
        }
        else
        {
            StopCoroutine("Co_UpdateCollection");
        }
        #endregion
        // 인벤토리 초기화
        InitInventoryData();
    }

    // 인벤토리 목록 갱신
    public void InitInventoryData()
    {
        // An initialised grid is reused by clearing its items; otherwise the grid is initialised.
        if (m_ReuseGrid.IsInit())
        {
            m_ReuseGrid.ClearItem(false);
        }
        else
        {
            m_ReuseGrid.InitData();
        }

        // Only booty whose definition Type is EREWARD_TYPE.TERRITORY becomes a slot. Items are
        // added with false, and all cells are then refreshed in one pass by UpdateAllCellData.
        foreach (var def in Global.BootyMgr.GetBootyList())
        {
            if (def.Value.Def.Value.Type != (ushort)EREWARD_TYPE.TERRITORY)
                continue;

            CTerritorySlotData tmpData = new CTerritorySlotData(def.Value);
            m_ReuseGrid.AddItem(tmpData, false);
        }

        m_ReuseGrid.UpdateAllCellData();
    }

    // 보상 수집 가능 남은 시간
    public void SetTerritoryInitTime(int iInitTime)
    {
        // Hides all three widgets first. The coroutine's first step then shows either the
        // countdown label, or the waiting label and spinner, depending on whether iInitTime is
        // above zero.
        m_UpdateInitTimeLabel.gameObject.SetActive(false);
        m_UpdateStateInitWaitLabel.gameObject.SetActive(false);
        m_InitWaitCircle.gameObject.SetActive(false);

        // 기존 코루틴 종료 후 재시작
        StopCoroutine("Co_UpdateTerritoryInitTime");
        // The coroutine is started by name because StopCoroutine with a string only stops
        // coroutines that were started by that string.
        StartCoroutine("Co_UpdateTerritoryInitTime", iInitTime);
    }

    #region VoidFunctions

    // 상세정보창 닫기 버튼
    public void OnCloseInfo()
    {
        Global.ItemMgr.HideToolTip();
    }

    // 인벤토리 버튼
    public void OnBtnInventory()
    {
        switch(m_InvenState)
        {
            case ETERRITORY_INVEN_STATE.Close:
                m_InvenState = ETERRITORY_INVEN_STATE.Open;
		        // Opening slides the inventory in and hides the detail panel; closing only plays
		        // the slide in reverse.
		        m_TweenPosInventory.PlayForward();
		        m_UIObjInfomation.SetActive(false);
                break;
		    case ETERRITORY_INVEN_STATE.Open:
			    m_InvenState = ETERRITORY_INVEN_STATE.Close;
			    m_TweenPosInventory.PlayReverse();
                break;
        }
    }
    #endregion

    #region ShowInformationFunctions

    // 지역의 상세정보 표시
    public void ShowTerritoryInfo(ETERRITORY_TYPE TerritoryType)
    {
        // Server state for this type. It may be null, and then only the selection and inventory
        // handling at the end run.
        var TerritoryServerData = Global.TerritoryMgr.Get((ushort)TerritoryType);
        // A grade above the table maximum is logged and nothing changes, not even the selection.
        if (TerritoryServerData != null && TerritoryServerData.Value.Grade > IGlobal.DataMgr.GetTerritoryMax(TerritoryServerData.Value.Type))
        {
            Debug.Log("Err Territory Grade");
            return;
        }

        if (TerritoryServerData != null)
        {
            #region 현재, 다음 등급 영토 정보 받아오기
            // The next grade, clamped to the maximum: grade 2 with a maximum of 5 gives 3, grade 5
            // stays 5, and grade 0 gives 1.
            ushort MaxTerritoryGrade = TerritoryServerData.Value.Grade;
            if (MaxTerritoryGrade < IGlobal.DataMgr.GetTerritoryMax(TerritoryServerData.Value.Type))
                ++MaxTerritoryGrade;

            var MaxTerritoryClientData = IGlobal.DataMgr.GetTerritoryList(TerritoryServerData.Value.Type, MaxTerritoryGrade);
            if (MaxTerritoryClientData == null)
                return;

            // The current-grade row, with grade 0 read as grade 1 so the description and sprite
            // still have a row to use.
            var TerritoryClientData = IGlobal.DataMgr.GetTerritoryList((ushort)TerritoryType, (TerritoryServerData.Value.Grade == 0) ? (ushort)1 : TerritoryServerData.Value.Grade);
            if (TerritoryClientData == null)
                return;
            #endregion

            m_UIObjInfomation.SetActive(true);

            #region 영토 이름 및 생산 횟수
            // Grade 0 shows only the plain name and hides the produce count. Owned grades format
            // the grade number into the name text.
            if (TerritoryServerData.Value.Grade == 0)
            {
                m_ObjInfomationNameLabel.text = IGlobal.DataMgr.GetInterFaceText(GlobalUtill.ConvertToCollectionNameID((ETERRITORY_TYPE)MaxTerritoryClientData.Value.Type));
                m_TryCountLabel.gameObject.SetActive(false);
            }
            else
            {
                m_ObjInfomationNameLabel.text = string.Format(IGlobal.DataMgr.GetInterFaceText(249), TerritoryServerData.Value.Grade, IGlobal.DataMgr.GetInterFaceText(GlobalUtill.ConvertToCollectionNameID((ETERRITORY_TYPE)MaxTerritoryClientData.Value.Type)));

                m_TryCountLabel.gameObject.SetActive(true);
                // At or over the limit, the label shows YieldCount twice in red using the NGUI
                // color tag, so count 7 with limit 5 shows 5 and 5. Below the limit it shows the
                // real count, such as 3 and 5.
                if (TerritoryServerData.Value.Count >= MaxTerritoryClientData.Value.YieldCount)
                {
                    string temp = string.Format(IGlobal.DataMgr.GetInterFaceText(7120), MaxTerritoryClientData.Value.YieldCount, MaxTerritoryClientData.Value.YieldCount);
                    m_TryCountLabel.text = string.Format("[FF0000]{0}", temp);
                }
                else
                {
                    m_TryCountLabel.text = string.Format(IGlobal.DataMgr.GetInterFaceText(7120), TerritoryServerData.Value.Count, MaxTerritoryClientData.Value.YieldCount);
                }
            }
            #endregion

            #region 영토 설명
            m_ObjInfomationExplainLabel.text = IGlobal.DataMgr.GetGameText(TerritoryClientData.Value.ExplainId);			
            #endregion

            #region 제한 레벨
            // At maximum grade a fixed text replaces the level requirement. Otherwise the label
            // shows the next grade's required level, in red when the hero's level is lower.
            if (TerritoryServerData.Value.Grade == IGlobal.DataMgr.GetTerritoryMax(TerritoryServerData.Value.Type))
            {
                m_UpgradeLevLabel.text = IGlobal.DataMgr.GetInterFaceText(4500);
            }
            else
            {
                m_UpgradeLevLabel.text = string.Format(IGlobal.DataMgr.GetInterFaceText(4501), MaxTerritoryClientData.Value.Lev);
                if (Global.HERO.ObjectInfo.m_Lev < MaxTerritoryClientData.Value.Lev)
                    m_UpgradeLevLabel.text = string.Format("[FF0000]{0}", m_UpgradeLevLabel.text);
            }
            #endregion

            #region BtnSetting
            // Buttons are enabled first and then disabled by the rules below, so no state carries
            // over from the previously shown territory.
            m_Produc.isEnabled = true;
            m_Upgrade.isEnabled = true;
            m_RewardIcon.m_Button.isEnabled = true;

            // State 1 is the value Co_UpdateCollection treats as a running timer. Production and
            // the reward icon are disabled then, and also for unowned grade 0.
            if (TerritoryServerData.Value.State == 1 || TerritoryServerData.Value.Grade == 0)
            {
                m_Produc.isEnabled = false;
                m_RewardIcon.m_Button.isEnabled = false;
            }
            // Upgrade is disabled at maximum grade, or when TerritoryMgr.IsUpGrade returns false
            // for the type.
            if (TerritoryServerData.Value.Grade == IGlobal.DataMgr.GetTerritoryMax(TerritoryServerData.Value.Type) || !Global.TerritoryMgr.IsUpGrade(TerritoryServerData.Value.Type))
            {
                m_Upgrade.isEnabled = false;
            }

            m_MapBtn.isEnabled = true;
            #endregion

            #region 각 UI 셋팅
            // Each helper takes the raw server grade and applies its own grade adjustment.
            SetMaterial(TerritoryServerData.Value.Type, TerritoryServerData.Value.Grade);
            SetCreateCost(TerritoryServerData.Value.Type, TerritoryServerData.Value.Grade);
            SetReward(TerritoryServerData.Value.Type, TerritoryServerData.Value.Grade);
            SetObjSprite(TerritoryClientData);
            #endregion
		}

        // Stored even when no server data exists; the produce, upgrade and icon callbacks read
        // this value.
        m_SelectTerritory = TerritoryType;

        // Closing the inventory here, together with OnBtnInventory hiding the panel on open, keeps
        // the detail panel and the inventory from being shown together.
        if (m_InvenState == ETERRITORY_INVEN_STATE.Open)
            OnBtnInventory();
    }

    // 지역을 생산하기 위한 설명
    private void SetMaterial(ushort iType, ushort iGrade)
    {
        // Every material slot is hidden first, so slots left from an earlier territory disappear
        // when the new list is shorter or empty.
        for (int i = 0; i < m_MaterialIcon.Length; ++i)
        {
            m_MaterialIconObj[i].gameObject.SetActive(false);
        }

        // At or above the maximum grade there is no next grade, so the upgrade label is hidden and
        // no materials are shown.
        if (iGrade >= IGlobal.DataMgr.GetTerritoryMax(iType))
        {
            m_UpgradeLabel.SetActive(false);
            return;
        }
        m_UpgradeLabel.SetActive(true);

        // Materials come from the next grade's row, so grade 2 lists grade 3's MaterialListId
        // entries.
        ++iGrade;
        var MaxTerritoryClientData = IGlobal.DataMgr.GetTerritoryList(iType, iGrade);
        if (MaxTerritoryClientData == null)
            return;

        var MaterialList = IGlobal.DataMgr.GetTerritoryMaterialList(MaxTerritoryClientData.Value.MaterialListId);
        if (MaterialList == null)
            return;
        // A list with more than two entries shows no materials at all.
        if (2 < MaterialList.Count)
            return;

        for (int i = 0; i < MaterialList.Count; ++i)
        {
            m_MaterialIconObj[i].gameObject.SetActive(true);
            // Data is stored on the icon so OnMaterialClick can read Type and Id back for the
            // tooltip.
            m_MaterialIcon[i].Data = MaterialList[i];

            // Each entry is drawn by property type with its Amount. An unknown type leaves the
            // slot visible with only Data set.
            switch ((EPROPERTY_TYPE)MaterialList[i].Type)
            {
                case EPROPERTY_TYPE.BOJTY:
                    var booty = IGlobal.DataMgr.GetBootyDef(MaterialList[i].Id);
                    if (booty != null)
                    {
                        m_MaterialIcon[i].SetBooty(booty, MaterialList[i].Amount);
                    }
                    break;
                case EPROPERTY_TYPE.ITEM:
                    var item = IGlobal.DataMgr.GetItemDef(MaterialList[i].Id);
                    if (item != null)
                    {
                        m_MaterialIcon[i].SetItem(item, MaterialList[i].Amount);
                    }
                    break;
                case EPROPERTY_TYPE.POINT:
                    var point = IGlobal.DataMgr.GetPointDef((EPOINT_TYPE)MaterialList[i].Id);
                    if (point != null)
                    {
                        m_MaterialIcon[i].SetPoint(point, MaterialList[i].Amount);
                    }
                    break;
                default:
                    break;
            }
        }
    }

    // 지역의 생산 비용 표시
    private void SetCreateCost(ushort iType, ushort iGrade)
    {
        // Reset runs first, so an earlier cost image does not remain when the row is missing or
        // free.
        m_CreateCostIcon.Reset(true);
        var TerritoryClientData = IGlobal.DataMgr.GetTerritoryList(iType, iGrade);
        if (TerritoryClientData == null)
        {
            if (m_CreateCostIconObj.activeSelf)
                m_CreateCostIconObj.SetActive(false);

            if (m_CreateLabel.activeSelf)
                m_CreateLabel.SetActive(false);

            return;
        }

        // A Price of 0 means no cost, so the icon and create label are hidden, the same as for a
        // missing row.
        if (TerritoryClientData.Value.Price == 0)
        {
            if (m_CreateCostIconObj.activeSelf)
                m_CreateCostIconObj.SetActive(false);

            if (m_CreateLabel.activeSelf)
                m_CreateLabel.SetActive(false);

            return;
        }

        // The activeSelf checks call SetActive only when the state actually changes.
        if (m_CreateCostIconObj.activeSelf == false)
        {
            m_CreateCostIconObj.SetActive(true);
        }

        if (m_CreateLabel.activeSelf == false)
        {
            m_CreateLabel.SetActive(true);
        }

        // Only POINT and BOJTY price types draw the icon. Other types are logged, and the icon
        // stays reset.
        switch ((EPROPERTY_TYPE)TerritoryClientData.Value.PriceType)
        {
            case EPROPERTY_TYPE.POINT:
                var point = IGlobal.DataMgr.GetPointDef((EPOINT_TYPE)TerritoryClientData.Value.PriceId);
                if (point != null)
                {
                    m_CreateCostIcon.SetPoint(point, (uint)TerritoryClientData.Value.Price);
                }
                break;
            case EPROPERTY_TYPE.BOJTY:
                var booty = IGlobal.DataMgr.GetBootyDef(TerritoryClientData.Value.PriceId);
                if (booty != null)
                {
                    m_CreateCostIcon.SetBooty(booty, (uint)TerritoryClientData.Value.Price);
                }
                break;
            default:
                Debug.Log(string.Format("TerritoryWindow - SetCreateCost Func...[PriceType : {0}] Out of Range", TerritoryClientData.Value.PriceType));
                break;
        }

        // Stored for OnCreateCostClick, which reads PriceType and PriceId from it; it is set even
        // when the price type was not drawn.
        m_CreateCostIcon.Data = TerritoryClientData;
    }

    // 지역의 보상 정보 표시
    private void SetReward(ushort iType, ushort iGrade)
    {
        m_RewardIcon.SetDefaultSprite();
        // Clamps the grade into the range 1 to maximum. A grade above the maximum uses the maximum
        // row, and grade 0 uses grade 1, so unowned territories still preview their reward.
        if (iGrade > IGlobal.DataMgr.GetTerritoryMax(iType))
            iGrade = (ushort)IGlobal.DataMgr.GetTerritoryMax(iType);
        else if (iGrade == 0)
            ++iGrade;

        var TerritoryClientData = IGlobal.DataMgr.GetTerritoryList(iType, iGrade);
        if (TerritoryClientData == null)
            return;
        
        var Reward = IGlobal.DataMgr.GetTerritoryRewardList(TerritoryClientData.Value.RewardListId);
        if (Reward == null)
        {
            m_RewardIcon.SetDefaultSprite();
            return;
        }

        m_RewardIcon.gameObject.SetActive(true);
        // OnRewardClick reads this Data back to pick the tooltip.
        m_RewardIcon.Data = Reward;

        switch ((EPROPERTY_TYPE)Reward.Value.Type)
        {
            case EPROPERTY_TYPE.BOJTY:
                var booty = IGlobal.DataMgr.GetBootyDef(Reward.Value.Id);
                if (booty != null)
                {
                    m_RewardIcon.SetBooty(booty);
                    // Equal bounds show one number with group separators through the n0 format,
                    // such as 1500 as 1,500 under an English culture. Unequal bounds show a plain
                    // range, such as 10~20.
                    if (Reward.Value.MinAmount == Reward.Value.MaxAmount)
                    {
                        m_RewardIcon.SetCountText(string.Format("{0:n0}", Reward.Value.MinAmount));
                    }
                    else
                    {
                        m_RewardIcon.SetCountText(string.Format("{0}~{1}", Reward.Value.MinAmount, Reward.Value.MaxAmount));
                    }
                }
                break;
            case EPROPERTY_TYPE.ITEM:
                var item = IGlobal.DataMgr.GetItemDef(Reward.Value.Id);
                if (item != null)
                {

                    m_RewardIcon.SetItem(item);
                    if (Reward.Value.MinAmount == Reward.Value.MaxAmount)
                    {
                        m_RewardIcon.SetCountText(string.Format("{0:n0}", Reward.Value.MinAmount));
                    }
                    else
                    {
                        m_RewardIcon.SetCountText(string.Format("{0}~{1}", Reward.Value.MinAmount, Reward.Value.MaxAmount));
                    }
                    
                }
                break;
            case EPROPERTY_TYPE.POINT:
                var point = IGlobal.DataMgr.GetPointDef((EPOINT_TYPE)Reward.Value.Id);
                if (point != null)
                {
                    m_RewardIcon.SetPoint(point);
                    if (Reward.Value.MinAmount == Reward.Value.MaxAmount)
                    {
                        m_RewardIcon.SetCountText(string.Format("{0:n0}", Reward.Value.MinAmount));
                    }
                    else
                    {
                        m_RewardIcon.SetCountText(string.Format("{0}~{1}", Reward.Value.MinAmount, Reward.Value.MaxAmount));
                    }
                }
                break;
            default:
                break;
        }
    }

    // 영토 Spirte 표시
    private void SetObjSprite(STerritoryDef? TerritoryClientData)
    {
        if (TerritoryClientData == null)
            return;

        IGlobal.DataMgr.SetAtlasSprite(TerritoryClientData.Value.IconId, m_ObjSprite);

        // Small sprites are drawn at double size: 40 by 30 becomes 80 by 60. A size of 60 by 40 is
        // used unchanged, because both sides must be 50 or less to be doubled.
        if (TerritoryClientData.Value.SizeX <= 50 && TerritoryClientData.Value.SizeY <= 50)
        {
            m_ObjSprite.width = (int)(TerritoryClientData.Value.SizeX * 2);
            m_ObjSprite.height = (int)(TerritoryClientData.Value.SizeY * 2);
        }
        else
        {
            m_ObjSprite.width = (int)TerritoryClientData.Value.SizeX;
            m_ObjSprite.height = (int)TerritoryClientData.Value.SizeY;
        }
    }
    #endregion

    #region UpdateData
    // 지역에 대한 정보 갱신
	// idx : m_Collections[] Index
    public void UpdateCollection(ushort idx)
    {
        // Reads server data for idx, checks that its Type lies inside the array, then refreshes
        // slot idx with that Type.
        var data = Global.TerritoryMgr.Get((ushort)idx);
        if (data != null)
        {
            if (data.Value.Type >= (ushort)m_Collections.Length)
                return;

            m_Collections[idx].SetData(data.Value.Type);

            // 수집 중인 지역이 있는 지 체크 후 코루틴 시작
            CheckTimer();

            // UIDNotice 갱신
            UpdateUIDirector();
        }
    }
    
    // TerritoryMgr에서 수집 중인 지역을 체크한 후 코루틴 실행시킴
    public void CheckTimer()
    {
        if (Global.TerritoryMgr.IsRunningTimer())
        {
            // The flag keeps a second copy from starting while one runs; Co_UpdateCollection
            // clears it itself when its timers finish.
            if (m_CoUpdateCollection == false)
            {
                m_CoUpdateCollection = true;

                // 혹시나 중복 될 경우를 대비
                StopCoroutine("Co_UpdateCollection");

                StartCoroutine("Co_UpdateCollection");
            }
        }
        else
        {
            // With no running timer, the coroutine is stopped and the flag cleared so a later
            // timer can start it again.
            StopCoroutine("Co_UpdateCollection");
            m_CoUpdateCollection = false;
        }
    }

    // UIDNotice 갱신
    public void UpdateUIDirector()
    {
        for( ushort i = 0 ; i < (ushort)m_Collections.Length; ++i )
        {
            m_Collections[i].UpdateUIDirector();
        }
    }

    // 레벨 업 세팅
    public void UpdateLevelUp()
    {
        for( ushort i = 0 ; i < (ushort)m_Collections.Length; ++i )
        {
            m_Collections[i].UpdateHEROLevUp();
        }

        // After every collection is refreshed for the new level, the detail panel is closed and
        // the selection cleared.
        OnMapClick();
    }

    // 인벤토리 갱신
    public void UpdateUIInventory(ushort BootyId, uint Amount)
    {
        bool IsFind = false;
        // Searches every cell linearly for a slot with the same booty id; the loop breaks at the
        // first match.
        for( int i = 0 ; i < m_ReuseGrid.MaxCellData; ++i )
        {
            // 이미 등록 되있는 재료 갱신
            var data = m_ReuseGrid.GetCellData(i) as CTerritorySlotData;
            if (data != null && data.m_Booty.Id == BootyId)
            {
                IsFind = true;

                // Amount is unsigned, so this branch runs only for 0 and removes the slot.
                // Otherwise the cell is redrawn to show the current amount.
                if (Amount <= 0)
                {
                    m_ReuseGrid.RemoveItem(data);
                }
                else
                {
                    m_ReuseGrid.UpdateCellData(data.Index);
                }
                break;
            }
        }
        // 새로운 재료 획득
        if (IsFind == false)
        {
            var newdata = Global.BootyMgr.GetBooty(BootyId);
            if (newdata == null)
            {
                Debug.LogWarning("Critical Error");
                return;
            }
            // Booty that is not territory-type is ignored, the same filter InitInventoryData uses.
            if (newdata.Def.Value.Type == (ushort)EREWARD_TYPE.TERRITORY)
            {
                CTerritorySlotData tmpData = new CTerritorySlotData(newdata);
                m_ReuseGrid.AddItem(tmpData);
            }
        }
    }
    #endregion

    #region Coroutines

    // 영토 수집까지 남은 시간 ( 매 프레임 )
    IEnumerator Co_UpdateCollection()
    {
        // Repeats once per frame, because yield return 0 waits a single frame, and ends once no
        // territory in State 1 reports an active timer through UpdateUITimer.
        while(true)
        {
            // End stays true unless some collection's UpdateUITimer returns true, so an idle set
            // stops the loop on its first pass.
            bool End = true;

            for (ushort i = 0; i < (ushort)m_Collections.Length; ++i)
            {
                if (Global.TerritoryMgr.Get(i) != null && Global.TerritoryMgr.Get(i).Value.State == 1)
                {
                    if(m_Collections[i].UpdateUITimer())
                        End = false;
                }
            }

            if (End == true)
                break;

            yield return 0;
        }

        // Cleared on a natural end so CheckTimer can start the coroutine again later.
        m_CoUpdateCollection = false;
    }

    // 지역 선택 시스템 초기화 시간 코루틴
    IEnumerator Co_UpdateTerritoryInitTime(int iInitTime)
    {
        int iTerritoryInitTime = iInitTime;
        // Together these bound a rotating interface text id: the waiting label shows 4401, 4402
        // and so on up to 4406, one per second, then wraps back to 4401.
        uint iWaitStateCntMax = 4406;
        uint ibWaitStateCnt = 4401;
		
		// A single WaitForSeconds instance is reused for every pass of the loop.
		WaitForSeconds Wait = new WaitForSeconds(1);

        while (true)
        {
            if (iTerritoryInitTime > 0)  // 초기화 이전
            {
                if (m_UpdateInitTimeLabel.gameObject.activeSelf == false)
                    m_UpdateInitTimeLabel.gameObject.SetActive(true);
                if (m_UpdateStateInitWaitLabel.gameObject.activeSelf == true)
                    m_UpdateStateInitWaitLabel.gameObject.SetActive(false);
                if (m_InitWaitCircle.gameObject.activeSelf == true)
                    m_InitWaitCircle.gameObject.SetActive(false);

                // Hours, Minutes and Seconds are the components of the span, so 3725 seconds shows
                // as 01:02:05.
                TimeSpan temp = TimeSpan.FromSeconds(iTerritoryInitTime);
                int h = temp.Hours;
                int m = temp.Minutes;
                int s = temp.Seconds;

                m_UpdateInitTimeLabel.text = string.Format(@"{0}  {1:00}:{2:00}:{3:00}", IGlobal.DataMgr.GetInterFaceText(4400U), h, m, s);
                // Counts down once per second; when it reaches 0, the next pass switches to the
                // waiting display.
                iTerritoryInitTime--;
            }
            else // 초기화 완료
            {
                if (m_UpdateInitTimeLabel.gameObject.activeSelf == true)
                    m_UpdateInitTimeLabel.gameObject.SetActive(false);
                if (m_UpdateStateInitWaitLabel.gameObject.activeSelf == false)
                    m_UpdateStateInitWaitLabel.gameObject.SetActive(true);
                // The spinner tween is reset and played only when it is first shown, not again
                // every second.
                if (m_InitWaitCircle.gameObject.activeSelf == false)
                {
                    m_InitWaitCircle.gameObject.SetActive(true);
                    m_InitWaitCircle.enabled = true;
                    m_InitWaitCircle.ResetToBeginning();
                    m_InitWaitCircle.PlayForward();
                }

                m_UpdateStateInitWaitLabel.text = IGlobal.DataMgr.GetInterFaceText(ibWaitStateCnt);            
                if (iWaitStateCntMax <= ibWaitStateCnt)
                {
                    ibWaitStateCnt = 4401;
                }
                else
                {
                    ibWaitStateCnt++;
                }
            }

            // The loop never ends by itself. It stops only through StopCoroutine in OnActive or
            // SetTerritoryInitTime.
            yield return Wait;
        }
    }
    #endregion

    /// <summary>
    /// Keeps the popup so OnActive can close it. When the popup finishes, the callback drops the
    /// reference and, for booty rewards, updates the inventory slot with RewardId and RewardAmount.
    /// </summary>
    public void CreateRewardEffect(byte GreatSuccess, ushort RewardType, ushort RewardId, uint RewardAmount)
    {
        m_EffectPopup = Global.WindowMgr.CreateWindowEffectConsign(GreatSuccess, RewardType, RewardId, RewardAmount, delegate()
        {
            m_EffectPopup = null;
            if (RewardType == (ushort)EPROPERTY_TYPE.BOJTY)
            {
                UpdateUIInventory(RewardId, RewardAmount);
            }
        });
    }

    public override void OnHeroMenuBack(CHeroMenuWindow HeroMenuWindow, EHEROMENUWIN_TYPE BeforType)
    {
        if (HeroMenuWindow.IsActive() == false)
            return;

        // With the detail panel open, back closes it and pushes Territory onto the back stack so
        // the hero menu stays on this window; otherwise the hero menu returns to its main view.
        if (m_UIObjInfomation.activeSelf)
        {
            OnMapClick();
            HeroMenuWindow.PushBeforStack(EHEROMENUWIN_TYPE.Territory);
        }
        else
        {
            HeroMenuWindow.OnShowMain();
        }
    }

	public void OnUpGrade()
	{
		// The request is sent only when the territory net lock is free, but the detail panel
		// closes either way.
		if (!Global.NetworkMgr.IsNetLock(ENET_LOCK.TERRITORY))
		{
			Global.NetworkMgr.ReqUpGradeTerritory((ushort)m_SelectTerritory);
		}
	    OnMapClick();
	}

    public void OnProduc()
    {
        var TerritoryServerData = Global.TerritoryMgr.Get((ushort)m_SelectTerritory);
        if (TerritoryServerData == null)
            return;

        // An unowned territory at grade 0 cannot produce, so the method returns without a message.
        if (TerritoryServerData.Value.Grade == 0)
            return;

        var TerritoryClientData = IGlobal.DataMgr.GetTerritoryList(TerritoryServerData.Value.Type, TerritoryServerData.Value.Grade);
        if (TerritoryClientData == null)
            return;

        // A Count at or over the current grade's YieldCount shows a message and stops before any
        // cost check.
        if (TerritoryServerData.Value.Count >= TerritoryClientData.Value.YieldCount)
        {
            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(7400), EMSG_BOX_STYLE.OK, this, null);
            return;
        }

        // Cost is checked only when Price is positive. Messages show the shortfall: a price of 100
        // with 30 owned reports 70.
        if (0 < TerritoryClientData.Value.Price)
        {
            switch ((EPROPERTY_TYPE)TerritoryClientData.Value.PriceType)
            {
                case EPROPERTY_TYPE.BOJTY:
                    var booty = IGlobal.DataMgr.GetBootyDef(TerritoryClientData.Value.PriceId);
                    if (booty == null)
                    {
                        Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(410), EMSG_BOX_STYLE.OK, this);
                        return;
                    }
                    // When the hero holds none of the price booty, the message reports the whole
                    // price as missing.
                    CBooty data = Global.BootyMgr.GetBooty(TerritoryClientData.Value.PriceId);
                    if (data == null)
                    {
                        Global.WindowMgr.CreateMsgBox(string.Format(IGlobal.DataMgr.GetInterFaceText(7007), IGlobal.DataMgr.GetNameText(booty.Value.NameId), TerritoryClientData.Value.Price), EMSG_BOX_STYLE.OK, this);
                        return;
                    }
                    if (data.GetAmount() < TerritoryClientData.Value.Price)
                    {
                        Global.WindowMgr.CreateMsgBox(string.Format(IGlobal.DataMgr.GetInterFaceText(7007), IGlobal.DataMgr.GetNameText(booty.Value.NameId), TerritoryClientData.Value.Price - data.GetAmount()), EMSG_BOX_STYLE.OK, this);
                        return;
                    }
                    break;
                case EPROPERTY_TYPE.POINT:
                    var point = IGlobal.DataMgr.GetPointDef((EPOINT_TYPE)TerritoryClientData.Value.PriceId);
                    if (point == null)
                    {
                        Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(410), EMSG_BOX_STYLE.OK, this);
                        return;
                    }

                    if (Global.HERO.Money.GetCurrency((EPOINT_TYPE)TerritoryClientData.Value.PriceId) < TerritoryClientData.Value.Price)
                    {
                        Global.WindowMgr.CreateMsgBox(string.Format(IGlobal.DataMgr.GetInterFaceText(7007), IGlobal.DataMgr.GetGameText(point.Value.NameId), TerritoryClientData.Value.Price - Global.HERO.Money.GetCurrency((EPOINT_TYPE)TerritoryClientData.Value.PriceId)), EMSG_BOX_STYLE.OK, this);
                        return;
                    }
                    break;
                default:
                    break;
            }
        }

		// The lock rule matches OnUpGrade. The panel closes after a passed check, whether or not
		// the request was sent; a failed check returns earlier and leaves the panel open.
		if (!Global.NetworkMgr.IsNetLock(ENET_LOCK.TERRITORY))
		{
			Global.NetworkMgr.ReqTerritory((ushort)m_SelectTerritory);
		}
	    OnMapClick();
	}

    /// <summary>
    /// ETERRITORY_TYPE.MAX is the no-selection value, and the map button is disabled until
    /// ShowTerritoryInfo enables it again.
    /// </summary>
    public void OnMapClick()
    {
        m_UIObjInfomation.SetActive(false);
        m_MapBtn.isEnabled = false;

        m_SelectTerritory = ETERRITORY_TYPE.MAX;
    }
    #region IconCallbackFunctions

    /// <summary>
    /// Wired to the material icons by InitWindow; the tooltip is shown only when the current
    /// selection has server data.
    /// </summary>
    public void OnMaterialClick(CBaseIcon Icon)
    {
        var TerritoryServerData = Global.TerritoryMgr.Get((ushort)m_SelectTerritory);
        if (TerritoryServerData != null)
        {
            // Data is set by SetMaterial. The nullable cast yields null for any other value, so an
            // unset icon does nothing.
            var MaterialData = Icon.Data as STerritoryMaterialList?;
            if (MaterialData == null)
                return;
            ShowInformationToolTip(MaterialData.Value.Type, MaterialData.Value.Id);
        }
    }

    public void OnCreateCostClick(CBaseIcon Icon)
    {
        var TerritoryServerData = Global.TerritoryMgr.Get((ushort)m_SelectTerritory);
        if (TerritoryServerData != null)
        {
            var TerritoryClientData = Icon.Data as STerritoryDef?;
            if (TerritoryClientData == null)
                return;
            ShowInformationToolTip(TerritoryClientData.Value.PriceType, TerritoryClientData.Value.PriceId);
        }
    }

    public void OnRewardClick(CBaseIcon Icon)
    {
        var TerritoryServerData = Global.TerritoryMgr.Get((ushort)m_SelectTerritory);
        if (TerritoryServerData != null)
        {
            // Reads the reward icon's Data set by SetReward, not the Data of the clicked icon
            // passed in.
            var RewardInfo = m_RewardIcon.Data as STerritoryRewardList?;
            if (RewardInfo == null)
                return;
            ShowInformationToolTip(RewardInfo.Value.Type, RewardInfo.Value.Id);
        }
    }

    // 아이디 타입을 기반으로 정보창 생성
    private void ShowInformationToolTip(ushort Type, ushort Id)
    {
        // Booty and item ids are looked up first and skipped when their definition is missing;
        // point ids go straight to CCurrencyManager.
        switch ((EPROPERTY_TYPE)Type)
        {
            case EPROPERTY_TYPE.BOJTY:
                var booty = IGlobal.DataMgr.GetBootyDef(Id);
                if (booty != null)
                {
                    Global.BootyMgr.ShowToolTip(booty);
                }
                break;
            case EPROPERTY_TYPE.ITEM:
                var item = IGlobal.DataMgr.GetItemDef(Id);
                if (item != null)
                {                    
                    Global.ItemMgr.ShowSimpleToolTip(item);
                }
                break;
            case EPROPERTY_TYPE.POINT:
                CCurrencyManager.ShowToolTip((EPOINT_TYPE)Id);
                break;
            default:
                break;
        }
    }

    #endregion

    #region Guide
    public void EnableGuide(EGUIDE_STEP step, MonoBehaviour target, string FunctionName, out GameObject go, out UIWidget widget)
    {
        widget = null; go = null;  
        Debug.LogError("Astra Guide Out of Range..." + step.ToString());
    }

    public void DisableGuide(EGUIDE_STEP curStep)
    {
    }

    private UIButton FindButton(string childName)
    {
        var main = transform.Find(childName);
        if (main == null)
        {
            Debug.LogError("FindChild() == null");
            return null;
        }

        var mapBtn = main.GetComponent<UIButton>();

        return mapBtn;
    }
    private UIButton FindButton(string childName, out UIWidget widget, EGUIDE_STEP curStep)
    {
        widget = null; // 값 초기화
        var main = transform.Find(childName);
        if (main == null)
        {
            Debug.LogError("FindChild() == null");
            return null;
        }

        Debug.LogError("FindChild() == null");
        return null;
    }
    #endregion
}
