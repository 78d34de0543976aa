/*
 * Shows the party, or a PvP team, as a grid in a side panel that slides open and closed. UIReset
 * clears the grid and refills it, either from the party manager (skipping the hero) or from the
 * PvP member list, and sets the button label text to match. Opening the panel first tells the
 * active quest and skirmish side windows to close before this one slides in. OnTweenFinshed then
 * swaps the backgrounds and shows the quit button only when the panel is open. The open flag is
 * static, so every instance shares it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CLeftPartyWindow : CWindow
{
    /// <summary>
    /// Static, so every instance reads the same open state. OnActive uses it to play the close
    /// tween when a window is activated while the flag says closed.
    /// </summary>
    private static bool m_bOnOff = false;
    public bool OnOff { get { return m_bOnOff; } }

    public TweenPosition m_WindowBack;
    public UISprite m_Background1;
    public UISprite m_Background2;

    public UIReuseGrid m_Grid;
    public UILabel m_BtnLabel;
    public GameObject m_QuitBtn;

    protected override void InitWindow()
    {
        m_Grid.InitData(null);

        m_Background1.gameObject.SetActive(true);
        m_Background2.gameObject.SetActive(false);
    }

    public override void OnActive(bool bActive)
    {
        if(bActive)
        {
            // Reverses the tween so the panel shows in its closed position.
            if (!m_bOnOff)
                m_WindowBack.PlayReverse();
        }       
    }

    public void Clear()
    {
        m_Grid.ClearItem(false);
    }

    public void SetParty()
    {
        Dictionary<UInt64, PacketDataDef.PARTYMEMBER_INFO> Party = Global.PartyMgr.GetParty();
        if (Party == null)
            return;

        if (Global.HERO == null)
            return;

        Dictionary<ulong, PacketDataDef.PARTYMEMBER_INFO>.Enumerator data = Party.GetEnumerator();
        while (data.MoveNext())
        {
            // The hero's own entry is left out of the list.
            if (data.Current.Key == Global.HERO.ObjectIdentity.m_Idx)
            {
                continue;
            }

            CLeftPartyData Data = new CLeftPartyData();
            Data.m_PartyData = data.Current.Value;

            m_Grid.AddItem(Data, false);
        }

        m_Grid.UpdateAllCellData();
        m_BtnLabel.text = IGlobal.DataMgr.GetInterFaceText(186u);
    }

    public void SetPvp()
    {
        Dictionary<UInt64, PacketDataDef.PVPTEAMMEMBER_INFO> Party = Global.InDungeonMgr.Pvp.GetPvpMember();
        if (Party == null)
            return;

        Dictionary<UInt64, PacketDataDef.PVPTEAMMEMBER_INFO>.Enumerator data = Party.GetEnumerator();
        while (data.MoveNext())
        {
            // PvP members are copied field by field into a party-member record so the same cell
            // data type can hold them. The hero is not filtered out here.
            CLeftPartyData Data = new CLeftPartyData();
            Data.m_PartyData.UserIdx = data.Current.Value.UserIdx;
            Data.m_PartyData.Idx = data.Current.Value.Idx;
            Data.m_PartyData.szName = data.Current.Value.szName;
            Data.m_PartyData.Race = data.Current.Value.Race;
            Data.m_PartyData.Class = data.Current.Value.Class;
            Data.m_PartyData.Gender = data.Current.Value.Gender;
            Data.m_PartyData.Lev = data.Current.Value.Lev;
            Data.m_PartyData.GearScore = data.Current.Value.GearScore;
            Data.m_PartyData.bConnect = data.Current.Value.bConnect;

            m_Grid.AddItem(Data, false);
        }

        m_Grid.UpdateAllCellData();
        // The button label text differs between party mode and PvP mode.
        m_BtnLabel.text = IGlobal.DataMgr.GetInterFaceText(332u);
    }

    public void UIReset(bool IsPvp = false)
    {
        // Clearing first keeps entries from the two modes from mixing when UIReset switches
        // between party and PvP.
        Clear();

        if(!IsPvp)
            SetParty();
        else
        {
            SetPvp();
        }
    }

    public void MoveWindow()
    {
        // The toggle follows the shared static flag, not the tween's current position.
        if (m_bOnOff)
        {
            CloseWIndow();
        }
        else
        {
            // Other side windows are told to close before this panel opens.
            CLeftQuestWindow QuestWindow = Global.WindowMgr.GetActiveWindow<CLeftQuestWindow>(EWINDOW_ID.LeftQuestWindow);
            if (QuestWindow != null)
                QuestWindow.MoveWindow(false);

            CSkirmishStateWindow SkirmishWindow = Global.WindowMgr.GetActiveWindow<CSkirmishStateWindow>(EWINDOW_ID.SkirmishStateWindow);
            if (SkirmishWindow != null)
                SkirmishWindow.MoveWindow(false);

            m_WindowBack.gameObject.SetActive(true);
            // The flag is set before the tween plays, so OnOff already reads true during the
            // opening slide.
            m_bOnOff = true;
            m_WindowBack.PlayForward();
        }
    }

    public void MoveWindow(bool bState)
    {
        if (bState)
        {
            CLeftQuestWindow QuestWindow = Global.WindowMgr.GetActiveWindow<CLeftQuestWindow>(EWINDOW_ID.LeftQuestWindow);
            if (QuestWindow != null)
                QuestWindow.MoveWindow(false);

            CSkirmishStateWindow SkirmishWindow = Global.WindowMgr.GetActiveWindow<CSkirmishStateWindow>(EWINDOW_ID.SkirmishStateWindow);
            if (SkirmishWindow != null)
                SkirmishWindow.MoveWindow(false);


            // Like the parameterless overload, this reactivates m_WindowBack, since a finished
            // close tween deactivates it.
            m_WindowBack.gameObject.SetActive(true);
            m_bOnOff = true;
            m_WindowBack.PlayForward();
        }
        else
        {
            CloseWIndow();
        }
    }

    public void CloseWIndow()
    {
        m_bOnOff = false;
        m_WindowBack.PlayReverse();
    }

    public void OnTweenFinshed()
    {
        // Stopping at the from value means a close finished, so the panel and the quit button are
        // hidden. Unlike the guild war window, m_bOnOff is not changed here.
        if (m_WindowBack.value == m_WindowBack.from)
        {
            m_WindowBack.gameObject.SetActive(false);
            m_Background1.gameObject.SetActive(true);
            m_Background2.gameObject.SetActive(false);
            m_QuitBtn.gameObject.SetActive(false);
        }
        else
        {
            m_Background1.gameObject.SetActive(false);
            m_Background2.gameObject.SetActive(true);
            m_QuitBtn.gameObject.SetActive(true);
        }
    }

    public void OnBtnOnOff()
    {
        MoveWindow();
    }

    public void OnQuitBtn()
    {
        // Leaving the party is blocked during PvP.
        if (Global.InDungeonMgr.Pvp.IsPvp)
            return;

        // A null result means the hero has no entry in the party, and no message box is shown.
        PacketDataDef.PARTYMEMBER_INFO? Info = Global.PartyMgr.GetParty(Global.HERO.ObjectIdentity.m_Idx);
        if (Info != null)
        {
            string Text = IGlobal.DataMgr.GetInterFaceText(676u);
            // Asks for confirmation. The quit request, sent with the Idx from the hero's party
            // record, goes out only when the answer is yes.
            Global.WindowMgr.CreateMsgBox(Text, EMSG_BOX_STYLE.YESNO, this, (bool bResult) =>
            {
                if (bResult)
                {
                    //파티 나가기
                    Global.NetworkMgr.ReqQuitParty(Info.Value.Idx);
                }
            });
        }
    }

}
