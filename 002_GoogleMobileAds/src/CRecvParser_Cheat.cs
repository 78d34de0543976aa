using NetWork.Tcp;
using UnityEngine;
using PacketDef;
using PacketDataDef;

/// <summary>
/// Handles replies to game-master test commands. Most handlers only return true and read nothing
/// from the packet.
/// </summary>
public class CRecvParser_Cheat
{
	public CRecvParser_Cheat()
	{
		
	}
	
	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	void	DisplayPacket( string MethodName, string Value )
	{
	}
	
	//차트 : 맵이동
	//규칙 : 맵이동
	public bool	AnsCheatMoveMap( CBuffer PacketBuff )
	{
		CPacketReader				Reader			= new CPacketReader( PacketBuff.Buff, PacketBuff.BuffSize );
		ANS_CHEAT_MOVEMAP				ansData			= Reader.Read< ANS_CHEAT_MOVEMAP >();

		// On failure the waiting window is closed, the error is shown as a popup, and the hero's
		// map-change flag is cleared so the hero is not left waiting on a move that will not come.
		// On success nothing is done here.
		if(ansData.Header.Rtn < 0)
		{
			Global.WindowMgr.WaitingWindow.Stop(0);
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(ansData.Header.Rtn));

			// 실패시 상태 강제 변경..
			Global.HERO.ObjectState.IsMapchange = false;
		}

