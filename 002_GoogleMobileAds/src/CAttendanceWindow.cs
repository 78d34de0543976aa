/*
 * Shows the attendance book with definition id 1. On activation it either asks the server for
 * attendance data, showing a waiting indicator, or fills the fixed reward slots directly from the
 * reward list. Two extra sprites are shown only when some reward carries a ticket bonus of grade 0
 * or 1 respectively.
 */
using System.Collections.Generic;
using UnityEngine;

public class CAttendanceWindow : CWindow
{	
	public GameObject m_FixedUI;
	public CAttendanceFixedUIInfo[] m_FixedUIList;

	public GameObject m_GSprite;
	public GameObject m_PSprite;

	protected override void InitWindow()
	{
		m_FixedUI.SetActive(true);
	}

	public override void OnActive(bool bActive)
	{
		base.OnActive(bActive);

		if (bActive)
		{
			SAttendDef? MonthDef = IGlobal.DataMgr.GetAttendDef((ushort)1);

			if (null != MonthDef)
			{
				// When data is requested, SetAttendInfo is not called here; it must be called
				// later once the reply is handled.
				if (Global.AttendanceMgr.IsAttendInfo(MonthDef.Value.Id) == false || Global.AttendanceMgr.IsRecv(MonthDef.Value.Id)) //출책부 정보가 패킷이 안왔거나 이미 리워드를 받아 버렸다면 리퀘
				{
					Global.WindowMgr.WaitingWindow.Play(true, true);
					Global.NetworkMgr.ReqAttendReward(MonthDef.Value.Id);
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
		SetAttendInfoByFixedUI();
	}

	public void SetAttendInfoByFixedUI()
    {
		bool bG = false;
		bool bP = false;

		// Rewards beyond the number of fixed UI entries are ignored. With 31 rewards and 28
		// entries, for example, only the first 28 are shown.
		List<SAttendReward> list = IGlobal.DataMgr.GetAttendRewardList((ushort)1);

		for(int i = 0; i < list.Count; ++i)
        {
			if (i > m_FixedUIList.Length - 1)
				break;

			m_FixedUIList[i].Init(list[i]);

			if(list[i].TicketBonus != 0)
            {
				if(list[i].TicketGrade == 0)
				{
					bG = true;
				}
				if (list[i].TicketGrade == 1)
				{
					bP = true;
				}
			}
		}

		GlobalUtill.GameObjectActive(m_GSprite, bG);
		GlobalUtill.GameObjectActive(m_PSprite, bP);

	}
}
