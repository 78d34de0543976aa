/*
 * Handles the system menu's buttons. These cover returning to selection or quitting after an
 * OK/Cancel box, screenshot and hide-UI modes, the quick-battle layout, camera zoom steps and the
 * options screen. Both confirm buttons hide the menu at once and act later in the box callback;
 * Cancel brings back the guide window when guide data exists. s_bQuickBattleMode is static, so the
 * quick-battle state survives this window being destroyed on deactivation.
 */
using UnityEngine;


public class CSystemMenuWindow : CWindow
{
    public GameObject m_WindowBack;
    public GameObject m_Container;
    public GameObject m_SysMenuExitBtn;
    public GameObject m_SysMenuExitBtn2;
    public UIButton m_ShortBattleUIBtn;

    static public bool s_bQuickBattleMode = false;

    protected override void InitWindow() { }

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);
        // Deactivating destroys this window's own dynamic instance, so it is rebuilt the next time
        // it opens.
        if (!bActive)
            Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.SystemMenuWindow);
        else
        {
            // While guide data exists, the quick-battle button is disabled.
            if (Global.GameMgr.m_GuideData != null)
                m_ShortBattleUIBtn.isEnabled = false;

            Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.PARTY_TOWER_DEFENSE);
        }
    }

    public void OnBtnSelect()
    {
        // The callback runs after the menu has already been hidden below. OK leaves selection,
        // closes the guide and writes the block list.
        MsgBoxEvent mbe = new MsgBoxEvent((bResult) => {
            if (bResult)
            {
                Global.SelectMgr.ExitSelect();
                CloseGuideWindow();
                Global.FriendMgr.WriteBlockList();
            }
            else
            {
                CheckGuideWindow();
            }
        });

        Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(104), EMSG_BOX_STYLE.OKCANCEL, null, mbe);
        SetActiveWindow(false);
    }

    public void OnBtnExit()
    {
        MsgBoxEvent mbe = new MsgBoxEvent((bResult) => {
            if (bResult)
            {
                // The block list is written before the application quits.
                Global.FriendMgr.WriteBlockList();
                Global.GameMgr.AppliactionQuit();
            }
            else
            {
                CheckGuideWindow();
            }
        });

        Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(103), EMSG_BOX_STYLE.OKCANCEL, null, mbe);
        SetActiveWindow(false);
    }

    public void OnBtnClose()
    {
        SetActiveWindow(false);
        CheckGuideWindow();
    }

    public void OnScrennShotMode()
    {
        Global.WindowMgr.SetScreenShotMode(4);

        Global.WindowMgr.HideWindowAll(null); // active 되어있던 윈도우들만 잠시 비활성화 해준다.
        // Screenshot mode keeps name cards visible, while OnHideUI hides them as well.
        Global.WindowMgr.NameCard_Root.gameObject.SetActive(true);
        Global.CurrentCamera.SetCameraView(4);

        ShowInfoMessage();
    }

    public void OnHideUI()
    {
        Global.WindowMgr.SetScreenShotMode(4);

        Global.WindowMgr.HideWindowAll(null); // active 되어있던 윈도우들만 잠시 비활성화 해준다.
        Global.WindowMgr.NameCard_Root.gameObject.SetActive(false);

        ShowInfoMessage();
    }

    public void OnShortBattleUIMode()
    {
        SetOnOffQuickBattleUIMode();

        ShowInfoMessage();
    }

    void ShowInfoMessage()
    {
        uint szTextGID = 474u;
        Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(szTextGID));
    }

    public static void SetOnOffQuickBattleUIMode()
    {
        // Flipping the static flag decides the direction. On hides the three left-side windows,
        // and off shows them again.
        s_bQuickBattleMode = !s_bQuickBattleMode;
        if (s_bQuickBattleMode)
        {
            Global.WindowMgr.HideWindow(EWINDOW_ID.LEFT_REMAINDER_SELECTABLE);
            Global.WindowMgr.HideWindow(EWINDOW_ID.LeftPartyWindow);
            Global.WindowMgr.HideWindow(EWINDOW_ID.LeftQuestWindow);
        }
        else
        {
            Global.WindowMgr.ShowWindow(EWINDOW_ID.LEFT_REMAINDER_SELECTABLE, false);
            Global.WindowMgr.ShowWindow(EWINDOW_ID.LeftPartyWindow, false);
            Global.WindowMgr.ShowWindow(EWINDOW_ID.LeftQuestWindow, false);
        }

        CHeroStateWindow State = Global.WindowMgr.GetActiveWindow<CHeroStateWindow>(EWINDOW_ID.HeroStateWindow);
        // The hero state window is told about the new mode only if it is active. The menu is
        // hidden either way.
        if (State != null)
            State.SetQuickBattleMode(s_bQuickBattleMode);
        
        Global.WindowMgr.HideWindow(EWINDOW_ID.SystemMenuWindow);
    }

    public void OnCamera()
    {
        // NextCameraView returns an index into CameraOptions, and the camera zooms to that entry.
        int Level = Global.GameMgr.m_Option.NextCameraView();
        Global.CurrentCamera.SetZoom(0.5f, Global.GameMgr.m_Option.CameraOptions[Level]);
    }

    public void OnSystemMenuExit()
    {
        Global.GameMgr.IsOpenBackWindow = true;
        Global.WindowMgr.HideWindow(EWINDOW_ID.SystemMenuWindow);
    }

    public void OnGameOption()
    {
        // Options open through the hero menu window, which is activated first if needed. If that
        // window does not exist, nothing happens.
        CHeroMenuWindow HeroMenuWindow = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
        if (HeroMenuWindow != null)
        {
            if(!HeroMenuWindow.IsActive())
                HeroMenuWindow.SetActiveWindow(true);
            
            HeroMenuWindow.OnShowGameOption(); 
        }
    }

    void CheckGuideWindow()
    {
        // Brings the guide back after a cancelled action; CloseGuideWindow closes it only while it
        // is active.
        if (Global.GameMgr.m_GuideData != null)
            Global.WindowMgr.ActiveWindow(EWINDOW_ID.GuideWindow, false);
    }

    void CloseGuideWindow()
    {
        if (Global.GameMgr.m_GuideData != null)
        {
            CGuideWindow guideWindow = Global.WindowMgr.GetActiveWindow<CGuideWindow>(EWINDOW_ID.GuideWindow);
            if (guideWindow != null)
                guideWindow.Close();
        }
    }
}
