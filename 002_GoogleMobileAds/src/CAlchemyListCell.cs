/*
 * Binds one row of an alchemy list. The row's definition names a result item (ItemIdEx, shown in
 * the main icon and name label) and a required item (ItemId) with its Amount. UpdateData creates
 * both icons on first use, then fills them and highlights the row when the alchemy window's
 * current item has the required definition. It also colors a check mark by whether the inventory
 * holds enough. Clicking either icon shows that item's tooltip and then runs OnClick, which hands
 * a matching inventory item to the alchemy window.
 */
using UnityEngine;

public class CAlchemyListCell : UIReuseScrollViewCell
{
	public GameObject m_IconPos;

	private CIcon2D m_Icon;

	public UILabel m_NameLabel;

	public GameObject m_NeedIconPos;

	private CIcon2D m_NeedIcon;

	public UILabel m_NeedCountLabel;

	public UISprite m_Select;

	public UISprite m_CheckSprite;

	public UILabel m_CheckLabel;

	private CAlchemyListCellData m_Data;

	public override void UpdateData(IReuseCellData CellData)
	{
		this.m_Data = (CellData as CAlchemyListCellData);
		// The cell is reused for many rows, so the icons are created once and kept, and their
		// clicks come back to this cell by method name.
		if (this.m_Icon == null)
		{
			this.m_Icon = Global.WindowMgr.CreateIcon2D(this.m_IconPos.gameObject, this, "OnIconClick").GetComponent<CIcon2D>();
			this.m_Icon.SetEventParent(base.gameObject);
		}
		if (this.m_NeedIcon == null)
		{
			this.m_NeedIcon = Global.WindowMgr.CreateIcon2D(this.m_NeedIconPos.gameObject, this, "OnNeedIconClick").GetComponent<CIcon2D>();
			this.m_NeedIcon.SetEventParent(base.gameObject);
			this.m_NeedIcon.SetSize(45, 45);
		}
		// A missing definition blanks the icons and text through Clear and returns before the
		// highlight or check mark are touched.
		if (!this.m_Data.m_Def.HasValue)
		{
			this.Clear();
			return;
		}
		SItemDEF? itemDef = IGlobal.DataMgr.GetItemDef(this.m_Data.m_Def.Value.ItemIdEx);
		if (!itemDef.HasValue)
		{
			this.Clear();
			return;
		}
		SItemDEF? itemDef2 = IGlobal.DataMgr.GetItemDef(this.m_Data.m_Def.Value.ItemId);
		if (!itemDef2.HasValue)
		{
			this.Clear();
			return;
		}
		CAlchemyWindow activeWindow = Global.WindowMgr.GetActiveWindow<CAlchemyWindow>(EWINDOW_ID.AlchemyWindow);
		if (null != activeWindow && activeWindow.Item != null && activeWindow.Item.m_ItemDefID == this.m_Data.m_Def.Value.ItemId)
		{
			this.m_Select.gameObject.SetActive(true);
		}
		else
		{
			this.m_Select.gameObject.SetActive(false);
		}
		this.m_Icon.SetItem(itemDef, 0u, true);
		this.m_NameLabel.text = IGlobal.DataMgr.GetNameText(itemDef.Value.NameId);
		this.m_NeedIcon.SetItem(itemDef2, 0u, true);
		this.m_NeedCountLabel.text =string.Format("X {0}",this.m_Data.m_Def.Value.Amount);
		// Compares the inventory count of the required item with Amount. With Amount 3, holding 5
		// gives green and interface text 370, while holding 2 gives red and text 371.
		if ((long)Global.ItemMgr.GetItemCount_Inven(this.m_Data.m_Def.Value.ItemId) >= this.m_Data.m_Def.Value.Amount)
		{
			this.m_CheckSprite.color = Color.green;
			this.m_CheckLabel.color = Color.green;
			this.m_CheckLabel.text = IGlobal.DataMgr.GetInterFaceText(370u);
		}
		else
		{
			this.m_CheckSprite.color = Color.red;
			this.m_CheckLabel.color = Color.red;
			this.m_CheckLabel.text = IGlobal.DataMgr.GetInterFaceText(371u);
		}
	}

	private void Clear()
	{
		this.m_Icon.SetDefaultSprite();
		this.m_NeedIcon.SetDefaultSprite();
		this.m_NameLabel.text = string.Empty;
		this.m_NeedCountLabel.text = string.Empty;
	}

	public void OnClick()
	{
		CAlchemyWindow activeWindow = Global.WindowMgr.GetActiveWindow<CAlchemyWindow>(EWINDOW_ID.AlchemyWindow);
		// Acts only when the window is open and active and the stock meets Amount, so clicking a
		// row that is short does nothing.
		if (null != activeWindow && activeWindow.IsActive() && (long)Global.ItemMgr.GetItemCount_Inven(this.m_Data.m_Def.Value.ItemId) >= this.m_Data.m_Def.Value.Amount)
		{
			CItem item = Global.ItemMgr.Find_Inven_DefID_Count(this.m_Data.m_Def.Value.ItemId, false);
			if (item != null)
			{
				activeWindow.SetItem(item, false);
			}
		}
	}

	public void OnIconClick(CBaseIcon Icon)
	{
		SItemDEF? itemDef = IGlobal.DataMgr.GetItemDef(this.m_Data.m_Def.Value.ItemIdEx);
		if (itemDef.HasValue)
		{
			Global.ItemMgr.ShowSimpleToolTip(itemDef, false, 0f);
		}
		this.OnClick();
	}

	public void OnNeedIconClick(CBaseIcon Icon)
	{
		SItemDEF? itemDef = IGlobal.DataMgr.GetItemDef(this.m_Data.m_Def.Value.ItemId);
		if (itemDef.HasValue)
		{
			Global.ItemMgr.ShowSimpleToolTip(itemDef, false, 0f);
		}
		this.OnClick();
	}
}
