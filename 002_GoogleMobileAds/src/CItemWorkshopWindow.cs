/*
 * Runs an item workshop panel with eight sub-windows (enhance, reforge, craft, polishing,
 * decompose, descent, costume craft, extract) and pairs each one with the shared inventory window.
 * SetMode and every OnSet* handler (through ShowItemWorkshop) record a tab and call the matching
 * Set* method. That method hides all sub-windows through Clear, opens the inventory in a matching
 * mode with a starting tab and a locked tab set, then shows one sub-window, the backdrop and the
 * help button state. SetItem then passes a chosen item to the sub-window for the current tab.
 * Deactivation also hides the inventory, and the guide methods hook tutorial callbacks onto
 * specific buttons.
 */
using UnityEngine;
using System;

//------------------------------------------------------------------------
public class CItemWorkshopWindow : CWindow
{
    //------------------------------------------------------------------------
    public GameObject m_Back;

    /// <summary>
    /// Sub-window references. Clear calls IsActive on each of these eight without a null check, so
    /// all of them must be assigned in the scene.
    /// </summary>
    public CEnhancedWindow m_EnhancedWindow;
    public CReforgeWindow m_ReforgeWindow;
    public CCraftWindow m_CraftWindow;
    public CPolishingWindow m_PolishingWindow;
    public CDecomposeWindow m_DecomposeWindow;
    public CDescentWindow m_DescentWindow;
    public CCraftCostumeWindow m_CraftCostumeWindow;
    public CExtractWindow m_ExtractWindow;

    /// <summary>
    /// Color tween on the help button. Setting both to and value to from pins it at its start
    /// color, while ResetToBeginning followed by PlayForward replays it.
    /// </summary>
    public TweenColor m_HelpBtn;
    public GameObject m_HelpPanel;
    /// <summary>
    /// Help images indexed by tab enum value minus one, as SetHelpImage reads them; for example, a
    /// tab whose value is 3 shows element 2.
    /// </summary>
    public GameObject[] m_HelpImageType;
    //------------------------------------------------------------------------
    EITEMWORKSHOP_TAB m_Tab;
    //------------------------------------------------------------------------
    CAdviceData.EADVICE_NAME m_eAdviceType;
	//------------------------------------------------------------------------
	#region Properties
	public CEnhancedWindow Enhanced
	{
		get { return m_EnhancedWindow; }
	}
	//------------------------------------------------------------------------
	public CReforgeWindow Reforge
	{
		get { return m_ReforgeWindow; }
	}
	//------------------------------------------------------------------------
	public CCraftWindow Craft
	{
		get { return m_CraftWindow; }
	}
	//------------------------------------------------------------------------
	public CPolishingWindow Polishing
	{
		get { return m_PolishingWindow; }
	}

	public CDecomposeWindow Decompose
	{
		get { return m_DecomposeWindow; }
	}

	public CDescentWindow Descent
	{
		get { return m_DescentWindow; }
	}

	public CCraftCostumeWindow CraftCos
	{
		get { return m_CraftCostumeWindow; }
	}

	public CExtractWindow Extract
	{
		get { return m_ExtractWindow; }
	}

