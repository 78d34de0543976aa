/*
 * Builds a vertical pop-up menu of buttons from an array of SPopUpMenuBtn entries and places it
 * either at the last NGUI input position or over a given transform. Each button is cloned from a
 * prefab under m_BackWindow, stacked downward, and wired so that a click closes the window and
 * then runs that entry's ClickCallBack. Showing and hiding go through the window manager:
 * SetActiveWindow pushes or pops the display stack, and OnActive takes a popup depth when shown
 * and, when hidden, releases the popup count and destroys the dynamic window.
 */
using System;
using UnityEngine;

public class CPopUpMenuWindow : CWindow
{
    public UIWidget m_BackWindow;

    public GameObject m_PopUpButtonPrefab;

    /// <summary>
    /// Panel whose depth is taken from the window manager's popup counter each time the window is
    /// shown; it is fetched in InitWindow, which must run before OnActive(true).
    /// </summary>
    private UIPanel m_WindowPanel;

    public CPopUpMenuWindow()
    {
    }

    protected override void InitWindow()
    {
        this.m_WindowPanel = base.GetComponent<UIPanel>();
    }

    public override void SetActiveWindow(bool bActive)
    {
        base.SetActiveWindow(bActive);
        if (bActive)
        {
            Global.WindowMgr.AddDisplayPopup(EWINDOW_ID.PopUpMenuWindow, null);
        }
        else
        {
            Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.PopUpMenuWindow);
        }
    }

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);
        if (!bActive)
        {
            Global.WindowMgr.DecPopupCount(this);
            Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.PopUpMenuWindow);
        }
        else
        {
            this.m_WindowPanel.depth = Global.WindowMgr.IncPopupCount(this);
        }
    }

    public void OnClose()
    {
        this.SetActiveWindow(false);
    }

    /// <summary>
    /// Moves the back window to a screen point, clamped so that a box of Size extending to the
    /// right of and below that point stays on screen.
    /// </summary>
    private void SetPosition(Vector3 Size, Vector2 Pos)
    {
        Camera popupCamera = Global.WindowMgr.PopUp_Root.m_PopupCamera;
        if (popupCamera != null)
        {
            // Converts the pixel position into viewport coordinates from 0 to 1.
            Pos.x = Mathf.Clamp01(Pos.x / (float)Screen.width);
            Pos.y = Mathf.Clamp01(Pos.y / (float)Screen.height);
            // Converts the camera's half-height into the parent's local units, so num2 below is
            // screen pixels per local unit.
            float num = popupCamera.orthographicSize / this.m_BackWindow.transform.parent.lossyScale.y;
            float num2 = (float)Screen.height * 0.5f / num;
            // Expresses Size as a fraction of the screen; with 540 pixels per half-screen and num
            // equal to 540, num2 is 1, so a 200-wide menu on a 1920-wide screen takes about 0.104
            // of the width.
            Vector2 sizeRatio = new Vector2(num2 * Size.x / (float)Screen.width, num2 * Size.y / (float)Screen.height);
            // Keeps the right edge inside the screen by lowering x, and the bottom edge inside by
            // raising y, since the menu extends downward from the point.
            Pos.x = Mathf.Min(Pos.x, 1f - sizeRatio.x);
            Pos.y = Mathf.Max(Pos.y, sizeRatio.y);
            this.m_BackWindow.transform.position = popupCamera.ViewportToWorldPoint(Pos);
            // Rounds the resulting local position to whole units after the world-space placement.
            Pos = this.m_BackWindow.transform.localPosition;
            Pos.x = Mathf.Round(Pos.x);
            Pos.y = Mathf.Round(Pos.y);
            this.m_BackWindow.transform.localPosition = Pos;
        }
    }

    /// <summary>
    /// Lays out the buttons and clamps the menu to the last UICamera event position, which is read
    /// before anything else in the call. Returns without building anything if no prefab is
    /// assigned.
    /// </summary>
    public void SetPopUpMenu(SPopUpMenuBtn[] Event, Vector2 BtnSize, string Atlas = null, string SpriteName = null)
    {
        Vector2 lastEventPosition = UICamera.lastEventPosition;
        if (this.m_PopUpButtonPrefab == null)
        {
            return;
        }
        // The first button's centre sits half a button below the top; a 40-high button starts at
        // -20.
        int num = (int)BtnSize.y / 2 * -1;
        // The back window is 10 units wider than a button; its height starts at 0 and grows by the
        // button height plus a 2-unit gap per button.
        this.m_BackWindow.width = (int)BtnSize.x + 10;
        this.m_BackWindow.height = 0;
        for (int i = 0; i < (int)Event.Length; i++)
        {
            GameObject gameObject = NGUITools.AddChild(this.m_BackWindow.gameObject, this.m_PopUpButtonPrefab);
            CButtonControl component = gameObject.GetComponent<CButtonControl>();
            if (component == null)
            {
                // A prefab without CButtonControl ends the whole build: this clone is destroyed,
                // buttons made earlier remain, and SetPosition is not reached.
                UnityEngine.Object.Destroy(gameObject);
                return;
            }
            else
            {
                if (Atlas != null && SpriteName != null)
                {
                    component.m_Background.atlas = IGlobal.ResMgr.LoadUIAtlas(Atlas);
                    component.m_Background.spriteName = SpriteName;
                }
                component.SetSize((int)BtnSize.x, (int)BtnSize.y, false);
                component.transform.localPosition = new Vector3(0f, (float)num, 0f);
                // With 40-high buttons the centres run -20, -62, -104, and after three buttons the
                // back window height is 126.
                num = num + ((int)BtnSize.y + 2) * -1;
                this.m_BackWindow.height = this.m_BackWindow.height + ((int)BtnSize.y + 2);
                component.gameObject.SetActive(true);
                // m_TempData carries the entry so that OnButtonClick can cast it back to
                // SPopUpMenuBtn and run its callback.
                component.m_TempData = Event[i];
                component.SetText(Event[i].InterfaceMsgID);
                // Binds OnButtonClick by name and passes this button as its only argument.
                EventDelegate item = new EventDelegate(this, "OnButtonClick");
                item.parameters[0] = Global.WindowMgr.MakeParameter(component, typeof(CButtonControl));
                EventDelegate.Add(component.GetComponent<UIButton>().onClick, item);
            }
        }
        // The box used for clamping is the back window's width and its height plus 10.
        this.SetPosition(new Vector3((float)this.m_BackWindow.width, (float)this.m_BackWindow.height + 10f, 0f), lastEventPosition);
    }

    /// <summary>
    /// Uses the same button layout as the other overload, but skips screen clamping: the back
    /// window is overlaid on Target's position with NGUIMath.OverlayPosition and then shifted by
    /// Offset in local space.
    /// </summary>
    public void SetPopUpMenu(SPopUpMenuBtn[] Event, Vector2 BtnSize, Transform Target, Vector3 Offset, string Atlas = null, string SpriteName = null)
    {
        if (this.m_PopUpButtonPrefab == null)
        {
            return;
        }
        int num = (int)BtnSize.y / 2 * -1;
        this.m_BackWindow.width = (int)BtnSize.x + 10;
        this.m_BackWindow.height = 0;
        for (int i = 0; i < (int)Event.Length; i++)
        {
            GameObject gameObject = NGUITools.AddChild(this.m_BackWindow.gameObject, this.m_PopUpButtonPrefab);
            CButtonControl component = gameObject.GetComponent<CButtonControl>();
            if (component == null)
            {
                UnityEngine.Object.Destroy(gameObject);
                return;
            }
            else
            {
                if (Atlas != null && SpriteName != null)
                {
                    component.m_Background.atlas = IGlobal.ResMgr.LoadUIAtlas(Atlas);
                    component.m_Background.spriteName = SpriteName;
                }
                component.SetSize((int)BtnSize.x, (int)BtnSize.y, false);
                component.transform.localPosition = new Vector3(0f, (float)num, 0f);
                num = num + ((int)BtnSize.y + 2) * -1;
                this.m_BackWindow.height = this.m_BackWindow.height + ((int)BtnSize.y + 2);
                component.gameObject.SetActive(true);
                component.m_TempData = Event[i];
                component.SetText(Event[i].InterfaceMsgID);
                EventDelegate item = new EventDelegate(this, "OnButtonClick");
                item.parameters[0] = Global.WindowMgr.MakeParameter(component, typeof(CButtonControl));
                EventDelegate.Add(component.GetComponent<UIButton>().onClick, item);
            }
        }
        NGUIMath.OverlayPosition(this.m_BackWindow.transform, Target);
        Vector3 localPosition = this.m_BackWindow.transform.localPosition;
        localPosition = localPosition + Offset;
        this.m_BackWindow.transform.localPosition = localPosition;
    }

    /// <summary>
    /// The window is closed before the entry's callback runs, so the callback runs with this menu
    /// already popped from the display stack.
    /// </summary>
    public void OnButtonClick(CButtonControl ButtonControl)
    {
        this.SetActiveWindow(false);
        ((SPopUpMenuBtn)ButtonControl.m_TempData).ClickCallBack();
    }
}
