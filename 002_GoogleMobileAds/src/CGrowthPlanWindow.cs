/*
 * Runs a one-product growth plan shop page. AnsCashItemList keeps the first entry the server sends
 * and looks up its product definition and contents. It then sets the buy button and price widgets
 * and fills the grid with one cell per process step of each cash achievement the product grants.
 * The buy button opens a confirmation box listing those rewards; confirming sends real-money
 * prices to the in-app purchase manager and all others to a network buy request. CompleteBuy,
 * matched by the recorded product id, re-requests the list and stores the reload time that
 * Coroutine_LifeTime counts down before SetPrice redraws the page.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;



public class CGrowthPlanWindow : CWindow
{
	public UIReuseGrid			m_Grid;
	public UIButton				m_BuyBtn;
	public UI2DSprite			m_PriteTypeSprite;
	public UILabel				m_ProductionPriceLabel;
	public UILabel				m_PriceLabel;
	public UILabel				m_PriceLabel_Big;
	public UILabel				m_LifeTimeLabel;
	public GameObject			m_SaleSprite;
	public UILabel				m_SaleLabel;


	/// <summary>
	/// Set only for real-money prices in SetPriceInfo, and reported to IgawMgr when such a purchase
	/// is confirmed.
	/// </summary>
	private float						m_fPrice;

	/// <summary>
	/// First entry of the latest item list answer. Its Count, LeftTime and price fields drive the
	/// buttons, labels and countdown below.
	/// </summary>
	private PacketDataDef.CASHSHOPITEM	m_ShopItem;
	private SCashProduct?				m_ProductData;
	private List<SCashProductitemList>	m_ProductItemList;

	protected override void InitWindow()
	{
		m_Grid.InitData(null);
	}


	public override void OnActive( bool bActive )
	{
		// Each activation empties the grid, disables buying and stops any countdown until the next
		// item list answer fills them again.
		if (bActive)
		{
			Clear();
		}
	}

	void Clear()
	{
		m_Grid.ClearItem(true);
		m_BuyBtn.isEnabled = false;
		// StopCoroutine with a string stops only coroutines started with the same string, which is
		// how SetInitTime starts it.
		StopCoroutine("Coroutine_LifeTime");
	}

#region Packet

	public void AnsCashItemList(PacketDataDef.CASHSHOPITEM[] CashItem)
	{
		if (null == CashItem)
		{
			m_BuyBtn.isEnabled = false;
			return;
		}

		if (null == CashItem || 0 == CashItem.Length)
			return;

		m_ShopItem = CashItem[0];

		m_ProductData = IGlobal.DataMgr.GetCashProduct(m_ShopItem.ProductId);

		if( null == m_ProductItemList )
		{
			m_ProductItemList = new List<SCashProductitemList>();
		}
		m_ProductItemList = IGlobal.DataMgr.GetCashProductItemList(m_ShopItem.ProductId);
		if (null != m_ProductData)
		{
			// Buying is enabled only while Count is zero or less. SetPrice may disable it again
			// but never enables it.
			if( 0 < m_ShopItem.Count )
			{
				m_BuyBtn.isEnabled = false;
			}
			else
			{
				m_BuyBtn.isEnabled = true;
			}

			SetPrice();
		}

		AddCashAchieveList();
	}
#endregion

	/// <summary>
	/// Refreshes the player's achievement record only in cells that have both a definition and a
	/// process, then redraws all cells. Every cell must be a CAchieveCashListData.
	/// </summary>
	public void UpdateCashAchieveList()
	{
		for (int i = 0; i < m_Grid.MaxCellData; ++i)
		{
			CAchieveCashListData pCell = m_Grid.GetCellData(i) as CAchieveCashListData;

			if (null != pCell.m_AchieveDef)
			{
				if (null != (pCell.m_AchieveProcess))
				{
					pCell.m_AchieveInfo = Global.AchieveMgr.GetAchieve(pCell.m_AchieveDef.Value.Id, 0);
				}
			}

		}

		m_Grid.UpdateAllCellData();
	}

	private void AddCashAchieveList()
	{
		// Keeps only cash-attribute achievements that appear as ACHIEVE entries in the product's
		// contents, and adds one cell per process step of each.
		m_Grid.ClearItem(true);

		List<SAchieveDEF> AchieveDefList	= IGlobal.DataMgr.GetAchieveDataByAttrib((int)EACHIEVE_ATTRIBUTE.CASH);
		List<SCashProductitemList> ItemList = IGlobal.DataMgr.GetCashProductItemList(m_ShopItem.ProductId);

		if (null == AchieveDefList)
		{
			return;
		}

		if (null == ItemList)
		{
			return;
		}

		int iIndex = 0;
		for (int i = 0; i < AchieveDefList.Count; ++i)
		{
			bool bCheck = false;
			for (int j = 0; j < ItemList.Count; ++j)
			{
				if (ItemList[j].Type == (int)EPROPERTY_TYPE.ACHIEVE)
				{
					if (AchieveDefList[i].Id == ItemList[j].Id)
					{
						bCheck = true;
					}
				}
			}

			if (false == bCheck)
			{
				continue;
			}

			List<SAchieveProcess> AchieveProcessList	= IGlobal.DataMgr.GetAchieveProcessList(AchieveDefList[i].ProcessId);
			if (null == AchieveProcessList)
			{
				continue;
			}

			for (int k = 0; k < AchieveProcessList.Count; ++k)
			{
				CAchieveCashListData sData = new CAchieveCashListData();
				sData.m_AchieveDef			= AchieveDefList[i];
				sData.m_AchieveProcess		= AchieveProcessList[k];
				sData.m_AchieveReward		= IGlobal.DataMgr.GetAchieveRewardList(AchieveProcessList[k].RewardId);
				sData.m_AchieveInfo			= Global.AchieveMgr.GetAchieve(AchieveDefList[i].Id, 0);
				sData.m_iBeforeId			= IGlobal.DataMgr.GetBeforeAchieveProcessId(AchieveProcessList[k].ProcessId);
				// Once the product has been bought (Count above zero), every cell is marked as
				// ahead.
				sData.m_bAheadState			= (0 < m_ShopItem.Count) ? true : false;


				if (sData.m_bAheadState)
				{
					// In that state, a step becomes the scroll target when its previous process id
					// equals the player's current process and the player has reached its required
					// Progress. Later matches overwrite earlier ones. k is the position within
					// that achievement's own steps, so a match at the third step scrolls to cell
					// 2.
					if (sData.m_iBeforeId == sData.m_AchieveInfo.Value.ProcessId)
					{

						if (sData.m_AchieveProcess.Value.Progress <= sData.m_AchieveInfo.Value.Progress)
						{
							iIndex = k;
						}
					}
				}
				m_Grid.AddItem(sData,false);
			}
		}

		m_Grid.UpdateAllCellData();

		if (0 < m_Grid.MaxCellData)
		{
			m_Grid.SetPostion(iIndex);
		}
	}

	void SetSaleState()
	{		
		// The badge shows DiscountImageValue when it is nonzero. It hides otherwise, including
		// when no product definition is loaded, and the activeSelf checks avoid redundant toggles.
		if (null != m_ProductData)
		{
			if (0 != m_ProductData.Value.DiscountImageValue)
			{
				if( !m_SaleSprite.activeSelf )
				{
					m_SaleSprite.SetActive( true );
				}

				m_SaleLabel.text = string.Format("{0}",m_ProductData.Value.DiscountImageValue);
			}
			else
			{
				if( m_SaleSprite.activeSelf )
				{
					m_SaleSprite.SetActive( false );
				}
			}
		}
		else
		{
			if( m_SaleSprite.activeSelf )
			{
				m_SaleSprite.SetActive( false );
			}
		}
	}
	private void SetPrice()
	{
		// Hides every price widget and stops any countdown so each call redraws from a blank
		// state. m_ProductData must have a value.
		m_PriceLabel.gameObject.SetActive(false);
		m_PriceLabel_Big.gameObject.SetActive(false);
		m_PriteTypeSprite.gameObject.SetActive(false);
		m_ProductionPriceLabel.gameObject.SetActive(false);

		StopCoroutine("Coroutine_LifeTime");

		SetSaleState();
		SetPriceInfo();

		// The product is sold out when purchases reach the limit, for example LimitCount 1 and
		// Count 1. Buying is then off and the completed text replaces all prices.
		if (m_ShopItem.Count >= m_ProductData.Value.LimitCount)
		{
			m_BuyBtn.isEnabled = false;
			m_LifeTimeLabel.gameObject.SetActive(true);			
			m_LifeTimeLabel.text = IGlobal.DataMgr.GetInterFaceText((int)ETEXT_ID.COMPLETE_BUY);
			m_PriceLabel.gameObject.SetActive(false);
			m_PriceLabel_Big.gameObject.SetActive(false);
			m_PriteTypeSprite.gameObject.SetActive(false);
			m_ProductionPriceLabel.gameObject.SetActive(false);
		}
		// While a reload is pending, its countdown takes the place of the completed text.
		if (0 < m_ShopItem.LeftTime && 0 != m_ProductData.Value.LimitCount && m_ShopItem.Count >= m_ProductData.Value.LimitCount)
		{
			SetInitTime();
		}
	}

	private void SetInitTime()
	{
		m_LifeTimeLabel.gameObject.SetActive(true);
		m_PriteTypeSprite.gameObject.SetActive(false);
		m_PriceLabel.gameObject.SetActive(false);
		m_PriceLabel_Big.gameObject.SetActive(false);
		StartCoroutine("Coroutine_LifeTime");
	}

	private void SetPriceInfo()
	{
		m_LifeTimeLabel.gameObject.SetActive(false);
		m_PriteTypeSprite.gameObject.SetActive(true);
		m_PriceLabel.gameObject.SetActive(false);
		m_PriceLabel_Big.gameObject.SetActive(false);

		// Chooses the currency icon. Gold, item and point prices look up their icon by PriceId and
		// leave the sprite unchanged when no definition exists. Real money computes m_fPrice and
		// uses the cash atlas icon.
		switch ((EPROPERTY_TYPE)m_ShopItem.PriceType)
		{
			case EPROPERTY_TYPE.GOLD:
				SBootyDEF? BootyDef = IGlobal.DataMgr.GetBootyDef(m_ShopItem.PriceId);						
				if( null != BootyDef )
				{
					IGlobal.DataMgr.SetAtlasSprite2D(BootyDef.Value.IconId, m_PriteTypeSprite);
				}
				break;
			case EPROPERTY_TYPE.ITEM:
				SItemDEF? ItemDef = IGlobal.DataMgr.GetItemDef(m_ShopItem.PriceId);
				if( null != ItemDef )
				{
					IGlobal.DataMgr.SetAtlasSprite2D(ItemDef.Value.IconId, m_PriteTypeSprite);
				}
				break;
			case EPROPERTY_TYPE.POINT:
				SPointDEF? PointDef = IGlobal.DataMgr.GetPointDef((EPOINT_TYPE)m_ShopItem.PriceId);
				if( null != PointDef )
				{
					IGlobal.DataMgr.SetAtlasSprite2D(PointDef.Value.IconId, m_PriteTypeSprite);
				}
				break;
			case EPROPERTY_TYPE.REAL_MONEY:
				m_fPrice = Global.CashShopMgr.GetPrice((EPROPERTY_TYPE)m_ShopItem.PriceType, m_ShopItem.Price, m_ShopItem.PriceRate);
				IGlobal.DataMgr.SetAtlasSprite2D(GlobalLocal.CashAtlasID, m_PriteTypeSprite);
				break;
		}

		// A zero production cost shows one large price. Otherwise the production cost label
		// appears beside the actual price, and both use the item's price type and rate.
		if (0 == m_ProductData.Value.ProductionCost)
		{
			m_PriceLabel_Big.gameObject.SetActive(true);
			m_PriceLabel_Big.text = Global.CashShopMgr.GetPriceStr((EPROPERTY_TYPE)m_ShopItem.PriceType, m_ShopItem.Price, m_ShopItem.PriceRate);
		}
		else
		{
			m_ProductionPriceLabel.gameObject.SetActive(true);
			m_ProductionPriceLabel.text = Global.CashShopMgr.GetPriceStr((EPROPERTY_TYPE)m_ShopItem.PriceType, m_ProductData.Value.ProductionCost, m_ShopItem.PriceRate);
			m_PriceLabel.gameObject.SetActive(true);
			m_PriceLabel.text = Global.CashShopMgr.GetPriceStr((EPROPERTY_TYPE)m_ShopItem.PriceType, m_ShopItem.Price, m_ShopItem.PriceRate);

		}
	}

#region Coroutine
	IEnumerator Coroutine_LifeTime()
	{
		StringBuilder SB						= new StringBuilder();
		// The start time is captured once. Time.time is scaled game time, so the countdown follows
		// Time.timeScale.
		int iLifeTime							= (int)Time.time;
		var Wait = new WaitForSeconds(1.0f);
		while (true)
		{
			// Remaining seconds are start plus LeftTime minus now, clamped at 0. LeftTime is
			// reread on each tick.
			int LTime							= (int)(iLifeTime + m_ShopItem.LeftTime - Time.time);
			if (0 >= LTime)
			{
				LTime							= 0;
			}

			var TS								= TimeSpan.FromSeconds(LTime);

			int DayToday						= TS.Days;
			int HourToday						= TS.Hours;
			int MinuteToday						= TS.Minutes;
			int SecondToday						= TS.Seconds;

			SB.Clear();

			SB.Append(IGlobal.DataMgr.GetInterFaceText((int)ETEXT_ID.RELOAD_0));
			SB.Append(": ");

			// The two largest units are shown, starting at the first nonzero one. For example,
			// with a start at Time.time 100.0 and LeftTime 3725, the first tick gives 1 hour 2
			// minutes 5 seconds and uses the hour-and-minute text with 1 and 2.
			if (0 != DayToday)
			{
				SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText((int)ETEXT_ID.RELOAD_3), DayToday, HourToday);
			}
			else if (0 != HourToday)
			{
				SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText((int)ETEXT_ID.RELOAD_4), HourToday, MinuteToday);
			}
			else if (0 != MinuteToday)
			{
				SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText((int)ETEXT_ID.RELOAD_5), MinuteToday, SecondToday);
			}
			else
			{
				SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText((int)ETEXT_ID.RELOAD_2), SecondToday);
			}

			m_LifeTimeLabel.text				= SB.ToString();

			if ( LTime == 0 )
			{
				// At zero the reload is spent and Count drops by one. For example, under
				// LimitCount 1 it goes from 1 to 0, so SetPrice brings back the price widgets.
				// SetPrice also stops this coroutine by name before the loop breaks.
				m_ShopItem.LeftTime				= 0;
				m_ShopItem.Count--;
				SetPrice();
				break;
			}
			else
			{
				yield return Wait;
			}
		}
	}

#endregion

#region EventFunc
	public void OnbuyBtnClick()
	{
		if (null == m_ProductData)
		{
			return;
		}

		if (null == m_ProductItemList)
		{
			return;
		}

		// Recorded so that CompleteBuy acts only for this product. A cancelled confirmation resets
		// it to 0.
		Global.CashShopMgr.ReqProductId = m_ShopItem.ProductId;

		Action<bool> fpBuy = (bool bResult) =>
		{
			if (bResult)
			{
				Global.WindowMgr.WaitingWindow.Play(true, true, false, null);

				// Real-money prices go through the in-app purchase payload request with code,
				// product id and price, and m_fPrice is reported to IgawMgr. Other prices are
				// bought by product id over the network.
				if (m_ShopItem.PriceType == (int)EPROPERTY_TYPE.REAL_MONEY)
				{
					Global.WindowMgr.WaitingWindow.Play(true, true, false, null);
					Global.IAPManager.ReqPaymentPayload(m_ShopItem.szCode, m_ShopItem.ProductId, m_ShopItem.Price);
					Global.IgawMgr.SetPrice(m_fPrice);
				}
				else
				{
					Global.WindowMgr.WaitingWindow.Play(true, true, false, null);
					Global.NetworkMgr.ReqBuyCashItem(m_ShopItem.ProductId);
				}
			}
			else
			{
				Global.CashShopMgr.ReqProductId = 0;
			}
		};

		List<SMsgCashShopBoxData> itemList = new List<SMsgCashShopBoxData>();
		for (int i = 0; i < m_ProductItemList.Count; i++)
		{
			// Achievement entries are expanded into the rewards of every process step, each
			// labelled with the achievement name formatted with that step's progress. Other
			// entries are listed as they are.
			if( m_ProductItemList[i].Type == (int)EPROPERTY_TYPE.ACHIEVE )
			{
				SAchieveDEF? AchieveDef = IGlobal.DataMgr.GetAchieveDef( m_ProductItemList[i].Id );
				if( null != AchieveDef )
				{
					List<SAchieveProcess> AchieveProcessList	= IGlobal.DataMgr.GetAchieveProcessList(AchieveDef.Value.ProcessId);
					if (null != AchieveProcessList)
					{
						for( int j = 0; j < AchieveProcessList.Count; ++j )
						{
							List<SAchieveReward> AchieveRewardList = IGlobal.DataMgr.GetAchieveRewardList(AchieveProcessList[j].RewardId);
							if( null != AchieveRewardList )
							{
								for( int k = 0; k < AchieveRewardList.Count; ++k )
								{
									SMsgCashShopBoxData itemElem;
									itemElem						= new SMsgCashShopBoxData();
									itemElem.Id						= AchieveRewardList[k].ItemId;
									itemElem.Type					= (EPROPERTY_TYPE)AchieveRewardList[k].Type;
									itemElem.Count					= AchieveRewardList[k].Amount;
									itemElem.szAddMsg				= string.Format(IGlobal.DataMgr.GetGameText(AchieveDef.Value.NameId), AchieveProcessList[j].Progress);
									itemList.Add(itemElem);
								}
							}
						}
					}
				}
			}
			else
			{
				SMsgCashShopBoxData itemElem;
				itemElem							= new SMsgCashShopBoxData();
				itemElem.Id							= m_ProductItemList[i].Id;
				itemElem.Type						= (EPROPERTY_TYPE)m_ProductItemList[i].Type;
				itemElem.Count						= m_ProductItemList[i].Amount;
				itemElem.szAddMsg					= string.Empty;
				itemList.Add(itemElem);
			}
		}

		Global.WindowMgr.CreateMsgCashShopBox(
			this
			, ECASHSHOP_CATEGORY_TYPE.NON
			, (EPROPERTY_TYPE)m_ShopItem.PriceType
			, m_ShopItem.PriceId
			, m_ShopItem.Price
			, IGlobal.DataMgr.GetInterFaceText((int)ETEXT_ID.BUY)
			, IGlobal.DataMgr.GetNameText(m_ProductData.Value.NameId)
			, itemList
			, false, null
			, fpBuy);
	}

	/// <summary>
	/// Acts only when the pending request matches this product. It shows the waiting window,
	/// empties the grid, re-requests the item list and stores iInitTime as the reload time. A later
	/// AnsCashItemList replaces m_ShopItem with its first entry.
	/// </summary>
	public void CompleteBuy(uint iInitTime)
	{
		if (Global.CashShopMgr.ReqProductId == m_ShopItem.ProductId)
		{
			Global.WindowMgr.WaitingWindow.Play(true, true, false, null);
			m_Grid.ClearItem(true);
			Global.NetworkMgr.ReqCashItemList((int)ENPCCOMMAND_TYPE.ACHIEVEMENT, (int)ECASHSHOP_CATEGORY_TYPE.NON);
			m_ShopItem.LeftTime = iInitTime;
			
		}
	}
#endregion
}
