/*
 * Keeps the local party roster keyed by character index and mirrors it onto the party icon on each
 * character's name card. UpdateParty and DeleteParty change the roster and call SetPartyIcon.
 * SetPartyIcon only acts on indices still in the roster, so an icon is set after its entry is
 * added and cleared before its entry is removed. m_IsParty turns on with the first entry, and
 * ClearParty resets it. UIReset shows, resets or destroys the left party window according to that
 * flag.
 */
using System;
using System.Collections.Generic;

// 파티 관련 데이터를 저장하는 클레스 (파티 멤버)
public class CPartyManager
{
    private bool m_IsParty;
    public bool IsParty
    {
        get { return m_IsParty; }
    }


    private bool m_IsPartyOwner;
    public bool IsPartyOwner
    {
        get { return m_IsPartyOwner; }
        set { m_IsPartyOwner = value; }
    }


    private ulong m_PartyOwnerIdx;
    public ulong PartyOwnerIdx
    {
        get { return m_PartyOwnerIdx; }
        set { m_PartyOwnerIdx = value; }

    }


    /// <summary>
    /// GetParty() returns this same dictionary, so changes made through it alter the roster without
    /// updating icons or m_IsParty.
    /// </summary>
    public Dictionary<ulong, PacketDataDef.PARTYMEMBER_INFO> m_PartyList = new Dictionary<ulong, PacketDataDef.PARTYMEMBER_INFO>();
    public int PartyCount
    {
        get { return m_PartyList.Count; }
    }

    // 파티 초기화 
    public void ClearParty()
    {
        // Icons are cleared before the Clear below because SetPartyIcon skips indices that are no
        // longer in the roster.
        var e = m_PartyList.GetEnumerator();

        while (e.MoveNext())
        {
            CCharacter Character = Global.ObjectMgr.GetObjectByCharacterIdx(e.Current.Key);

            if (Character != null)
                SetPartyIcon(Character, false);
        }

        m_PartyList.Clear();

        m_IsParty = false;

        m_IsPartyOwner = false;
    }

    // 파티 맴버 추가
    public void UpdateParty(PacketDataDef.PARTYMEMBER_INFO Info)
    {
        // If the index is already present, only its data is replaced and its icon is left as it
        // is.
        if (m_PartyList.ContainsKey(Info.Idx))
        {
            m_PartyList[Info.Idx] = Info;
        }
        else
        {
            m_PartyList.Add(Info.Idx, Info);

            CCharacter Character = Global.ObjectMgr.GetObjectByCharacterIdx(Info.Idx);

            if (Character != null)
                SetPartyIcon(Character, true);
        }


        // This runs only for the first entry. The hero's icon is set only if the hero's own index
        // is in the roster, because SetPartyIcon checks membership.
        if (m_IsParty == false && m_PartyList.Count != 0)
        {
            m_IsParty = true;

            SetPartyIcon(Global.HERO, true);
        }
    }

    // 파티 맴버 삭제
    public void DeleteParty(ulong Idx)
    {
        if (m_PartyList.ContainsKey(Idx))
        {
            // The icon is cleared before Remove because SetPartyIcon ignores indices that are not
            // in the roster.
            CCharacter Character = Global.ObjectMgr.GetObjectByCharacterIdx(Idx);
            if (Character != null)
                SetPartyIcon(Character, false);

            m_PartyList.Remove(Idx);
        }

        // 유일하게 남은 맴버가 자신일 경우
        if (m_IsParty == true && m_PartyList.Count <= 1)
        {
            // This check runs even when Idx was not listed. For example, with the hero and one
            // other member, removing the other member leaves 1 entry and the whole party is
            // cleared.
            ClearParty();
            m_IsParty = false;
        }
    }

    // 파티 정보 가져오기
    public PacketDataDef.PARTYMEMBER_INFO? GetParty(ulong Idx)
    {
        // Returns the stored value wrapped as nullable, or null when the index is absent.
        if (m_PartyList.ContainsKey(Idx))
            return m_PartyList[Idx];

        return null;
    }

    // 파티 정보 가져오기
    public Dictionary<ulong, PacketDataDef.PARTYMEMBER_INFO> GetParty()
    {
        return m_PartyList;
    }

    // 파티원 여부 확인
    public bool IsPartyMember(ulong Idx)
    {
        if (m_PartyList.ContainsKey(Idx))
            return true;

        return false;
    }

    public bool IsPartyMember(string Name)
    {
        var e = m_PartyList.GetEnumerator();

        while (e.MoveNext())
        {
            PacketDataDef.PARTYMEMBER_INFO Info = e.Current.Value;
            // Scans the roster in order and compares names with exact string equality. The first
            // match returns true.
            if (Info.szName.Equals(Name))
                return true;
        }

        return false;
    }

    public Boolean IsPartyMax()
    {
        // The party counts as full at 4 or more entries: 3 entries give false and 4 give true.
        if (4 > m_PartyList.Count)
            return false;
        else
            return true;
    }

    // 파티 UI Destroy or Reset
    public void UIReset()
    {
        if (Global.InDungeonMgr.Pvp.IsPvp == false && Global.InDungeonMgr.GuildWar.IsGuildWar == false && Global.InDungeonMgr.SiegeWar.IsSiegeWar == false) // 길드공성중, 혹은 파티전중에 파티 UI 리셋 방지
        {
            if (m_IsParty == true)
            {
                // Uses the window that is already active and calls GetDynamicWindow only when none
                // is active.
                CLeftPartyWindow win = Global.WindowMgr.GetActiveWindow<CLeftPartyWindow>(EWINDOW_ID.LeftPartyWindow);

                if (win == null)
                    win = Global.WindowMgr.GetDynamicWindow<CLeftPartyWindow>(EWINDOW_ID.LeftPartyWindow);

                if (win != null)
                {
                    win.UIReset(false);
                    CLeftQuestWindow tempWin = Global.WindowMgr.GetActiveWindow<CLeftQuestWindow>(EWINDOW_ID.LeftQuestWindow);
                    // Moves the party window only when the quest window is active and switched on.
                    if (tempWin != null && tempWin.OnOff)
                        win.MoveWindow(false);
                }
            }
            else
                Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.LeftPartyWindow);
        }

    }

    public void SetPartyIcon(CBaseObject BaseObject, bool bActive = true)
    {
        if (BaseObject == null)
            return;

        // Non-members are left untouched, and objects without a Unit are skipped before the 45x45
        // icon is set.
        if (IsPartyMember(BaseObject.ObjectIdentity.m_Idx))
        {
            if (BaseObject.Unit == null)
                return;

            BaseObject.Unit.NameCard.SetIcon((uint)EICON_ID.PartyShip, bActive, new UnityEngine.Vector2(45, 45));
        }
    }
}
