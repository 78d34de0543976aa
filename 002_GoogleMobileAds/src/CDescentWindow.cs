/*
 * Pairs a target item with a material item of the same Type and SubType that is more enhanced,
 * shows the consumable that the pairing needs, and sends both slot positions to the server. The
 * target goes through SetDescentItem and SetDescent. The material goes through SetMaterialItem,
 * SetDescentMaterialItem and SetDescentNeedItem. Each path checks the new pick against what the
 * other slot already holds. Selected items stay locked until a clear routine unlocks them. The
 * server reply arrives in UpdateResult, which plays an effect whose callback, ShowResult, empties
 * both slots.
 */
using System;
using UnityEngine;

#region Enchant

public class CDescentWindow : CWindow
{
	/// <summary>
	/// Target item, locked while it sits in the slot.
	/// </summary>
	private CItem m_Item = null;
	private CItem m_MaterialItem = null;
	/// <summary>
	/// Filled by SetDescentNeedItem from the material's descent table row and nulled by
	/// ClearMaterialIcon, so it is only valid while a material is selected.
	/// </summary>
	private SItemDEF? m_NeedItemDef = null;
	private SItemDescent? m_ItemDescent = null;

	#region NGUI UI Object Variables
	public GameObject	m_MaterialItemIconPos	= null;
	public GameObject	m_DescentItemIconPos	= null;
	public GameObject	m_NeedItemIconPos		= null;

	private CIcon2D		m_MaterialItemIcon		= null;
	private CIcon2D		m_DescentItemIcon		= null;
	private CIcon2D		m_NeedItemIcon			= null;

    public UILabel       m_ItemInfoLabel		= null;
	public UILabel       m_MaterialInfoLabel	= null;
	#endregion

	/// <summary>
	/// Kept by UpdateResult so that ShowResult, which runs later as an effect callback, can pick
	/// the success or failure branch.
	/// </summary>
	private bool m_bResult = false;

	#region Getter & Setter
	public CItem DescentItem
	{
		get { return m_Item; }
	}

	public CItem MaterailItem
	{
		get { return m_MaterialItem; }
	}
	#endregion

	protected override void	InitWindow()
	{
		#region CIcon2D
		// The icons must exist before Clear runs, because InfoClear calls Reset on each of them.
		m_MaterialItemIcon	= Global.WindowMgr.CreateIcon2D(m_MaterialItemIconPos, this, "OnMaterialIconCLick").GetComponent<CIcon2D>(); 
		m_DescentItemIcon	= Global.WindowMgr.CreateIcon2D(m_DescentItemIconPos, this, "OnIconClick").GetComponent<CIcon2D>();
		m_NeedItemIcon		= Global.WindowMgr.CreateIcon2D(m_NeedItemIconPos, this, "OnNeedItemIconClick").GetComponent<CIcon2D>();
		#endregion

		Clear();
	}

	public override void OnActive(bool bActive)
    {
		base.OnActive(bActive);
		// Clear runs on both activation and deactivation, so closing the window releases the locks
		// on any selected items.
		Clear();
	}

	private void Clear()
	{
		ItemClear();	
		InfoClear();
	}

	private void ItemClear()
	{
		// Each item is unlocked before its reference is dropped; dropping it first would leave the
		// item locked with nothing left to unlock it.
		if (m_Item != null)					m_Item.SetLock(false);
		m_Item = null;

		if (m_MaterialItem != null)			m_MaterialItem.SetLock(false);
		m_MaterialItem = null;
	}

    private void InfoClear()
    {
        m_DescentItemIcon.Reset();
        m_MaterialItemIcon.Reset();
        m_NeedItemIcon.Reset();
        m_NeedItemIcon.gameObject.SetActive(false);
        m_ItemInfoLabel.text		= string.Empty;
		m_MaterialInfoLabel.text	= string.Empty;
		m_bResult = false;
    }

	public bool IsDescentItem(CItem Item)
	{
		if (Item == null)					return false;
		if (m_Item == null)					return false;
		if (m_Item == Item)					return true;
		return false;
	}

	public bool IsMaterialItem(CItem Item)
	{
		if (Item == null)						return false;
		if (m_MaterialItem == null)				return false;
		if (m_MaterialItem == Item)				return true;
		return false;
	}