		return true;
	}
			
	//차트 : 포인트 추가
	//규칙 : 포인트 추가
	public bool	AnsCheatAddPoint( CBuffer PacketBuff )
	{

		return true;
	}
		
	//차트 : 아이템 추가
	//규칙 : 아이템 추가
	public bool	AnsCheatAddItem( CBuffer PacketBuff )
	{

		return true;
	}
		
	//차트 : 베빠추가
	//규칙 : 베빠추가
	public bool	AnsCheatAddBooty( CBuffer PacketBuff )
	{

		return true;
	}
		
	//차트 : 몬스터 눈앞에 집합
	//규칙 : 몬스터 눈앞에 집합
	public bool	AnsCheatRecallMonster( CBuffer PacketBuff )
	{

		return true;
	}
		
	//차트 : 레벨
	//규칙 : 레벨
	public bool	AnsCheatLevelUp( CBuffer PacketBuff )
	{

		return true;
	}
		
	//차트 : 경험치 획득
	//규칙 : 경험치 획득
	public bool	AnsCheatAddExp( CBuffer PacketBuff )
	{

		return true;
	}
	
	//차트 : 경험치 휴식경험치 수치 변경
	//규칙 : 경험치 휴식경험치 수치 변경
	public bool	AnsCheatSetRestExp( CBuffer PacketBuff )
	{
		CPacketReader				Reader			= new CPacketReader( PacketBuff.Buff, PacketBuff.BuffSize );
		ANS_CHEAT_SETRESTEXP				ansData			= Reader.Read< ANS_CHEAT_SETRESTEXP >();

		// A failed reply is ignored silently, with no popup, unlike the other handlers.
		if(ansData.Header.Rtn < 0)
			return true;
		
		Global.RestExpMgr.SetRestExp(ansData.RestExp, ansData.RestExpRate);
		// The rest-experience screen is refreshed only when IsWillRecv allows it, using the values
		// just stored by SetRestExp.
		if(Global.RestExpMgr.IsWillRecv())
			Global.RestExpMgr.ShowRestExpUI(ERESTEXP_UI_STATE.NONE, Global.RestExpMgr.GetRestExp(), Global.RestExpMgr.GetRestExpRate());

		return true;
	}
		
	//차트 : 몬스터 때리기
	//규칙 : 몬스터 때리기
	public bool	AnsCheatDamageMonsterHp( CBuffer PacketBuff )
	{

		return true;
	}
		
	//차트 : 몬스터 죽이기
	//규칙 : 몬스터 죽이기
	public bool	AnsCheatKillMonster( CBuffer PacketBuff )
	{

		return true;
	}
		
	//차트 : 아이템 강화
	//규칙 : 아이템 강화
	public bool	AnsCheatEnhanceItem( CBuffer PacketBuff )
	{

		return true;
	}
		
	//차트 : 아이템 연금
	//규칙 : 아이템 연금
	public bool	AnsCheatReforgeItem( CBuffer PacketBuff )
	{

		return true;
	}
		
	//차트 : 인벤 비우기
	//규칙 : 인벤 비우기
	public bool	AnsCheatClearInven( CBuffer PacketBuff )
	{

		return true;
	}
		
	//차트 : 업적 초기화
	//규칙 : 업적 초기화
	public bool	AnsCheatInitAchieve( CBuffer PacketBuff )
	{

		return true;
	}
		
	//차트 : 퀘스트 초기화
	//규칙 : 퀘스트 초기화
	public bool	AnsCheatClearQuest( CBuffer PacketBuff )
	{

		return true;
	}
		
	//차트 : 퀘스트 리셋
	//규칙 : 퀘스트 리셋
	public bool	AnsCheatResetQuest( CBuffer PacketBuff )
	{

		return true;
	}
		
	//차트 : 모든 퀘스트 완료
	//규칙 : 모든 퀘스트 완료
	public bool	AnsCheatClearAllQuest( CBuffer PacketBuff )
	{

		return true;
	}
		
	//차트 : 레벨업
	//규칙 : 레벨업
	public bool	AnsCheatWingGrowUp( CBuffer PacketBuff )
	{

		return true;
	}
		
	//차트 : 영지 시간경과
	//규칙 : 영지 시간경과
	public bool	AnsCheatTerritoryReduceTime( CBuffer PacketBuff )
	{
		// The territory network lock is released before the packet is read, so it is lifted on
		// every path, including an error reply and each lookup failure below.
		Global.NetworkMgr.NetUnLock( ENET_LOCK.TERRITORY );
		
		CPacketReader				Reader			= new CPacketReader( PacketBuff.Buff, PacketBuff.BuffSize );
		ANS_CHEAT_TERRITORYREDUCETIME				AnsData			= Reader.Read< ANS_CHEAT_TERRITORYREDUCETIME >();
		
		// The waiting window is closed on every path, before the return code is checked.
		Global.WindowMgr.WaitingWindow.Stop(0);
		
		if( AnsData.Header.Rtn < 0 )
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(AnsData.Header.Rtn));
			return true; 
		}
		
		// The territory, its definition and its reward list must all resolve. If any lookup fails,
		// an error is logged and the timer is not started.
		CHARACTER_TERRITORY? consign = Global.TerritoryMgr.Get( AnsData.Id );

		if( consign == null )
		{
			Debug.LogError( "consign == null" );
			return true;
		}

		STerritoryDef? TerritoryData = IGlobal.DataMgr.GetTerritoryList( consign.Value.Type , consign.Value.Grade );
			
		if( TerritoryData == null )
		{
			Debug.LogError( "TerritoryData == null" );
			return true;
		}

		STerritoryRewardList? RewardData = IGlobal.DataMgr.GetTerritoryRewardList( TerritoryData.Value.RewardListId );
			
		if( RewardData == null )
		{
			Debug.LogError( "RewardData == null" );
			return true;
		}
		
		// The timer is restarted with the server's duration, and the territory screen is updated
		// only when that window is active.
		Global.TerritoryMgr.Start( AnsData.Id , AnsData.DurationTime ); 
		
		CTerritoryWindow Window = Global.WindowMgr.GetActiveWindow< CTerritoryWindow >( EWINDOW_ID.TerritoryWindow );
		if(Window != null)
		{
			Window.UpdateCollection( AnsData.Id );
			return true;
		}

		return true;
	}

	
	//차트 : 영지 영향력 획득
	//규칙 : 영지 영향력 획득
	public bool	AnsCheatAddInfluece( CBuffer PacketBuff )
	{

		return true;
	}
	
	//차트 : 영지 영향력 삭제
	//규칙 : 영지 영향력 삭제
	public bool	AnsCheatClearInfluece( CBuffer PacketBuff )
	{

		return true;
	}
	
	//차트 : 깨달음 포인트 획득
	//규칙 : 깨달음 포인트 획득
	public bool	AnsCheatChargeTp( CBuffer PacketBuff )
	{

		return true;
	}
	
	//차트 : 변신 획득
	//규칙 : 변신 획득
	public bool	AnsCheatTransform( CBuffer PacketBuff )
	{

		return true;
	}
	
	//차트 : 인던 시간 초기화
	//규칙 : 인던 시간 초기화
	public bool	AnsCheatInitIndun( CBuffer PacketBuff )
	{

		return true;
	}

		//차트 : 인벤토리 확장
	//규칙 : 인벤토리 확장
	public bool	AnsCheatExpandInven( CBuffer PacketBuff )
	{

		return true;
	}
	
	//차트 : 캐쉬아이템 임시지급 ( 제조법)
	//규칙 : 캐쉬아이템 임시지급 ( 제조법)
	public bool	AnsCheatBuyCashShop( CBuffer PacketBuff )
	{

		return true;
	}
	
	//차트 : 길드 경험치 획득
	//규칙 : 길드 경험치 획득
	public bool	AnsCheatAddGuildExp( CBuffer PacketBuff )
	{

		return true;
	}
	
	//차트 : 길드 기여도 획득
	//규칙 : 길드 기여도 획득
	public bool	AnsCheatAddGuildMemberContrib( CBuffer PacketBuff )
	{

		return true;
	}
	
	//차트 : 길드마스터 변경
	//규칙 : 길드마스터 변경
	public bool	AnsCheatChangeGuildMaster( CBuffer PacketBuff )
	{		
		CPacketReader				Reader			= new CPacketReader( PacketBuff.Buff, PacketBuff.BuffSize );
		ANS_CHEAT_CHANGEGUILDMASTER				ansData			= Reader.Read< ANS_CHEAT_CHANGEGUILDMASTER >();

		// A failed reply shows an error popup. On success nothing is updated here.
		if(ansData.Header.Rtn < 0)
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(ansData.Header.Rtn));
			return true;
		}

		return true;
	}
}
