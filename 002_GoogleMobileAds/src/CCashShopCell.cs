/*
 * Draws one reusable cash shop scroll cell from a CCashShopCellData and handles its button.
 * UpdateData stores the data and a time baseline, and UpdateCell then picks a draw routine by cell
 * type: event panel, shop product or character event. Each routine shows or hides its own widgets,
 * fills text and sprites through IGlobal.DataMgr, and may start a one-second countdown coroutine
 * that calls UpdateCell again when it reaches zero. A click on a shop cell opens a purchase
 * confirmation box whose callback starts a real-money payment or a buy request. A click on a
 * character-event cell asks the server for the event once its end time has passed.
 * UpdateCashItemInfo raises a product's purchase count after a purchase and redraws.
 */
using UnityEngine;
using System;
using System.Collections; // Coroutine
using System.Collections.Generic;
using System.Text;

public class CCashShopCell : UIReuseScrollViewCell
{
	/// <summary>
	/// Widgets assigned in the inspector. Every draw routine sets their visibility itself and
	/// checks activeSelf first, so SetActive runs only when the state changes.
	/// </summary>
	public UIButton		m_Btn;
	public UISprite		m_BtnSprite;
	public UI2DSprite	m_PriceTypeSprite;
	public UILabel		m_RiceLabel;
	public UILabel		m_BtnFullLabel;
	public UILabel		m_NameLabel;
	public UILabel		m_BuyCountLabel;
	public UILabel		m_LifeTimeLabel;
	public UILabel		m_AmountLabel;
	
	/// <summary>
	/// Shown as a pair, the amount before and after the bonus, only while a bonus event is running
	/// in the normal shop; otherwise m_AmountLabel is used.
	/// </summary>
	public UILabel		m_AmountBeforeEventLabel;
	public UILabel		m_AmountAfterEventLabel;

	public UISprite		m_Back;
	public	UI2DSprite	m_IconSprite;
	public	GameObject	m_SaleSprite;
	public	UILabel		m_SaleLabel;
	
	public	UILabel		m_EventLabel;

	/// <summary>
	/// Reset to 0 in UpdateData and not changed by any method of this class, so every product
	/// lookup reads the first entry of m_Product.
	/// </summary>
	int					m_iProductIdx;				// 이벤트패널셀 용 인덱스
	/// <summary>
	/// Time.time, truncated, at the moment the data was bound. Coroutine_LifeTime adds
	/// ShopItem.LeftTime to it to get the absolute end of the purchase cooldown.
	/// </summary>
	int					m_iLifeTime;
	/// <summary>
	/// Cached by SetPrice and later passed to IgawMgr.SetPrice when a real-money purchase is
	/// confirmed.
	/// </summary>
	float				m_fPrice;

	public CCashShopCellData m_Data;

	//=============================================
	// Update Data
	//=============================================
	/// <summary>
	/// 데이터 갱신
	/// </summary> 
	public override void UpdateData(IReuseCellData CellData)
	{
		// A CellData of another type gives null, and the method returns without touching the
		// widgets or any running coroutine.
		m_Data = CellData as CCashShopCellData;
		if(m_Data == null)
		{
			return;
		}
		
		m_iProductIdx	= 0;
		// Example: data bound at Time.time 100.7 stores 100. With LeftTime 3600, the countdown at
		// Time.time 160 shows 100 + 3600 - 160 = 3540 seconds.
		m_iLifeTime		= (int)Time.time;

		UpdateCell();
	}

	/// <summary>
	/// UI Data Set
	/// </summary> 
	public void UpdateCell()
	{
		// Cell types other than these three draw nothing.
		switch(m_Data.m_eCellType)
		{
		case ECASHSHOP_CELL_TYPE.EVENT_PANEL:
			UpdateCell_TypeEventPanel();
			break;
			
		case ECASHSHOP_CELL_TYPE.SHOP:
			UpdateCell_TypeShop();
			break;

		case ECASHSHOP_CELL_TYPE.CHARACTER_EVENT:
			UpdateCell_TypeCharacterEvent();
			break;
		}
	}