	/// <summary>
	/// Routes an item into the material slot, after filtering out items with EnhanceId 0 and items
	/// whose Type is 0 or 20 and up. For example, Type 5 passes and Type 20 returns without effect.
	/// </summary>
	public void SetItem(CItem Item)
	{
		if (Item == null)												return;

		if (Item.ItemDef.Value.EnhanceId == 0)							return;

		if (Item.ItemDef.Value.Type == 0)								return;
		if (Item.ItemDef.Value.Type >= 20)								return;

		SetMaterialItem(Item);
	}

	#region Descent Weapon
	public void SetDescentItem(CItem Item)
	{
		if (Item == null)									return;

		if (Item.ItemDef.Value.EnhanceId == 0)				return;

		// The do/while(false) lets each check break out after showing its prompt, so SetDescent at
		// the bottom is reached only when no check fired.
		do {
			if (Item == m_Item)
			{
				ClearDescentIcon();
				break;
			}

			// An item in slot positions 0 through 31 is not selected. Instead a prompt offers to
			// use it through ItemUse.
			if (0 <= Item.m_SlotPos && 32 > Item.m_SlotPos)
			{
				Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText((int)Ui.UI_2550)
						, EMSG_BOX_STYLE.MsgOkCancel
						, this
						, (Boolean bResult) =>
			            {
							if(bResult == true)
								Global.ItemMgr.ItemUse(Item.m_SlotPos, 1, true);
			            }
						);
				break;
			}

			// Class and level limits do not block selection; they ask for confirmation and then
			// call SetDescent. A limit value of 0 means no limit. For example, MinLev 30 with a
			// level 25 hero shows the UI_2506 prompt.
			if (Item.ItemLimit.Value.Class != 0
				&& Item.ItemLimit.Value.Class != Global.HERO.ObjectInfo.m_Class)
			{
				Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText((int)Ui.UI_2505)
					, EMSG_BOX_STYLE.MsgOkCancel
					, this
					, (Boolean bResult) =>
					{
						if(bResult == true)
							SetDescent(Item);
					}
					);
				break;
			}