	public EITEMWORKSHOP_TAB Tab
	{
		get { return m_Tab; }
	}
	#endregion
    //------------------------------------------------------------------------
    protected override void InitWindow()
    {
        // Starts with every sub-window and the backdrop hidden, so nothing shows until a Set*
        // method chooses a tab.
        Clear();
    }
    //------------------------------------------------------------------------
	public override void OnActive( bool bActive )
	{
		base.OnActive(bActive);
		// Hiding the workshop also hides its sub-windows and any open inventory window.
		if ( bActive == false )
		{
			Close();
		}
	}
	//------------------------------------------------------------------------
	public void SetMode( EITEMWORKSHOP_TAB Tab )
	{
		m_Tab = Tab;
		
		// Each branch calls a Set* method that assigns m_Tab itself. The assignment above
		// therefore only stands alone for a value outside these eight, which changes m_Tab but
		// leaves the display as it was.
		if( m_Tab == EITEMWORKSHOP_TAB.ENHANCED )
		{
			SetEnhanced();
		}
		else if( m_Tab == EITEMWORKSHOP_TAB.CRAFT )
		{
			SetCraft();
		}
		else if( m_Tab == EITEMWORKSHOP_TAB.REFORGE )
		{
			SetReforge();
		}
		else if( m_Tab == EITEMWORKSHOP_TAB.POLISHING )
		{
			SetPolishing();
		}
		else if( m_Tab == EITEMWORKSHOP_TAB.DECOMPOSE )
		{
			SetDecompose();
		}
		else if( m_Tab == EITEMWORKSHOP_TAB.DESCENT )
		{
			SetDescent();
		}
		else if( m_Tab == EITEMWORKSHOP_TAB.CRAFTCOSTUME )
		{
			SetCraftCostume();
		}
		else if( m_Tab == EITEMWORKSHOP_TAB.EXTRACT )
		{
			SetExtract();
		}
	}
	//------------------------------------------------------------------------
	public void SetItem( CItem Item )
	{
		// Four of the sub-windows are reinitialised before routing, whatever the current tab is.
		m_EnhancedWindow.Initialization();
		m_CraftWindow.Initialization ();
		m_ReforgeWindow.Initialization();
		m_DecomposeWindow.Initialization ();


		// Only the sub-window for the current tab receives the item, so SetMode must have been
		// called first.
		if( m_Tab == EITEMWORKSHOP_TAB.ENHANCED )
		{
			m_EnhancedWindow.SetItem( Item );
		}
		else if( m_Tab == EITEMWORKSHOP_TAB.REFORGE )
		{
			m_ReforgeWindow.SetItem( Item );
		}
		else if( m_Tab == EITEMWORKSHOP_TAB.POLISHING )
		{
			m_PolishingWindow.SetItem( Item );
		}
		else if( m_Tab == EITEMWORKSHOP_TAB.DECOMPOSE )
		{
			m_DecomposeWindow.SetItem(Item);
		}
		else if( m_Tab == EITEMWORKSHOP_TAB.DESCENT )
		{
			m_DescentWindow.SetItem(Item);
		}
		else if( m_Tab == EITEMWORKSHOP_TAB.EXTRACT )
		{
			m_ExtractWindow.SetItem( Item );
		}
		else if( m_Tab == EITEMWORKSHOP_TAB.CRAFT )
		{
			// The craft tab hands the item to SetToolTipAction instead of a SetItem call.
			m_CraftWindow.SetToolTipAction( Item );
		}
	}
	//------------------------------------------------------------------------
	void Clear()
	{
		// Only sub-windows that report active are turned off, then the backdrop is hidden. Every
		// Set* method relies on this to leave exactly one sub-window showing.
		if( m_EnhancedWindow.IsActive() == true )
		{
			m_EnhancedWindow.SetActiveWindow( false );
		}
		
		if( m_ReforgeWindow.IsActive() == true )
		{
			m_ReforgeWindow.SetActiveWindow( false );
		}

		if( m_CraftWindow.IsActive() == true )
		{
			m_CraftWindow.SetActiveWindow( false );
		}

		if( m_PolishingWindow.IsActive() == true )
		{
			m_PolishingWindow.SetActiveWindow( false );
		}

		if( m_DecomposeWindow.IsActive() == true )
		{
			m_DecomposeWindow.SetActiveWindow( false );
		}

		if( m_ExtractWindow.IsActive() == true )
		{
			m_ExtractWindow.SetActiveWindow( false );
		}

		if( m_DescentWindow.IsActive() == true )
		{
			m_DescentWindow.SetActiveWindow( false );
		}

		if( m_CraftCostumeWindow.IsActive() == true )
		{
			m_CraftCostumeWindow.SetActiveWindow( false );
		}

		m_Back.SetActive(false);
	}
	//------------------------------------------------------------------------
	public void Close()
	{
		Clear();

		// Unlike the Set* methods, which use GetDynamicWindow, this looks the inventory up with
		// GetActiveWindow and hides it only when a window comes back.
		CInventoryWindow pkInvenWin =
			Global.WindowMgr.GetActiveWindow<CInventoryWindow>( EWINDOW_ID.InventoryWindow );
		
		if( pkInvenWin != null )
		{
			pkInvenWin.SetActiveWindow( false );
		}

	}
	//------------------------------------------------------------------------
	public void SetEnhanced()
	{
		// Every Set* method follows the same order: clear, record the tab, configure the inventory
		// when it can be obtained, then show the sub-window and backdrop and set the help button
		// state. Only the inventory mode, the starting tab and the tab list passed to SetTabLock
		// differ between them.
		Clear();
		
		m_Tab = EITEMWORKSHOP_TAB.ENHANCED;
		
		CInventoryWindow pIChildWindow =
			Global.WindowMgr.GetDynamicWindow<CInventoryWindow>( EWINDOW_ID.InventoryWindow );
		
		if( pIChildWindow != null )
		{
			pIChildWindow.SetActiveWindow( true, EINVENTORY_MODE.ENHANCED );
			pIChildWindow.SetTab( EINVENTORY_TAB.TAB2 );
			// The tab opened by SetTab is also in the locked list, here and in every other Set*
			// method.
			EINVENTORY_TAB[] akTab = {EINVENTORY_TAB.TAB0, EINVENTORY_TAB.TAB3, EINVENTORY_TAB.TAB2};
			pIChildWindow.SetTabLock( akTab, true );
		}
		
		m_EnhancedWindow.SetActiveWindow( true );
		m_Back.SetActive(true);
		SetAdivceBtn (CAdviceData.EADVICE_NAME.EADVICE_NAME_ENHANCED);
	}
	//------------------------------------------------------------------------
	public void SetReforge()
	{
		Clear();
		
		m_Tab = EITEMWORKSHOP_TAB.REFORGE;
		
		CInventoryWindow pIChildWindow =
			Global.WindowMgr.GetDynamicWindow<CInventoryWindow>( EWINDOW_ID.InventoryWindow );
		
		if( pIChildWindow != null )
		{
			// Reforge is the only tab that calls SetShowEquip(true), and it does so before
			// activating the inventory.
			pIChildWindow.SetShowEquip( true );
			pIChildWindow.SetActiveWindow( true, EINVENTORY_MODE.REFORGE );
			pIChildWindow.SetTab( EINVENTORY_TAB.TAB2 );
			EINVENTORY_TAB[] akTab = {EINVENTORY_TAB.TAB3, EINVENTORY_TAB.TAB2
			};
			pIChildWindow.SetTabLock( akTab, true );
		}

		m_ReforgeWindow.SetActiveWindow( true );
		m_Back.SetActive(true);
		SetAdivceBtn (CAdviceData.EADVICE_NAME.EADVICE_NAME_REFORGE);
	}
	//------------------------------------------------------------------------
	public void SetCraft()
	{
		Clear ();

		m_Tab = EITEMWORKSHOP_TAB.CRAFT;
		CInventoryWindow pIChildWindow =
			Global.WindowMgr.GetDynamicWindow<CInventoryWindow> (EWINDOW_ID.InventoryWindow);
		if (pIChildWindow != null) {
			pIChildWindow.SetActiveWindow (true, EINVENTORY_MODE.CRAFT);
			// Craft opens the inventory on TAB4, where most tabs use TAB2.
			pIChildWindow.SetTab (EINVENTORY_TAB.TAB4);
			EINVENTORY_TAB[] akTab = {
				EINVENTORY_TAB.TAB0,
				EINVENTORY_TAB.TAB4
			};
			pIChildWindow.SetTabLock (akTab, true);
		}

		m_CraftWindow.SetActiveWindow (true);
		m_Back.SetActive(true);
		SetAdivceBtn (CAdviceData.EADVICE_NAME.EADVICE_NAME_CRAFT);
	}