	void UpdateCell_TypeCharacterEvent()
	{
		// The cell may have been a shop cell before reuse, so that countdown is stopped before
		// this type takes the widgets.
		StopCoroutine("Coroutine_LifeTime");
		
		// 캐릭터 이벤트 타입은 이펙트 사용 안함.
		if(m_EventLabel.gameObject.activeSelf)	{  m_EventLabel.gameObject.SetActive(false); }

		// 캐릭터 이벤트 타입은 에픽라벨 사용
		if(!m_BtnFullLabel.gameObject.activeSelf)	{ m_BtnFullLabel.gameObject.SetActive(true); }
		
		
		// 캐릭터 이벤트 타입은 화폐 사용 안함.
		if(m_PriceTypeSprite.gameObject.activeSelf)	{ m_PriceTypeSprite.gameObject.SetActive(false); }
		if(m_RiceLabel.gameObject.activeSelf)		{ m_RiceLabel.gameObject.SetActive(false); }
		
		// 캐릭터 이벤트 타입은 구매 할수 없음으로 버튼만 살려둔다.
		if(!m_Btn.gameObject.activeSelf)			{ m_Btn.gameObject.SetActive(true); } 
		
		// 캐릭터 이벤트 타입은 구매할수 없으니 갯수 사용 안함.
		if(m_BuyCountLabel.gameObject.activeSelf)	{ m_BuyCountLabel.gameObject.SetActive(false); }
		
		// 캐릭터 이벤트 타입은 세일 사용 안함.
		if(m_SaleSprite.gameObject.activeSelf)		{ m_SaleSprite.gameObject.SetActive(false); }

		// 캐릭터 이벤트 타입은 갯수 사용 안한다.
		if(m_AmountLabel.gameObject.activeSelf)		{ m_AmountLabel.gameObject.SetActive(false);}
		if(m_AmountBeforeEventLabel.gameObject.activeSelf)	{ m_AmountBeforeEventLabel.gameObject.SetActive(false);}
		if(m_AmountAfterEventLabel.gameObject.activeSelf)	{ m_AmountAfterEventLabel.gameObject.SetActive(false);}
		
		// 캐릭터 이벤트 타입은 아이콘 사용
		if(!m_IconSprite.gameObject.activeSelf)		{ m_IconSprite.gameObject.SetActive(true); }	
		
		SCharacterEventInfo? EventInfo = m_Data.m_EventInfo;
		if(!EventInfo.HasValue) 
			return;
		
		// The event is looked up by the window's shop category and the event id. When none is
		// found, the name, icon and button label are hidden, but the timer and button logic below
		// still run.
		SCashShopCategoryEvent? CategoryData = IGlobal.DataMgr.GetCashShopCategoryEvent((ushort)m_Data.m_Win.m_eShopCategoryType, m_Data.m_EventInfo.Value.EventId);
		if(CategoryData.HasValue)
		{
			// 이벤트 이름 갱신
			if(!m_NameLabel.gameObject.activeSelf) 		{ m_NameLabel.gameObject.SetActive(true); }
			m_NameLabel.text = IGlobal.DataMgr.GetNameText(CategoryData.Value.NameId);
			
			// 이벤트 버튼 텍스트 갱신
			if(!m_BtnFullLabel.gameObject.activeSelf) 	{ m_BtnFullLabel.gameObject.SetActive(true); }
			m_BtnFullLabel.text = IGlobal.DataMgr.GetInterFaceText(CategoryData.Value.BtnTextId);
			
			// 이벤트 Icon 갱신
			if(!m_IconSprite.gameObject.activeSelf) 	{ m_IconSprite.gameObject.SetActive(true); }
			m_IconSprite.width  = (int)CategoryData.Value.IconWidth;
			m_IconSprite.height = (int)CategoryData.Value.IconHeight;
			IGlobal.DataMgr.SetAtlasSprite2D(CategoryData.Value.AtlasId, m_IconSprite);
		}
		else 
		{
			if(m_NameLabel.gameObject.activeSelf) 		{ m_NameLabel.gameObject.SetActive(false); }
			if(m_IconSprite.gameObject.activeSelf) 		{ m_IconSprite.gameObject.SetActive(false); }
			if(m_BtnFullLabel.gameObject.activeSelf) 	{ m_BtnFullLabel.gameObject.SetActive(false); }
		}
		
		// EventEndTime is on the same clock as Time.time. Example: end 500 at time 380.4 gives
		// 119, so the button is disabled and the countdown starts. The int cast truncates, so 0.6
		// seconds left gives 0 and the event counts as ended, which enables the button so the
		// click can claim it.
		int tTime = (int)(m_Data.m_EventInfo.Value.EventEndTime - Time.time);
		if(tTime <= 0)
		{
			StopCoroutine("Coroutine_CharacterEventLifeTime");
			if(!m_Btn.isEnabled) { m_Btn.isEnabled = true; }
			if(m_LifeTimeLabel.gameObject.activeSelf) { 	m_LifeTimeLabel.gameObject.SetActive(false);}
		}
		else
		{
			if(m_Btn.isEnabled) { m_Btn.isEnabled = false; }
			if(!m_LifeTimeLabel.gameObject.activeSelf) { 	m_LifeTimeLabel.gameObject.SetActive(true);}
			StartCoroutine("Coroutine_CharacterEventLifeTime");
		}

		// Background and yellow button are applied in every case, even when the category lookup
		// failed.
		IGlobal.DataMgr.SetAtlasSprite((uint)ECASHSHOP_ATLAS_NUM.BACK_EVENT, m_Back);
		IGlobal.DataMgr.SetAtlasSprite((uint)ECASHSHOP_ATLAS_NUM.BTN_YELLO, m_BtnSprite);
	}
	
	
	void UpdateCell_TypeEventPanel()
	{
		// An event panel has no timer, so both countdowns are stopped.
		StopCoroutine("Coroutine_LifeTime");
		StopCoroutine("Coroutine_CharacterEventLifeTime");
		
		// 이벤트패널셀은 버튼 사용 안함.
		if(m_Btn.gameObject.activeSelf)				{ m_Btn.isEnabled = false; m_Btn.gameObject.SetActive(false); }
		if(m_BtnFullLabel.gameObject.activeSelf)	{ m_BtnFullLabel.gameObject.SetActive(false); }
		
		// 이벤트패널셀은 화폐 사용 안함.
		if(m_PriceTypeSprite.gameObject.activeSelf)	{ m_PriceTypeSprite.gameObject.SetActive(false); } 
		if(m_RiceLabel.gameObject.activeSelf)		{ m_RiceLabel.gameObject.SetActive(false); }
		
		// 이벤트패널셀은 이름 사용 안함.
		if(m_NameLabel.gameObject.activeSelf)		{ m_NameLabel.gameObject.SetActive(false); }
		
		// 이벤트패널셀은 갯수 사용 안함.
		if(m_BuyCountLabel.gameObject.activeSelf)	{ m_BuyCountLabel.gameObject.SetActive(false); }
		
		// 이벤트패널셀은 남은시간 사용 안함.
		if(m_LifeTimeLabel.gameObject.activeSelf)	{ m_LifeTimeLabel.gameObject.SetActive(false); }
		
		// 이벤트패널셀은 아이콘 사용 안함.
		if(m_IconSprite.gameObject.activeSelf)		{ m_IconSprite.gameObject.SetActive(false); }	
		
		// 이벤트패널셀은 세일 사용 안함.
		if(m_SaleSprite.gameObject.activeSelf)		{ m_SaleSprite.gameObject.SetActive(false); }	

		// 이벤트패널셀은 갯수 사용 안한다.
		if(m_AmountLabel.gameObject.activeSelf)		{ m_AmountLabel.gameObject.SetActive(false);}
		if(m_AmountBeforeEventLabel.gameObject.activeSelf)	{ m_AmountBeforeEventLabel.gameObject.SetActive(false);}
		if(m_AmountAfterEventLabel.gameObject.activeSelf)	{ m_AmountAfterEventLabel.gameObject.SetActive(false);}
		
		IGlobal.DataMgr.SetAtlasSprite((uint)ECASHSHOP_ATLAS_NUM.BACK_PANEL, m_Back);

        // The label is shown only while the window reports an active cash item event, otherwise it
        // is hidden.
        if (m_Data.m_Win.GetCashItemEvent().HasValue == true)
        {
            if(m_EventLabel.gameObject.activeSelf == false)
                m_EventLabel.gameObject.SetActive(true);

            // The progress count is capped at MaxCount. Example: comment "Bonus", Count 7,
            // MaxCount 5 gives "Bonus\n5 / 5".
            m_EventLabel.text = string.Format("{0}\n{1} / {2}",
				m_Data.m_Win.GetCashItemEvent().Value.szComment,
				m_Data.m_Win.GetCashItemEvent().Value.Count > m_Data.m_Win.GetCashItemEvent().Value.MaxCount ? m_Data.m_Win.GetCashItemEvent().Value.MaxCount : m_Data.m_Win.GetCashItemEvent().Value.Count,
				m_Data.m_Win.GetCashItemEvent().Value.MaxCount);
        }
        else
        {
            if(m_EventLabel.gameObject.activeSelf == true)
                m_EventLabel.gameObject.SetActive(false);
        }
			
	}
	
