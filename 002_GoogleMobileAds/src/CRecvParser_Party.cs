/*
 * Handlers for party and PvP team packets that read a header struct and then any counted member
 * records from the buffer, updating the PartyMgr state (members, owner index, owner flag) and
 * refreshing party UI and the chat window. Invitations from blocked users are answered
 * automatically, and a declined-request reply is answered back to the server. Owner and member
 * changes both work by looking up the given character index in PartyMgr and comparing it with the
 * hero's own index.
 */
using UnityEngine;
using NetWork.Tcp;
using PacketDef;
using PacketDataDef;

public class CRecvParser_Party
{

#region public logic

	public CRecvParser_Party()
    {

	}

    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    void DisplayPacket(string MethodName, string Value)
    {
    }

#endregion

#region Receive Packet Function

    public bool ReqJoinParty(CBuffer PacketBuff)
    {
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		REQ_JOINPARTY reqJoinParty = reader.Read<REQ_JOINPARTY>();

        PARTYMEMBER_INFO TinyPartyInfo = reqJoinParty.MemberInfo;

        // An invite from a blocked user is answered at once with 0 and no alarm is raised; the
        // chat window is still refreshed.
        if (Global.FriendMgr.IsBlockUser(reqJoinParty.MemberInfo.Idx))
        {
            Global.NetworkMgr.AnsJoinParty(TinyPartyInfo, 0);
        }
        else
        {
            string Msg = string.Format(IGlobal.DataMgr.GetInterFaceText(672), TinyPartyInfo.szName);

            // Otherwise the invite becomes a notice alarm carrying the member info, formatted with
            // interface text 672 and the inviter's name.
            Global.NoticeMgr.AddNoticeAlarm(ENoticeAlarmType.INVITE_REQUEST, ENoticeAlarmSubType.INVITE__PARTY_CHAT, Msg, TinyPartyInfo, 0, true, true);
        }
        #region Window 갱신
        CChatWindow chatWindow = Global.WindowMgr.GetActiveWindow <CChatWindow>(EWINDOW_ID.ChatWindow);
        if (chatWindow != null)
        {
            chatWindow.CellUpdate();
            
        } 
        #endregion
        return true;
    }

    public bool AnsJoinParty(CBuffer PacketBuff)
    {
        CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        ANS_JOINPARTY ansJoinParty = reader.Read<ANS_JOINPARTY>();

        // A non-negative result needs no handling here beyond the chat refresh.
        if (ansJoinParty.Header.Rtn < 0)
        {
			if (ansJoinParty.Header.Rtn == (int)ENETWORK_FAIL.NOTHANK_PARTY_REQUEST)
            {
				// A NOTHANK_PARTY_REQUEST failure is answered back with 1 and returns early,
				// skipping the chat refresh.
				Global.NetworkMgr.AnsJoinParty(ansJoinParty.MemberInfo, 1);
				return true;
			}
			else if (ansJoinParty.Header.Rtn == (int)ENETWORK_FAIL.NOT_OWERPARTY)
			{
				string message = string.Format(IGlobal.DataMgr.GetInterFaceText(673), ansJoinParty.MemberInfo.szName);
				Global.WindowMgr.CreateMsgBox(message, EMSG_BOX_STYLE.OK, null, null);
			} else {
				Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(ansJoinParty.Header.Rtn));
			}
        }