    //------------------------------------------------------------------------
    public void SetPolishing()
    {
        Clear();

        m_Tab = EITEMWORKSHOP_TAB.POLISHING;

        CInventoryWindow pIChildWindow =
            Global.WindowMgr.GetDynamicWindow<CInventoryWindow>(EWINDOW_ID.InventoryWindow);
        if (pIChildWindow != null)
        {
            pIChildWindow.SetActiveWindow(true, EINVENTORY_MODE.POLISHING);
            pIChildWindow.SetTab(EINVENTORY_TAB.TAB2);
            EINVENTORY_TAB[] akTab = { EINVENTORY_TAB.TAB0,
                                         EINVENTORY_TAB.TAB2,
                                         EINVENTORY_TAB.TAB3
                                     };
            pIChildWindow.SetTabLock(akTab, true);
        }

        m_PolishingWindow.SetActiveWindow(true);
        m_Back.SetActive(true);
		SetAdivceBtn (CAdviceData.EADVICE_NAME.EADVICE_NAME_POLISHING);
    }
	//------------------------------------------------------------------------
	public void SetDecompose()
	{
		Clear();
		
		m_Tab = EITEMWORKSHOP_TAB.DECOMPOSE;
		
		CInventoryWindow pIChildWindow =
			Global.WindowMgr.GetDynamicWindow<CInventoryWindow>( EWINDOW_ID.InventoryWindow );
		
		if( pIChildWindow != null )
		{
			pIChildWindow.SetActiveWindow( true, EINVENTORY_MODE.DECOMPOSE );
			pIChildWindow.SetTab( EINVENTORY_TAB.TAB2 );
			EINVENTORY_TAB[] akTab = {EINVENTORY_TAB.TAB0, EINVENTORY_TAB.TAB3, 
			                          EINVENTORY_TAB.TAB2, EINVENTORY_TAB.TAB3};
			pIChildWindow.SetTabLock( akTab, true );
		}
		
		m_DecomposeWindow.SetActiveWindow( true );
		m_Back.SetActive(true);
		SetAdivceBtn (CAdviceData.EADVICE_NAME.EADVICE_NAME_DECOMMPOSE);
	}
	//------------------------------------------------------------------------
	public void SetDescent()
	{
		Clear();
		
		m_Tab = EITEMWORKSHOP_TAB.DESCENT;
		
		CInventoryWindow pIChildWindow =
			Global.WindowMgr.GetDynamicWindow<CInventoryWindow>( EWINDOW_ID.InventoryWindow );
		
		if( pIChildWindow != null )
		{
			pIChildWindow.SetActiveWindow( true, EINVENTORY_MODE.DESCENT );
			pIChildWindow.SetTab( EINVENTORY_TAB.TAB2 );
			EINVENTORY_TAB[] akTab = { EINVENTORY_TAB.TAB0, EINVENTORY_TAB.TAB2
									 };
			pIChildWindow.SetTabLock( akTab, true );
		}
		
		m_DescentWindow.SetActiveWindow( true );
		m_Back.SetActive(true);
		SetAdivceBtn (CAdviceData.EADVICE_NAME.EADVICE_NAME_DESCENT);
	}
	//------------------------------------------------------------------------
	public void SetCraftCostume()
	{
		Clear();

		m_Tab = EITEMWORKSHOP_TAB.CRAFTCOSTUME;

		CInventoryWindow pIChildWindow =
			Global.WindowMgr.GetDynamicWindow<CInventoryWindow>( EWINDOW_ID.InventoryWindow );

		if( pIChildWindow != null )
		{
			pIChildWindow.SetActiveWindow( true, EINVENTORY_MODE.CRAFT_COSTUME );
			// Costume crafting starts the inventory on TAB1 and locks it together with TAB0.
			pIChildWindow.SetTab( EINVENTORY_TAB.TAB1 );
			EINVENTORY_TAB[] akTab = { EINVENTORY_TAB.TAB0, EINVENTORY_TAB.TAB1
			};
			pIChildWindow.SetTabLock( akTab, true );
		}

		m_CraftCostumeWindow.SetActiveWindow( true );
		m_Back.SetActive(true);
		SetAdivceBtn (CAdviceData.EADVICE_NAME.EADVICE_NAME_CRAFTCOSTUME);
	}
	//------------------------------------------------------------------------
	public void SetExtract()
	{
		Clear();

		m_Tab = EITEMWORKSHOP_TAB.EXTRACT;

		CInventoryWindow pIChildWindow =
			Global.WindowMgr.GetDynamicWindow<CInventoryWindow>( EWINDOW_ID.InventoryWindow );

		if( pIChildWindow != null )
		{
			pIChildWindow.SetActiveWindow( true, EINVENTORY_MODE.EXTRACT );

			// Before SetTab opens TAB2, TAB2's sort attribute is set to the can-extract flag; this
			// is the only Set* method that does so.
			pIChildWindow.SetSortItemAttrib( EINVENTORY_TAB.TAB2, EITEM_ATTRIB.EITEM_ATTRIB_CAN_EXTRACT );

			pIChildWindow.SetTab( EINVENTORY_TAB.TAB2 );
			EINVENTORY_TAB[] akTab = { EINVENTORY_TAB.TAB0, EINVENTORY_TAB.TAB2 
									 };
			pIChildWindow.SetTabLock( akTab, true );
		}

		m_ExtractWindow.SetActiveWindow( true );
		m_Back.SetActive(true);
		SetAdivceBtn (CAdviceData.EADVICE_NAME.EADVICE_NAME_EXTRACT);
	}
	//------------------------------------------------------------------------
	public void OnSetEnhanced()
	{
        // Each OnSet* handler goes through ShowItemWorkshop, which only forwards to SetMode, so
        // each one ends in the matching Set* method.
        ShowItemWorkshop(EITEMWORKSHOP_TAB.ENHANCED);
	}
	//------------------------------------------------------------------------
	public void OnSetReforge()
	{
        ShowItemWorkshop(EITEMWORKSHOP_TAB.REFORGE);
	}
	//------------------------------------------------------------------------
	public void OnSetCraft()
	{
        ShowItemWorkshop(EITEMWORKSHOP_TAB.CRAFT);
	}
	//------------------------------------------------------------------------
    public void OnSetPolishing()
    {
        ShowItemWorkshop(EITEMWORKSHOP_TAB.POLISHING);
    }

