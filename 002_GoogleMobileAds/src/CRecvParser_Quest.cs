/*
 * Handlers for quest packets that read header structs and any counted quest records, pass the data
 * to the quest manager, and then refresh guide, NPC window, contents-limit and territory state.
 * Most replies first release the ENET_LOCK.QUEST lock and stop the waiting window, and a negative
 * result code ends the handler, usually with an error popup.
 */
using UnityEngine;
using NetWork.Tcp;
using PacketDef;
using PacketDataDef;

public class CRecvParser_Quest
{
#region public logic

	public CRecvParser_Quest()
    {

	}

    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    void DisplayPacket(string MethodName, string Value)
    {
    }

#endregion

#region Receive Packet Function

	public bool AnsQuestList(CBuffer PacketBuff)
    {
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_QUESTLIST ansQuestList = reader.Read<ANS_QUESTLIST>();

		// Each page's quests are passed to the quest manager one by one as they are read.
		for (int i = 0; i < ansQuestList.QuestNum; ++i)
        {
			SYN_QUEST_INFO questInfo = reader.Read<SYN_QUEST_INFO>();
            Global.QuestMgr.AnsQuestList(questInfo);
        }

		// A page shorter than PageSize is treated as the last one; e.g. with PageSize 20 and 45
		// quests, pages of 20, 20 and 5 arrive and only the 5-entry page runs the sort, processing
		// and follow-up checks.
		if (ansQuestList.QuestNum < ansQuestList.PageSize)
        {
            Global.QuestMgr.SortQuestList();
            Global.QuestMgr.ProcessQuestList();		
            Global.QuestMgr.AutoQuestReq();          
            Global.ContentsMgr.CheckContentsLimit(false);
			if(Global.GameMgr.m_GuideData != null)
			{
				if(Global.QuestMgr.GetQuestCount() > 0)
				{
					CGuideWindow GuideBoard = Global.WindowMgr.GetDynamicWindow<CGuideWindow>(EWINDOW_ID.GuideWindow);
					GuideBoard.CheckEndGuideLevel();
				}
			}

            if(Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.NEW_TERRITORY))
            {
                // The territory upgrade check runs only when the NEW_TERRITORY contents are
                // active.
                Global.TerritoryMgr.CheckUpgradeNew(true);
            }
        }
        return true;
    }

	public bool SynQuestInfo(CBuffer PacketBuff)
    {
        // The lock and waiting window are released before the packet is read, on every path.
        Global.NetworkMgr.NetUnLock(ENET_LOCK.QUEST);

        Global.WindowMgr.WaitingWindow.Stop(0);        
        
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_QUESTINFO synQuestInfo = reader.Read<SYN_QUESTINFO>();
        
		Global.QuestMgr.SynQuestInfo(synQuestInfo);
        Global.ContentsMgr.CheckContentsLimit(true);
        
		return true;
	}

	public bool AnsAddQuest(CBuffer PacketBuff)
    {
		Global.NetworkMgr.NetUnLock(ENET_LOCK.QUEST);

        Global.WindowMgr.WaitingWindow.Stop(0);  
		
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_ADDQUEST ansAddQuest = reader.Read<ANS_ADDQUEST>();
		
		if (ansAddQuest.Header.Rtn < 0)
        {
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(ansAddQuest.Header.Rtn));
			return true;
		}
        
        Global.QuestMgr.AnsAddQuest(ansAddQuest);		

		CNpcWindow NpcBoard = Global.WindowMgr.GetActiveWindow<CNpcWindow>(EWINDOW_ID.NpcWindow);
		if(NpcBoard != null)
		{
			if(NpcBoard.IsActive() == true)
				NpcBoard.ClearQuest();
		}
		
		if(Global.GameMgr.m_GuideData != null)
		{
			CGuideWindow GuideBoard = Global.WindowMgr.GetDynamicWindow<CGuideWindow>(EWINDOW_ID.GuideWindow);
			GuideBoard.UpdateState();
			// The guide is updated and checked against the newly added quest id only while guide
			// data exists.
			GuideBoard.CheckStartGuide(ansAddQuest.QuestInfo.QuestId);
		}
        Global.CashShopMgr.ReqCashShopEvent();
		// The sound id is passed as given.
		IGlobal.SoundAction.PlaySFX (9018);
        Global.ContentsMgr.CheckContentsLimit(true);
        return true;
    }

	public bool AnsQuestReward(CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.QUEST);

        Global.WindowMgr.WaitingWindow.Stop(0);

		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_QUESTREWARD ansQuestReward = reader.Read<ANS_QUESTREWARD>();

		if (ansQuestReward.Header.Rtn < 0)
        {
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(ansQuestReward.Header.Rtn));
			return true;
		}

		// Apart from releasing the lock and waiting window, a successful reward reply does nothing
		// here.
		return true;
	}

	public bool AnsClearDailyQuest(CBuffer PacketBuff)
    {
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_CLEARDAILYQUEST ansClearDailyQuest = reader.Read<ANS_CLEARDAILYQUEST>();

		if (ansClearDailyQuest.Header.Rtn < 0)
        {
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(ansClearDailyQuest.Header.Rtn));
			return true;
		}

        // The daily-quest clear is applied only for a non-negative result, by the type carried in
        // the reply.
        Global.QuestMgr.ClearDailyQuest(ansClearDailyQuest.Type);
		
		return true;
	}

	//퀘스트 진행중 실패시 사용(자동이동 실패시 사용)
	public bool AnsQuestProcess(CBuffer PacketBuff)
    {
		Global.NetworkMgr.NetUnLock(ENET_LOCK.QUEST);

		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_QUESTPROCESS ansQuestProcess = reader.Read<ANS_QUESTPROCESS>();

		if (ansQuestProcess.Header.Rtn < 0)
        {
			// On failure the hero's auto quest is cleared and the quest's position reset; a
			// successful reply changes nothing beyond the lock.
			Global.HERO.AutoManager.ClearAutoQuest();
			Global.QuestMgr.QuestPosReset(ansQuestProcess.QuestId);
		}
		return true;
	}

#endregion
}
