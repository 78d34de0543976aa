/*
 * Applies attendance answers to Global.AttendanceMgr. The list answer calls Init and then stores
 * each record, and the reward answer advances one entry's attendance count. Both stop the waiting
 * window and end with UpdateUI.
 */
using UnityEngine;
using System.Diagnostics;
using NetWork;
using NetWork.Tcp;

public class CRecvParser_Attendance
{
	[Conditional("UNITY_EDITOR")]
	private void DisplayPacket(string MethodName, string Value)
	{	
	}

    public bool AnsAttendList(CBuffer PacketBuff)
    {
        CPacketReader pr = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

        PacketDef.ANS_ATTENDLIST AnsAttendList = pr.Read<PacketDef.ANS_ATTENDLIST>(); ;

        // A negative result only shows a popup. Processing continues, so Init, the record loop
        // over the header's count and UpdateUI still run.
        if (AnsAttendList.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(AnsAttendList.Header.Rtn));            
        }
        Global.WindowMgr.WaitingWindow.Stop(0.0f);
        Global.AttendanceMgr.Init();

        PacketDataDef.ATTEND_INFO[] pAttendInfo = null;

        if (AnsAttendList.AttendInfoNum > 0)
        {
            pAttendInfo = new PacketDataDef.ATTEND_INFO[AnsAttendList.AttendInfoNum];

            for (int i = 0; i < AnsAttendList.AttendInfoNum; i++)
            {
                pAttendInfo[i] = pr.Read<PacketDataDef.ATTEND_INFO>();
                Global.AttendanceMgr.SetAttendInfo(pAttendInfo[i]);
            }
        }
        Global.AttendanceMgr.UpdateUI();
        return true;
    }

    public bool AnsAttendReward(CBuffer PacketBuff)
    {
        CPacketReader pr = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);

        PacketDef.ANS_ATTENDREWARD AnsAttendReward = pr.Read<PacketDef.ANS_ATTENDREWARD>();

        Global.WindowMgr.WaitingWindow.Stop(0.0f);

        if (AnsAttendReward.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(AnsAttendReward.Header.Rtn));            
        }

        // Only SUCCESS_NOERROR advances the stored count to Attend + 1 and clears the new-reward
        // flag. Any other code leaves them unchanged, while UpdateUI for the id runs in every
        // case.
        if (AnsAttendReward.Header.Rtn == (int)EERROR_CODE.SUCCESS_NOERROR)
        {
            Global.AttendanceMgr.SynAttendInfoAfterReward(AnsAttendReward.Id, AnsAttendReward.Attend + 1);
            Global.AttendanceMgr.SetNewAttendRecvforDirect(AnsAttendReward.Id, false);
        }
        Global.AttendanceMgr.UpdateUI(AnsAttendReward.Id);
        return true;
    }
}
