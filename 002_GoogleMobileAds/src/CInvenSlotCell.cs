/*
 * Displays one inventory slot by binding the item at the slot's position to a lazily created 2D
 * icon. It also shows the slot's disabled, locked, equipped and selected states. UpdateData
 * creates the icon once and clears it, then applies slot state, lock, item, equip and selection in
 * that order. It relies on the cell data holding the owning window. OnIconClick forwards icon
 * presses to that window, while OnClick on a locked slot offers to buy more inventory space.
 */
using UnityEngine;

public class CInvenSlotCell : UIReuseScrollViewCell
{
    public UISprite m_Back;
    public UISprite m_Lock;

    /// <summary>
    /// Set after the first UpdateData so the icon is created only once per cell.
    /// </summary>
    private bool    m_bInit         = false;
    [HideInInspector]
    public CItemIcon2D m_Icon;
    public CInvenSlotData m_Data;

    public void ItemClear()
    {
        if (m_Icon != null)
        {
            m_Icon.SetEquip(false);
            m_Icon.SetSelect(false);
            m_Icon.UnBindItem();
        }
    }

	public override void UpdateData( IReuseCellData CellData )
    {
        m_Data = CellData as CInvenSlotData;
           
        if (m_bInit == false)
        {
            // The icon is created under the back sprite and sends its events to this cell.
            m_Icon = Global.WindowMgr.CreateItemIcon2D(m_Back.gameObject, this).GetComponent<CItemIcon2D>();
            m_Icon.SetEventParent(gameObject);
            m_Lock.gameObject.SetActive(false);
            m_bInit = true;
        }
        
        // Clearing first keeps a recycled cell from showing the item, equip mark or select mark of
        // its previous slot.
        ItemClear();

        // A disabled slot hides its back sprite and shows nothing else.
        if (m_Data.m_SlotType == CInvenSlotData.ESlotType.Disable)
        {
            if (m_Back.gameObject.activeSelf == true)
            {
                m_Back.gameObject.SetActive(false);
            }
            return;
        }
        else
        {
            if (m_Back.gameObject.activeSelf == false)
            {
                m_Back.gameObject.SetActive(true);
            }
        }
        // 잠금 상태 셋팅
        UpdateLock();
      
        // An empty position leaves the cleared icon with no item.
        CItem _Item = Global.ItemMgr.FindItem(m_Data.m_ItemSlotPos);
        if (_Item == null)
            return;

        m_Icon.BindItem(_Item);
        // The item also keeps a link to this icon.
        _Item.AddLinkIcon(m_Icon);

        // 착용 아이템 표시
        if (_Item.m_SlotPos < 32)
        {
            // Slot positions below 32 are equipped slots and get the equip mark.
            m_Icon.SetEquip(true);
        }
        else
        {
            m_Icon.SetEquip(false);
        }

        // 선택 아이템이 있을경우
        if (m_Data.m_Win.IsSelectItemIcon(_Item.m_IDX) == true)
        {
            // 선택표시
            m_Icon.SetSelect(true);
            // 해당 Icon 선택
            m_Data.m_Win.SetSelectItemIcon(m_Icon);
        }
        else
        {
            // An item the window does not report as selected loses the mark; a selected one is
            // instead re-registered with the window, so the selection follows whichever recycled
            // icon now shows that item.
            m_Icon.SetSelect(false);
        }
    }

    // 아이템/슬롯 상태에 따른 UI표시
    public void UpdateLock()
    {
        // With no hero, the lock sprite keeps its current state.
        if(Global.HERO != null)
        {
            // The lock shows for locked slots and for every slot while the hero's item use is
            // stopped.
            if (m_Data.m_SlotType == CInvenSlotData.ESlotType.Lock || Global.HERO.ObjectState.IsItemStop == true)
            {
                if (m_Lock.gameObject.activeSelf == false)
                {
                    m_Lock.gameObject.SetActive(true);
                }
            }
            else
            {
                if (m_Lock.gameObject.activeSelf == true)
                {
                    m_Lock.gameObject.SetActive(false);
                }
            }
        }
    }

    public void OnIconClick(CBaseIcon Icon)
    {
        // 아이템 막힘 상태
        if (Global.HERO.ObjectState.IsItemStop == true)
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

        if (m_Data == null)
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
        // Only a locked slot reacts to a plain click, by offering an inventory expansion once the
        // hero, definition, item stop and network lock checks pass.
        if (m_Data == null)
        {
            return;
        }
        // 인벤토리 확장
        if (m_Data.m_SlotType != CInvenSlotData.ESlotType.Lock)
        {
            return;
        }
        if (Global.HERO == null)
        {
            return;
        }

        SCharacterDEF? _CharDef = Global.HERO.m_CharacterDef;
        if (_CharDef.HasValue == false)
        {
            return;
        }

        if (Global.HERO.ObjectState.IsItemStop == true)
        {
            return;
        }

        // Network lock 제한
        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.ITEM))
        {
            return;
        }

        // The 32 equip positions and the character's base count are subtracted from the current
        // size and one is added, giving the key for the expansion definition; for example,
        // InvenMaxSize 132 with InvenMaxCnt 80 gives 132 - 32 - 80 + 1 = 21.
        ushort _expandOffset = (ushort)(Global.ItemMgr.InvenMaxSize - 32 - Global.HERO.m_CharacterDef.Value.InvenMaxCnt + 1);

        SInvenExpandDef? _Def = IGlobal.DataMgr.GetInvenExpandDef(_expandOffset);
        if (!_Def.HasValue)
            return;

        // The box shows the cost from the definition, and only a yes answer sends the request to
        // expand by 1.
        Global.WindowMgr.CreateMsgBoxPoint(null, IGlobal.DataMgr.GetInterFaceText(149), (EPOINT_TYPE)_Def.Value.PointType, _Def.Value.PointBalance, null, delegate(bool bResult)
        {
            if (bResult == true)
            {
                Global.NetworkMgr.ReqExpandInven(1);
            }
        });
    }
}