	void UpdateCell_TypeShop()
	{
		// Only the character-event countdown is stopped here. SetLifeTimeLabel, the last step
		// below, stops the shop countdown and may restart it.
		StopCoroutine("Coroutine_CharacterEventLifeTime");
		
		// 샵 타입은 이펙트 사용 안함.
		if(m_EventLabel.gameObject.activeSelf)	{ m_EventLabel.gameObject.SetActive(false); }

		// 샵 타입은 에픽라벨 사용 안함.
		if(m_BtnFullLabel.gameObject.activeSelf)	{ m_BtnFullLabel.gameObject.SetActive(false); }
		
		// On any of these early returns, the widgets keep their previous state apart from the two
		// labels hidden above.
		if(m_Data == null)
			return;

		if(m_Data.m_Product == null)
			return;

		if(m_Data.m_Product.Count == 0)
			return;

		SCashProduct? productData = m_Data.m_Product[m_iProductIdx].ProductData;
		if(!productData.HasValue)
			return;
		
		// Order matters. SetPrice hides the lifetime label, and SetLifeTimeLabel then decides
		// whether it shows. SetBtnState runs before SetLifeTimeLabel, which may disable the button
		// again, or reset the count and call SetBuyCountLabel and SetBtnState once more. SetName
		// must run before a click, because OnBtnClick_CashShop reads m_NameLabel.text.
		SetUIImage();
		SetSaleState();
		SetName();
		SetPrice();
		SetAmountLabel();
		SetBuyCountLabel();
		SetBtnState();
		SetLifeTimeLabel();
	}

	void SetUIImage()
	{
		// Shop cells use the normal background and the red button. The other types switch these to
		// their own sprites.
		IGlobal.DataMgr.SetAtlasSprite((uint)ECASHSHOP_ATLAS_NUM.BACK_NORMAL, m_Back);
		IGlobal.DataMgr.SetAtlasSprite((uint)ECASHSHOP_ATLAS_NUM.BTN_RED, m_BtnSprite);

		if(!m_IconSprite.gameObject.activeSelf)
			m_IconSprite.gameObject.SetActive(true);

		// ProductData.Value is read without a HasValue check. UpdateCell_TypeShop has already
		// returned when it is empty.
		m_IconSprite.width  = (int)m_Data.m_Product[m_iProductIdx].ProductData.Value.IconWidth;
		m_IconSprite.height = (int)m_Data.m_Product[m_iProductIdx].ProductData.Value.IconHeight;	
		IGlobal.DataMgr.SetAtlasSprite2D(m_Data.m_Product[m_iProductIdx].ProductData.Value.AtlasId, m_IconSprite);		
	}

	// 세일 여부 - 세일 이미지 아이디가 있을 경우에만 이미지 활성화
	void SetSaleState()
	{
		if(m_Data.m_Product[m_iProductIdx].ProductData.HasValue == true)
		{
			// The discount value is both the switch for the sale badge and the number shown on it.
			// A value of 0 or less hides the badge.
			if(m_Data.m_Product[m_iProductIdx].ProductData.Value.DiscountImageValue > 0)
			{
				if(!m_SaleSprite.activeSelf)
					m_SaleSprite.SetActive(true);

				m_SaleLabel.text = string.Format("{0}",m_Data.m_Product[m_iProductIdx].ProductData.Value.DiscountImageValue);
			}
			else
			{
				if(m_SaleSprite.activeSelf)
					m_SaleSprite.SetActive(false);
			}
		}
		else
		{
			if(m_SaleSprite.activeSelf)
				m_SaleSprite.SetActive(false);
		}

	}

	// 버튼 상태
	void SetBtnState()
	{
		if(!m_Btn.gameObject.activeSelf)
			m_Btn.gameObject.SetActive(true);
		
		// 버튼 상태
		if(		(m_Data.m_Product[m_iProductIdx].ProductData.Value.InitTime == 0)
			&& (0 < m_Data.m_Product[m_iProductIdx].ProductData.Value.LimitCount && m_Data.m_Product[m_iProductIdx].ShopItem.Count >= m_Data.m_Product[m_iProductIdx].ProductData.Value.LimitCount)
			||  (m_Data.m_Product[m_iProductIdx].ShopItem.Count > m_Data.m_Product[m_iProductIdx].ProductData.Value.LimitCount && 0 < m_Data.m_Product[m_iProductIdx].ProductData.Value.LimitCount))
		{
			if(m_Btn.isEnabled) { m_Btn.isEnabled = false;}
		}
		else
		{
			if(!m_Btn.isEnabled) { m_Btn.isEnabled = true;}
		}
	}
		
