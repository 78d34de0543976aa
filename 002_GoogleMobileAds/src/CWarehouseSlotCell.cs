/*
 * Shows one warehouse slot in a reusable scroll list, binding a shared item icon created on first
 * use and toggling the background and lock sprites from the slot type. UpdateData must run before
 * the other handlers, since UpdateLock and OnClick read m_Data without checks. Icon clicks are
 * forwarded to the slot's window. Clicking a locked slot offers a paid warehouse expansion through
 * a point confirmation box.
 */
using UnityEngine;

public class CWarehouseSlotCell : UIReuseScrollViewCell
{
	public UISprite m_Back;
	public UISprite m_Lock;
	private bool m_bInit;
	[HideInInspector]
	public CItemIcon2D m_Icon;

	public CWarehouseSlotData m_Data;

	public void ItemClear()
	{
		if (m_Icon != null)
		{
			m_Icon.SetEquip(false);
			m_Icon.SetSelect(false);
			m_Icon.UnBindItem(true);
		}
	}

	public override void UpdateData(IReuseCellData CellData)
	{
		m_Data = CellData as CWarehouseSlotData;

		// The icon is created once per cell and reused across rebinds; ItemClear then resets the
		// selection, equip mark and binding left by the previous slot.
		if (m_bInit == false)
		{
			m_Icon = Global.WindowMgr.CreateItemIcon2D(m_Back.gameObject, this, null).GetComponent<CItemIcon2D>();
			m_Icon.SetEventParent(gameObject);
			m_Lock.gameObject.SetActive(false);
			m_bInit = true;
		}

		ItemClear();

		// Disabled slots hide the background, which parents the icon, and skip lock and item
		// setup.
		if (m_Data.m_SlotType == CWarehouseSlotData.ESlotType.Disable)
		{
			if (true == m_Back.gameObject.activeSelf)
			{
				m_Back.gameObject.SetActive(false);
			}
			return;
		}

		if(false == m_Back.gameObject.activeSelf)
		{
			m_Back.gameObject.SetActive(true);
		}

		UpdateLock();
		CItem item = m_Data.m_Item;

		if(null == item)
		{
			return;
		}

		m_Icon.BindItem(item, true);
		item.AddLinkIcon(m_Icon);

		// Reselects the icon when the window still marks this item index as selected, so scrolling
		// keeps the highlight on the new icon instance.
		if (m_Data.m_Win.IsSelectItemIcon(item.m_IDX))
		{
			m_Icon.SetSelect(true);
			m_Data.m_Win.SetSelectItemIcon(m_Icon);
		}
		else
		{
			m_Icon.SetSelect(false);
		}
	}

	public void UpdateLock()
	{
		if (m_Data.m_SlotType == CWarehouseSlotData.ESlotType.Lock)
		{
			if(false == m_Lock.gameObject.activeSelf)
			{
				m_Lock.gameObject.SetActive(true);
			}			
		}
		else
		{
			if (true == m_Lock.gameObject.activeSelf)
			{
				m_Lock.gameObject.SetActive(false);
			}			
		}
	}

	public void OnIconClick(CBaseIcon Icon)
	{
		if (Global.HERO.ObjectState.IsItemStop)
		{
			return;
		}

		if (null == Icon)
		{
			return;
		}

		if (null == m_Icon)
		{
			return;
		}

		if (null == m_Data)
		{
			return;
		}

        if (null == m_Data.m_Win)
		{
			return;
		}

        m_Data.m_Win.OnIconClick(Icon);
	}

    public void OnClick()
    {
        if (m_Data.m_SlotType != CWarehouseSlotData.ESlotType.Lock)
        {
            return;
        }

        if(Global.NetworkMgr.IsNetLock(ENET_LOCK.ITEM))
        {
            return;
        }

        // Next expansion step, counted from the slots still missing: with WarehouseMaxSize 100 and
        // a hero capacity of 60, the lookup index is 41.
        ushort expandInvenIdx = (ushort)(Global.ItemMgr.WarehouseMaxSize - Global.HERO.m_CharacterDef.Value.WareHouseMaxCnt + 1);

        SInvenExpandDef? infoExpanInvenDef = IGlobal.DataMgr.GetInvenExpandDef(expandInvenIdx);

        if (infoExpanInvenDef.HasValue == true)
        {
            Global.WindowMgr.CreateMsgBoxPoint(null,
                IGlobal.DataMgr.GetInterFaceText(825),
                (EPOINT_TYPE)(infoExpanInvenDef.Value.PointType),
                infoExpanInvenDef.Value.PointBalance,
                null,
                delegate(bool bResult)
                {
                    if (bResult)
                    {
                        // The expansion request is sent only when the player confirms the point
                        // box.
                        Global.NetworkMgr.ReqExpandInven(0);

                    }
                });
        }        
    }


}
