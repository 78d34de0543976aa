/*
 * Drives the hero's on-screen status panel. When the window is activated it starts a coroutine
 * that runs every frame. The coroutine compares HP, MP, their maximums and the level against
 * cached copies, and starts a tween only for values that changed. It also counts down the exp
 * booster refill time and switches the low-HP screen filter. Influence icons are kept in
 * m_Influence, sorted by cool time and placed 48 units apart after each add or delete. The PK mode
 * popup is pushed onto and popped off the window manager's display stack, and mode buttons send a
 * state-change request. UpdatePkMode starts a 30-second cooldown that blocks reopening the popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class CHeroStateWindow : CWindow
{
    public UISprite m_WindowBack;
    public UILabel m_LevelLabel;
    /// <summary>
    /// Each tween below is retargeted from its current value, so a new change animates on from
    /// where the previous animation stopped.
    /// </summary>
    public TweenSlider m_HpBar;
    public TweenSlider m_MpBar;
    public TweenCountPoint m_HpLabel;
    public TweenCountPoint m_MpLabel;
    public TweenCountPoint m_MaxHpLabel;
    public TweenCountPoint m_MaxMpLabel;

    public UISprite m_HeroFace;
    public UIButton m_HeroFaceBtn;

    public GameObject m_PkMode;
    public GameObject m_PkModeBack;
    public UIButton m_PkModeBtn;
    public UILabel m_PkLable;

    public UISprite m_SelectSprite;
    public UIButton[] m_PkModeBtns;
    public UISprite[] m_PkModeSprites;

    public GameObject BuffPos;

    public TweenCount m_GearScore;

    public GameObject m_BottomUI;
    public GameObject m_ServerEvent;

    public GameObject m_ExpBooster;
    public UISlider m_ExpBoosterSlider;
    public UILabel m_ExpBoosterLable;
    public UISprite m_ExpBoosterEff;
    /// <summary>
    /// Last whole-second remaining time shown for the exp booster; the coroutine rebuilds the label
    /// only when this changes.
    /// </summary>
    int m_ExpBoosterLifeTime = 0;
    public GameObject m_ExpBoostNotic;

    /// <summary>
    /// Cached copies of the hero's values as last displayed. They start at 0, so the first poll
    /// with nonzero values starts every tween.
    /// </summary>
    int m_Hp;
    int m_MaxHp;
    int m_Mp;
    int m_MaxMp;
    ushort m_Level = 0;
    /// <summary>
    /// Time.time before which OnPkBtn refuses to open the PK popup; 0 means no cooldown.
    /// </summary>
    float m_PkModeTime = 0;

    /// <summary>
    /// m_Id is the influence instance id used by UpdateInfluence and DelInfluence. The icon's Data
    /// holds the definition id, which OnIconClick reads.
    /// </summary>
    public class CInfluenceIconInfo
    {
        public uint m_Id;
        public CBaseIcon m_Icon;
    }
    /// <summary>
    /// Kept sorted by CompareInfluenceIconInfo; an entry's list index is its icon slot.
    /// </summary>
    List<CInfluenceIconInfo> m_Influence = new List<CInfluenceIconInfo>();

    protected override void InitWindow()
    {
        // Same label text that SetSelect(0) uses for the default mode.
        m_PkLable.text = IGlobal.DataMgr.GetInterFaceText(185);

        m_SelectSprite.gameObject.SetActive(false);
        m_ExpBoostNotic.gameObject.SetActive(false);
        m_PkMode.SetActive(false);
        // Does nothing if the hero does not exist yet.
        UpdateGearScore();
    }

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);

        if (bActive)
        {
            SetHeroFace();

            // Started by name on every activation to begin per-frame polling.
            StartCoroutine("Coroutine_Update");

            // The PK controls are shown only in scenes whose PvpType is 1, and only when a scene
            // definition exists.
            if (Global.SceneMgr.CurrentDef != null)
                SetPkActive(Global.SceneMgr.CurrentDef.Value.PvpType);

            if (Global.HERO != null)
            {
                bool bUpdateInfluence = Global.InfluenceMgr.IsUpdateInfluenceUI(EINFLUENCE_UI_UPDATE.HERO_STATE_WIN, Global.HERO);
                UpdateInfluenceUI(bUpdateInfluence);
            }

            // SetActiveExpBooster repeats this dungeon check, so the booster stays hidden in a
            // dungeon even if it is called with true.
            if (Global.InDungeonMgr.IsInDun == true)
            {
                SetActiveExpBooster(false);
            }
            else
            {
                SetActiveExpBooster(true);
                UpdateExpBooster();
            }

            GlobalUtill.GameObjectActive(m_ServerEvent, Global.EventMgr.IsServerEvent());
            // Runs last, so the content-limit result overrides the visibility chosen above. For
            // example, LOCK hides the booster even outside a dungeon. Any sub type not listed
            // leaves the visibility unchanged.
            CheckContentsLimit();
        }
    }
    public void CheckContentsLimit()
    {
        bool bIsMainType;
        ECONTENTS_LIMIT_SUB_TYPE subType = Global.ContentsMgr.GetContentsLimtType(ECONTENTS_LIMIT_TYPE.CT_EXP_BOOSTER, out bIsMainType);

        switch (subType)
        {
            case ECONTENTS_LIMIT_SUB_TYPE.ECONTENTS_LIMIT_SUB_TYPE_OPEN:
                {
                    SetActiveExpBooster(true);
                }
                break;
            case ECONTENTS_LIMIT_SUB_TYPE.ECONTENTS_LIMIT_SUB_TYPE_LOCK:
                {
                    SetActiveExpBooster(false);
                }
                break;
            case ECONTENTS_LIMIT_SUB_TYPE.ECONTENTS_LIMIT_SUB_TYPE_NONE:
                {
                    SetActiveExpBooster(false);
                }
                break;
        }
    }
    /// <summary>
    /// Chooses the face sprite by race. A race not listed leaves the current sprite as it is.
    /// </summary>
    public void SetHeroFace()
    {
        if (Global.HERO == null)
            return;

        switch ((ECHARACTER_RACE)Global.HERO.ObjectInfo.m_Race)
        {
            case ECHARACTER_RACE.ECHARACTER_RACE_AEGIS: IGlobal.DataMgr.SetAtlasSprite(200, m_HeroFace); break;
            case ECHARACTER_RACE.ECHARACTER_RACE_CHER: IGlobal.DataMgr.SetAtlasSprite(201, m_HeroFace); break;
            case ECHARACTER_RACE.ECHARACTER_RACE_SYLPH: IGlobal.DataMgr.SetAtlasSprite(202, m_HeroFace); break;
        }
    }

    /// <summary>
    /// Shared by SetLevel and the booster countdown. Each user clears it before appending.
    /// </summary>
    StringBuilder m_StringBuilder = new StringBuilder();
    public void SetLevel(ushort Level)
    {
        m_StringBuilder.Clear();
        // Level 12 gives "Lv.12".
        m_StringBuilder.AppendFormat("Lv.{0}", Level);
        m_LevelLabel.text = m_StringBuilder.ToString();
    }

    /// <summary>
    /// value is a 0..1 fill ratio. The tween restarts from the bar's current value, so an
    /// interrupted animation continues smoothly instead of jumping.
    /// </summary>
    public void SetHpBar(float value)
    {
        m_HpBar.from = m_HpBar.value;
        m_HpBar.to = value;
        m_HpBar.ResetToBeginning();
        m_HpBar.PlayForward();
    }

    public void SetMpBar(float value)
    {
        m_MpBar.from = m_MpBar.value;
        m_MpBar.to = value;
        m_MpBar.ResetToBeginning();
        m_MpBar.PlayForward();
    }

    /// <summary>
    /// Icon.Data holds the influence definition id set in AddInfluence. The tooltip has the name on
    /// the first line and the text on the second; either part is left out when its id is 0. If
    /// neither id is set, no tooltip appears.
    /// </summary>
    public override void OnIconClick(CBaseIcon Icon)
    {
        ushort InfluenceIndex = (ushort)Icon.Data;
        SInfluenceDEF? InfluenceDef = IGlobal.DataMgr.GetInfluenceDef(InfluenceIndex);
        if (InfluenceDef == null)
            return;

        string ToolTip = string.Empty;
        if (InfluenceDef.Value.NameId > 0)
        {
            if (InfluenceDef.Value.TextId > 0)
                ToolTip = string.Format("{0}\n{1}", IGlobal.DataMgr.GetNameText(InfluenceDef.Value.NameId), IGlobal.DataMgr.GetGameText(InfluenceDef.Value.TextId));
            else
                ToolTip = string.Format("{0}", IGlobal.DataMgr.GetNameText(InfluenceDef.Value.NameId));
        }
        else if (InfluenceDef.Value.TextId > 0)
        {
            ToolTip = string.Format("{0}", IGlobal.DataMgr.GetGameText(InfluenceDef.Value.TextId));
        }
        if (ToolTip != string.Empty)
            CGameToolTip.Show(ToolTip, 5.0f, true);
    }

    /// <summary>
    /// InfluenceDEF must have a value, because .Value on an empty nullable throws. A definition
    /// whose IconId is 0 gets no icon and no list entry, so later UpdateInfluence or DelInfluence
    /// calls with that Id find nothing.
    /// </summary>
    public void AddInfluence(uint Id, float ApplyTime, SInfluenceDEF? InfluenceDEF, uint OverlapCount)
    {
        if (InfluenceDEF.Value.IconId <= 0)
            return;

        GameObject goIcon = Global.WindowMgr.CreateBuffIcon2D(BuffPos, this);
        CIconEx2D Icon = goIcon.GetComponent<CIconEx2D>();
        // Icons are 45 units wide and placed 48 units apart, which leaves a 3-unit gap.
        Icon.SetSize(45, 45);
        Icon.SetBackSprite(InfluenceDEF.Value.IconId);

        if (OverlapCount != 0)
        {
            Icon.SetCount(OverlapCount);
        }
        else
        {
            Icon.SetCount(0);
        }

        // Timing applies only when the NO_TIME attribute bit is clear. LifeTime is in
        // milliseconds, so 15000 becomes 15 seconds, counted from ApplyTime.
        if ((InfluenceDEF.Value.Attrib & (uint)EINFLUENCE_ATTRIB.EINFLUENCE_ATTRIB_NO_TIME) == 0)
        {
            Icon.SetCoolTimeReverse(true);
            Icon.SetCoolTime((float)InfluenceDEF.Value.LifeTime / 1000, ApplyTime, true);
        }

        if (Icon != null)
        {
            Icon.Data = InfluenceDEF.Value.Id;
            CInfluenceIconInfo Info = new CInfluenceIconInfo();
            Info.m_Id = Id;
            Info.m_Icon = Icon;
            m_Influence.Add(Info);
            // Re-sorting and then relaying out puts the new icon in its cool-time slot.
            m_Influence.Sort(CompareInfluenceIconInfo);
            UpdateInfluenceIcon();
        }
    }

    /// <summary>
    /// Updates every entry with a matching Id, because the loop does not break. It sets the count
    /// and restarts the cool time from ApplyTime, but it does not re-sort, so slot order is
    /// refreshed only by the next add or delete.
    /// </summary>
    public void UpdateInfluence(uint Id, float ApplyTime, SInfluenceDEF? InfluenceDEF, uint OverlapCount)
    {
        for (int Index = 0; Index < m_Influence.Count; ++Index)
        {
            if (m_Influence[Index].m_Id == Id)
            {
                CIconEx2D Icon = m_Influence[Index].m_Icon as CIconEx2D;
                if (OverlapCount != 0)
                {
                    Icon.SetCount(OverlapCount);
                }
                else
                {
                    Icon.SetCount(0);
                }

                if ((InfluenceDEF.Value.Attrib & (uint)EINFLUENCE_ATTRIB.EINFLUENCE_ATTRIB_NO_TIME) == 0)
                    Icon.SetCoolTime(ApplyTime, true);
            }
        }
    }

    /// <summary>
    /// Removes the first entry with a matching Id that has an icon and destroys the icon's
    /// GameObject. The relayout then closes the gap: with icons at x 0, 48 and 96, deleting the
    /// middle one moves the last to 48.
    /// </summary>
    public void DelInfluence(uint Id)
    {
        for (int Index = 0; Index < m_Influence.Count; ++Index)
        {
            if (m_Influence[Index].m_Id == Id)
            {
                if (m_Influence[Index].m_Icon != null)
                {
                    NGUITools.Destroy(m_Influence[Index].m_Icon.gameObject);
                    m_Influence.RemoveAt(Index);
                    break;
                }
            }
        }
        m_Influence.Sort(CompareInfluenceIconInfo);
        UpdateInfluenceIcon();
    }

    /// <summary>
    /// Destroys every icon and empties the list. No relayout is needed because nothing remains.
    /// </summary>
    public void DelInfluence()
    {
        for (int Index = 0; Index < m_Influence.Count; ++Index)
        {
            if (m_Influence[Index].m_Icon != null)
            {
                NGUITools.Destroy(m_Influence[Index].m_Icon.gameObject);
            }
        }
        m_Influence.Clear();
    }

    /// <summary>
    /// Orders entries by GetCoolTime, larger first: it returns 1 when the first value is smaller.
    /// Entries whose icon is not a CIconEx2D count as 0 and sort last. Values 12 and 3 put 12 in
    /// slot 0.
    /// </summary>
    public int CompareInfluenceIconInfo(CInfluenceIconInfo Info1, CInfluenceIconInfo Info2)
    {
        float Cool1 = 0;
        float Cool2 = 0;
        if (Info1.m_Icon != null)
        {
            CIconEx2D Icon = Info1.m_Icon as CIconEx2D;
            if (Icon != null)
                Cool1 = Icon.GetCoolTime();
        }
        if (Info2.m_Icon != null)
        {
            CIconEx2D Icon = Info2.m_Icon as CIconEx2D;
            if (Icon != null)
                Cool2 = Icon.GetCoolTime();
        }
        if (Cool1 < Cool2)
            return 1;
        else if (Cool1 == Cool2)
            return 0;
        else
            return -1;
    }

    /// <summary>
    /// Slot Index sits at x = 48 * Index, local to BuffPos; slot 2 is at x 96.
    /// </summary>
    public void UpdateInfluenceIcon()
    {
        for (int Index = 0; Index < m_Influence.Count; ++Index)
        {
            if (m_Influence[Index].m_Icon != null)
            {
                m_Influence[Index].m_Icon.transform.localPosition = new Vector3(48 * Index, 0, 0);
            }
        }
    }
    /// <summary>
    /// Shows or hides the booster notice, calling SetActive only when its state actually changes.
    /// </summary>
    public void UpdateInfluenceUI(bool bSet)
    {
        if (bSet == true)
        {
            if (m_ExpBoostNotic.gameObject.activeSelf == false)
                m_ExpBoostNotic.gameObject.SetActive(true);
        }
        else
        {
            if (m_ExpBoostNotic.gameObject.activeSelf == true)
                m_ExpBoostNotic.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Countdown end time in Time.time seconds, where 0 means no countdown. The h, m and s fields
    /// hold the parts last shown, so the label is rebuilt only when a displayed unit changes.
    /// </summary>
    float m_ExpBoosterEndTime = 0.0f;
    int m_ExpBoosterLifeTime_h = 0;
    int m_ExpBoosterLifeTime_m = 0;
    int m_ExpBoosterLifeTime_s = 0;
    /// <summary>
    /// Loops forever, one pass per end of frame, reusing a single WaitForEndOfFrame object. Skips
    /// all work while there is no hero.
    /// </summary>
    IEnumerator Coroutine_Update()
    {
        WaitForEndOfFrame endofFrame = new WaitForEndOfFrame();

        while (true)
        {
            if (Global.HERO != null)
            {
                // Skipping when the maximum is 0 keeps the fill ratio from dividing by zero.
                if (Global.HERO.ObjectStatus.m_MaxHP > 0)
                {
                    if (m_Hp != Global.HERO.ObjectStatus.m_HP)
                    {
                        m_Hp = Global.HERO.ObjectStatus.m_HP;
                        // For example, 750 / 1000 gives a fill of 0.75.
                        SetHpBar((float)m_Hp / (float)Global.HERO.ObjectStatus.m_MaxHP);

                        m_HpLabel.from = m_HpLabel.value;
                        m_HpLabel.to = m_Hp;
                        m_HpLabel.ResetToBeginning();
                        m_HpLabel.PlayForward();
                    }
                    if (m_MaxHp != Global.HERO.ObjectStatus.m_MaxHP)
                    {
                        m_MaxHp = Global.HERO.ObjectStatus.m_MaxHP;
                        m_MaxHpLabel.from = m_MaxHpLabel.value;
                        m_MaxHpLabel.to = m_MaxHp;
                        m_MaxHpLabel.ResetToBeginning();
                        m_MaxHpLabel.PlayForward();
                    }
                }
                if (Global.HERO.ObjectStatus.m_MaxMP > 0)
                {
                    if (m_Mp != Global.HERO.ObjectStatus.m_MP)
                    {
                        m_Mp = Global.HERO.ObjectStatus.m_MP;
                        SetMpBar((float)m_Mp / (float)Global.HERO.ObjectStatus.m_MaxMP);

                        m_MpLabel.from = m_MpLabel.value;
                        m_MpLabel.to = m_Mp;
                        m_MpLabel.ResetToBeginning();
                        m_MpLabel.PlayForward();
                    }
                    if (m_MaxMp != Global.HERO.ObjectStatus.m_MaxMP)
                    {
                        m_MaxMp = Global.HERO.ObjectStatus.m_MaxMP;
                        m_MaxMpLabel.from = m_MaxMpLabel.value;
                        m_MaxMpLabel.to = m_MaxMp;
                        m_MaxMpLabel.ResetToBeginning();
                        m_MaxMpLabel.PlayForward();
                    }
                }
                if (Global.HERO.ObjectInfo.m_Lev != m_Level)
                {
                    m_Level = Global.HERO.ObjectInfo.m_Lev;
                    SetLevel(m_Level);
                }

                if (m_ExpBoosterEndTime > 0)
                {
                    // For example, 3725 seconds left is 1h 2m 5s. The hours branch shows hours and
                    // minutes and changes only when either changes. Under an hour the label shows
                    // minutes and seconds, and under a minute only seconds. When every part is 0,
                    // no branch runs and the label keeps its last text.
                    int LifeTime = Mathf.FloorToInt(m_ExpBoosterEndTime - Time.time);
                    if (LifeTime != m_ExpBoosterLifeTime)
                    {
                        m_ExpBoosterLifeTime = LifeTime;
                        m_StringBuilder.Clear();
                        TimeSpan timeSpan = TimeSpan.FromSeconds(m_ExpBoosterLifeTime);
                        if (timeSpan.Hours != 0)
                        {
                            if (m_ExpBoosterLifeTime_h != timeSpan.Hours || m_ExpBoosterLifeTime_m != timeSpan.Minutes)
                            {
                                m_ExpBoosterLifeTime_h = timeSpan.Hours;
                                m_ExpBoosterLifeTime_m = timeSpan.Minutes;
                                m_StringBuilder.AppendFormat(IGlobal.DataMgr.GetInterFaceText(326), timeSpan.Hours, timeSpan.Minutes);
                                m_ExpBoosterLable.text = m_StringBuilder.ToString();
                            }
                        }
                        else if (timeSpan.Minutes != 0)
                        {
                            if (m_ExpBoosterLifeTime_m != timeSpan.Minutes || m_ExpBoosterLifeTime_s != timeSpan.Seconds)
                            {
                                m_ExpBoosterLifeTime_m = timeSpan.Minutes;
                                m_ExpBoosterLifeTime_s = timeSpan.Seconds;
                                m_StringBuilder.AppendFormat(IGlobal.DataMgr.GetInterFaceText(327), timeSpan.Minutes, timeSpan.Seconds);
                                m_ExpBoosterLable.text = m_StringBuilder.ToString();
                            }
                        }
                        else if (timeSpan.Seconds != 0)
                        {
                            m_ExpBoosterLifeTime_s = timeSpan.Seconds;
                            m_StringBuilder.AppendFormat(IGlobal.DataMgr.GetInterFaceText(323), timeSpan.Seconds);
                            m_ExpBoosterLable.text = m_StringBuilder.ToString();
                        }
                    }
                }


                // Runs every frame while the hero exists.
                UpdateFilter();
            }
            yield return endofFrame;
        }
    }

    /// <summary>
    /// Compares the HP ratio with the filter window's threshold. While the hero is alive and below
    /// it, the window is opened and the low-HP filter is started again each frame. Otherwise all
    /// filters are switched off if the window is active.
    /// </summary>
    public void UpdateFilter()
    {
        float Per = (float)Global.HERO.ObjectStatus.m_HP / (float)Global.HERO.ObjectStatus.m_MaxHP;
        CFilterWindow wnd = Global.WindowMgr.GetDynamicWindow<CFilterWindow>(EWINDOW_ID.FilterWindow);
        if (wnd == null)
            return;

        if (!Global.HERO.ObjectState.IsDie)
        {
            if (Per < wnd.m_fLowHPRate)
            {
                if (wnd.IsActive() == false)
                    wnd.SetActiveWindow(true);

                wnd.FilerStart(EFILTER_ID.E_LOWHP);
            }
            else
            {
                if (wnd.IsActive())
                    wnd.FilterAllOff();
            }
        }
        else
        {
            if (wnd.IsActive())
                wnd.FilterAllOff();
        }
    }

    /// <summary>
    /// Ignored in the arena, while the minimap is active or while the NPC window is open. Otherwise
    /// it opens the hero menu with ShowBag(false).
    /// </summary>
    public void OnBtnHeroMenu()
    {
        if (Global.InDungeonMgr.Arena.IsArena)
            return;

        CMapWindow mapWindow = Global.WindowMgr.GetActiveWindow<CMapWindow>(EWINDOW_ID.MapWindow);
        if (mapWindow != null && mapWindow.IsActiveMiniMap())
      	    return;
        CNpcWindow npcWindow = Global.WindowMgr.GetActiveWindow<CNpcWindow>(EWINDOW_ID.NpcWindow);
        if (npcWindow != null && npcWindow.IsActive())
      	    return;

        CHeroMenuWindow HeroMenu = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
        if (null != HeroMenu)
        {
            if (HeroMenu.IsActive() == false)
                HeroMenu.SetActiveWindow(true);
            
            HeroMenu.ShowBag(false);
        }
    }

    /// <summary>
    /// Closes the PK popup if it is open and returns true in every case.
    /// </summary>
    public override bool AndroidBackBtn()
    {
        if (m_PkModeBack.activeSelf)
        {
            m_PkModeBack.SetActive(false);
        }
        return true;
    }

    /// <summary>
    /// Toggles the PK popup. During the cooldown, opening is refused and a notice shows the whole
    /// seconds left: with m_PkModeTime 130 and Time.time 112.6, it shows 17.
    /// </summary>
    public void OnPkBtn()
    {
        if (m_PkModeBack.activeSelf)
        {
            SetActivePkModeBack(false);
        }
        else
        {
            if (m_PkModeTime > Time.time)
            {
                string PopUp = string.Format(IGlobal.DataMgr.GetInterFaceText(368), Mathf.FloorToInt(m_PkModeTime - Time.time));
                Global.NoticeMgr.AddPopUpNotice(PopUp);
                return;
            }
            SetActivePkModeBack(true);
        }
    }

    /// <summary>
    /// Works only in PvpType 1 scenes. It closes the popup, does nothing if the hero is already in
    /// this state, and otherwise sends the request unless the PKMODE network lock is held. The
    /// selection marker is not changed here.
    /// </summary>
    public void OnPkModeBtn0()
    {
        if (Global.SceneMgr.CurrentDef.Value.PvpType != 1)
            return;

        SetActivePkModeBack(false);
        if (Global.HERO.ObjectState.PVPState == EOBJECT_PVPSTATE.EOBJECT_PVPSTATE_PEACE)
            return;

        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.PKMODE) == false)
        {
            Global.NetworkMgr.ReqChangePvpState((int)EOBJECT_PVPSTATE.EOBJECT_PVPSTATE_PEACE);
        }
    }

    /// <summary>
    /// Same flow as OnPkModeBtn0, for the group state.
    /// </summary>
    public void OnPkModeBtn1()
    {
        if (Global.SceneMgr.CurrentDef.Value.PvpType != 1)
            return;

        SetActivePkModeBack(false);
        if (Global.HERO.ObjectState.PVPState == EOBJECT_PVPSTATE.EOBJECT_PVPSTATE_GROUP)
            return;

        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.PKMODE) == false)
        {
            Global.NetworkMgr.ReqChangePvpState((int)EOBJECT_PVPSTATE.EOBJECT_PVPSTATE_GROUP);
        }
    }

    /// <summary>
    /// Same flow as OnPkModeBtn0, for the all state.
    /// </summary>
    public void OnPkModeBtn2()
    {
        if (Global.SceneMgr.CurrentDef.Value.PvpType != 1)
            return;

        SetActivePkModeBack(false);
        if (Global.HERO.ObjectState.PVPState == EOBJECT_PVPSTATE.EOBJECT_PVPSTATE_ALL)
            return;

        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.PKMODE) == false)
        {
            Global.NetworkMgr.ReqChangePvpState((int)EOBJECT_PVPSTATE.EOBJECT_PVPSTATE_ALL);
        }
    }

    /// <summary>
    /// Same flow as OnPkModeBtn0, for the guild state.
    /// </summary>
    public void OnPkModeBtn3()
    {
        if (Global.SceneMgr.CurrentDef.Value.PvpType != 1)
            return;

        SetActivePkModeBack(false);
        if (Global.HERO.ObjectState.PVPState == EOBJECT_PVPSTATE.EOBJECT_PVPSTATE_GUILD)
            return;

        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.PKMODE) == false)
        {
            Global.NetworkMgr.ReqChangePvpState((int)EOBJECT_PVPSTATE.EOBJECT_PVPSTATE_GUILD);
        }
    }

    public void UpdateServerEvent(bool bOnOff)
    {
        GlobalUtill.GameObjectActive(m_ServerEvent, bOnOff);
    }
    public void OnServerEvent()
    {
        string EventNotice = Global.EventMgr.GetServerEventNoticeAll();
        if (string.IsNullOrEmpty(EventNotice) == false)
        {
            CGameToolTip.Show(EventNotice, true);
        }
        
    }

    /// <summary>
    /// Index must be a valid index into both m_PkModeBtns and m_PkModeSprites. The marker is
    /// reparented under the chosen button at its local origin, the PK button takes that mode's
    /// sprite, and indices 0 to 3 each get their own label text.
    /// </summary>
    public void SetSelect(int Index)
    {
        m_SelectSprite.transform.parent = m_PkModeBtns[Index].transform;
        m_SelectSprite.transform.localPosition = Vector3.zero;
        if (m_SelectSprite.gameObject.activeSelf == false)
            m_SelectSprite.gameObject.SetActive(true);

        m_PkModeBtn.normalSprite = m_PkModeSprites[Index].spriteName;

        if (Index == 0)
            m_PkLable.text = IGlobal.DataMgr.GetInterFaceText(185);
        else if (Index == 1)
            m_PkLable.text = IGlobal.DataMgr.GetInterFaceText(186);
        else if (Index == 2)
            m_PkLable.text = IGlobal.DataMgr.GetInterFaceText(187);
        else if (Index == 3)
            m_PkLable.text = IGlobal.DataMgr.GetInterFaceText(188);
    }

    /// <summary>
    /// Every show is paired with AddDisplayPopup and every hide with PopDisplayStack. The
    /// activeSelf guards stop repeated calls from pushing or popping twice.
    /// </summary>
    void SetActivePkModeBack(bool active)
    {
        if (active)
        {
            if (m_PkModeBack.activeSelf == false)
            {
                m_PkModeBack.SetActive(true);
                Global.WindowMgr.AddDisplayPopup(EWINDOW_ID.HeroStateWindow, this); ;
            }
        }
        else
        {
            if (m_PkModeBack.activeSelf)
            {
                m_PkModeBack.SetActive(false);
                Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.HeroStateWindow);
            }
        }
    }

    public void SetPkActive(ushort PvpType)
    {
        if (PvpType == 1)
        {
            m_PkMode.gameObject.SetActive(true);
            SetActivePkModeBack(false);
            // UpdatePkMode starts the cooldown, so the reset to 0 must come after it for the popup
            // to open freely on scene entry.
            UpdatePkMode();
            m_PkModeTime = 0;
        }
        else
        {
            m_PkMode.gameObject.SetActive(false);
            SetActivePkModeBack(false);
        }
    }

    /// <summary>
    /// A PVP state not listed leaves the marker unchanged, but the cooldown is always started.
    /// </summary>
    public void UpdatePkMode()
    {
        if (Global.HERO.ObjectState.PVPState == EOBJECT_PVPSTATE.EOBJECT_PVPSTATE_PEACE)
            SetSelect(0);
        else if (Global.HERO.ObjectState.PVPState == EOBJECT_PVPSTATE.EOBJECT_PVPSTATE_GROUP)
            SetSelect(1);
        else if (Global.HERO.ObjectState.PVPState == EOBJECT_PVPSTATE.EOBJECT_PVPSTATE_ALL)
            SetSelect(2);
        else if (Global.HERO.ObjectState.PVPState == EOBJECT_PVPSTATE.EOBJECT_PVPSTATE_GUILD)
            SetSelect(3);

        SetPkModeCoolTime();
    }

    private void SetPkModeCoolTime()
    {
        // The cooldown ends 30 seconds after the current Time.time.
        m_PkModeTime = Time.time + 30;
    }

    /// <summary>
    /// The five scores are summed as a uint, and the count tween runs from 0 on every call.
    /// </summary>
    public void UpdateGearScore()
    {
        if (Global.HERO == null)
            return;

        uint Score = Global.HERO.ObjectStatus.LevScore + Global.HERO.ObjectStatus.SkillScore + Global.HERO.ObjectStatus.ItemScore + Global.HERO.ObjectStatus.AstraScore + Global.HERO.ObjectStatus.WingScore;

        m_GearScore.from = 0;
        m_GearScore.ResetToBeginning();
        m_GearScore.to = Score;
        m_GearScore.PlayForward();
    }

    #region 튜토리얼

    public bool EnableGuide(EGUIDE_STEP curStep, MonoBehaviour target, string FunctionName, out GameObject go, out UIWidget widget)
    {
        widget = null;
        go = null;

        return false;
    }

    public void DisableGuide(EGUIDE_STEP curStep)
    {
    }
    #endregion

    /// <summary>
    /// Enabling the mode hides the bottom UI and disabling it shows it again, calling SetActive
    /// only on a change.
    /// </summary>
    public void SetQuickBattleMode(bool enable)
    {
        if (enable)
        {
            if (m_BottomUI.gameObject.activeSelf)
                m_BottomUI.SetActive(false);
        }
        else
        {
            if (m_BottomUI.gameObject.activeSelf == false)
                m_BottomUI.SetActive(true);
        }
    }


    /// <summary>
    /// The maximum comes from the point definition or, when that is 0, the per-level table. The
    /// cost is PointBalance, or the full maximum when PointBalance is 0: with maximum 100 and
    /// balance 0, it needs 100 points. With enough points an OK-only box opens and its callback
    /// sends the use request unless EXCHANGE is locked; otherwise nothing happens.
    /// </summary>
    public void OnExpBoosterBtn()
    {
        if (Global.HERO == null)
            return;

        long igetPointMax = 0;
        SPointDEF? _PointInfo = IGlobal.DataMgr.GetPointDef(EPOINT_TYPE.POINT_EXPBOOSTER);
        if (_PointInfo.HasValue == false)
            return;

        if (_PointInfo.Value.MaxPoint != 0)
            igetPointMax = _PointInfo.Value.MaxPoint;
        else
        {
            SMaxPoint? getData = IGlobal.DataMgr.GetMaxPointTable((ushort)EPOINT_TYPE.POINT_EXPBOOSTER, (ushort)Global.HERO.ObjectInfo.m_Lev);
            if (getData.HasValue == true)
                igetPointMax = getData.Value.MaxPoint;
        }
        if (igetPointMax == 0)
            return;

        long ItemCount = 0;
        SPointUse? _PointUseInfo = IGlobal.DataMgr.GetPointUse(EPOINTUSE_TYPE.EPOINTUSE_TYPE_EXP1000POINT);
        if (_PointUseInfo.HasValue == false)
            return;

        ItemCount = _PointUseInfo.Value.PointBalance == 0 ? igetPointMax : _PointUseInfo.Value.PointBalance;
        if (ItemCount == 0)
        {
            return;
        }

        long getPointCur = Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_EXPBOOSTER);
        if (getPointCur >= ItemCount)
        {
            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(995), EMSG_BOX_STYLE.MSG_BOX_STYLE_OK_ONLY, this,
                delegate (bool bOk) {
                    if (bOk == true)
                    {
                        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.EXCHANGE) == false)
                        {
                            Global.NetworkMgr.ReqUsePoint((int)EPOINTUSE_TYPE.EPOINTUSE_TYPE_EXP1000POINT);
                        }
                    }
                    return;
                });
        }
    }

    /// <summary>
    /// When the content is inactive or the hero is in a dungeon, the booster is hidden whatever
    /// bActive says.
    /// </summary>
    public void SetActiveExpBooster(bool bActive)
    {
        if(Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.CT_EXP_BOOSTER) == false)
        {
            if(m_ExpBooster.gameObject.activeSelf)
                m_ExpBooster.gameObject.SetActive(false);

            return;
        }

 
       
        if (Global.InDungeonMgr.IsInDun == true)
        {
            if (m_ExpBooster.gameObject.activeSelf == true)
                m_ExpBooster.gameObject.SetActive(false);
            return;
        }

        if(bActive == true)
        {
            if(m_ExpBooster.gameObject.activeSelf == false)
                m_ExpBooster.gameObject.SetActive(true);
        }
        else
        {
            if (m_ExpBooster.gameObject.activeSelf == true)
                m_ExpBooster.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Inside this method, Time is the local refill interval, not UnityEngine.Time.
    /// </summary>
    public void UpdateExpBooster()
    {
        if(Global.HERO == null)
        {
            m_ExpBoosterSlider.value = 0.0f;
            m_ExpBoosterLable.text = string.Format("{0} / {1}", 0, 0);
            return;
        }

        float value = Global.HERO.Money.GetCurrency(EPOINT_TYPE.POINT_EXPBOOSTER);
        float MaxValue = 0;
        float Time = 0;

        SPointDEF? PointInfo = IGlobal.DataMgr.GetPointDef(EPOINT_TYPE.POINT_EXPBOOSTER);
        if(PointInfo.HasValue)
        {
            Time = PointInfo.Value.InitTime;
            if (PointInfo.Value.MaxPoint != 0)
                MaxValue = PointInfo.Value.MaxPoint;
            else
            {
                SMaxPoint? getData = IGlobal.DataMgr.GetMaxPointTable((ushort)EPOINT_TYPE.POINT_EXPBOOSTER, (ushort)Global.HERO.ObjectInfo.m_Lev);
                if (getData.HasValue == true)
                    MaxValue = getData.Value.MaxPoint;
            }
        }

       

        // The slider shows current points over the maximum, or 0 when no maximum was found.
        if (MaxValue != 0)
        {
            m_ExpBoosterSlider.value = value / MaxValue;
        }
        else
            m_ExpBoosterSlider.value = 0.0f;



        // Resetting the cached countdown parts makes the coroutine rebuild the label on its next
        // pass.
        m_ExpBoosterEndTime = 0.0f;
        m_ExpBoosterLifeTime = 0;
        m_ExpBoosterLifeTime_h = 0;
        m_ExpBoosterLifeTime_m = 0;
        m_ExpBoosterLifeTime_s = 0;
        m_ExpBoosterLable.text = string.Empty;

        CCurrency currency = Global.HERO.Money.GetCurrencyData(EPOINT_TYPE.POINT_EXPBOOSTER);
        if(currency != null)
        {
            // The end time is the next point's end time plus the intervals for the remaining
            // points. With max 10, value 7, interval 600 and m_EndTime 1000, it is 1000 + 2 * 600
            // = 2200. A full gauge leaves it at 0, so no countdown runs.
            if((MaxValue-value) > 0)
            m_ExpBoosterEndTime = currency.m_EndTime + Mathf.Max(0.0f,((MaxValue - value - 1) * Time));
        }

        
        // A full gauge turns on the effect sprite.
        if (m_ExpBoosterSlider.value >= 1.0f)
        {
            if (m_ExpBoosterEff.gameObject.activeSelf == false)
                m_ExpBoosterEff.gameObject.SetActive(true);
        }
        else
        {
            if (m_ExpBoosterEff.gameObject.activeSelf == true)
                m_ExpBoosterEff.gameObject.SetActive(false);
        }
    }
}