	// 가격 설정
	void SetPrice()
	{
		// 화폐타입 텍스쳐 전환.
		m_LifeTimeLabel.gameObject.SetActive(false);
		
		// Price icon and text are shown on every shop redraw. A character-event or event-panel
		// draw hides them again.
		m_PriceTypeSprite.gameObject.SetActive(true);
		m_RiceLabel.gameObject.SetActive(true);
		
		// A price type not listed here leaves the icon from the previous draw in place.
		switch((EPROPERTY_TYPE)m_Data.m_Product[m_iProductIdx].ShopItem.PriceType)
		{
		case EPROPERTY_TYPE.BOOTY:
		{
			SBootyDEF? def = IGlobal.DataMgr.GetBootyDef(m_Data.m_Product[m_iProductIdx].ShopItem.PriceId);
			if(def.HasValue)
				IGlobal.DataMgr.SetAtlasSprite2D(def.Value.IconId, m_PriceTypeSprite);
		}
		break;
		
		case EPROPERTY_TYPE.ITEM:
		{
			SItemDEF? def = IGlobal.DataMgr.GetItemDef(m_Data.m_Product[m_iProductIdx].ShopItem.PriceId);
			if(def.HasValue)
				IGlobal.DataMgr.SetAtlasSprite2D(def.Value.IconId, m_PriceTypeSprite);
		}
		break;
		
		case EPROPERTY_TYPE.POINT:
		{
			SPointDEF? def = IGlobal.DataMgr.GetPointDef((EPOINT_TYPE)m_Data.m_Product[m_iProductIdx].ShopItem.PriceId);
			if(def.HasValue)
				IGlobal.DataMgr.SetAtlasSprite2D(def.Value.IconId, m_PriceTypeSprite);
		}
		break;

		case EPROPERTY_TYPE.BY_REAL:
		{
			IGlobal.DataMgr.SetAtlasSprite2D(GlobalLocal.CashAtlasID, m_PriceTypeSprite);	
		}
		break;
		}

		// GetPrice and GetPriceStr take the same type, price and rate, so the cached number and
		// the shown text describe the same price.
		m_fPrice	= Global.CashShopMgr.GetPrice((EPROPERTY_TYPE)m_Data.m_Product[m_iProductIdx].ShopItem.PriceType, m_Data.m_Product[m_iProductIdx].ShopItem.Price, m_Data.m_Product[m_iProductIdx].ShopItem.PriceRate);
		
		m_RiceLabel.text = Global.CashShopMgr.GetPriceStr((EPROPERTY_TYPE)m_Data.m_Product[m_iProductIdx].ShopItem.PriceType, m_Data.m_Product[m_iProductIdx].ShopItem.Price, m_Data.m_Product[m_iProductIdx].ShopItem.PriceRate);
		if(m_Data.m_Product[m_iProductIdx].ShopItem.Count < m_Data.m_Product[m_iProductIdx].ProductData.Value.LimitCount)
		{
			m_RiceLabel.text = Global.CashShopMgr.GetPriceStr((EPROPERTY_TYPE)m_Data.m_Product[m_iProductIdx].ShopItem.PriceType, m_Data.m_Product[m_iProductIdx].ShopItem.Price, m_Data.m_Product[m_iProductIdx].ShopItem.PriceRate);
		}
	}

	//===========================================================
	// SetName - 이름 처리
	//===========================================================
	void SetName()
	{
		if(!m_NameLabel.gameObject.activeSelf)
			m_NameLabel.gameObject.SetActive(true);
		
		// A nonzero NameId on the product wins. Otherwise the name comes from the first reward
		// entry.
		if(m_Data.m_Product[m_iProductIdx].ProductData.Value.NameId != 0)
		{
			m_NameLabel.text = IGlobal.DataMgr.GetNameText(m_Data.m_Product[m_iProductIdx].ProductData.Value.NameId);
		}
		else 
		{
			//-----------------------------------------------------
			// 지급될 아이템 종류에 따라 처리.
			//-----------------------------------------------------
			if(null == m_Data.m_Product[m_iProductIdx].ProductItemData)
			{
				// With no reward list, or an empty one, the name is blank.
				m_NameLabel.text = string.Empty;
				return;
			}

			if(0 >= m_Data.m_Product[m_iProductIdx].ProductItemData.Count)
			{
				m_NameLabel.text = string.Empty;
				return;
			}
			
			// With more than one reward entry, the label is cleared first. The switch below still
			// overwrites it from entry 0 when that entry's definition is found.
			if(m_Data.m_Product[m_iProductIdx].ProductItemData.Count != 1)
			{
				m_NameLabel.text = string.Empty;
			}
			
			// Booty and item names come from GetNameText, point names from GetGameText. Any other
			// type, or a missing definition, keeps the previous text.
			switch((EPROPERTY_TYPE)m_Data.m_Product[m_iProductIdx].ProductItemData[0].Type)
			{
			case EPROPERTY_TYPE.BOOTY:
			{
				SBootyDEF? info = IGlobal.DataMgr.GetBootyDef(m_Data.m_Product[m_iProductIdx].ProductItemData[0].Id);
				if(info.HasValue != false)
					m_NameLabel.text = IGlobal.DataMgr.GetNameText(info.Value.NameId);
			}
			break;
			
			case EPROPERTY_TYPE.ITEM:						// ItemTable
			{
				SItemDEF? info = IGlobal.DataMgr.GetItemDef(m_Data.m_Product[m_iProductIdx].ProductItemData[0].Id);
				if(info.HasValue != false)
					m_NameLabel.text = IGlobal.DataMgr.GetNameText(info.Value.NameId);
			}
			break;
				
			case EPROPERTY_TYPE.POINT:						// PointTable			
			{
				SPointDEF? info = IGlobal.DataMgr.GetPointDef((EPOINT_TYPE)m_Data.m_Product[m_iProductIdx].ProductItemData[0].Id);
				if(info.HasValue != false)
					m_NameLabel.text = IGlobal.DataMgr.GetGameText(info.Value.NameId);
			}
			break;
			}
		}
	}

