/*
 * Handles the server's dungeon replies (Ans) and pushes (Syn) on the client. Each public method
 * takes one received CBuffer and reads a fixed header struct with a CPacketReader. It then reads
 * any trailing records in the order and count that header announces, and turns the result into
 * calls on Global.InDungeonMgr, Global.NoticeMgr and the window manager. Most Ans handlers release
 * the INDUNGEON network lock before parsing, so the lock is freed whatever the result; a negative
 * Header.Rtn marks an error, while zero and positive values pick between outcomes per packet.
 * Shared state lives in InDungeonMgr (matching flag, m_MatchingInDunId, per-mode request flags,
 * arena paging, siege war data): these handlers set it and later handlers read it. Every handler
 * returns true on every path.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;


using NetWork;
using PacketDef;
using PacketDataDef;

//클라이언트 던전 관련 서버 패킷 파서.
public class CRecvParser_InDun
{
	#region Func
	/// <summary>
	/// Because of the Conditional attribute, calls to this method are kept only in builds that
	/// define UNITY_EDITOR, and its body does nothing in any build.
	/// </summary>
	[Conditional("UNITY_EDITOR")]
	private void DisplayPacket(string MethodName, string Value)
	{
	}
	#endregion

	#region Matching
	/// <summary>
	/// Reply to a matching request. Errors clear matching state and show the error text. A positive
	/// ServerNum means an already running dungeon on a game server: a SERVER_INFO record follows
	/// the header and the client logs in, asks first, or only stores the info, depending on dungeon
	/// type. Otherwise the client enters the matching state for Data.FieldId, and a positive Rtn
	/// also starts the invite timer based on the dungeon's minimum level.
	/// </summary>
	public bool AnsMatchingIndun(NetWork.Tcp.CBuffer PacketBuff)
	{
		// Unlock and stop the waiting window before reading, so both happen on the error path and
		// the success path alike.
		Global.NetworkMgr.NetUnLock(ENET_LOCK.INDUNGEON);
		Global.WindowMgr.WaitingWindow.Stop(0);

        NetWork.Tcp.CPacketReader packetReader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

		// 수신 데이터
		PacketDef.ANS_MATCHINGINDUN Data = packetReader.Read<PacketDef.ANS_MATCHINGINDUN>();
		// Error path: matching is switched off, the ready window is closed, and both the PvP
		// request flag and the remembered matching field id are reset. Later handlers such as
		// SynMatchingIndun compare against m_MatchingInDunId, so leaving it set would make them
		// ignore that field.
		if(Data.Header.Rtn < 0)
		{
			Global.InDungeonMgr.SetMatching(false, 0.0f, 0);

			Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.DungeonReadyWindow);
			
			Global.InDungeonMgr.Pvp.IsPvpRequest = false;
			Global.InDungeonMgr.m_MatchingInDunId = 0;
			
			// 진입 할 수 없는 지역 몹토스에 너무 레벨이 낮으면 진입할 수 없는 현상이 있을때
            if(Data.Header.Rtn == (int)EERROR_CODE.INVALID_CHARACTER_LEVEL)
            {
    	        // The two level/portal error codes are shown in a modal box that needs an OK
    	        // press; every other negative code goes to the lighter pop-up notice.
    	        Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetErrorText(Data.Header.Rtn), EMSG_BOX_STYLE.OK);
            }
            else if(Data.Header.Rtn == (int)EERROR_CODE.INVALID_PORTALINFO)	//몹토스 등 특정 지역에서 막혀있을 경우 나타나는 메시지
            {
                Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetErrorText(Data.Header.Rtn), EMSG_BOX_STYLE.OK);
            }
            else
            {
                Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(Data.Header.Rtn));
            }

			return true;
		}

		// 이미 진행중인 던젼(게임서버 컨티뉴)
		if(Data.ServerNum > 0)
		{
            // The SERVER_INFO record comes after the header only when ServerNum is positive, so it
            // must be read here, before anything else, for the reader position to match the
            // buffer.
            PacketDataDef.SERVER_INFO ServerInfo = new PacketDataDef.SERVER_INFO();
            ServerInfo = packetReader.Read<PacketDataDef.SERVER_INFO>();

            // This branch runs for Rtn zero or positive alike: the server has already placed the
            // player, so matching stops and the ready window is closed before any login prompt
            // appears.
            Global.InDungeonMgr.SetMatching(false, 0.0f, 0);
			Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.DungeonReadyWindow);

			// When the dungeon definition is missing or the select scene is showing, nothing else
			// happens: the server info is neither stored nor used for login.
			SIndunDEF? indundef	= IGlobal.DataMgr.GetIndunDef(Data.FieldId);
            if(indundef != null && !Global.SceneMgr.IsSelectScene())
            {
                // 길드 던전
                switch((EINDUN_TYPE)indundef.Value.Type)
                {
                    // Guild war: the token and server info are always stored in the guild war list
                    // first. The prompt then differs by whether the client is already inside a
                    // dungeon.
                    case EINDUN_TYPE.EINDUN_TYPE_GUILDWAR:
                        Global.InDungeonMgr.GuildWar.AddGuildWarInfoList(Data.FieldId, Data.Token, ServerInfo);

                        // Inside a dungeon only an OK box is shown, with a 60 second timeout, and
                        // no login is attempted from here.
                        if(Global.InDungeonMgr.IsInDun)  //보정(이미 길드와 진입완료 됨)
                        {
                            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(598), 60.0f, EMSG_BOX_STYLE.OK); 
                        }
                        else
                        {
                            // A YES/NO box with a 60 second timeout. The callback uses Data.Token,
                            // Data.FieldId and ServerInfo captured from this call, and logs in
                            // only when the player picks yes; closing or declining leaves the
                            // stored guild war info in place.
                            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(599), 60.0f, EMSG_BOX_STYLE.YESNO, null, delegate(bool b) 
                        	{
                        		if(b)
                        		{
									Global.InDungeonMgr.IndunLogin(Data.Token, Data.FieldId, ServerInfo);
                        		}
                        	}); 
                        }
                    break;

                    // Siege war follows the same store-then-prompt pattern as guild war, with its
                    // own text ids and list.
                    case EINDUN_TYPE.EINDUN_TYPE_SIEGEWAR:
                        Global.InDungeonMgr.SiegeWar.AddSiegeWarInfoList(Data.FieldId, Data.Token, ServerInfo);
                        
                        if(Global.InDungeonMgr.IsInDun)  //보정(이미 길드와 진입완료 됨)
                        {
                            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(780), 60.0f, EMSG_BOX_STYLE.OK); 
                        }
                        else
                        {
                            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(781), 60.0f, EMSG_BOX_STYLE.YESNO, null, delegate(bool b) 
                        	{
                        		if(b)
                        		{
                        			Global.InDungeonMgr.IndunLogin(Data.Token, Data.FieldId, ServerInfo);
                        		}
                        	}); 
                        }

                        {
							// After the siege war prompt, an open bidding window is closed, since
							// the match it belonged to is already under way.
							CBiddingWindow Win = Global.WindowMgr.GetActiveWindow<CBiddingWindow>(EWINDOW_ID.BiddingWindow);
							if(Win != null)
								Win.OnClose();
                        }

                    break;

                    default:
                        // Every other dungeon type logs in straight away with the received token
                        // and server, with no prompt.
                        Global.InDungeonMgr.IndunLogin(Data.Token, Data.FieldId, ServerInfo);
                    break;
                }
            }
		}
		else
		{
			// 인원 충원 시간 설정
			if(Data.Header.Rtn > 0)
			{
				// Rtn above zero on a fresh match: the invite time is set from the dungeon's
				// LevMin, or from 0 when the definition cannot be found.
				ushort Lev = 0;
				SIndunDEF? indundef	= IGlobal.DataMgr.GetIndunDef(Data.FieldId);
				if(indundef != null)
					Lev = indundef.Value.LevMin;

				Global.InDungeonMgr.SetInvite(Lev);
			}

			// Matching is turned on with zero time and zero users, and the field id is kept so
			// later pushes for the same field can be recognised.
			Global.InDungeonMgr.SetMatching(true, 0.0f, 0);
			Global.InDungeonMgr.m_MatchingInDunId = Data.FieldId;
		}
		return true;
	}

	/// <summary>
	/// Server broadcast that a match for some field is forming. The client decides whether to show
	/// a timed challenge-join alarm for it. It returns early, without any alarm, when already
	/// matching that field, when inside a dungeon, when the hero or definition is missing, or when
	/// level, currency or entry-count checks fail.
	/// </summary>
	public bool SynMatchingIndun(NetWork.Tcp.CBuffer PacketBuff)
	{
		// 수신 데이터
		NetWork.Tcp.CPacketReader packetReader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

		PacketDef.SYN_MATCHINGINDUN Data = packetReader.Read<PacketDef.SYN_MATCHINGINDUN>();
		// A broadcast for the field this client is already matching for is ignored.
		if( Global.InDungeonMgr.m_MatchingInDunId == Data.FieldId)
			return true; 

        if(Global.InDungeonMgr.IsInDun)
            return true;

		// 일반 필드 이거나 레벨이 10이상 차이나는 경우 삭제
		SIndunDEF?	IndunData	= IGlobal.DataMgr.GetIndunDef(Data.FieldId);
		// With no definition or no hero object, nothing is shown; Appear stays false for any type
		// other than the two handled below.
		if(IndunData != null && Global.HERO != null)
		{
			bool Appear = false;

			// Dungeon and challenge types need the hero's level to be at least LevMin and at most
			// LevMin + 10, plus enough currency or a ticket when Price is non-zero.
			if(IndunData.Value.Type == (int)EINDUN_TYPE.IT_DUNGEON || IndunData.Value.Type == (int)EINDUN_TYPE.EINDUN_TYPE_CHALLENGE)
			{
				if(IndunData.Value.LevMin > Global.HERO.ObjectInfo.m_Lev)
					return true;

				// Example: LevMin 20 with hero level 31 gives 30 < 31, so the broadcast is
				// dropped; at hero level 30 the check passes and the alarm can appear.
				if(IndunData.Value.LevMin + 10 < Global.HERO.ObjectInfo.m_Lev)
					return true;
			
				// 화폐 부족
				if(IndunData.Value.Price != 0)
				{
					// When the hero's currency of PriceType is below Price, the inventory is
					// searched for a special ticket item whose extra key is that same PriceType; a
					// result of 0 drops the broadcast.
					if(Global.HERO.Money.GetCurrency((EPOINT_TYPE)IndunData.Value.PriceType) < IndunData.Value.Price)
                    {
                        uint uiItemDefID = Global.ItemMgr.GetItemCount_Inven(EITEM_TYPE.SPECIAL, (EITEM_SUBTYPE)EITEM_SPECIAL_TYPE.TICKET, (int)IndunData.Value.PriceType);
                        // 결재 수단 부족.(입장 비용 또는 결재 아이템)
                        if (uiItemDefID == 0)
                        {
                            return true;
                        }                        
                    }
				}

				// Appear is set only after every dungeon/challenge check above has passed.
				Appear = true;
			}
	
			// Missions check only the minimum level and the remaining entry count; there is no
			// upper level bound and no cost check.
			if(IndunData.Value.Type == (int)EINDUN_TYPE.EINDUN_TYPE_MISSION)
			{
				if(IndunData.Value.LevMin > Global.HERO.ObjectInfo.m_Lev)
					return true;

				if(IndunData.Value.EnterLimit != 0)
				{
					// Example: EnterLimit 3 with 2 entries so far shows the alarm, while 3 entries
					// does not. An EnterLimit of 0 never sets Appear, so unlimited missions get no
					// alarm here.
					if(IndunData.Value.EnterLimit > Global.InDungeonMgr.GetEnterCount(IndunData.Value.Id))
					{
							Appear = true;
					}
				}
			}
		
			// Without a field definition the name cannot be formatted, so no alarm is added even
			// when Appear is true.
			if(Appear == true)
			{
				SFieldDEF? FieldData = IGlobal.DataMgr.GetFieldDef(Data.FieldId);
				if(FieldData != null)
				{
					bool Sound = true;
					string Notice = string.Format(IGlobal.DataMgr.GetInterFaceText(275), IGlobal.DataMgr.GetNameText( FieldData.Value.NameId ) );
					// When a challenge-join alarm already exists, it is deleted for this field and
					// replaced, and the replacement is added with Sound false, so only the first
					// alarm in a row plays a sound.
					if(Global.NoticeMgr.IsNoticeAlarm(ENoticeAlarmType.CHALLENGE, ENoticeAlarmSubType.CHALLENGE_JOIN))
					{
						Sound = false;
						Global.NoticeMgr.DeleteNoticeAlarm(ENoticeAlarmType.CHALLENGE, ENoticeAlarmSubType.CHALLENGE_JOIN, Data.FieldId, true);
					}
				
					// The alarm carries the field id as its payload and lasts 60 seconds.
					Global.NoticeMgr.AddNoticeAlarm(ENoticeAlarmType.CHALLENGE, ENoticeAlarmSubType.CHALLENGE_JOIN, Notice, Data.FieldId, 60.0f, true, Sound);
				}
			}
		}

		return true;
	}

	/// <summary>
	/// Reply to leaving or ending a match. A negative Rtn stops matching and shows the error; 0
	/// stops matching quietly; a positive Rtn keeps matching, with the invite time and the user
	/// count the server reports.
	/// </summary>
	public bool AnsCancelMatchingIndun(NetWork.Tcp.CBuffer PacketBuff)
	{
        NetWork.Tcp.CPacketReader packetReader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

		// 수신 데이터
		PacketDef.ANS_CANCELMATCHINGINDUN Data = packetReader.Read<PacketDef.ANS_CANCELMATCHINGINDUN>();
		if(Data.Header.Rtn < 0)
		{
			Global.InDungeonMgr.SetMatching(false, 0.0f, 0);
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(Data.Header.Rtn));
		}
		else if(Data.Header.Rtn == 0)	// 해체된 경우
		{
			Global.InDungeonMgr.SetMatching(false, 0.0f, 0);
		}
		else
		{
			// Still matching: InviteTime is reused, so the timer already running is not reset;
			// UserNum becomes the shown head count.
			Global.InDungeonMgr.SetMatching(true, Global.InDungeonMgr.InviteTime, (int)Data.UserNum);
		}

		return true;
	}

	/// <summary>
	/// Server asks the client to confirm readiness for a formed match. It does nothing in the
	/// select scene. Otherwise it clears the window stack and either replies ready at once, or
	/// opens the ready window with party flag, dungeon name, player count and timeout.
	/// </summary>
	public bool ReqReadyMatchingIndun(NetWork.Tcp.CBuffer PacketBuff)
	{
        NetWork.Tcp.CPacketReader packetReader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

		// 수신 데이터
		PacketDef.REQ_READYMATCHINGINDUN Data = packetReader.Read<PacketDef.REQ_READYMATCHINGINDUN>();
        // In the select scene the packet is ignored entirely: no reply is sent and no window is
        // touched.
        if (!Global.SceneMgr.IsSelectScene())
        {			
			// Display stack and system windows are cleared before the ready reply or ready window,
			// so no other window stays open over either path.
			Global.WindowMgr.RemoveDisplayStack();
        	Global.WindowMgr.HideSystemWindow();

			SIndunDEF? indundef = IGlobal.DataMgr.GetIndunDef( Data.FieldId );
            if (indundef != null)
            {
                // 캐쉬 던전일 경우
                if ((indundef.Value.Attrib & 8) != 0)
                {
                    // Dungeons whose definition has attribute bit 8 set are confirmed
                    // automatically, with no ready window.
                    Global.NetworkMgr.ReqReadyMatchingIndun();
                    return true;
                }
            }
			
			// 혼자서 신청했을 경우 빠진다.
			if (Data.UserNum <= 1)
			{
				// A UserNum of 0 or 1 is confirmed automatically as well; the ready window is used
				// only when at least two users must confirm.
				Global.NetworkMgr.ReqReadyMatchingIndun();
				return true;
			}
			
			// 준비 창이 Active관련
			CDungeonReadyWindow Win = Global.WindowMgr.GetDynamicWindow<CDungeonReadyWindow>(EWINDOW_ID.DungeonReadyWindow);
			
			// If the ready window cannot be obtained, nothing is shown and no ready reply is sent
			// from here.
			if (Win != null)
			{
				if( !Win.IsActive() )
					Win.SetActiveWindow(true);

	            //던전 이름을 정하기 위한 준비
	            SFieldDEF? Field = IGlobal.DataMgr.GetFieldDef(Data.FieldId);
	            // When the field definition is missing, 0 is passed as the name id.
	            uint uiNameId = 0;
	            if (Field != null)
	            {
	                uiNameId = Field.Value.NameId;
	            }

				// SetShowInfo, SetReadyMaxCount and SetCloseTime all use the same packet, so the
				// title, the expected count and the countdown stay in step.
				Win.SetShowInfo(Data.bParty, uiNameId);
				Win.SetReadyMaxCount((ushort)Data.UserNum);  
				Win.SetCloseTime(Data.Timeout);
			
			}
        }
        
		return true;
	}

	/// <summary>
	/// Reply carrying how many users have confirmed so far. An error only shows a notice; on
	/// success, an active ready window updates its counter.
	/// </summary>
	public bool AnsReadyMatchingIndun(NetWork.Tcp.CBuffer PacketBuff)
	{
        NetWork.Tcp.CPacketReader packetReader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

		// 수신 데이터
		PacketDef.ANS_READYMATCHINGINDUN Data = packetReader.Read<PacketDef.ANS_READYMATCHINGINDUN>();
		if(Data.Header.Rtn < 0)
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(Data.Header.Rtn));
			return true;
		}
	
		// GetActiveWindow is used here rather than GetDynamicWindow, so an update arriving when no
		// ready window exists is dropped instead of creating one.
		CDungeonReadyWindow Win = Global.WindowMgr.GetActiveWindow<CDungeonReadyWindow>(EWINDOW_ID.DungeonReadyWindow);
		if(Win != null)
		{
			Win.SetReadyUpdateCount((ushort)Data.ReadyUserNum);
		}
		
		return true;
	}
	
	/// <summary>
	/// Invitation result. Rtn 0 means this client's own invite started matching; Rtn 1 means
	/// someone invited this client, shown as an alarm; any other positive value does nothing.
	/// </summary>
	public bool AnsInviteMatchingIndun(NetWork.Tcp.CBuffer PacketBuff)
	{
        NetWork.Tcp.CPacketReader packetReader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

		// 수신 데이터
		PacketDef.ANS_INVITEMATCHINGINDUN Data = packetReader.Read<PacketDef.ANS_INVITEMATCHINGINDUN>();
		if(Data.Header.Rtn < 0)
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(Data.Header.Rtn));
		}
		else if(Data.Header.Rtn == 0)
		{
			// The deadline is absolute game time: Timeout 30 received at Time.time 100 stores 130.
			// The user count is fixed at 1.
			Global.InDungeonMgr.SetMatching(true, Data.Timeout+Time.time, 1);
			Global.InDungeonMgr.m_MatchingInDunId = Data.FieldId;
		}
		else if(Data.Header.Rtn == 1)
		{
			// The invite text names both inviter and field when the field definition is found, and
			// only the inviter otherwise.
			string Notice;
			SFieldDEF? Field = IGlobal.DataMgr.GetFieldDef(Data.FieldId);
			if(Field != null)
			{
				Notice = string.Format(IGlobal.DataMgr.GetInterFaceText(680), Data.szCharacterName, IGlobal.DataMgr.GetNameText( Field.Value.NameId ));
			}
			else
			{
				Notice = string.Format(IGlobal.DataMgr.GetInterFaceText(681), Data.szCharacterName);
			}

			// The whole packet is stored as the alarm payload, and the alarm lives for
			// Data.Timeout seconds with sound on.
			Global.NoticeMgr.AddNoticeAlarm(ENoticeAlarmType.INVITE, ENoticeAlarmSubType.CHALLENGE_INVITE, Notice, Data, Data.Timeout, true, true);
		}
		
		return true;
	}

	/// <summary>
	/// Reply to joining a match. On error, matching is cleared unless the server says the client is
	/// already matching. On success, matching uses InviteTime and the server's user count, and the
	/// field id is remembered.
	/// </summary>
	public bool AnsJoinMatchingIndun(NetWork.Tcp.CBuffer PacketBuff)
	{
        NetWork.Tcp.CPacketReader packetReader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

		// 수신 데이터
		PacketDef.ANS_JOINMATCHINGINDUN Data = packetReader.Read<PacketDef.ANS_JOINMATCHINGINDUN>();
		if(Data.Header.Rtn < 0)
		{
			// ALREADY_MATCHINGINDUN keeps the current matching state, because an active match
			// still exists; the error text is shown in both cases.
			if( !(Data.Header.Rtn == (int)EERROR_CODE.ALREADY_MATCHINGINDUN) )	// 이미 매칭 중일때. 
				Global.InDungeonMgr.SetMatching(false, 0.0f, 0);
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(Data.Header.Rtn));
			return true;
		}

		// InviteTime is reused here as in AnsCancelMatchingIndun, so joining does not restart the
		// running timer.
		Global.InDungeonMgr.SetMatching(true, Global.InDungeonMgr.InviteTime, (int)Data.UserNum);
		Global.InDungeonMgr.m_MatchingInDunId = Data.FieldId;
		
		return true;
	}
	#endregion

	#region Dungeon
	/// <summary>
	/// Maps the server's dungeon state to InDungeonMgr transitions. Begin and run pass the server
	/// timeout along; a state value that matches no case is ignored.
	/// </summary>
	public bool SynIndunState(NetWork.Tcp.CBuffer PacketBuff)
	{
        NetWork.Tcp.CPacketReader packetReader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

		// 수신 데이터
		PacketDef.SYN_INDUNSTATE Data = packetReader.Read<PacketDef.SYN_INDUNSTATE>();
		switch( (CInDungeonManager.ESTATE)Data.State )
		{	
			case CInDungeonManager.ESTATE.STATE_WAIT:
				Global.InDungeonMgr.WaitState();
			break;

			case CInDungeonManager.ESTATE.STATE_BEGIN:
				Global.InDungeonMgr.BeginState( Data.Timeout );
			break;

			case CInDungeonManager.ESTATE.STATE_RUN:
	 			Global.InDungeonMgr.RunState( Data.Timeout );
			break;

			// STATE_END has no action here; SynIndunClear drives the end of the dungeon through
			// EndState.
			case CInDungeonManager.ESTATE.STATE_END:
				// 서버에서 부터 받아서 처리 중.
			break;

			case CInDungeonManager.ESTATE.STATE_DESTROY:
				Global.InDungeonMgr.DestroyState();
			break;	
		}

		return true;
	}

	/// <summary>
	/// Status push for guild and siege war dungeons. A positive Token means a SERVER_INFO record
	/// follows, and a pop-up alarm is raised unless that mode's flag is already set. The info is
	/// stored even when Token is 0, and the guild event panel is refreshed for every packet.
	/// </summary>
	public bool SynIndunStatus(NetWork.Tcp.CBuffer PacketBuff)
	{
        NetWork.Tcp.CPacketReader packetReader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

		// 수신 데이터
		PacketDef.SYN_INDUNSTATUS Data = packetReader.Read<PacketDef.SYN_INDUNSTATUS>();
		
		SIndunDEF? IndunData = IGlobal.DataMgr.GetIndunDef(Data.FieldId);
		if(IndunData != null)
		{
			switch((EINDUN_TYPE)IndunData.Value.Type)
			{
				case EINDUN_TYPE.EINDUN_TYPE_GUILDWAR:
					// The default SERVER_INFO stays in place when no record follows, so
					// AddGuildWarInfoList still receives the token (0 or less) and an empty server
					// entry.
					PacketDataDef.SERVER_INFO ServerInfo = new PacketDataDef.SERVER_INFO();
					if(Data.Token > 0)
					{
						ServerInfo = packetReader.Read<PacketDataDef.SERVER_INFO>();

						// Any earlier event pop-up of the same sub type is deleted before the new
						// one is added, so at most one such alarm exists from this path.
						if(Global.InDungeonMgr.GuildWar.IsGuildWar == false)
						{
							Global.NoticeMgr.DeleteNoticeAlarm(ENoticeAlarmType.EVENT, ENoticeAlarmSubType.EVENT_GUILDWAR_POPUP, true);
							Global.NoticeMgr.AddNoticeAlarm(ENoticeAlarmType.EVENT, ENoticeAlarmSubType.EVENT_GUILDWAR_POPUP, IGlobal.DataMgr.GetInterFaceText(599), null);
						}
					}

					Global.InDungeonMgr.GuildWar.AddGuildWarInfoList(Data.FieldId, Data.Token, ServerInfo);
				break;
				
				case EINDUN_TYPE.EINDUN_TYPE_SIEGEWAR:
					PacketDataDef.SERVER_INFO ServerInfo_Siegewar = new PacketDataDef.SERVER_INFO();
					if(Data.Token > 0)
					{
						ServerInfo_Siegewar = packetReader.Read<PacketDataDef.SERVER_INFO>();

						if(Global.InDungeonMgr.SiegeWar.IsSiegeWar == false)
						{
							// Siege war reuses the EVENT_GUILDWAR_POPUP sub type, so a siege war
							// alarm replaces a guild war alarm and the other way round.
							Global.NoticeMgr.DeleteNoticeAlarm(ENoticeAlarmType.EVENT, ENoticeAlarmSubType.EVENT_GUILDWAR_POPUP, true);
							Global.NoticeMgr.AddNoticeAlarm(ENoticeAlarmType.EVENT, ENoticeAlarmSubType.EVENT_GUILDWAR_POPUP, IGlobal.DataMgr.GetInterFaceText(781), null);
						}

                        {
							// An open bidding window is closed only when a siege war server record
							// arrived (Token above zero).
							CBiddingWindow Win = Global.WindowMgr.GetActiveWindow<CBiddingWindow>(EWINDOW_ID.BiddingWindow);
							if(Win != null)
								Win.OnClose();
						}
						
					}

					Global.InDungeonMgr.SiegeWar.AddSiegeWarInfoList(Data.FieldId, Data.Token, ServerInfo_Siegewar);
				break;
			}
		}

        // 이벤트 UI갱신
        CGuildWindow GuildWindow = Global.WindowMgr.GetActiveWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);
        // The guild event panel is reset only when both the guild window and its event sub window
        // are active; this runs even when the definition was missing or the type matched neither
        // case.
        if (GuildWindow != null)
        {
            if (GuildWindow.IsActive() && GuildWindow.EventWin.IsActive())
            {
                GuildWindow.EventWin.UIReset();
            }
        }
		
		return true;
	}
	
	/// <summary>
	/// Scene control inside a dungeon. A positive CutSceneId plays that cutscene, except in
	/// missions. A zero CutSceneId shows the round banner in missions, and in other types ends a
	/// running cutscene and restores the timer and exit UI.
	/// </summary>
	public bool SynIndunScene(NetWork.Tcp.CBuffer PacketBuff)
	{
        NetWork.Tcp.CPacketReader packetReader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

		// 수신 데이터
		PacketDef.SYN_INDUNSCENE Data = packetReader.Read<PacketDef.SYN_INDUNSCENE>();

		SIndunDEF? IndunData = IGlobal.DataMgr.GetIndunDef(Data.FieldId);
		
		// 레지스트에 시네마 컷씬이 있다면
		// 라운드 Start카운트 30초 쯤 후에 다음 시네마루프를 돌린다.
		if(Data.CutSceneId > 0)
		{
			// Mission dungeons never play cutscenes from this packet, even when the server sends
			// an id.
			if(IndunData != null)
			{
				if(IndunData.Value.Type != (int)EINDUN_TYPE.EINDUN_TYPE_MISSION)
				{
					Global.CutSceneManager.ShowIndunCutScene(Data.CutSceneId);
				}
			}
		}
		else
		{
			if(IndunData != null)
			{
				// For missions, Data.Round is shown on the active dungeon window; with no active
				// window nothing happens.
				if(IndunData.Value.Type == (int)EINDUN_TYPE.EINDUN_TYPE_MISSION)
				{
                    CDungeonWindow Win = Global.WindowMgr.GetActiveWindow<CDungeonWindow>(EWINDOW_ID.DungeonWindow);
                    if (Win != null)
                    {
						Win.ShowRound(Data.Round);
                    }
				}
				else
				{
					// When no dungeon cutscene is playing, a zero CutSceneId leaves the UI as it
					// is.
					if(Global.CutSceneManager.IsIndunCutScene)
					{
                        Global.CutSceneManager.HideIndunCutScene();

						// GetDynamicWindow is used for the timer and dungeon windows, so both are
						// brought up after the cutscene is hidden even if they were not active.
						CTimerWindow timewindow = Global.WindowMgr.GetDynamicWindow<CTimerWindow>(EWINDOW_ID.TimerWindow);
						if (!timewindow.IsActive())
							timewindow.SetActiveWindow(true);
					
                        CDungeonWindow dungeonwindow = Global.WindowMgr.GetDynamicWindow<CDungeonWindow>(EWINDOW_ID.DungeonWindow);
				        dungeonwindow.ShowExitDungeon();
                    }					
				}
			}
		}
		
		return true;
	}

	/// <summary>
	/// End-of-dungeon result. The header is followed by RewardNum reward records, then InfoNum team
	/// or member records whose type depends on the dungeon type. All of it goes to EndState, and
	/// clear or entry counts are then updated. The records must be read in this order, or every
	/// later read lands on the wrong bytes.
	/// </summary>
	public bool SynIndunClear(NetWork.Tcp.CBuffer PacketBuff)
	{
        NetWork.Tcp.CPacketReader packetReader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

		// 수신 데이터
		PacketDef.SYN_INDUNCLEAR Data = packetReader.Read<PacketDef.SYN_INDUNCLEAR>();

		// 인던 클리어 리워드
		PacketDataDef.INDUNREWARD_INFO[] RewardInfo = null;
		// With RewardNum 0, RewardInfo stays null and is passed to EndState as null.
		if(Data.RewardNum > 0)
		{
			SIndunDEF? indundata = IGlobal.DataMgr.GetIndunDef(Data.FieldId);
			RewardInfo = new PacketDataDef.INDUNREWARD_INFO[Data.RewardNum];
			CMsgItemBoxDataMake _msgitembox = null;
			// The reward item box is built only for a cleared mission with a known definition; in
			// every other case rewards are still read into RewardInfo but shown only through
			// EndState.
			if(Data.bClear > 0 && indundata != null)
			{
				if(indundata.Value.Type == (int)EINDUN_TYPE.EINDUN_TYPE_MISSION)
				{
					_msgitembox = new CMsgItemBoxDataMake();
				}
			}

			// Every reward record is read whatever the type, so the reader ends up past the reward
			// block before the team records are read.
			for(int Idx=0; Idx<Data.RewardNum; ++Idx)
			{
                RewardInfo[Idx] = packetReader.Read<PacketDataDef.INDUNREWARD_INFO>();
				// Each reward type maps to the matching message-box entry; only items carry their
				// level, the other types pass 0. A reward type that matches no case is kept in
				// RewardInfo but left out of the box.
				if(Data.bClear > 0 && indundata != null)
				{
					if(indundata.Value.Type == (int)EINDUN_TYPE.EINDUN_TYPE_MISSION)
					{
						switch( (EINDUN_REWARDTYPE)RewardInfo[Idx].Type )
						{
							case EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_ITEM:
								_msgitembox.Insert( EMSGITEMBOX_TYPE.ITEM, RewardInfo[Idx].ItemId, RewardInfo[Idx].Amount, RewardInfo[Idx].Lev );
							break;
							
							case EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_POINT:
								_msgitembox.Insert( EMSGITEMBOX_TYPE.POINT, RewardInfo[Idx].ItemId, RewardInfo[Idx].Amount, 0 );
							break;

							case EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_EXP:
								_msgitembox.Insert( EMSGITEMBOX_TYPE.EXP, RewardInfo[Idx].ItemId, RewardInfo[Idx].Amount, 0 );
							break;

							case EINDUN_REWARDTYPE.PK:
								_msgitembox.Insert( EMSGITEMBOX_TYPE.PK, RewardInfo[Idx].ItemId, RewardInfo[Idx].Amount, 0 );
							break;
						}
					}
				}
			}

			// The box exists only when the mission condition above held, and it is shown even if
			// no reward type matched.
			if(_msgitembox != null)
				Global.WindowMgr.CreateMsgItemBox(IGlobal.DataMgr.GetInterFaceText(465), null, _msgitembox.Get());
		}

		// PvP 인원, 길드워 인원, 공성전 길드원 정보, 대결장 정보
		PacketDataDef.PVPINDUNTEAM_INFO[]                   PvpTeam = null;
		PacketDataDef.GUILDWARINDUNGUILD_INFO[]             GuildTeam = null;
        PacketDataDef.SIEGEWARINDUNGUILD_INFO[]             SiegewarTeam = null;
        PacketDataDef.BATTLEINDUNMEMBER_INFO[]              BattleMember = null;
		// The definition is looked up a second time for the team block. When it is missing, no
		// team records are read and all four arrays stay null when passed to EndState.
		SIndunDEF? indunDef = IGlobal.DataMgr.GetIndunDef(Data.FieldId);
		// Only one array is filled, chosen by dungeon type; an InfoNum of 0 leaves it null. Types
		// not listed leave every array null and any trailing records unread.
		if (indunDef != null)
		{
			switch((EINDUN_TYPE)indunDef.Value.Type)
			{
				case EINDUN_TYPE.EINDUN_TYPE_PVP: 
					if(Data.InfoNum > 0)
					{
						PvpTeam = new PacketDataDef.PVPINDUNTEAM_INFO[Data.InfoNum];
						for(int i=0; i<Data.InfoNum; i++)
						{
                            PvpTeam[i] = packetReader.Read<PacketDataDef.PVPINDUNTEAM_INFO>();
						}
					}
				break;

                case EINDUN_TYPE.EINDUN_TYPE_BATTLE:
                    if (Data.InfoNum > 0)
                    {
                        BattleMember = new PacketDataDef.BATTLEINDUNMEMBER_INFO[Data.InfoNum];
                        for (int i = 0; i < Data.InfoNum; i++)
                        {
                            BattleMember[i] = packetReader.Read<PacketDataDef.BATTLEINDUNMEMBER_INFO>();
                        }
                    }
                    break;

				case EINDUN_TYPE.EINDUN_TYPE_GUILDWAR:
					if(Data.InfoNum > 0)
					{
						GuildTeam = new PacketDataDef.GUILDWARINDUNGUILD_INFO[Data.InfoNum];
						for(int i=0; i<Data.InfoNum; i++)
						{
                            GuildTeam[i] = packetReader.Read<PacketDataDef.GUILDWARINDUNGUILD_INFO>();
						}
					}
				break;
			
				case EINDUN_TYPE.EINDUN_TYPE_SIEGEWAR:
					if(Data.InfoNum > 0)
					{
						SiegewarTeam = new PacketDataDef.SIEGEWARINDUNGUILD_INFO[Data.InfoNum];
						for(int i=0; i<Data.InfoNum; i++)
						{
                            SiegewarTeam[i] = packetReader.Read<PacketDataDef.SIEGEWARINDUNGUILD_INFO>();
						}
					}
				break;
			}
		}

		// 싱글(MG) 던전 클리어에 따른 처리
		Global.InDungeonMgr.EndState(Data.Round, (Data.bClear > 0 ) ? true : false, Data.Timeout, RewardInfo, (float)Data.ClearTime, (byte)Data.ClearGrade, (uint)Data.Score, Data.bReward, PvpTeam, GuildTeam, SiegewarTeam, BattleMember);

		// 클리어카운트 갱신
		if(Data.bClear > 0 && indunDef != null)
		{
            // Clear counting: dungeons without MG_ONE_TIME add one clear on every clear. Example:
            // a clear count of 4 becomes 5. MG_ONE_TIME dungeons add one clear only when bReward
            // is non-zero, but always add one entry, so a cleared run with bReward 0 moves entries
            // from 2 to 3 and leaves clears unchanged.
            if ((indunDef.Value.Attrib & (uint)EIndunAttrib.MG_ONE_TIME) == 0)
            {
                Global.InDungeonMgr.UpdateClearCount(Data.FieldId, Global.InDungeonMgr.GetClearCount(Data.FieldId) + 1);
            }
            else
            {
                if ((int)Data.bReward != 0)
                {
                    Global.InDungeonMgr.UpdateClearCount(Data.FieldId, Global.InDungeonMgr.GetClearCount(Data.FieldId) + 1);
                }
				Global.InDungeonMgr.UpdateEnterCount(Data.FieldId, Global.InDungeonMgr.GetEnterCount(Data.FieldId) + 1);
            }
        }

		return true;
	}
	#endregion

	#region Dungeon Reward/List/Enter/Count/Mission

	/// <summary>
	/// Reply to a reward claim. On success, InDungeonMgr.RewardCount goes up before the active
	/// dungeon window shows the reward icon and sound effect 9003 is played; on error only the
	/// notice appears and the count is unchanged.
	/// </summary>
	public bool AnsIndunReward(NetWork.Tcp.CBuffer PacketBuff)
	{
		Global.NetworkMgr.NetUnLock(ENET_LOCK.INDUNGEON);

        NetWork.Tcp.CPacketReader packetReader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

		// 수신 데이터
		PacketDef.ANS_INDUNREWARD Data = packetReader.Read<PacketDef.ANS_INDUNREWARD>();
		if(Data.Header.Rtn < 0)
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(Data.Header.Rtn));
			return true;
		}

		// 리워드 카운트 올림,
		++Global.InDungeonMgr.RewardCount;
		// 리워드 아이템 추가
		CDungeonWindow Win = Global.WindowMgr.GetActiveWindow<CDungeonWindow>(EWINDOW_ID.DungeonWindow);
		if(Win != null)
		{
			// Type and level are cast to the window's types; the reward is drawn only if the
			// dungeon window is active, but the count rises either way.
			Win.SetRewardIcon((EINDUN_REWARDTYPE)Data.Type, Data.ItemId, Data.Amount, (byte)Data.Lev);
		}
		// 사운드 출력
		IGlobal.SoundAction.PlaySFX(9003);

		return true;
	}

	/// <summary>
	/// Reply with the player's dungeon records. An error is dropped silently. When LeftInitTime is
	/// 0 or below, a notice is shown and the list is requested again, without reading any records.
	/// Otherwise each INDUN_INFO record is stored, InDungeonMgr is told the list arrived, and an
	/// open enter window refreshes.
	/// </summary>
	public bool AnsIndunList(NetWork.Tcp.CBuffer PacketBuff)
	{
		Global.NetworkMgr.NetUnLock(ENET_LOCK.INDUNGEON);

        NetWork.Tcp.CPacketReader packetReader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

		// 수신 데이터
		PacketDef.ANS_INDUNLIST Data = packetReader.Read<PacketDef.ANS_INDUNLIST>();
		if(Data.Header.Rtn < 0)
		{
			return true;
		}

		// 변신권 유효 시간 초기화
		if(Data.LeftInitTime <= 0)
		{
			// The request flag is cleared before ReqIndunList is called again, and the records in
			// this packet are ignored in favour of the fresh reply.
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(272));
            Global.InDungeonMgr.IsReqIndunInfo = false;
			Global.InDungeonMgr.ReqIndunList();
			return true;
		}
		
		// Records are stored by IndunId through AddIndun; the packet gives no removal, so ids left
		// out of the list are not touched here.
		if(Data.IndunInfoNum > 0)
		{
			for(int i=0; i<Data.IndunInfoNum; i++)
			{
                PacketDataDef.INDUN_INFO IndunInfo = packetReader.Read<PacketDataDef.INDUN_INFO>();
				Global.InDungeonMgr.AddIndun(IndunInfo.IndunId, IndunInfo);
			}
		}
		
		// AnsIndunList on InDungeonMgr runs after all records are stored and before the window
		// update, so the window reads the new data.
		Global.InDungeonMgr.AnsIndunList();
		
		CDungeonEnterWindow Win = Global.WindowMgr.GetActiveWindow<CDungeonEnterWindow>(EWINDOW_ID.DungeonEnterWindow);
		if(Win != null)
		{
			if(Win.IsActive())
				Win.UpdateData();
		}
		
		return true;
	}

	/// <summary>
	/// Reply to a dungeon entry request: only an error produces visible output here.
	/// </summary>
	public bool AnsIndunEnter(NetWork.Tcp.CBuffer PacketBuff)
	{
		Global.NetworkMgr.NetUnLock(ENET_LOCK.INDUNGEON);

        NetWork.Tcp.CPacketReader packetReader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

		// 수신 데이터
		ANS_INDUNENTER Data = packetReader.Read<ANS_INDUNENTER>();
		if(Data.Header.Rtn < 0)
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(Data.Header.Rtn));
			return true;
		}
		return true;
	}

	/// <summary>
	/// Reply with one mission's progress; an active enter window is passed the mission id, regen
	/// id, value and progress.
	/// </summary>
	public bool AnsIndunMission(NetWork.Tcp.CBuffer PacketBuff)
	{
		Global.NetworkMgr.NetUnLock(ENET_LOCK.INDUNGEON);
		Global.WindowMgr.WaitingWindow.Stop(0);

        NetWork.Tcp.CPacketReader packetReader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

		// 수신 데이터
		PacketDef.ANS_INDUNMISSION Data = packetReader.Read<PacketDef.ANS_INDUNMISSION>();
		if(Data.Header.Rtn < 0)
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(Data.Header.Rtn));
			return true;
		}

        CDungeonEnterWindow Win = Global.WindowMgr.GetActiveWindow<CDungeonEnterWindow>(EWINDOW_ID.DungeonEnterWindow);
        if (Win != null)
        {
            if (Win.IsActive())
                Win.SetMission( Data.IndunId, Data.RegenId, Data.Value, Data.Progress );
        }
    
		return true;
	}

	/// <summary>
	/// Reply to a mission confirmation, handled the same way as AnsIndunMission, through
	/// SetMission.
	/// </summary>
	public bool AnsConfirmIndunMission(NetWork.Tcp.CBuffer PacketBuff)
	{
		Global.NetworkMgr.NetUnLock(ENET_LOCK.INDUNGEON);
		Global.WindowMgr.WaitingWindow.Stop(0);

        NetWork.Tcp.CPacketReader packetReader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

		// 수신 데이터
		PacketDef.ANS_CONFIRMINDUNMISSION Data = packetReader.Read<PacketDef.ANS_CONFIRMINDUNMISSION>();

		if(Data.Header.Rtn < 0)
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(Data.Header.Rtn));
			return true;
		}

        CDungeonEnterWindow Win = Global.WindowMgr.GetActiveWindow<CDungeonEnterWindow>(EWINDOW_ID.DungeonEnterWindow);
        if (Win != null)
        {
            if (Win.IsActive())
                Win.SetMission(Data.IndunId, Data.RegenId, Data.Value, Data.Progress);
        }

		return true;
	}

	/// <summary>
	/// Reply to a mission clear. Each reward record is read and collected into an item box, shown
	/// over the enter window. The hero's currency of PointType is then set to the balance the
	/// server sends, and an active enter window updates the mission through UpdateMission.
	/// </summary>
	public bool AnsClearIndunMission(NetWork.Tcp.CBuffer PacketBuff)
	{
		Global.NetworkMgr.NetUnLock(ENET_LOCK.INDUNGEON);
        
		// 수신 데이터
        NetWork.Tcp.CPacketReader packetReader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

		PacketDef.ANS_CLEARINDUNMISSION Data = packetReader.Read<PacketDef.ANS_CLEARINDUNMISSION>();
		if(Data.Header.Rtn < 0)
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(Data.Header.Rtn));
			return true;
		}

		// Rewards are read only when RewardNum is positive; a reward type that matches no case is
		// read and skipped.
		if(Data.RewardNum > 0)
		{
			CMsgItemBoxDataMake _msgitembox = new CMsgItemBoxDataMake();
			for(int Idx=0; Idx<Data.RewardNum; ++Idx)
			{
                PacketDataDef.INDUNREWARD_INFO RewardInfo = packetReader.Read<PacketDataDef.INDUNREWARD_INFO>();
				switch( (EINDUN_REWARDTYPE)RewardInfo.Type )
				{
					case EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_ITEM:
						_msgitembox.Insert( EMSGITEMBOX_TYPE.ITEM, RewardInfo.ItemId, RewardInfo.Amount, RewardInfo.Lev );
					break;
					
					case EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_POINT:
						_msgitembox.Insert( EMSGITEMBOX_TYPE.POINT, RewardInfo.ItemId, RewardInfo.Amount, 0 );
					break;

					case EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_EXP:
						_msgitembox.Insert( EMSGITEMBOX_TYPE.EXP, RewardInfo.ItemId, RewardInfo.Amount, 0 );
					break;

					case EINDUN_REWARDTYPE.PK:
						_msgitembox.Insert( EMSGITEMBOX_TYPE.PK, RewardInfo.ItemId, RewardInfo.Amount, 0 );
                    break;
				}
			}

			// The enter window is passed as the box's parent; when it is not active, null is
			// passed.
			CWindow InDunMissionWin = Global.WindowMgr.GetActiveWindow<CWindow>(EWINDOW_ID.DungeonEnterWindow);
			Global.WindowMgr.CreateMsgItemBox(IGlobal.DataMgr.GetInterFaceText(465), InDunMissionWin, _msgitembox.Get());
		}

		// The currency is replaced with the server's balance, not changed by a delta, so the
		// client total follows the server after the purchase or reward.
		Global.HERO.Money.SetCurrency((EPOINT_TYPE)Data.PointType, Data.PointBalance);

		CDungeonEnterWindow Win = Global.WindowMgr.GetActiveWindow<CDungeonEnterWindow>(EWINDOW_ID.DungeonEnterWindow);
		if(Win != null)
		{
			if(Win.IsActive())
				Win.UpdateMission(Data.IndunId, Data.RegenId, Data.Value, Data.Progress);
		}

		return true;
	}
	
	/// <summary>
	/// Reply to a dungeon count reset, which may have used an item. The dungeon record is stored or
	/// only its entry count is updated. Then, if an item was involved, the item is unlocked,
	/// cooldowns start when its count changed, and the count is set or the item removed.
	/// </summary>
	public bool AnsInitIndunCount(NetWork.Tcp.CBuffer PacketBuff)
	{
		Global.NetworkMgr.NetUnLock(ENET_LOCK.INDUNGEON);

        NetWork.Tcp.CPacketReader packetReader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

		// 수신 데이터
		PacketDef.ANS_INITINDUNCOUNT Data = packetReader.Read<PacketDef.ANS_INITINDUNCOUNT>();
		if(Data.Header.Rtn < 0)
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(Data.Header.Rtn));
			return true;
		}

		// A ClearCount of uint.MaxValue (4294967295) means only EnterCount is applied; any other
		// value replaces the whole record through AddIndun.
		if(Data.IndunInfo.ClearCount != 4294967295)
		{
			Global.InDungeonMgr.AddIndun(Data.IndunInfo.IndunId, Data.IndunInfo);
		}
		else
		{
			Global.InDungeonMgr.UpdateEnterCount(Data.IndunInfo.IndunId, Data.IndunInfo.EnterCount);
		}
		
		// 아이템 슬롯 락 해제 추가 및 쿨링 타임 돌리기
		if(Data.ItemInfo.Idx > 0)
		{
			// Item handling runs only when Idx is positive. The item is found by position, and all
			// item steps are skipped if no item is there.
			CItem pItem = Global.ItemMgr.FindItem(Data.ItemInfo.Pos);
			if( pItem != null )
			{
                // The used-item notice is suppressed when the item's definition id matches the one
                // in the dungeon-return or event-dungeon-skip quick slot.
                if ( pItem.m_ItemDefID != Global.SlotMgr.GetQuitSlotItemID( EQUICK_SLOT.QUICK_DUN_RETURN ) && 
					 pItem.m_ItemDefID != Global.SlotMgr.GetQuitSlotItemID( EQUICK_SLOT.QUICK_EVENT_DUNGEON_SKIP ) )
                    Global.NoticeMgr.AddPopUpNotice(string.Format(IGlobal.DataMgr.GetInterFaceText(427), IGlobal.DataMgr.GetNameText(pItem.ItemDef.Value.NameId)));

                // The item is unlocked before any count change.
                pItem.SetLock(false, true);
				// A cooldown starts only when the client count differs from the server Amount,
				// meaning the item was used. The item's own cooldown, its quick-slot cooldown and
				// its group cooldown are updated together.
				if((int)pItem.GetItemCount() != Data.ItemInfo.Amount)
				{
					pItem.SetCoolTime();

					// 퀵슬롯에 등록된 아이템의 쿨타임을 보정함.
					Global.SlotMgr.SetQuitSlotPostionCoolTime(pItem.m_ItemDefID);

					// 퀵슬롯에 등록된 아이템의 그룹 쿨타임을 보정함.
					Global.SlotMgr.SetQuitSlotPostionCoolTimeGroup(pItem.ItemDef.Value.GroupId);
				}
				
				// The count is applied only when the item at that position still has the server's
				// definition id. An Amount of 0 deletes the item by index and position.
				if( pItem.m_ItemDefID == Data.ItemInfo.ItemId )
				{
					if(Data.ItemInfo.Amount != 0)
					{
						pItem.SetItemCount( (uint)Data.ItemInfo.Amount );
					}
					else
					{
						Global.ItemMgr.DeletItem(Data.ItemInfo.Idx, Data.ItemInfo.Pos);
					}
				}
			}

            // The item UI is reset whenever an item index was sent, even when no item was found at
            // the position.
            Global.ItemMgr.UIReset(false, true);
        }

		return true;
	}
	#endregion

	#region Dungeon Event UI

	/// <summary>
	/// Event dungeon state push: it stores state and time left, marks that dungeon's ranking for
	/// update, and adds the entry, with clear counts, to the active top-right panel.
	/// </summary>
	public bool SynIndunEventUpdate(NetWork.Tcp.CBuffer PacketBuff)
	{
        NetWork.Tcp.CPacketReader packetReader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

		// 수신 데이터
		PacketDef.SYN_INDUNEVENTUPDATE Data = packetReader.Read<PacketDef.SYN_INDUNEVENTUPDATE>();

		// InDungeonMgr stores the event first, so later handlers such as the PvP and battle state
		// prompts can read EndTime through GetEventDungeonInfo.
		Global.InDungeonMgr.AddEventDungeon(Data.IndunEventInfo.IndunId, Data.IndunEventInfo.State, Data.IndunEventInfo.LeftTime);

        // 던전 조회창 타이틀바 버튼 갱신
		Global.InDungeonMgr.UpdateDungeonRankingSyn(Data.IndunEventInfo.IndunId, true);

		CRightTopWIndow RightTopWindow = Global.WindowMgr.GetActiveWindow<CRightTopWIndow>(EWINDOW_ID.RightTopWindow);
		if(null != RightTopWindow)
		{
			RightTopWindow.AddEventIndun(Data.IndunEventInfo.IndunId, Data.IndunEventInfo.State, Data.IndunEventInfo.LeftTime, Data.IndunEventInfo.ClearCount, Data.IndunEventInfo.MaxClearCount);
			RightTopWindow.UIReset();
		}

		return true;
	}

	/// <summary>
	/// Arena event push: it stores and displays the event like the other event pushes, then sets
	/// the arena id, time left and active flag used when an arena character is selected.
	/// </summary>
	public bool SynArenaEventUpdate(NetWork.Tcp.CBuffer PacketBuff)
	{
        NetWork.Tcp.CPacketReader packetReader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

		// 수신 데이터
		PacketDef.SYN_ARENAEVENTUPDATE Data = packetReader.Read<PacketDef.SYN_ARENAEVENTUPDATE>();

		Global.InDungeonMgr.AddEventDungeon(Data.ArenaEventInfo.IndunId, Data.ArenaEventInfo.State, Data.ArenaEventInfo.LeftTime);

		CRightTopWIndow RightTopWindow = Global.WindowMgr.GetActiveWindow<CRightTopWIndow>(EWINDOW_ID.RightTopWindow);
		if(null != RightTopWindow)
		{
			RightTopWindow.AddEventIndun(Data.ArenaEventInfo.IndunId, Data.ArenaEventInfo.State, Data.ArenaEventInfo.LeftTime, 0, 0);
			RightTopWindow.UIReset();
		}

		// A non-zero State sets ArenaId, which AnsSelectArenaCharacter later sends in its match
		// request. State 0 resets the id to 0 and marks the arena inactive, but still stores the
		// time left.
		if(Data.ArenaEventInfo.State != 0)
		{
			Global.InDungeonMgr.Arena.ArenaId = Data.ArenaEventInfo.IndunId;
			Global.InDungeonMgr.Arena.ArenaLifeTime = Data.ArenaEventInfo.LeftTime;
			Global.InDungeonMgr.Arena.IsActiveArena = true;
		}
		else
		{
			Global.InDungeonMgr.Arena.ArenaId = 0;
			Global.InDungeonMgr.Arena.ArenaLifeTime = Data.ArenaEventInfo.LeftTime;
			Global.InDungeonMgr.Arena.IsActiveArena = false;
		}

		return true;
	}

	/// <summary>
	/// PvP event push: it stores the event and shows it on the top-right panel with zero clear
	/// counts.
	/// </summary>
	public bool SynPvpEventUpdate(NetWork.Tcp.CBuffer PacketBuff)
	{
        NetWork.Tcp.CPacketReader packetReader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

		// 수신 데이터
		PacketDef.SYN_PVPEVENTUPDATE Data = packetReader.Read<PacketDef.SYN_PVPEVENTUPDATE>();

		Global.InDungeonMgr.AddEventDungeon(Data.PvpEventInfo.IndunId, Data.PvpEventInfo.State, Data.PvpEventInfo.LeftTime);

		CRightTopWIndow RightTopWindow = Global.WindowMgr.GetActiveWindow<CRightTopWIndow>(EWINDOW_ID.RightTopWindow);
		if(null != RightTopWindow)
		{
			RightTopWindow.AddEventIndun(Data.PvpEventInfo.IndunId, Data.PvpEventInfo.State, Data.PvpEventInfo.LeftTime, 0, 0);
			RightTopWindow.UIReset();
		}

		return true;
	}

	/// <summary>
	/// Guild war event push, the same store-and-show pattern with zero clear counts.
	/// </summary>
	public bool SynGuildWarEventUpdate(NetWork.Tcp.CBuffer PacketBuff)
	{
        NetWork.Tcp.CPacketReader packetReader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

		// 수신 데이터
		PacketDef.SYN_GUILDWAREVENTUPDATE Data = packetReader.Read<PacketDef.SYN_GUILDWAREVENTUPDATE>();

		Global.InDungeonMgr.AddEventDungeon(Data.GuildWarEventInfo.IndunId, Data.GuildWarEventInfo.State, Data.GuildWarEventInfo.LeftTime);

		CRightTopWIndow RightTopWindow = Global.WindowMgr.GetActiveWindow<CRightTopWIndow>(EWINDOW_ID.RightTopWindow);
		if(null != RightTopWindow)
		{
			RightTopWindow.AddEventIndun(Data.GuildWarEventInfo.IndunId, Data.GuildWarEventInfo.State, Data.GuildWarEventInfo.LeftTime, 0, 0);
			RightTopWindow.UIReset();
		}

		return true;
	}

	/// <summary>
	/// Siege war event push: it stores the event and the tax rate, asks the server for the owner
	/// guild when the guild index differs from the cached owner, refreshes an open store grid, and
	/// updates the top-right panel.
	/// </summary>
	public bool SynSiegeWarEventUpdate(NetWork.Tcp.CBuffer PacketBuff)
	{
        // 수신 데이터
        NetWork.Tcp.CPacketReader packetReader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);


        PacketDef.SYN_SIEGEWAREVENTUPDATE Data = packetReader.Read<PacketDef.SYN_SIEGEWAREVENTUPDATE>();

		Global.InDungeonMgr.AddEventDungeon(Data.SiegeWarEventInfo.IndunId, Data.SiegeWarEventInfo.State, Data.SiegeWarEventInfo.LeftTime);
		Global.InDungeonMgr.SiegeWar.AddTaxRate(Data.SiegeWarEventInfo.IndunId, Data.SiegeWarEventInfo.TaxRate);

		// The owner guild is requested only when it changed, and the reply (AnsSiegeWarEventGuild)
		// updates the cache, so unchanged owners cause no extra request.
		if(Global.InDungeonMgr.SiegeWar.GetOwnerGuildId(Data.SiegeWarEventInfo.IndunId) != Data.SiegeWarEventInfo.GuildIdx)
		{
				Global.NetworkMgr.ReqSiegeWarEventGuild(Data.SiegeWarEventInfo.IndunId);
		}
		
		// 수성전 하우징 시리얼상인
		CNpcStoreWindow HousingWindow = Global.WindowMgr.GetActiveWindow<CNpcStoreWindow>(EWINDOW_ID.NpcStoreWindow);
		// The NPC store grid is refreshed because its prices can depend on the tax rate stored
		// just above.
		if(null != HousingWindow)
		{
			if( HousingWindow.IsActive() )
				HousingWindow.UpdateGridCellData();
		}

		CRightTopWIndow RightTopWindow = Global.WindowMgr.GetActiveWindow<CRightTopWIndow>(EWINDOW_ID.RightTopWindow);
		if(null != RightTopWindow)
		{
			RightTopWindow.AddEventIndun(Data.SiegeWarEventInfo.IndunId, Data.SiegeWarEventInfo.State, Data.SiegeWarEventInfo.LeftTime, 0, 0);
			RightTopWindow.UIReset();
		}

		return true;
	}

	/// <summary>
	/// Battle event push: the packet field is named PvpEventInfo, and it is stored and shown like
	/// the PvP event.
	/// </summary>
	public bool SynBattleEventUpdate(NetWork.Tcp.CBuffer PacketBuff)
	{
        NetWork.Tcp.CPacketReader packetReader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

		// 수신 데이터
		PacketDef.SYN_BATTLEEVENTUPDATE Data = packetReader.Read<PacketDef.SYN_BATTLEEVENTUPDATE>();

		Global.InDungeonMgr.AddEventDungeon(Data.PvpEventInfo.IndunId, Data.PvpEventInfo.State, Data.PvpEventInfo.LeftTime);

		CRightTopWIndow RightTopWindow = Global.WindowMgr.GetActiveWindow<CRightTopWIndow>(EWINDOW_ID.RightTopWindow);
		if(null != RightTopWindow)
		{
			RightTopWindow.AddEventIndun(Data.PvpEventInfo.IndunId, Data.PvpEventInfo.State, Data.PvpEventInfo.LeftTime, 0, 0);
			RightTopWindow.UIReset();
		}

		return true;
	}


    /// <summary>
    /// Ranking reply for an event dungeon. It returns early on error or when no boss ranking window
    /// is active, so in those cases InDungeonMgr's ranking cache is not updated. Otherwise it
    /// records the hero's rank, passes each ranking record to the window and a list, then stores
    /// the list and clears the update mark.
    /// </summary>
    public bool AnsIndunEventRanking(NetWork.Tcp.CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.INDUNGEON);

        NetWork.Tcp.CPacketReader packetReader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

        // 수신 데이터
        PacketDef.ANS_INDUNEVENTRANKING Data = packetReader.Read<PacketDef.ANS_INDUNEVENTRANKING>();
        if (Data.Header.Rtn < 0)
            return true;

        CBossRankingWindow Win = Global.WindowMgr.GetActiveWindow<CBossRankingWindow>(EWINDOW_ID.BossRankingWindow);
        if (Win == null)
            return true;

		// The hero's own rank and score are sent to the window and also cached as an
		// INDUNEVENTRANK_INFO with an empty name.
		Win.HeroRecord(Data.Rank, Data.Score);
		PacketDataDef.INDUNEVENTRANK_INFO RankInfo;
		RankInfo.Rank = Data.Rank;
		RankInfo.Score = Data.Score;
		RankInfo.szName = string.Empty;
		Global.InDungeonMgr.UpdateHeroRecord(Data.IndunId, RankInfo);
        
		// The list stays empty when RankInfoNum is 0, and the empty list is still stored,
		// replacing the ranking through AddDungeonRanking.
		List<PacketDataDef.INDUNEVENTRANK_INFO> RankIfno = new List<PacketDataDef.INDUNEVENTRANK_INFO>();

        if (Data.RankInfoNum > 0)
        {
            for (int i = 0; i < Data.RankInfoNum; i++)
            {
                PacketDataDef.INDUNEVENTRANK_INFO Info = packetReader.Read<PacketDataDef.INDUNEVENTRANK_INFO>();
                Win.AddRanking(Info.Rank, Info.szName, Info.Score);
				
				RankIfno.Add(Info);
            }
            // The window UI is redrawn only when at least one record arrived.
            Win.UpdateUI();
        }

		// UpdateDungeonRankingSyn with false is the counterpart of the true set by
		// SynIndunEventUpdate.
		Global.InDungeonMgr.AddDungeonRanking(Data.IndunId, RankIfno);
		Global.InDungeonMgr.UpdateDungeonRankingSyn(Data.IndunId, false);

        return true;
    }

    /// <summary>
    /// First arena ranking page: it stores the hero's rank data, resets paging to page 0 with more
    /// pages possible, passes each record to AddRanking, and redraws with RankUIReset(true).
    /// </summary>
    public bool AnsArenaEventScore(NetWork.Tcp.CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.INDUNGEON);
        Global.WindowMgr.WaitingWindow.Stop(0);

        NetWork.Tcp.CPacketReader packetReader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

        // 수신 데이터
        PacketDef.ANS_ARENAEVENTSCORE Data = packetReader.Read<PacketDef.ANS_ARENAEVENTSCORE>();
        if (Data.Header.Rtn < 0)
            return true;

        Global.InDungeonMgr.Arena.SetHeroInfo(Data.Rank, Data.RankRate, Data.Score, Data.Win, Data.Total);
        Global.InDungeonMgr.Arena.IsMaxPage = false;
        Global.InDungeonMgr.Arena.CurPage = 0;

        for (int i = 0; i < Data.RankInfoNum; i++)
        {
            PacketDataDef.ARENAEVENTRANK_INFO Info = packetReader.Read<PacketDataDef.ARENAEVENTRANK_INFO>();
            Global.InDungeonMgr.Arena.AddRanking(Info);
        }
        Global.InDungeonMgr.Arena.RankUIReset(true);

        return true;
    }

    /// <summary>
    /// This push is accepted and ignored; the packet is not read.
    /// </summary>
    public bool SynArenaEventScore(NetWork.Tcp.CBuffer PacketBuff)
    {
        return true;
    }

    /// <summary>
    /// Next arena ranking page. An error marks the list as complete through IsMaxPage, which is how
    /// the end of the pages is signalled. On success the page number is stored, each record is
    /// added, and RankUIReset(false) redraws without the full reset used for the first page.
    /// </summary>
    public bool AnsArenaEventRanking(NetWork.Tcp.CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.INDUNGEON);
        Global.WindowMgr.WaitingWindow.Stop(0);

        NetWork.Tcp.CPacketReader packetReader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

        // 수신 데이터
        PacketDef.ANS_ARENAEVENTRANKING Data = packetReader.Read<PacketDef.ANS_ARENAEVENTRANKING>();
        if (Data.Header.Rtn < 0)
        {
			Global.InDungeonMgr.Arena.IsMaxPage = true;
            return true;
        }

        Global.InDungeonMgr.Arena.CurPage = Data.Page;

        for (int i = 0; i < Data.RankInfoNum; i++)
        {
            PacketDataDef.ARENAEVENTRANK_INFO Info = packetReader.Read<PacketDataDef.ARENAEVENTRANK_INFO>();
            Global.InDungeonMgr.Arena.AddRanking(Info);
        }
        Global.InDungeonMgr.Arena.RankUIReset(false);

        return true;
    }

    /// <summary>
    /// Arena opponent list: the matching list is cleared before the new characters are added, so
    /// each reply replaces the previous candidates.
    /// </summary>
    public bool AnsArenaEventMatching(NetWork.Tcp.CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.INDUNGEON);
        Global.WindowMgr.WaitingWindow.Stop(0);

        NetWork.Tcp.CPacketReader packetReader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

        // 수신 데이터
        PacketDef.ANS_ARENAEVENTMATCHING Data = packetReader.Read<PacketDef.ANS_ARENAEVENTMATCHING>();
        if (Data.Header.Rtn < 0)
            return true;

        Global.InDungeonMgr.Arena.RemoveAllMatchingList();
        for (int i = 0; i < Data.CharacterInfoNum; i++)
        {
            PacketDataDef.ARENAEVENTCHARACTER_INFO Info = packetReader.Read<PacketDataDef.ARENAEVENTCHARACTER_INFO>();
            Global.InDungeonMgr.Arena.AddMatchingList(Info);
        }
        Global.InDungeonMgr.Arena.MatchingUIReset();

        return true;
    }

    /// <summary>
    /// Reply to picking an arena opponent. On success the arena window input is locked and a
    /// matching request is sent for the current ArenaId with both other arguments 0. The waiting
    /// window is stopped only on the error path, since matching continues on success.
    /// </summary>
    public bool AnsSelectArenaCharacter(NetWork.Tcp.CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.INDUNGEON);

        NetWork.Tcp.CPacketReader packetReader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

        // 수신 데이터
        PacketDef.ANS_SELECTARENACHARACTER Data = packetReader.Read<PacketDef.ANS_SELECTARENACHARACTER>();
        if (Data.Header.Rtn < 0)
        {
            Global.WindowMgr.WaitingWindow.Stop(0);
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(Data.Header.Rtn));
            return true;
        }

        CArenaWindow Win = Global.WindowMgr.GetActiveWindow<CArenaWindow>(EWINDOW_ID.ArenaWindow);
        if (Win != null)
            Win.UILock = true;
        
        // ArenaId comes from SynArenaEventUpdate; it is 0 when the last push reported the arena
        // inactive.
        Global.NetworkMgr.ReqMatchingIndun(Global.InDungeonMgr.Arena.ArenaId, 0, 0);

        return true;
    }

	/// <summary>
	/// Reply to a PvP event match request. Success, or an already-matching error, puts the client
	/// in matching state for Data.IndunId with the PvP request flag set. Any other error clears
	/// matching, the flag and the field id, and shows no notice.
	/// </summary>
	public bool AnsPvpEventMatching(NetWork.Tcp.CBuffer PacketBuff)
	{
		Global.NetworkMgr.NetUnLock(ENET_LOCK.INDUNGEON);
		Global.WindowMgr.WaitingWindow.Stop(0);

        NetWork.Tcp.CPacketReader packetReader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

		// 수신 데이터
		PacketDef.ANS_PVPEVENTMATCHING Data = packetReader.Read<PacketDef.ANS_PVPEVENTMATCHING>();
		if(Data.Header.Rtn < 0)
		{
			if( Data.Header.Rtn == (int)EERROR_CODE.ALREADY_MATCHINGINDUN )
			{
                Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(Data.Header.Rtn));
			    // When already matching but the local flag was off, the client adopts the server's
			    // state; when the flag is already on, nothing changes besides the notice.
			    if( !Global.InDungeonMgr.Pvp.IsPvpRequest )
			    {
				Global.InDungeonMgr.SetMatching(true, 0.0f, 0);
				Global.InDungeonMgr.Pvp.IsPvpRequest = true;
				Global.InDungeonMgr.m_MatchingInDunId = Data.IndunId;
			    }
                return true;
			}
			
   			Global.InDungeonMgr.SetMatching(false, 0.0f, 0);
			Global.InDungeonMgr.Pvp.IsPvpRequest = false;
			Global.InDungeonMgr.m_MatchingInDunId = 0;
            return true;
		}

		Global.InDungeonMgr.SetMatching(true, 0.0f, 0);
		Global.InDungeonMgr.Pvp.IsPvpRequest = true;
		Global.InDungeonMgr.m_MatchingInDunId = Data.IndunId;

		return true;
	}

	/// <summary>
	/// Reply to cancelling PvP matching: success clears matching, the PvP request flag and the
	/// remembered field id; an error keeps them and shows the notice.
	/// </summary>
	public bool AnsCancelPvpEventMatching(NetWork.Tcp.CBuffer PacketBuff)
	{
		Global.NetworkMgr.NetUnLock(ENET_LOCK.INDUNGEON);
		Global.WindowMgr.WaitingWindow.Stop(0);

        NetWork.Tcp.CPacketReader packetReader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

		// 수신 데이터
		PacketDef.ANS_CANCELPVPEVENTMATCHING Data = packetReader.Read<PacketDef.ANS_CANCELPVPEVENTMATCHING>();
		if(Data.Header.Rtn < 0)
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(Data.Header.Rtn));
			return true;
		}

		Global.InDungeonMgr.SetMatching(false, 0.0f, 0);
		Global.InDungeonMgr.Pvp.IsPvpRequest = false;
		Global.InDungeonMgr.m_MatchingInDunId = 0;

		return true;
	}
    /// <summary>
    /// PvP matching state query. Rtn 0 means not matching: if the player is outside a dungeon, the
    /// content is enabled, the level is high enough and the event is known, a YES/NO prompt offers
    /// to open the challenge menu on that dungeon. A positive Rtn restores the matching state.
    /// </summary>
    public bool AnsPvpEventMatchingState(NetWork.Tcp.CBuffer PacketBuff)
    {
		Global.NetworkMgr.NetUnLock(ENET_LOCK.INDUNGEON);
		Global.WindowMgr.WaitingWindow.Stop(0);

        NetWork.Tcp.CPacketReader packetReader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

		// 수신 데이터
		PacketDef.ANS_PVPEVENTMATCHINGSTATE Data = packetReader.Read<PacketDef.ANS_PVPEVENTMATCHINGSTATE>();

        if (Data.Header.Rtn < 0)
            return true;

		if(Data.Header.Rtn == 0)
		{
            // 이미 필드에 들어와 있으면 패스
            if (Global.InDungeonMgr.IsInDun)
                return true;

            // 컨덴츠 제한 체크
            if (!Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.CONTENTS_LIMIT_PVPEVENT, false))
                return true;

            // 필드 정보
            SIndunDEF? IndunData = IGlobal.DataMgr.GetIndunDef(Data.IndunId);
            if (IndunData != null)
            {
                // 레벨에 맞지않음
                if (IndunData.Value.LevMin > Global.HERO.ObjectInfo.m_Lev)
                    return true;

                // 이벤트 정보
                SEventDungeon? EventDungeon = Global.InDungeonMgr.GetEventDungeonInfo(Data.IndunId);
                if (EventDungeon != null)
                {
                    // fTime is the time left until the event's EndTime, in seconds.
                    float fTime = EventDungeon.Value.EndTime - Time.time;

                    string szText = string.Empty;
                    TimeSpan t = TimeSpan.FromSeconds(fTime);
                    // Minutes and Seconds are TimeSpan components, not totals. Example: 150 s is 2
                    // min 30 s, and 30 is not above 30, so 3 is shown; 155 s shows 2; under a
                    // minute, or a negative time, shows 1. At an hour or more, the hours are not
                    // part of Minutes.
                    if (t.Minutes > 0)
                    {
                        if (t.Seconds > 30.0f)
                            szText = string.Format(IGlobal.DataMgr.GetInterFaceText(324), t.Minutes);
                        else
                            szText = string.Format(IGlobal.DataMgr.GetInterFaceText(324), t.Minutes + 1);
                    }
                    else
                        szText = string.Format(IGlobal.DataMgr.GetInterFaceText(324), 1);

                    // The minutes text is wrapped with the field name only when the field
                    // definition exists; otherwise the bare minutes text is shown.
                    SFieldDEF? FieldData = IGlobal.DataMgr.GetFieldDef(IndunData.Value.Id);
                    if (FieldData != null)
                        szText = string.Format(IGlobal.DataMgr.GetInterFaceText(433), szText, IGlobal.DataMgr.GetNameText(FieldData.Value.NameId));

                    CRightTopWIndow RightTopWindow = Global.WindowMgr.GetActiveWindow<CRightTopWIndow>(EWINDOW_ID.RightTopWindow);
                    // On yes, the hero menu opens on the challenge view, and an active enter
                    // window switches to its normal challenge tab and selects this dungeon; the
                    // captured IndunData is the definition read above.
                    Global.WindowMgr.CreateMsgBox(szText, EMSG_BOX_STYLE.YESNO, RightTopWindow, delegate(bool bResult)
                        {
                            if (bResult)
                            {
                                CHeroMenuWindow mWin = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
                                if (null != mWin)
                                {
                                    mWin.SetActiveWindow(true);
                                    mWin.OnShowChallenge();

                                    CDungeonEnterWindow eWin = Global.WindowMgr.GetActiveWindow<CDungeonEnterWindow>(EWINDOW_ID.DungeonEnterWindow);
                                    if (null != eWin)
                                    {
                                        eWin.SetChallenge_NormalTab();
                                        eWin.SelectDungeon(IndunData);
                                    }
                                }
                            }
                        });
                }
            }

            return true;
        }

        // Any positive Rtn restores matching for Data.IndunId and sets the PvP request flag,
        // without a notice.
        Global.InDungeonMgr.SetMatching(true, 0.0f, 0);
        Global.InDungeonMgr.Pvp.IsPvpRequest = true;
        Global.InDungeonMgr.m_MatchingInDunId = Data.IndunId;

		return true;
    }
	/// <summary>
	/// Reply to a guild war match application: on success a notice is shown, the request flag is
	/// set, and the guild event panel refreshes if it is visible.
	/// </summary>
	public bool AnsGuildWarEventMatching(NetWork.Tcp.CBuffer PacketBuff)
	{
		Global.NetworkMgr.NetUnLock(ENET_LOCK.INDUNGEON);
		Global.WindowMgr.WaitingWindow.Stop(0);

        NetWork.Tcp.CPacketReader packetReader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

		// 수신 데이터
		PacketDef.ANS_GUILDWAREVENTMATCHING Data = packetReader.Read<PacketDef.ANS_GUILDWAREVENTMATCHING>();
		if(Data.Header.Rtn < 0)
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(Data.Header.Rtn));
			return true;
		}

		// 매칭 신청을 완료하였습니다.
		Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(594));
        Global.InDungeonMgr.GuildWar.IsGuildWarRequest = true;

		CGuildWindow GuildWindow = Global.WindowMgr.GetActiveWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);
		if(null!=GuildWindow)
		{
			if(GuildWindow.IsActive() && GuildWindow.EventWin.IsActive())
				GuildWindow.EventWin.UIReset();
		}
		
		return true;
	}

	/// <summary>
	/// Reply to cancelling the guild war application: on success a notice is shown, the request
	/// flag is cleared, and the event panel refreshes.
	/// </summary>
	public bool AnsCancelGuildWarEventMatching(NetWork.Tcp.CBuffer PacketBuff)
	{
		Global.NetworkMgr.NetUnLock(ENET_LOCK.INDUNGEON);
		Global.WindowMgr.WaitingWindow.Stop(0);

        NetWork.Tcp.CPacketReader packetReader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

		// 수신 데이터
		PacketDef.ANS_CANCELGUILDWAREVENTMATCHING Data = packetReader.Read<PacketDef.ANS_CANCELGUILDWAREVENTMATCHING>();
		if(Data.Header.Rtn < 0)
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(Data.Header.Rtn));
			return true;
		}
	    
		// 매칭 신청을 취소 하였습니다.
		Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(595));
        Global.InDungeonMgr.GuildWar.IsGuildWarRequest = false;
    
		CGuildWindow GuildWindow = Global.WindowMgr.GetActiveWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);
		if(null!=GuildWindow)
		{
			if(GuildWindow.IsActive() && GuildWindow.EventWin.IsActive())
				GuildWindow.EventWin.UIReset();
		}

		return true;
	}
    /// <summary>
    /// Guild war matching state query: Rtn 0 clears the request flag and any positive value sets
    /// it; errors are dropped. The event panel is then refreshed when visible.
    /// </summary>
    public bool AnsGuildWarEventMatchingState(NetWork.Tcp.CBuffer PacketBuff)
    {
		Global.NetworkMgr.NetUnLock(ENET_LOCK.INDUNGEON);
		Global.WindowMgr.WaitingWindow.Stop(0);

        NetWork.Tcp.CPacketReader packetReader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

		// 수신 데이터
		PacketDef.ANS_GUILDWAREVENTMATCHINGSTATE Data = packetReader.Read<PacketDef.ANS_GUILDWAREVENTMATCHINGSTATE>();
        if (Data.Header.Rtn < 0)
            return true;

		// The flag follows the server in both directions, so a stale local flag is corrected by
		// this query.
		if(Data.Header.Rtn == 0)
        {
            Global.InDungeonMgr.GuildWar.IsGuildWarRequest = false;
		}
		else
		{
            Global.InDungeonMgr.GuildWar.IsGuildWarRequest = true;
		}
    
		CGuildWindow GuildWindow = Global.WindowMgr.GetActiveWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);
		if(null!=GuildWindow)
		{
			if(GuildWindow.IsActive() && GuildWindow.EventWin.IsActive())
				GuildWindow.EventWin.UIReset();
		}

		return true;
    }

	/// <summary>
	/// Reply to a siege war bid. Both outcomes store matching info and close the bidding part of
	/// the event panel when visible. An error stores a bid of 0 with the price, and success stores
	/// the price as the bid.
	/// </summary>
	public bool AnsSiegeWarEventMatching(NetWork.Tcp.CBuffer PacketBuff)
	{
		Global.NetworkMgr.NetUnLock(ENET_LOCK.INDUNGEON);
		Global.WindowMgr.WaitingWindow.Stop(0);

        NetWork.Tcp.CPacketReader packetReader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

		// 수신 데이터
		PacketDef.ANS_SIEGEWAREVENTMATCHING Data = packetReader.Read<PacketDef.ANS_SIEGEWAREVENTMATCHING>();

		CGuildWindow GuildWindow = Global.WindowMgr.GetActiveWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);
		
		if(Data.Header.Rtn < 0)
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(Data.Header.Rtn));
			
			// The second argument is the bid held by this guild and the third the price; 0 marks
			// no active bid.
			Global.InDungeonMgr.SiegeWar.AddSiegeWarMatchingInfo(Data.IndunId, 0, Data.Price);

			if(null != GuildWindow)
			{
				if(GuildWindow.IsActive() && GuildWindow.EventWin.IsActive())
				{
					GuildWindow.EventWin.BiddingWindowSet(false);
					GuildWindow.EventWin.UIReset();
				}
			}
			
			return true;
		}

		// 입찰 신청을 완료 하였습니다.
		Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(782));

		Global.InDungeonMgr.SiegeWar.AddSiegeWarMatchingInfo(Data.IndunId, Data.Price, Data.Price);

		if(null != GuildWindow)
		{
			if(GuildWindow.IsActive() && GuildWindow.EventWin.IsActive())
			{
				GuildWindow.EventWin.BiddingWindowSet(false);
				GuildWindow.EventWin.UIReset();
			}
		}
		
		return true;	
	}

	/// <summary>
	/// Siege war bid state query: Rtn 0 stores no bid (0) and any positive value stores the price
	/// as the bid. The bidding sub window is closed whenever the guild window is active, but the
	/// panel is reset only when the event sub window is active too.
	/// </summary>
	public bool AnsSiegeWarEventMatchingState(NetWork.Tcp.CBuffer PacketBuff)
	{
		Global.NetworkMgr.NetUnLock(ENET_LOCK.INDUNGEON);

        NetWork.Tcp.CPacketReader packetReader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

		// 수신 데이터
		PacketDef.ANS_SIEGEWAREVENTMATCHINGSTATE Data = packetReader.Read<PacketDef.ANS_SIEGEWAREVENTMATCHINGSTATE>();
		if(Data.Header.Rtn < 0)
			return true;

		if(Data.Header.Rtn == 0)
		{	
			Global.InDungeonMgr.SiegeWar.AddSiegeWarMatchingInfo(Data.IndunId, 0, Data.Price);
		}
		else
		{
			Global.InDungeonMgr.SiegeWar.AddSiegeWarMatchingInfo(Data.IndunId, Data.Price, Data.Price);
		}

		CGuildWindow GuildWindow = Global.WindowMgr.GetActiveWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);
		if(null != GuildWindow)
		{
			if(GuildWindow.IsActive())
			{
				GuildWindow.EventWin.BiddingWindowSet(false);
				if( GuildWindow.EventWin.IsActive() )
					GuildWindow.EventWin.UIReset();
			}
		}

		return true;
	}

	/// <summary>
	/// Server push of a siege war bid state change. An error shows the notice, stores no bid and
	/// closes an open bidding window. Otherwise Rtn 0 stores the price as the bid and a positive
	/// Rtn stores 0, the reverse of the Rtn mapping in AnsSiegeWarEventMatchingState.
	/// </summary>
	public bool SynSiegeWarEventMatchingState(NetWork.Tcp.CBuffer PacketBuff)
	{
        NetWork.Tcp.CPacketReader packetReader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize); 

		// 수신 데이터
		PacketDef.SYN_SIEGEWAREVENTMATCHINGSTATE Data = packetReader.Read<PacketDef.SYN_SIEGEWAREVENTMATCHINGSTATE>();
		if(Data.Header.Rtn < 0)
        {
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(Data.Header.Rtn));
			Global.InDungeonMgr.SiegeWar.AddSiegeWarMatchingInfo(Data.IndunId, 0, Data.Price);
            
			CBiddingWindow Win = Global.WindowMgr.GetActiveWindow<CBiddingWindow>(EWINDOW_ID.BiddingWindow);
			if(null != Win)
				Win.OnClose();

			return true;
		}
		
		if(Data.Header.Rtn == 0)
		{	
			Global.InDungeonMgr.SiegeWar.AddSiegeWarMatchingInfo(Data.IndunId, Data.Price, Data.Price);
		}
		else
		{
			Global.InDungeonMgr.SiegeWar.AddSiegeWarMatchingInfo(Data.IndunId, 0, Data.Price);
		}

		return true;
	}
	
	/// <summary>
	/// Reply to changing the siege war tax. An error clears the window's ReqTex flag and shows the
	/// notice. Success stores the new rate and gives the window the total tax and the reserved
	/// rate.
	/// </summary>
	public bool AnsUpdateSiegeWarEventTax(NetWork.Tcp.CBuffer PacketBuff)
	{
		Global.NetworkMgr.NetUnLock(ENET_LOCK.INDUNGEON);

        NetWork.Tcp.CPacketReader packetReader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

		// 수신 데이터
		PacketDef.ANS_UPDATESIEGEWAREVENTTAX Data = packetReader.Read<PacketDef.ANS_UPDATESIEGEWAREVENTTAX>();

		CSiegeWindow Win = Global.WindowMgr.GetActiveWindow<CSiegeWindow>(EWINDOW_ID.SiegeWindow);
		
		if(Data.Header.Rtn < 0)
		{
			// ReqTex is cleared only on the error path; on success it is left as it is.
			if(null != Win)
				Win.ReqTex = false;

			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(Data.Header.Rtn));
			return true;
		}
		
		Global.InDungeonMgr.SiegeWar.AddTaxRate(Data.IndunId, Data.TaxRate);

		if(null != Win)
			Win.SetTax(Data.TotalTax, Data.TaxRateReserved);

		return true;
	}
	
	/// <summary>
	/// Reply to distributing siege war tax: on success an active siege window shows the new total
	/// from the TatalTax field.
	/// </summary>
	public bool AnsDistribSiegeWarEventTax(NetWork.Tcp.CBuffer PacketBuff)
	{
		Global.NetworkMgr.NetUnLock(ENET_LOCK.INDUNGEON);

        NetWork.Tcp.CPacketReader packetReader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

		// 수신 데이터
		PacketDef.ANS_DISTRIBSIEGEWAREVENTTAX Data = packetReader.Read<PacketDef.ANS_DISTRIBSIEGEWAREVENTTAX>();
		if(Data.Header.Rtn < 0)
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(Data.Header.Rtn));
			return true;
		}

		// 총 세금 토탈 갱신
		CSiegeWindow Win = Global.WindowMgr.GetActiveWindow<CSiegeWindow>(EWINDOW_ID.SiegeWindow);
		if(null != Win)
		{
			if(Win.IsActive())
				Win.TotalTaxUpdate(Data.TatalTax);
		}
	
		return true;
	}

	/// <summary>
	/// Tax rate push: it stores the rate, then refreshes an active store grid and an active siege
	/// window from the stored value.
	/// </summary>
	public bool SynUpdateSiegeWarEventTax(NetWork.Tcp.CBuffer PacketBuff)
	{
        NetWork.Tcp.CPacketReader packetReader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

		// 수신 데이터
		PacketDef.SYN_UPDATESIEGEWAREVENTTAX Data = packetReader.Read<PacketDef.SYN_UPDATESIEGEWAREVENTTAX>();

		Global.InDungeonMgr.SiegeWar.AddTaxRate(Data.IndunId, Data.TaxRate);

		// 수성전 하우징 시리얼상인
		CNpcStoreWindow HousingWindow = Global.WindowMgr.GetActiveWindow<CNpcStoreWindow>(EWINDOW_ID.NpcStoreWindow);
		if(null != HousingWindow)
		{
			if( HousingWindow.IsActive() )
				HousingWindow.UpdateGridCellData();
		}
		// 수성전 세금 관리 창 
		CSiegeWindow Win = Global.WindowMgr.GetActiveWindow<CSiegeWindow>(EWINDOW_ID.SiegeWindow);
		if(null != Win)
		{
			if( Win.IsActive() )
				Win.CurrentTexUpdate();
		}
		

		return true;
	}
	
	/// <summary>
	/// Reply with a siege war owner guild and its members. It reads MemberNum GUILDMEMBER_INFO
	/// records and stores them with the guild index and name under the dungeon id. Errors are
	/// dropped without a notice.
	/// </summary>
	public bool AnsSiegeWarEventGuild(NetWork.Tcp.CBuffer PacketBuff)
	{
		Global.NetworkMgr.NetUnLock(ENET_LOCK.INDUNGEON);

        NetWork.Tcp.CPacketReader packetReader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

		// 수신 데이터
		PacketDef.ANS_SIEGEWAREVENTGUILD Data = packetReader.Read<PacketDef.ANS_SIEGEWAREVENTGUILD>();
		
		if(Data.Header.Rtn < 0)
			return true;

		// With MemberNum 0, Members stays null and is passed to AddOwnerGuildId as null.
		PacketDataDef.GUILDMEMBER_INFO[] Members = null;

		if(Data.MemberNum != 0)
		{
			Members = new PacketDataDef.GUILDMEMBER_INFO[Data.MemberNum];
			for(int Idx=0; Idx<Data.MemberNum; ++Idx)
			{
                Members[Idx] = packetReader.Read<PacketDataDef.GUILDMEMBER_INFO>();
            }
		}

		Global.InDungeonMgr.SiegeWar.AddOwnerGuildId(Data.IndunId, Data.GuildIdx, Data.szGuildName, Members);
		return true;
	}

    /// <summary>
    /// Reply to a battle event match request, with the same outcome rules as AnsPvpEventMatching
    /// but using the Battle request flag.
    /// </summary>
    public bool AnsBattleEventMatching(NetWork.Tcp.CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.INDUNGEON);
        Global.WindowMgr.WaitingWindow.Stop(0);

        NetWork.Tcp.CPacketReader packetReader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

        // 수신 데이터
        PacketDef.ANS_BATTLEEVENTMATCHING Data = packetReader.Read<PacketDef.ANS_BATTLEEVENTMATCHING>();
        if (Data.Header.Rtn < 0)
        {
            if (Data.Header.Rtn == (int)EERROR_CODE.ALREADY_MATCHINGINDUN)
            {
                Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(Data.Header.Rtn));
                if (!Global.InDungeonMgr.Battle.IsBattleRequest)
                {
                    Global.InDungeonMgr.SetMatching(true, 0.0f, 0);
                    Global.InDungeonMgr.Battle.IsBattleRequest = true;
                    Global.InDungeonMgr.m_MatchingInDunId = Data.IndunId;
                }
                return true;
            }

            Global.InDungeonMgr.SetMatching(false, 0.0f, 0);
            Global.InDungeonMgr.Battle.IsBattleRequest = false;
            Global.InDungeonMgr.m_MatchingInDunId = 0;
            return true;
        }

        Global.InDungeonMgr.SetMatching(true, 0.0f, 0);
        Global.InDungeonMgr.Battle.IsBattleRequest = true;
        Global.InDungeonMgr.m_MatchingInDunId = Data.IndunId;

        return true;
    }

    /// <summary>
    /// Reply to cancelling battle matching: on success, matching, the Battle request flag and the
    /// field id are all cleared.
    /// </summary>
    public bool AnsCancelBattleEventMatching(NetWork.Tcp.CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.INDUNGEON);
        Global.WindowMgr.WaitingWindow.Stop(0);

        NetWork.Tcp.CPacketReader packetReader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

        // 수신 데이터
        PacketDef.ANS_CANCELBATTLEEVENTMATCHING Data = packetReader.Read<PacketDef.ANS_CANCELBATTLEEVENTMATCHING>();
        if (Data.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(Data.Header.Rtn));
            return true;
        }

        Global.InDungeonMgr.SetMatching(false, 0.0f, 0);
        Global.InDungeonMgr.Battle.IsBattleRequest = false;
        Global.InDungeonMgr.m_MatchingInDunId = 0;

        return true;
    }
    /// <summary>
    /// Battle matching state query, the same as AnsPvpEventMatchingState (including the PVPEVENT
    /// content check, level check and time prompt), but it sets the Battle request flag when Rtn is
    /// positive.
    /// </summary>
    public bool AnsBattleEventMatchingState(NetWork.Tcp.CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.INDUNGEON);
        Global.WindowMgr.WaitingWindow.Stop(0);

        NetWork.Tcp.CPacketReader packetReader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

        // 수신 데이터
        PacketDef.ANS_BATTLEEVENTMATCHINGSTATE Data = packetReader.Read<PacketDef.ANS_BATTLEEVENTMATCHINGSTATE>();

        if (Data.Header.Rtn < 0)
            return true;

        if (Data.Header.Rtn == 0)
        {
            // 이미 필드에 들어와 있으면 패스
            if (Global.InDungeonMgr.IsInDun)
                return true;

            // 컨덴츠 제한 체크
            if (!Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.CONTENTS_LIMIT_PVPEVENT, false))
                return true;

            // 필드 정보
            SIndunDEF? IndunData = IGlobal.DataMgr.GetIndunDef(Data.IndunId);
            if (IndunData != null)
            {
                // 레벨에 맞지않음
                if (IndunData.Value.LevMin > Global.HERO.ObjectInfo.m_Lev)
                    return true;

                // 이벤트 정보
                SEventDungeon? EventDungeon = Global.InDungeonMgr.GetEventDungeonInfo(Data.IndunId);
                if (EventDungeon != null)
                {
                    float fTime = EventDungeon.Value.EndTime - Time.time;

                    string szText = string.Empty;
                    TimeSpan t = TimeSpan.FromSeconds(fTime);
                    if (t.Minutes > 0)
                    {
                        if (t.Seconds > 30.0f)
                            szText = string.Format(IGlobal.DataMgr.GetInterFaceText(324), t.Minutes);
                        else
                            szText = string.Format(IGlobal.DataMgr.GetInterFaceText(324), t.Minutes + 1);
                    }
                    else
                        szText = string.Format(IGlobal.DataMgr.GetInterFaceText(324), 1);

                    SFieldDEF? FieldData = IGlobal.DataMgr.GetFieldDef(IndunData.Value.Id);
                    if (FieldData != null)
                        szText = string.Format(IGlobal.DataMgr.GetInterFaceText(433), szText, IGlobal.DataMgr.GetNameText(FieldData.Value.NameId));

                    CRightTopWIndow RightTopWindow = Global.WindowMgr.GetActiveWindow<CRightTopWIndow>(EWINDOW_ID.RightTopWindow);
                    Global.WindowMgr.CreateMsgBox(szText, EMSG_BOX_STYLE.YESNO, RightTopWindow, delegate(bool bResult)
                    {
                        if (bResult)
                        {
                            CHeroMenuWindow mWin = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
                            if (null != mWin)
                            {
                                mWin.SetActiveWindow(true);
                                mWin.OnShowChallenge();

                                CDungeonEnterWindow eWin = Global.WindowMgr.GetActiveWindow<CDungeonEnterWindow>(EWINDOW_ID.DungeonEnterWindow);
                                if (null != eWin)
                                {
                                    eWin.SetChallenge_NormalTab();
                                    eWin.SelectDungeon(IndunData);
                                }
                            }
                        }
                    });
                }
            }

            return true;
        }

        Global.InDungeonMgr.SetMatching(true, 0.0f, 0);
        Global.InDungeonMgr.Battle.IsBattleRequest = true;
        Global.InDungeonMgr.m_MatchingInDunId = Data.IndunId;

        return true;
    }

    /// <summary>
    /// Score push inside a PvP, battle or guild war dungeon. A visible map window is hidden first.
    /// The matching state window is then shown and given each score record. Each record is read
    /// even when no window exists, so the reader stays aligned.
    /// </summary>
    public bool SynIndunScore(NetWork.Tcp.CBuffer PacketBuff)
	{
        NetWork.Tcp.CPacketReader packetReader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

		// 수신 데이터
		PacketDef.SYN_INDUNSCORE Data = packetReader.Read<PacketDef.SYN_INDUNSCORE>();
        if (Global.WindowMgr.IsActiveWindow(EWINDOW_ID.MapWindow))
        {
            Global.WindowMgr.HideWindow(EWINDOW_ID.MapWindow);
        }

		SIndunDEF? IndunData = IGlobal.DataMgr.GetIndunDef(Data.FieldId);
		if (IndunData != null)
		{
			switch((EINDUN_TYPE)IndunData.Value.Type)
			{
				case EINDUN_TYPE.EINDUN_TYPE_PVP:
					CSkirmishStateWindow Win = Global.WindowMgr.GetActiveWindow<CSkirmishStateWindow>(EWINDOW_ID.SkirmishStateWindow);
					if(null!=Win)
						if(!Win.IsActive())
							Win.SetActiveWindow(true);

					// The reads sit outside the window null check, so every InfoNum record is read
					// whether the skirmish window exists or not.
					for(int Idx=0; Idx<Data.InfoNum; ++Idx)
					{
                        PacketDataDef.PVPINDUNSCORE_INFO _pvpinfo = packetReader.Read<PacketDataDef.PVPINDUNSCORE_INFO>();

						if(null!=Win)
							Win.SetScore(_pvpinfo);
					}
				break;

                case EINDUN_TYPE.EINDUN_TYPE_BATTLE:
                    CBattleWindow BattleWindow = Global.WindowMgr.GetActiveWindow<CBattleWindow>(EWINDOW_ID.BattleWindow);
                    if (null != BattleWindow)
                        if (!BattleWindow.IsActive())
                            BattleWindow.SetActiveWindow(true);
                    
					for (int Idx = 0; Idx < Data.InfoNum; ++Idx)
					{
                        PacketDataDef.BATTLEINDUNSCORE_INFO _battleinfo = packetReader.Read<PacketDataDef.BATTLEINDUNSCORE_INFO>();

                        if (null != BattleWindow)
                            BattleWindow.SetState(_battleinfo);
					}
					break;

				case EINDUN_TYPE.EINDUN_TYPE_GUILDWAR:
					CGuildWarStateWindow GuildWin = Global.WindowMgr.GetActiveWindow<CGuildWarStateWindow>(EWINDOW_ID.GuildWarStateWindow);
					// Guild war falls back to GetDynamicWindow, so its state window appears even
					// if it was not active yet. PvP and battle use only the active window.
					if(GuildWin==null)
						GuildWin = Global.WindowMgr.GetDynamicWindow<CGuildWarStateWindow>(EWINDOW_ID.GuildWarStateWindow);
					
					for(int Idx=0; Idx<Data.InfoNum; ++Idx)
					{
                        PacketDataDef.GUILDWARINDUNSCORE_INFO _guildwarinfo = packetReader.Read<PacketDataDef.GUILDWARINDUNSCORE_INFO>();
    					if(GuildWin!=null)
						{
							if(!GuildWin.IsActive())
								GuildWin.SetActiveWindow(true);

							GuildWin.SetScore(_guildwarinfo);
							GuildWin.SetGuildName(_guildwarinfo.GuildIdx, _guildwarinfo.szGuildName);
														
						}
					}
				break;
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// Member score push at the end of a PvP, battle, guild war or siege war round. Skirmish types
	/// pass every member record to the result window and then redraw it once. Battle reads records
	/// until it finds the hero's own, to get the revive count.
	/// </summary>
	public bool SynIndunMemberScore(NetWork.Tcp.CBuffer PacketBuff)
	{
        NetWork.Tcp.CPacketReader packetReader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

		// 수신 데이터
		PacketDef.SYN_INDUNMEMBERSCORE Data = packetReader.Read<PacketDef.SYN_INDUNMEMBERSCORE>();
		SIndunDEF? IndunData = IGlobal.DataMgr.GetIndunDef(Data.FieldId);
		if (IndunData != null)
		{
			switch((EINDUN_TYPE)IndunData.Value.Type)
			{
				case EINDUN_TYPE.EINDUN_TYPE_PVP: // 승전보
					CSkirmishWindow _skirmish_pvp = Global.WindowMgr.GetActiveWindow<CSkirmishWindow>(EWINDOW_ID.SkirmishWindow);
					// Records are read even when the skirmish window is missing, so each loop
					// consumes all MemberInfoNum records.
					for(int Idx=0; Idx<Data.MemberInfoNum; ++Idx)
					{
                        PacketDataDef.PVPINDUNMEMBERSCORE_INFO _info = packetReader.Read<PacketDataDef.PVPINDUNMEMBERSCORE_INFO>();

          				if(null!=_skirmish_pvp)
							_skirmish_pvp.AddRank_Pvp(_info);
					}
					
					if(null!=_skirmish_pvp)
						_skirmish_pvp.UpdateUI();
					
				break;

                case EINDUN_TYPE.EINDUN_TYPE_BATTLE:
                    CBattleWindow Win = Global.WindowMgr.GetActiveWindow<CBattleWindow>(EWINDOW_ID.BattleWindow);
                    if (null != Win)
                        if (!Win.IsActive())
                            Win.SetActiveWindow(true);

					for (int Idx = 0; Idx < Data.MemberInfoNum; ++Idx)
					{
                        PacketDataDef.BATTLEINDUNMEMBERSCORE_INFO _info = packetReader.Read<PacketDataDef.BATTLEINDUNMEMBERSCORE_INFO>();

                        if (Global.HERO != null)
                        {
                            if (Global.HERO.ObjectIdentity.m_Idx == _info.Idx)
                            {
                                // The stored ReviveCount is the server's Revive minus one: Revive
                                // 3 stores 2.
                                Global.InDungeonMgr.Battle.ReviveCount = _info.Revive - 1; // 내 정보 수신
                                if (null != Win)
                                    Win.SetRevive(_info);
                                // This break leaves the for loop, not the switch, so records after
                                // the hero's are not read; nothing else is read from this packet
                                // afterwards.
                                break;
                            }
                        }
					}
					break;

				case EINDUN_TYPE.EINDUN_TYPE_GUILDWAR: // 승전보
					CSkirmishWindow _skirmish_guildwar = Global.WindowMgr.GetActiveWindow<CSkirmishWindow>(EWINDOW_ID.SkirmishWindow);
					for(int Idx=0; Idx<Data.MemberInfoNum; ++Idx)
					{
                        PacketDataDef.GUILDWARINDUNMEMBERSCORE_INFO _info = packetReader.Read<PacketDataDef.GUILDWARINDUNMEMBERSCORE_INFO>();

          				if(null!=_skirmish_guildwar)
							_skirmish_guildwar.AddRank_Guild(_info);
					}
					
					if(null!=_skirmish_guildwar)
						_skirmish_guildwar.UpdateUI();
				break;
				
				case EINDUN_TYPE.EINDUN_TYPE_SIEGEWAR: // 승전보
					CSkirmishWindow _skirmish_siegewar = Global.WindowMgr.GetActiveWindow<CSkirmishWindow>(EWINDOW_ID.SkirmishWindow);
					for(int Idx=0; Idx<Data.MemberInfoNum; ++Idx)
					{
                        PacketDataDef.SIEGEWARINDUNMEMBERSCORE_INFO _info = packetReader.Read<PacketDataDef.SIEGEWARINDUNMEMBERSCORE_INFO>();

          				if(null!=_skirmish_siegewar)
							_skirmish_siegewar.AddRank_Siegewar(_info);

					}
					
					if(null!=_skirmish_siegewar)
						_skirmish_siegewar.UpdateUI();
				break;
			}
		}

		return true;
	}
	
	/// <summary>
	/// Member state push. Only guild war is handled: each record is stored, and members present on
	/// the client are updated right away.
	/// </summary>
	public bool SynIndunMemberState(NetWork.Tcp.CBuffer PacketBuff)
	{
        NetWork.Tcp.CPacketReader packetReader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

		// 수신 데이터
		PacketDef.SYN_INDUNMEMBERSTATE Data = packetReader.Read<PacketDef.SYN_INDUNMEMBERSTATE>();
		
		SIndunDEF? IndunData = IGlobal.DataMgr.GetIndunDef(Data.FieldId);
		if (IndunData != null)
		{
			switch((EINDUN_TYPE)IndunData.Value.Type)
			{
				// PvP takes no action and reads no records; the packet is only parsed up to its
				// header.
				case EINDUN_TYPE.EINDUN_TYPE_PVP:
				break;
				
				case EINDUN_TYPE.EINDUN_TYPE_GUILDWAR:
					for(int Idx=0; Idx<Data.MemberStateNum; ++Idx)
					{
                        PacketDataDef.GUILDWARINDUNMEMBERSTATE_INFO _info = packetReader.Read<PacketDataDef.GUILDWARINDUNMEMBERSTATE_INFO>();
						Global.InDungeonMgr.GuildWar.AddGuildWarIndunMemberState(_info);
						
						// Members not loaded on the client are only stored;
						// UpdateGuildWarIndunMemberState runs for those whose character object
						// exists.
						CCharacter pChar = Global.ObjectMgr.GetObjectByCharacterIdx( _info.Idx );
						if(pChar != null)
						{
							Global.InDungeonMgr.GuildWar.UpdateGuildWarIndunMemberState(pChar, true);
						}
					}
				break;
			}
		}

		return true;
	}
	
	/// <summary>
	/// Siege war object push: every object the packet lists that exists on the client is marked
	/// FRIENDLY; other dungeon types are ignored.
	/// </summary>
	public bool SynIndunObject(NetWork.Tcp.CBuffer PacketBuff)
	{
        NetWork.Tcp.CPacketReader packetReader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

		// 수신 데이터
		PacketDef.SYN_INDUNOBJECT Data = packetReader.Read<PacketDef.SYN_INDUNOBJECT>();
		
		SIndunDEF? IndunData = IGlobal.DataMgr.GetIndunDef(Data.FieldId);
		if (IndunData != null)
		{
			// The nullable definition is unwrapped with a cast, which is allowed here because the
			// null check above passed.
			SIndunDEF _infoDef	= (SIndunDEF)IndunData;
			switch((EINDUN_TYPE)_infoDef.Type)
			{
				case EINDUN_TYPE.EINDUN_TYPE_SIEGEWAR:
					for(int Idx=0; Idx<Data.ObjectNum; ++Idx)
					{
                        PacketDataDef.INDUNOBJECT_INFO _info = packetReader.Read<PacketDataDef.INDUNOBJECT_INFO>();
						CBaseObject pObject = Global.ObjectMgr.GetObject((EOBJECT_TYPE)_info.Type, _info.Id);
						if(pObject != null)
						{
							pObject.ObjectState.Friendly = EOBJECT_FRIENDLY.FRIENDLY;
						}
					}
				break;
			}
		}

		return true;
	}

    /// <summary>
    /// Regen push in battle dungeons: each regen record is passed to the battle state. The first
    /// record also draws a minimap circle of its Size and shows a notice. Other dungeon types read
    /// nothing.
    /// </summary>
    public bool SynIndunRegen(NetWork.Tcp.CBuffer PacketBuff)
    {
        NetWork.Tcp.CPacketReader packetReader = new NetWork.Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

        // 수신 데이터
        PacketDef.SYN_INDUNREGEN Data = packetReader.Read<PacketDef.SYN_INDUNREGEN>();

        SIndunDEF? IndunData = IGlobal.DataMgr.GetIndunDef(Data.FieldId);
        if (IndunData != null)
        {
            SIndunDEF _infoDef = (SIndunDEF)IndunData;
            switch ((EINDUN_TYPE)_infoDef.Type)
            {
                case EINDUN_TYPE.EINDUN_TYPE_BATTLE:
                    for (int Idx = 0; Idx < Data.RegenNum; ++Idx)
                    {
                        PacketDataDef.INDUNREGEN_INFO _info = packetReader.Read<PacketDataDef.INDUNREGEN_INFO>();

                        Global.InDungeonMgr.Battle.AddRegen(_info);
                        // Only the record at index 0 sets the minimap circle, so a packet with
                        // several regens draws one circle and shows one notice.
                        if (Idx == 0)
                        {
                            Global.MiniMap.MapSprCircle(true, (int)_info.Size);
                            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(1362));
                        }
                    }
                    break;
            }
        }

        return true;
    }

	#endregion  	
 
}
