/*
 * Runs the wing window, which has a wing-growth tab and a costume tab, reading and previewing the
 * hero's wing state held in Global.HERO.Wing. m_WingTab picks the branch taken by the tab, widget,
 * grid and equip-button code. Switching tabs or activating the window clears the preview fields,
 * rebuilds the UI and re-dresses the view model. Growth buttons confirm costs and send
 * ReqGrowingUpWing with LockESC set. SetSliderExp then animates the experience bar, optionally
 * blocking all UI during a level-up effect. That block, and LockESC, are released by the slider
 * coroutine, the effect's end callback, or OnDestroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CWingWindow : CWindow
{
	public Transform	m_CellSelector;
	public Transform	m_EquipSelector ;
	public Transform	m_EquipDefSelector ;
	
	public UI2DSprite	m_sprMaterial	 ;
	public UILabel		m_MaterialCount ;
	public UISlider     m_SliderExp     ;
    public UI2DSprite   m_SliderFore    ;
    public UI2DSprite   m_SliderBack    ;
	public UILabel		m_LabelCost ;
	public UILabel		m_LabelBtnEquip ;

	public GameObject	m_SelectCostumeUI ;
	public GameObject	m_GrowingUpUI;
    public GameObject   m_GrowingUpOnOffUI;
    public GameObject   m_MaxGradeUI;

	public UIButton		m_BtnEquip ;

	/// <summary>
	/// Holds the button's original normalSprite, captured in InitWindow; UpdateUIEquip swaps
	/// between this and the unequip sprite by wing state.
	/// </summary>
	string				m_BtnEquipSpriteName;

	/// <summary>
	/// Holds the button's disabledSprite, used as the normal sprite while the wing is ON so the
	/// button reads as unequip.
	/// </summary>
	private string		m_BtnUnEquipSpriteName;

	public UIReuseGrid	m_SelectWingGird;
	public UIReuseGrid	m_WingAbilityGrid;

		
	public UILabel      m_LabelWingGrade ;

	public CButtonControl   m_TabWing;
	public CButtonControl   m_TabCostume;

	public TweenColor m_HelpBtn;
	public GameObject m_HelpPanel;

    public GameObject m_WingEff;

	//--------------------------------------------------

	private EWING_TAB_KIND				m_WingTab ;
	/// <summary>
	/// Snapshot of the ability cells from the previous UpdateWingInfo; IsChangeValueAbility and
	/// IsNewAbility compare the next rebuild against it to choose highlighted rows.
	/// </summary>
	private List<IReuseCellData>		m_ListWingAbility ;
	/// <summary>
	/// Built lazily the first time the costume tab is shown and then reused. Its indices are the
	/// positions InitPosition and UpdateCostumeUI pass to the grid.
	/// </summary>
	private List<IReuseCellData>		m_ListCostume ;

    /// <summary>
    /// True while a level-up has called UIEventBlockAll(true); the effect end callback or OnDestroy
    /// resets it and unblocks.
    /// </summary>
    private bool m_UIPause = false;
    /// <summary>
    /// Set when a costume other than the equipped one is previewed, so OnDestroy asks the hero menu
    /// to refresh its equipment model.
    /// </summary>
    private bool m_bChangeData = false;

    /// <summary>
    /// Slider animation state shared with Co_UpdateSlider: the maximum is the divisor, the end is
    /// the clamp target, and the current value advances each frame.
    /// </summary>
    private float m_UpdateWingExpMax = 0.0f;
    private float m_UpdateWingExpEnd = 0.0f;
    private float m_UpdateWingExp = 0.0f;

    public EWING_TAB_KIND WingTab { get { return m_WingTab; } }

	protected override void InitWindow()
	{
		// Both names are read before UpdateUIEquip ever reassigns normalSprite, so the original
		// equip sprite is not lost.
		m_BtnUnEquipSpriteName = m_BtnEquip.disabledSprite;
		m_BtnEquipSpriteName = m_BtnEquip.normalSprite;

        Global.HERO.Wing.m_PreviewWingGrade = 0;
        Global.HERO.Wing.m_PreviewCostumeID = 0;
		
		m_WingAbilityGrid.InitData() ;
		
		// Created once; UpdateWingInfo clears and refills this same list on each rebuild.
		if (m_ListWingAbility == null)
			m_ListWingAbility = new List<IReuseCellData>() ;
	}

	public override void OnActive( bool bActive ) 
	{
        // Previews are cleared on both activation and deactivation, so a reopened window never
        // starts from a stale preview.
        if (Global.HERO != null)
        {
            Global.HERO.Wing.m_PreviewCostumeID = 0;
            Global.HERO.Wing.m_PreviewWingGrade = 0;
        }

        if (bActive)
        {
            Global.NoticeMgr.DeleteNoticeAlarm(ENoticeAlarmType.AP_PRESENT, ENoticeAlarmSubType.AP_PRESENT_WING_REGISTER_POINT, true);
            Global.NoticeMgr.DeleteNoticeAlarm(ENoticeAlarmType.AP_PRESENT, ENoticeAlarmSubType.AP_PRESENT_WING_SUBEQUIP_REGISTER_POINT, true);

            // Once the wing advice has been seen, the help tween is collapsed onto its start value
            // so it stops pulsing; otherwise it replays from the beginning.
            if (!Global.GameMgr.m_AdviceData.IsFirst(CAdviceData.EADVICE_NAME.EADVICE_NAME_WING))
            {
                m_HelpBtn.to = m_HelpBtn.from;
                m_HelpBtn.value = m_HelpBtn.from;
            }
            else
            {
                m_HelpBtn.ResetToBeginning();
                m_HelpBtn.PlayForward();
            }

            // UpdateUITab(true) builds the ability rows without highlights before InitWidget(true)
            // fills the material and experience widgets, then the model is redressed.
            UpdateUITab(true);
            InitWidget(true);
            UpdateEquipModel();

            // Hides a sparkle left from an earlier visit and stops its timer by name, matching how
            // SetWingEff started it.
            if (m_WingEff.activeSelf)
            {
                m_WingEff.gameObject.SetActive(false);
                StopCoroutine("Co_SetWingEff");
            }
        }
        else
        {
            // On deactivation the view model is returned to the hero's real wing and costume.
            EndWing();
        }
	}

    protected override void Start()
    {
        UpdateDataCell();
    }

    public void OnDestroy()
    {
        // Only a costume preview that differed from the equipped one makes the hero menu reload
        // its equipment model.
        if (m_bChangeData)
        {
            CHeroMenuWindow Window = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
            if (Window != null)
                Window.UpdateModelViewEquipmentREF();
        }

        // Lifts the global input block if the window closes before the level-up effect's end
        // callback has run.
        if (m_UIPause)
        {
            m_UIPause = false;
            Global.WindowMgr.UIEventBlockAll(false);
        }

        // Cleared unconditionally because growth requests set it and only the animation or effect
        // paths clear it.
        Global.GameMgr.LockESC = false;
    }

	private void InitWidget(bool First = false)
	{
        // Wing tab: the growth panel is always shown, and at max grade its controls are swapped
        // for the max-grade panel. Material and experience are refreshed only when First is true.
        // Costume tab: growth panels are hidden and the equip button is shown only while a costume
        // is previewed (nonzero preview ID).
        if (Global.HERO == null)
            return;

		if ( m_WingTab == EWING_TAB_KIND.Wing )
		{
            if (Global.HERO.Wing.IsGrowingUpMax())
            {
                m_GrowingUpUI.SetActive(true);
                m_GrowingUpOnOffUI.SetActive(false); 
                m_MaxGradeUI.SetActive(true);
            }
            else
            {
                m_GrowingUpUI.SetActive(true);
                m_MaxGradeUI.SetActive(false);

                if (First)
                {
                    UpdateUIGrowingUp(Global.HERO.Wing.m_WingDef.Value.MaterialItemId);
                    UpdateUIExp();
                }
            }
		}
		else
		{
			m_GrowingUpUI.SetActive( false );
			m_MaxGradeUI.SetActive( false );
		    
            if( Global.HERO.Wing.m_PreviewCostumeID == 0 )
            {
                if (m_BtnEquip.gameObject.activeSelf)
					m_BtnEquip.gameObject.SetActive(false);
			}
            else	
			{
				if(!m_BtnEquip.gameObject.activeSelf)
					m_BtnEquip.gameObject.SetActive(true);
			}
		}
	}

	public void UpdateDataCell()
	{
		// The wing tab only hides the costume selector. The costume tab fills the grid, refreshes
		// every cell and scrolls to the equipped costume.
		switch ( m_WingTab )
		{
		case EWING_TAB_KIND.Wing:
			m_SelectCostumeUI.SetActive( false );
			break;
		case EWING_TAB_KIND.Costume:
			{
				if ( m_ListCostume == null )
				{
					m_ListCostume = new List<IReuseCellData>() ;
					
					// Walks the whole booty table, so list order follows the dictionary's
					// enumeration order. Only WING-type entries with a definition and a nonzero
					// Price become slots.
					Dictionary<ushort, SBootyDEF>.Enumerator  iter = IGlobal.DataMgr.GetBootyDef().GetEnumerator() ;
					while ( iter.MoveNext() )
					{
						if(iter.Current.Value.Type == (int)BootyType.WING)
						{
							CWingCostumeSlotData WingData = new CWingCostumeSlotData() ;
							WingData.m_CosId = iter.Current.Key ;
							WingData.m_WingData = IGlobal.DataMgr.GetBootyDef(iter.Current.Key) ;
							if( WingData.m_WingData != null )
							{
                                if( WingData.m_WingData.Value.Price != 0)
                                    m_ListCostume.Add( WingData ) ;
							}
						}
					}
				}
				
				m_SelectCostumeUI.SetActive( true );
				m_SelectWingGird.ChangeItem( m_ListCostume ) ;
				m_SelectWingGird.InitData() ;
				m_SelectWingGird.UpdateAllCellData() ;
				InitPosition();
			}
			break;
		}
	}

	public  void InitPosition()
	{
		// Does nothing until the grid has been initialised, which UpdateDataCell does just before
		// calling here.
		if ( m_SelectWingGird.IsInit() == false )
			return ;

		switch ( m_WingTab )
		{
		case EWING_TAB_KIND.Wing:
			break;
		case EWING_TAB_KIND.Costume:
            if (Global.HERO.Wing.IsCostume == true)
            {
                // Scrolls so the equipped costume has one cell before it. Example: found at index
                // 5 → SetPostion(4); at index 0 or 1 → SetPostion(0). If the ID is not in the
                // list, the position is left unchanged.
                ushort costumeId = Global.HERO.Wing.CostumeID;
                for (int i = 0; i < m_ListCostume.Count; i++)
                {
                    CWingCostumeSlotData temp = m_ListCostume[i] as CWingCostumeSlotData;
                    if (temp.m_CosId == costumeId)
                    {
                        if (i < 2)
                        {
                            m_SelectWingGird.SetPostion(0);
                        }
                        else
                            m_SelectWingGird.SetPostion(i - 1);

                        break;
                    }						
                }
            }
            else
                m_SelectWingGird.SetPostion(0);
			break;
		default:
			Debug.LogError("Out of Range");
			return ;
		}
	}
	
	public void OnBtnGrowingUp()
	{
        // Material path: with the item and an affordable price, sends ReqGrowingUpWing(0, 1);
        // without the price, shows text 4141. Without the material, it confirms a paid growth and
        // sends ReqGrowingUpWing(1, 1).
        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.WING))
            return;

        if (Global.HERO.Wing.IsGrowingUpItem())
		{
			if (Global.HERO.Wing.IsGrowingUpPrice())
			{
                // The material stack is looked up in the inventory as a last check before the
                // request is sent.
                CItem item = Global.ItemMgr.Find_Inven_DefID(Global.HERO.Wing.m_WingDef.Value.MaterialItemId);
				if (item != null)
				{
					// ESC stays locked from here until Co_UpdateSlider, the level-up effect
					// callback or OnDestroy clears it.
					Global.GameMgr.LockESC = true;
					Global.NetworkMgr.ReqGrowingUpWing(0, 1);
				}
				else
				{
					Debug.LogError("item == null");
				}
			}
			else
			{
				Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(4141), EMSG_BOX_STYLE.E_STYLE_OKCANCEL, this);
			}
		}
		else
		{
            EPOINT_TYPE PointType = (EPOINT_TYPE)Global.HERO.Wing.m_WingDef.Value.PriceType;
            long price = Global.HERO.Wing.m_WingDef.Value.Price;
            EPOINT_TYPE PointTypeEx = (EPOINT_TYPE)Global.HERO.Wing.m_WingDef.Value.PriceTypeEx;
            long priceEx = Global.HERO.Wing.m_WingDef.Value.PriceEx;

            // Template 7010 receives the count (always 1 here), the secondary currency name and
            // price, then the main currency name and price.
            string szMsg = string.Format(IGlobal.DataMgr.GetInterFaceText(7010), 1,
                                                  CCurrencyManager.GetPointName(PointTypeEx), priceEx,
                                                  CCurrencyManager.GetPointName(PointType), price);
				
			Global.WindowMgr.CreateMsgBox( szMsg, EMSG_BOX_STYLE.E_STYLE_YESNO, this, delegate(bool bResult) 
                                                        {
                                                            if (bResult)
                                                            {
                                                                // Affordability is checked again inside the callback
                                                                // because the dialog is answered later. A short main
                                                                // currency shows 408 and a short secondary currency
                                                                // shows 409.
                                                                if (!Global.HERO.Wing.IsGrowingUpPrice())
                                                                {
                                                                    Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(408), EMSG_BOX_STYLE.E_STYLE_OKCANCEL, this);
                                                                }
                                                                else if (!Global.HERO.Wing.IsGrowingUpPriceEX())
                                                                {
                                                                    Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(409), EMSG_BOX_STYLE.E_STYLE_OKCANCEL, this);
                                                                }
                                                                else
                                                                {
                                                                    Global.GameMgr.LockESC = true;
                                                                    Global.NetworkMgr.ReqGrowingUpWing(1, 1);
                                                                }
                                                            }
                                                        });
		}
	}

    public void OnBtnConsecutivelyGrowingUp()
    {
        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.WING))
            return;

        // Uses the precomputed bulk-growth summary. A gold secondary currency takes the first
        // branch, which confirms with template 7009 and sends type 0. Every other case takes the
        // paid branch with type 1.
        SGrowingUpMaxInfo Info = Global.HERO.Wing.GetGrowingUpMaxInformation();

        if (Info.UsePointTypeEx == EPOINT_TYPE.E_POINT_GOLD)
        {
            // A zero UsePrice is treated as not affordable and shows message 408 instead of a
            // confirmation.
            if (Info.UsePrice == 0)
            {
                Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(408), EMSG_BOX_STYLE.E_STYLE_OKCANCEL, this);
            }
            else
            {
                string szMsg = string.Format(IGlobal.DataMgr.GetInterFaceText(7009), Info.RecursiveCnt,
                                                      CCurrencyManager.GetPointName(Info.UsePointType), Info.UsePrice);

                Global.WindowMgr.CreateMsgBox(szMsg, EMSG_BOX_STYLE.E_STYLE_YESNO, this, delegate(bool bResult)
                {
                    if (bResult)
                    {
                        Global.GameMgr.LockESC = true;
                        Global.NetworkMgr.ReqGrowingUpWing(0, Info.RecursiveCnt);
                    }
                });
            }

            return;
        }

        if (Info.UsePrice == 0)
        {
            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(408), EMSG_BOX_STYLE.E_STYLE_OKCANCEL, this);
            return;
        }

        // This local only feeds the message text, where a zero count is shown as 1; the request
        // further down sends Info.RecursiveCnt.
        ushort RecursiveCnt = Info.RecursiveCnt;
        if (Info.RecursiveCnt == 0)
            RecursiveCnt = 1;

        EPOINT_TYPE PointType = Info.UsePointType;
        long price = Info.UsePrice;
        EPOINT_TYPE PointTypeEx = Info.UsePointTypeEx;
        long priceEx = Info.UsePriceEx;

        string szMsgbox = string.Format(IGlobal.DataMgr.GetInterFaceText(7010), RecursiveCnt, 
                                              CCurrencyManager.GetPointName(PointTypeEx), priceEx, 
                                              CCurrencyManager.GetPointName(PointType), price);

        Global.WindowMgr.CreateMsgBox(szMsgbox, EMSG_BOX_STYLE.E_STYLE_YESNO, this, delegate(bool bResult)
        {
            if (bResult)
            {
                // Balances are read at confirmation time and compared with the prices captured
                // before the dialog opened.
                if (Global.HERO.Money.GetCurrency(PointType) < price)
                {
                    Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(408), EMSG_BOX_STYLE.E_STYLE_OKCANCEL, this);
                    return;
                }

                if (Global.HERO.Money.GetCurrency(PointTypeEx) < priceEx)
                {
                    Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(409), EMSG_BOX_STYLE.E_STYLE_OKCANCEL, this);
                    return;
                }

                Global.GameMgr.LockESC = true;
                Global.NetworkMgr.ReqGrowingUpWing(1, Info.RecursiveCnt);
            }
        });
    }

	public void OnBtnEquip()
	{
        // Guards run in order: any network lock, a transformed hero (notice 7015), then a pending
        // wing load on either the hero or the view model.
        if (Global.NetworkMgr.IsNetLock())
            return;

		if (Global.HERO.ObjectState.IsTransform == true)
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(7015));
			return ;
		}

        if (Global.HERO.Wing.IsEquipLoadingLock)
            return ;

        if (Global.ViewCharacter.Model.Wing.IsEquipLoadingLock)
            return ;

		switch ( m_WingTab )
		{
		case EWING_TAB_KIND.Wing:
            {
                if (Global.HERO.Wing.State == EWING_STATE.ON)
                {
                    // When turning the wing OFF, an active costume is first reset with
                    // ReqChangeWingCostume(0), and then the OFF request follows.
                    if (Global.HERO.Wing.IsCostume)
                    {
                        Global.NetworkMgr.ReqChangeWingCostume(0);
                    }

                    Global.NetworkMgr.ReqEquipWing((int)EWING_BUTTON_STATE.OFF);
                }
                else
                {
                    Global.NetworkMgr.ReqEquipWing((int)EWING_BUTTON_STATE.ON);
                }
                break;
            }

		// The costume tab sends nothing from this button.
		case EWING_TAB_KIND.Costume:
			break;
		}
	}

	public void OnTabWing()
	{
		// Re-selecting the current tab is a no-op. Otherwise previews are cleared before the tab
		// changes, so UpdateEquipModel below shows real state. InitWidget runs without First here,
		// so the material and experience widgets keep their last values.
		if ( m_WingTab == EWING_TAB_KIND.Wing )
			return ;

        Global.HERO.Wing.m_PreviewCostumeID = 0;
        Global.HERO.Wing.m_PreviewWingGrade = 0;

        m_WingTab = EWING_TAB_KIND.Wing;
        UpdateUITab();

        InitWidget();
        UpdateDataCell();

        UpdateEquipModel();
	}

	public void OnTabCostume()
	{
		// Mirrors OnTabWing for the costume tab: previews are cleared, the tab is switched, then
		// the tab visuals, widgets, grid and model are rebuilt in that order.
		if ( m_WingTab == EWING_TAB_KIND.Costume )
			return ;

        Global.HERO.Wing.m_PreviewCostumeID = 0;
        Global.HERO.Wing.m_PreviewWingGrade = 0;

        m_WingTab = EWING_TAB_KIND.Costume;
        UpdateUITab();

        InitWidget();
        UpdateDataCell();

        UpdateEquipModel();
	}

    public void UpdateEquipModel()
    {
        // The wing tab shows the current grade with costume 0, i.e. the plain wing. The costume
        // tab shows the same grade dressed in the equipped CostumeID.
        if (m_WingTab == EWING_TAB_KIND.Wing)
        {
            Global.ViewCharacter.AddWing(Global.HERO.Wing.State, Global.HERO.Wing.m_WingDef.Value.Grade, 0, true);
        }
        else
        {
            Global.ViewCharacter.AddWing(Global.HERO.Wing.State, Global.HERO.Wing.m_WingDef.Value.Grade, Global.HERO.Wing.CostumeID, true);
        }
    }

    private void EndWing()
    {
        // Skips everything when no view model exists. Otherwise it resets the model's wing costume
        // to its own CostumeID and rebuilds the wing from the hero's real state.
        if (Global.ViewCharacter.Model == null)
            return;

        Global.ViewCharacter.Model.Wing.RemoveCostumeID();
        Global.ViewCharacter.Model.Wing.EquipCostume(Global.ViewCharacter.Model.Wing.CostumeID, true, true);

        if (Global.HERO != null)
        {
            Global.ViewCharacter.AddWing(Global.HERO.Wing.State, Global.HERO.Wing.m_WingDef.Value.Grade, Global.HERO.Wing.CostumeID, true);
        }
    }

	public void OnBtnMaterialIcon()
	{
        // Returns when the wing has no definition; otherwise it shows the tooltip for the material
        // item of the current grade.
        if (Global.HERO.Wing.m_WingDef == null)
            return;

        Global.ItemMgr.ShowSimpleToolTip(IGlobal.DataMgr.GetItemDef(Global.HERO.Wing.m_WingDef.Value.MaterialItemId), false);
	}

	private	void		UpdateUITab(bool bFirst = false)
	{
		// The active tab gets the normal color and the other tab the disabled color. Each branch
		// hides the selector belonging to the other tab, and UpdateUIEquip always runs last.
		if ( m_WingTab == EWING_TAB_KIND.Costume )
		{
			m_TabWing.SetDisabledColor ( true );
			m_TabCostume.SetDisabledColor ( false );

			if ( m_EquipDefSelector.gameObject.activeSelf == true )
				m_EquipDefSelector.gameObject.SetActive( false );
		}
		else
		{
			m_TabWing.SetDisabledColor ( false );
			m_TabCostume.SetDisabledColor ( true );

			if ( m_EquipSelector.gameObject.activeSelf == true )
				m_EquipSelector.gameObject.SetActive( false );

            // Ability rows are rebuilt before the slider sprites and grade label; bFirst
            // suppresses row highlights.
            UpdateWingInfo(bFirst);
            SetSilderImage();

            uint CurExp = Global.HERO.Wing.CurExp;
            uint MaxExp = Global.HERO.Wing.m_WingDef.Value.Exp;
			// Template 423 gets grade, current experience and the experience needed for this
			// grade; UpdateWingInfo writes the same text.
			m_LabelWingGrade.text = string.Format(IGlobal.DataMgr.GetInterFaceText(423), Global.HERO.Wing.m_WingDef.Value.Grade, CurExp, MaxExp);
		}

        UpdateUIEquip();
	}

    public void UpdateWingInfo(bool bFirst = false)
    {
        // Compares the current grade at its current experience with the next grade at zero
        // experience. At max grade, the next data is the current data, so both columns match.
        m_WingAbilityGrid.ClearItem();

        SWingAbility? CWingData = IGlobal.DataMgr.GetWingAbility(Global.HERO.Wing.m_WingDef.Value.Grade, Global.HERO.Wing.CurExp);
        SWingAbility? NextWingData = null;

        if (Global.HERO.Wing.m_WingDef.Value.Grade == IGlobal.DataMgr.GetWingGradeMax())
        {
            NextWingData = CWingData;
        }
        else
        {
            NextWingData = IGlobal.DataMgr.GetWingAbility((ushort)(Global.HERO.Wing.m_WingDef.Value.Grade + 1), 0); ;
        }       

        uint CurExp = Global.HERO.Wing.CurExp;
        uint MaxExp = Global.HERO.Wing.m_WingDef.Value.Exp;

        m_LabelWingGrade.text = string.Format(IGlobal.DataMgr.GetInterFaceText(423), Global.HERO.Wing.m_WingDef.Value.Grade, CurExp, MaxExp);

        if (CWingData != null && NextWingData != null)
        {
            Dictionary<EITEMABILITY_TYPE, float> CurWingAbilityTemp = IGlobal.DataMgr.GetItemAbilitybyDic(CWingData.Value.AbilityId);
            Dictionary<EITEMABILITY_TYPE, float> NextWingDataTemp = IGlobal.DataMgr.GetItemAbilitybyDic(NextWingData.Value.AbilityId);

            if (CurWingAbilityTemp != null && NextWingDataTemp != null)
            {
                // Walks every ability index below EITEMABILITY_MAXCOUNT and assumes both
                // dictionaries hold each of those keys, since the indexer throws on a missing one.
                for (int i = 0; i < (int)EITEMABILITY_TYPE.EITEMABILITY_MAXCOUNT; ++i)
                {
                    float AbilityValue = CurWingAbilityTemp[(EITEMABILITY_TYPE)i];
                    float NextAbilityValue = NextWingDataTemp[(EITEMABILITY_TYPE)i];

                    // Abilities that are zero both now and at the next grade get no row.
                    if (AbilityValue == 0 && NextAbilityValue == 0)
                        continue;

                    // Each ability type has a scale in interface text 3500+i, parsed
                    // culture-invariantly, and a row template in 3600+i. Example: i = 2 uses texts
                    // 3502 and 3602, and both values are multiplied by that scale.
                    float vstratio = System.Convert.ToSingle(IGlobal.DataMgr.GetInterFaceText((uint)(3500 + i)), System.Globalization.CultureInfo.InvariantCulture);

                    CWingAbilityCellData WingAbilityCellData = new CWingAbilityCellData();
                    WingAbilityCellData.m_szAbility = string.Format(IGlobal.DataMgr.GetInterFaceText((uint)(3600 + i)), (AbilityValue * vstratio), (NextAbilityValue * vstratio));
                    WingAbilityCellData.m_AbilityType = (EITEMABILITY_TYPE)i;

                    // The first build highlights nothing. Later builds highlight a row whose text
                    // changed, or whose type was absent from the previous snapshot.
                    if (bFirst)
                    {
                        WingAbilityCellData.m_bEffect = false;
                    }
                    else
                    {
                        if (IsChangeValueAbility((EITEMABILITY_TYPE)i, WingAbilityCellData.m_szAbility) || IsNewAbility((EITEMABILITY_TYPE)i))
                            WingAbilityCellData.m_bEffect = true;
                        else
                            WingAbilityCellData.m_bEffect = false;
                    }

                    m_WingAbilityGrid.AddItem(WingAbilityCellData);
                }

                m_WingAbilityGrid.UpdateAllCellData();

                // The snapshot is retaken from the grid's cells after this rebuild, ready for the
                // next comparison.
                m_ListWingAbility.Clear();

                for (int i = 0; i < m_WingAbilityGrid.MaxCellData; ++i)
                {
                    IReuseCellData CellData = m_WingAbilityGrid.GetCellData(i);
                    m_ListWingAbility.Add(CellData);
                }
            }
        }
    }

    private bool IsChangeValueAbility(EITEMABILITY_TYPE eType, string szAbility)
    {
        // Returns true only when a previous row of the same type has different text; a type
        // missing from the snapshot yields false, and IsNewAbility covers that case.
        for (int i = 0; i < m_ListWingAbility.Count; ++i)
        {
            CWingAbilityCellData CellData = m_ListWingAbility[i] as CWingAbilityCellData;
            if (CellData.m_AbilityType == eType && szAbility != CellData.m_szAbility)
                return true;
        }

        return false;
    }

    private bool IsNewAbility(EITEMABILITY_TYPE eType)
    {
        // Returns true when no previous row has this ability type, including when the snapshot is
        // empty.
        for (int i = 0; i < m_ListWingAbility.Count; ++i)
        {
            CWingAbilityCellData CellData = m_ListWingAbility[i] as CWingAbilityCellData;
            if (CellData.m_AbilityType == eType)
                return false;
        }

        return true;
    }

    public void UpdateUIEquip()
	{
		// The costume tab hides the button. The wing tab shows it and clears any costume preview.
		// When the wing is ON, text 7004 pairs with the unequip sprite; otherwise text 7003 pairs
		// with the equip sprite.
		if ( m_WingTab == EWING_TAB_KIND.Costume )
        {
            m_BtnEquip.gameObject.SetActive(false);
        }
        else
        {
            m_BtnEquip.gameObject.SetActive(true);
        
            Global.HERO.Wing.m_PreviewCostumeID = 0;

            if (!m_BtnEquip.gameObject.activeSelf)
                m_BtnEquip.gameObject.SetActive(true);

            if (Global.HERO.Wing.State == EWING_STATE.ON)
            {
                m_LabelBtnEquip.text = IGlobal.DataMgr.GetInterFaceText(7004);
                m_BtnEquip.normalSprite = m_BtnUnEquipSpriteName;
            }
            else
            {
                m_LabelBtnEquip.text = IGlobal.DataMgr.GetInterFaceText(7003);
                m_BtnEquip.normalSprite = m_BtnEquipSpriteName;
            }
        }
	}

    public void SetSliderExp(bool LevelUp, float Exp, float EndExp, float ExpMax, float UpExp)
    {
        // Stores start, end and maximum for Co_UpdateSlider.
        m_UpdateWingExp = Exp;
        m_UpdateWingExpEnd = EndExp;
        m_UpdateWingExpMax = ExpMax;

        float IncreaseExp = 0.0f;

        // The speed is per second. A level-up covers UpExp in about 2 seconds, otherwise about 0.5
        // seconds. Example: UpExp 100 gives 50/s or 200/s.
        if (LevelUp)
            IncreaseExp = UpExp / 2.0f;
        else
            IncreaseExp = UpExp / 0.5f;

        // Stops any running slider or sparkle timer so only one Co_UpdateSlider advances the
        // shared experience fields.
        StopAllCoroutines();

        if (LevelUp)
        {
            m_UIPause = true;
            Global.WindowMgr.UIEventBlockAll(true);
        }

        StopCoroutine("Co_SetWingEff");
        m_WingEff.gameObject.SetActive(false);

        StartCoroutine(Co_UpdateSlider(LevelUp, IncreaseExp));
    }

    IEnumerator Co_UpdateSlider(bool LevelUp, float AddValue)
    {
        while (true)
        {
            // Each frame adds deltaTime × AddValue, clamps to the end and sets the slider to the
            // ratio. Example: 40 → 100 of 100 at 200/s and 0.016 s per frame is 3.2 per frame.
            m_UpdateWingExp += Time.deltaTime * AddValue;

            if (m_UpdateWingExp >= m_UpdateWingExpEnd)
                m_UpdateWingExp = m_UpdateWingExpEnd;

            m_SliderExp.value = (float)m_UpdateWingExp / (float)m_UpdateWingExpMax;

            if (m_UpdateWingExp >= m_UpdateWingExpEnd)
            {
                SetSilderImage();
                break;
            }

            yield return 0;
        }	

        // After a level-up, the slider is reset to the hero's real ratio and the effect plays,
        // which later releases the locks. A plain gain releases ESC right here. Both paths end
        // with the sparkle.
        if (LevelUp)
        {
            UpdateUIExp();
            EffectLevelUp();
        }
		else
		{
			Global.GameMgr.LockESC = false;
		}

        SetWingEff();
    }

    public void UpdateUIExp()
    {
        uint CurrentExp = Global.HERO.Wing.CurExp;
        uint MaxExp = Global.HERO.Wing.m_WingDef.Value.Exp;
        	
        // Uses the hero's live values. Example: CurExp 30 of Exp 120 gives 0.25.
        m_SliderExp.value = (float)CurrentExp / MaxExp;
    }

	private void EffectLevelUp()
	{
		// Loads effect 56 and attaches it at the view model's origin. When it ends, the effect is
		// released and the UI block and ESC lock are lifted. This whole callback acts only while
		// the hero menu window is active.
		Global.EffectMgr.CreateEffect(56, delegate(CEffect eff)
		{
			CHeroMenuWindow Window = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				
			if (Window != null)
			{
				Window.UpdateEquipment(true);

                if (eff != null)
                {
                    eff.transform.parent = Global.ViewCharacter.ModelUnit.UnitTransform;
                    eff.transform.localPosition = Vector3.zero;
                    eff.transform.localScale = Vector3.one;

                    eff.Play();
                    eff.SetEffectEndCallBack(delegate(System.Object CallBackRtn)
                    {
                        Global.EffectMgr.ReleaseEffect(56);

                        m_UIPause = false;
                        Global.WindowMgr.UIEventBlockAll(false);
                        Global.GameMgr.LockESC = false;
                    }, null);

                    IGlobal.SoundAction.PlaySFX(9022);
                }
                else
                    Debug.LogWarning("WingLevelUp err");
            }
		});

        // Runs straight after requesting the effect, without waiting for its callback.
        UpdateEquipModel();
	}

	public	void UpdateUIGrowingUp(ushort ItemId)
	{
        // Uses the given item ID, falling back to the current grade's material.
        SItemDEF? ItemData = IGlobal.DataMgr.GetItemDef(ItemId);
        if (ItemData == null)
            ItemData = IGlobal.DataMgr.GetItemDef(Global.HERO.Wing.m_WingDef.Value.MaterialItemId);
            if (ItemData == null)
		    return;

        uint ItemCount = Global.ItemMgr.GetItemCount_Inven(ItemData.Value.Id);

        // The material icon is set only while the sprite is empty, always from the wing's material
        // definition.
        if (m_sprMaterial.sprite2D == null)
        {
            SItemDEF? temItem = IGlobal.DataMgr.GetItemDef(Global.HERO.Wing.m_WingDef.Value.MaterialItemId) ;
            if (temItem != null)
                IGlobal.DataMgr.SetAtlasSprite2D(temItem.Value.IconId, m_sprMaterial, true) ;
        }

        // The label reads owned/required, e.g. "3/5". A zero count is written as a literal "0/". A
        // count equal to uint.MaxValue leaves the label unchanged.
        if (ItemCount == 0)
            m_MaterialCount.text = string.Format("0/{1}", ItemCount, Global.HERO.Wing.m_WingDef.Value.Amount);
        else if (ItemCount != uint.MaxValue)
            m_MaterialCount.text = string.Format("{0}/{1}", ItemCount, Global.HERO.Wing.m_WingDef.Value.Amount);

        // The n0 format adds group separators with no decimals, e.g. 1500000 → "1,500,000" in an
        // English culture.
        m_LabelCost.text = string.Format("{0:n0}", Global.HERO.Wing.m_WingDef.Value.Price);

        if (Global.HERO.Wing.IsGrowingUpMax())
        {
            m_GrowingUpOnOffUI.SetActive(false);
            m_MaxGradeUI.SetActive(true);
        }

        InitPosition();
	}

	public	void	UpdateCashUI(ushort CostumeID)
	{
        // The previous preview is kept so its cell can be refreshed after switching.
        ushort BeforeCostumeID = Global.HERO.Wing.m_PreviewCostumeID;

        Global.HERO.Wing.m_PreviewCostumeID = CostumeID;
        Global.HERO.Wing.m_PreviewWingGrade = 0;

        m_BtnEquip.gameObject.SetActive(false);

        // A nonzero ID previews that costume on the hero menu; zero restores the real equipment
        // there.
        if (Global.HERO.Wing.m_PreviewCostumeID != 0)
        {
            if (Global.HERO.Wing.CostumeID != CostumeID)
            {
                m_bChangeData = true;
            }

            CHeroMenuWindow Window = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
            if (Window != null)
            {
                Window.UpdateEquipmentPreviewWing(true);
            }
        }
        else
        {
            CHeroMenuWindow Window = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
            if (Window != null)
            {
                Window.UpdateEquipment(true);
            }
        }

        UIReuseScrollViewCell[] Cell = m_SelectWingGird.CellListData;

        if (Cell != null)
        {
            for (int i = 0; i < Cell.Length; ++i)
            {
                CWingSlotCell temp = Cell[i] as CWingSlotCell;

                if (null == temp)
                    continue;

                if (temp.m_Data == null)
                    continue;


                if (temp.m_Data.m_WingData == null)
                    continue;

                if (temp.m_Data.m_CosId == 0)
                    continue;

                // Only cells tied to the equipped, newly previewed or previously previewed costume
                // refresh their buttons.
                if (temp.m_Data.m_CosId == Global.HERO.Wing.CostumeID ||
                    temp.m_Data.m_CosId == Global.HERO.Wing.m_PreviewCostumeID ||
                    BeforeCostumeID == temp.m_Data.m_CosId)
                {
                    temp.UpdateBtnState();
                    continue;
                }
            }
        }
	}

	public	void	UpdateCostumeUI(ushort CostumeID)
	{
		// After a costume is acquired, its slot is marked owned and the grid cell at the same list
		// index is redrawn. An unknown booty logs an error and changes nothing.
		CBooty Booty = Global.BootyMgr.GetBooty(CostumeID);
		
		if (Booty == null)
		{
			Debug.LogError("Critical Error");
			return ;
		}

        for (int i = 0; i < m_ListCostume.Count; ++i)
        {
            CWingCostumeSlotData temp = m_ListCostume[i] as CWingCostumeSlotData;

            if (temp.m_CosId == Booty.Id)
            {
                temp.m_Get = true;
                m_SelectWingGird.UpdateCellData(i, temp);

                break;
            }
        }
	}

	public	void	UpdateChangeCostumeUI(ushort CostumeID)
	{
        // ID zero means no costume, so only the equip selector is hidden. Otherwise the matching
        // slot is marked owned and redrawn through the slot's own Index.
        if (CostumeID == 0)
        {
            if (m_EquipSelector.gameObject.activeSelf)
                m_EquipSelector.gameObject.SetActive(false);

            return;
        }

        for (int i = 0; i < m_ListCostume.Count; ++i)
        {
            CWingCostumeSlotData temp = m_ListCostume[i] as CWingCostumeSlotData;

            if (temp.m_CosId == CostumeID)
            {
                temp.m_Get = true;
                m_SelectWingGird.UpdateCellData(temp.Index);

                break;
            }
        }
	}

	public	void	UpdateCostume()
	{		
		// Refreshes button state on every visible cell that has a costume slot with data and a
		// nonzero ID.
		UIReuseScrollViewCell[] Cell =  m_SelectWingGird.CellListData ;

		if (Cell != null)
		{
			for ( int i = 0; i < Cell.Length; ++i )
			{
				CWingSlotCell temp = Cell[i] as CWingSlotCell ;
				
				if (null == temp)
					continue;
				
				if (temp.m_Data == null)
					continue;

                if (temp.m_Data.m_WingData == null)
					continue;

				if (temp.m_Data.m_CosId == 0)
					continue;

                    temp.UpdateBtnState();

			}
		}
	}

    private void SetSilderImage()
    {
        // Both slider sprites follow the current grade's atlas entry. Each is reloaded only when
        // empty or named differently, so unchanged grades skip the load.
        SAtlasFileList? List = IGlobal.DataMgr.GetAtlasFileList(Global.HERO.Wing.m_WingDef.Value.AtlasId);

        if (m_SliderBack.sprite2D == null || m_SliderBack.sprite2D.name != List.Value.SpriteName)
        {
            IGlobal.DataMgr.SetAtlasSprite2D(List.Value.Id, m_SliderBack, true);
        }

        if (m_SliderFore.sprite2D == null || m_SliderFore.sprite2D.name != List.Value.SpriteName)
        {
            IGlobal.DataMgr.SetAtlasSprite2D(List.Value.Id, m_SliderFore, true);
        }
    }

    public void OnHelpButtonClick()
    {
        // Any click stops the pulse and records the advice as seen once. Opening the panel also
        // hides tooltips and switches to the wing tab.
        m_HelpBtn.to = m_HelpBtn.from;
        m_HelpBtn.value = m_HelpBtn.from;

        if (Global.GameMgr.m_AdviceData.IsFirst(CAdviceData.EADVICE_NAME.EADVICE_NAME_WING))
        {
            Global.GameMgr.m_AdviceData.FirstLock(CAdviceData.EADVICE_NAME.EADVICE_NAME_WING);
        }

        if (m_HelpPanel.gameObject.activeSelf)
        {
            m_HelpPanel.gameObject.SetActive(false);
        }
        else
        {
            m_HelpPanel.gameObject.SetActive(true);

            Global.ItemMgr.HideToolTip();

            if (m_WingTab != EWING_TAB_KIND.Wing)
                OnTabWing();
        }        
    }

    public void SetWingEff()
    {
        // Does nothing while the sparkle is already showing. The timer is started by name because
        // StopCoroutine(string) only stops coroutines started by name.
        if (!m_WingEff.activeSelf)
        {
            m_WingEff.gameObject.SetActive(true);

            StopCoroutine("Co_SetWingEff");
            StartCoroutine("Co_SetWingEff");

            IGlobal.SoundAction.PlaySFX(9011);
        }
    }

    IEnumerator Co_SetWingEff()
    {
        // The sparkle stays visible for 1.5 seconds.
        yield return new WaitForSeconds(1.5f);

        m_WingEff.gameObject.SetActive(false);
    }

    //---------------------------------------Guide_event---------------------------------------

    public void EnableGuide(EGUIDE_STEP step, MonoBehaviour target, string FunctionName, out GameObject go, out UIWidget widget)
    {
        // Step 75 adds the target's method as an extra onClick handler on the growth button and
        // returns that button and its widget. Any other step logs an error and leaves both outputs
        // null.
        widget = null;
        go = null;

        switch ( step )
        {
            case EGUIDE_STEP.STEP_75:
                {
                    UIButton button = FindButton("WindowBack/GrowingUpUI/GrowingUpOnOffUI/BtnGrowingUp", out widget);

                    if (button != null)
                    {
                        EventDelegate Delegate = new EventDelegate(target, FunctionName);
                        button.onClick.Add(Delegate);

                        go = button.gameObject;
                    }
                    break;
                }
            default:
                {
                    Debug.LogError("Astra Guide Out of Range..." + step.ToString());
                    return;
                }
        }
    }

    public void DisableGuide(EGUIDE_STEP curStep)
    {
        switch (curStep)
        {
            case EGUIDE_STEP.STEP_76:
                {
                    UIWidget w;
                    UIButton button = FindButton("WindowBack/GrowingUpUI/GrowingUpOnOffUI/BtnGrowingUp", out w);

                    // Step 76 removes onClick entry 1, assuming the guide handler from EnableGuide
                    // sits after the button's own handler; with a single entry nothing is removed.
                    if (button != null && button.onClick.Count > 1)
                    {
                        button.onClick.RemoveAt(1);
                    }
                    break;
                }
        }
    }

    private UIButton FindButton(string childName, out UIWidget widget)
    {
        widget = null;

        // The path is relative to this window's transform. A missing child logs an error and
        // returns null with a null widget.
        Transform ResItem = transform.Find(childName);
        if (ResItem == null)
        {
            Debug.LogError("FindChild() == null");
            return null;
        }

        UIButton button = ResItem.GetComponent<UIButton>();

        Transform pageExit = button.transform;
        if (pageExit == null)
        {
            Debug.LogError("FindChild() == null");
            return null;
        }

        widget = pageExit.GetComponent<UIWidget>();

        return button;
    }

	//--------------------------------------------msg------------------------------------------
	private	void msg_UIGrowingWingExpUp( bool bResult  )
	{
        // On a true result, checks both currencies as the paid confirmation in OnBtnGrowingUp
        // does, showing 408 or 409. Otherwise it locks ESC and sends ReqGrowingUpWing(1, 1).
        if (bResult)
        {
            if (!Global.HERO.Wing.IsGrowingUpPrice())
            {
                Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(408), EMSG_BOX_STYLE.E_STYLE_OKCANCEL, this);
            }
            else if (!Global.HERO.Wing.IsGrowingUpPriceEX())
            {
                Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(409), EMSG_BOX_STYLE.E_STYLE_OKCANCEL, this);
            }
            else
            {
                Global.GameMgr.LockESC = true;
                Global.NetworkMgr.ReqGrowingUpWing(1, 1);
            }
        }
	}
}
