/*
 * Turns server packets about characters into client state. Each public handler builds a
 * CPacketReader over the received buffer and reads a fixed header struct. It then reads that
 * header's counted trailing records in the exact order the server wrote them, so adding, removing
 * or reordering a read shifts every record after it. Handlers prefixed Ans answer the client's own
 * requests: they typically stop the waiting window, release a network lock and show error text
 * when Header.Rtn is negative. Handlers prefixed Syn apply broadcasts about the hero or about
 * other characters found through Global.ObjectMgr. Every handler returns true, error paths
 * included.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Tcp = NetWork.Tcp;

#region Packet_Character_Recv
/// <summary>
/// Holds no fields. Every handler takes its data from the packet and writes into the Global
/// managers and windows, so any instance of this class acts on the same shared game state.
/// </summary>
public class CRecvParser_Character
{
	/// <summary>
	/// The Conditional attribute removes every call to DisplayPacket, including evaluation of its
	/// arguments, from builds where UNITY_EDITOR is not defined. Callers can therefore pass costly
	/// strings without affecting player builds.
	/// </summary>
	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	void DisplayPacket(string MethodName, string Value)
	{
	}

	/// <summary>
	/// Handles the answer to a character creation request. The creation window's network lock is
	/// cleared before the result is checked, so the window becomes usable again whether creation
	/// failed or succeeded. Failure shows a message box; success closes the window and asks the
	/// server for a fresh character list.
	/// </summary>
	public bool AnsCreateCharacter( Tcp.CBuffer PacketBuff )
	{
		// The reader is bounded by BuffSize, and each Read moves past the struct it returns, so
		// the header must be the first thing read from the buffer.
		Tcp.CPacketReader packetReader = new Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		PacketDef.ANS_INSERTCHARACTER packet = packetReader.Read<PacketDef.ANS_INSERTCHARACTER>();

		// GetActiveWindow can return null when the creation window is not open, so the lock is
		// only cleared on a window that exists.
		CCreateWindow createWindow = Global.WindowMgr.GetActiveWindow<CCreateWindow>(EWINDOW_ID.CreateWindow);
		if(createWindow != null)
			createWindow.SetNetLock(false);

		// 에러 처리
		if( 0 > packet.Header.Rtn )
		{
			// The message joins interface text 101 with the raw numeric return code; for example,
			// Rtn -5 shows that text followed by " (-5)". Unlike most handlers here, no error
			// string is looked up for the code.
			string text = string.Format("{0} ({1})", IGlobal.DataMgr.GetInterFaceText(101u), packet.Header.Rtn);
			Global.WindowMgr.CreateMsgBox(text, EMSG_BOX_STYLE.OK, null, null);
			return true;
		}

		// 캐릭터 생성 성공!
		Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.CreateWindow);
		// The creation window is destroyed first, then the list request makes AnsCharacterList
		// rebuild the selection with the new character included. Every list request in this class
		// passes 1.
		Global.NetworkMgr.ReqCharacterList(1);

		// IGAWorksSDK
		if (packet.bFirst == 1)
		{
			// Only a first-time creation, bFirst equal to 1, reports completion to Global.IgawMgr,
			// and only for the two listed store types. Any other store type falls through the
			// switch, which has no default case.
			switch(Global.GameMgr.m_StoreType)
			{
			case EPAYMENT_STORE.APPLE:
			case EPAYMENT_STORE.GOOGLE: Global.IgawMgr.CharacterComplete(); break;
			}
		}

		return true;
	}

	/// <summary>
	/// Handles the answer to a delete request. Failure restores the selection. Success removes the
	/// deleted character from the select window and the scene, requests a new list, and resets the
	/// per-character managers so nothing belonging to the deleted character carries over to the
	/// next one.
	/// </summary>
	public bool AnsDeleteCharacter( Tcp.CBuffer PacketBuff )
	{
		Tcp.CPacketReader packetReader = new Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		PacketDef.ANS_DELETECHARACTER packet = packetReader.Read<PacketDef.ANS_DELETECHARACTER>();

		if( 0 > packet.Header.Rtn )
		{
			// This message joins interface text 102 with the error text looked up for the return
			// code, not the raw number used by the creation error.
			string text = string.Format("{0} ({1})", IGlobal.DataMgr.GetInterFaceText(102u), IGlobal.DataMgr.GetErrorText(packet.Header.Rtn));
			Global.WindowMgr.CreateMsgBox(text, EMSG_BOX_STYLE.OK, null, null);
            // RevertSelectCharacterIdx is also the first selection step in AnsCharacterList, so
            // the failure path and the later list rebuild both start from the reverted selection.
            Global.SelectMgr.RevertSelectCharacterIdx();
            return true;
		}

		// The select window is only touched when it exists and reports active. It is then
		// deactivated here and reactivated by AnsCharacterList once a non-empty list arrives.
		CSelectWindow selectWindow = Global.WindowMgr.GetActiveWindow<CSelectWindow>(EWINDOW_ID.SelectWindow);
		if(selectWindow != null && selectWindow.IsActive() == true)
		{
			selectWindow.DeleteCharacter();
			selectWindow.SetActiveWindow(false);
		}

        // The select-screen model and the hero object, when one exists, are removed before the new
        // list is requested, so the list answer can build fresh models through
        // SelectMgr.CreateModel.
        Global.SelectMgr.DeleteModel();

		if (Global.HERO != null)
		{
			Global.ObjectMgr.DeleteObject(Global.HERO.GetObjectType(), Global.HERO.GetId());
		}

		Global.NetworkMgr.ReqCharacterList(1);

		// These calls reset the state kept by the quest, friend, attendance, guide, achievement,
		// territory, dungeon, contents, party and notice managers. A new manager that keeps
		// per-character data needs a reset in this sequence too, or values from the deleted
		// character would stay in memory.
		Global.QuestMgr.Init();
		Global.FriendMgr.Clear();
		Global.FriendMgr.DeleteBlockList();
		Global.AttendanceMgr.Init();
		Global.GameMgr.GuideReset();
		Global.GameMgr.AdviceReset();
		Global.GameMgr.AdviceReset();
		Global.AchieveMgr.Init();
		Global.TerritoryMgr.Init();
        Global.InDungeonMgr.IsReqIndunInfo = false;
		Global.ContentsMgr.Clear();
        Global.PartyMgr.ClearParty();
        Global.PartyMgr.UIReset();
        Global.NoticeMgr.AlarmDelete();
        Global.NoticePopupMgr.Init();
        return true;
	}

	/// <summary>
	/// Parses the character list and decides which character is selected. During a channel or
	/// dungeon transition it skips the select screen and requests full info for the moving
	/// character. Otherwise it reads the characters, attaches their item and wing records, fills
	/// Global.SelectMgr, and shows either the select window or, when there are no characters, the
	/// creation window.
	/// </summary>
	public bool AnsCharacterList( Tcp.CBuffer PacketBuff )
	{
		// The waiting indicator is stopped before parsing, so none of the early returns below
		// leaves it on screen.
		Global.WindowMgr.WaitingWindow.Stop();

		Tcp.CPacketReader packetReader = new Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		PacketDef.ANS_SELECTCHARACTERLIST packet = packetReader.Read<PacketDef.ANS_SELECTCHARACTERLIST>();

        // 캐릭터 없음.
        if ( 0 > packet.Header.Rtn )
		{
            // Return code -1204 is answered only by requesting the list again, with no message.
            // Every other negative code counts as an error.
            if(packet.Header.Rtn == -1204)
            {
                Global.NetworkMgr.ReqCharacterList(1);
                return true;
            }
            else
            {
                // While any of the three loading flags is set, a failed list sends the player back
                // to login instead of opening a message box.
                if (Global.ChannelMgr.SessionToInDunLoding || Global.ChannelMgr.InDunToSessionLoding || Global.ChannelMgr.SessionToSessionLoding)
                {
                    Global.ChannelMgr.BackToLogin();
                    return true;
                }

                Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetErrorText(packet.Header.Rtn), EMSG_BOX_STYLE.OK, null, null);
                return true;
            }
		}

        // On success during a transition the list contents are not used. A ChannelMoveHeroIdx of 0
        // returns to login; any other value requests that character's info directly, and
        // AnsCharacterInfo continues the flow from there.
        if (Global.ChannelMgr.SessionToInDunLoding || Global.ChannelMgr.InDunToSessionLoding || Global.ChannelMgr.SessionToSessionLoding)
        {
            if (Global.ChannelMgr.ChannelMoveHeroIdx == 0)
            {
                Global.ChannelMgr.BackToLogin();
                return true;
            }

            Global.NetworkMgr.ReqCharacterInfo(Global.ChannelMgr.ChannelMoveHeroIdx);
            return true;
        }

        // selectIndex is the array position of the chosen character and stays 0 until a match or
        // the fallback below changes it.
        int selectIndex = 0;

        Global.SelectMgr.RevertSelectCharacterIdx();
        ulong selectedCharacterIdx = Global.SelectMgr.GetSelectCharacterIdx();

        // The last character index stored in the game config for the last server wins whenever it
        // is non-zero. For example, selection 7 with stored 9 becomes 9; selection 7 with stored 0
        // stays 7; selection 0 with stored 0 stays 0. GetLastCharacterIdx is only consulted when
        // m_GameConfig exists.
        ulong lastCharacterIdx = 0;
        if(Global.GameMgr.m_GameConfig != null)
        {
            lastCharacterIdx = Global.GameMgr.m_GameConfig.m_GameInfo.GetLastCharacterIdx(Global.GameMgr.m_GameConfig.m_GameInfo.m_LastServer);
        }

        if (selectedCharacterIdx == 0)
        {
            selectedCharacterIdx = lastCharacterIdx;
        }
        else
        {
            if(lastCharacterIdx != 0 && selectedCharacterIdx != lastCharacterIdx)
            {
                selectedCharacterIdx = lastCharacterIdx;
            }
        }
                
        // bfoundChr records whether the chosen index appears among the received characters; the
        // fallback below depends on it.
        bool bfoundChr = false;
        PacketDataDef.CHARACTERLIST_INFO[] characters = null;
		List<PacketDataDef.CHARACTERITEMLIST_INFO>[] characterItems = null;
		// Character records follow the header directly, CharacterNum of them. With 0 characters
		// both arrays stay null, and each character otherwise gets an empty item list that the
		// item loop below fills.
		if ( 0 != packet.CharacterNum )
		{
			characters = new PacketDataDef.CHARACTERLIST_INFO[packet.CharacterNum];
			characterItems = new List<PacketDataDef.CHARACTERITEMLIST_INFO>[packet.CharacterNum];
			for( int i = 0; i < packet.CharacterNum; ++i )
			{
                characterItems[i] = new List<PacketDataDef.CHARACTERITEMLIST_INFO>();
				// Each record is read in stream order. Skipping a read here would misalign the
				// item and wing records read afterwards.
				PacketDataDef.CHARACTERLIST_INFO info = packetReader.Read<PacketDataDef.CHARACTERLIST_INFO>();
				characters[i] = info;
                // The loop does not break on a match, so if two records carried the same Idx, the
                // later position would be kept.
                if (selectedCharacterIdx == info.Idx)
                {
                    selectIndex = i;
                    bfoundChr = true;
                }
			}
		}
        
        // When the chosen character is not in the list, the last received character is selected
        // instead. For example, three characters and no match give selectIndex 2 and that
        // character's Idx. With no characters at all the selection becomes 0.
        if(bfoundChr == false)
        {
            if (packet.CharacterNum != 0)
            {
                selectIndex = packet.CharacterNum - 1;
                if (characters != null)
                {
                    selectedCharacterIdx = characters[selectIndex].Idx;
                }
            }
            else
            {
                if(selectedCharacterIdx != 0)
                {
                    selectedCharacterIdx = 0;
                }
            }
        }
        
        // The resolved index, possibly 0, is written to SelectMgr before the items are parsed and
        // before any model is created.
        Global.SelectMgr.SelectCharacterIdx(selectedCharacterIdx);

		// 캐릭터 아이템 설정.
		for( int i = 0; i < packet.CharacterItemNum; ++i )
		{
			PacketDataDef.CHARACTERITEMLIST_INFO info = packetReader.Read<PacketDataDef.CHARACTERITEMLIST_INFO>();
			for( int j = 0; j < characters.Length; ++j )
			{
				if( characters[j].Idx == info.Idx )
				{
					characterItems[j].Add(info);
					break;
				}
			}
		}

        // Wing records come last in this packet and are handed unchanged to
        // SelectMgr.SetCharacters; with a count of 0 the array stays null.
        PacketDataDef.CHARACTERWING_INFO[] characterWings = null;
        if(packet.CharacterWingInfo > 0)
        {
            characterWings = new PacketDataDef.CHARACTERWING_INFO[packet.CharacterWingInfo];
            for (int i = 0; i < packet.CharacterWingInfo; ++i)
            {
                characterWings[i] = packetReader.Read<PacketDataDef.CHARACTERWING_INFO>();
            }
        }

        // When no characters were received, the fallback above has already set the selection to 0,
        // so models and select-window data are only built when there is something to show.
        if(selectedCharacterIdx > 0)
        {
            for (int i = 0; i < characterItems.Length; ++i)
            {
                // Each character's items are reordered so those whose Pos lies in the inclusive
                // range ITEM_EQUIP_COSTUME_BODY to TALIS_SHIELD come first. An in-range item
                // compared with an out-of-range one returns -1 and moves ahead; two items in the
                // same group compare as 0. List.Sort is not stable, so order within each group is
                // not kept.
                characterItems[i].Sort
                (
                new System.Comparison<PacketDataDef.CHARACTERITEMLIST_INFO>
                (
                    (PacketDataDef.CHARACTERITEMLIST_INFO s1, PacketDataDef.CHARACTERITEMLIST_INFO s2)
                    =>
                    {
                        int s1Index = 0;
                        if (s1.Pos >= (int)EITEM_EQUIP.ITEM_EQUIP_COSTUME_BODY &&
                            s1.Pos <= (int)EITEM_EQUIP.TALIS_SHIELD)
                            s1Index = 1;

                        int s2Index = 0;
                        if (s2.Pos >= (int)EITEM_EQUIP.ITEM_EQUIP_COSTUME_BODY &&
                            s2.Pos <= (int)EITEM_EQUIP.TALIS_SHIELD)
                            s2Index = 1;

                        if(s1Index > s2Index)
                        {
                            return -1;
                        }
                        else if(s1Index < s2Index)
                        {
                            return 1;
                        }
                        return 0;
                    }
                )
                );
            }

			Global.InDungeonMgr.IsReqIndunInfo = false;

            // 초기화.
            Global.SelectMgr.SetCharacters(characters, characterItems, characterWings);
            Global.SelectMgr.CreateModel(selectIndex);

            // The select window's character slots are filled whenever GetDynamicWindow returns
            // one. This call is not limited to active windows, unlike the lookup in
            // AnsDeleteCharacter.
            CSelectWindow selectWindow = Global.WindowMgr.GetDynamicWindow<CSelectWindow>(EWINDOW_ID.SelectWindow);
            if (selectWindow != null)
            {
                selectWindow.SetCharacters(characters);
            }
        }
        // 캐릭터 생성창 열기.
        if ( 0 == packet.CharacterNum)
		{
            // With no characters, fetching the creation window through GetDynamicWindow is the
            // only remaining step. The handler returns before the select window or the territory
            // manager is touched.
            CCreateWindow createWindow = Global.WindowMgr.GetDynamicWindow<CCreateWindow>(EWINDOW_ID.CreateWindow);
            return true;
		}

		// From here at least one character exists, so characters[selectIndex] is valid:
		// selectIndex is either a match position or CharacterNum - 1.
		CSelectWindow window = Global.WindowMgr.GetDynamicWindow<CSelectWindow>(EWINDOW_ID.SelectWindow);
		if(window != null)
		{
			if (window.IsActive() == false)
				window.SetActiveWindow(true);

            // The select window's header shows the race, class, name and level of the selected
            // character, taken from the same array slot the model was built from.
            window.SetHeorInFo(characters[selectIndex].Race, characters[selectIndex].Class, characters[selectIndex].szName, characters[selectIndex].Lev);
		}

		Global.TerritoryMgr.Init();

		return true;
	}

	/// <summary>
	/// Builds the hero from the full character info answer. The trailing sections are read in a
	/// fixed sequence, each with its own header count: items, item cool times, points, point
	/// charges, booty, skills, influences, quick slots, events, wings and guild info, with monsters
	/// read only after the hero is created. After Net_CreateHero succeeds, either
	/// ChannelMgr.LoadScene takes over or the select window is told which map to enter.
	/// </summary>
	public bool AnsCharacterInfo( Tcp.CBuffer PacketBuff )
	{
		Global.WindowMgr.WaitingWindow.Stop();

		Tcp.CPacketReader packetReader = new Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		PacketDef.ANS_CHARACTERINFO packet = packetReader.Read<PacketDef.ANS_CHARACTERINFO>();

		// The start button is re-enabled before the result is checked, so it is usable again on
		// both outcomes.
		CSelectWindow selectWindow = Global.WindowMgr.GetActiveWindow<CSelectWindow>(EWINDOW_ID.SelectWindow);
		if (selectWindow != null)
		{
			selectWindow.m_StartBtn.SetEnabled(true);
		}

		// 캐릭터 얻지 못했습니다.
		if ( 0 > packet.Header.Rtn )
		{
			// A failed answer shows the error as a popup notice and goes back to login rather than
			// staying on the select screen.
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(packet.Header.Rtn));
			Global.ChannelMgr.BackToLogin();
			return true;
		}

		Global.SelectMgr.ClearCharacters();   // 월드에 진입하자마자 즉시 클리어. 이 이후부턴 select나 create창을 볼 수 없기 때문에 프레임손실 걱정은 없다.

        // Each section array stays null when its count is 0, so Net_CreateHero receives null for
        // every empty section.
        PacketDataDef.ITEM_INFO[] itemInfos = null;
		if( 0 < packet.ItemNum )
		{
			itemInfos = new PacketDataDef.ITEM_INFO[packet.ItemNum];
			for( int i = 0; i < packet.ItemNum; ++i )
				itemInfos[i] = packetReader.Read<PacketDataDef.ITEM_INFO>();
		}
        
        PacketDataDef.ITEM_COOLTIME_INFO[] itemCoolTimeInfos = null;
        if (0 < packet.ItemCoolTimeNum)
        {
            itemCoolTimeInfos = new PacketDataDef.ITEM_COOLTIME_INFO[packet.ItemCoolTimeNum];
            for (int i = 0; i < packet.ItemCoolTimeNum; ++i)
                itemCoolTimeInfos[i] = packetReader.Read<PacketDataDef.ITEM_COOLTIME_INFO>();
        }
        
        PacketDataDef.POINT_INFO[] pointInfos = null;
		if( 0 < packet.PointNum )
		{
			pointInfos = new PacketDataDef.POINT_INFO[packet.PointNum];
			for( int i = 0; i < packet.PointNum; ++i )
				pointInfos[i] = packetReader.Read<PacketDataDef.POINT_INFO>();
		}
        
        PacketDataDef.POINT_CHARGE_INFO[] pointChargeInfos = null;
        if (0 < packet.PointChargeNum)
        {
            pointChargeInfos = new PacketDataDef.POINT_CHARGE_INFO[packet.PointChargeNum];
            for (int i = 0; i < packet.PointChargeNum; ++i)
                pointChargeInfos[i] = packetReader.Read<PacketDataDef.POINT_CHARGE_INFO>();
        }
        
        PacketDataDef.BOOTY_INFO[] bootyInfos = null;
		if( 0 < packet.BootyNum )
		{
			bootyInfos = new PacketDataDef.BOOTY_INFO[packet.BootyNum];
			for( int i = 0; i < packet.BootyNum; ++i )
				bootyInfos[i] = packetReader.Read<PacketDataDef.BOOTY_INFO>();
		}

		PacketDataDef.SKILL_INFO[] skillInfos = null;
		if( 0 < packet.SkillNum )
		{
			skillInfos = new PacketDataDef.SKILL_INFO[packet.SkillNum];
			for( int i = 0; i < packet.SkillNum; ++i )
				skillInfos[i] = packetReader.Read<PacketDataDef.SKILL_INFO>();
		}

		PacketDataDef.INFLUENCE_INFO[] influenceInfos = null;
		if( 0 < packet.InfluenceNum )
		{
			influenceInfos = new PacketDataDef.INFLUENCE_INFO[packet.InfluenceNum];
			for( int i = 0; i < packet.InfluenceNum; ++i )
				influenceInfos[i] = packetReader.Read<PacketDataDef.INFLUENCE_INFO>();
		}

		PacketDataDef.QUICKSLOT_INFO[] quickSlotInfos = null;
		if( 0 < packet.QuickSlotNum )
		{
			quickSlotInfos = new PacketDataDef.QUICKSLOT_INFO[packet.QuickSlotNum];
			for( int i = 0; i < packet.QuickSlotNum; ++i )
				quickSlotInfos[i] = packetReader.Read<PacketDataDef.QUICKSLOT_INFO>();
		}

		// EventMgr is reset before the events are read, so only this answer's events remain. Each
		// event is registered as soon as it is read.
		Global.EventMgr.Init();
		PacketDataDef.CHARACTEREVENT_INFO[] eventInfos = null;
		if (0 < packet.EventNum)
		{
			eventInfos = new PacketDataDef.CHARACTEREVENT_INFO[packet.EventNum];
			for (int i = 0; i < packet.EventNum; ++i)
			{
				eventInfos[i] = packetReader.Read<PacketDataDef.CHARACTEREVENT_INFO>();
				Global.EventMgr.AddCharacterEvent(eventInfos[i].EventId, eventInfos[i].InitTime);
			}
		}

        PacketDataDef.WING_INFO[] wingInfos = null;
        // bWingInfo and bGuildInfo are used as record counts, not true/false flags; a value of 2
        // reads two records.
        if(0 < packet.bWingInfo)
        {
            wingInfos = new PacketDataDef.WING_INFO[packet.bWingInfo];
            for(int i = 0; i < packet.bWingInfo; ++i)
            {
                wingInfos[i] = packetReader.Read<PacketDataDef.WING_INFO>();
            }
        }

        PacketDataDef.CHARACTER_GUILDINFO[] guildInfos = null;
        if (0 < packet.bGuildInfo)
        {
            guildInfos = new PacketDataDef.CHARACTER_GUILDINFO[packet.bGuildInfo];
            for (int i = 0; i < packet.bGuildInfo; ++i)
            {
                guildInfos[i] = packetReader.Read<PacketDataDef.CHARACTER_GUILDINFO>();
            }
        }

		// Net_CreateHero reports whether the hero was built. When it returns false, inventory
		// sizes, monsters and scene handling are skipped and the monster records are left in the
		// buffer, but the store report below still runs.
		if ( Global.ObjectMgr.Net_CreateHero(packet.CharacterInfo, itemInfos, itemCoolTimeInfos, pointInfos, pointChargeInfos, bootyInfos, skillInfos, influenceInfos, quickSlotInfos, wingInfos, guildInfos) )
		{
            Global.ItemMgr.InvenMaxSize = packet.InvenMaxSize;
            Global.ItemMgr.WarehouseMaxSize = packet.WareHouseMaxSize;

			// Existing character monsters are removed before the new ones are added, so repeated
			// info answers do not pile up entries.
			Global.ObjectMgr.RemoveCharacterMonsterAll();
			if ( 0 < packet.MonsterNum )
			{
				for( int i = 0; i < packet.MonsterNum; ++i )
				{
					// Monster records form the last section of this packet.
					PacketDataDef.CHARACTER_MONSTERINFO info = packetReader.Read<PacketDataDef.CHARACTER_MONSTERINFO>();
					Global.ObjectMgr.AddCharacterMonster(info);
				}
			}

			// The condition uses Unity's object-to-bool conversion, which is false for a null or
			// destroyed window. A revival window left open from an earlier death is closed.
			CRevivalWindow revivalWindow = Global.WindowMgr.GetActiveWindow<CRevivalWindow>(EWINDOW_ID.RevivalWindow);
			if(revivalWindow && revivalWindow.IsActive())
			{
				revivalWindow.SetActiveWindow(false);
			}

			// When LoadScene returns true, the rest of the hero block is skipped. ContentsMgr is
			// initialised in that branch only for a session-to-dungeon load, and the store report
			// below is skipped by the early return.
			if (Global.ChannelMgr.LoadScene())
			{
				if(Global.ChannelMgr.SessionToInDunLoding)
				{
					Global.ContentsMgr.Init();
				}

                return true;
			}

			// 선택창에서 월드로 넘어온다.
			if( selectWindow != null)
			{
				// On the normal path from the select screen, the hero's FieldId tells the select
				// window which map to load next.
				ushort fieldId = packet.CharacterInfo.FieldId;
				selectWindow.SetNextMap(fieldId);
				selectWindow.CheckSelectInfo();
			}

            // Contents, skill alarms and rest experience are set up only on this select-screen
            // path, not when LoadScene took over above.
            Global.ContentsMgr.Init();
			Global.SkillMgr.UpdateSkillNoticeAlarm(false);

            Global.RestExpMgr.SetRestExp(packet.RestExp, packet.RestExpRate);
        }

        // IGAWorksSDK
        switch(Global.GameMgr.m_StoreType)
        {
        // The stage-start report goes out for the two listed store types after the hero block. It
        // is skipped when the answer failed or when LoadScene returned true, and it still runs
        // when Net_CreateHero returned false.
        case EPAYMENT_STORE.APPLE:
        case EPAYMENT_STORE.GOOGLE: Global.IgawMgr.StageStart(); break;
        }
        return true;
    }

	/// <summary>
	/// Finishes entering a map once the scene is ready. It places the hero at the server position
	/// and facing, clears map-scoped state such as minimap units, dropped items and quest
	/// positions, resumes automatic play, and finally ends the scene load and hides the loading
	/// window. On failure it clears the saved dungeon info if the hero is in a dungeon, then
	/// returns to login.
	/// </summary>
	public bool AnsEnterMap( Tcp.CBuffer PacketBuff )
	{
		Tcp.CPacketReader packetReader = new Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		PacketDef.ANS_ENTERMAP packet = packetReader.Read<PacketDef.ANS_ENTERMAP>();

        // The network lock is cleared before the result is checked, so neither outcome leaves
        // requests blocked.
        Global.NetworkMgr.ClearNetLock();

        if ( 0 > packet.Header.Rtn )
		{
            Global.WindowMgr.WaitingWindow.Stop();
			Global.WindowMgr.OpenLoadingWindow(false);

            if (Global.InDungeonMgr.IsInDun == true && Global.GameMgr.m_GameConfig != null)
            {
                // Inside a dungeon, a failed entry overwrites the stored dungeon info with zeros,
                // DateTime.MinValue and an empty string, then saves it before returning to login.
                Global.GameMgr.m_GameConfig.m_IndunInfo.Set(0, DateTime.MinValue, 0, 0, 0, string.Empty);
                Global.GameMgr.m_GameConfig.m_IndunInfo.Save();
            }

            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(packet.Header.Rtn));
            Global.GameMgr.BackToLogin();
            return true;
		}

        if (Global.GameMgr.m_Option.autoQuality == true)
        {
            Global.autoQuality.SetStart();
        }

        if (Global.HERO != null)
        {
            // CheckChangeScene and SetPathFinder run before the position is set, and path updates
            // are unpaused only afterwards. The server's 2D PosX and PosY map to the x and z axes,
            // with y fixed at 0.
            Global.HERO.CheckChangeScene();
            
            Global.HERO.SetPathFinder();
            Global.HERO.Unit.SetPosition(new Vector3(packet.PosX, 0.0f, packet.PosY));
            // The facing uses DirX and DirY mapped to x and z in the same way as the position.
            Global.HERO.Unit.LookAt(new Vector3(packet.DirX, 0.0f, packet.DirY));
            Global.HERO.Unit.PathFinderUpdatePause(false);

			Global.HERO.Unit.m_AniContorl.CrossFade(Global.HERO.Unit.m_AniContorl[EAnimationType.Idle], WrapMode.Loop);

            // IsMapchange is cleared once the hero is placed. AnsMoveMap clears it itself only for
            // moves within the same field.
            Global.HERO.ObjectState.IsMapchange = false;
            if (Global.MiniMap != null)
                Global.MiniMap.m_Target = Global.HERO.Unit.UnitTransform;
            Global.HERO.DelTeleportEff();

			// Achievements are loaded through Global.GPG only while the character option
			// m_bGPGInit is false.
			if(false == Global.GameMgr.m_GameConfig.m_CharacterOption.m_bGPGInit)
				Global.GPG.LoadAchievements();
		}
        
        if (Global.MiniMap != null)
        {
            // All minimap units are removed after the minimap target has been pointed at the hero,
            // so units from the previous map do not remain.
            Global.MiniMap.RemoveAllUnit();
        }
        
        Global.QuestMgr.CheckQuestPos();
        
        Global.ItemMgr.ClearDropItem();
        
        // WindowMgr receives its own enter-map call after quest positions and dropped items have
        // been refreshed.
        Global.WindowMgr.AnsEnterMap();
        
        if (Global.InDungeonMgr.IsInDun == true && Global.HERO != null)
        {
            // Inside a dungeon the hero is stopped explicitly after placement.
            Global.HERO.MoveStop();
        }

        if(Global.HERO.AutoManager != null)
        {
            // AutoManager refreshes its data before applying automatic item use on the new map.
            Global.HERO.AutoManager.AutoUpdateData();
            Global.HERO.AutoManager.AutoUseItem();
        }
        
        Global.NoticePopupMgr.ShowSystemNoticePopup();
        
        // 가이드 정리
        if (Global.GameMgr.m_GuideData != null && Global.HERO != null)
        {
            // A finished guide is dropped. An unfinished one reopens the guide window only when
            // the hero is neither moving to a quest map nor auto-moving.
            if (Global.GameMgr.m_GuideData.CheckEndActiveGuide())
            {
                Global.GameMgr.m_GuideData = null;
            }
            else
            {
                if (Global.HERO.AutoManager.QuestMapMove == false && Global.HERO.ObjectState.IsAutoMove == false)
                {
                    Global.WindowMgr.ActiveWindow(EWINDOW_ID.GuideWindow);
                }
            }
        }

        // Ending the scene load and hiding the loading window come last, so the loading screen
        // stays up during all the setup above.
        Global.ChannelMgr.EndLoadScene();
        Global.WindowMgr.WaitingWindow.Stop();
        Global.WindowMgr.OpenLoadingWindow(false);
        return true;
	}

	/// <summary>
	/// Handles leaving the map for character select. Success clears the network lock and calls
	/// GameMgr.ExitSelect; failure only shows a notice, and the lock is not cleared here.
	/// </summary>
	public bool AnsExitMap( Tcp.CBuffer PacketBuff )
	{
		Tcp.CPacketReader packetReader = new Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		PacketDef.ANS_EXITMAP packet = packetReader.Read<PacketDef.ANS_EXITMAP>();
		Global.WindowMgr.WaitingWindow.Stop();

		if ( 0 > packet.Header.Rtn )
		{
			Global.NoticeMgr.AddPopUpNotice( IGlobal.DataMgr.GetErrorText(packet.Header.Rtn) );
			return true;
		}

        Global.NetworkMgr.ClearNetLock();
        Global.GameMgr.ExitSelect();
        return true;
	}

    /// <summary>
    /// Creates another player's character from a broadcast. Its trailing sections come in the order
    /// guild info, equipped items, influences, wings, which differs from AnsCharacterInfo, so the
    /// two cannot share one reading sequence.
    /// </summary>
    public bool SynCharacterIn( Tcp.CBuffer PacketBuff )
    {
        Tcp.CPacketReader packetReader = new Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.SYN_CHARACTERIN packet = packetReader.Read<PacketDef.SYN_CHARACTERIN>();

        PacketDataDef.CHARACTER_GUILDINFO[] guildInfos = null;
        if (0 < packet.bGuildInfo)
        {
            guildInfos = new PacketDataDef.CHARACTER_GUILDINFO[packet.bGuildInfo];
            for (int i = 0; i < packet.bGuildInfo; ++i)
            {
                guildInfos[i] = packetReader.Read<PacketDataDef.CHARACTER_GUILDINFO>();
            }
        }

		PacketDataDef.EQUIPITEM_INFO[] equipItemInfos = null;
		if( 0 < packet.EquipItemNum )
		{
			equipItemInfos = new PacketDataDef.EQUIPITEM_INFO[packet.EquipItemNum];
			for( int i = 0; i < packet.EquipItemNum; ++i )
				equipItemInfos[i] = packetReader.Read<PacketDataDef.EQUIPITEM_INFO>();
		}

        PacketDataDef.INFLUENCE_INFO[] influenceInfos = null;
        if (0 < packet.InfluenceNum)
        {
            influenceInfos = new PacketDataDef.INFLUENCE_INFO[packet.InfluenceNum];
            for (int i = 0; i < packet.InfluenceNum; ++i)
                influenceInfos[i] = packetReader.Read<PacketDataDef.INFLUENCE_INFO>();
        }

        PacketDataDef.WING_INFO[] wingInfos = null;
        if (0 < packet.bWingInfo)
        {
            wingInfos = new PacketDataDef.WING_INFO[packet.bWingInfo];
            for (int i = 0; i < packet.bWingInfo; ++i)
            {
                wingInfos[i] = packetReader.Read<PacketDataDef.WING_INFO>();
            }
        }

        if (0 < packet.EquipItemNum)
        {
            // Equipped items are sorted like the select-screen items, but the slot comes from the
            // Equip value of the item definition looked up by ItemId. An item without a definition
            // counts as outside the costume range. Array.Sort is not stable, so order within each
            // group is not kept.
            System.Array.Sort(equipItemInfos,
            (PacketDataDef.EQUIPITEM_INFO s1, PacketDataDef.EQUIPITEM_INFO s2)
            =>
            {
                int s1Index = 0;
                SItemLimit? s1Item = IGlobal.DataMgr.GetItemLimitFromDef(s1.ItemId);
                if (s1Item != null)
                {
                    if (s1Item.Value.Equip >= (int)EITEM_EQUIP.ITEM_EQUIP_COSTUME_BODY &&
                        s1Item.Value.Equip <= (int)EITEM_EQUIP.TALIS_SHIELD)
                        s1Index = 1;
                }

                int s2Index = 0;
                SItemLimit? s2Item = IGlobal.DataMgr.GetItemLimitFromDef(s2.ItemId);
                if (s2Item != null)
                {
                    if (s2Item.Value.Equip >= (int)EITEM_EQUIP.ITEM_EQUIP_COSTUME_BODY &&
                        s2Item.Value.Equip <= (int)EITEM_EQUIP.TALIS_SHIELD)
                        s2Index = 1;
                }

                if (s1Index > s2Index)
                {
                    return -1;
                }
                else if (s1Index < s2Index)
                {
                    return 1;
                }
                return 0;
            }
            );
        }

        // Net_CreateCharacter receives null for every section whose count was 0.
        Global.ObjectMgr.Net_CreateCharacter(packet.CharacterInfo, guildInfos, equipItemInfos, influenceInfos, wingInfos);

        return true;
    }

    /// <summary>
    /// Removes a character that left view. During PvP or guild war it is first taken off the
    /// minimap, the hero then checks its target against the id, and only after that is the object
    /// deleted from ObjectMgr.
    /// </summary>
    public bool SynCharacterOut( Tcp.CBuffer PacketBuff )
	{
		Tcp.CPacketReader packetReader = new Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		PacketDef.SYN_CHARACTEROUT packet = packetReader.Read<PacketDef.SYN_CHARACTEROUT>();

        if (Global.InDungeonMgr.Pvp.IsPvp == true || Global.InDungeonMgr.GuildWar.IsGuildWar == true)
        {
            if (Global.MiniMap != null)
            {
                Global.MiniMap.RemoveUnit(EOBJECT_TYPE.CHARACTER, packet.Id);
            }
        }

        if(Global.HERO != null)
        {
            Global.HERO.CheckTarget(packet.Id);
        }

        Global.ObjectMgr.DeleteObject(EOBJECT_TYPE.CHARACTER, packet.Id);

        return true;
	}

	/// <summary>
	/// Adds or removes one of the character monsters held by ObjectMgr: any bInsert above 0 adds
	/// the record, and 0 removes the entry with the record's Id.
	/// </summary>
	public bool SynCharacterMonster( Tcp.CBuffer PacketBuff )
	{
		Tcp.CPacketReader packetReader = new Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		PacketDef.SYN_CHARACTERMONSTER packet = packetReader.Read<PacketDef.SYN_CHARACTERMONSTER>();

		if ( 0 < packet.MonsterInfo.bInsert )
		{
			Global.ObjectMgr.AddCharacterMonster(packet.MonsterInfo);
		}
		else
		{
			Global.ObjectMgr.RemoveCharacterMonster(packet.MonsterInfo.Id);
		}

		return true;
	}

    #region AnsMoveCharacter
    /// <summary>
    /// Acts only when the server rejects a hero move. It cancels an automatic quest, then reissues
    /// the move from the hero's current path-finder position to the position the server returned. A
    /// successful answer changes nothing.
    /// </summary>
    public bool AnsMoveCharacter( Tcp.CBuffer PacketBuff )
    {
		Tcp.CPacketReader packetReader = new Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		PacketDef.ANS_MOVECHARACTER packet = packetReader.Read<PacketDef.ANS_MOVECHARACTER>();

		// 이동 웹 불가능.
		if ( 0 > packet.Header.Rtn )
		{
			if ( Global.HERO.AutoManager.IsAutoQuest() == true )
			{
				Global.HERO.AutoManager.ClearAutoQuest();
			}

			Vector3 curPos = Global.HERO.Unit.GetPathFinderPos();
			Vector3 destPos = new Vector3(packet.PosX, 0.0f, packet.PosY);
			// The callback detached from the rejected move is handed to the new move, so whatever
			// waited on the original move is still called when this one ends.
			System.Action<bool> moveCallBack = Global.HERO.Unit.DetachPathFinderMoveCallBack();
			// Both cell arguments are null here, unlike SynMoveCharacter, which passes the
			// server's cell indices.
			Global.HERO.MoveToPositionEx(curPos, destPos, (Navigation.CNaviCell)null, (Navigation.CNaviCell)null, moveCallBack);

			return true;
		}

		return true;
    }
    #endregion

    #region SynMoveCharacter
    /// <summary>
    /// Replays another character's move. Start and destination come from the packet, with PosY and
    /// DestPosY used as z. The move runs only when IsCell accepts DestCellIdx for that character;
    /// otherwise the packet is ignored.
    /// </summary>
    public bool SynMoveCharacter( Tcp.CBuffer PacketBuff )
	{
        Tcp.CPacketReader packetReader = new Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.SYN_MOVECHARACTER packet = packetReader.Read<PacketDef.SYN_MOVECHARACTER>();

        CCharacter playerCharacter = Global.ObjectMgr.GetObject(EOBJECT_TYPE.CHARACTER, packet.Id) as CCharacter;
        if (playerCharacter != null && playerCharacter.Unit != null)
        {
            Vector3 pos = new Vector3(packet.PosX, 0.0f, packet.PosY);
            Vector3 dest = new Vector3(packet.DestPosX, 0.0f, packet.DestPosY);

            if (playerCharacter.IsCell(packet.DestCellIdx) == true)
            {
                // A character still flagged as attacking has the flag cleared and its path updates
                // unpaused before the move starts.
                if(playerCharacter.ObjectState.IsAttack == true)
                {
                    playerCharacter.ObjectState.IsAttack = false;
                    playerCharacter.Unit.PathFinderUpdatePause(false);
                }
                
                playerCharacter.MoveToPositionEx(pos, dest, packet.CellIdx, packet.DestCellIdx, null);
            }
        }

        return true;
    }
    #endregion

    #region AnsMoveMap
    /// <summary>
    /// Handles the hero's map-move answer. On success, death and attack flags are cleared and the
    /// idle animation starts. If the field is unchanged, the hero is repositioned within the scene;
    /// otherwise the hero is stopped, the map window is closed and the new field's scene is loaded.
    /// </summary>
    public bool AnsMoveMap( Tcp.CBuffer PacketBuff )
	{
		Global.WindowMgr.WaitingWindow.Stop();

		Tcp.CPacketReader packetReader = new Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		PacketDef.ANS_MOVEMAP packet = packetReader.Read<PacketDef.ANS_MOVEMAP>();

		if ( 0 > packet.Header.Rtn )
		{
			Global.NoticeMgr.AddPopUpNotice( IGlobal.DataMgr.GetErrorText(packet.Header.Rtn) );
			// A failed move clears IsMapchange and cancels an automatic quest.
			Global.HERO.ObjectState.IsMapchange = false;
			if ( true == Global.HERO.AutoManager.IsAutoQuest() )
			{
				Global.HERO.AutoManager.ClearAutoQuest();
			}
			return true;
		}

        Global.HERO.ObjectState.IsDie = false;
        Global.HERO.ObjectState.IsAttack = false;
		Global.HERO.Unit.m_AniContorl.CrossFade(Global.HERO.Unit.m_AniContorl[EAnimationType.Idle], WrapMode.Loop);
        
		// Comparing the stored field with packet.FieldId decides between an in-scene reposition
		// and a full scene load.
		if ( Global.HERO.ObjectInfo.m_FieldId == packet.FieldId )
		{
			Global.HERO.ObjectState.IsMapchange = false;
            if(Global.HERO != null && Global.HERO.Unit != null)
			    Global.HERO.Unit.SetPosition( new Vector3(packet.PosX, 0.0f, packet.PosY) );

			// FixedAuto acts as a one-shot flag. It is cleared before AutoHunting restarts, so a
			// later same-field move does not start hunting again.
			if ( true == Global.HERO.FixedAuto )
			{
				Global.HERO.FixedAuto = false;
				Global.HERO.AutoManager.AutoHunting();
			}
		}
		else
		{
			if ( Global.HERO.Unit != null )
			{
				// Movement stops and path updates pause while the new scene loads; AnsEnterMap
				// unpauses them after placing the hero.
				Global.HERO.Unit.MoveStop();
				Global.HERO.Unit.PathFinderUpdatePause(true);
			}

			CMapWindow temp = Global.WindowMgr.GetActiveWindow<CMapWindow>(EWINDOW_ID.MapWindow);
			if(temp != null && temp.IsActive() == true)
			{
				temp.Close();				
			}

			// The new field id is stored before LoadLevel_Scene runs, so anything reading
			// m_FieldId during the load sees the destination.
			Global.HERO.ObjectInfo.m_FieldId = packet.FieldId;
			Global.SceneMgr.LoadLevel_Scene( packet.FieldId );
		}
		return true;
    }
    #endregion

    #region SynMoveMap
    /// <summary>
    /// Mirrors another character's map move. With bMoving above 0, the character arrives: IsDie is
    /// cleared, it is placed at the packet position and its teleport effect is removed. With 0, it
    /// is stopped and the teleport effect starts, with its position and IsDie left unchanged.
    /// </summary>
    public bool SynMoveMap( Tcp.CBuffer PacketBuff )
	{
		Tcp.CPacketReader packetReader = new Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		PacketDef.SYN_MOVEMAP packet = packetReader.Read<PacketDef.SYN_MOVEMAP>();

		CCharacter playerCharacter = Global.ObjectMgr.GetObject(EOBJECT_TYPE.CHARACTER, packet.Id) as CCharacter;
		if (playerCharacter != null && playerCharacter.Unit != null)
		{
            if(packet.bMoving > 0)
            {
                playerCharacter.ObjectState.IsDie = false;
                playerCharacter.ObjectState.IsAttack = false;
                playerCharacter.Unit.PathFinderUpdatePause(false);
                if (playerCharacter.Unit.m_AniContorl != null)
                    playerCharacter.Unit.m_AniContorl.CrossFade(playerCharacter.Unit.m_AniContorl[EAnimationType.Idle], WrapMode.Loop);
                
                playerCharacter.Unit.SetPosition(new Vector3(packet.PosX, 0.0f, packet.PosY));
                playerCharacter.DelTeleportEff();
            }
            else
            {
                playerCharacter.ObjectState.IsAttack = false;
                playerCharacter.Unit.PathFinderUpdatePause(false);
                if (playerCharacter.Unit.m_AniContorl != null)
                    playerCharacter.Unit.m_AniContorl.CrossFade(playerCharacter.Unit.m_AniContorl[EAnimationType.Idle], WrapMode.Loop);

                playerCharacter.Unit.MoveStop();
                playerCharacter.TeleportEff();
            }
		}
        
		return true;
    }
    #endregion
    
    #region SynCharacterstat
    /// <summary>
    /// Copies the hero's combined stats into ObjectStatusEx, one SetStatus call per stat type, and
    /// ignores packets for any other id. A few packet fields map to differently named types:
    /// CriticalBlock to CRITICALRESIST, ObjectDamage to OBJECTATTACK and ObjectDamageBlock to
    /// OBJECTRESIST.
    /// </summary>
    public bool SynCharacterstat( Tcp.CBuffer PacketBuff )
	{
		Tcp.CPacketReader packetReader = new Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		PacketDef.SYN_CHARACTERSTAT packet = packetReader.Read<PacketDef.SYN_CHARACTERSTAT>();

		if( Global.HERO == null || Global.HERO.GetId() != packet.Id )
			return true;

        Global.HERO.ObjectStatusEx.SetStatus(ESTATUS_TYPE.PHYATTACK, packet.PhyAttack);
        Global.HERO.ObjectStatusEx.SetStatus(ESTATUS_TYPE.PHYDEFENSE, packet.PhyDefense);
        Global.HERO.ObjectStatusEx.SetStatus(ESTATUS_TYPE.MAGATTACK, packet.MagAttack);
        Global.HERO.ObjectStatusEx.SetStatus(ESTATUS_TYPE.MAGDEFENSE, packet.MagDefense);
        Global.HERO.ObjectStatusEx.SetStatus(ESTATUS_TYPE.CRITICAL, packet.Critical);
        Global.HERO.ObjectStatusEx.SetStatus(ESTATUS_TYPE.CRITICALATTACK, packet.CriticalAttack);
        Global.HERO.ObjectStatusEx.SetStatus(ESTATUS_TYPE.CRITICALRESIST, packet.CriticalBlock);
        Global.HERO.ObjectStatusEx.SetStatus(ESTATUS_TYPE.PHYATTACKBLOCK, packet.PhyAttackBlock);
        Global.HERO.ObjectStatusEx.SetStatus(ESTATUS_TYPE.MAGATTACKBLOCK, packet.MagAttackBlock);
        Global.HERO.ObjectStatusEx.SetStatus(ESTATUS_TYPE.HIT, packet.Hit);
        Global.HERO.ObjectStatusEx.SetStatus(ESTATUS_TYPE.DODGE, packet.Dodge);
        Global.HERO.ObjectStatusEx.SetStatus(ESTATUS_TYPE.ABSORBHP, packet.AbsorbHp);
        Global.HERO.ObjectStatusEx.SetStatus(ESTATUS_TYPE.ABSORBMP, packet.AbsorbMp);
        Global.HERO.ObjectStatusEx.SetStatus(ESTATUS_TYPE.PENETRATERATE, packet.PenetrateRate);
        Global.HERO.ObjectStatusEx.SetStatus(ESTATUS_TYPE.NEGLECTRATE, packet.NeglectRate);
        Global.HERO.ObjectStatusEx.SetStatus(ESTATUS_TYPE.SKILLCOOLTIME, packet.SkillCoolTime);
        Global.HERO.ObjectStatusEx.SetStatus(ESTATUS_TYPE.OBJECTATTACK, packet.ObjectDamage);
        Global.HERO.ObjectStatusEx.SetStatus(ESTATUS_TYPE.OBJECTRESIST, packet.ObjectDamageBlock);
        Global.HERO.ObjectStatusEx.SetStatus(ESTATUS_TYPE.BLOCKDISORDER, packet.BlockDisorder);
        Global.HERO.ObjectStatusEx.SetStatus(ESTATUS_TYPE.HPATTACK, packet.HpAttack);
        Global.HERO.ObjectStatusEx.SetStatus(ESTATUS_TYPE.MPATTACK, packet.MpAttack);
        Global.HERO.ObjectStatusEx.SetStatus(ESTATUS_TYPE.TRUEDAMAGE, packet.TrueDamage);

        // The status window re-reads the stats only when it is open and active.
        CHeroStatusWindow statusWindow = Global.WindowMgr.GetActiveWindow<CHeroStatusWindow>(EWINDOW_ID.HeroStatusWindow);
		if (statusWindow != null && statusWindow.IsActive())
		{
			statusWindow.SetStatus();
		}

		return true;
    }
    #endregion

#region SynCharacterGearscore
    /// <summary>
    /// Stores the hero's five score parts in ObjectStatus. The state window is refreshed whenever
    /// it exists; the hero menu only when it is also active.
    /// </summary>
    public bool SynCharacterGearscore(Tcp.CBuffer PacketBuff)
    {
        Tcp.CPacketReader packetReader = new Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.SYN_CHARACTERGEARSCORE packet = packetReader.Read<PacketDef.SYN_CHARACTERGEARSCORE>();

        if (Global.HERO == null || Global.HERO.GetId() != packet.Id)
            return true;

        Global.HERO.ObjectStatus.LevScore = packet.LevScore;
        Global.HERO.ObjectStatus.SkillScore = packet.SkillScore;
        Global.HERO.ObjectStatus.AstraScore = packet.AstraScore;
        Global.HERO.ObjectStatus.ItemScore = packet.ItemScore;
        Global.HERO.ObjectStatus.WingScore = packet.WingScore;

        CHeroStateWindow stateWindow = Global.WindowMgr.GetActiveWindow<CHeroStateWindow>(EWINDOW_ID.HeroStateWindow);
        if (stateWindow != null)
        {
            stateWindow.UpdateGearScore();
        }

        CHeroMenuWindow heroMenuWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
        if (heroMenuWindow != null && heroMenuWindow.IsActive() == true)
        {
            heroMenuWindow.UpdateGearScore();
        }

        return true;
    }
#endregion

    #region AnsUpdateCharacterOption
    /// <summary>
    /// Applies the option bit set returned for the hero. CheckChaOption runs before
    /// SetCharacterOption because it has to see the old options to report which option changed, and
    /// SetCharacterOption overwrites them. That changed option then selects which hero menu model
    /// to refresh.
    /// </summary>
    public bool AnsUpdateCharacterOption(Tcp.CBuffer PacketBuff)
    {
        Global.WindowMgr.WaitingWindow.Stop();

        Tcp.CPacketReader packetReader = new Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_UPDATECHARACTEROPTION packet = packetReader.Read<PacketDef.ANS_UPDATECHARACTEROPTION>();

        if (0 > packet.Header.Rtn)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(packet.Header.Rtn));
            return true;
        }

        ECHARACTER_OPTION changedOption = Global.HERO.ObjectState.CheckChaOption((ECHARACTER_OPTION)packet.Options);
        ECHARACTER_OPTION heroOption = (ECHARACTER_OPTION)packet.Options;
        Global.HERO.ObjectState.SetCharacterOption(heroOption);
        // ViewCharacter receives the same option set as the hero.
        Global.ViewCharacter.SetCharacterOption(heroOption);

        CPetWindow petWindow = Global.WindowMgr.GetActiveWindow<CPetWindow>(EWINDOW_ID.PetWindow);
        if (petWindow != null && petWindow.IsActive() == true)
        {
            petWindow.SetOption();
        }

        CEquipmentWindow equipment = Global.WindowMgr.GetActiveWindow<CEquipmentWindow>(EWINDOW_ID.EquipmentWindow);
        if (equipment != null && equipment.IsActive() == true)
        {
            equipment.UpdateVisibleCharacterOption();
        }

		CHeroMenuWindow heroMenuWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
		if(heroMenuWindow != null)
		{
			switch(changedOption)
			{
                // The helmet model update receives the inverse of the flag: a set flag calls
                // UpdateEquipmentHelmetModel(false), a clear flag calls it with true.
                case ECHARACTER_OPTION.COSTUME_HELMET:
                    {
                        if (Global.HERO.ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.COSTUME_HELMET))
                        {
                            heroMenuWindow.UpdateEquipmentHelmetModel(false);
                        }
                        else
                        {
                            heroMenuWindow.UpdateEquipmentHelmetModel(true);
                        }
                    }
                    break;

                case ECHARACTER_OPTION.COSTUME_ARMOR:
                    {
					    // The armor costume model is refreshed only while the COSTUME_HELMET flag
					    // is clear. SynUpdateCharacterOption keeps the same rule by returning
					    // early for an armor change while that flag is set.
					    if(Global.HERO.ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.COSTUME_HELMET) == false)
						    heroMenuWindow.UpdateCostumeEquipmentModel(changedOption);
				    }
                    break;

				// Gloves, shoes and both talisman options refresh their costume model
				// unconditionally. Any other changed value, including none, reaches default and
				// does nothing.
				case ECHARACTER_OPTION.COSTUME_GLOVES:
				case ECHARACTER_OPTION.COSTUME_SHOES:
                case ECHARACTER_OPTION.TALIS_WEAPON:
                case ECHARACTER_OPTION.TALIS_SHIELD:
					heroMenuWindow.UpdateCostumeEquipmentModel(changedOption);
					break;

                default:
                    break;
			}
		}
        // Country prestige is recalculated from the hero's level and the raw options value after
        // the windows have been updated.
        Global.CountryMark.UpdateCountryPrestige(Global.HERO.ObjectInfo.m_Lev, packet.Options);

        return true;
    }
    #endregion

    #region SynUpdateCharacterOption
    /// <summary>
    /// Swaps another character's visible equipment models after its options change. The changed
    /// option is computed before the new options are stored. A helmet-flag change rebuilds or
    /// removes the body models; any other supported option picks a costume slot and its normal
    /// slot, then swaps which of the two is loaded.
    /// </summary>
    public bool SynUpdateCharacterOption(Tcp.CBuffer PacketBuff)
    {
        Tcp.CPacketReader packetReader = new Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.SYN_UPDATECHARACTEROPTION packet = packetReader.Read<PacketDef.SYN_UPDATECHARACTEROPTION>();

        CCharacter character = Global.ObjectMgr.GetObject(EOBJECT_TYPE.CHARACTER, packet.Id) as CCharacter;
        if (character != null)
        {
            ECHARACTER_OPTION changedOption = character.ObjectState.CheckChaOption((ECHARACTER_OPTION)packet.Options);
            character.ObjectState.SetCharacterOption((ECHARACTER_OPTION)packet.Options);

            if (changedOption == ECHARACTER_OPTION.COSTUME_HELMET)
            {
                // With the helmet flag now set, the armor flag chooses the body. A set armor flag
                // removes a loaded costume body and loads the normal body; otherwise the costume
                // body is loaded if equipped, falling back to the normal body. A slot whose
                // PartsInfo is present has its model removed before it is loaded again.
                if (character.ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.COSTUME_HELMET))
                {
                    if (character.ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.COSTUME_ARMOR))
                    {
                        if (character.EquipItemInfo.IsLoadModel(EITEM_EQUIP.ITEM_EQUIP_COSTUME_BODY))
                        {
                            character.ItemRemoveEquipModel(EITEM_EQUIP.ITEM_EQUIP_COSTUME_BODY);
                        }

                        if (character.EquipItemInfo.ItemInfo[(int)EITEM_EQUIP.ITEM_EQUIP_BODY] != null)
                        {
                            if (character.EquipItemInfo.ItemInfo[(int)EITEM_EQUIP.ITEM_EQUIP_BODY].PartsInfo != null)
                            {
                                character.ItemRemoveEquipModel(EITEM_EQUIP.ITEM_EQUIP_BODY);
                                character.ItemEquipLoadModel(EITEM_EQUIP.ITEM_EQUIP_BODY);
                            }
                            else
                            {
                                character.ItemEquipLoadModel(EITEM_EQUIP.ITEM_EQUIP_BODY);
                            }
                        }
                    }
                    else if (character.EquipItemInfo.ItemInfo[(int)EITEM_EQUIP.ITEM_EQUIP_COSTUME_BODY] != null)
                    {
                        if (character.EquipItemInfo.ItemInfo[(int)EITEM_EQUIP.ITEM_EQUIP_COSTUME_BODY].PartsInfo != null)
                        {
                            character.ItemRemoveEquipModel(EITEM_EQUIP.ITEM_EQUIP_COSTUME_BODY);
                            character.ItemEquipLoadModel(EITEM_EQUIP.ITEM_EQUIP_COSTUME_BODY);
                        }
                        else
                        {
                            character.ItemEquipLoadModel(EITEM_EQUIP.ITEM_EQUIP_COSTUME_BODY);
                        }
                    }
                    else if (character.EquipItemInfo.ItemInfo[(int)EITEM_EQUIP.ITEM_EQUIP_BODY] != null)
                    {
                        if (character.EquipItemInfo.ItemInfo[(int)EITEM_EQUIP.ITEM_EQUIP_BODY].PartsInfo != null)
                        {
                            character.ItemRemoveEquipModel(EITEM_EQUIP.ITEM_EQUIP_BODY);
                            character.ItemEquipLoadModel(EITEM_EQUIP.ITEM_EQUIP_BODY);
                        }
                        else
                        {
                            character.ItemEquipLoadModel(EITEM_EQUIP.ITEM_EQUIP_BODY);
                        }
                    }
                }
                else
                {
                    // With the helmet flag now clear, both the costume body and the normal body
                    // models are removed if they are loaded.
                    if (character.EquipItemInfo.IsLoadModel(EITEM_EQUIP.ITEM_EQUIP_COSTUME_BODY))
                    {
                        character.ItemRemoveEquipModel(EITEM_EQUIP.ITEM_EQUIP_COSTUME_BODY);
                    }

                    if (character.EquipItemInfo.IsLoadModel(EITEM_EQUIP.ITEM_EQUIP_BODY))
                    {
                        character.ItemRemoveEquipModel(EITEM_EQUIP.ITEM_EQUIP_BODY);
                    }
                }
            }
            else
            {
                // Each supported option maps to a costume slot and the normal slot it covers; for
                // example, COSTUME_GLOVES maps to COSTUME_HAND and HAND, and TALIS_SHIELD maps to
                // TALIS_SHIELD and LWEAPON.
                EITEM_EQUIP costumeEquip;
                EITEM_EQUIP equip;
                switch (changedOption)
                {
                    case ECHARACTER_OPTION.COSTUME_ARMOR:
                        // An armor change while the helmet flag is set returns without touching
                        // any model.
                        if (character.ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.COSTUME_HELMET))
                            return true;

                        costumeEquip = EITEM_EQUIP.ITEM_EQUIP_COSTUME_BODY;
                        equip = EITEM_EQUIP.ITEM_EQUIP_BODY;
                        break;
                    case ECHARACTER_OPTION.COSTUME_GLOVES:
                        costumeEquip = EITEM_EQUIP.ITEM_EQUIP_COSTUME_HAND;
                        equip = EITEM_EQUIP.ITEM_EQUIP_HAND;
                        break;
                    case ECHARACTER_OPTION.TALIS_WEAPON:
                        costumeEquip = EITEM_EQUIP.TALIS_WEAPON;
                        equip = EITEM_EQUIP.ITEM_EQUIP_RWEAPON;
                        break;
                    case ECHARACTER_OPTION.TALIS_SHIELD:
                        costumeEquip = EITEM_EQUIP.TALIS_SHIELD;
                        equip = EITEM_EQUIP.ITEM_EQUIP_LWEAPON;
                        break;
                    case ECHARACTER_OPTION.COSTUME_SHOES:
                        costumeEquip = EITEM_EQUIP.ITEM_EQUIP_COSTUME_FOOT;
                        equip = EITEM_EQUIP.ITEM_EQUIP_FOOT;
                        break;
                    default:
                        // The helmet option never reaches this switch because the branch above
                        // handles it, so only options without a slot mapping log this warning and
                        // return.
                        Debug.LogWarning("Out of Range");
                        return true;
                }

                // bIntheOption is true when the changed flag is clear after the update; then an
                // equipped costume replaces the loaded normal model. When the flag is set, the
                // costume model is removed, and the equipped normal item is loaded back unless the
                // helmet flag is also set.
                bool bIntheOption = !character.ObjectState.IsCharacterOptionFlag(changedOption);
                if (bIntheOption)
                {
                    if (character.EquipItemInfo.IsEquipment(costumeEquip))
                    {
                        if (character.EquipItemInfo.IsLoadModel(equip))
                        {
                            character.ItemRemoveEquipModel(equip);
                        }
                        character.ItemEquipLoadModel(costumeEquip);
                    }
                }
                else
                {
                    if (character.ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.COSTUME_HELMET))
                    {
                        if (character.EquipItemInfo.IsLoadModel(costumeEquip))
                        {
                            character.ItemRemoveEquipModel(costumeEquip);
                        }
                    }
                    else
                    {
                        if (character.EquipItemInfo.IsLoadModel(costumeEquip))
                        {
                            character.ItemRemoveEquipModel(costumeEquip);
                        }

                        if (character.EquipItemInfo.IsEquipment(equip))
                        {
                            character.ItemEquipLoadModel(equip);
                        }
                    }
                }
            }
        }
        return true;
    }
    #endregion

    #region AnsUpdateCharacterStatus
    /// <summary>
    /// Handles the answer to an item-driven status change for the hero. It releases the item lock,
    /// updates or deletes the used item, rebuilds the hero model when race, hair or gender changed,
    /// and pushes the new name, race and country to the party, guild and PvP lists.
    /// </summary>
    public bool AnsUpdateCharacterStatus(Tcp.CBuffer PacketBuff)
    {
        Global.WindowMgr.WaitingWindow.Stop();

        Tcp.CPacketReader packetReader = new Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_UPDATECHARACTERSTATUS packet = packetReader.Read<PacketDef.ANS_UPDATECHARACTERSTATUS>();

		// The item lock is released before the result is checked, so both outcomes free it.
		Global.NetworkMgr.NetUnLock(ENET_LOCK.ITEM);

        if (0 > packet.Header.Rtn)
        {
            // On failure the item lock flag is set to false for 246, and an active hero menu
            // rebuilds its model, equipment and shown model before the error popup.
            Global.ItemMgr.SetLockItem(246, false);

			if (Global.WindowMgr.IsActiveWindow(EWINDOW_ID.HeroMenuWindow) == true)
            {
				CHeroMenuWindow heroMenuWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
                if (heroMenuWindow != null )
                {
                    heroMenuWindow.SetModel();
					heroMenuWindow.UpdateEquipment();
					heroMenuWindow.UpdateShowModel();
                }
            }

			

            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(packet.Header.Rtn));
            return true;
        }

		// The used item is looked up by the inventory Pos from the answer.
		CItem item = Global.ItemMgr.FindItem(packet.ItemInfo.Pos);
        if(item != null)
        {
			// A notice naming the used item appears unless the item's definition id matches the
			// item in quick slot 1 or quick slot 2. Interface text 427 is the format string and
			// receives the item's name text.
			if(item.m_ItemDefID != Global.SlotMgr.GetQuitSlotItemID((int)ESlotPosType.QUICKSLOT1_POS) && 
				item.m_ItemDefID != Global.SlotMgr.GetQuitSlotItemID((int)ESlotPosType.QUICKSLOT2_POS))
			{
				string strText = string.Format(IGlobal.DataMgr.GetInterFaceText(427u), IGlobal.DataMgr.GetNameText(item.ItemDef.Value.NameId));
				Global.NoticeMgr.AddPopUpNotice(strText);
			}
			
            item.SetLock(false, true);

			// When the server amount differs from the local count, the item, the quick slot
			// entries for its id and its cool-time group all start their cool time.
			if (item.GetItemCount() != packet.ItemInfo.Amount)
			{
				item.SetCoolTime();
				Global.SlotMgr.SetQuitSlotPostionCoolTime(item.m_ItemDefID);
				Global.SlotMgr.SetQuitSlotPostionCoolTimeGroup(item.ItemDef.Value.GroupId);
			}
				

            // Id가 다르면 그대로 실패로 일단 처리함.
            if (item.m_ItemDefID == packet.ItemInfo.ItemId)
            {
                // 갯수가 0이면 지운다.
                // 아니라면 갯수를 갱신한다.
                if (packet.ItemInfo.Amount != 0)
                {
                    item.SetItemCount((uint)packet.ItemInfo.Amount);
                }
                else
                {
                    Global.ItemMgr.DeletItem(packet.ItemInfo.Idx,packet.ItemInfo.Pos);
                }
            }
        }
        

        Global.ItemMgr.UIReset(false, true);

        if (Global.HERO != null)
        {
            // Name and country are only overwritten when they differ; the name goes through
            // SetName rather than a direct field write.
            if (Global.HERO.ObjectIdentity.m_Name.Equals(packet.szName) == false)
            {
                Global.HERO.SetName(packet.szName);
            }
            if (Global.HERO.ObjectInfo.m_Country != packet.Country)
            {
                Global.HERO.ObjectInfo.m_Country = packet.Country;
            }

            // Any change to race, hair or gender stores all three values, reloads the character
            // definition for the new race and the current class, resets the default model parts
            // with face and hair, then re-equips items so gear is laid over the new body.
            if (Global.HERO.ObjectInfo.m_Race != packet.Race
                || Global.HERO.ObjectInfo.m_Hair != packet.Hair
                || Global.HERO.ObjectInfo.m_Gender != packet.Gender)
            {
                Global.HERO.ObjectInfo.m_Race = packet.Race;
                Global.HERO.ObjectInfo.m_Hair = packet.Hair;
                Global.HERO.ObjectInfo.m_Gender = packet.Gender;

                SCharacterDEF? characterDef = IGlobal.DataMgr.GetCharacterDef(Global.HERO.ObjectInfo.m_Race, Global.HERO.ObjectInfo.m_Class);
                if (characterDef != null)
                {
                    Global.HERO.m_CharacterDef = (SCharacterDEF)characterDef;
                }

                if (Global.HERO.Unit != null)
                {
                    CCharacterModelControl characterModelControl = Global.HERO.Unit as CCharacterModelControl;

                    characterModelControl.SetDefaultParts(((ECHARACTER_RACE)(Global.HERO.ObjectInfo.m_Race)), ((ECHARACTER_CLASS)(Global.HERO.ObjectInfo.m_Class)),

                                                  ((ECHARACTER_GENDER)(Global.HERO.ObjectInfo.m_Gender)), Global.HERO.ObjectInfo.m_Face, Global.HERO.ObjectInfo.m_Hair);
                    Global.HERO.EquipItems(true);
                }

                if (Global.WindowMgr.IsActiveWindow(EWINDOW_ID.HeroMenuWindow) == true)
                {
                    CHeroMenuWindow heroMenuWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
                    if (heroMenuWindow != null)
                    {
                        heroMenuWindow.SetModel();
                        heroMenuWindow.UpdateEquipment();
                        heroMenuWindow.UpdateShowModel();
                    }
                }
            }

            CHeroStateWindow stateWindow = Global.WindowMgr.GetActiveWindow<CHeroStateWindow>(EWINDOW_ID.HeroStateWindow);
            if (stateWindow != null && stateWindow.IsActive() == true)
            {
                stateWindow.SetHeroFace();
            }

            CHeroStatusWindow statusWindow = Global.WindowMgr.GetActiveWindow<CHeroStatusWindow>(EWINDOW_ID.HeroStatusWindow);
            if (statusWindow != null && statusWindow.IsActive() == true)
            {
                statusWindow.SetStatus();
            }

            CEquipmentWindow equipmentWindow = Global.WindowMgr.GetActiveWindow<CEquipmentWindow>(EWINDOW_ID.EquipmentWindow);
            if (equipmentWindow != null && equipmentWindow.IsActive() == true)
            {
                equipmentWindow.SetHeroName();
            }

            // The party entry is a value type: the nullable result is unwrapped into a local copy,
            // edited, and passed back through UpdateParty, because editing the copy alone would
            // not change the stored entry.
            PacketDataDef.PARTYMEMBER_INFO? partyMemberInfo = Global.PartyMgr.GetParty(Global.HERO.ObjectIdentity.m_Idx);
            if (partyMemberInfo != null)
            {
                PacketDataDef.PARTYMEMBER_INFO newPartyMemberInfo = (PacketDataDef.PARTYMEMBER_INFO)partyMemberInfo;
                newPartyMemberInfo.szName = packet.szName;
                newPartyMemberInfo.Race = packet.Race;
                newPartyMemberInfo.Country = packet.Country;
                Global.PartyMgr.UpdateParty(newPartyMemberInfo);
                Global.PartyMgr.UIReset();
            }

            Global.GuildMgr.ChangeGuildMember(Global.HERO.ObjectIdentity.m_Idx, packet.szName, packet.Race);

            // PvP team data is only touched during PvP and follows the same copy, edit and
            // write-back pattern, without the country field.
            if (Global.InDungeonMgr.Pvp.IsPvp == true)
            {
                PacketDataDef.PVPTEAMMEMBER_INFO? pvpMemberInfo = Global.InDungeonMgr.Pvp.GetPvpMember(Global.HERO.ObjectIdentity.m_Idx);
                if (pvpMemberInfo != null)
                {
                    PacketDataDef.PVPTEAMMEMBER_INFO newPvpMemberInfo = (PacketDataDef.PVPTEAMMEMBER_INFO)pvpMemberInfo;
                    newPvpMemberInfo.szName = packet.szName;
                    newPvpMemberInfo.Race = packet.Race;

                    Global.InDungeonMgr.Pvp.UpdateTeamMember(newPvpMemberInfo);
                    Global.InDungeonMgr.Pvp.UIReset();
                }
            }
        }

        return true;
    }
    #endregion

    #region SynUpdateCharacterStatus
    /// <summary>
    /// Applies another character's status change broadcast. The visible object is updated only when
    /// it is loaded with a unit, but the party, guild and PvP lists are updated by packet.Idx even
    /// when no such object is in view.
    /// </summary>
    public bool SynUpdateCharacterStatus(Tcp.CBuffer PacketBuff)
    {
        Tcp.CPacketReader packetReader = new Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.SYN_UPDATECHARACTERSTATUS packet = packetReader.Read<PacketDef.SYN_UPDATECHARACTERSTATUS>();

        CCharacter character = Global.ObjectMgr.GetObject(EOBJECT_TYPE.CHARACTER, packet.Id) as CCharacter;
        if (character != null && character.Unit != null)
        {
            // This is the same rebuild as the hero's: new definition, default parts, then
            // re-equip, run only when race, hair or gender differs.
            if (character.ObjectInfo.m_Race != packet.Race
                || character.ObjectInfo.m_Hair != packet.Hair
                || character.ObjectInfo.m_Gender != packet.Gender)
            {
                character.ObjectInfo.m_Race = packet.Race;
                character.ObjectInfo.m_Hair = packet.Hair;
                character.ObjectInfo.m_Gender = packet.Gender;

                SCharacterDEF? characterDef = IGlobal.DataMgr.GetCharacterDef(character.ObjectInfo.m_Race, character.ObjectInfo.m_Class);
                if (characterDef != null)
                {
                    character.m_CharacterDef = (SCharacterDEF)characterDef;
                }

                if (character.Unit != null)
                {
                    CCharacterModelControl characterModelControl = character.Unit as CCharacterModelControl;

                    characterModelControl.SetDefaultParts(((ECHARACTER_RACE)(character.ObjectInfo.m_Race)), ((ECHARACTER_CLASS)(character.ObjectInfo.m_Class)),

                                                          ((ECHARACTER_GENDER)(character.ObjectInfo.m_Gender)), character.ObjectInfo.m_Face, character.ObjectInfo.m_Hair);
                    character.EquipItems(true);
                }
            }

            if (character.ObjectIdentity.m_Name.Equals(packet.szName) == false)
            {
                character.SetName(packet.szName);
            }
        }

        PacketDataDef.PARTYMEMBER_INFO? partyMemberInfo = Global.PartyMgr.GetParty(packet.Idx);
        if (partyMemberInfo != null)
        {
            PacketDataDef.PARTYMEMBER_INFO newPartyMemberInfo = (PacketDataDef.PARTYMEMBER_INFO)partyMemberInfo;
            newPartyMemberInfo.szName = packet.szName;
            newPartyMemberInfo.Race = packet.Race;
            newPartyMemberInfo.Country = packet.Country;
            Global.PartyMgr.UpdateParty(newPartyMemberInfo);
            Global.PartyMgr.UIReset();
        }

        Global.GuildMgr.ChangeGuildMember(packet.Idx, packet.szName, packet.Race);

        if (Global.InDungeonMgr.Pvp.IsPvp == true)
        {
            PacketDataDef.PVPTEAMMEMBER_INFO? pvpMemberInfo = Global.InDungeonMgr.Pvp.GetPvpMember(packet.Idx);
            if (pvpMemberInfo != null)
            {
                PacketDataDef.PVPTEAMMEMBER_INFO newPvpMemberInfo = (PacketDataDef.PVPTEAMMEMBER_INFO)pvpMemberInfo;
                newPvpMemberInfo.szName = packet.szName;
                newPvpMemberInfo.Race = packet.Race;

                Global.InDungeonMgr.Pvp.UpdateTeamMember(newPvpMemberInfo);
                Global.InDungeonMgr.Pvp.UIReset();
            }
        }

        return true;
    }
    #endregion

    #region SynCharacterHp
    public bool SynCharacterHp( Tcp.CBuffer PacketBuff )
	{
		Tcp.CPacketReader packetReader = new Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		PacketDef.SYN_CHARACTERHP packet = packetReader.Read<PacketDef.SYN_CHARACTERHP>();

		// HP updates are handed to SkillMgr as the whole packet; nothing else changes here.
		Global.SkillMgr.Net_SynCharacterHp(packet);
        
        return true;
    }
    #endregion

    #region SynCharacterMp
    public bool SynCharacterMp( Tcp.CBuffer PacketBuff )
	{
		Tcp.CPacketReader packetReader = new Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		PacketDef.SYN_CHARACTERMP packet = packetReader.Read<PacketDef.SYN_CHARACTERMP>();

		Global.SkillMgr.Net_SynCharacterMp(packet);
        return true;
    }
    #endregion

    #region SynCharacterTp
    public bool SynCharacterTp( Tcp.CBuffer PacketBuff )
	{
		Tcp.CPacketReader packetReader = new Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		PacketDef.SYN_CHARACTERTP packet = packetReader.Read<PacketDef.SYN_CHARACTERTP>();

        // TP and maximum TP are written straight into ObjectStatus, with no window refresh.
        CBaseObject baseObj = Global.ObjectMgr.GetObject(EOBJECT_TYPE.CHARACTER, packet.Id);
        if (baseObj != null)
        {
            baseObj.ObjectStatus.m_TP = packet.CurTp;
            baseObj.ObjectStatus.m_MaxTP = packet.MaxTp;
        }
        return true;
    }
    #endregion

    #region SynCharacterPushPull
    public bool SynCharacterPushPull( Tcp.CBuffer PacketBuff )
	{
		Tcp.CPacketReader packetReader = new Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		PacketDef.SYN_CHARACTERPUSHPULL packet = packetReader.Read<PacketDef.SYN_CHARACTERPUSHPULL>();
        
        CBaseObject baseObj = Global.ObjectMgr.GetObject(EOBJECT_TYPE.CHARACTER, packet.Id);
        if (baseObj != null && baseObj.Unit != null)
        {
            Vector3 pos = new Vector3(packet.PosX, 0.0f, packet.PosY);
            // A dash influence moves the unit with SetDash; any other influence type uses PushPull
            // towards the same position, with PosY as z.
            if (packet.InfluenceType == (int)EInfluenceType.EIT_DASH)
            {
                baseObj.Unit.SetDash(pos);
            }
            else
            {
                baseObj.Unit.PushPull(pos, true);
            }            
        }
        
        return true;
    }
    #endregion
    
    #region SynCharacterMoveSpeed
    public bool SynCharacterMoveSpeed( Tcp.CBuffer PacketBuff )
    {
		Tcp.CPacketReader packetReader = new Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		PacketDef.SYN_CHARACTERSPEED packet = packetReader.Read<PacketDef.SYN_CHARACTERSPEED>();
        
        CBaseObject baseObj = Global.ObjectMgr.GetObject(EOBJECT_TYPE.CHARACTER, packet.Id);
        if (baseObj != null)
        {
            // The status window is refreshed whenever any character's speed changes, not only the
            // hero's, because no id check is made.
            baseObj.SetMoveSpeed(packet.Speed);

            CHeroStatusWindow statusWindow = Global.WindowMgr.GetActiveWindow<CHeroStatusWindow>(EWINDOW_ID.HeroStatusWindow);
			if (statusWindow != null && statusWindow.IsActive())
			{
				statusWindow.SetStatus();
			}
		}
        
        return true;
    }
    #endregion
    
    #region SynCharacterAttackSpeed
    public bool SynCharacterAttackSpeed( Tcp.CBuffer PacketBuff )
    {
		Tcp.CPacketReader packetReader = new Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		PacketDef.SYN_CHARACTERSPEED packet = packetReader.Read<PacketDef.SYN_CHARACTERSPEED>();
        
        CBaseObject baseObj = Global.ObjectMgr.GetObject(EOBJECT_TYPE.CHARACTER, packet.Id);
        if (baseObj != null)
        {
            // This handler reads the same SYN_CHARACTERSPEED struct as the move speed handler, but
            // applies it as attack speed.
            baseObj.SetAttackSpeed(packet.Speed);

            CHeroStatusWindow statusWindow = Global.WindowMgr.GetActiveWindow<CHeroStatusWindow>(EWINDOW_ID.HeroStatusWindow);
			if (statusWindow != null && statusWindow.IsActive())
			{
				statusWindow.SetStatus();
			}
		}
        
        return true;
    }
    #endregion
    
    #region SynCharacterSize
    public bool SynCharacterSize( Tcp.CBuffer PacketBuff )
	{
		Tcp.CPacketReader packetReader = new Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		PacketDef.SYN_CHARACTERSIZE packet = packetReader.Read<PacketDef.SYN_CHARACTERSIZE>();
        
        CBaseObject baseObj = Global.ObjectMgr.GetObject(EOBJECT_TYPE.CHARACTER, packet.Id);
        if (baseObj != null)
        {
            // The packet's Size becomes the object's radius.
            baseObj.SetObjectRadius(packet.Size);
        }
        
        return true;
    }
    #endregion
    
    #region SynCharacterRestrict
    /// <summary>
    /// Applies restriction flags to a character and changes the stun animation only on a
    /// transition. IsStun is captured before SetRestric, so a stun that starts plays the stun
    /// animation and a stun that ends leaves it, while an unchanged state does nothing.
    /// </summary>
    public bool SynCharacterRestrict( Tcp.CBuffer PacketBuff )
	{
		Tcp.CPacketReader packetReader = new Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		PacketDef.SYN_CHARACTERRESTRIC packet = packetReader.Read<PacketDef.SYN_CHARACTERRESTRIC>();

        CCharacter character = Global.ObjectMgr.GetObject(EOBJECT_TYPE.CHARACTER, packet.Id) as CCharacter;
        if (character != null)
        {
            bool bStunBeforeChange = character.ObjectState.IsStun;
            character.SetRestric(packet.Restrict);
            if (character.Unit != null)
            {
                if (bStunBeforeChange)
                {
                    if (false == character.ObjectState.IsStun)
                    {
                        character.UpdateAniAccordingToRestrictStun(false);
                    }
                }
                else
                {
                    if (character.ObjectState.IsStun)
                    {
                        character.UpdateAniAccordingToRestrictStun(true);
                    }
                }

				// Only the hero's restrictions refresh the item UI; the check compares object ids.
				if (Global.HERO != null && character.ObjectIdentity.m_Id == Global.HERO.ObjectIdentity.m_Id)
				{
					Global.ItemMgr.UpdateUIAccordingToRestric();
				}

                character.SynRestricEff();
            }
        }
        
        return true;
    }
    #endregion
    
    #region SynCharacterDamage
    public bool SynCharacterDamage( Tcp.CBuffer PacketBuff )
	{
		Tcp.CPacketReader packetReader = new Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		PacketDef.SYN_CHARACTERDAMAGE packet = packetReader.Read<PacketDef.SYN_CHARACTERDAMAGE>();

		Global.SkillMgr.Net_SynCharacterDamage(packet);
        return true;
    }
    #endregion
    
    #region SynCharacterExp
    /// <summary>
    /// Sets the hero's experience to the server total and shows the gain as Exp plus BonusExp. For
    /// example, Exp 100 and BonusExp 20 produce a notice of 120; a sum of 0 or less shows no
    /// notice.
    /// </summary>
    public bool SynCharacterExp( Tcp.CBuffer PacketBuff )
	{
		Tcp.CPacketReader packetReader = new Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		PacketDef.SYN_CHARACTEREXP packet = packetReader.Read<PacketDef.SYN_CHARACTEREXP>();

		if ( Global.HERO != null && Global.HERO.GetId() == packet.Id )
		{
            long getExp = packet.Exp + packet.BonusExp;
			// CurExp is the server's running total, cast to ulong, so the stored value is replaced
			// rather than increased by the gain.
			Global.HERO.ObjectInfo.m_Exp = (ulong)packet.CurExp;

			CHeroStatusWindow staturWindow = Global.WindowMgr.GetActiveWindow<CHeroStatusWindow>(EWINDOW_ID.HeroStatusWindow);
			if(staturWindow != null && staturWindow.IsActive())
				staturWindow.SetStatus();

			if (getExp > 0)
			{
				Global.NoticeMgr.AddMsgNotice_Exp(getExp);
			}
		}

        return true;
    }
    #endregion

    #region SynCharacterLevelUp
    /// <summary>
    /// Updates level and experience on any character. For the hero it then runs the level-up chain:
    /// effect and sound when effects are enabled, window refreshes, content limits, the guide level
    /// check, quest requests, skill and territory alarms, and the dungeon notice.
    /// </summary>
    public bool SynCharacterLevelUp(Tcp.CBuffer PacketBuff)
    {
        Tcp.CPacketReader packetReader = new Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.SYN_CHARACTERLEVELUP packet = packetReader.Read<PacketDef.SYN_CHARACTERLEVELUP>();

        CBaseObject baseObject = Global.ObjectMgr.GetObject(EOBJECT_TYPE.CHARACTER, packet.Id);
        if (baseObject != null)
        {
            baseObject.ObjectInfo.m_Lev = packet.Lev;
            baseObject.ObjectInfo.m_Exp = (ulong)packet.Exp;
            baseObject.ObjectInfo.m_MaxExp = (ulong)packet.MaxExp;

            if (packet.Id == Global.HERO.GetId())
            {
                if (Global.GameMgr.m_Option.Effect)
                {
                    // Effect 52 and sound 9012 are used only when the effect option is on.
                    Global.HERO.SetAttachEffect(52u);
					IGlobal.SoundAction.PlaySFX(9012u, true);
				}

				CHeroStatusWindow staturWindow = Global.WindowMgr.GetActiveWindow<CHeroStatusWindow>(EWINDOW_ID.HeroStatusWindow);
                if (staturWindow && staturWindow.IsActive())
                    staturWindow.SetStatus();

                CTerritoryWindow pTerrWindow = Global.WindowMgr.GetActiveWindow<CTerritoryWindow>(EWINDOW_ID.TerritoryWindow);
                if (pTerrWindow != null && pTerrWindow.IsActive() == true)
                {
                    pTerrWindow.UpdateLevelUp();
                }

				CLeftQuestWindow leftQuestWin = Global.WindowMgr.GetActiveWindow<CLeftQuestWindow>(EWINDOW_ID.LeftQuestWindow);
				if(null != leftQuestWin && leftQuestWin.IsActive())
				{
					leftQuestWin.UpdateLeftQuest();
				}

				CHeroStateWindow heroStateWin = Global.WindowMgr.GetActiveWindow<CHeroStateWindow>(EWINDOW_ID.HeroStateWindow);
                if (null != heroStateWin && heroStateWin.IsActive())
                {
                    heroStateWin.UpdateExpBooster();
                }

				// Content limits are checked before the hero menu updates its own view of them.
				Global.ContentsMgr.CheckContentsLimit(true);

				CHeroMenuWindow heroMenuWin = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
                if (null != heroMenuWin && heroMenuWin.IsActive())
                {
                    heroMenuWin.UpdateContentsLimit();
                }

				if (Global.GameMgr.m_GuideData != null)
				{
					CGuideWindow guideWindow = Global.WindowMgr.GetActiveWindow<CGuideWindow>(EWINDOW_ID.GuideWindow);
					if (guideWindow != null)
						guideWindow.CheckEndGuideLevel();
				}

                Global.QuestMgr.AutoQuestReq();
                Global.SkillMgr.UpdateSkillNoticeAlarm(true);
                Global.TerritoryMgr.CheckNew();
				Global.TerritoryMgr.CheckUpgradeNew(false);
				Global.NoticePopupMgr.CheckChallangeDungoenNotice();

                // Level achievements are checked only at multiples of 10 below 60, that is levels
                // 10, 20, 30, 40 and 50; level 60 and all other levels skip the check.
                if (packet.Lev % 10 == 0 && packet.Lev < 60)
                {
                    Global.GPG.AchievementCharacterLevelCheck((int)packet.Lev);
                }
			}
        }

        return true;
    }
    #endregion

    #region AnsCharacterRestExp
    /// <summary>
    /// Claims rest experience. On error the rest UI is hidden. On success it shows the end state
    /// with the gained exp, builds point data from the header, reads the reward items, and hands
    /// both to Net_GetItem with a message.
    /// </summary>
    public bool AnsCharacterRestExp(Tcp.CBuffer PacketBuff)
    {
	    Tcp.CPacketReader packetReader = new Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
	    PacketDef.ANS_CHARACTERRESTEXP packet = packetReader.Read<PacketDef.ANS_CHARACTERRESTEXP>();
	    Global.WindowMgr.WaitingWindow.Stop();
        if(0 > packet.Header.Rtn)
        {
		    Global.NoticeMgr.AddPopUpNotice( IGlobal.DataMgr.GetErrorText(packet.Header.Rtn) );
            Global.RestExpMgr.HideRestExpUI();
            return true;
        }
        Global.RestExpMgr.ShowRestExpUI(ERESTEXP_UI_STATE.REST_END, packet.Exp, 0);
        PacketDataDef.POINT_INFO[] pointInfos = null;
        if (0 != packet.PointBalance)
        {
            // The point entry is not read from the stream. Its single element takes PointType and
            // PointBalance from the header, and it exists only when that balance is non-zero.
            pointInfos = new PacketDataDef.POINT_INFO[1];
            pointInfos[0].Type = packet.PointType;
            pointInfos[0].Balance = packet.PointBalance;
        }
        PacketDataDef.ITEM_INFO[] itemInfos = null;
        if (0 < packet.ItemNum)
        {
			itemInfos = new PacketDataDef.ITEM_INFO[packet.ItemNum];
            for (int i = 0; i < packet.ItemNum; ++i)
                itemInfos[i] = packetReader.Read<PacketDataDef.ITEM_INFO>();
		}

        // A positive return code adds error text -1603 on a new line after interface text 464; a
        // return code of 0 shows only interface text 464.
        if (0 < packet.Header.Rtn)
		    Global.ItemMgr.Net_GetItem(itemInfos, pointInfos, false, true, string.Format("{0}\n{1}", IGlobal.DataMgr.GetInterFaceText(464u), IGlobal.DataMgr.GetErrorText(-1603)));
        else
		Global.ItemMgr.Net_GetItem(itemInfos, pointInfos, false, true, IGlobal.DataMgr.GetInterFaceText(464u));
        return true;
    }
    #endregion

    #region SynUpdatePoint
    /// <summary>
    /// Sets a currency balance and reports the gain. reCoveryPoint is the difference from the old
    /// balance: a change from 500 to 800 gives 300 and a notice, while 800 to 500 gives -300 and no
    /// notice. It has to be computed before SetCurrency, since afterwards the difference would read
    /// 0.
    /// </summary>
    public bool SynUpdatePoint(Tcp.CBuffer PacketBuff)
    {
        Tcp.CPacketReader packetReader = new Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.SYN_UPDATEPOINT packet = packetReader.Read<PacketDef.SYN_UPDATEPOINT>();

        if (Global.HERO == null)
            return true;

        long reCoveryPoint = packet.Balance - Global.HERO.Money.GetCurrency((EPOINT_TYPE)packet.Type);
        Global.HERO.Money.SetCurrency((EPOINT_TYPE)packet.Type, packet.Balance);

        if (reCoveryPoint > 0)
        {
            Global.NoticeMgr.AddMsgNotice_Point((EPOINT_TYPE)packet.Type, reCoveryPoint);
        }

        // For the dungeon, dungeon party share and PvP reward log types, the same difference is
        // also shown in an item message box. That box receives the active hero menu window, which
        // may be null.
        if ((ENPOINT_TYPE)packet.Log == ENPOINT_TYPE.NPOINT_INDUNPARTYSHARE
            || (ENPOINT_TYPE)packet.Log == ENPOINT_TYPE.NPOINT_INDUN
            || (ENPOINT_TYPE)packet.Log == ENPOINT_TYPE.NPOINT_PVPREWARD)
        {
            // All four fields are assigned before use, as C# requires for a local struct passed by
            // value.
            SMsgItemBoxData boxData;
            boxData.Type = EMSGITEMBOX_TYPE.POINT;
            boxData.Id = packet.Type;
            boxData.Count = reCoveryPoint;
            boxData.RefogeLev = 0;

            CWindow actWin = Global.WindowMgr.GetActiveWindow<CWindow>(EWINDOW_ID.HeroMenuWindow);
            Global.WindowMgr.CreateMsgItemBox(IGlobal.DataMgr.GetInterFaceText(468u),
                actWin,
                boxData);
        }
        return true;
    }
    #endregion

    #region SynUpdatePointCharge
    public bool SynUpdatePointCharge(Tcp.CBuffer PacketBuff)
    {
        Tcp.CPacketReader packetReader = new Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.SYN_UPDATEPOINTCHARGE packet = packetReader.Read<PacketDef.SYN_UPDATEPOINTCHARGE>();

        if (Global.HERO != null)
        {
            // Applies the same difference rule as SynUpdatePoint, with Balance widened to long
            // first and InitTime passed to SetCurrency. There is no message box by log type here.
            long reCoveryPoint = (long)packet.Balance - Global.HERO.Money.GetCurrency((EPOINT_TYPE)packet.Type);
            
            Global.HERO.Money.SetCurrency((EPOINT_TYPE)packet.Type, packet.Balance, packet.InitTime);

            if (reCoveryPoint > 0)
            {
                Global.NoticeMgr.AddMsgNotice_Point((EPOINT_TYPE)packet.Type, reCoveryPoint);
            }
        }
        return true;
    }
    #endregion

    #region AnsChargePoint
    public bool AnsChargePoint(Tcp.CBuffer PacketBuff)
    {
        Tcp.CPacketReader packetReader = new Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_CHARGEPOINT packet = packetReader.Read<PacketDef.ANS_CHARGEPOINT>();

        // The point lock is released before the result is checked; only the price currency is
        // updated.
        Global.NetworkMgr.NetUnLock(ENET_LOCK.POINT);

        if (0 > packet.Header.Rtn)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(packet.Header.Rtn));
            return true;
        }

        if (Global.HERO != null)
        {
            Global.HERO.Money.SetCurrency((EPOINT_TYPE)packet.PriceType, packet.PriceBalance);
        }

        return true;
    }
    #endregion

    #region AnsExchangePoint
    public bool AnsExchangePoint( Tcp.CBuffer PacketBuff )
	{
		// The exchange lock is released first, and both currencies of the exchange are then set
		// from the server balances.
		Global.NetworkMgr.NetUnLock(ENET_LOCK.EXCHANGE);

		Tcp.CPacketReader packetReader = new Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		PacketDef.ANS_EXCHANGEPOINT packet = packetReader.Read<PacketDef.ANS_EXCHANGEPOINT>();

		if ( 0 > packet.Header.Rtn )
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(packet.Header.Rtn));
			return true;
		}

		if ( Global.HERO != null )
		{
			Global.HERO.Money.SetCurrency((EPOINT_TYPE)packet.Type, packet.Balance);
			Global.HERO.Money.SetCurrency((EPOINT_TYPE)packet.ExchangeType, packet.ExchangeBalance);
		}

		// The achievement window refreshes only when the source currency Type is EPOINT_POINT.
		if ((ushort)EPOINT_TYPE.EPOINT_POINT == packet.Type) // 공적
		{
			CAchieveWindow achieveWindow = Global.WindowMgr.GetActiveWindow<CAchieveWindow>(EWINDOW_ID.AchieveWindow);
			if(null != achieveWindow && achieveWindow.IsActive())
			{
				achieveWindow.UpdateWindow();
			}
		}

        return true;
    }
    #endregion

    #region AnsUsePoint
    public bool AnsUsePoint(Tcp.CBuffer PacketBuff)
    {
        // Uses the EXCHANGE lock, as AnsExchangePoint does, then stores the new balance.
        Global.NetworkMgr.NetUnLock(ENET_LOCK.EXCHANGE);

        Tcp.CPacketReader packetReader = new Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_USEPOINT packet = packetReader.Read<PacketDef.ANS_USEPOINT>();

        if (0 > packet.Header.Rtn)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(packet.Header.Rtn));
            return true;
        }

        if (Global.HERO != null)
        {
            Global.HERO.Money.SetCurrency((EPOINT_TYPE)packet.Type, packet.Balance);
        }

        return true;
    }
    #endregion

    #region AnsRevive
    /// <summary>
    /// Revives the hero. In a dungeon, the death notice flag is cleared and the dungeon info saved,
    /// and outside PvP, guild war and siege war the exit-dungeon option is shown. The hero is then
    /// reset to alive and idle with the server's HP and MP, and is either placed in the current
    /// field or sent to the new field's scene.
    /// </summary>
    public bool AnsRevive( Tcp.CBuffer PacketBuff )
	{
		Tcp.CPacketReader packetReader = new Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		PacketDef.ANS_REVIVE packet = packetReader.Read<PacketDef.ANS_REVIVE>();
		if ( 0 > packet.Header.Rtn )
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(packet.Header.Rtn));
			return true;
		}

		if ( Global.InDungeonMgr.IsInDun == true )
		{
			Global.InDungeonMgr.IsDieNotice = false;
			Global.InDungeonMgr.SaveInfo(false);
			if ( Global.InDungeonMgr.Pvp.IsPvp == false && Global.InDungeonMgr.GuildWar.IsGuildWar == false && Global.InDungeonMgr.SiegeWar.IsSiegeWar == false )
			{
				CDungeonWindow dungeonWindow = Global.WindowMgr.GetDynamicWindow<CDungeonWindow>(EWINDOW_ID.DungeonWindow);
				if ( null != dungeonWindow )
					dungeonWindow.ShowExitDungeon();
			}
		}

        Global.HERO.ObjectState.IsDie = false;
        Global.HERO.ObjectState.IsAttack = false;
        // ReviveTime records Time.time, the game time in seconds at the start of the current
        // frame.
        Global.HERO.ReviveTime = Time.time;
        if(Global.HERO.Unit != null)
		    Global.HERO.Unit.PathFinderUpdatePause(false);
		Global.HERO.Unit.m_AniContorl.CrossFade(Global.HERO.Unit.m_AniContorl[EAnimationType.Idle], WrapMode.Loop);

        Global.HERO.ObjectStatus.m_HP = packet.CurHp;
        Global.HERO.ObjectStatus.m_MP = packet.CurMp;

		CRevivalWindow revivalWindow = Global.WindowMgr.GetActiveWindow<CRevivalWindow>(EWINDOW_ID.RevivalWindow);
        if (revivalWindow != null && revivalWindow.IsActive() == true)
        {
            revivalWindow.SetActiveWindow(false);
        }
		
		// A same-field revival repositions the hero, resumes auto hunting if the revival window
		// had it flagged, and reopens the map during PvP, guild war or siege war.
		if ( Global.HERO.ObjectInfo.m_FieldId == packet.FieldId )
		{
			Global.HERO.Unit.SetPosition( new Vector3(packet.PosX, 0.0f, packet.PosY) );

			// revivalWindow was fetched before it was deactivated, so its IsAutoHero flag can
			// still be read here.
			if ( revivalWindow != null && revivalWindow.IsAutoHero == true )
			{
				revivalWindow.IsAutoHero = false;
				Global.HERO.AutoManager.AutoHunting();
			}

            if (Global.InDungeonMgr.Pvp.IsPvp == true || Global.InDungeonMgr.GuildWar.IsGuildWar == true || Global.InDungeonMgr.SiegeWar.IsSiegeWar == true)
            {
                CMapWindow mapWindow = Global.WindowMgr.GetActiveWindow<CMapWindow>(EWINDOW_ID.MapWindow);
                if (mapWindow != null)
                {
                    mapWindow.OnBtnOpenMap();
                }
            }
				
		}
		else
		{
            // A different field stores the new field id and loads its scene, the same sequence
            // AnsMoveMap uses.
            Global.HERO.ObjectInfo.m_FieldId = packet.FieldId;
            Global.SceneMgr.LoadLevel_Scene(packet.FieldId);
		}
		return true;
    }
    #endregion
    
    #region SynRevive
    /// <summary>
    /// Revives another character in place: flags are cleared, path updates resume, the idle
    /// animation starts, and the server's HP, MP and position are applied. The packet is ignored
    /// when the object or its unit is not present.
    /// </summary>
    public bool SynRevive( Tcp.CBuffer PacketBuff )
	{
		Tcp.CPacketReader packetReader = new Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		PacketDef.SYN_REVIVE packet = packetReader.Read<PacketDef.SYN_REVIVE>();

		CBaseObject playerCharacter = Global.ObjectMgr.GetObject(EOBJECT_TYPE.CHARACTER, packet.Id);
		if (playerCharacter != null && playerCharacter.Unit != null)
		{
            playerCharacter.ObjectState.IsDie = false;
            playerCharacter.ObjectState.IsAttack = false;
			playerCharacter.Unit.PathFinderUpdatePause(false);
			if(playerCharacter.Unit.m_AniContorl != null)
			playerCharacter.Unit.m_AniContorl.CrossFade(playerCharacter.Unit.m_AniContorl[EAnimationType.Idle], WrapMode.Loop);

			playerCharacter.ObjectStatus.m_HP = packet.CurHp;
			playerCharacter.ObjectStatus.m_MP = packet.CurMp;

			playerCharacter.Unit.SetPosition( new Vector3(packet.PosX, 0.0f, packet.PosY) );
		}
        
	    return true;
    }
    #endregion

	#region AnsTransform
	/// <summary>
	/// Applies the hero's transform answer. A non-zero TransformId looks up the definition by id
	/// and level and transforms for TransformTime; 0 reverts the transform. The TP values are set
	/// in both cases.
	/// </summary>
	public bool AnsTransform(Tcp.CBuffer PacketBuff)
	{
		Global.NetworkMgr.NetUnLock(ENET_LOCK.TRANSFORM);
		Tcp.CPacketReader packetReader = new Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		PacketDef.ANS_TRANSFORM packet = packetReader.Read<PacketDef.ANS_TRANSFORM>();

		if (0 > packet.Header.Rtn)
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(packet.Header.Rtn));
			return true;
		}

		if (0 != packet.TransformId)
		{
			STransformDEF? transformDef = IGlobal.DataMgr.GetTransformDef(packet.TransformId, (byte)packet.TransformLev);
			if (transformDef != null)
			{
				Global.HERO.TransformMgr.SetTransform(transformDef);
			}
				
			// Transform is called whether or not a definition was found for the id and level.
			Global.HERO.TransformMgr.Transform(true, packet.TransformTime);
		}
		else
			Global.HERO.TransformMgr.UnTransform();

        Global.HERO.ObjectStatus.m_TP = packet.CurTp;
        Global.HERO.ObjectStatus.m_MaxTP = packet.MaxTp;
        return true;
	}
	#endregion

	#region SynTransform
	/// <summary>
	/// For other characters, the transform happens only when a definition is found, and no duration
	/// is passed.
	/// </summary>
	public bool SynTransform(Tcp.CBuffer PacketBuff)
	{
		Tcp.CPacketReader packetReader = new Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		PacketDef.SYN_TRANSFORM packet = packetReader.Read<PacketDef.SYN_TRANSFORM>();

		CCharacter playerCharacter = Global.ObjectMgr.GetObject(EOBJECT_TYPE.CHARACTER, packet.Id) as CCharacter;
		if (playerCharacter != null )
		{
			if (0 != packet.TransformId)
			{
				STransformDEF? transformDef = IGlobal.DataMgr.GetTransformDef(packet.TransformId, (byte)packet.TransformLev);
				if (transformDef != null)
				{
					playerCharacter.TransformMgr.SetTransform(transformDef);
					playerCharacter.TransformMgr.Transform(true);
				}					
			}
			else
				playerCharacter.TransformMgr.UnTransform();
		}
		return true;
	}
	#endregion

	#region AnsRegisterTransform
	/// <summary>
	/// Registers a booty entry as the hero's transform. Errors always show interface text 931
	/// rather than the error text for the code. On success the booty's definition id and level are
	/// stored on the hero, the definition is set, and a notice names the booty.
	/// </summary>
	public bool AnsRegisterTransform(Tcp.CBuffer PacketBuff)
	{
		Global.NetworkMgr.NetUnLock(ENET_LOCK.TRANSFORM);
		Tcp.CPacketReader packetReader = new Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		PacketDef.ANS_REGISTERTRANSFORM packet = packetReader.Read<PacketDef.ANS_REGISTERTRANSFORM>();

		if (0 > packet.Header.Rtn)
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(931u));
			return true;
		}

		// packet.TransformId is used as the key into BootyMgr; nothing changes on the hero when no
		// booty or definition is found.
		CBooty booty = Global.BootyMgr.GetBooty(packet.TransformId);
		if (booty != null)
		{
			STransformDEF? transformDef = IGlobal.DataMgr.GetTransformDef(booty.Def.Value.Id, booty.GetLevel());
			if (transformDef != null)
			{
				Global.HERO.ObjectInfo.m_TransformId = booty.Def.Value.Id;
				Global.HERO.ObjectInfo.m_TransformLev = booty.GetLevel();
				Global.HERO.TransformMgr.SetTransform(transformDef);
				string str = string.Format(IGlobal.DataMgr.GetInterFaceText(905u), IGlobal.DataMgr.GetNameText(booty.Def.Value.NameId));
				Global.NoticeMgr.AddPopUpNotice(str);
			}
		}		

		CTransformWindow transWindow = Global.WindowMgr.GetActiveWindow<CTransformWindow>(EWINDOW_ID.TransformWindow);
		if (null != transWindow && transWindow.IsActive())
		{
			transWindow.UIReset();
		}

		return true;
	}
	#endregion

	#region AnsChangePvpState
	public bool AnsChangePvpState(Tcp.CBuffer PacketBuff)
	{
		Global.NetworkMgr.NetUnLock(ENET_LOCK.PKMODE);
		Tcp.CPacketReader packetReader = new Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		PacketDef.ANS_CHANGEPVPSTATE packet = packetReader.Read<PacketDef.ANS_CHANGEPVPSTATE>();

		if (0 > packet.Header.Rtn)
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(packet.Header.Rtn));
			return true;
		}

		// The PvP state is stored before the PK mode display refreshes and before
		// ObjectMgr.ResetCharacterName, so both see the new state.
		Global.HERO.ObjectState.PVPState = (EOBJECT_PVPSTATE)packet.PvpState;

		CHeroStateWindow stateWindow = Global.WindowMgr.GetActiveWindow<CHeroStateWindow>(EWINDOW_ID.HeroStateWindow);
		if (stateWindow != null)
		{
			stateWindow.UpdatePkMode();
		}

        Global.ObjectMgr.ResetCharacterName();
		
        return true;
	}
	#endregion

	#region SynChangePvpState
	public bool SynChangePvpState( Tcp.CBuffer PacketBuff )
	{
		Tcp.CPacketReader packetReader = new Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		PacketDef.SYN_CHANGEPVPSTATE packet = packetReader.Read<PacketDef.SYN_CHANGEPVPSTATE>();

		CBaseObject playerCharacter = Global.ObjectMgr.GetObject(EOBJECT_TYPE.CHARACTER, packet.Id);
        if (playerCharacter != null && playerCharacter.Unit != null)
        {
			playerCharacter.ObjectState.PVPState = (EOBJECT_PVPSTATE)packet.PvpState;
			// SetName is called with the unchanged name so the name display is rebuilt for the new
			// PvP state.
			playerCharacter.SetName(playerCharacter.ObjectIdentity.m_Name);
        }
        return true;
    }
    #endregion

	#region AnsRegisterQuickSlot
	public bool AnsRegisterQuickSlot(Tcp.CBuffer PacketBuff)
	{
		Tcp.CPacketReader packetReader = new Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		PacketDef.ANS_REGISTERQUICKSLOT packet = packetReader.Read<PacketDef.ANS_REGISTERQUICKSLOT>();

		// Register answers only report errors; success needs no local change here.
		if (0 > packet.Header.Rtn)
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(packet.Header.Rtn));
			return true;
		}
		return true;
	}
	#endregion

	#region AnsRegisterQuickSlotList
	public bool AnsRegisterQuickSlotList(Tcp.CBuffer PacketBuff)
	{
		Tcp.CPacketReader packetReader = new Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		PacketDef.ANS_REGISTERQUICKSLOTLIST packet = packetReader.Read<PacketDef.ANS_REGISTERQUICKSLOTLIST>();

		if (0 > packet.Header.Rtn)
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(packet.Header.Rtn));
			return true;
		}
		return true;
	}
	#endregion

	#region AnsUpdateQuickSlot
	public bool AnsUpdateQuickSlot(Tcp.CBuffer PacketBuff)
	{
		Tcp.CPacketReader packetReader = new Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		PacketDef.ANS_UPDATEQUICKSLOT packet = packetReader.Read<PacketDef.ANS_UPDATEQUICKSLOT>();

		if (0 > packet.Header.Rtn)
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(packet.Header.Rtn));
			return true;
		}

        // The slot data is updated before the skill UI refresh, so the UI reads the new slot.
        Global.SlotMgr.UpdateQuickSlot(packet.QuickSlotInfo);

        Global.SlotMgr.UpdateSkillUI();
        return true;
	}
	#endregion

	#region AnsViewCharacterInfo
	/// <summary>
	/// Serves two kinds of request: a withdrawal check started from the game option window, and
	/// viewing another character. The option window path is taken whenever that window is active
	/// with bReqWithdrawState set, and it reads at most the character record. Otherwise records are
	/// read in the order character info, equipped items, wing.
	/// </summary>
	public bool AnsViewCharacterInfo(Tcp.CBuffer PacketBuff)
	{
		Global.NetworkMgr.NetUnLock(ENET_LOCK.VIEW);

		Tcp.CPacketReader packetReader = new Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		PacketDef.ANS_VIEWCHARACTERINFO packet = packetReader.Read<PacketDef.ANS_VIEWCHARACTERINFO>();

        CGameOptionWindow gameOptionWindow = Global.WindowMgr.GetActiveWindow<CGameOptionWindow>(EWINDOW_ID.GameOptionWindow);
		if (0 > packet.Header.Rtn)
		{
            // An error during a withdrawal check with bCharacter equal to 0 goes to the option
            // window as that value instead of a popup.
            if (gameOptionWindow != null && gameOptionWindow.IsActive() == true && gameOptionWindow.bReqWithdrawState == true && packet.bCharacter == 0)
            {
                gameOptionWindow.SetWithdrawErrMsg(packet.bCharacter);
            }            
			else
                Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(packet.Header.Rtn));
			return true;
		}

		if (gameOptionWindow != null && gameOptionWindow.IsActive() == true && gameOptionWindow.bReqWithdrawState == true)
		{
            // A positive bCharacter means a character record follows; its name goes to the option
            // window, otherwise the raw bCharacter value does.
            if (packet.bCharacter > 0)
            {
                PacketDataDef.VIEWCHARACTER_INFO viewInfo = packetReader.Read<PacketDataDef.VIEWCHARACTER_INFO>();
                gameOptionWindow.SetWithdrawErrMsg(viewInfo.szName);
            }
            else
            {
                gameOptionWindow.SetWithdrawErrMsg(packet.bCharacter);
            }
            return true;
		}

		// When GetDynamicWindow returns null, the handler returns and the trailing records are
		// left in the buffer.
		CCharacterInfoWindow window = Global.WindowMgr.GetDynamicWindow<CCharacterInfoWindow>(EWINDOW_ID.CharacterInfoWindow);
		if (null == window)
			return true;

		if (packet.bCharacter > 0)
		{
			PacketDataDef.VIEWCHARACTER_INFO viewInfo = packetReader.Read<PacketDataDef.VIEWCHARACTER_INFO>();
			window.AddViewInfo(viewInfo);
		}
		
		for (int i = 0; i < packet.EquipItemNum; ++i)
		{
			PacketDataDef.ITEM_INFO iteminfo = packetReader.Read<PacketDataDef.ITEM_INFO>();
			window.AddItem(iteminfo);
		}

        if (packet.bWingInfo > 0)
        {
            PacketDataDef.WING_INFO viewWingInfo = packetReader.Read<PacketDataDef.WING_INFO>();
            window.AddWing(viewWingInfo);
        }

        window.SetActiveWindow(true);
		return true;
	}
	#endregion


	#region AnsFriendList
	public bool AnsFriendList( Tcp.CBuffer PacketBuff )
	{
		Tcp.CPacketReader packetReader = new Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		PacketDef.ANS_FRIENDLIST packet = packetReader.Read<PacketDef.ANS_FRIENDLIST>();

		if ( 0 > packet.Header.Rtn )
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(packet.Header.Rtn));
			return true;
		}

		// Each friend record is inserted as it is read. FriendMgr is not cleared here, so the
		// answer is added on top of what it already holds.
		for ( int i = 0; i < packet.FriendInfoNum; ++i )
		{
			PacketDataDef.FRIEND_INFO info = packetReader.Read<PacketDataDef.FRIEND_INFO>();
			Global.FriendMgr.InsertFriend(info);
		}

		CMessengerWindow window = Global.WindowMgr.GetActiveWindow<CMessengerWindow>(EWINDOW_ID.MessengerWindow);
        if (null != window && window.IsActive())
        {
            window.LoadList();
        }

		return true;
	}
	#endregion

	#region SynFriendInfo
	public bool SynFriendInfo( Tcp.CBuffer PacketBuff )
	{
		Tcp.CPacketReader packetReader = new Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		PacketDef.SYN_FRIENDINFO packet = packetReader.Read<PacketDef.SYN_FRIENDINFO>();

		Global.FriendMgr.SynFriendInfo(packet);

		CMessengerWindow window = Global.WindowMgr.GetActiveWindow<CMessengerWindow>(EWINDOW_ID.MessengerWindow);
		if (null != window && window.IsActive())
		{
			window.LoadList();
		}

        return true;
    }
    #endregion

    #region ReqInsertFriend
    /// <summary>
    /// An incoming friend request is not answered here. It is queued as a friend-insert alarm that
    /// carries the whole packet, with interface text 3032 formatted using the sender's name.
    /// </summary>
    public bool ReqInsertFriend( Tcp.CBuffer PacketBuff )
	{
		Tcp.CPacketReader packetReader = new Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		PacketDef.REQ_INSERTFRIEND packet = packetReader.Read<PacketDef.REQ_INSERTFRIEND>();

		string words = string.Format(IGlobal.DataMgr.GetInterFaceText(3032u), packet.FriendInfo.szName);
		Global.NoticeMgr.AddNoticeAlarm(ENoticeAlarmType.FRIEND, ENoticeAlarmSubType.FRIEND_INSERT, words, packet);

        return true;
    }
    #endregion

    #region AnsInsertFriend
    public bool AnsInsertFriend( Tcp.CBuffer PacketBuff )
	{
		Tcp.CPacketReader packetReader = new Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		PacketDef.ANS_INSERTFRIEND packet = packetReader.Read<PacketDef.ANS_INSERTFRIEND>();

		if ( 0 > packet.Header.Rtn )
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(packet.Header.Rtn));
			return true;
		}

		// The friend is added before the popup and the list reload, so the reloaded list includes
		// it.
		Global.FriendMgr.InsertFriend(packet.FriendInfo);

		Global.NoticeMgr.AddPopUpNotice(string.Format(IGlobal.DataMgr.GetInterFaceText(687u), packet.FriendInfo.szName));

        CMessengerWindow window = Global.WindowMgr.GetActiveWindow<CMessengerWindow>(EWINDOW_ID.MessengerWindow);
        if (null != window && window.IsActive())
        {
            window.LoadList();
        }

        return true;
    }
    #endregion

    #region AnsDeleteFriend
    public bool AnsDeleteFriend( Tcp.CBuffer PacketBuff )
	{
		Tcp.CPacketReader packetReader = new Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		PacketDef.ANS_DELETEFRIEND packet = packetReader.Read<PacketDef.ANS_DELETEFRIEND>();

		if ( 0 > packet.Header.Rtn )
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(packet.Header.Rtn));
			return true;
		}

		Global.FriendMgr.DeleteFriend(packet.FriendIdx);

		CMessengerWindow window = Global.WindowMgr.GetActiveWindow<CMessengerWindow>(EWINDOW_ID.MessengerWindow);
		if (null != window && window.IsActive())
		{
			window.LoadList();
		}

        return true;
    }
    #endregion

	#region AnsCharacterEvent
	/// <summary>
	/// Uses the ITEM lock, released before the result check, and on success registers the event
	/// with its init time.
	/// </summary>
	public bool AnsCharacterEvent(Tcp.CBuffer PacketBuff)
	{
		Global.NetworkMgr.NetUnLock(ENET_LOCK.ITEM);
		Tcp.CPacketReader packetReader = new Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		PacketDef.ANS_CHARACTEREVENT packet = packetReader.Read<PacketDef.ANS_CHARACTEREVENT>();

		if (0 > packet.Header.Rtn)
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(packet.Header.Rtn));
			return true;
		}

		Global.EventMgr.AddCharacterEvent(packet.EventId, packet.InitTime);
		return true;
	}
	#endregion

    #region AnsCharacterRankingList
    /// <summary>
    /// Fills the rank window one page at a time, and page 0 also sets the player's own rank.
    /// Records are read even when the window is closed; a page with 0 records marks the end of
    /// paging.
    /// </summary>
    public bool AnsCharacterRankingList(Tcp.CBuffer PacketBuff)
    {
        Global.WindowMgr.WaitingWindow.Stop();

        Tcp.CPacketReader packetReader = new Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_CHARACTERRANKINGLIST packet = packetReader.Read<PacketDef.ANS_CHARACTERRANKINGLIST>();

        if (0 > packet.Header.Rtn)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(packet.Header.Rtn));
            return true;
        }

        CRankWindow rankWin = Global.WindowMgr.GetActiveWindow<CRankWindow>(EWINDOW_ID.RankWindow);
        if (rankWin != null)
        {
            rankWin.CurPage = packet.Page;
            rankWin.PageSize = packet.PageSize;
            if(packet.Page == 0)
            {
                // 자신의 랭킹 정보만 갱신.
                rankWin.SetMyRank(packet.Rank);
            }
        }


		if (packet.RankingNum != 0)
        {
            for (int i = 0; i < packet.RankingNum; ++i)
            {
                PacketDataDef.CHARACTERRANKING info = packetReader.Read<PacketDataDef.CHARACTERRANKING>();
                if(rankWin != null)
                {
                    rankWin.AddRank(info);
                }
            }

            if(rankWin != null)
            {
                rankWin.UpdateRankUI();
            }
        }
        else
        {
            if(rankWin != null)
            {
                rankWin.IsEndPage = true;
            }
        }

        return true;
    }
    #endregion
    #region AnsCharacterIndunRankingList
    /// <summary>
    /// Pages the same way as the general ranking, but the record type depends on RankingType: clear
    /// rankings and battle-score rankings each have their own struct and window method. Any other
    /// type reads nothing, yet UpdateRankUI still runs when records were announced.
    /// </summary>
    public bool AnsCharacterIndunRankingList(Tcp.CBuffer PacketBuff)
    {
        Global.WindowMgr.WaitingWindow.Stop();

        Tcp.CPacketReader packetReader = new Tcp.CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_CHARACTERINDUNRANKINGLIST packet = packetReader.Read<PacketDef.ANS_CHARACTERINDUNRANKINGLIST>();

        if (0 > packet.Header.Rtn)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(packet.Header.Rtn));
            return true;
        }

        CRankWindow rankWin = Global.WindowMgr.GetActiveWindow<CRankWindow>(EWINDOW_ID.RankWindow);
        if (rankWin != null)
        {
            rankWin.CurPage = packet.Page;
            rankWin.PageSize = packet.PageSize;
            if (packet.Page == 0)
            {
                // 자신의 랭킹 정보만 갱신.
                rankWin.SetMyRank(packet.Rank);
            }
        }

        if (packet.RankingNum != 0)
        {
            switch((EINDUNRANKING_TYPE)packet.RankingType)
            {
                case EINDUNRANKING_TYPE.EINDUNRANKING_TYPE_CLAER:
                    for (int i = 0; i < packet.RankingNum; ++i)
                    {
                        PacketDataDef.CHARACTERINDUNCLEARRANKING info = packetReader.Read<PacketDataDef.CHARACTERINDUNCLEARRANKING>();
                        if (rankWin != null)
                        {
                            rankWin.AddRankByIndun(info);
                        }
                    }
                    break;
                case EINDUNRANKING_TYPE.EINDUNRANKING_TYPE_BATTLESCORE:
                    for (int i = 0; i < packet.RankingNum; ++i)
                    {
                        PacketDataDef.CHARACTERBATTLESCORERANKING info = packetReader.Read<PacketDataDef.CHARACTERBATTLESCORERANKING>();
                        if (rankWin != null)
                        {
                            rankWin.AddRankByBattle(info);
                        }
                    }
                    break;
            }            

            if (rankWin != null)
            {
                rankWin.UpdateRankUI();
            }
        }
        else
        {
            if (rankWin != null)
            {
                rankWin.IsEndPage = true;
            }
        }

        return true;
    }
    #endregion
    #region SynResetCharacterRanking
    /// <summary>
    /// Accepts the ranking reset broadcast without reading it or changing any state.
    /// </summary>
    public bool SynResetCharacterRanking(Tcp.CBuffer PacketBuff)
    {
        return true;
    }
    #endregion
}
#endregion
