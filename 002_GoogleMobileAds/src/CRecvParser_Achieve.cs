/*
 * Applies the server's achievement messages to the client: the reward answer, the full list,
 * single progress updates and the daily reset. Each handler wraps the buffer in a CPacketReader,
 * reads a fixed header, then reads the trailing records in the order and count the header gives,
 * so the read order must match the packet layout. Achievement state lives in Global.AchieveMgr,
 * while granted rewards go to the item, money and booty managers. Handlers that finish normally
 * refresh the achievement UI and call ContentsMgr.CheckNoticContents.
 */
using UnityEngine;
using System;
using System.Diagnostics;
using NetWork;
using NetWork.Tcp;

public class CRecvParser_Achieve
{
	/// <summary>
	/// Conditional on UNITY_EDITOR, so calls are dropped from builds without that symbol; the body
	/// is empty, so it does nothing either way.
	/// </summary>
	[Conditional("UNITY_EDITOR")]
	private void DisplayPacket(string MethodName, string Value)
	{	
	}
	
	/// <summary>
	/// Records the rewarded process and applies each granted item, currency and booty. Positive
	/// changes are collected into msgItemBox for a summary box. Every path returns true.
	/// </summary>
	public bool AnsRewardAchieve(CBuffer PacketBuff)
	{
        // The unlock runs before the result check, so the ACHIEVE lock is released on error
        // answers too.
        Global.NetworkMgr.NetUnLock(ENET_LOCK.ACHIEVE);
	    CPacketReader pr = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
	    PacketDef.ANS_REWARDACHIEVE AnsRewardAchieve = pr.Read<PacketDef.ANS_REWARDACHIEVE>();
	    if (AnsRewardAchieve.Header.Rtn < 0)
	    {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(AnsRewardAchieve.Header.Rtn));
            return true;
	    }

        SAchieveDEF? AchieveDef = IGlobal.DataMgr.GetAchieveDef(AnsRewardAchieve.AchieveId);
        SAchieveProcess? NowProcess = IGlobal.DataMgr.GetAchieveProcess(AnsRewardAchieve.ProcessId);

        // If either definition is missing, the handler returns before the reward records are read.
        // None of the granted items, currencies or booty are then applied, and the UI is not
        // refreshed.
        if(null == NowProcess) return true;
        if (null == AchieveDef) return true;

	    PacketDataDef.SYN_ACHIEVE_INFO newData = new PacketDataDef.SYN_ACHIEVE_INFO();
        PacketDataDef.SYN_ACHIEVE_INFO? oldData = Global.AchieveMgr.GetAchieve(AnsRewardAchieve.AchieveId);

        SAchieveProcess? nextProcess = IGlobal.DataMgr.GetAchieveProcess((NowProcess.Value).NextProcessId);
        
        // A notice for the next stage is queued only when stored progress already exceeds the next
        // process's target, e.g. stored 12 against a next target of 10.
        if (nextProcess.HasValue && oldData.HasValue){
            if (oldData.Value.Progress > nextProcess.Value.Progress){
                
                // When PLAYNOTICE is clear but PLAYITEMBOX is set, msgID stays 0 and no notice is
                // added. PLAYNOTICE takes precedence when both bits are set.
                uint msgID = 0;
                if ((AchieveDef.Value.Attrib & (uint)EACHIEVE_ATTRIB.PLAYNOTICE) != 0){
                    msgID = (uint)EMSG_ID.ACHIEVE_INFINITE;
                }else if ((AchieveDef.Value.Attrib & (uint)EACHIEVE_ATTRIB.PLAYITEMBOX) == 0){
                    msgID = (uint)EMSG_ID.ACHIEVE_SINGLE;
                }
                if (msgID != 0){
                    string strNotice = string.Format(IGlobal.DataMgr.GetGameText(AchieveDef.Value.NameId), nextProcess.Value.Progress);
                    Global.NoticeMgr.AddNotic(msgID, strNotice);
                }
            }
        }
        
        // The new record keeps the previously stored progress (0 when none was stored) and only
        // moves ProcessId to the rewarded process.
        newData.AchieveId = AnsRewardAchieve.AchieveId;
	    newData.ProcessId = AnsRewardAchieve.ProcessId;
        if (oldData.HasValue){
	        newData.Progress = oldData.Value.Progress;  
        }

        Global.AchieveMgr.AddAchieveInfo(newData);

        CMsgItemBoxDataMake msgItemBox = new CMsgItemBoxDataMake();