	/// <summary>
	/// 구매 개수
	/// </summary> 
	void SetAmountLabel()
	{
		// This reads ProductItemData[0], so shop products in the normal category must have at
		// least one reward entry.
		PacketDataDef.CASHSHOPITEMEVENT? cashItemEvent = m_Data.m_Win.GetCashItemEvent();
		// Amount labels appear only for shop cells in the NORMAL_SHOP category. Everything else
		// hides all three.
		if( m_Data.m_eCellType == ECASHSHOP_CELL_TYPE.SHOP && m_Data.m_Win.m_eShopCategoryType == ECASHSHOP_CATEGORY_TYPE.NORMAL_SHOP)
		{
			if(cashItemEvent.HasValue == false)
			{
				if(m_AmountAfterEventLabel.gameObject.activeSelf)	{ m_AmountAfterEventLabel.gameObject.SetActive(false);}
				if(m_AmountBeforeEventLabel.gameObject.activeSelf)	{ m_AmountBeforeEventLabel.gameObject.SetActive(false);}
				if(!m_AmountLabel.gameObject.activeSelf)			{ m_AmountLabel.gameObject.SetActive(true);}
				m_AmountLabel.text = string.Format(IGlobal.DataMgr.GetInterFaceText((uint)ETEXT_INTERFACE.IDS_CASH_SHOP_ITEM_AMOUNT), m_Data.m_Product[m_iProductIdx].ProductItemData[0].Amount);
			}
			else
			{
				// The bonus applies only while the event's Count is below MaxCount. Once it is
				// used up, the plain amount is shown again.
				if(cashItemEvent.Value.Count < cashItemEvent.Value.MaxCount)
				{
					if(!m_AmountAfterEventLabel.gameObject.activeSelf)	{ m_AmountAfterEventLabel.gameObject.SetActive(true);}
					if(!m_AmountBeforeEventLabel.gameObject.activeSelf)	{ m_AmountBeforeEventLabel.gameObject.SetActive(true);}
					if(m_AmountLabel.gameObject.activeSelf)				{ m_AmountLabel.gameObject.SetActive(false);}
					m_AmountBeforeEventLabel.text = string.Format(IGlobal.DataMgr.GetInterFaceText((uint)ETEXT_INTERFACE.IDS_CASH_SHOP_ITEM_AMOUNT), m_Data.m_Product[m_iProductIdx].ProductItemData[0].Amount);
					// Example: Amount 100 with Bonus 0.2 gives 100 * 1.2 = 120, formatted from a
					// float into the same amount text.
					m_AmountAfterEventLabel.text = string.Format(IGlobal.DataMgr.GetInterFaceText((uint)ETEXT_INTERFACE.IDS_CASH_SHOP_ITEM_AMOUNT), m_Data.m_Product[m_iProductIdx].ProductItemData[0].Amount * (1.0f + cashItemEvent.Value.Bonus));
				}
				else
				{
					if(m_AmountAfterEventLabel.gameObject.activeSelf)	{ m_AmountAfterEventLabel.gameObject.SetActive(false);}
					if(m_AmountBeforeEventLabel.gameObject.activeSelf)	{ m_AmountBeforeEventLabel.gameObject.SetActive(false);}
					if(!m_AmountLabel.gameObject.activeSelf)			{ m_AmountLabel.gameObject.SetActive(true);}
					m_AmountLabel.text = string.Format(IGlobal.DataMgr.GetInterFaceText((uint)ETEXT_INTERFACE.IDS_CASH_SHOP_ITEM_AMOUNT), m_Data.m_Product[m_iProductIdx].ProductItemData[0].Amount);
				}
			}
		}
		else
		{
			if(m_AmountAfterEventLabel.gameObject.activeSelf)	{ m_AmountAfterEventLabel.gameObject.SetActive(false);}
			if(m_AmountBeforeEventLabel.gameObject.activeSelf)	{ m_AmountBeforeEventLabel.gameObject.SetActive(false);}
			if(m_AmountLabel.gameObject.activeSelf)				{ m_AmountLabel.gameObject.SetActive(false);}
		}
	}

