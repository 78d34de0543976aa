/*
 * Offers a language picker grid built from GlobalLocal's language list, with a title label taken
 * from patch text. Choosing a language stores and saves it in the game options, applies it and
 * reloads the patch text. Then, if the current field ID is 1000 or higher, all dynamic text is
 * reloaded and the game returns to login; otherwise the callback receives true. Closing instead
 * passes false to the callback. Both paths pop the display stack and destroy the dynamic window.
 */
using UnityEngine;
using System;
//언어 설정 윈도우
public class CLanguageSelectWindow : CWindow
{
    public UILabel m_Label;
    public UIReuseGrid m_Grid;

    public GameObject m_CloseBtn;

    private Action<bool> m_CallBack;

    protected override void InitWindow()
    {
        m_Grid.InitData(null);
        m_Label.text = IGlobal.DataMgr.GetPatchText(30000u);
    }

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);

        // The grid is rebuilt on every activation.
        if (bActive)
        {
            AddData();
            Global.WindowMgr.AddDisplayPopup(EWINDOW_ID.LanguageSelectWindow, null);
        }
    }

    public void SetCloseBtn(bool bActive)
    {
        if (bActive)
        {
            if (m_CloseBtn.gameObject.activeSelf == false)
                m_CloseBtn.gameObject.SetActive(true);
        }
        else
        {
            if (m_CloseBtn.gameObject.activeSelf == true)
                m_CloseBtn.gameObject.SetActive(false);
        }
    }

    public void AddData()
    {
        // Clearing first stops repeated activations from duplicating entries.
        m_Grid.ClearItem(false);

        ELANGUAGE_TYPE[] LanguageList = GlobalLocal.GetLanguageList();
        for (int i = 0; i < LanguageList.Length; ++i)
        {
            CLanguageSelectCellData Data = new CLanguageSelectCellData();
            Data.m_Type = LanguageList[i];

            m_Grid.AddItem(Data, false);
        }       

        m_Grid.UpdateAllCellData();
    }

    public void OnCloseBtn()
    {
        Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.LanguageSelectWindow);

        // Calling the callback with false tells the caller that no language was chosen.
        if (m_CallBack != null)
            m_CallBack(false);

        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.LanguageSelectWindow);
    }

    public void SetCallBack(Action<bool> CallBack)
    {
        m_CallBack = CallBack;
    }

    public void SetLanguage(ELANGUAGE_TYPE Type)
    {
        Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.LanguageSelectWindow);

        Global.GameMgr.m_Option.Language = (int)Type;
        Global.GameMgr.m_Option.SaveLanguage();
        // Applies the saved option value, stored as an int cast from the enum, and then loads the
        // patch text for the resulting language.
        GlobalLocal.SetSelectLanguage( Global.GameMgr.m_Option.Language );
        IGlobal.DataMgr.LoadPatchTextList(GlobalLocal.SelectLanguage);

        var SceneMgr = Global.SceneMgr;
        // At field 1000 or above the callback is not called, and the new language takes effect
        // through the return to login.
        if (SceneMgr.CurrentFieldID >= 1000)
        {
            IGlobal.DataMgr.LoadAssetDynamicText_All();
            
            Global.GameMgr.BackToLogin(true);
        }
        else
        {
            if (m_CallBack != null)
                m_CallBack(true);
        }

        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.LanguageSelectWindow);
    }
}