	public void OnSetDecompose()
	{
        ShowItemWorkshop(EITEMWORKSHOP_TAB.DECOMPOSE);
	}

	public void OnSetDescent()
	{
        ShowItemWorkshop(EITEMWORKSHOP_TAB.DESCENT);
	}

	public void OnSetCraftCostume()
	{
        ShowItemWorkshop(EITEMWORKSHOP_TAB.CRAFTCOSTUME);
	}

	public void OnSetExtract()
	{
        ShowItemWorkshop(EITEMWORKSHOP_TAB.EXTRACT);
	}

	//------------------------------------------------------------------------
	public void OnClose()
	{
		// Hides the workshop through SetActiveWindow rather than calling Close directly.
		SetActiveWindow( false );
	}
    //------------------------------------------------------------------------
    void ShowItemWorkshop( EITEMWORKSHOP_TAB Tab )
    {
        SetMode( Tab );
    }
	//------------------------------------------------------------------------
	public override void OnHeroMenuBack( CHeroMenuWindow HeroMenuWindow, EHEROMENUWIN_TYPE BeforType )
	{
		// Sub-windows are hidden before the base class handles the hero-menu back navigation.
		Clear();

		base.OnHeroMenuBack( HeroMenuWindow, BeforType );
	}

	public void OnHelpButtonClick()
	{
		// When advice is set, any press pins the help tween to its start color. First-view advice
		// is passed to FirstLock, and SetAdivceBtn replays the tween only while IsFirst is true.
		if( m_eAdviceType != CAdviceData.EADVICE_NAME.EADVICE_NAME_NONE )
		{
			m_HelpBtn.to = m_HelpBtn.from;
			m_HelpBtn.value = m_HelpBtn.from;

            if (Global.GameMgr.m_AdviceData.IsFirst(m_eAdviceType))
            {
                Global.GameMgr.m_AdviceData.FirstLock(m_eAdviceType);
            }
		}

        // All help images are hidden first. Then the panel toggles: an open panel closes, and a
        // closed one opens through SetHelpImage with only the current tab's image.
        for (int i = 0; i < m_HelpImageType.Length; i++)
        {
            m_HelpImageType[i].gameObject.SetActive(false);
        }

        if (m_HelpPanel.gameObject.activeSelf)
        {
            m_HelpPanel.gameObject.SetActive(false);
        }
        else
        {
            SetHelpImage();
        }
	}

