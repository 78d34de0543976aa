/*
 * Shows a purchase confirmation popup for a cash shop product, listing the items it grants in a
 * reusable grid with an optional event bonus and a terms notice chosen by shop category.
 * CreateMsgCashShopBox fills the labels, stores the category and the result callback, then builds
 * the list. The stored category is read again by the terms text and by OnUrlClick. Yes, No and the
 * Android back key all end by passing the choice to the callback and destroying the object, and
 * Yes does so only after an inventory check passes. OnActive keeps the window manager's popup
 * count and display stack in step with visibility.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CMsgCashShopBox : CWindow
{
	// inspector
	public UIPanel				m_WindowPanel = null;
	public UIReuseGrid			m_Grid = null;
	public UIPanel				m_ScrollPanel = null;
	public UILabel				m_TitleLabel = null;
	public UILabel				m_ProductNameLabel = null;
	public UILabel				m_TosPopupExplainLabel = null;

	// Callback
	Action<bool>				m_bCallBack = null;

	// Member
	ECASHSHOP_CATEGORY_TYPE		m_eCategoryType;

	// =======================================================
	// System
	// =======================================================
	protected override void InitWindow()
	{
		m_Grid.InitData(null);
	}

	public override void OnActive( bool bActive )
	{
		base.OnActive( bActive );

		if(false == bActive)
		{
			Global.WindowMgr.DecPopupCount(this);
			Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.MsgBox);
		}
		else
		{
			// The window takes the depth handed out by the popup counter, and the scroll panel
			// sits one above it so the grid draws over the window.
			m_WindowPanel.depth = Global.WindowMgr.IncPopupCount(this);
			m_ScrollPanel.depth = m_WindowPanel.depth + 1;
			Global.WindowMgr.AddDisplayPopup(EWINDOW_ID.MsgBox, this);
		}
	}

	public override bool AndroidBackBtn()
	{
		// Back counts as a refusal: the callback gets false before the object is destroyed.
		if( null != m_bCallBack )
			m_bCallBack(false);

		Global.WindowMgr.DecPopupCount(this);
		NGUITools.Destroy(gameObject);

		return true;
	}

	// =======================================================
	// Make
	// =======================================================
	public void CreateMsgCashShopBox(ECASHSHOP_CATEGORY_TYPE eCategoryType, EPROPERTY_TYPE ePriceType, ushort PriceId, int Price, string szTitle, string szProductName, bool bForcedNoWithraw, PacketDataDef.CASHSHOPITEMEVENT? ShopEventData, List<SMsgCashShopBoxData> CashItemData, Action<bool> bCallBack)
	{
		m_bCallBack = bCallBack;
		m_TitleLabel.text = szTitle;
		m_ProductNameLabel.text = szProductName;
		// The category must be stored before SetTOS and AddShopData run, since both branch on it.
		m_eCategoryType = eCategoryType;
		SetTOS(bForcedNoWithraw);
		AddShopData( CashItemData, ShopEventData );
	}

	void SetTOS(bool bForcedNoWithraw)
	{
		// The forced flag overrides the category; a category not listed in the switch leaves the
		// label text as it was.
		if (bForcedNoWithraw == true)
		{
			m_TosPopupExplainLabel.text = IGlobal.DataMgr.GetInterFaceText(12137);
		}
		else
		{
			switch (m_eCategoryType)
			{
				case ECASHSHOP_CATEGORY_TYPE.GEM:
				case ECASHSHOP_CATEGORY_TYPE.TREND_DECO:
					m_TosPopupExplainLabel.text = IGlobal.DataMgr.GetInterFaceText(12113);
					break;

				case ECASHSHOP_CATEGORY_TYPE.MILEAGE:
					m_TosPopupExplainLabel.text = IGlobal.DataMgr.GetInterFaceText(12201);
					break;

				case ECASHSHOP_CATEGORY_TYPE.STRENGTHEN_STONE:
				case ECASHSHOP_CATEGORY_TYPE.GEM_TO_GOLD:
					m_TosPopupExplainLabel.text = IGlobal.DataMgr.GetInterFaceText(12137);
					break;

				case ECASHSHOP_CATEGORY_TYPE.PACKAGE:
				case ECASHSHOP_CATEGORY_TYPE.PIECE_DECO:
				case ECASHSHOP_CATEGORY_TYPE.FUNCTION:
				case ECASHSHOP_CATEGORY_TYPE.SINGLE:
					m_TosPopupExplainLabel.text = IGlobal.DataMgr.GetInterFaceText(12135);
					break;
			}
		}
	}

	public void AddShopData( List<SMsgCashShopBoxData> CashItemData, PacketDataDef.CASHSHOPITEMEVENT? ShopEventData, bool bUpdateGrid = true )
	{
		// With bUpdateGrid false the existing rows are kept and the new ones are appended; the
		// grid is refreshed at the end either way.
		if( true == bUpdateGrid )
			m_Grid.ClearItem(false);

		for( int i = 0 ; i < CashItemData.Count ; i++ )
		{
			CMsgCashShopCellData Cell = new CMsgCashShopCellData();

			Cell.Info = CashItemData[i];
			Cell.Bonus	= 0.0f;

			// A bonus is set only for the GEM-type item with id 0, in the GEM category, while the
			// event's Count is below MaxCount; for example an event Bonus of 0.5 gives 1.5, and
			// every other row keeps 0.
			if(	null != ShopEventData && ECASHSHOP_CATEGORY_TYPE.GEM == m_eCategoryType )
			{
				if( ShopEventData.Value.Count < ShopEventData.Value.MaxCount )
				{
					if( EPROPERTY_TYPE.GEM == CashItemData[i].Type )
					{
						if( 0 == CashItemData[i].Id )
						{
							Cell.Bonus = 1.0f + ShopEventData.Value.Bonus;
						}
					}
				}
			}

			m_Grid.AddItem(Cell, false);
		}

		m_Grid.UpdateAllCellData();
	}

	void OnUrlClick(string Url)
	{

		switch (m_eCategoryType)
		{
			case ECASHSHOP_CATEGORY_TYPE.GEM:
			case ECASHSHOP_CATEGORY_TYPE.TREND_DECO:
				// 출금이 가능한 재화 소비 시 약관
				{
					// The terms text is loaded by key for the selected language and shown in a
					// text box once the load callback fires; other categories do nothing here.
					IGlobal.DataMgr.LoadAssetDynamicTOS_Text("tos_withdraw", GlobalLocal.SelectLanguage, (str) =>
					{
						Global.WindowMgr.CreateTextBox(null, str, 900, 500);
					});
				}
				break;
			case ECASHSHOP_CATEGORY_TYPE.MILEAGE:
				// 출금이 불가능한 마일리지 소비 시 약관
				{
					IGlobal.DataMgr.LoadAssetDynamicTOS_Text("tos_mileage", GlobalLocal.SelectLanguage, (str) =>
					{
						Global.WindowMgr.CreateTextBox(null, str, 1000, 500);
					});
				}
				break;
				
		}
	}

	// =======================================================
	// Action
	// =======================================================
	public void OnBtnYes()
	{
		// If the inventory check for the requested product fails, the popup stays open and the
		// callback is not called.
		if( false == Global.ItemMgr.CheckInvenforCashShop( Global.CashShopMgr.ReqProductId ) )
			return;

		SetActiveWindow( false );

		if( null != m_bCallBack )
			m_bCallBack(true);

		NGUITools.Destroy(gameObject);
	}

	public void OnBtnNo()
	{
		SetActiveWindow( false );

		if( null != m_bCallBack )
			m_bCallBack(false);

		NGUITools.Destroy(gameObject);
	}
}