	//===========================================================
	// SetBuyCountLabel - 구매 갯수 처리
	//===========================================================
	void SetBuyCountLabel()
	{
		// A LimitCount of 0 means no purchase limit, and the count label is hidden.
		if(m_Data.m_Product[m_iProductIdx].ProductData.Value.LimitCount != 0)
		{
			if(!m_BuyCountLabel.gameObject.activeSelf)
				m_BuyCountLabel.gameObject.SetActive(true);
			
			// InitTime 0 is a limit that never resets. The shown count is capped at the limit, for
			// example Count 5 with Limit 3 shows 3.
			if(m_Data.m_Product[m_iProductIdx].ProductData.Value.InitTime == 0)
			{
				m_BuyCountLabel.text = string.Format(IGlobal.DataMgr.GetInterFaceText((uint)ETEXT_INTERFACE.IDS_CASH_SHOP_LIMIT_COUNT)
														,	m_Data.m_Product[m_iProductIdx].ProductData.Value.LimitCount 
														,	m_Data.m_Product[m_iProductIdx].ShopItem.Count > m_Data.m_Product[m_iProductIdx].ProductData.Value.LimitCount ? m_Data.m_Product[m_iProductIdx].ProductData.Value.LimitCount : m_Data.m_Product[m_iProductIdx].ShopItem.Count 
														,	m_Data.m_Product[m_iProductIdx].ProductData.Value.LimitCount);
				
			}
			else
			{
				// InitTime is in seconds, and 86400 is one day. Example: 604800 shows 7 days.
				// Integer division drops partial days, so 129600 shows 1.
				uint Day = m_Data.m_Product[m_iProductIdx].ProductData.Value.InitTime / 86400;
				m_BuyCountLabel.text = string.Format(	IGlobal.DataMgr.GetInterFaceText((uint)ETEXT_INTERFACE.IDS_CASH_SHOP_LIMIT_COUNT_TIME)
													 ,	Day
													 ,	m_Data.m_Product[m_iProductIdx].ProductData.Value.LimitCount 
													 ,	m_Data.m_Product[m_iProductIdx].ShopItem.Count > m_Data.m_Product[m_iProductIdx].ProductData.Value.LimitCount ? m_Data.m_Product[m_iProductIdx].ProductData.Value.LimitCount : m_Data.m_Product[m_iProductIdx].ShopItem.Count 
													 ,	m_Data.m_Product[m_iProductIdx].ProductData.Value.LimitCount);
			}
		}
		else
		{
			if(m_BuyCountLabel.gameObject.activeSelf)
				m_BuyCountLabel.gameObject.SetActive(false);
		}
	}
	
	//===========================================================
	// SetLifeTimeLabel - Life Time 처리.
	//===========================================================
	void SetLifeTimeLabel()
	{
		// Any earlier countdown is stopped so a redraw never leaves two running against the same
		// label.
		StopCoroutine("Coroutine_LifeTime");
		
		if(!m_LifeTimeLabel.gameObject.activeSelf)
			m_LifeTimeLabel.gameObject.SetActive(true);

		// The timer only matters once the limit is reached. Under the limit, the label is cleared
		// and hidden at the end.
		if(m_Data.m_Product[m_iProductIdx].ShopItem.Count >= m_Data.m_Product[m_iProductIdx].ProductData.Value.LimitCount)
		{
			if(m_Data.m_Product[m_iProductIdx].ProductData.Value.LimitCount != 0)
			{
				// Reaching a nonzero limit always disables the button here, whatever SetBtnState
				// decided before.
				m_Btn.isEnabled = false;
				if(m_Data.m_Product[m_iProductIdx].ProductData.Value.InitTime == 0)
				{
					// 무한 사용
					if(!m_LifeTimeLabel.gameObject.activeSelf)
						m_LifeTimeLabel.gameObject.SetActive(true);
					
					// A limit that never resets shows the fixed "full" text, and no countdown
					// starts.
					m_LifeTimeLabel.text = IGlobal.DataMgr.GetInterFaceText((uint)ETEXT_INTERFACE.IDS_CASH_SHOP_LIMIT_COUNT_NO_TIME_FULL);
					return;
				}
				else
				{
					// A resetting limit with no time left means the cooldown has passed. The count
					// is zeroed locally, the count label and button are refreshed, and the code
					// falls through to hide the timer.
					if(m_Data.m_Product[m_iProductIdx].ShopItem.LeftTime == 0 && m_Data.m_Product[m_iProductIdx].ProductData.Value.LimitCount <= m_Data.m_Product[m_iProductIdx].ShopItem.Count)
					{
						m_Data.m_Product[m_iProductIdx].ShopItem.Count = 0;
						SetBuyCountLabel();
						SetBtnState();
					}
					else if(m_Data.m_Product[m_iProductIdx].ShopItem.LeftTime > 0)
					{
						// Time still remains, so the countdown takes over the label and ends with
						// UpdateCell when it reaches zero.
						StartCoroutine("Coroutine_LifeTime");
						return;
					}
				}
			}
		}

		m_LifeTimeLabel.text = string.Empty;
		if(m_LifeTimeLabel.gameObject.activeSelf)
			m_LifeTimeLabel.gameObject.SetActive(false);
	}

	public void OnBtnClick_()
	{
		// Event panel cells have no click action.
		switch(m_Data.m_eCellType)
		{
		case ECASHSHOP_CELL_TYPE.SHOP:
			OnBtnClick_CashShop();
			break;
			
		case ECASHSHOP_CELL_TYPE.CHARACTER_EVENT:
			OnBtnClick_CharacterEvent();
			break;
		}
	}
	
