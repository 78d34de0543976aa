/*
 * Drives one cell of the monthly VIP purchase window: it shows a cash product's title, price, sale
 * badge, purchase limit state and reward icons, and it opens the purchase confirmation.
 * LoadCategory must run first, because it caches the shop entry, the product definition, the
 * reward lists, the owning window and the VIP type that every other method reads. SetPrice
 * rebuilds the whole cell from that cached state, and UpdateCellInfo and the countdown coroutine
 * both rerun it after the counters change. When a limit with a reset timer is reached,
 * Coroutine_LifeTime ticks once a second until the timer expires and then unlocks the cell again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class CMounthPayInfo : MonoBehaviour
{
	public UILabel m_TitleLabel;

	public UIButton m_Btn;

	public UI2DSprite m_PriceSprite;

	public UILabel m_PriceLabel;

	public UILabel m_PriceLabel_Big;

	public UILabel m_ProductionPriceLabel;

	public UILabel m_CompleteLabel;

	public UILabel m_LifeTimeLabel;

	public GameObject m_SaleSprite;

	public UILabel m_SaleLabel;

	public UILabel m_DailyGetInfoLabel;

	public GameObject m_BtnPremiumReward;

	public GameObject m_BtnGoldReward;

	public CButtonControl[] m_BtnPremiumRewardBtns;

	public CButtonControl[] m_BtnGoldRewardBtns;

	private PacketDataDef.CASHSHOPITEM m_ShopItemInfo;

	private SCashProduct? m_ProductDef;

	/// <summary>
	/// Cached by LoadCategory and used to build the purchase box; the reward buttons fetch their
	/// own copy instead.
	/// </summary>
	private List<SCashProductitemList> m_CashProductItemList;

	/// <summary>
	/// Filled by LoadCategory only for GOLD_VIP or PREMIUM_VIP; for any other type it keeps its
	/// earlier value, which may be null.
	/// </summary>
	private List<SCharacterEventReward> m_CharacterEventRwdList;

	private CMounthPayWindow m_Win;

	private EVIP_TYPE m_eVipType;

	/// <summary>
	/// Numeric price passed to the IAP tracking call on purchase; only the ProductionCost branch of
	/// SetPriceType assigns it.
	/// </summary>
	private float m_fPrice;

	/// <summary>
	/// Time.time in whole seconds when LoadCategory ran; this is the baseline the countdown adds
	/// LeftTime to.
	/// </summary>
	private int m_iLifeTime;

	/// <summary>
	/// Returns 0 until LoadCategory has found a product definition.
	/// </summary>
	public ushort GetProductId
	{
		get
		{
			if (!m_ProductDef.HasValue)
			{
				return 0;
			}
			return m_ProductDef.Value.Id;
		}
	}

	public SCashProduct? ProductData => m_ProductDef;

	public uint BuyCnt => m_ShopItemInfo.Count;

	private void Init()
	{
		m_PriceLabel.text = null;
	}

	/// <summary>
	/// These change only the cached counters; the labels and button do not update until
	/// UpdateCellInfo calls SetPrice.
	/// </summary>
	public void IncreasedShopItemCnt()
	{
		m_ShopItemInfo.Count++;
	}

	public void SetLeftTime(uint iLeftTime)
	{
		m_ShopItemInfo.LeftTime = iLeftTime;
	}

	/// <summary>
	/// Returns false if the product id is unknown, in which case no other state is set. It also
	/// returns false when LimitCount is 0, but only after the cell has been fully set up, so the
	/// caller can tell unlimited products apart from limited ones.
	/// </summary>
	public bool LoadCategory(PacketDataDef.CASHSHOPITEM ShopInfo, CMounthPayWindow Win, EVIP_TYPE eVipType)
	{
		m_ProductDef = IGlobal.DataMgr.GetCashProduct(ShopInfo.ProductId);
		if (!m_ProductDef.HasValue)
		{
			return false;
		}
		m_CashProductItemList = IGlobal.DataMgr.GetCashProductItemList(ShopInfo.ProductId);
		switch (eVipType)
		{
		case EVIP_TYPE.GOLD_VIP:
			IGlobal.DataMgr.GetCharacterEventRewardListByAttrib(1u, ref m_CharacterEventRwdList);
			break;
		case EVIP_TYPE.PREMIUM_VIP:
			IGlobal.DataMgr.GetCharacterEventRewardListByAttrib(2u, ref m_CharacterEventRwdList);
			break;
		}
		m_ShopItemInfo = ShopInfo;
		m_Win = Win;
		m_eVipType = eVipType;
		// Truncated to an int, so the countdown can be off by up to one second.
		m_iLifeTime = (int)Time.time;
		m_TitleLabel.text = IGlobal.DataMgr.GetNameText(m_ProductDef.Value.NameId);
		SetPrice();
		if (m_ProductDef.Value.LimitCount == 0)
		{
			return false;
		}
		return true;
	}

	public void UpdateCellInfo()
	{
		SetPrice();
	}

	private void SetPrice()
	{
		if (!m_ProductDef.HasValue)
		{
			return;
		}
		// Stops any running countdown before the cell is rebuilt, so that calling SetPrice again
		// does not leave two coroutines writing the same label.
		StopCoroutine("Coroutine_LifeTime");
		SetSaleState();
		// Runs before the limit checks so that SetCompleteBuy and SetInitTime can override the
		// price widgets and button state it sets.
		SetPriceInfo();
		m_LifeTimeLabel.text = string.Empty;
		m_DailyGetInfoLabel.gameObject.SetActive(value: false);
		// InitTime 0 with a positive LimitCount means a one-off limit: once Count reaches it, the
		// cell stays complete. Otherwise a reached limit locks the cell only while LeftTime is
		// still positive, and shows the reset countdown.
		if (m_ProductDef.Value.InitTime == 0 && 0 < m_ProductDef.Value.LimitCount)
		{
			if (m_ShopItemInfo.Count >= m_ProductDef.Value.LimitCount)
			{
				SetCompleteBuy();
			}
		}
		else if (m_ShopItemInfo.LeftTime > 0 && m_ProductDef.Value.LimitCount != 0 && m_ShopItemInfo.Count >= m_ProductDef.Value.LimitCount)
		{
			m_DailyGetInfoLabel.gameObject.SetActive(value: true);
			SetInitTime();
		}
		SetRewardBtnState();
	}

	private void SetRewardBtnState()
	{
		m_BtnPremiumReward.SetActive(value: false);
		m_BtnGoldReward.SetActive(value: false);
		switch (m_eVipType)
		{
		case EVIP_TYPE.GOLD_VIP:
			m_BtnGoldReward.SetActive(value: true);
			SetRewardBtnTempDataGold();
			break;
		case EVIP_TYPE.PREMIUM_VIP:
			m_BtnPremiumReward.SetActive(value: true);
			SetRewardBtnTempDataPremium();
			break;
		}
	}

	/// <summary>
	/// Fills the gold reward buttons in order: first the product's own items, then the character
	/// event rewards, stopping once every button is filled. With 4 buttons, 3 usable items and 2
	/// event rewards, the buttons get item, item, item, reward, and the second reward is dropped.
	/// </summary>
	private void SetRewardBtnTempDataGold()
	{
		List<SCashProductitemList> cashProductItemList = IGlobal.DataMgr.GetCashProductItemList(m_ShopItemInfo.ProductId);
		List<SCharacterEventReward> characterEventRewardListByAttrib = null;
		// The reward attribute is the VIP enum value plus one; LoadCategory passes the literals 1
		// and 2 instead.
		IGlobal.DataMgr.GetCharacterEventRewardListByAttrib((uint)(m_eVipType + 1), ref characterEventRewardListByAttrib);
		int num = 0;
		if (cashProductItemList != null)
		{
			for (int i = 0; i < cashProductItemList.Count; i++)
			{
				if (num >= m_BtnGoldRewardBtns.Length)
				{
					break;
				}
				// Type 0 entries are kept only if their item definition exists and its Type is not
				// 32; type 1 entries with id 9 are skipped. Skipped entries do not use up a
				// button.
				if (cashProductItemList[i].Type == 0)
				{
					SItemDEF? itemDef = IGlobal.DataMgr.GetItemDef(cashProductItemList[i].Id);
					if (!itemDef.HasValue || itemDef.Value.Type == 32)
					{
						continue;
					}
				}
				else if (cashProductItemList[i].Type == 1 && cashProductItemList[i].Id == 9)
				{
					continue;
				}
				SMounthPayRewardInfo sMounthPayRewardInfo = default(SMounthPayRewardInfo);
				sMounthPayRewardInfo.ItemId = cashProductItemList[i].Id;
				sMounthPayRewardInfo.RewardType = cashProductItemList[i].Type;
				sMounthPayRewardInfo.eType = EMOUNTHPAYINFO_REWARD_TYPE.CASHITEM;
				m_BtnGoldRewardBtns[num].m_TempData = sMounthPayRewardInfo;
				num++;
			}
		}
		if (characterEventRewardListByAttrib != null)
		{
			for (int j = 0; j < characterEventRewardListByAttrib.Count; j++)
			{
				if (num >= m_BtnGoldRewardBtns.Length)
				{
					break;
				}
				SMounthPayRewardInfo sMounthPayRewardInfo2 = default(SMounthPayRewardInfo);
				sMounthPayRewardInfo2.ItemId = characterEventRewardListByAttrib[j].ItemId;
				sMounthPayRewardInfo2.RewardType = characterEventRewardListByAttrib[j].Type;
				sMounthPayRewardInfo2.eType = EMOUNTHPAYINFO_REWARD_TYPE.REWARD;
				m_BtnGoldRewardBtns[num].m_TempData = sMounthPayRewardInfo2;
				num++;
			}
		}
	}

	/// <summary>
	/// Same fill order and filters as the gold version, applied to the premium button array.
	/// </summary>
	private void SetRewardBtnTempDataPremium()
	{
		List<SCashProductitemList> cashProductItemList = IGlobal.DataMgr.GetCashProductItemList(m_ShopItemInfo.ProductId);
		List<SCharacterEventReward> characterEventRewardListByAttrib = null;
		IGlobal.DataMgr.GetCharacterEventRewardListByAttrib((uint)(m_eVipType + 1), ref characterEventRewardListByAttrib);
		int num = 0;
		if (cashProductItemList != null)
		{
			for (int i = 0; i < cashProductItemList.Count; i++)
			{
				if (num >= m_BtnPremiumRewardBtns.Length)
				{
					break;
				}
				if (cashProductItemList[i].Type == 0)
				{
					SItemDEF? itemDef = IGlobal.DataMgr.GetItemDef(cashProductItemList[i].Id);
					if (!itemDef.HasValue || itemDef.Value.Type == 32)
					{
						continue;
					}
				}
				else if (cashProductItemList[i].Type == 1 && cashProductItemList[i].Id == 9)
				{
					continue;
				}
				SMounthPayRewardInfo sMounthPayRewardInfo = default(SMounthPayRewardInfo);
				sMounthPayRewardInfo.ItemId = cashProductItemList[i].Id;
				sMounthPayRewardInfo.RewardType = cashProductItemList[i].Type;
				sMounthPayRewardInfo.eType = EMOUNTHPAYINFO_REWARD_TYPE.CASHITEM;
				m_BtnPremiumRewardBtns[num].m_TempData = sMounthPayRewardInfo;
				num++;
			}
		}
		if (characterEventRewardListByAttrib != null)
		{
			for (int j = 0; j < characterEventRewardListByAttrib.Count; j++)
			{
				if (num >= m_BtnPremiumRewardBtns.Length)
				{
					break;
				}
				SMounthPayRewardInfo sMounthPayRewardInfo2 = default(SMounthPayRewardInfo);
				sMounthPayRewardInfo2.ItemId = characterEventRewardListByAttrib[j].ItemId;
				sMounthPayRewardInfo2.RewardType = characterEventRewardListByAttrib[j].Type;
				sMounthPayRewardInfo2.eType = EMOUNTHPAYINFO_REWARD_TYPE.REWARD;
				m_BtnPremiumRewardBtns[num].m_TempData = sMounthPayRewardInfo2;
				num++;
			}
		}
	}

	/// <summary>
	/// Calls SetActive only when the visible state actually changes. The badge shows
	/// DiscountImageValue whenever it is nonzero.
	/// </summary>
	private void SetSaleState()
	{
		if (m_ProductDef.HasValue)
		{
			if (m_ProductDef.Value.DiscountImageValue != 0)
			{
				if (!m_SaleSprite.activeSelf)
				{
					m_SaleSprite.SetActive(value: true);
				}
				m_SaleLabel.text = $"{m_ProductDef.Value.DiscountImageValue}";
			}
			else if (m_SaleSprite.activeSelf)
			{
				m_SaleSprite.SetActive(value: false);
			}
		}
		else if (m_SaleSprite.activeSelf)
		{
			m_SaleSprite.SetActive(value: false);
		}
	}

	/// <summary>
	/// Hides every price widget and disables the buy button, leaving only the completion text and
	/// the life time label.
	/// </summary>
	private void SetCompleteBuy()
	{
		m_LifeTimeLabel.gameObject.SetActive(value: true);
		m_PriceSprite.gameObject.SetActive(value: false);
		m_PriceLabel.gameObject.SetActive(value: false);
		m_PriceLabel_Big.gameObject.SetActive(value: false);
		m_ProductionPriceLabel.gameObject.SetActive(value: false);
		m_Btn.isEnabled = false;
		m_CompleteLabel.gameObject.SetActive(value: true);
		m_CompleteLabel.text = IGlobal.DataMgr.GetInterFaceText(340u);
	}

	private void SetInitTime()
	{
		m_LifeTimeLabel.gameObject.SetActive(value: true);
		m_Btn.isEnabled = false;
		// Started by name, so the matching StopCoroutine by name in SetPrice can stop it.
		StartCoroutine("Coroutine_LifeTime");
	}

	private void SetPriceInfo()
	{
		// Hides all price widgets first; the VIP and price type branches then turn back on only
		// the ones they need.
		m_LifeTimeLabel.gameObject.SetActive(value: false);
		m_PriceSprite.gameObject.SetActive(value: false);
		m_PriceLabel.gameObject.SetActive(value: false);
		m_PriceLabel_Big.gameObject.SetActive(value: false);
		if (Global.VipMgr.IsVip())
		{
			SetVIP();
		}
		else
		{
			SetPriceType();
		}
	}

	private void SetVIP()
	{
		// The VIP state only locks the cell when item 31 is in the inventory. Otherwise nothing is
		// shown and the button keeps its previous enabled state.
		CItem cItem = Global.ItemMgr.FindItem(31);
		if (cItem != null)
		{
			m_Btn.isEnabled = false;
			m_PriceSprite.gameObject.SetActive(value: false);
			m_PriceLabel.gameObject.SetActive(value: false);
			m_PriceLabel_Big.gameObject.SetActive(value: false);
			m_ProductionPriceLabel.gameObject.SetActive(value: false);
			// The two texts tell apart the tier this cell sells from the tier the player already
			// holds.
			if (m_eVipType == Global.VipMgr.GetVipType())
			{
				m_CompleteLabel.gameObject.SetActive(value: true);
				m_CompleteLabel.text = IGlobal.DataMgr.GetInterFaceText(8700u);
			}
			else
			{
				m_CompleteLabel.gameObject.SetActive(value: true);
				m_CompleteLabel.text = IGlobal.DataMgr.GetInterFaceText(8701u);
			}
		}
	}

	private void SetPriceType()
	{
		m_PriceSprite.gameObject.SetActive(value: true);
		m_Btn.isEnabled = true;
		string text = string.Empty;
		// For booty, item and point prices, the icon comes from that definition and the amount is
		// formatted with group separators, for example 12345 as "12,345" in an English culture.
		// Cash prices use the atlas from GlobalLocal and the cash shop's own price string with the
		// price rate. If a definition is missing, the icon is not set and the text stays empty.
		switch ((EPROPERTY_TYPE)m_ShopItemInfo.PriceType)
		{
		case EPROPERTY_TYPE.BOOTY:
		{
			SBootyDEF? bootyDef = IGlobal.DataMgr.GetBootyDef(m_ShopItemInfo.PriceId);
			if (bootyDef.HasValue)
			{
				IGlobal.DataMgr.SetAtlasSprite2D(bootyDef.Value.IconId, m_PriceSprite);
				text = $"{m_ShopItemInfo.Price:n0}";
			}
			break;
		}
		case EPROPERTY_TYPE.ITEM:
		{
			SItemDEF? itemDef = IGlobal.DataMgr.GetItemDef(m_ShopItemInfo.PriceId);
			if (itemDef.HasValue)
			{
				IGlobal.DataMgr.SetAtlasSprite2D(itemDef.Value.IconId, m_PriceSprite);
				text = $"{m_ShopItemInfo.Price:n0}";
			}
			break;
		}
		case EPROPERTY_TYPE.POINT:
		{
			SPointDEF? pointDef = IGlobal.DataMgr.GetPointDef((EPOINT_TYPE)m_ShopItemInfo.PriceId);
			if (pointDef.HasValue)
			{
				IGlobal.DataMgr.SetAtlasSprite2D(pointDef.Value.IconId, m_PriceSprite);
				text = $"{m_ShopItemInfo.Price:n0}";
			}
			break;
		}
		case EPROPERTY_TYPE.CASH:
			IGlobal.DataMgr.SetAtlasSprite2D(GlobalLocal.CashAtlasID, m_PriceSprite);
			text = Global.CashShopMgr.GetPriceStr((EPROPERTY_TYPE)m_ShopItemInfo.PriceType, m_ShopItemInfo.Price, m_ShopItemInfo.PriceRate);
			break;
		}
		// With no ProductionCost, the price is shown in the large label only. Otherwise the small
		// label shows the actual price, and m_ProductionPriceLabel shows the ProductionCost amount
		// formatted with the same price type and rate.
		if (m_ProductDef.Value.ProductionCost == 0)
		{
			m_ProductionPriceLabel.gameObject.SetActive(value: false);
			m_PriceLabel_Big.gameObject.SetActive(value: true);
			m_PriceLabel_Big.text = text;
		}
		else
		{
			m_PriceLabel.gameObject.SetActive(value: true);
			m_PriceLabel.text = text;
			m_fPrice = Global.CashShopMgr.GetPrice((EPROPERTY_TYPE)m_ShopItemInfo.PriceType, m_ShopItemInfo.Price, m_ShopItemInfo.PriceRate);
			m_ProductionPriceLabel.text = Global.CashShopMgr.GetPriceStr((EPROPERTY_TYPE)m_ShopItemInfo.PriceType, m_ProductDef.Value.ProductionCost, m_ShopItemInfo.PriceRate);
		}
	}

	public void OnBtnPayMounth()
	{
		// Ignores clicks if the cell is not loaded or its window is missing or inactive.
		if (null == m_Win || !m_Win.IsActive() || !m_ProductDef.HasValue)
		{
			return;
		}
		List<SCashProductitemList> list = IGlobal.DataMgr.GetCashProductItemList(m_ProductDef.Value.Id);
		// The inventory check uses a freshly fetched item list, while the box contents below use
		// the list cached at load.
		if (!Global.ItemMgr.CheckInvenforCashShop(list))
		{
			return;
		}
		List<SMsgCashShopBoxData> list2 = new List<SMsgCashShopBoxData>();
		if (m_CashProductItemList != null)
		{
			for (int i = 0; i < m_CashProductItemList.Count; i++)
			{
				SMsgCashShopBoxData item = default(SMsgCashShopBoxData);
				item.Id = m_CashProductItemList[i].Id;
				item.Type = (EPROPERTY_TYPE)m_CashProductItemList[i].Type;
				item.Count = m_CashProductItemList[i].Amount;
				item.szAddMsg = IGlobal.DataMgr.GetInterFaceText(8500u);
				list2.Add(item);
			}
		}
		// Event rewards are converted from post item types to property types. Any other type keeps
		// the struct's default Type, and the minimum amount is shown as the count.
		if (m_CharacterEventRwdList != null)
		{
			for (int j = 0; j < m_CharacterEventRwdList.Count; j++)
			{
				SMsgCashShopBoxData item2 = default(SMsgCashShopBoxData);
				item2.Id = m_CharacterEventRwdList[j].ItemId;
				switch ((EPOSTITEM_TYPE)m_CharacterEventRwdList[j].Type)
				{
				case EPOSTITEM_TYPE.BOOTY:
					item2.Type = EPROPERTY_TYPE.BOOTY;
					break;
				case EPOSTITEM_TYPE.ITEM:
					item2.Type = EPROPERTY_TYPE.ITEM;
					break;
				case EPOSTITEM_TYPE.POINT:
					item2.Type = EPROPERTY_TYPE.POINT;
					break;
				}
				item2.Count = m_CharacterEventRwdList[j].MinAmount;
				item2.szAddMsg = IGlobal.DataMgr.GetInterFaceText(8501u);
				list2.Add(item2);
			}
		}
		// Set before the box opens so that the purchase response can be matched to this product;
		// cancelling the box resets it to 0.
		Global.CashShopMgr.ReqProductId = m_ShopItemInfo.ProductId;
		Global.WindowMgr.CreateMsgCashShopBox(m_Win, ECASHSHOP_CATEGORY_TYPE.VIP, (EPROPERTY_TYPE)m_ShopItemInfo.PriceType, m_ShopItemInfo.PriceId, m_ShopItemInfo.Price, IGlobal.DataMgr.GetInterFaceText(8599u), IGlobal.DataMgr.GetNameText(m_ProductDef.Value.NameId), list2, bForcedNoWithraw: false, null, delegate(bool bResult)
		{
			if (bResult)
			{
				// Price type 10 goes through the in-app payment flow and reports m_fPrice to
				// tracking; every other price type is bought with a direct network request. Both
				// paths show the waiting window first.
				if (m_ShopItemInfo.PriceType == 10)
				{
					Global.WindowMgr.WaitingWindow.Play(true, true, false, null);
					Global.IAPManager.ReqPaymentPayload(m_ShopItemInfo.szCode, m_ShopItemInfo.ProductId, m_ShopItemInfo.Price);
					Global.IgawMgr.SetPrice(m_fPrice);
				}
				else
				{
					Global.WindowMgr.WaitingWindow.Play(true, true, false, null);
					Global.NetworkMgr.ReqBuyCashItem(m_ShopItemInfo.ProductId);
				}
			}
			else
			{
				Global.CashShopMgr.ReqProductId = 0;
			}
		});
	}

	/// <summary>
	/// The meaning of RewardType depends on eType: cash items read it as a property type, and event
	/// rewards read it as a post item type, which also allows character experience.
	/// </summary>
	public void OnRewardBtnClick(CButtonControl BtnCntrl)
	{
		if (null == BtnCntrl || BtnCntrl.m_TempData == null)
		{
			return;
		}
		SMounthPayRewardInfo? sMounthPayRewardInfo = (SMounthPayRewardInfo)BtnCntrl.m_TempData;
		if (!sMounthPayRewardInfo.HasValue)
		{
			return;
		}
		if (sMounthPayRewardInfo.Value.eType == EMOUNTHPAYINFO_REWARD_TYPE.CASHITEM)
		{
			switch ((EPROPERTY_TYPE)sMounthPayRewardInfo.Value.RewardType)
			{
			case EPROPERTY_TYPE.BOOTY:
			{
				SBootyDEF? bootyDef2 = IGlobal.DataMgr.GetBootyDef(sMounthPayRewardInfo.Value.ItemId);
				if (bootyDef2.HasValue)
				{
					Global.BootyMgr.ShowToolTip(bootyDef2);
				}
				break;
			}
			case EPROPERTY_TYPE.ITEM:
			{
				SItemDEF? itemDef2 = IGlobal.DataMgr.GetItemDef(sMounthPayRewardInfo.Value.ItemId);
				if (itemDef2.HasValue)
				{
					Global.ItemMgr.ShowSimpleToolTip(itemDef2);
				}
				break;
			}
			case EPROPERTY_TYPE.POINT:
				CCurrencyManager.ShowToolTip((EPOINT_TYPE)sMounthPayRewardInfo.Value.ItemId);
				break;
			}
		}
		else
		{
			switch ((EPOSTITEM_TYPE)sMounthPayRewardInfo.Value.RewardType)
			{
			case EPOSTITEM_TYPE.ITEM:
			{
				SItemDEF? itemDef = IGlobal.DataMgr.GetItemDef(sMounthPayRewardInfo.Value.ItemId);
				if (itemDef.HasValue)
				{
					Global.ItemMgr.ShowSimpleToolTip(itemDef);
				}
				break;
			}
			case EPOSTITEM_TYPE.POINT:
				CCurrencyManager.ShowToolTip((EPOINT_TYPE)sMounthPayRewardInfo.Value.ItemId);
				break;
			case EPOSTITEM_TYPE.BOOTY:
			{
				SBootyDEF? bootyDef = IGlobal.DataMgr.GetBootyDef(sMounthPayRewardInfo.Value.ItemId);
				if (bootyDef.HasValue)
				{
					Global.BootyMgr.ShowToolTip(bootyDef);
				}
				break;
			}
			case EPOSTITEM_TYPE.CHAREXP:
				CCurrencyManager.ShowToolTipExp();
				break;
			}
		}
	}

	private IEnumerator Coroutine_LifeTime()
	{
		StringBuilder SB = new StringBuilder();
		WaitForSeconds Wait = new WaitForSeconds(1f);
		while (true)
		{
			// Remaining seconds are baseline plus LeftTime minus now, clamped at 0. For example,
			// loaded at 100 with LeftTime 3700, at 160 this is 3640 seconds, which is 1 hour 0
			// minutes 40 seconds.
			int temp = (int)((long)m_iLifeTime + (long)m_ShopItemInfo.LeftTime - Time.time);
			if (temp <= 0)
			{
				temp = 0;
			}
			TimeSpan TS = TimeSpan.FromSeconds(temp);
			int days = TS.Days;
			int hours = TS.Hours;
			int minutes = TS.Minutes;
			int seconds = TS.Seconds;
			SB.Clear();
			SB.Append(IGlobal.DataMgr.GetInterFaceText(118u));
			SB.Append("\n");
			// Only the two largest nonzero units are shown: for 3640 seconds the hours branch
			// formats 1 hour and 0 minutes.
			if (days != 0)
			{
				SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText(325u), days, hours);
			}
			else if (hours != 0)
			{
				SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText(326u), hours, minutes);
			}
			else if (minutes != 0)
			{
				SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText(327u), minutes, seconds);
			}
			else
			{
				SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText(323u), seconds);
			}
			m_LifeTimeLabel.text = SB.ToString();
			// On expiry, LeftTime is cleared and Count drops by one, so SetPrice finds the limit
			// no longer reached and the timer branch no longer applies. The rebuilt cell then
			// enables buying through SetPriceType when the player is not VIP.
			if (temp == 0)
			{
				m_ShopItemInfo.LeftTime = 0u;
				m_ShopItemInfo.Count = m_ShopItemInfo.Count - 1;
				SetPrice();
				break;
			}
			yield return Wait;
		}
	}

	/// <summary>
	/// Stored in a button's m_TempData by the reward fill methods and read back in
	/// OnRewardBtnClick.
	/// </summary>
	private struct SMounthPayRewardInfo
	{
		public uint RewardType;

		public ushort ItemId;

		public EMOUNTHPAYINFO_REWARD_TYPE eType;
	}
}