    void SetHelpImage()
    {
        switch (m_Tab)
        {
            case EITEMWORKSHOP_TAB.ENHANCED:
            case EITEMWORKSHOP_TAB.CRAFT:
            case EITEMWORKSHOP_TAB.POLISHING:
            case EITEMWORKSHOP_TAB.DECOMPOSE:
            case EITEMWORKSHOP_TAB.DESCENT:
            case EITEMWORKSHOP_TAB.REFORGE:
            case EITEMWORKSHOP_TAB.CRAFTCOSTUME:
            case EITEMWORKSHOP_TAB.EXTRACT:
                // The image index is the tab value minus one, checked against the array length.
                // With eight images, a tab valued 8 uses index 7 and a tab valued 9 would show
                // nothing.
                if ((int)(m_Tab - 1) < m_HelpImageType.Length)
                {
                    // The item tooltip is closed before the help panel and image are shown.
                    Global.ItemMgr.HideToolTip();
                    m_HelpPanel.gameObject.SetActive(true);
                    m_HelpImageType[((int)(m_Tab - 1))].gameObject.SetActive(true);
                }
                break;

            // Any tab value not listed above closes the panel.
            default:
                m_HelpPanel.gameObject.SetActive(false);
                break;
        }
    }

	void SetAdivceBtn(CAdviceData.EADVICE_NAME eType)
	{
        m_eAdviceType = eType;

        // Advice already seen leaves the tween pinned at its start color and closes the item
        // tooltip. Advice still marked first plays the tween from its beginning.
        if (!Global.GameMgr.m_AdviceData.IsFirst(eType))
		{
			m_HelpBtn.to = m_HelpBtn.from;
			m_HelpBtn.value = m_HelpBtn.from;

			Global.ItemMgr.HideToolTip();
		}
        else
        {
            m_HelpBtn.ResetToBeginning();
            m_HelpBtn.PlayForward();
        }
	}
    
