/*
 * Lists server channels as selectable grid cells and moves the session to the one chosen.
 * AddChannelList sorts the servers by Idx and numbers them from 1 by sorted position; the current
 * channel goes into the label instead of the grid. SetSelect tracks a single selected cell, and
 * OnSelectBtn switches session only when that cell differs from the current server. Deactivating
 * the window destroys it through OnActive.
 */
using UnityEngine;
using PacketDataDef;

public class CChannelWindow : CWindow
{
    public UIReuseGrid m_Grid;
    public UILabel m_ChannelLabel;

    CChannelCellData m_SelectData;

    protected override void InitWindow()
    {
        m_Grid.InitData(null);
    }

    public override void SetActiveWindow(bool bActive)
    {
        base.SetActiveWindow(bActive);

        if (bActive)
        {
            Global.WindowMgr.AddDisplayPopup(EWINDOW_ID.ChannelWindow, null);
        }
        else
        {
            Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.ChannelWindow);
        }  
    }

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);

        if (!bActive)
        {
            Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.ChannelWindow);
        }
    }

    public void AddChannelList(SERVER_INFO[] Info)
    {
        m_Grid.ClearItem(false);
        // Sorts the caller's array in place, so the caller sees the new order too.
        System.Array.Sort(Info, CompareChannelList);

        for (int Index = 0; Index < Info.Length;++Index)
        {
            // Reads m_CurServerInfo.Value, so a current server must already be set.
            if (Global.ChannelMgr.m_CurServerInfo.Value.Idx == Info[Index].Idx)
            {
                // The setting picks number-first or text-first: the current server at sorted
                // position 2 shows as "3 text" or "text 3".
                if (GlobalLocal.IsFirstChannelNum)
                {
                    m_ChannelLabel.text = string.Format("{0} {1}", Index + 1, IGlobal.DataMgr.GetInterFaceText(297));
                }
                else
                {
                    m_ChannelLabel.text = string.Format("{0} {1}", IGlobal.DataMgr.GetInterFaceText(297), Index + 1);
                }
            }
            else
            {
                CChannelCellData Data = new CChannelCellData();
                Data.ServerInfo = Info[Index];
                // Numbers follow sorted position, so with Idx 10, 20, 30 and 20 current, the grid
                // holds channels 1 and 3.
                Data.m_ChannelNumber = Index + 1;

                m_Grid.AddItem(Data, false);
            }
        }

        m_Grid.UpdateAllCellData();
    }

    /// <summary>
    /// Orders ascending by Idx, returning 1, 0 or -1.
    /// </summary>
    public int CompareChannelList(SERVER_INFO Info1, SERVER_INFO Info2)
    {
        if (Info1.Idx > Info2.Idx)
        {
            return 1;
        }
        else if (Info1.Idx == Info2.Idx)
        {
            return 0;
        }
        else
        {
            return -1;
        }
    }

    /// <summary>
    /// Keeps one cell selected by clearing the previous flag; Data must not be null, since its flag
    /// is set unconditionally.
    /// </summary>
    public void SetSelect(CChannelCellData Data)
    {
        if (m_SelectData != null)
        {
            m_SelectData.m_bSelect = false;
        }

        m_SelectData = Data;
        m_SelectData.m_bSelect = true;
        m_Grid.UpdateAllCellData();
    }

    //_+ 이동처리
    public void OnSelectBtn()
    {
        if (m_SelectData == null)
            return;
        // Choosing the current channel does nothing and leaves the window open.
        if(Global.ChannelMgr.m_CurServerInfo.Value.Idx != m_SelectData.ServerInfo.Value.Idx)
        {
            SetActiveWindow(false);
            Global.WindowMgr.WaitingWindow.Play(true, true, false, null);
            Global.ChannelMgr.SessionToSession(m_SelectData.ServerInfo);
            Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.ChannelWindow);
        }
    }

    public void OnCloseBtn()
    {
        SetActiveWindow(false);
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.ChannelWindow);
    }
}
