/*
 * Shows a popup that lists every country definition in a reusable grid, sorted by name, and
 * reports the player's pick through one stored callback. Activating the window registers it as a
 * display popup and refills the grid. A caller sets the callback with SetCallBack before the user
 * picks or closes; if none is set, the choice is dropped. Closing and selecting both pop the
 * display stack, call the callback (false and 0 on close, true and the country Id on select), and
 * then destroy the dynamic window.
 */
using UnityEngine;
using System.Collections.Generic;

public class CCountrySelectWindow : CWindow
{
    public UIReuseGrid m_Grid;
    public GameObject m_CloseBtn;


    /// <summary>
    /// Stays null until SetCallBack is called. While it is null, close and select still dismiss the
    /// window but report nothing.
    /// </summary>
    System.Action<bool, byte> m_CallBack = null;

    public CCountrySelectWindow()
    { }


    protected override void InitWindow()
    {
        m_Grid.InitData(null);
    }

    public override void SetActiveWindow(bool bActive)
    {
        base.SetActiveWindow(bActive);

        if (bActive)
        {
            // Only the activating path registers the popup here. The two dismiss handlers below
            // pop it from the display stack again.
            Global.WindowMgr.AddDisplayPopup(EWINDOW_ID.CountrySelectWindow, this);
        }
    }

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);
        if (bActive)
        {
            AddData();
        }
    }

    public void AddData()
    {
        // Clearing first stops repeated activations from adding the same rows twice.
        m_Grid.ClearItem();

        Dictionary<byte, SCountryDef> Dic = IGlobal.DataMgr.GetCountryDef();
        Dictionary<byte, SCountryDef>.Enumerator Enumer = Dic.GetEnumerator();
        while (Enumer.MoveNext())
        {
            SCountryDef Def = Enumer.Current.Value;
            CCountryCellData Data = new CCountryCellData();
            Data.m_Def = Def;

            m_Grid.AddItem(Data);
        }
        // The sort runs after every item is added and before UpdateAllCellData, so the cells are
        // drawn in name order whatever order the dictionary enumerates in.
        m_Grid.DataList.Sort(SetSort);
        m_Grid.UpdateAllCellData();
    }

    int SetSort(IReuseCellData D1, IReuseCellData D2)
    {
        CCountryCellData Q1 = D1 as CCountryCellData;
        CCountryCellData Q2 = D2 as CCountryCellData;
        // Culture-sensitive string comparison on the definition names, so for example "Brazil"
        // sorts before "Canada".
        return System.String.Compare(Q1.m_Def.Value.Name, Q2.m_Def.Value.Name);
    }

    public void SetCloseBtn(bool bActive)
    {
        if (bActive)
        {
            // Reads activeSelf first and calls SetActive only when the state actually changes.
            if (m_CloseBtn.gameObject.activeSelf == false)
            {
                m_CloseBtn.gameObject.SetActive(true);
            }
        }
        else
        {
            if (m_CloseBtn.gameObject.activeSelf == true)
            {
                m_CloseBtn.gameObject.SetActive(false);
            }
        }
    }

    public void SetCallBack(System.Action<bool, byte> CallBack)
    {
        m_CallBack = CallBack;
    }

    public void OnCloseBtn()
    {
        // The window is popped first and destroyed last, so the callback runs while this window
        // object still exists.
        Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.CountrySelectWindow);
        if (m_CallBack != null )
        {
            // A false flag with id 0 means the popup was cancelled, so callers should check the
            // bool rather than the id.
            m_CallBack(false, 0);
        }
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.CountrySelectWindow);
    }


    public void OnSelectCountry(SCountryDef? Def)
    {
        // If no definition was passed, the click is ignored and the window stays open.
        if (Def.HasValue == false)
        {
            return;
        }
        Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.CountrySelectWindow);

        if (m_CallBack != null )
        {
            m_CallBack(true, Def.Value.Id);
        }

        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.CountrySelectWindow);
    }
}