        for (int idx = 0; idx < AnsRewardAchieve.ItemNum; ++idx)
	    {
	        PacketDataDef.ITEM_INFO Item_Info = pr.Read<PacketDataDef.ITEM_INFO>();
	        
	        // If the slot already holds the same item, the delta is the new amount minus the
	        // current count, e.g. 5 arriving onto 3 gives 2. An empty slot gives the full amount
	        // and creates the item. A different item at the slot leaves the delta at 0 and the
	        // slot untouched.
	        short dItemAmount = 0;
            CItem oldItem = Global.ItemMgr.FindItem(Item_Info.Pos);
            if (null != oldItem){
                if (oldItem.m_ItemDefID == Item_Info.ItemId){
                    dItemAmount = (short)(Item_Info.Amount - oldItem.GetItemCount());
                    oldItem.SetItemCount((uint)Item_Info.Amount);
                }
            }
            else{
                dItemAmount = Item_Info.Amount;
                Global.ItemMgr.CreatItem(Item_Info);
            }
            SItemDEF? itemDef = IGlobal.DataMgr.GetItemDef(Item_Info.ItemId);

            if (itemDef.HasValue){
                // The last argument is true only on the final item record. Items with a definition
                // are added to the box even when their delta is 0.
                Global.NoticeMgr.AddMsgNotice_Item(itemDef, (ushort)dItemAmount, Item_Info.Pos, idx == AnsRewardAchieve.ItemNum - 1 ? true : false);
                msgItemBox.Insert(EMSGITEMBOX_TYPE.ITEM, Item_Info.ItemId, dItemAmount);
            }
        }

        for (int idx = 0; idx < AnsRewardAchieve.PointNum; ++idx)
        {
            PacketDataDef.POINT_INFO PointInfo = pr.Read<PacketDataDef.POINT_INFO>();
            // The packet carries an absolute balance, so the delta is the new balance minus the
            // hero's current one, e.g. 100 to 150 gives 50. The balance is always set, but only a
            // gain goes into the box.
            long dPoint = PointInfo.Balance - Global.HERO.Money.GetCurrency((EPOINT_TYPE)PointInfo.Type);
            Global.HERO.Money.SetCurrency((EPOINT_TYPE)PointInfo.Type, PointInfo.Balance);
            if (0 < dPoint)
                msgItemBox.Insert(EMSGITEMBOX_TYPE.POINT, PointInfo.Type, dPoint);
        }

        for (int idx = 0; idx < AnsRewardAchieve.BootyNum; ++idx)
        {
            PacketDataDef.BOOTY_INFO BootyInfo = pr.Read<PacketDataDef.BOOTY_INFO>();
            // The delta is the packet amount minus the held amount, or the full amount when none
            // is held. It is computed before AddBooty stores the new value, and only a gain is
            // boxed and announced.
            short dBootyAmount = 0;
            CBooty booty = Global.BootyMgr.GetBooty(BootyInfo.BootyId);
            if (null != booty){
                dBootyAmount = booty.GetAmount();
            }
            dBootyAmount = (short)(BootyInfo.Amount - dBootyAmount);
            Global.BootyMgr.AddBooty(BootyInfo);

            if (0 < dBootyAmount)
            {
                msgItemBox.Insert(EMSGITEMBOX_TYPE.BOOTY, BootyInfo.BootyId, dBootyAmount);
                Global.NoticeMgr.AddMsgNotice_BootyCollect(BootyInfo.BootyId, (ushort)dBootyAmount, true);
            }
        }

        // The summary box appears only for achievements with PLAYITEMBOX set and at least one
        // boxed entry. Its text formats interface text 734 with the rewarded process's progress
        // target.
        if (0 != (AchieveDef.Value.Attrib & (uint)EACHIEVE_ATTRIB.PLAYITEMBOX) && msgItemBox.Get() != null && msgItemBox.Get().Count > 0){
            CWindow ActiveWindow = Global.WindowMgr.GetActiveWindow<CWindow>(EWINDOW_ID.MAIN);
            string strMsg = string.Format(IGlobal.DataMgr.GetInterFaceText(734), NowProcess.Value.Progress);
            Global.WindowMgr.CreateMsgItemBox(strMsg, ActiveWindow, msgItemBox.Get());
        }
        Global.ItemMgr.UIReset();
        Global.AchieveMgr.UpdateUI(AchieveDef.Value.Attrib, AchieveDef.Value.Id);
        Global.ContentsMgr.CheckNoticContents();
        