			if (Item.ItemLimit.Value.MinLev != 0 
				&& Item.ItemLimit.Value.MinLev > Global.HERO.ObjectInfo.m_Lev)
			{
				Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText((int)Ui.UI_2506)
					, EMSG_BOX_STYLE.MsgOkCancel
					, this
					, (Boolean bResult) =>
					{
						if(bResult == true)
							SetDescent(Item);
					}
					);
				break;
			}

			if (Item.ItemLimit.Value.MaxLev != 0 
				&& Item.ItemLimit.Value.MaxLev < Global.HERO.ObjectInfo.m_Lev
				)
			{
				Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText((int)Ui.UI_2507)
					, EMSG_BOX_STYLE.MsgOkCancel
					, this
					, (Boolean bResult) =>
					{
						if(bResult == true)
							SetDescent(Item);
					}
					);
				break;
			}

			SetDescent(Item);	
		} while (false);
	}

	/// <summary>
	/// Choosing the current target again toggles it off. Choosing the current material moves it
	/// into the target slot after clearing the material slot.
	/// </summary>
	private void SetDescent(CItem Item)
	{
		if (Item == null)				return;

		do
		{
			if (Item == m_Item)
			{
				ClearDescentIcon();
				break;
			}

			if (null != m_MaterialItem)
			{
				if (m_MaterialItem == Item)
				{
					ClearMaterialIcon();
				}
				else
				{
					// The material must match Type and SubType and be strictly more enhanced. For
					// example, a +7 material with a +7 target is refused with UI_395.
					if (m_MaterialItem.ItemDef.Value.Type != Item.ItemDef.Value.Type)
					{
						Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText((int)(Ui.UI_396)));
						break;
					}
					if (m_MaterialItem.ItemDef.Value.SubType != Item.ItemDef.Value.SubType)
					{
						Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText((int)(Ui.UI_396)));
						break;
					}
					if (m_MaterialItem.GetEnhanced() <= Item.GetEnhanced())
					{
						Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText((int)(Ui.UI_395)));
						break;
					}
				}
			}

			// The previous target is unlocked before being replaced, so at most one target is
			// locked at a time.
			if (null != m_Item)			m_Item.SetLock(false);
			m_Item = null;

			m_Item = Item;
			m_DescentItemIcon.SetItem(m_Item);
			m_Item.SetLock(true);

			m_ItemInfoLabel.text	= IGlobal.DataMgr.GetNameText(m_Item.ItemDef.Value.NameId);

		}while(false);
	}


	#endregion

	#region Material Item
	public void SetMaterialItem(CItem Item)
	{
		if (Item == null)									return;

		// Same slot 0 through 31 rule as SetDescentItem, using the UI_2551 text.
		if (0 <= Item.m_SlotPos && 32 > Item.m_SlotPos)
		{
			Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText((int)Ui.UI_2551)
					, EMSG_BOX_STYLE.MsgOkCancel
					, this
					, (Boolean bResult) =>
			            {
							if(bResult == true)
								Global.ItemMgr.ItemUse(Item.m_SlotPos, 1, true);
			            }
						);
			return;
		}
		
		// A material with an enhance level of 0 or below cannot be used.
		if (0 >= Item.GetEnhanced())
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText((int)(Ui.UI_2501)));
			return;
		}

		// An item with options is not accepted. The prompt offers to open the crafting workshop
		// with that item, but only when the hero menu is active and the craft contents check
		// passes.
		if (0 < Item.GetOptionCount())
		{
            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText((int)(Ui.UI_2500))
            , EMSG_BOX_STYLE.MsgOkCancel
            , this
            , (Boolean bResult) =>
            {
                if (bResult == true)
                {
                    CHeroMenuWindow window = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
                    if (null != window && Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.CRAFT_LIMIT, true, this))
                    {
                        window.OnShowCraft();
                        CItemWorkshopWindow workshop_window = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
                        workshop_window.SetItem(Item);
                    }
                }
            }
            );
            return;
		}

		SetDescentMaterialItem(Item);
	}

	/// <summary>
	/// Mirrors SetDescent from the material side: the material must exceed the target's level, so a
	/// +3 target accepts a +5 material but not a +3 one.
	/// </summary>
	private void SetDescentMaterialItem(CItem Item)
	{
		do {		
			if (Item == m_MaterialItem)
			{
				ClearMaterialIcon();
				break;
			}
			if(null != m_Item)
			{
				if(m_Item == Item)
				{
					ClearDescentIcon();
				}
				else
				{
					// Like SetDescent, Type and SubType are compared here, but the mismatch
					// returns without a notice.
					if (m_Item.ItemDef.Value.Type != Item.ItemDef.Value.Type
						|| m_Item.ItemDef.Value.SubType != Item.ItemDef.Value.SubType)
					{
						// This return, unlike break, also skips SetDescentNeedItem, so the
						// need-item display keeps the previous material's data.
						return;
					}

					if (m_Item.GetEnhanced() >= Item.GetEnhanced())
					{
						Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText((int)(Ui.UI_395)));
						return;
					}
				}
			}
			if (null != m_MaterialItem)	m_MaterialItem.SetLock(false);
			m_MaterialItem	= null;

			m_MaterialItem = Item;	
			m_MaterialItemIcon.SetItem(m_MaterialItem);
			m_MaterialItem.SetLock(true);

			m_MaterialInfoLabel.text = IGlobal.DataMgr.GetNameText(m_MaterialItem.ItemDef.Value.NameId);

		} while (false);

		// Reached after the toggle-off break too; in that case m_MaterialItem is null and
		// SetDescentNeedItem returns at once.
		SetDescentNeedItem();
	}

	private void SetDescentNeedItem()
	{
		if (m_MaterialItem == null)	return;

		do
		{
			// The descent row is keyed by the material's EnhanceId and its enhance level narrowed
			// to UInt16. If either lookup finds nothing, the need icon stays hidden.
			m_ItemDescent = IGlobal.DataMgr.GetItemDescent(m_MaterialItem.ItemDef.Value.EnhanceId, (UInt16)m_MaterialItem.GetEnhanced());
			if(m_ItemDescent == null)
				break;

			m_NeedItemDef = IGlobal.DataMgr.GetItemDef(m_ItemDescent.Value.ItemId);
			if (m_NeedItemDef == null)
				break;

			m_NeedItemIcon.SetItem(m_NeedItemDef, 0, true);

			// Shows owned over required, for example "3/5" when the inventory holds 3 and the row
			// asks for 5.
			string temp = string.Format("{0}/{1}",
				Global.ItemMgr.GetItemCount_Inven(m_NeedItemDef.Value.Id),
				m_ItemDescent.Value.Amount);

			m_NeedItemIcon.SetCountText(temp);
			m_NeedItemIcon.gameObject.SetActive(true);

		}while (false);
	}

	/// <summary>
	/// Last gate before sending. It rechecks both selections, the enhance ordering and the
	/// need-item count, because inventory may have changed since the pick. Math.Abs turns each
	/// negative code into the positive error text id, for example -1607 into 1607.
	/// </summary>
	private bool CheckDescent()
	{
		if (null == m_Item
			|| null == m_MaterialItem)
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(Math.Abs((short)(-1607))));
			return false;
		}
		if (m_Item.GetEnhanced() >= m_MaterialItem.GetEnhanced())
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(Math.Abs((short)(-1626))));
			return false;
		}
		// Relies on SetDescentNeedItem having filled m_NeedItemDef and m_ItemDescent; if the table
		// lookup failed they stay null and the transfer is refused.
		if (null == m_NeedItemDef || null == m_ItemDescent
			|| Global.ItemMgr.GetItemCount_Inven(m_NeedItemDef.Value.Id) < m_ItemDescent.Value.Amount)
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(Math.Abs((short)(-1602))));
			return false;
		}
		return true;
	}

	#endregion

	public void OnBtnDescent()
	{
		if (CheckDescent() == true)
			Send();
	}

    public void OnBtnBuyDescentStoneClick()
    {
        // The hero menu is activated if needed before switching it to the descent category of the
        // cash shop.
        CHeroMenuWindow window = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);

        if (null != window)
        {
            if (false == window.IsActive())
                window.SetActiveWindow(true);

            window.OnShowCashShopbyCategory(ECASHSHOP_TYPE.INVEN, ECASHSHOP_CATEGORY_TYPE.DESCENT);
        }
    }

	/// <summary>
	/// Clicking the target icon empties the target slot.
	/// </summary>
	public override void OnIconClick(CBaseIcon Icon)
	{
		if (null == Icon)							return;
		ClearDescentIcon();
	}

	public void ClearDescentIcon()
	{
		m_DescentItemIcon.Reset();
		m_ItemInfoLabel.text = string.Empty;

		if (null != m_Item)							m_Item.SetLock(false);
		m_Item = null;
	}

	public void OnMaterialIconCLick(CBaseIcon Icon)
	{
		if (null == Icon)							return;
		ClearMaterialIcon();
	}

	/// <summary>
	/// The need-item fields are cleared along with the material because they were derived from it.
	/// </summary>
	public void ClearMaterialIcon()
	{
		m_MaterialItemIcon.Reset();
		m_NeedItemIcon.Reset();
		m_NeedItemIcon.gameObject.SetActive(false);

		if (null != m_MaterialItem)					m_MaterialItem.SetLock(false);
		m_MaterialItem = null;

		m_NeedItemDef = null;
		m_ItemDescent = null;

		m_MaterialInfoLabel.text	= string.Empty;
	}

	public void OnNeedItemIconClick(CBaseIcon Icon)
	{
		if (null == Icon)								return;

		if (null != m_NeedItemDef)
			Global.ItemMgr.ShowToolTipDef(m_NeedItemDef, false, 0);
	}


	#region Send Message
	private void Send()
	{
		Global.ItemMgr.HideToolTip();

		// While the item network lock is set the request is silently skipped, so repeated clicks
		// during a pending request send nothing.
		if (Global.NetworkMgr.IsNetLock(ENET_LOCK.ITEM) == false)
			Global.NetworkMgr.ReqDescentItem(m_Item.m_SlotPos, m_MaterialItem.m_SlotPos);
	}
	#endregion

	#region Recv Message
	public void UpdateResult(bool bResult)
	{
		m_bResult = bResult;

		CDirectorWindow	window = Global.WindowMgr.GetDynamicWindow<CDirectorWindow>(EWINDOW_ID.DirectorWindow);

		// ShowResult is handed to the director window as the callback for the work effect, with
		// 2.5f passed as its timing argument.
		window.ShowWorkEffectFX2(m_Item, this.gameObject, ShowResult, 2.5f);
    }

	void ShowResult()
	{
		// Success clears both slots at once; failure clears them only after the fail effect's
		// callback. Either way the locks end up released.
		if (m_bResult)
		{
			ClearDescentIcon();
			ClearMaterialIcon();
		}
		else
		{
			CDirectorWindow	window = Global.WindowMgr.GetDynamicWindow<CDirectorWindow>(EWINDOW_ID.DirectorWindow);

			window.ShowFailEffect(this.gameObject, () =>
			{
				ClearDescentIcon();
				ClearMaterialIcon();
			}, 1f);

		}
	}
	#endregion
}


#endregion