        #region Window 갱신
        CChatWindow chatWindow = Global.WindowMgr.GetActiveWindow <CChatWindow>(EWINDOW_ID.ChatWindow);
        if (chatWindow != null)
        {
            chatWindow.CellUpdate();
            
        } 
        #endregion
        return true;
    }
    public bool AnsQuitParty(CBuffer PacketBuff)
    {
        CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        ANS_QUITPARTY ansQuitParty = reader.Read<ANS_QUITPARTY>();

        if (ansQuitParty.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(ansQuitParty.Header.Rtn));
            return true;
        }

        // 파티장 갱신
        if (0 != ansQuitParty.PartyCharacterIdx)                                                                   
        {
            // A PartyCharacterIdx of 0 keeps the current owner index, but the lookup below still
            // runs with 0 and changes IsPartyOwner only if it finds a member.
            Global.PartyMgr.PartyOwnerIdx = ansQuitParty.PartyCharacterIdx;
        }
        PARTYMEMBER_INFO? pOwner = Global.PartyMgr.GetParty(ansQuitParty.PartyCharacterIdx);
        if (pOwner.HasValue)
        {
            if (pOwner.Value.Idx == Global.HERO.ObjectIdentity.m_Idx)
            {
                Global.PartyMgr.IsPartyOwner = true;
            }
            else
            {
                Global.PartyMgr.IsPartyOwner = false;
            }
        }

        // 파티원 - 본인이 파편화로 탈퇴
        PARTYMEMBER_INFO? pBasePartyinfo = Global.PartyMgr.GetParty(ansQuitParty.CharacterIdx);
		if (pBasePartyinfo.HasValue)
		{
			if (pBasePartyinfo.Value.Idx == Global.HERO.ObjectIdentity.m_Idx)
			{
				// If the hero is the one who left, the whole party is cleared rather than a single
				// member removed.
				Global.PartyMgr.ClearParty();
			}
			else
			{
			    // 파티원 - 다른 파티원 파편화로 탈퇴
				Global.PartyMgr.DeleteParty(ansQuitParty.CharacterIdx);
                // The name comes from the nullable copy taken before DeleteParty, so it is still
                // available after the member is removed.
                string Msg = string.Format(IGlobal.DataMgr.GetInterFaceText(677), pBasePartyinfo.Value.szName);
                Global.NoticeMgr.AddPopUpNotice(Msg);
			}
		}
		
		Global.PartyMgr.UIReset();

		// CurrentDef.Value is read only after a HasValue check, as in SynPartyMember.
		if (Global.SceneMgr.CurrentDef.HasValue && Global.SceneMgr.CurrentDef.Value.PvpType != 0)
        {
			Global.ObjectMgr.ResetCharacterName();
		}
		#region Window 갱신
		CChatWindow chatWindow = Global.WindowMgr.GetActiveWindow <CChatWindow>(EWINDOW_ID.ChatWindow);
		if (chatWindow != null)
		{
			chatWindow.CellUpdate();
			
		} 
		#endregion
        return true;
    }

    public bool SynPartyMember(CBuffer PacketBuff)
    {
        CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        SYN_PARTYMEMBER syPartyMember = reader.Read<SYN_PARTYMEMBER>();

        // A positive result code shows interface text 679 before the members are applied.
        if (syPartyMember.Header.Rtn > 0)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(679));
        }

        if (syPartyMember.MemberInfoNum > 0)
        {
            for(int i = 0; i <  syPartyMember.MemberInfoNum; ++i)
            {
                PARTYMEMBER_INFO Info = reader.Read<PARTYMEMBER_INFO>();
                // Exactly MemberInfoNum records are read in order, each merged into PartyMgr.
                Global.PartyMgr.UpdateParty(Info);

				//추가된 유저에 대한 알림
				if (syPartyMember.MemberInfoNum == 1 && Info.Idx != Global.HERO.ObjectIdentity.m_Idx)
				{
					string Msg = string.Format(IGlobal.DataMgr.GetInterFaceText(678), Info.szName);
					Global.NoticeMgr.AddPopUpNotice(Msg);
				}
            }
        }

        // 파티장 갱신
        if (0 != syPartyMember.PartyCharacterIdx)                                                                   
        {
            Global.PartyMgr.PartyOwnerIdx = syPartyMember.PartyCharacterIdx;
        }
        // Ownership is decided the same way as in AnsQuitParty: the hero is owner only if the
        // owner index resolves to a member whose Idx equals the hero's.
        PARTYMEMBER_INFO? pOwner = Global.PartyMgr.GetParty(syPartyMember.PartyCharacterIdx);
        if (pOwner != null)
        {
            if (pOwner.Value.Idx == Global.HERO.ObjectIdentity.m_Idx)
            {
                Global.PartyMgr.IsPartyOwner = true;
            }
            else
            {
                Global.PartyMgr.IsPartyOwner = false;
            }
        }

		Global.PartyMgr.UIReset();

        if (Global.SceneMgr.CurrentDef != null)
        {
            if (Global.SceneMgr.CurrentDef.Value.PvpType != 0)
            {
                Global.ObjectMgr.ResetCharacterName();
            }
        }

        #region Window 갱신
        CChatWindow chatWindow = Global.WindowMgr.GetActiveWindow <CChatWindow>(EWINDOW_ID.ChatWindow);
        if (chatWindow != null)
        {
            chatWindow.CellUpdate();
            
        } 
        #endregion
        return true;
    }

    public bool SynPartyMemberInfo(CBuffer PacketBuff)
    {
        CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        SYN_PARTYMEMBERINFO syPartyMemberInfo = reader.Read<SYN_PARTYMEMBERINFO>();

        PARTYMEMBER_INFO? PartyInfo = Global.PartyMgr.GetParty(syPartyMemberInfo.CharacterIdx);

        if (PartyInfo != null)
        {   // 갱신할 항목에 따른 정보 변경
            // PARTYMEMBER_INFO is a struct, so the edits land on a local copy and only take effect
            // through UpdateParty; a member not found here only triggers the UI reset.
            PARTYMEMBER_INFO Info = (PARTYMEMBER_INFO)PartyInfo;
            Info.Lev = syPartyMemberInfo.Lev;
            Info.bConnect = syPartyMemberInfo.bConnect;
			Info.GearScore = syPartyMemberInfo.GearScore;
            Global.PartyMgr.UpdateParty(Info);
        }
		Global.PartyMgr.UIReset();

        return true;
    }

	public bool SynPvpTeamMember(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_PVPTEAMMEMBER syPvpTeamMember = reader.Read<SYN_PVPTEAMMEMBER>();

        // The team id is set before the member records are applied.
        Global.InDungeonMgr.Pvp.TeamID = syPvpTeamMember.TeamId;
		
		if (syPvpTeamMember.MemberInfoNum > 0)
		{
			for(int i = 0; i <  syPvpTeamMember.MemberInfoNum; ++i)
			{
				PVPTEAMMEMBER_INFO PvpTeamMemberInfo = reader.Read<PVPTEAMMEMBER_INFO>();
                Global.InDungeonMgr.Pvp.UpdateTeamMember(PvpTeamMemberInfo);
			}
		}

        // The PvP UI is reset even when no member records were sent.
        Global.InDungeonMgr.Pvp.UIReset();

		return true;
	}
#endregion
}