        return true;
	}

	/// <summary>
	/// Loads the full achievement list: stores every record, refreshes the UI and alarms, then
	/// passes InitTime to the manager and to the achievement window when it is open. No result code
	/// is checked.
	/// </summary>
	public bool AnsAchieveList(CBuffer PacketBuff)
	{
	    CPacketReader pr = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
	    PacketDef.ANS_ACHIEVELIST AnsAchieveList = pr.Read<PacketDef.ANS_ACHIEVELIST>();

	    for (int idx = 0; idx < AnsAchieveList.AchieveNum; ++idx)
	    {
	        PacketDataDef.SYN_ACHIEVE_INFO Achieve = pr.Read<PacketDataDef.SYN_ACHIEVE_INFO>();
            Global.AchieveMgr.AddAchieveInfo(Achieve);
	    }

	    Global.AchieveMgr.UpdateUI();
        Global.AchieveMgr.UpdateRecvStanbyProcessAlarm();
        Global.AchieveMgr.SetAchieveInfo(AnsAchieveList.InitTime);
        CAchieveWindow window = Global.WindowMgr.GetActiveWindow<CAchieveWindow>(EWINDOW_ID.AchieveWindow);
        if (null != window && window.IsActive())
        {
            window.SetDailyAchieveInitTime(AnsAchieveList.InitTime);
        }
        Global.ContentsMgr.CheckNoticContents();
        return true;
	}
	
	/// <summary>
	/// Handles a single progress update. Before storing the record, it queues a notice alarm when
	/// the update reaches the target of the stage after the stored one.
	/// </summary>
	public bool SynAchieveInfo(CBuffer PacketBuff)
	{
        CPacketReader pr = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.SYN_ACHIEVEINFO SynAchieveInfo = pr.Read<PacketDef.SYN_ACHIEVEINFO>();

        SAchieveDEF? AchieveDef = IGlobal.DataMgr.GetAchieveDef(SynAchieveInfo.AchieveInfo.AchieveId);
        SAchieveProcess? NextProcess = null;
        if (!AchieveDef.HasValue)
            return true;

        // ProcessId 0 targets the achievement's first process. Otherwise the target is the process
        // after the stored one, or the stored one itself when its NextProcessId is 0.
        if (SynAchieveInfo.AchieveInfo.ProcessId == 0){
            NextProcess = IGlobal.DataMgr.GetAchieveProcess(AchieveDef.Value.ProcessId);
        }else{
            NextProcess = IGlobal.DataMgr.GetAchieveProcess(SynAchieveInfo.AchieveInfo.ProcessId);
            if (NextProcess.Value.NextProcessId != 0){
                NextProcess = IGlobal.DataMgr.GetAchieveProcess(NextProcess.Value.NextProcessId);
            }
        }
        if (null == NextProcess)
            return true;

        PacketDataDef.SYN_ACHIEVE_INFO? oldAchieve = Global.AchieveMgr.GetAchieve(SynAchieveInfo.AchieveInfo.AchieveId); 
        
        if (oldAchieve.HasValue){
            // KILLMONSTER uses >=, so an update that jumps past the target still counts; other
            // types must equal it exactly. With a stored record the alarm fires only on crossing:
            // target 10, old 8, new 12 raises it for KILLMONSTER but not for other types.
            if (AchieveDef.Value.Type == (byte)EACHIEVETYPE.KILLMONSTER){
                if (SynAchieveInfo.AchieveInfo.Progress >= NextProcess.Value.Progress){
                    if (oldAchieve.Value.Progress < NextProcess.Value.Progress){
                        Global.AchieveMgr.AddNoticeAlarm(AchieveDef, NextProcess, SynAchieveInfo.AchieveInfo.Progress);
                    }
                }
            }else{
                if (SynAchieveInfo.AchieveInfo.Progress == NextProcess.Value.Progress){
                    if (oldAchieve.Value.Progress < NextProcess.Value.Progress){
                        Global.AchieveMgr.AddNoticeAlarm(AchieveDef, NextProcess, SynAchieveInfo.AchieveInfo.Progress);
                    }
                }
            }
        }else{
            // Without a stored record there is no earlier progress to compare. The alarm is raised
            // on the target test alone and without the progress argument.
            if (AchieveDef.Value.Type == (byte)EACHIEVETYPE.KILLMONSTER){
                if (SynAchieveInfo.AchieveInfo.Progress >= NextProcess.Value.Progress){
                    Global.AchieveMgr.AddNoticeAlarm(AchieveDef, NextProcess);
                }
            }else{
                if (SynAchieveInfo.AchieveInfo.Progress == NextProcess.Value.Progress){
                    Global.AchieveMgr.AddNoticeAlarm(AchieveDef, NextProcess);
                }
            }
        }
        // Stored only after the comparison, since the checks above read the previous progress
        // through GetAchieve.
        Global.AchieveMgr.AddAchieveInfo(SynAchieveInfo.AchieveInfo);
        Global.AchieveMgr.UpdateUI(AchieveDef.Value.Attrib, AchieveDef.Value.Id);
        Global.ContentsMgr.CheckNoticContents();
        
        return true;
	}

    /// <summary>
    /// Handles the daily reset: shows interface text 4419 as a popup and clears daily achievements.
    /// It then refreshes the UI and passes the new InitTime on, as AnsAchieveList does.
    /// </summary>
    public bool SynAchieveInit(CBuffer PacketBuff)
    {
        CPacketReader pr = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.SYN_ACHIEVEINIT SynAchieveInit = pr.Read<PacketDef.SYN_ACHIEVEINIT>();
        Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(4419));
        Global.AchieveMgr.ClearDailyAchieve();
        Global.AchieveMgr.UpdateUI();
        Global.AchieveMgr.SetAchieveInfo(SynAchieveInit.InitTime);
        CAchieveWindow window = Global.WindowMgr.GetActiveWindow<CAchieveWindow>(EWINDOW_ID.AchieveWindow);
        if (null != window && window.IsActive())
        {
            window.SetDailyAchieveInitTime(SynAchieveInit.InitTime);
        }
        Global.ContentsMgr.CheckNoticContents();
        return true;
    }
}
