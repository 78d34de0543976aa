/*
 * Tracks booty entries by id from server BOOTY_INFO packets. AddBooty first lets Notice compare
 * the packet with the stored entry to raise equipment alarms. It then refreshes an existing entry
 * or stores a new one, and refreshes open windows through UpdateUI. NoticBootyCount measures how
 * much a packet adds over the stored entry and can show a collect message, so it only reports a
 * change while the entry still holds its old values.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

public class CBootyManager  {

    Dictionary<ushort, CBooty> m_BootyList = new Dictionary<ushort, CBooty>();

    public void Init()
    {
        m_BootyList.Clear();
    }

    public void AddBooty(PacketDataDef.BOOTY_INFO Info)
    {
		// Called before the list changes, so Notice still reads the old level.
		Notice(Info);

        // Known ids are refreshed even with zero amount, so they stay listed with amount 0.
        if (m_BootyList.ContainsKey(Info.BootyId) == true)
        {
            UpdateBooty(Info);
            return;
        }

        // An unknown id arriving with zero amount is not stored.
        if (0 == Info.Amount)
        {
            return;
        }

        CBooty NewBooty = new CBooty();
        NewBooty.Init(Info.BootyId, Info.Exp, Info.Amount, Info.Lev);
        m_BootyList.Add(Info.BootyId, NewBooty);

        UpdateUI((EBOOTY_TYPE)NewBooty.Def.Value.Type);

    }

    public void UpdateBooty(PacketDataDef.BOOTY_INFO Info)
    {
        if (m_BootyList.ContainsKey(Info.BootyId) == false)
            return;

        // The same object is reinitialised, so references from GetBooty see the new values.
        m_BootyList[Info.BootyId].Init(Info.BootyId, Info.Exp, Info.Amount, Info.Lev);

        UpdateUI((EBOOTY_TYPE)m_BootyList[Info.BootyId].Def.Value.Type);
    }

	public void Notice(PacketDataDef.BOOTY_INFO Info)
	{

		SBootyDEF? BootyDef = IGlobal.DataMgr.GetBootyDef(Info.BootyId);
		if(BootyDef.HasValue)
		{
			// Only definitions of type 40 raise the equipment tab alarm, and not while one is
			// already pending.
			if(BootyDef.Value.Type == 40 )
			{
               if (Global.NoticeMgr.IsNoticeAlarm(ENoticeAlarmType.AlarmTab, ENoticeAlarmSubType.AlarmTabEquip))
                    return;

                // Ids not yet stored raise no alarm, so a first-time booty gets none.
                if (m_BootyList.ContainsKey(Info.BootyId))
				{
					// Level 0 to 1 uses interface text 388; any other level change, such as 2 to
					// 3, uses 389; an unchanged level adds nothing.
					if(m_BootyList[Info.BootyId].GetLevel() == 0 && Info.Lev == 1)
					{
                       Global.NoticeMgr.AddNoticeAlarm(ENoticeAlarmType.AlarmTab, ENoticeAlarmSubType.AlarmTabEquip,
                           string.Format(IGlobal.DataMgr.GetInterFaceText(388), IGlobal.DataMgr.GetNameText(BootyDef.Value.NameId)), null);
					}
					else if(m_BootyList[Info.BootyId].GetLevel() != Info.Lev)
					{
                       Global.NoticeMgr.AddNoticeAlarm(ENoticeAlarmType.AlarmTab, ENoticeAlarmSubType.AlarmTabEquip,
                           string.Format(IGlobal.DataMgr.GetInterFaceText(389), IGlobal.DataMgr.GetNameText(BootyDef.Value.NameId)), null);
					}
				}
			}
		}
	}

    public void DeleteBooty(ushort Id)
    {
        m_BootyList.Remove(Id);
    }

    public CBooty GetBooty(ushort Id)
    {
        if (m_BootyList.ContainsKey(Id) == true)
        {
            return m_BootyList[Id];
        }

        return null;
    }

    public short GetBootyCount(ushort Id)
    {
        if (m_BootyList.ContainsKey(Id) == true)
        {
            return m_BootyList[Id].GetAmount();
        }

        return 0;
    }

    /// <summary>
    /// Returns the live dictionary, not a copy.
    /// </summary>
    public Dictionary<ushort, CBooty> GetBootyList()
    {
        return m_BootyList;
    }

    public void GetBootyList(EBOOTY_TYPE Type,out List<CBooty> List)
    {
        // List stays null, not empty, when no entry has the type.
        List = null;
        foreach(KeyValuePair < ushort , CBooty> Pair in m_BootyList)
        {
            if(Pair.Value == null)
                continue;

            if(Pair.Value.Def.Value.Type != (ushort)Type)
                continue;

            if(List == null)
                List =  new List<CBooty>() ;

           
            List.Add(Pair.Value);
        }
    }

    public void ShowToolTip(SBootyDEF? BootyDEF )
    {
        if (!BootyDEF.HasValue)
            return;

        StringBuilder SB = new StringBuilder();

        SB.Append(IGlobal.DataMgr.GetNameText(BootyDEF.Value.NameId));
        SB.AppendLine();
        SB.Append(IGlobal.DataMgr.GetGameText(BootyDEF.Value.ToolTipId));


        CGameToolTip.Show(SB.ToString(), true);
    }

    public void UpdateUI(EBOOTY_TYPE eBootyType)
    {
        // The upgrade check and the two window resets run for every type; the territory inventory
        // reloads only for upgrade stones.
        Global.TerritoryMgr.CheckUpgradeNew();

        CTransformWindow TransFormWindow = Global.WindowMgr.GetActiveWindow<CTransformWindow>(EWINDOW_ID.TransformWindow);
        if (TransFormWindow != null && TransFormWindow.IsActive())
        {
            TransFormWindow.UIReset();
        }

        CMonsterCollectWindow CollectionWindow = Global.WindowMgr.GetActiveWindow<CMonsterCollectWindow>(EWINDOW_ID.MonsterCollectWindow);
        if (CollectionWindow != null && CollectionWindow.IsActive())
        {
            CollectionWindow.UIReset();
        }

        //개척지 업데이트
        CTerritoryWindow TerrittoryWindow = Global.WindowMgr.GetActiveWindow<CTerritoryWindow>(EWINDOW_ID.TerritoryWindow);
        if (null != TerrittoryWindow && eBootyType == EBOOTY_TYPE.EBOOTY_TYPE_UPGRADE_STONE && TerrittoryWindow.IsActive())
        {
            TerrittoryWindow.InitInventoryData();
        }
        
    }

    public void UpdateAstraUpgradeAlarm()
    {
        // Skipped while the alarm is pending, so it is added once.
        if (Global.NoticeMgr.IsNoticeAlarm(ENoticeAlarmType.AlarmTab, ENoticeAlarmSubType.AlarmTabAstraUpgrade))
            return;

        Global.NoticeMgr.AddNoticeAlarm(ENoticeAlarmType.AlarmTab, ENoticeAlarmSubType.AlarmTabAstraUpgrade, IGlobal.DataMgr.GetInterFaceText(1304), null);
    }
    public int NoticBootyCount(PacketDataDef.BOOTY_INFO Info, bool bShowNoice = true)
    {
        CBooty Booty = Global.BootyMgr.GetBooty(Info.BootyId);
        SBootyDEF? BootyDEF = IGlobal.DataMgr.GetBootyDef(Info.BootyId);

        //합산 #
        ushort BeforeExp = (Booty == null || Booty.GetAmount() <= 0) ? (ushort)0 : Booty.GetExp();
        byte BeforeLv = (Booty == null || Booty.GetAmount() <= 0) ? (byte)0 : Booty.GetLevel();
        int BeforeAmount = Booty == null ? 0 : Booty.GetAmount();

        int nChangeExp = (short)Info.Exp;

        //경험치 유물 #
        if(BootyDEF.HasValue 
            && ( BootyDEF.Value.Type==(ushort)EBOOTY_TYPE.EBOOTY_TYPE_ASTRA || BootyDEF.Value.Type == (ushort)EBOOTY_TYPE.EBOOTY_TYPE_ASTRA_EXP || BootyDEF.Value.Type == (ushort)EBOOTY_TYPE.EBOOTY_TYPE_UNIQUE_ASTRA_EXP))
        {
            // Experience types add each crossed level's table experience to the difference; e.g.
            // stored level 1 exp 30, packet level 2 exp 10, level 1 row 100: 10 - 30 + 100 = 80.
            nChangeExp -= BeforeExp;

            for (int i = BeforeLv; i < Info.Lev; ++i)
            {
                SBootyExp? BootyExp = IGlobal.DataMgr.GetBootyExpTable(BootyDEF.Value.ExpTableId, (byte)(i));
                if (BootyExp.HasValue)
                    nChangeExp += (short)BootyExp.Value.Exp;
            }
        }
        else
        {
            // Other types count the amount difference, e.g. stored 5 and packet 8 give 3.
            nChangeExp = Info.Amount - BeforeAmount;
        }
        
        // Only gains are shown; zero or losses are still returned.
        if(nChangeExp > 0 && bShowNoice)
            Global.NoticeMgr.AddMsgNotice_BootyCollect(Info.BootyId, (ushort)nChangeExp, true);

        return nChangeExp;
    }

}