    #region 6-6. Guide (아이템 제작하기)

    //------------------------------------------------------------------------
    public void EnableGuide(EGUIDE_STEP curStep, MonoBehaviour target, string FunctionName, out UIWidget widget, out GameObject go)
    {
        widget = null;
        go = null;
        // Steps 57 and 67 return the widget and GameObject of the enhance or decompose button and
        // append a callback, FunctionName on target, to that button's onClick list. Any other step
        // logs an error and leaves both outputs null.
        switch (curStep)
        {
            case EGUIDE_STEP.EGUIDE_STEP_57:
                {
                    widget = m_EnhancedWindow.m_Btn.GetComponentInChildren<UIWidget>();
                    go = m_EnhancedWindow.m_Btn.gameObject;
                    EventDelegate callBack = new EventDelegate(target, FunctionName);
                    m_EnhancedWindow.m_Btn.m_Button.onClick.Add(callBack);
                }
                break;
            case EGUIDE_STEP.EGUIDE_STEP_67:
                {
                    widget = m_DecomposeWindow.m_DecomposeBtn.GetComponentInChildren<UIWidget>();
                    go = m_DecomposeWindow.m_DecomposeBtn.gameObject;
                    EventDelegate callBack = new EventDelegate(target, FunctionName);
                    m_DecomposeWindow.m_DecomposeBtn.onClick.Add(callBack);
                }
                break;
            default:
                Debug.LogError("Out of Range..." + curStep);
                break;
        }
    }

    #endregion


    //------------------------------------------------------------------------
	#region Guide (Extract)
	//------------------------------------------------------------------------
	public void EnableGuide(EGUIDE_STEP step, MonoBehaviour target, string FunctionName, out GameObject go, out UIWidget widget)
	{
		// This overload differs from the one above only in the order of its out parameters. It
		// handles help-button guide steps 141 and 109 and ignores any other step without logging.
		widget = null;
		go = null;

		switch( step )
		{
		case EGUIDE_STEP.EGUIDE_STEP_141:
		case EGUIDE_STEP.EGUIDE_STEP_109:
			{
				UIButton btn = FindButton("Help/HelpBtn", out widget);
				if (btn != null)
				{
					EventDelegate callBack = new EventDelegate(target, FunctionName);
					btn.onClick.Add(callBack);
					// go is set only when the help button and its Background child were both
					// found.
					go = btn.gameObject;
				}
			}
			break;
		}
	}
	//------------------------------------------------------------------------
	public void DisableGuide(EGUIDE_STEP curStep)
	{
		// Steps 142 and 110 remove the onClick entry at index 1. That is where the guide callback
		// sits when the button had exactly one handler before EnableGuide appended it, and nothing
		// is removed when only one entry is present.
		switch( curStep )
		{
		case EGUIDE_STEP.EGUIDE_STEP_142:
		case EGUIDE_STEP.EGUIDE_STEP_110:
			{
				UIWidget widget;
				UIButton btn = FindButton("Help/HelpBtn", out widget);
				if (btn != null && btn.onClick.Count > 1)
					btn.onClick.RemoveAt(1);
			}
			break;
		}
	}
	//------------------------------------------------------------------------
	UIButton FindButton(string childName, out UIWidget widget)
	{
		widget = null;
		
		// Finds the child by a path relative to this window, then its Background child, whose
		// UIWidget becomes the out value. If either lookup fails, an error is logged and null is
		// returned with widget left null.
		Transform child = transform.Find(childName);
		if (child == null)
		{
			Debug.LogError("FindChild() == null");
			return null;
		}
		
		UIButton btn = child.GetComponent<UIButton>();
		Transform background = btn.transform.Find("Background");
		if (background == null)
		{
			Debug.LogError("FindChild() == null");
			return null;
		}
		widget = background.GetComponent<UIWidget>();
		
		return btn;
	}
	//------------------------------------------------------------------------
	#endregion
}
