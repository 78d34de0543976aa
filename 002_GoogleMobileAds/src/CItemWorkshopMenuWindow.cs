/*
 * A popup menu that holds one selected item and forwards it to a workshop action. Each action
 * handler asks the active hero menu window to switch modes (enhance, craft, polish, decompose,
 * descent or reforge), then finds the active workshop window and passes m_Item to it, so SetItem
 * must run before any button handler. Showing the window pushes its id onto the manager's display
 * stack, and hiding or destroying it pops the id.
 */
using UnityEngine;

public class CItemWorkshopMenuWindow : CWindow
{
    // let
    private CItem m_Item;

    // method
    void OnDestroy()
    {
        Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.ItemWorkshopMenuWindow);
    }

    protected override void InitWindow()
	{
	}
	
	public override void SetActiveWindow(bool bActive)
	{
	    if (bActive) {
	        // Registers only when the menu is currently hidden, so showing an already visible menu
	        // does not push a second entry.
	        if (this.gameObject.activeSelf == false) {
	            Global.WindowMgr.AddDisplayPopup(EWINDOW_ID.ItemWorkshopMenuWindow);
	        }
	    } else {
	        Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.ItemWorkshopMenuWindow);
        }

		base.SetActiveWindow(bActive);
	}

    public void SetItem(CItem Item)
    {
        m_Item = Item;
    }

    // event

    // 강화
    public void OnSetEnhanced()
    {
        // The hero window must exist and be active; otherwise nothing changes and m_Item is kept.
        CHeroMenuWindow HeroWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);

        if (HeroWindow == null) {
            return;
        }

        if (HeroWindow.IsActive() == false) {
            return;
        }

        HeroWindow.OnShowEnhanced();

        CItemWorkshopWindow ItemWorkshop = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
        if (ItemWorkshop == null) {
            return;
        }

        ItemWorkshop.SetItem(m_Item);
        m_Item = null;
    }

    // 조합
    public void OnSetCraft()
    {
        CHeroMenuWindow HeroWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);

        if (HeroWindow == null)
        {
            return;
        }

        if (HeroWindow.IsActive() == false)
        {
            return;
        }

        HeroWindow.OnShowCraft();

        CItemWorkshopWindow ItemWorkshop = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
        if (ItemWorkshop == null)
        {
            return;
        }

        ItemWorkshop.SetItem(m_Item);
        m_Item = null;
    }

    // 연마
    public void OnSetPolishing()
    {
        CHeroMenuWindow HeroWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);

        if (HeroWindow == null)
        {
            return;
        }

        if (HeroWindow.IsActive() == false)
        {
            return;
        }

        HeroWindow.OnShowPolishing();

        CItemWorkshopWindow ItemWorkshop = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
        if (ItemWorkshop == null)
        {
            return;
        }

        ItemWorkshop.SetItem(m_Item);
        m_Item = null;
    }

    // 분해
    public void OnSetDecompose()
    {
        // 장착 장비시 분해 불가.
        if (IsSelectItemEquipment() == true)
        {
            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(907), EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK, this);
            return;
        }

        CHeroMenuWindow HeroWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);

        if (HeroWindow == null)
        {
            return;
        }

        if (HeroWindow.IsActive() == false)
        {
            return;
        }

        HeroWindow.OnShowDecompose();

        CItemWorkshopWindow ItemWorkshop = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
        if (ItemWorkshop == null)
        {
            return;
        }

        ItemWorkshop.SetItem(m_Item);
        m_Item = null;
    }

    // 강등
    public void OnSetDescent()
    {
        CHeroMenuWindow HeroWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);

        if (HeroWindow == null)
        {
            return;
        }

        if (HeroWindow.IsActive() == false)
        {
            return;
        }

        HeroWindow.OnShowDescent();

        CItemWorkshopWindow ItemWorkshop = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
        if (ItemWorkshop == null)
        {
            return;
        }

        // m_Item is not cleared here, so it remains available after the descent view opens.
        ItemWorkshop.SetItem(m_Item);
    }

    // 완벽 인챈트.
    public void OnSetReforge()
    {
        CHeroMenuWindow HeroWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);

        if (HeroWindow == null)
        {
            return;
        }

        if (HeroWindow.IsActive() == false)
        {
            return;
        }

        HeroWindow.OnShowReforge();

        CItemWorkshopWindow ItemWorkshop = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
        if (ItemWorkshop == null)
        {
            return;
        }

        // Only items whose SubType equals 304 are passed on; otherwise the workshop switches to
        // reforge with no item set, and m_Item is kept either way.
        if (m_Item != null && m_Item.ItemDef.HasValue &&
            m_Item.ItemDef.Value.SubType == 304)
        {
            ItemWorkshop.SetItem(m_Item);
        }
    }

    // CItemWorkshopMenuWindow
    public bool IsSelectItemEquipment()
    {
        if (m_Item == null)
        {
            return false;
        }

        // 장착장비
        if (m_Item.m_SlotPos >= 0 &&
            m_Item.m_SlotPos < 32)
        {
            return true;
        }

        return false;
    }

    public void OnClose()
    {
        SetActiveWindow(false);
    }

    /// <summary>
    /// No step is handled here: every call logs an error and returns with widget null.
    /// </summary>
    public void EnableGuide(EGUIDE_STEP step, MonoBehaviour target, string FunctionName, out UIWidget widget)
    {
        widget = null;

        Debug.LogError("Out of Range... step: " + step.ToString());
    }
}
