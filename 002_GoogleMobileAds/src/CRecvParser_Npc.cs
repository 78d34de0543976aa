/*
 * Handlers for NPC-related server packets, each building a CPacketReader over the received
 * CBuffer, reading the fixed header struct first and then any trailing records the header counts,
 * in wire order. Spawn and despawn syncs add or remove NPC objects in ObjectMgr. Every reply
 * handler first releases the ENET_LOCK.NPC network lock, then stops on a negative result code with
 * an error popup, otherwise updating hero currency, booty state and the NPC, store and menu
 * windows. Every handler returns true, including on error replies.
 */
using UnityEngine;
using System.Collections.Generic;
using NetWork.Tcp;
using PacketDef;
using PacketDataDef;

public class CRecvParser_Npc
{

#region public logic

	public CRecvParser_Npc()
    {

	}

    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    void DisplayPacket(string MethodName, string Value)
    {
    }

#endregion

#region Receive Packet Function

    public bool SynNpcIn(CBuffer PacketBuff)
    {
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_NPCIN SynNpcIn = reader.Read<SYN_NPCIN>();

        // The NPC object is built straight from the NpcInfo carried in the sync; nothing else in
        // the packet is used.
        Global.ObjectMgr.Net_CreateNpc(SynNpcIn.NpcInfo);

        return true;
    }

    public bool SynMoveNpc(CBuffer PacketBuff)
    {
        return true;
    }

    public bool SynNpcOut(CBuffer PacketBuff)
    {
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_NPCOUT SynNpcOut = reader.Read<SYN_NPCOUT>();

		// The minimap entry and the hero's target are cleared by id before the object is removed
		// from ObjectMgr, so both are handled on the same id the deletion uses.
		if(Global.MiniMap != null)
		{
			Global.MiniMap.RemoveUnit(EOBJECT_TYPE.NPC, SynNpcOut.Id);
		}
		
		if (Global.HERO != null) {
			Global.HERO.CheckTarget (SynNpcOut.Id);
		}
		
		Global.ObjectMgr.DeleteObject(EOBJECT_TYPE.NPC, SynNpcOut.Id);
		
		return true;
    }

	/// <summary>
	/// NPC와의 대화
	/// </summary>
	/// <param name="PacketBuff"></param>
	/// <returns></returns>
    public bool AnsNpcTalk(CBuffer PacketBuff)
    {
        // --Lock 추가
        Global.WindowMgr.WaitingWindow.Stop(0);
        // Unlocking and stopping the waiting window happen before the result is read, so an error
        // reply releases the NPC lock just as a successful one does.
        Global.NetworkMgr.NetUnLock(ENET_LOCK.NPC);

        CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        ANS_NPCTALK ansNpcTalk = reader.Read<ANS_NPCTALK>();

		if (ansNpcTalk.Header.Rtn < 0)
        {
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(ansNpcTalk.Header.Rtn));
			return true;
		}
		
