/*
 * Runs when the weekly attendance window opens, looking up the weekly attendance definition. If
 * the attendance manager has no entry for it, or reports it as received, the window shows the
 * waiting overlay and requests the reward from the server. Otherwise it fills its reward slots
 * from the data tables.
 */
using System;
using System.Collections.Generic;
using UnityEngine;



public class CWeekAttendanceWindow : CWindow
{
	public CWeekAttendInfo[]	m_AttendInfo;

	protected override void InitWindow()
	{
	}

	public override void OnActive( bool bActive ) 
	{
		base.OnActive( bActive );
		
		if (bActive == true)
		{
			SAttendDef? attendDef = IGlobal.DataMgr.GetAttendDef((ushort)EATTEND_GROUP.EATTEND_WEEK);
			if (attendDef.HasValue == true)
			{
				if( (Global.AttendanceMgr.IsAttendInfo(attendDef.Value.Id) == false) ||
					(Global.AttendanceMgr.IsRecv(attendDef.Value.Id) == true))
				{
					Global.WindowMgr.WaitingWindow.Play( true, true );
					Global.NetworkMgr.ReqAttendReward(attendDef.Value.Id);				
				}
				else
				{
					SetAttendInfo();
				}
			}		
		}
	}
   
	public void SetAttendInfo()
	{
		List< SAttendReward > AttendRewardList = IGlobal.DataMgr.GetAttendRewardList( (ushort)EATTEND_GROUP.EATTEND_WEEK );
		for( int Index = 0; Index < AttendRewardList.Count; ++Index )
		{
			// Rewards beyond the number of slots on the window are not shown.
			if( Index > (m_AttendInfo.Length - 1) )
			{
				break;
			}
			
			m_AttendInfo[Index].Init( AttendRewardList[Index] );
		}
	}
}
