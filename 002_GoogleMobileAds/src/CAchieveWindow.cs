/*
 * Runs an achievement window with two tabs, a daily list with a point-exchange bar and a hero list
 * split into five categories, plus a countdown to the daily reset. OnActive calls SetMode for the
 * remembered tab and starts a coroutine that ticks once per second. SetDailyMode and SetHeroMode
 * build one row per achievement definition from IGlobal.DataMgr, merge in the player's record from
 * Global.AchieveMgr, then regroup the rows with sortDailyAchieve or sortHeroAchieve before the
 * grid is redrawn. m_eToggleType and m_eHeroAchieveToggleType hold the current tab and category so
 * that UpdateWindow can rebuild the same view after progress changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class CAchieveWindow : CWindow
{
    /// <summary>
    /// Only one of these two panels is active at a time; SetMode and UpdateWindow hide both and
    /// then show the panel for the current tab.
    /// </summary>
    public GameObject m_DailyAchieveObj;
    public GameObject m_HeroAchieveObj;

    /// <summary>
    /// Marker slots used by SetNewSprite: slot 1 is daily group 0, slot 0 is hero group 1 or a
    /// reachable exchange, and slots 2 to 6 are hero categories 0 to 4, so the array needs at least
    /// seven entries.
    /// </summary>
    public GameObject[] m_NewSpirte;
    public UIButton m_DailyExchangeBtn;
    /// <summary>
    /// Anchor that the exchange particle is parented to; it is shown only while the point balance
    /// reaches the exchange minimum.
    /// </summary>
    public Transform m_DailyExchangePos;

    /// <summary>
    /// Indexed by (int)tab type - 1 in UpdateWindow, and SetNewSprite() treats index 0 as the daily
    /// tab.
    /// </summary>
    public UIToggle[] m_Toggle;
    /// <summary>
    /// Indexed directly by (int)EACHIEVE_HERO_TYPE in SetHeroMode.
    /// </summary>
    public UIToggle[] m_HeroToggle;

    public UIReuseGrid m_HeroAhcieve_Grid;
    public UIReuseGrid m_DailyAhcieve_Grid;

    public UISlider m_DailyAchieve_Progress;
    public UILabel m_DailyAchievePoint;
    public UILabel m_ExchangeValue;

    /// <summary>
    /// These three objects are switched on and off by SetMode and by the countdown coroutine; the
    /// first shows the remaining time and the other two show the waiting state.
    /// </summary>
    public UILabel m_UpdateInitTimeLabel;
    public UILabel m_UpdateStateInitWaitLabel;
    public TweenRotation m_InitWaitCircle;

    /// <summary>
    /// Shared by every text build in this class, so each use clears it first.
    /// </summary>
    protected StringBuilder SB = new StringBuilder();
    /// <summary>
    /// Kept across activations, so reopening the window returns to the last tab; InitWindow sets
    /// DAILY as the starting tab.
    /// </summary>
    private EACHIEVE_UI_TYPE m_eToggleType;
    /// <summary>
    /// Category UpdateWindow rebuilds; SetMode resets it to GROWTH when the hero tab is opened.
    /// </summary>
    private EACHIEVE_HERO_TYPE m_eHeroAchieveToggleType;

    /// <summary>
    /// Lazily created particle instance; null means none exists, and DailyExchangeParticle relies
    /// on that to decide whether to create or destroy one.
    /// </summary>
    UnityEngine.Object m_DailyExchangeParticle = null;
    #region BASE FUNCTION
    protected override void InitWindow()
    {
        m_eToggleType = EACHIEVE_UI_TYPE.DAILY;
    }
    /// <summary>
    /// Each call first hides the timer indicators and stops any running countdown, so a coroutine
    /// from an earlier activation never keeps writing labels. Activation rebuilds the remembered
    /// tab and restarts the countdown with the reset time from AchieveMgr. Deactivation destroys
    /// the exchange particle.
    /// </summary>
    public override void OnActive(bool bActive)
    {
        m_UpdateInitTimeLabel.gameObject.SetActive(false);
        m_UpdateStateInitWaitLabel.gameObject.SetActive(false);
        m_InitWaitCircle.gameObject.SetActive(false);
        // Stopping by name works only because SetDailyAchieveInitTime starts the coroutine by the
        // same string name.
        StopCoroutine("Co_UpdateDailyAchieveInitTime");

        if (true == bActive)
        {
            this.SetMode(m_eToggleType);

            SetDailyAchieveInitTime(Global.AchieveMgr.GetDailyAchieveInitTime());
        }
        else
        {
            DailyExchangeParticle(false);
        }
    }
    #endregion
    #region SET FUNCTION

    /// <summary>
    /// Returns the window to a blank state: every toggle unchecked, both panels hidden and every
    /// marker off.
    /// </summary>
    private void Clear()
    {
        ReSetToggle();
        ReSetHeroToggle();

        m_DailyAchieveObj.SetActive(false);
        m_HeroAchieveObj.SetActive(false);

        for (int i = 0; i < m_NewSpirte.Length; i++)
        {
            m_NewSpirte[i].SetActive(false);
        }
    }
    /// <summary>
    /// Assigns value directly on each toggle, whereas SetToggle goes through Set.
    /// </summary>
    private void ReSetToggle()
    {
        for (int i = 0; i < m_Toggle.Length; i++)
        {
            m_Toggle[i].value = false;
        }
    }
    /// <summary>
    /// Clears every tab toggle and then checks only the one at Idx, which must be inside m_Toggle.
    /// </summary>
    public void SetToggle(int Idx)
    {
        for (int i = 0; i < m_Toggle.Length; i++)
        {
            m_Toggle[i].Set(false);
        }

        m_Toggle[Idx].Set(true);
    }
    private void ReSetHeroToggle()
    {
        for (int i = 0; i < m_HeroToggle.Length; i++)
        {
            m_HeroToggle[i].value = false;
        }
    }
    /// <summary>
    /// Empties the hero grid's data and items.
    /// </summary>
    private void HeroAchieveListAdd(ushort iType)
    {
        m_HeroAhcieve_Grid.InitData(null);
        m_HeroAhcieve_Grid.ClearItem();
        
    }
    /// <summary>
    /// Same marker logic as the overload below, except that the tab is read from whether
    /// m_Toggle[0] is checked instead of being passed in.
    /// </summary>
    public void SetNewSprite()
    {
        for (int i = 0; i < m_NewSpirte.Length; i++)
        {
            m_NewSpirte[i].SetActive(false);
        }

        if (true == m_Toggle[0].value)
        {
            m_NewSpirte[1].SetActive(Global.AchieveMgr.IsRecvStanbyProcessbyGroup(0));
        }
        else
        {
            // Slot 0 lights up when hero group 1 has something to claim; otherwise it can still
            // light up if the point balance can be exchanged.
            m_NewSpirte[0].SetActive(Global.AchieveMgr.IsRecvStanbyProcessbyGroup(1));

            if (false == m_NewSpirte[0].gameObject.activeSelf)
            {
                var vRef = IGlobal.DataMgr.GetPointDef(EPOINT_TYPE.EPOINT_POINT);
                // For example, a balance of 250 against an ExchangeMinPoint of 200 turns slot 0
                // on.
                if (Global.HERO.Money.GetCurrency(EPOINT_TYPE.EPOINT_POINT) >= vRef.Value.ExchangeMinPoint)
                {

                    m_NewSpirte[0].SetActive(true);
                }
            }

            // A category's marker stays off while that category's toggle is checked, because its
            // list is already on screen; hero toggle i drives category i and marker slot i + 2.
            m_NewSpirte[3].SetActive(false == m_HeroToggle[1].value ? Global.AchieveMgr.IsRecvStanbyProcessbyCategory(1) : false);
            m_NewSpirte[5].SetActive(false == m_HeroToggle[3].value ? Global.AchieveMgr.IsRecvStanbyProcessbyCategory(3) : false);
            m_NewSpirte[4].SetActive(false == m_HeroToggle[2].value ? Global.AchieveMgr.IsRecvStanbyProcessbyCategory(2) : false);
            m_NewSpirte[2].SetActive(false == m_HeroToggle[0].value ? Global.AchieveMgr.IsRecvStanbyProcessbyCategory(0) : false);
            m_NewSpirte[6].SetActive(false == m_HeroToggle[4].value ? Global.AchieveMgr.IsRecvStanbyProcessbyCategory(4) : false);
        }
    }

    /// <summary>
    /// Takes the tab explicitly, so it gives the right markers even before the toggles change;
    /// SetMode calls it first for that reason. All markers are cleared before any are set again.
    /// </summary>
    public void SetNewSprite(EACHIEVE_UI_TYPE eType)
    {
        for (int i = 0; i < m_NewSpirte.Length; i++)
        {
            m_NewSpirte[i].SetActive(false);
        }

        if (EACHIEVE_UI_TYPE.DAILY == eType)
        {
            m_NewSpirte[1].SetActive(Global.AchieveMgr.IsRecvStanbyProcessbyGroup(0));
        }
        else
        {
            m_NewSpirte[0].SetActive(Global.AchieveMgr.IsRecvStanbyProcessbyGroup(1));

            if (false == m_NewSpirte[0].gameObject.activeSelf)
            {
                var vRef = IGlobal.DataMgr.GetPointDef(EPOINT_TYPE.EPOINT_POINT);
                if (Global.HERO.Money.GetCurrency(EPOINT_TYPE.EPOINT_POINT) >= vRef.Value.ExchangeMinPoint)
                {

                    m_NewSpirte[0].SetActive(true);
                }
            }

            m_NewSpirte[3].SetActive(false == m_HeroToggle[1].value ? Global.AchieveMgr.IsRecvStanbyProcessbyCategory(1) : false);
            m_NewSpirte[5].SetActive(false == m_HeroToggle[3].value ? Global.AchieveMgr.IsRecvStanbyProcessbyCategory(3) : false);
            m_NewSpirte[4].SetActive(false == m_HeroToggle[2].value ? Global.AchieveMgr.IsRecvStanbyProcessbyCategory(2) : false);
            m_NewSpirte[2].SetActive(false == m_HeroToggle[0].value ? Global.AchieveMgr.IsRecvStanbyProcessbyCategory(0) : false);
            m_NewSpirte[6].SetActive(false == m_HeroToggle[4].value ? Global.AchieveMgr.IsRecvStanbyProcessbyCategory(4) : false);
        }
    }

    /// <summary>
    /// Markers are refreshed even when the guard below returns early. The guard rejects a type
    /// whose toggle index (int)eType - 1 lies outside m_Toggle; with two toggles, a type whose
    /// value is 3 gives 2 &gt;= 2 and is ignored. After it, the tab is stored, one panel is shown
    /// and its list is rebuilt.
    /// </summary>
    private void SetMode(EACHIEVE_UI_TYPE eType)
    {
        SetNewSprite(eType);

        if ((int)eType - 1 >= m_Toggle.Length)
            return;

        m_eToggleType = eType;

        m_DailyAchieveObj.SetActive(false);
        m_HeroAchieveObj.SetActive(false);

        switch(eType)
        {
            case EACHIEVE_UI_TYPE.DAILY:
                m_DailyAchieveObj.SetActive(true);
                // The daily tab shows the countdown label; on its next tick the coroutine switches
                // to the waiting label if the time has already run out.
                if (false == m_UpdateInitTimeLabel.gameObject.activeSelf)
                {
                    m_UpdateInitTimeLabel.gameObject.SetActive(true);
                }
                if (true == m_UpdateStateInitWaitLabel.gameObject.activeSelf)
                {
                    m_UpdateStateInitWaitLabel.gameObject.SetActive(false);
                }
                if (true == m_InitWaitCircle.gameObject.activeSelf)
                {
                    m_InitWaitCircle.gameObject.SetActive(false);
                }
                this.SetDailyMode();
                break;

            case EACHIEVE_UI_TYPE.HERO:
                m_HeroAchieveObj.SetActive(true);
                if(true == m_UpdateInitTimeLabel.gameObject.activeSelf)
                {
                    m_UpdateInitTimeLabel.gameObject.SetActive(false);
                }
                if (true == m_UpdateStateInitWaitLabel.gameObject.activeSelf)
                {
                    m_UpdateStateInitWaitLabel.gameObject.SetActive(false);
                }
                if (true == m_InitWaitCircle.gameObject.activeSelf)
                {
                    m_InitWaitCircle.gameObject.SetActive(false);
                }
                // Opening the hero tab always starts on GROWTH, whatever category was shown
                // before.
                this.SetHeroMode(EACHIEVE_HERO_TYPE.GROWTH);
                break;
        }
    }

    /// <summary>
    /// Passing true creates one instance under m_DailyExchangePos if none exists, and repeated true
    /// calls keep it. Passing false destroys it and nulls the field, so the next true call creates
    /// a new one.
    /// </summary>
    private void DailyExchangeParticle(bool active)
    {
        if (active == true)
        {
            if (m_DailyExchangeParticle == null)
            {
                // If loading returns null, the field stays null and the next true call tries
                // again.
                UnityEngine.Object kObj = IGlobal.ResMgr.Resources_Load(ERESOURCE_PATH.EXTEND, "FX_Light_Achieve");

                if (kObj != null)
                {
                    m_DailyExchangeParticle = (UnityEngine.Object)UnityEngine.Object.Instantiate(kObj);
                    if (m_DailyExchangeParticle != null)
                    {
                        GameObject obj                  = m_DailyExchangeParticle as GameObject;
                        if (obj != null)
                        {
                            // The parent is set first, then local scale and position are reset, so
                            // the effect sits exactly on the anchor at unit scale.
                            obj.transform.parent            = m_DailyExchangePos;
                            obj.transform.localScale        = Vector3.one;
                            obj.transform.localPosition     = Vector3.zero;
                        }
                    }
                }
            }           
        }
        else
        {
            if (m_DailyExchangeParticle != null)
            {
                UnityEngine.Object.Destroy(m_DailyExchangeParticle);

                m_DailyExchangeParticle = null;
            }
            
        }
    }

    /// <summary>
    /// Fills the exchange bar as points divided by ExchangeMinPoint. For example, 150 of 200 gives
    /// 0.75, so the button is disabled; 300 of 200 gives 1.5, which is clamped to 1.0, and the
    /// button, anchor and particle are turned on. Afterwards it rebuilds the daily rows from group
    /// 1 and sorts them.
    /// </summary>
    private void SetDailyMode()
    {
        m_DailyAchieve_Progress.value = (float)
            ( Global.HERO.Money.GetCurrency(EPOINT_TYPE.EPOINT_POINT) ) / 
            ( IGlobal.DataMgr.GetPointDef(EPOINT_TYPE.EPOINT_POINT).Value.ExchangeMinPoint );


        if (m_DailyAchieve_Progress.value < 1.0f)
        {
            m_DailyExchangeBtn.isEnabled = false;
            m_DailyExchangePos.gameObject.SetActive(false);
            DailyExchangeParticle(false);
        }
        else
        {
            m_DailyAchieve_Progress.value = 1.0f;
            m_DailyExchangeBtn.isEnabled = true;
            m_DailyExchangePos.gameObject.SetActive(true);
            DailyExchangeParticle(true);
        }

        var vPointRef = IGlobal.DataMgr.GetPointDef(EPOINT_TYPE.EPOINT_POINT);

        // Cleared first, so the label stays empty when no point definition is found.
        m_ExchangeValue.text = string.Empty;
        if (vPointRef != null)
        {
            SB.Clear();
            // Shows balance over minimum, for example "150/200".
            SB.AppendFormat("{0}/{1}", Global.HERO.Money.GetCurrency(EPOINT_TYPE.EPOINT_POINT), vPointRef.Value.ExchangeMinPoint);
            m_DailyAchievePoint.text = SB.ToString();

            SB.Clear();
            // Interface text 217 is used as a format string whose argument is minimum times rate;
            // a minimum of 200 with a rate of 5 passes 1000.
            SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText(217), vPointRef.Value.ExchangeMinPoint * vPointRef.Value.ExchangeRate);
            m_ExchangeValue.text = SB.ToString();
        }

        List<SAchieveDEF> vecRef = IGlobal.DataMgr.GetAchieveDataByGroup(1);

        // The grid is emptied before refilling; with no definitions it is redrawn empty and
        // nothing is sorted.
        m_DailyAhcieve_Grid.InitData(null);
        m_DailyAhcieve_Grid.ClearItem();
        if (null == vecRef)
        {
            m_DailyAhcieve_Grid.UpdateAllCellData();
            return;
        }

        for (int Index = 0; Index < vecRef.Count; ++Index)
        {			
			
			// The player's record for this definition; null means the player has no progress on it
			// yet.
			PacketDataDef.SYN_ACHIEVE_INFO? vRef = Global.AchieveMgr.GetAchieve(vecRef[Index].Id);

			CAchieveDailyListData data = new CAchieveDailyListData();
			// Starts from the definition's first stage; a definition whose stage cannot be found
			// gets no row.
			SAchieveProcess? vecAchieveProcessInfo = IGlobal.DataMgr.GetAchieveProcess(vecRef[Index].ProcessId);

			if (null == vecAchieveProcessInfo)
				continue;

			// With no record, the row shows 0 against the first stage's target, and m_bRecvUpdate
			// is set to 1.
			if (null == vRef)
			{

				data.m_AchieveMaxExp = vecAchieveProcessInfo.Value.Progress;
				data.m_AchieveCurExp = 0;
				data.m_AchieveDefId = vecRef[Index].Id;
                data.m_ProcessId = vecRef[Index].ProcessId;
                data.m_AchieveName = IGlobal.DataMgr.GetGameText(vecRef[Index].NameId);
                data.m_bRecvUpdate = 1;

                m_DailyAhcieve_Grid.AddItem(data);
				continue;
			}

			// When the record names a stage, the row shows the stage after it if one exists, or
			// else that stage itself. A record at stage 10 whose NextProcessId is 11 shows stage
			// 11; a record at stage 12 whose NextProcessId is 0 stays on 12.
			if (0 != vRef.Value.ProcessId)
			{
				vecAchieveProcessInfo = IGlobal.DataMgr.GetAchieveProcess(vRef.Value.ProcessId);
                if (0 != vecAchieveProcessInfo.Value.NextProcessId)
                {
                    vecAchieveProcessInfo = IGlobal.DataMgr.GetAchieveProcess(vecAchieveProcessInfo.Value.NextProcessId);
                }
                
                if (null == vecAchieveProcessInfo)
					continue;

			}

            data.m_AchieveMaxExp = vecAchieveProcessInfo.Value.Progress;
            data.m_AchieveCurExp = vRef.Value.Progress;
            data.m_AchieveDefId = vecRef[Index].Id;
            // m_ProcessId holds the stage being displayed, which the sort functions later look up
            // again.
            data.m_ProcessId = vecAchieveProcessInfo.Value.ProcessId;
            data.m_AchieveName = IGlobal.DataMgr.GetGameText(vecRef[Index].NameId);
            // On the final stage the flag is 1 only while the record is still below the displayed
            // stage; a record that already sits on final stage 12 gives 12 < 12, which is false,
            // so the flag stays 0.
            if (0 == vecAchieveProcessInfo.Value.NextProcessId)
            {
                data.m_bRecvUpdate = 0;
                if (vRef.Value.ProcessId < vecAchieveProcessInfo.Value.ProcessId)
                {
                    data.m_bRecvUpdate = 1;
                }
            }
            else
            {
                // On an earlier stage the flag is 1 once progress reaches the displayed target,
                // for example 30 >= 30.
                data.m_bRecvUpdate = ((vRef.Value.Progress >= vecAchieveProcessInfo.Value.Progress)) ? (byte)1 : (byte)0;
            }


            //정렬은 아래에서 따로...
			m_DailyAhcieve_Grid.AddItem(data);
        }

        //업적 정렬
        sortDailyAchieve();
        m_DailyAhcieve_Grid.UpdateAllCellData();
    }

    /// <summary>
    /// Builds the hero list for one category with the same stage rules as the daily list, but the
    /// name text is used as a format string. The category is stored for UpdateWindow, and its
    /// toggle is the only one left checked.
    /// </summary>
    private void SetHeroMode(EACHIEVE_HERO_TYPE eType)
    {
        this.m_eHeroAchieveToggleType = eType;

        List<SAchieveDEF> vecRef = IGlobal.DataMgr.GetAchieveDataByCarecory((UInt32)eType, 0);

        ReSetHeroToggle();
        // (int)eType must be a valid index into m_HeroToggle.
        m_HeroToggle[(int)eType].value = true;

        m_HeroAhcieve_Grid.InitData(null);
        m_HeroAhcieve_Grid.ClearItem(true);

        if (null == vecRef)
        {
            m_HeroAhcieve_Grid.UpdateAllCellData();
            return;
        }

        for (int Index = 0; Index < vecRef.Count; ++Index)
        {			
			PacketDataDef.SYN_ACHIEVE_INFO? vRef = Global.AchieveMgr.GetAchieve(vecRef[Index].Id);

			CAchieveHeroListdata data = new CAchieveHeroListdata();
			SAchieveProcess? vecAchieveProcessInfo = IGlobal.DataMgr.GetAchieveProcess(vecRef[Index].ProcessId);

			if (null == vecAchieveProcessInfo)
				continue;

			if (null == vRef)
			{

				data.m_AchieveMaxExp = vecAchieveProcessInfo.Value.Progress;
				data.m_AchieveCurExp = 0;
				data.m_AchieveDefId = vecRef[Index].Id;
                data.m_ProcessId = vecRef[Index].ProcessId;
                SB.Clear();

                // The name is formatted with the stage's Value when that is positive, or else with
                // its target Progress, using "n0" group separators; 1500 becomes "1,500" under an
                // English culture.
                if (vecAchieveProcessInfo.Value.Value <= 0)
                {
                    this.SB.AppendFormat(IGlobal.DataMgr.GetGameText(vecRef[Index].NameId), String.Format("{0:n0}", vecAchieveProcessInfo.Value.Progress));
                }
                else
                {
                    this.SB.AppendFormat(IGlobal.DataMgr.GetGameText(vecRef[Index].NameId), String.Format("{0:n0}", vecAchieveProcessInfo.Value.Value));
                }
                
                data.m_AchieveName = SB.ToString();
                data.m_bRecvUpdate = 1;

				m_HeroAhcieve_Grid.AddItem(data);

                continue;
			}

			// Same stage selection as the daily list: use the next stage when there is one, or
			// else the record's own stage.
			if (0 != vRef.Value.ProcessId)
			{
				vecAchieveProcessInfo = IGlobal.DataMgr.GetAchieveProcess(vRef.Value.ProcessId);
                if (0 != vecAchieveProcessInfo.Value.NextProcessId)
                {
                    vecAchieveProcessInfo = IGlobal.DataMgr.GetAchieveProcess(vecAchieveProcessInfo.Value.NextProcessId);
                }
                
                if (null == vecAchieveProcessInfo)
					continue;

			}

			data.m_AchieveMaxExp = vecAchieveProcessInfo.Value.Progress;
			data.m_AchieveCurExp = vRef.Value.Progress;
			data.m_AchieveDefId = vecRef[Index].Id;
            data.m_ProcessId = vecAchieveProcessInfo.Value.ProcessId;

            SB.Clear();
            if(vecAchieveProcessInfo.Value.Value <= 0)
            {
                this.SB.AppendFormat(IGlobal.DataMgr.GetGameText(vecRef[Index].NameId), String.Format("{0:n0}", vecAchieveProcessInfo.Value.Progress));
            }
            else
            {
                this.SB.AppendFormat(IGlobal.DataMgr.GetGameText(vecRef[Index].NameId), String.Format("{0:n0}", vecAchieveProcessInfo.Value.Value));
            }
            data.m_AchieveName = SB.ToString();

            // Same claim flag rules as the daily list: on the final stage it depends on the stage
            // ids, and otherwise on whether progress reaches the target.
            if (0 == vecAchieveProcessInfo.Value.NextProcessId)
            {
                data.m_bRecvUpdate = 0;
                if (vRef.Value.ProcessId < vecAchieveProcessInfo.Value.ProcessId)
                {
                    data.m_bRecvUpdate = 1;
                }
            }
            else
            {
                data.m_bRecvUpdate = ((vRef.Value.Progress >= vecAchieveProcessInfo.Value.Progress)) ? (byte)1 : (byte)0;
            }

            // 완료뷰에는 보상받기 다 받으면 빼준다.
            if ((vecRef[Index].Attrib & (1 << 3)) != 0)
            {
                if(data.m_AchieveCurExp >= vecAchieveProcessInfo.Value.Progress )
                {
                    if(vecAchieveProcessInfo.Value.NextProcessId == 0 && data.m_bRecvUpdate == 0)
                        continue;
                }
            }

            m_HeroAhcieve_Grid.AddItem(data);
        }

        //업적 정렬
        sortHeroAchieve();
        m_HeroAhcieve_Grid.UpdateAllCellData();
    }

    /// <summary>
    /// Rebuilds only when the id is non-zero and matches a row in the grid of the current tab. For
    /// example, a hero tab listing ids 5 and 7 ignores an update for id 9.
    /// </summary>
    public void UpdateWindow(ushort iAchieveIdx)
    {
        bool bUpdate = false;

        if (iAchieveIdx != 0)
        {
            switch (m_eToggleType)
            {
                case EACHIEVE_UI_TYPE.DAILY:
                    for (int i = 0; i < m_DailyAhcieve_Grid.MaxCellData; ++i)
                    {
                        CAchieveDailyListData data = m_DailyAhcieve_Grid.GetCellData(i) as CAchieveDailyListData;
                        if (null == data)
                            continue;

                        if (iAchieveIdx == data.m_AchieveDefId)
                        {
                            bUpdate = true;
                            break;
                        }
                    }
                    break;

                case EACHIEVE_UI_TYPE.HERO:
                    for (int i = 0; i < m_HeroAhcieve_Grid.MaxCellData; ++i)
                    {
                        CAchieveHeroListdata data = m_HeroAhcieve_Grid.GetCellData(i) as CAchieveHeroListdata;
                        if (null == data)
                            continue;

                        if (iAchieveIdx == data.m_AchieveDefId)
                        {
                            bUpdate = true;
                            break;
                        }
                    }
                    break;
            }
        }

        if (bUpdate)
            this.UpdateWindow();
    }
    /// <summary>
    /// Rebuilds the current tab and keeps the hero category, unlike SetMode, which resets it to
    /// GROWTH. Markers and timer labels are left as they are.
    /// </summary>
    public void UpdateWindow()
    {
        // Checks the toggle for the stored tab, using the same type - 1 index rule as SetMode.
        m_Toggle[(int)m_eToggleType - 1].value = true;

        m_DailyAchieveObj.SetActive(false);
        m_HeroAchieveObj.SetActive(false);

        switch (m_eToggleType)
        {
            case EACHIEVE_UI_TYPE.DAILY:
                m_DailyAchieveObj.SetActive(true);
                this.SetDailyMode();
                break;

            case EACHIEVE_UI_TYPE.HERO:
                m_HeroAchieveObj.SetActive(true);
                this.SetHeroMode(this.m_eHeroAchieveToggleType);
                break;
        }
    }
    #endregion

    #region BUTTON EVENT
    public void OnBtnClose()
    {
        // The right-top window is made active again before this one is hidden.
        CRightTopWIndow pRightTopWindow = Global.WindowMgr.GetActiveWindow<CRightTopWIndow>(EWINDOW_ID.RightTopWindow);
        pRightTopWindow.SetActiveWindow(true);

        SetActiveWindow(false);
    }
    public void OnBtnDaily()
    {
        SetMode(EACHIEVE_UI_TYPE.DAILY);
    }
    public void OnBtnHero()
    {
        SetMode(EACHIEVE_UI_TYPE.HERO);
    }
    /// <summary>
    /// Each category button rebuilds the list first and then recomputes markers, so the marker for
    /// the category just selected is switched off.
    /// </summary>
    public void OnBtnGrowth()
    {
        SetHeroMode(EACHIEVE_HERO_TYPE.GROWTH);
        SetNewSprite(EACHIEVE_UI_TYPE.HERO);
    }
    public void OnBtnCombat()
    {
        SetHeroMode(EACHIEVE_HERO_TYPE.COMBAT);
        SetNewSprite(EACHIEVE_UI_TYPE.HERO);
    }
    public void OnBtnEquip()
    {
        SetHeroMode(EACHIEVE_HERO_TYPE.EQUIP);
        SetNewSprite(EACHIEVE_UI_TYPE.HERO);
    }
    public void OnBtnCommunity()
    {
        SetHeroMode(EACHIEVE_HERO_TYPE.COMMUNITY);
        SetNewSprite(EACHIEVE_UI_TYPE.HERO);
    }
    public void OnBtnEvent()
    {
        SetHeroMode(EACHIEVE_HERO_TYPE.EVENT);
        SetNewSprite(EACHIEVE_UI_TYPE.HERO);
    }
    /// <summary>
    /// Requests an exchange of exactly ExchangeMinPoint points, and only when the balance covers
    /// it; the window itself is not redrawn here.
    /// </summary>
    public void OnBtnRecvcash()
    {
        var vRef = IGlobal.DataMgr.GetPointDef(EPOINT_TYPE.EPOINT_POINT);
        if (Global.HERO.Money.GetCurrency(EPOINT_TYPE.EPOINT_POINT) >= vRef.Value.ExchangeMinPoint)
        {
            Global.NetworkMgr.ReqExchangePoint((UInt16)EPOINT_TYPE.EPOINT_POINT, vRef.Value.ExchangeMinPoint);
        }
    }

    /// <summary>
    /// UIToggle.current is the toggle that raised the event; unchecked notifications are ignored,
    /// so only the toggle that became checked switches the tab.
    /// </summary>
    public void SetToggleHero()
    {
        if (UIToggle.current == null)
            return;

        if (!UIToggle.current.value)
            return;

        SetMode(EACHIEVE_UI_TYPE.HERO);
    }
    public void SetToggleDaily()
    {
        if (UIToggle.current == null)
            return;

        if (!UIToggle.current.value)
            return;

        SetMode(EACHIEVE_UI_TYPE.DAILY);
    }
    #endregion

    /// <summary>
    /// Splits rows into three groups: reached and still claimable or with a next stage, then not
    /// yet reached, then final and fully claimed. Each group is sorted, and the grid is refilled in
    /// that order. Rows whose definition or stage cannot be found are not added back.
    /// </summary>
    private void sortHeroAchieve()
    {
        List<CAchieveHeroListdata> listGreatAchieve = new List<CAchieveHeroListdata>();
        List<CAchieveHeroListdata> listDefaultAchieve = new List<CAchieveHeroListdata>();
        List<CAchieveHeroListdata> listFillAchieve = new List<CAchieveHeroListdata>();

        for(int iChild = 0; iChild < m_HeroAhcieve_Grid.MaxCellData; ++iChild)
        {
            CAchieveHeroListdata pChild = m_HeroAhcieve_Grid.GetCellData(iChild) as CAchieveHeroListdata;
            SAchieveDEF? sDef = IGlobal.DataMgr.GetAchieveDef(pChild.m_AchieveDefId);
            SAchieveProcess? sProcess = IGlobal.DataMgr.GetAchieveProcess(pChild.m_ProcessId);

            if (null == sDef)
                continue;
            if (null == sProcess)
                continue;

            if (pChild.m_AchieveCurExp >= sProcess.Value.Progress)
            {
                if(sProcess.Value.NextProcessId == 0 && pChild.m_bRecvUpdate == 0)
                {
                    listFillAchieve.Add(pChild);
                    continue;
                }

                listGreatAchieve.Add(pChild);
            }
            else
            {
                listDefaultAchieve.Add(pChild);
            }
        }

        listGreatAchieve.Sort(CompareHeroAchieve);
        listDefaultAchieve.Sort(CompareHeroAchieve);
        listFillAchieve.Sort(CompareHeroAchieve);

        m_HeroAhcieve_Grid.ClearItem(false);
        for (int iChild = 0; iChild < listGreatAchieve.Count; ++iChild)
        {
            m_HeroAhcieve_Grid.AddItem(listGreatAchieve[iChild]);
        }

        for (int iChild = 0; iChild < listDefaultAchieve.Count; ++iChild)
        {
            m_HeroAhcieve_Grid.AddItem(listDefaultAchieve[iChild]);
        }

        for (int iChild = 0; iChild < listFillAchieve.Count; ++iChild)
        {
            m_HeroAhcieve_Grid.AddItem(listFillAchieve[iChild]);
        }
    }

    /// <summary>
    /// Uses the same three-group order as sortHeroAchieve, applied to the daily grid: claimable
    /// rows first, then rows in progress, then fully claimed final stages.
    /// </summary>
    private void sortDailyAchieve()
    {
        List<CAchieveDailyListData> listGreatAchieve = new List<CAchieveDailyListData>();
        List<CAchieveDailyListData> listDefaultAchieve = new List<CAchieveDailyListData>();
        List<CAchieveDailyListData> listFillAchieve = new List<CAchieveDailyListData>();
        for (int iChild = 0; iChild < m_DailyAhcieve_Grid.MaxCellData; ++iChild)
        {
            CAchieveDailyListData pChild = m_DailyAhcieve_Grid.GetCellData(iChild) as CAchieveDailyListData;
            SAchieveDEF? sDef = IGlobal.DataMgr.GetAchieveDef(pChild.m_AchieveDefId);
            SAchieveProcess? sProcess = IGlobal.DataMgr.GetAchieveProcess(pChild.m_ProcessId);

            if (null == sDef)
                continue;
            if (null == sProcess)
                continue;

            if (pChild.m_AchieveCurExp >= sProcess.Value.Progress)
            {
                if (sProcess.Value.NextProcessId == 0 && pChild.m_bRecvUpdate == 0)
                {
                    listFillAchieve.Add(pChild);
                    continue;
                }

                listGreatAchieve.Add(pChild);
            }
            else
            {
                listDefaultAchieve.Add(pChild);
            }
        }

        listGreatAchieve.Sort(CompareDailyAchieve);
        listDefaultAchieve.Sort(CompareDailyAchieve);
        listFillAchieve.Sort(CompareDailyAchieve);

        m_DailyAhcieve_Grid.ClearItem(false);
        for (int iChild = 0; iChild < listGreatAchieve.Count; ++iChild)
        {
            m_DailyAhcieve_Grid.AddItem(listGreatAchieve[iChild]);
        }

        for (int iChild = 0; iChild < listDefaultAchieve.Count; ++iChild)
        {
            m_DailyAhcieve_Grid.AddItem(listDefaultAchieve[iChild]);
        }

        for (int iChild = 0; iChild < listFillAchieve.Count; ++iChild)
        {
            m_DailyAhcieve_Grid.AddItem(listFillAchieve[iChild]);
        }
    }

    /// <summary>
    /// Sorts ascending by m_AchieveDefId and then by m_ProcessId; it returns 0 only when both
    /// match, for example (3,10) before (3,11) before (4,1).
    /// </summary>
    int CompareHeroAchieve(CAchieveHeroListdata rhs, CAchieveHeroListdata lhs)
    {
        if (rhs.m_AchieveDefId < lhs.m_AchieveDefId)
            return -1;
        else if (rhs.m_AchieveDefId > lhs.m_AchieveDefId)
            return 1;

        if (rhs.m_ProcessId < lhs.m_ProcessId)
            return -1;
        else if (rhs.m_ProcessId > lhs.m_ProcessId)
            return 1;

        return 0;
    }
    /// <summary>
    /// Same ordering as CompareHeroAchieve, applied to daily rows.
    /// </summary>
    int CompareDailyAchieve(CAchieveDailyListData rhs, CAchieveDailyListData lhs)
    {
        if (rhs.m_AchieveDefId < lhs.m_AchieveDefId)
            return -1;
        else if (rhs.m_AchieveDefId > lhs.m_AchieveDefId)
            return 1;

        if (rhs.m_ProcessId < lhs.m_ProcessId)
            return -1;
        else if (rhs.m_ProcessId > lhs.m_ProcessId)
            return 1;

        return 0;
    }

    #region 꾸며주기
    /// <summary>
    /// Hides all three indicators and restarts the countdown with the given number of seconds;
    /// starting by name lets OnActive and this method stop it by name.
    /// </summary>
    public void SetDailyAchieveInitTime(Int32 iInitTime)
    {
        m_UpdateInitTimeLabel.gameObject.SetActive(false);
        m_UpdateStateInitWaitLabel.gameObject.SetActive(false);
        m_InitWaitCircle.gameObject.SetActive(false);

        StopCoroutine("Co_UpdateDailyAchieveInitTime");

        StartCoroutine("Co_UpdateDailyAchieveInitTime", iInitTime);
    }

    /// <summary>
    /// Each tick picks one of three states: another tab hides everything, a positive remaining time
    /// shows the countdown, and zero or less shows the waiting label with a spinner. The tick then
    /// decrements the time and waits one second. The count keeps falling while another tab is open,
    /// so coming back shows the correct remaining time.
    /// </summary>
    IEnumerator Co_UpdateDailyAchieveInitTime(Int32 iInitTime)
    {
        Int32 iDailyAchieveInitTime = iInitTime;
        // The waiting label cycles through interface texts 4411 to 4416 inclusive, one step per
        // second, which gives six texts before it wraps.
        UInt32 iWaitStateCntMax = 4416;
        UInt32 ibWaitStateCnt = 4411;

        WaitForSeconds Wait = new WaitForSeconds(1.0f);

        while (true)
        {
            if (m_eToggleType != EACHIEVE_UI_TYPE.DAILY)
            {
                if (true == m_UpdateInitTimeLabel.gameObject.activeSelf)
                    m_UpdateInitTimeLabel.gameObject.SetActive(false);

                if (true == m_UpdateStateInitWaitLabel.gameObject.activeSelf)
                    m_UpdateStateInitWaitLabel.gameObject.SetActive(false);

                if (true == m_InitWaitCircle.gameObject.activeSelf)
                    m_InitWaitCircle.gameObject.SetActive(false);
            }
            else if (0 < iDailyAchieveInitTime)
            {
                if (false == m_UpdateInitTimeLabel.gameObject.activeSelf)
                    m_UpdateInitTimeLabel.gameObject.SetActive(true);

                if (true == m_UpdateStateInitWaitLabel.gameObject.activeSelf)
                    m_UpdateStateInitWaitLabel.gameObject.SetActive(false);

                if (true == m_InitWaitCircle.gameObject.activeSelf)
                    m_InitWaitCircle.gameObject.SetActive(false);

                // Hours excludes whole days, so 3725 seconds shows 01:02:05, while 90000 seconds
                // shows 01:00:00.
                TimeSpan time = TimeSpan.FromSeconds(iDailyAchieveInitTime);
                Int32 Hours = time.Hours;
                Int32 Minutes = time.Minutes;
                Int32 Seconds = time.Seconds;

                this.m_UpdateInitTimeLabel.text = string.Format("{0}  {1:00}:{2:00}:{3:00}", IGlobal.DataMgr.GetInterFaceText(4410), Hours, Minutes, Seconds);
            }
            else
            {
                if (true == m_UpdateInitTimeLabel.gameObject.activeSelf)
                    m_UpdateInitTimeLabel.gameObject.SetActive(false);

                if(false == m_UpdateStateInitWaitLabel.gameObject.activeSelf)
                    m_UpdateStateInitWaitLabel.gameObject.SetActive(true);

                // The spinner is reset and played only when it first appears, so it is not
                // restarted every second.
                if(false == m_InitWaitCircle.gameObject.activeSelf)
                {
                    m_InitWaitCircle.gameObject.SetActive(true);
                    m_InitWaitCircle.enabled = true;
                    m_InitWaitCircle.ResetToBeginning();
                    m_InitWaitCircle.PlayForward();
                }

                this.m_UpdateStateInitWaitLabel.text = IGlobal.DataMgr.GetInterFaceText(ibWaitStateCnt);

                if(iWaitStateCntMax <= ibWaitStateCnt)
                {
                    ibWaitStateCnt = 4411;
                }
                else
                {
                    ++ibWaitStateCnt;
                }
            }

            // The count keeps going below zero, so the waiting state lasts until
            // SetDailyAchieveInitTime or OnActive restarts the coroutine.
            --iDailyAchieveInitTime;
            yield return Wait;
        }
    }
    #endregion
}