		// If the NPC is no longer known locally (for example already despawned), a successful
		// reply shows nothing.
		CNpc Npc = Global.ObjectMgr.GetObject(EOBJECT_TYPE.NPC, ansNpcTalk.NpcId) as CNpc;
        if(Npc != null)
        {
			// 대화창 보여주기
			// 몇몇 UI창은 강제로 닫아준다
			// 맵
			CMapWindow mapWindow = Global.WindowMgr.GetActiveWindow<CMapWindow>(EWINDOW_ID.MapWindow);
			// The map window is closed only while it is showing the minimap; other map states are
			// left alone.
			if(mapWindow != null && mapWindow.IsActiveMiniMap() == true)
				mapWindow.Close();
			
			CHeroMenuWindow heroMenuWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
			if(heroMenuWindow != null && heroMenuWindow.IsActive() == true)
			{
				heroMenuWindow.SetActiveWindow(false);
			}
			
			if(Global.GameMgr.m_GuideData != null)
			{
				Global.WindowMgr.HideWindow(EWINDOW_ID.GuideWindow);
			}
			
            // The function list comes from the NPC's static definition, not from the packet; a
            // null list means neither a portal move nor the NPC window happens.
            List<SNpcFunc> funcList = IGlobal.DataMgr.GetNpcFuncList(Npc.m_NpcDef.Value.FuncListId);
            if (funcList != null)
            {
				//포탈일때는 포탈이동하자.
				if(funcList.Count == 1)
				{
					// Only an NPC whose single function is PORTAL moves the hero directly; an NPC
					// with two or more functions, even if one is a portal, goes through the NPC
					// window.
					if(funcList[0].FuncId == (ushort)ENPC_FUNC.PORTAL)
					{										
						// sel stays 0 when no portal list is found, so the move request below is
						// still sent with index 0 and no level check is made.
						ushort sel = 0;
						List<SNpcPortal> NpcPortalList = IGlobal.DataMgr.GetNpcPortal(funcList[0].ListId);
						if(NpcPortalList != null)
						{
							//우선 여러개중 랜덤이동으로 처리하자.
							sel = (ushort)Random.Range(0, NpcPortalList.Count);
							SNpcPortal PortalDef = NpcPortalList[sel];

                            SFieldDEF? fieldDef = IGlobal.DataMgr.GetFieldDef(PortalDef.FieldId);
                            if(fieldDef.HasValue)
                            {
                                // A LevMin or LevMax of 0 means no bound on that side; e.g. LevMin
                                // 30 with the hero at level 25 stops the hero, shows interface
                                // text 365 formatted with 30, and sends no move request.
                                if(0 != fieldDef.Value.LevMin)
                                {
                                    if (Global.HERO.ObjectInfo.m_Lev < fieldDef.Value.LevMin)
                                    {
                                        Global.HERO.MoveStop();
                                        Global.NoticeMgr.AddPopUpNotice(string.Format(IGlobal.DataMgr.GetInterFaceText(365), fieldDef.Value.LevMin));  
                                        return true;
                                    }
                                }

                                if(0 != fieldDef.Value.LevMax)
                                {
                                    if (Global.HERO.ObjectInfo.m_Lev > fieldDef.Value.LevMax)
                                    {
                                        Global.HERO.MoveStop();
                                        Global.NoticeMgr.AddPopUpNotice(string.Format(IGlobal.DataMgr.GetInterFaceText(366), fieldDef.Value.LevMax));
                                        return true;
                                    }
                                }
                            }
						}
						
						// 맵이동
                        if (false == Global.HERO.ObjectState.IsMapchange)
                        {
                            // The flag is set before the request so a second portal talk during
                            // the same map change skips the move; it is not cleared here.
                            Global.HERO.ObjectState.IsMapchange = true;
                            if (Global.HERO.ObjectState.IsAutoHunting)
                            {
                                // FixedAuto is set before auto hunting stops, on the hero object
                                // that persists through the move.
                                Global.HERO.FixedAuto = true;
                                Global.HERO.AutoManager.StopAutoHunting();
                            }
                            // sel tells the server which portal entry of this NPC was chosen; if a
                            // map change is already flagged the method still returns true without
                            // sending anything.
                            Global.NetworkMgr.ReqMoveMap(Npc.GetId(), sel); // --포탈 이동으로 이전맵이동중 다시 포탈이동하면 씬이동 처리 꼬임. 맵이동 중 블럭

                            return true;
                        }
                        return true;
					}					
				}                
				
                // The NPC window is fetched with GetDynamicWindow and, when found, filled with the
                // NPC and its function list before being activated.
                CNpcWindow NpcBoard = Global.WindowMgr.GetDynamicWindow<CNpcWindow>(EWINDOW_ID.NpcWindow);
                if (NpcBoard != null)
                {
					NpcBoard.SetNpc(Npc, funcList);
					if(NpcBoard.IsActive() == false)
						NpcBoard.SetActiveWindow(true);
					
					// The talk reply passes its own result code as the second SetFriendShip
					// argument, whereas the friendship reply passes 1 and the gift reply passes
					// -1.
					NpcBoard.SetFriendShip(ansNpcTalk.FriendshipInfo.Friendship, ansNpcTalk.Header.Rtn, ansNpcTalk.NpcId);
					NpcBoard.SetCashCount(ansNpcTalk.FriendshipInfo.Count);

                }
            }
			

        }
        return true;
    }

	/// <summary>
	/// NPC 우호도
	/// </summary>
	/// <param name="PacketBuff"></param>
	/// <returns></returns>
    public bool AnsNpcFriendship(CBuffer PacketBuff)
    {
        // No waiting window is stopped here, unlike AnsNpcTalk; only the NPC lock is released.
        Global.NetworkMgr.NetUnLock(ENET_LOCK.NPC);

		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_NPCFRIENDSHIP ansNpcFriendship = reader.Read<ANS_NPCFRIENDSHIP>();

		if (ansNpcFriendship.Header.Rtn < 0)
        {
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(ansNpcFriendship.Header.Rtn));
			return true;
		}

        // Friendship data is applied only to an NPC window that exists and is active; otherwise
        // the reply changes nothing on screen.
        CNpcWindow NpcBoard = Global.WindowMgr.GetActiveWindow<CNpcWindow>(EWINDOW_ID.NpcWindow);
        if (null != NpcBoard)
        {
            if (NpcBoard.IsActive())
            {
                NpcBoard.SetFriendShipChange(false, ansNpcFriendship.FriendshipInfo.Friendship);
                NpcBoard.SetFriendShip(ansNpcFriendship.FriendshipInfo.Friendship, 1, ansNpcFriendship.NpcId);
                NpcBoard.SetCashCount(ansNpcFriendship.FriendshipInfo.Count);
                NpcBoard.SetCommAnser(false);
            }
        }
		return true;
	}

	/// <summary>
	/// NPC 우호도 선물
	/// </summary>
	/// <param name="PacketBuff"></param>
	/// <returns></returns>
	public bool AnsNpcFriendshipGift(CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.NPC);

		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_NPCFRIENDSHIPGIFT ansNpcFriendshipGift = reader.Read<ANS_NPCFRIENDSHIPGIFT>();

		// On failure the open NPC window's timer is reset before the error popup, so the window
		// can be used again after a rejected gift.
		if (ansNpcFriendshipGift.Header.Rtn < 0)
        {
            CNpcWindow Window = Global.WindowMgr.GetActiveWindow<CNpcWindow>(EWINDOW_ID.NpcWindow);
            if (Window != null)
            {
                Window.ResetTimer(true);
            }
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(ansNpcFriendshipGift.Header.Rtn));
			return true;
		}
		
		// The record after the header depends on GiftType: POINT is followed by a POINT_INFO and
		// BOOTY by a BOOTY_INFO; any other type reads nothing more.
		EPROPERTY_TYPE eType = (EPROPERTY_TYPE)ansNpcFriendshipGift.GiftType;
		switch (eType)
        {
			case EPROPERTY_TYPE.POINT:
			{
				POINT_INFO PointInfo = reader.Read<POINT_INFO>();
				Global.HERO.Money.SetCurrency((EPOINT_TYPE)PointInfo.Type, PointInfo.Balance, 0f);
			}break;

			case EPROPERTY_TYPE.BOOTY:
			{
				BOOTY_INFO BootyInfo = reader.Read<BOOTY_INFO>();
				// A BootyId of 0 is not applied to the booty manager.
				if (0 < BootyInfo.BootyId)
				{
					Global.BootyMgr.UpdateBooty(BootyInfo);
				}
			}break;
		}
		
		CNpcWindow NpcBoard = Global.WindowMgr.GetActiveWindow<CNpcWindow>(EWINDOW_ID.NpcWindow);
		if (null != NpcBoard)
		{
			if (NpcBoard.IsActive()) 
			{
				NpcBoard.SetFriendShipChange(false, ansNpcFriendshipGift.FriendshipInfo.Friendship);
				NpcBoard.SetFriendShip(ansNpcFriendshipGift.FriendshipInfo.Friendship, -1, ansNpcFriendshipGift.NpcId);					
				NpcBoard.SetCashCount(ansNpcFriendshipGift.FriendshipInfo.Count);
				NpcBoard.SetCommAnser(true);
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// 아스트라 보상 완료
	/// </summary>
	/// <param name="PacketBuff"></param>
	/// <returns></returns>
	public bool AnsNpcFriendshipReward(CBuffer PacketBuff)
    {
		Global.NetworkMgr.NetUnLock(ENET_LOCK.NPC);

		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_NPCFRIENDSHIPREWARD ansNpcFriendShipReward = reader.Read<ANS_NPCFRIENDSHIPREWARD>();

		if (ansNpcFriendShipReward.Header.Rtn < 0)
        {
            CNpcWindow Window = Global.WindowMgr.GetActiveWindow<CNpcWindow>(EWINDOW_ID.NpcWindow);
            if (Window != null)
            {
                Window.ResetTimer(true);
            }
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(ansNpcFriendShipReward.Header.Rtn));
			return true;
		}
		
		// Point records precede booty records in the packet, so they must be read first and
		// exactly PointNum of them.
		if (0 < ansNpcFriendShipReward.PointNum)
		{
			for (int i = 0; i < ansNpcFriendShipReward.PointNum; ++i)
			{
				POINT_INFO PointInfo = reader.Read<POINT_INFO>();
				Global.HERO.Money.SetCurrency((EPOINT_TYPE)PointInfo.Type, PointInfo.Balance, 0f);
			}
		}
		
		if (0 < ansNpcFriendShipReward.BootyNum)
		{
			//전체 경험치와 레벨은 같다.  지급된 경험치와 보상받은 경험치를 비교해서 차액만큼의 경험치를 보여주자.
			ushort		ShowBootyId		= 0;
			short		ShowBootyExp	= 0;
			
			// Each booty's gain is the new Exp minus the stored exp plus the table exp of every
			// level crossed; e.g. stored level 2 with 30 exp, new level 3 with 10 exp, table exp
			// 100 for level 2: 10 - 30 + 100 = 80, and with a def Exp of 20 the count shown is 4.
			for (uint i = 0; i < ansNpcFriendShipReward.BootyNum; ++i)
			{
				BOOTY_INFO Info = reader.Read<BOOTY_INFO>();
				SBootyDEF? BootyDef = IGlobal.DataMgr.GetBootyDef(Info.BootyId);
				if(false == BootyDef.HasValue)
				{
					// A booty without a definition is skipped entirely: it is neither added nor
					// counted, though its record has already been read so later records stay
					// aligned.
					continue;
				}
				
				short	sShowExpCount	= 0;			//얻은 경험치를 갯수로 표현
				short	sGetExp			= (short)Info.Exp;
				CBooty	booty			= Global.BootyMgr.GetBooty(Info.BootyId);

				if (null != booty)
				{
					sGetExp -= (short)booty.GetExp();
					for (byte Lv = booty.GetLevel(); Lv < Info.Lev; ++Lv)
					{
						SBootyExp? BootyExp	= IGlobal.DataMgr.GetBootyExpTable(BootyDef.Value.ExpTableId, Lv);
						if(BootyExp.HasValue)
						{
							sGetExp += (short)BootyExp.Value.Exp;
						}
					}
				}
				else
				{
					// For a booty not held before, the crossed levels are summed from level 0 up
					// to the new level minus one.
					for (byte Lv = 0; Lv < Info.Lev; ++Lv)
					{
						SBootyExp? BootyExp	= IGlobal.DataMgr.GetBootyExpTable(BootyDef.Value.ExpTableId, Lv);
						if(BootyExp.HasValue)
						{
							sGetExp += (short)BootyExp.Value.Exp;
						}
					}
				}			
			
				// Integer division truncates, so a gain of 80 with a def Exp of 30 shows 2.
				sShowExpCount = (short)(sGetExp/(short)BootyDef.Value.Exp);
				// AddBooty runs only after the gain has been taken from the stored booty's earlier
				// level and exp.
				Global.BootyMgr.AddBooty(Info);
				
				if(0 < sShowExpCount)
				{
					Global.NoticeMgr.AddMsgNotice_BootyCollect(Info.BootyId, (ushort)sShowExpCount, true);
				}
				
				// ShowBootyId starts at 0, so the first booty that passes the definition check is
				// the one passed to SetRecvAstraEffect, along with its count.
				if(0 >= ShowBootyId)
				{
					ShowBootyId		= Info.BootyId;
					ShowBootyExp	= (short)sShowExpCount;
				}
			}
			
			Global.BootyMgr.UpdateAstraUpgradeAlarm();

            // The window update and alarm refresh are inside the BootyNum check, so a reward with
            // only points leaves the NPC window untouched.
            CNpcWindow NpcBoard = Global.WindowMgr.GetActiveWindow<CNpcWindow>(EWINDOW_ID.NpcWindow);
            if(null != NpcBoard)
            {
                if (NpcBoard.IsActive())
                {
                    NpcBoard.SetFriendShip(ansNpcFriendShipReward.Friendship, 1, ansNpcFriendShipReward.NpcId);
                    NpcBoard.SetRecvAstraEffect(ShowBootyId, ShowBootyExp);
                }
            }
		}
		return true;
	}
	
	/// <summary>
	/// 아스트라 상인 판매 목록
	/// </summary>
	/// <param name="PacketBuff"></param>
	/// <returns></returns>
	public bool AnsNpcShopItemList(CBuffer PacketBuff)
    {
       
        Global.NetworkMgr.NetUnLock(ENET_LOCK.NPC);
        
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_NPCSHOPITEMLIST ansNpcShopItemList = reader.Read<ANS_NPCSHOPITEMLIST>();

		if (ansNpcShopItemList.Header.Rtn < 0)
        {
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(ansNpcShopItemList.Header.Rtn));
			return true;
		}

            
        // The NPC window is hidden before the hero menu opens its store view.
        Global.WindowMgr.HideWindow(EWINDOW_ID.NpcWindow);        

        #region 캐릭터 창 열기
        CHeroMenuWindow heroMenu = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
        if (heroMenu != null)
        {
            if (heroMenu.IsActive() == false)
                heroMenu.SetActiveWindow(true);

            // OnShowStore runs before the store lookup below, so the store window is expected to
            // be active by then for the item list to be applied.
            heroMenu.OnShowStore(ENPCSTORE_TYPE.ASTRA);

            #region 상점 정보 갱신
            CNpcStoreWindow store = Global.WindowMgr.GetActiveWindow<CNpcStoreWindow>(EWINDOW_ID.NpcStoreWindow);
            if (store != null)
            {
                if (store.IsActive() == true)
                {
                    // SetBuyInfo gets true only when the result code equals
                    // FAIL__NPC_GREETING_FIRST, and false for every other non-negative result.
                    if (ansNpcShopItemList.Header.Rtn == (int)ENETWORK_SUCCESS.FAIL__NPC_GREETING_FIRST)
                    {
                        store.SetBuyInfo(true);
                    }
                    else
                    {
                        store.SetBuyInfo(false);
                    }

                    // The SHOPITEM_INFO records are read only when the store window is active;
                    // otherwise they are left unread.
                    for (int i = 0; i < ansNpcShopItemList.ShopItemNum; ++i)
                    {
                        SHOPITEM_INFO ShopItemInfo = reader.Read<SHOPITEM_INFO>();
                        store.AddBuyItem(ansNpcShopItemList.NpcId, ShopItemInfo, ansNpcShopItemList.FuncId);
                    }
                    // The grid is refreshed once after all items are added, not per item.
                    store.UpdateGridCellData();
                }
            } 
            #endregion
        } 
        #endregion
        
		return true;
	}
	
#endregion
}