	void OnBtnClick_CharacterEvent()
	{
		SCharacterEventInfo? EventInfo = m_Data.m_EventInfo;
		if(EventInfo.HasValue)
		{
			// 종료시간이 지나면 이벤트 요청
			if(m_Data.m_EventInfo.Value.EventEndTime <= Time.time)
			{
				if(!Global.NetworkMgr.IsNetLock(ENET_LOCK.ITEM)) 
				{
					Global.NetworkMgr.ReqCharacterEvent(m_Data.m_EventInfo.Value.CharEventData.Value.Id);
				}
				return;
			}
		}

		// Only reached when there is no event info or the end time has not passed.
		Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText((UInt32)ETEXT_INTERFACE.IDS_CASH_SHOP_PRODUCT_TIME_OUT));
	}

	void OnBtnClick_CashShop()
	{
		// 현재 구입 타입
		if(m_Data == null)
			return;
		
		if(m_Data.m_Product == null)
			return;
		
		if(m_Data.m_Product.Count == 0)
			return;

		SCashProduct? productData = m_Data.m_Product[m_iProductIdx].ProductData;
		if(!productData.HasValue)
			return;

		if(null == m_Data.m_Win)
			return;
		
		// Clicks are ignored while the owning window is inactive.
		if(false == m_Data.m_Win.IsActive())
			return;

		// The product id is recorded before the box opens. Cancelling resets it to 0 in the
		// callback below.
		Global.CashShopMgr.ReqProductId = m_Data.m_Product[m_iProductIdx].ShopItem.ProductId ;
		
		// 메시지 박스 콜백 정의
		System.Action<bool> fnCallback = (bool bResult) =>
		{
			// The callback reads m_Data and m_fPrice when the box answers, not when it opened, so
			// the cell must still hold the same product at that moment.
			if (bResult)
			{
				Global.WindowMgr.WaitingWindow.Play(true, true, false, null);
		        
				// Real-money products go through IAPManager with the product's code, id and price,
				// and the cached price is reported to IgawMgr. Other currencies send a plain buy
				// request to the server.
				if(m_Data.m_Product[m_iProductIdx].ShopItem.PriceType == (byte)EPROPERTY_TYPE.BY_REAL)
				{
					Global.WindowMgr.WaitingWindow.Play(true, true, false, null);
					
					Global.IAPManager.ReqPaymentPayload(m_Data.m_Product[m_iProductIdx].ShopItem.szCode,m_Data.m_Product[m_iProductIdx].ShopItem.ProductId, m_Data.m_Product[m_iProductIdx].ShopItem.Price);
					
					Global.IgawMgr.SetPrice(m_fPrice);
				}
				else
				{
					Global.WindowMgr.WaitingWindow.Play(true, true, false, null);				
					
					Global.NetworkMgr.ReqBuyCashItem(m_Data.m_Product[m_iProductIdx].ShopItem.ProductId);
				}
			}
			else
			{
				// Cancelling clears the pending product id set before the box opened.
				Global.CashShopMgr.ReqProductId = 0;
			}
		};
		
		// One box entry per reward item, carrying its id, type and amount, with no extra message.
		List<SMsgCashShopBoxData> msgCashBoxDataList = new List<SMsgCashShopBoxData>(); 
		
		for(int i = 0; i < m_Data.m_Product[m_iProductIdx].ProductItemData.Count; i++)
		{
			SMsgCashShopBoxData msgBoxDatum = new SMsgCashShopBoxData();
			msgBoxDatum.Id			= m_Data.m_Product[m_iProductIdx].ProductItemData[i].Id;
			msgBoxDatum.Type		= (EPROPERTY_TYPE)m_Data.m_Product[m_iProductIdx].ProductItemData[i].Type;
			msgBoxDatum.Count		= m_Data.m_Product[m_iProductIdx].ProductItemData[i].Amount;

			msgBoxDatum.szAddMsg	= string.Empty;
			
			msgCashBoxDataList.Add(msgBoxDatum);
		}

		//정액제 아이템
		bool bIsTimeItem = false;
		// The ATTRIB_TIME bit in Attrib marks the product as a time-based item, which is passed to
		// the box.
		if((m_Data.m_Product[m_iProductIdx].ProductData.Value.Attrib & (uint)ECASH_PRODUCT_ATTRIB.ATTRIB_TIME) != 0)
		{
			bIsTimeItem = true;
		}
		
		// The box gets the raw price and type, the amount format text, the name already drawn by
		// SetName and the window's current cash item event.
		Global.WindowMgr.CreateMsgCashShopBox(	m_Data.m_Win
											,	m_Data.m_Win.m_eShopCategoryType
											,	(EPROPERTY_TYPE)m_Data.m_Product[m_iProductIdx].ShopItem.PriceType
											,	m_Data.m_Product[m_iProductIdx].ShopItem.PriceId
											,	m_Data.m_Product[m_iProductIdx].ShopItem.Price
											,	IGlobal.DataMgr.GetInterFaceText((uint)ETEXT_INTERFACE.IDS_CASH_SHOP_ITEM_AMOUNT)
											,	m_NameLabel.text 
											,	msgCashBoxDataList 
											,	bIsTimeItem
											,	m_Data.m_Win.GetCashItemEvent()
											,	fnCallback);
	}

	// 결제 완료 후 그 이벤트 담당 버튼 업데이트
	public bool UpdateCashItemInfo(ushort Id)
	{
		// Event panel and character-event cells are just redrawn and return false. Only a shop
		// cell can report a match.
		switch(m_Data.m_eCellType)
		{
		case ECASHSHOP_CELL_TYPE.EVENT_PANEL:
			UpdateCell_TypeEventPanel();
			break;

		case ECASHSHOP_CELL_TYPE.CHARACTER_EVENT:
			UpdateCell_TypeCharacterEvent();
			break;
			
		case ECASHSHOP_CELL_TYPE.SHOP:
			if(m_Data == null)
				return false;
			
			if(m_Data.m_Product == null)
				return false;

			// Every product is searched by ProductData.Id. The first match has its count raised by
			// one and the cell redrawn, and the method returns true. With no match, the method
			// returns false.
			for(int i = 0; i < m_Data.m_Product.Count; i++)
			{
				SCashProduct? productData = m_Data.m_Product[i].ProductData;
				if(!productData.HasValue)
					continue;

				if(m_Data.m_Product[i].ProductData.Value.Id == Id)
				{	
					m_Data.m_Product[i].ShopItem.Count ++;

					UpdateCell_TypeShop();
					return true;
				}
			}
			break;
		}
		return false;
	}
	
	//==========================================================
	// Coroutine - Life Time 계산.
	//==========================================================
	IEnumerator Coroutine_LifeTime()
	{
		// One WaitForSeconds is reused for every tick of this coroutine.
		var Wait = new WaitForSeconds(1.0f);
		var SB	 = new StringBuilder();		// 가비지 방지 - 모두 같은 버퍼를 참조한다. (열거형이 멀티로 실행하지 않음...)  
		
		while(true)
		{
			// Remaining seconds are the bound baseline plus LeftTime, minus the current time,
			// clamped at 0.
			int LTime = (int)(m_iLifeTime + m_Data.m_Product[m_iProductIdx].ShopItem.LeftTime - Time.time);
			if(LTime <= 0) { LTime = 0; }
			
			System.TimeSpan ts = System.TimeSpan.FromSeconds(LTime);
			int Day		= ts.Days;
			int Hour 	= ts.Hours;
			int Min 	= ts.Minutes;
			int Sec 	= ts.Seconds;
			
			SB.Clear();
			
			// Only the two largest units are shown. Example: 90061 seconds is 1 day 1 hour 1
			// minute 1 second and uses the day format with 1 and 1. 59 seconds uses the
			// seconds-only format.
			SB.Append(IGlobal.DataMgr.GetInterFaceText((UInt32)ETEXT_INTERFACE.IDS_CASH_SHOP_LIMIT_TIME));
			SB.Append(" : ");
			
			if(Day != 0) // 일 시
				SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText((UInt32)ETEXT_INTERFACE.IDS_CASH_SHOP_LIMIT_TIME_SET_DAY), Day,Hour);
			else if(Hour != 0) // 시 분
				SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText((UInt32)ETEXT_INTERFACE.IDS_CASH_SHOP_LIMIT_TIME_SET_HOUR),Hour, Min);
			else if(Min != 0) // 분 초
				SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText((UInt32)ETEXT_INTERFACE.IDS_CASH_SHOP_LIMIT_TIME_SET_MINUTE),Min, Sec);
			else // 초
				SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText((UInt32)ETEXT_INTERFACE.IDS_CASH_SHOP_LIMIT_TIME_SET_SECOND), Sec);
			
			m_LifeTimeLabel.text = SB.ToString() ;
			
			// At zero the cooldown is marked over and the purchase count drops by one locally.
			// UpdateCell then redraws, which re-enables buying if Count is now below the limit.
			if(LTime == 0)
			{
				if(m_Data.m_Product[m_iProductIdx] != null)
				{
					m_Data.m_Product[m_iProductIdx].ShopItem.LeftTime = 0;
					m_Data.m_Product[m_iProductIdx].ShopItem.Count -- ;
				}
				UpdateCell();
				yield break;
			}
			
			yield return Wait;
		}		
	}
	
	
	IEnumerator Coroutine_CharacterEventLifeTime()
	{
		// One WaitForSeconds is reused for every tick of this coroutine.
		var Wait = new WaitForSeconds(1.0f);
		var SB	 = new StringBuilder();		// 가비지 방지 - 모두 같은 버퍼를 참조한다. (열거형이 멀티로 실행하지 않음...)  
		
		while(true)
		{
			// Data and event info are checked again on each tick, and the coroutine ends quietly
			// if either is gone.
			if(m_Data == null)
				yield break;
			
			SCharacterEventInfo? EventInfo = m_Data.m_EventInfo;
			if(!EventInfo.HasValue) 
				yield break;
				
			// Unlike Coroutine_LifeTime, this value is not clamped, and it uses up to four units
			// in its formats.
			int LTime = (int)(m_Data.m_EventInfo.Value.EventEndTime - Time.time);
			
			System.TimeSpan ts = System.TimeSpan.FromSeconds(LTime);
			int Day		= ts.Days;
			int Hour 	= ts.Hours;
			int Min 	= ts.Minutes;
			int Sec 	= ts.Seconds;
			
			SB.Clear();
			
			SB.Append(IGlobal.DataMgr.GetInterFaceText((UInt32)ETEXT_INTERFACE.IDS_CASH_SHOP_LIMIT_TIME));
			SB.Append(" : ");
			
			if(Day != 0) // 일 시 분 초
				SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText((UInt32)ETEXT_INTERFACE.IDS_CASH_SHOP_LIMIT_TIME_EVENT_DAY), Day, Hour, Min, Sec);
			else if(Hour != 0) // 시 분 초
				SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText((UInt32)ETEXT_INTERFACE.IDS_CASH_SHOP_LIMIT_TIME_EVENT_HOUR),Hour, Min, Sec);
			else if(Min != 0) // 분 초
				SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText((UInt32)ETEXT_INTERFACE.IDS_CASH_SHOP_LIMIT_TIME_EVENT_MINUTE),Min, Sec);
			else // 초
				SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText((UInt32)ETEXT_INTERFACE.IDS_CASH_SHOP_LIMIT_TIME_SET_SECOND), Sec);

			m_LifeTimeLabel.text = SB.ToString() ;
			
			// Once the event has ended, UpdateCell redraws. For a character-event cell, that hides
			// this label and enables the claim button.
			if(LTime <= 0)
			{
				UpdateCell();
				yield break;
			}
			
			yield return Wait;
		}		
	}
	
	/// <summary>
	/// Does the same as the confirmation callback built in OnBtnClick_CashShop: on true it starts a
	/// real-money payment or a buy request, and on false it clears the pending product id.
	/// </summary>
	void OnMsgBoxBuyResult(bool bResult)
	{
		if(bResult == true)
		{
			Global.WindowMgr.WaitingWindow.Play(true, true, false, null);
			if(m_Data.m_Product[m_iProductIdx].ShopItem.PriceType == (byte)EPROPERTY_TYPE.BY_REAL)
			{
				Global.WindowMgr.WaitingWindow.Play(true, true, false, null);
				Global.IAPManager.ReqPaymentPayload(m_Data.m_Product[m_iProductIdx].ShopItem.szCode,m_Data.m_Product[m_iProductIdx].ShopItem.ProductId, m_Data.m_Product[m_iProductIdx].ShopItem.Price);
				Global.IgawMgr.SetPrice(m_fPrice);
			}
			else
			{
				Global.WindowMgr.WaitingWindow.Play(true, true, false, null);
				Global.NetworkMgr.ReqBuyCashItem(m_Data.m_Product[m_iProductIdx].ShopItem.ProductId);
			}
		}
		else
		{
			Global.CashShopMgr.ReqProductId = 0;
		}
	}
}
