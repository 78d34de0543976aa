/*
 * Runs a heads-up panel that shows event-dungeon icons, notice badges, a channel label, a clock
 * and network status line, and buttons that open the hero menu, dungeon entry, siege, boss ranking
 * and system windows. AddEventIndun fills m_EventList, keyed by dungeon id. It also fires per-type
 * matching-state requests and places each new icon in a grid. OnIconClick reads the same
 * dictionary to route clicks, and RemoveEventIndun empties it. m_EventIconsView keeps the player's
 * open or closed choice for the icon panel, so OnActive and SetShowEventBtns can restore it after
 * a dungeon hides it. EnableGuide appends a click delegate to the home button, and DisableGuide
 * removes it by list position, so the two are used as a pair.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Derives from CWindow and overrides its InitWindow, OnActive and OnIconClick hooks. The other
/// public methods are driven from outside or by UI buttons.
/// </summary>
public class CRightTopWIndow : CWindow
{
    /// <summary>
    /// Prefab cloned by CreateEventIndun for every event icon placed under m_EventIcons.
    /// </summary>
    public GameObject m_EventIndunIcon_Prefab;

    /// <summary>
    /// Hidden in InitWindow and afterwards shown or hidden only through SetDungeonMatching.
    /// </summary>
    public GameObject m_DungeonMatchingBtn;

    // Event
    public GameObject m_EventBtn;
    /// <summary>
    /// Parent object of all event icons. OnEventBtn and SetShowEventBtns switch it on and off.
    /// </summary>
    public GameObject m_EventIcons;
    
    /// <summary>
    /// Played forward when the icon panel opens and in reverse when it closes, so it always follows
    /// the panel's state.
    /// </summary>
    public TweenRotation m_EvenTween;
    /// <summary>
    /// The only shown use is UIReset, which hides it.
    /// </summary>
    public UILabel m_EventCount;

    /// <summary>
    /// One record per event dungeon. State 0 is drawn as closed (grey, close mark shown), and
    /// OnIconClick ignores clicks at state 0 for every type except boss.
    /// </summary>
    private class CEventIndun
    {
        public ushort IndunId;
        public ushort State;
        public CEventIndunIcon Icon;
    }
    /// <summary>
    /// Keyed by dungeon id. A repeated AddEventIndun for the same id updates State on the existing
    /// record instead of adding a second icon.
    /// </summary>
    private Dictionary<ushort, CEventIndun> m_EventList = new Dictionary<ushort, CEventIndun>();

    // Channel
    public GameObject m_ChannelBtn;
    /// <summary>
    /// Text is built in ChannelUpdate from the current channel number and an interface text.
    /// </summary>
    public UILabel m_ChannelLabel;

    public GameObject m_CameraBtn;
    public GameObject m_SysMenuBtn;

    /// <summary>
    /// The hero-menu badge and its count label are both set in UpdateNewSprite.
    /// </summary>
    public GameObject m_HeroMenuNewSprite;
    public UILabel m_HeroMenuNewLabel;
    public GameObject m_MailNewSprite;
    public GameObject m_CashShopNewSprite;

    /// <summary>
    /// Remembers the last choice made with OnEventBtn. SetShowEventBtns(false) leaves it untouched,
    /// so a later SetShowEventBtns(true) reopens the panel as the player left it.
    /// </summary>
    private bool m_EventIconsView = false;

    /// <summary>
    /// Puts the window into its starting state: matching button, channel button and icon panel
    /// hidden, with the tween reversed to match the closed panel.
    /// </summary>
    protected override void InitWindow()
    {
        GlobalUtill.GameObjectActive(m_DungeonMatchingBtn.gameObject, false);

        m_ChannelBtn.gameObject.SetActive(false);

        m_EventIcons.SetActive(false);
        m_EvenTween.PlayReverse();
    }

    /// <summary>
    /// Acts only on activation; deactivation just goes to the base class. Inside a dungeon the
    /// event buttons and system menu are hidden and the camera button shown; outside, the reverse.
    /// </summary>
    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);

        if (bActive == true)
        {
            if (Global.InDungeonMgr.IsInDun == true)
            {
                SetShowEventBtns(false);

                m_SysMenuBtn.SetActive(false);
                m_CameraBtn.SetActive(true);
            }
            else
            {
                SetShowEventBtns(true);

                m_SysMenuBtn.SetActive(true);
                m_CameraBtn.SetActive(false);
            }

            // EnableViewTimeNetwork stops any running status coroutine first, so activating the
            // window again does not start a second copy.
            EnableViewTimeNetwork();

            // Asks ContentsMgr to re-check notices each time the window is activated.
            Global.ContentsMgr.CheckNoticContents();
        }
    }

    /// <summary>
    /// Sets the mail badge from UI_POST alone and the cash shop badge from CASHSHOP. The hero-menu
    /// count adds one for each of nine notice types that is set, from CASHSHOP through ATTENDANCE.
    /// For example, with only CASHSHOP and ATTENDANCE set, the badge shows "2"; with none set, both
    /// hero badge objects are hidden.
    /// </summary>
    public void UpdateNewSprite()
    {
        bool bNotice = Global.ContentsMgr.GetNoticContents(ECONTENTS_NOTICE_TYPE.UI_POST);
        GlobalUtill.GameObjectActive(m_MailNewSprite, bNotice);

        // The mail notice checked above is not part of this count.
        int iCount = 0;

        bNotice = Global.ContentsMgr.GetNoticContents(ECONTENTS_NOTICE_TYPE.CASHSHOP);
        GlobalUtill.GameObjectActive(m_CashShopNewSprite, bNotice);
        if(bNotice == true)
        {
            iCount++;
        }

        if (Global.ContentsMgr.GetNoticContents(ECONTENTS_NOTICE_TYPE.EVENT) == true)
        {
            iCount++;
        }

        if (Global.ContentsMgr.GetNoticContents(ECONTENTS_NOTICE_TYPE.HEROMENU_INFO) == true)
        {
            iCount++;
        }

        if (Global.ContentsMgr.GetNoticContents(ECONTENTS_NOTICE_TYPE.COSMIC) == true)
        {
            iCount++;
        }

        if (Global.ContentsMgr.GetNoticContents(ECONTENTS_NOTICE_TYPE.FAIRIES) == true)
        {
            iCount++;
        }
        if (Global.ContentsMgr.GetNoticContents(ECONTENTS_NOTICE_TYPE.REINCARNATION) == true)
        {
            iCount++;
        }
        if (Global.ContentsMgr.GetNoticContents(ECONTENTS_NOTICE_TYPE.TOTEM) == true)
        {
            iCount++;
        }
        if (Global.ContentsMgr.GetNoticContents(ECONTENTS_NOTICE_TYPE.ACHIEVEMENT) == true)
        {
            iCount++;
        }
        if (Global.ContentsMgr.GetNoticContents(ECONTENTS_NOTICE_TYPE.ATTENDANCE) == true)
        {
            iCount++;
        }

        GlobalUtill.GameObjectActive(m_HeroMenuNewSprite, (iCount == 0 ? false : true));
        GlobalUtill.GameObjectActive(m_HeroMenuNewLabel, (iCount == 0 ? false : true));
        // The text is written even when the count is 0 and the label is hidden.
        m_HeroMenuNewLabel.text = iCount.ToString();
    }

    public void SetDungeonMatching(bool bSet)
    {
        GlobalUtill.GameObjectActive(m_DungeonMatchingBtn.gameObject, bSet);
    }

    /// <summary>
    /// Does nothing unless a match is in progress. It opens the hero menu and then, from the
    /// matched dungeon's definition, picks the dungeon or challenge section and the tab. If the
    /// definition is missing, or its type is not in either case list, only the hero menu is opened.
    /// </summary>
    public void OnDungeonMatching()
    {
        if (Global.InDungeonMgr.IsMatching == false) return;

        CHeroMenuWindow cHeroMenuWindow = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
        if (null != cHeroMenuWindow)
        {
            cHeroMenuWindow.SetActiveWindow(true);
            
            // Looks up the dungeon being matched for, not one of the event icons.
            SIndunDEF? IndunData = IGlobal.DataMgr.GetIndunDef(Global.InDungeonMgr.m_MatchingInDunId);
            if (IndunData.HasValue == true)
            {
                switch ((EINDUN_TYPE)IndunData.Value.Type)
                {
                    case EINDUN_TYPE.TIME:
                    case EINDUN_TYPE.EINDUN_TYPE_NORMAL:
                    case EINDUN_TYPE.HARD:
                        {
                            cHeroMenuWindow.OnShowDungeon();

                            // Fetched as an active window after OnShowDungeon. If it is not active
                            // at this point, no tab is chosen and nothing is selected.
                            CDungeonEnterWindow cDungeonEnterWindow = Global.WindowMgr.GetActiveWindow<CDungeonEnterWindow>(EWINDOW_ID.DungeonEnterWindow);
                            if (null != cDungeonEnterWindow)
                            {
                                // Type is stored as Int16, so the enum is cast for the comparison.
                                // TIME maps to the chaos tab, NORMAL to the normal tab, and
                                // anything else reaching here (HARD) to the hard tab.
                                if (IndunData.Value.Type == (Int16)EINDUN_TYPE.TIME)
                                {
                                    cDungeonEnterWindow.SetChaosTab();
                                }
                                else if (IndunData.Value.Type == (Int16)EINDUN_TYPE.EINDUN_TYPE_NORMAL)
                                {
                                    cDungeonEnterWindow.SetNormalTab();
                                }
                                else
                                {
                                    cDungeonEnterWindow.SetHardTab();
                                }
                                cDungeonEnterWindow.SelectDungeon(IndunData);
                            }
                        }
                        break;
                    case EINDUN_TYPE.EINDUN_TYPE_PVP:
                    case EINDUN_TYPE.EINDUN_TYPE_GUILD:
                    case EINDUN_TYPE.EINDUN_TYPE_SIEGEWAR:
                    case EINDUN_TYPE.EINDUN_TYPE_BATTLE:
                    case EINDUN_TYPE.DIMENSION:
                    case EINDUN_TYPE.EINDUN_TYPE_ARENA:
                    case EINDUN_TYPE.TOTEM:
                    case EINDUN_TYPE.EINDUN_TYPE_BOSS:
                    case EINDUN_TYPE.FAIRY:
                    case EINDUN_TYPE.GHOST:
                        {
                            cHeroMenuWindow.OnShowChallenge();

                            CDungeonEnterWindow cDungeonEnterWindow = Global.WindowMgr.GetActiveWindow<CDungeonEnterWindow>(EWINDOW_ID.DungeonEnterWindow);
                            if (null != cDungeonEnterWindow)
                            {
                                // For challenge types the tab depends on the price type, not the
                                // dungeon type: TIME pricing opens the time tab and every other
                                // pricing opens the normal tab.
                                if (IndunData.Value.PriceType == (Int16)EINDUN_PRICE.TIME)
                                {
                                    cDungeonEnterWindow.SetChallenge_TimeTab();
                                }
                                else
                                {
                                    cDungeonEnterWindow.SetChallenge_NormalTab();
                                }
                                cDungeonEnterWindow.SelectDungeon(IndunData);
                            }
                        }
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Works in two phases. First, per-type side effects: network matching-state requests, the
    /// stored siege id and a one-time boss prompt. Second, creating or updating the icon. Some
    /// cases return before the icon phase, so those events get no icon at all. If no definition is
    /// found for IndunId, nothing happens.
    /// </summary>
    public void AddEventIndun(UInt16 IndunId, UInt16 State, UInt32 LifeTime, UInt32 ClearCount, UInt32 MaxClearCount)
    {
        SIndunDEF? IndunData = IGlobal.DataMgr.GetIndunDef(IndunId);
        if (IndunData != null)
        {
            switch ((EINDUN_TYPE)IndunData.Value.Type)
            {
                case EINDUN_TYPE.DIMENSION:
                    {
                        // DIMENSION events never get an icon.
                        return;
                    }
                case EINDUN_TYPE.EINDUN_TYPE_GUILD:
                    {
                        // With no guild the method returns and no icon is made. Inside a dungeon
                        // it only skips the request, and the icon is still made.
                        if (Global.HERO.ObjectIdentity.m_GuildId == 0) return;
                        if (Global.InDungeonMgr.IsInDun == true) break;

                        Global.NetworkMgr.ReqGuildWarEventMatchingState(IndunData.Value.Id);
                    }
                    break;
                case EINDUN_TYPE.EINDUN_TYPE_SIEGEWAR:
                    {
                        // The siege dungeon id is stored whatever the guild or state. Siegewar()
                        // later reads it from here instead of from the clicked icon.
                        Global.InDungeonMgr.SiegeWar.SiegeWarIndunId = IndunData.Value.Id;
                        CSiegeWindow Window = Global.WindowMgr.GetActiveWindow<CSiegeWindow>(EWINDOW_ID.SiegeWindow);
                        if (Window != null) Window.SetSiegeInfo(Global.InDungeonMgr.SiegeWar.SiegeWarIndunId);

                        // Without a guild the icon is still created; only the matching-state
                        // request is skipped.
                        if (Global.HERO.ObjectIdentity.m_GuildId == 0) break;

                        Global.NetworkMgr.ReqSiegeWarEventMatchingState(IndunData.Value.Id);

                    }
                    break;
                case EINDUN_TYPE.EINDUN_TYPE_PVP:
                    {
                        // The request is skipped when the event is closed, the hero is in a
                        // dungeon, or the INDUNGEON network lock is held. The icon is updated in
                        // every case.
                        if (State == 0) break;
                        if (Global.InDungeonMgr.IsInDun == true) break;
                        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.INDUNGEON)) break;

                        Global.NetworkMgr.ReqPvpEventMatchingState(IndunData.Value.Id);
                    }
                    break;
                case EINDUN_TYPE.EINDUN_TYPE_BATTLE:
                    {
                        // Same three gates as PVP, but the request goes to the battle matching
                        // state.
                        if (State == 0) break;
                        if (Global.InDungeonMgr.IsInDun == true) break;
                        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.INDUNGEON)) break;

                        Global.NetworkMgr.ReqBattleEventMatchingState(IndunData.Value.Id);
                    }
                    break;
                case EINDUN_TYPE.EINDUN_TYPE_BOSS:
                    {
                        // A closed boss event clears the flag, so the next time it opens the
                        // player is prompted again.
                        if (State == 0)
                        {
                            Global.InDungeonMgr.IsBossIndunNotice = false;
                            break;
                        }

                        // While any of these modes is running, the code breaks out before the flag
                        // is set, so the prompt can still come later.
                        if (Global.InDungeonMgr.Pvp.IsPvp) break;
                        if (Global.InDungeonMgr.GuildWar.IsGuildWar) break;
                        if (Global.InDungeonMgr.SiegeWar.IsSiegeWar) break;
                        if (Global.InDungeonMgr.Battle.IsBattle) break;

                        if (Global.InDungeonMgr.IsBossIndunNotice == false)
                        {
                            if (IndunData.HasValue == true)
                            {
                                // Even when the hero's level is below LevMin, execution falls
                                // through to set the flag below. That hero is not prompted again
                                // until a state-0 update clears it.
                                if (IndunData.Value.LevMin <= Global.HERO.ObjectInfo.m_Lev)
                                {

                                    String Message = IGlobal.DataMgr.GetInterFaceText(333);

                                    // On Yes, the in-dungeon state is checked again, because the
                                    // player may have entered one while the box was open. If not
                                    // in a dungeon, the hero menu's challenge section opens on the
                                    // normal tab with this boss dungeon selected.
                                    Global.WindowMgr.CreateMsgBox(Message, EMSG_BOX_STYLE.YesNo, this, delegate (bool bResult) { if (bResult == true) {

                                        if (Global.InDungeonMgr.IsInDun == true)
                                        {
                                            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(419), EMSG_BOX_STYLE.Ok, this);
                                            return;
                                        }

                                        CHeroMenuWindow cHeroMenuWindow = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
                                        if (null != cHeroMenuWindow)
                                        {
                                            cHeroMenuWindow.SetActiveWindow(true);
                                            cHeroMenuWindow.OnShowChallenge();

                                            CDungeonEnterWindow cDungeonEnterWindow = Global.WindowMgr.GetActiveWindow<CDungeonEnterWindow>(EWINDOW_ID.DungeonEnterWindow);
                                            if (cDungeonEnterWindow != null)
                                            {
                                                cDungeonEnterWindow.SetChallenge_NormalTab();
                                                cDungeonEnterWindow.SelectDungeon(IndunData);
                                            }
                                        }
                                    }
                                });
                                }
                            }
                        }
                        // Marks the prompt as handled, so repeated open updates do not show it
                        // again.
                        Global.InDungeonMgr.IsBossIndunNotice = true;
                    }
                    break;
            }


            CEventIndun Event;
            // The icon phase runs for every type that reached here, including those whose request
            // was skipped.
            if (m_EventList.ContainsKey(IndunId) != true)
            {
                Event = new CEventIndun();
                Event.IndunId = IndunId;
                Event.State = State;

                // Created under m_EventIcons with a null method name. Clicks reach this window
                // through OnIconClick, which reads the id stored in Icon.Data.
                Event.Icon = CreateEventIndun(m_EventIcons, this, null).GetComponent<CEventIndunIcon>();
                Event.Icon.SetSize(60, 60);
                Event.Icon.SetLabelPos(CBaseIcon.ELABEL.BottomRight, new Vector3(30.0f, -64.0f), UIWidget.Pivot.Center);
                if (Event.Icon != null)
                {
                    Event.Icon.gameObject.SetActive(true);
                    Event.Icon.Data = Event.IndunId;

                    // The grid slot comes from the entry count before adding: slot i goes to x =
                    // -80*((i%3)+1), y = -80*(i/3). For example, slot 0 is (-80,0), slot 2 is
                    // (-240,0) and slot 4 is (-160,-80): rows of three that grow left and down.
                    // Positions are not recomputed later.
                    int iLocalIndex = m_EventList.Count;
                    Event.Icon.transform.localPosition = new Vector3(-80 * ((iLocalIndex % 3) + 1), -80 * (iLocalIndex / 3), 0);
                }
                m_EventList.Add(Event.IndunId, Event);
            }
            else
            {
                // An existing entry keeps its icon and grid slot; only its state changes.
                m_EventList[IndunId].State = State;

                Event = m_EventList[IndunId];
            }

            if (Event.Icon != null)
            {
                // The "clear / max" label, for example "3 / 5", appears only when both counts are
                // non-zero. Otherwise the label is emptied.
                if (ClearCount != 0 && MaxClearCount != 0)
                {
                    Event.Icon.SetLabelText(CBaseIcon.ELABEL.BottomRight, String.Format("{0} / {1}", ClearCount, MaxClearCount));
                }
                else
                {
                    Event.Icon.SetLabelText(CBaseIcon.ELABEL.BottomRight, string.Empty);
                }

                // The life time is set again on every call, for new and existing icons alike.
                Event.Icon.SetCoolTime(LifeTime, true);

                // The back sprite is chosen per type. PVP events get a sprite only for the two
                // listed sub types, and types with no case here keep the icon's existing sprite.
                switch ((EINDUN_TYPE)IndunData.Value.Type)
                {
                    case EINDUN_TYPE.EINDUN_TYPE_BOSS:
                        {
                            Event.Icon.SetBackSprite(160);
                        }
                        break;
                    case EINDUN_TYPE.EINDUN_TYPE_GUILD:
                        {
                            Event.Icon.SetBackSprite(162);
                        }
                        break;
                    case EINDUN_TYPE.EINDUN_TYPE_SIEGEWAR:
                        {
                            Event.Icon.SetBackSprite(164);
                        }
                        break;
                    case EINDUN_TYPE.EINDUN_TYPE_BATTLE:
                        {
                            Event.Icon.SetBackSprite(165);
                        }
                        break;
                    case EINDUN_TYPE.EINDUN_TYPE_PVP:
                        {
                            if (IndunData.Value.SubType == 410)
                            {
                                Event.Icon.SetBackSprite(161);
                            }
                            if (IndunData.Value.SubType == 411)
                            {
                                Event.Icon.SetBackSprite(163);
                            }
                        }
                        break;
                }
                // Any positive state draws the icon as open. State 0 greys the button's default
                // color and shows the close mark.
                if (State > 0)
                {
                    Event.Icon.m_Button.defaultColor = Color.white;
                    Event.Icon.m_Close.SetActive(false);
                }
                else
                {
                    Event.Icon.m_Button.defaultColor = Color.gray;
                    Event.Icon.m_Close.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Destroys every icon object before emptying the dictionary, so no icon outlives its entry.
    /// After this, new icons start again at grid slot 0.
    /// </summary>
    public void RemoveEventIndun()
    {
        foreach (var data in m_EventList)
        {
            CEventIndun Event = data.Value;
            if (Event != null)
            {
                Destroy(Event.Icon.gameObject);
            }
        }
        m_EventList.Clear();
    }

    /// <summary>
    /// Ends with the event count label hidden whatever the loop finds.
    /// </summary>
    public void UIReset()
    {
        int Count = 0;
        foreach (var data in m_EventList)
        {
            CEventIndun Event = data.Value;

            SIndunDEF? IndunData = IGlobal.DataMgr.GetIndunDef(Event.IndunId);

            if (IndunData.HasValue == true && (EINDUN_TYPE)IndunData.Value.Type == EINDUN_TYPE.EINDUN_TYPE_SIEGEWAR) continue;

            if (Event.State == 1)
            {
                Count++;
            }
        }
        m_EventCount.gameObject.SetActive(false);
    }

    /// <summary>
    /// Clones the icon prefab under parent through WindowMgr.MakeIcon, passing the target and
    /// method name on unchanged.
    /// </summary>
    public GameObject CreateEventIndun(GameObject parent, MonoBehaviour Event, string methodName)
    {
        GameObject CloneObject = m_EventIndunIcon_Prefab;
        return Global.WindowMgr.MakeIcon(CloneObject, parent, Event, methodName);
    }

    /// <summary>
    /// Showing restores the panel and tween to the remembered m_EventIconsView choice. Hiding turns
    /// off the button and panel without changing that choice.
    /// </summary>
    public void SetShowEventBtns(bool bShow)
    {
        if (bShow == true)
        {
            GlobalUtill.GameObjectActive(m_EventBtn, true);
            GlobalUtill.GameObjectActive(m_EventIcons, m_EventIconsView);

            if (m_EventIconsView == true)
            {
                m_EvenTween.PlayForward();
            }
            else
            {
                m_EvenTween.PlayReverse();
            }
        }
        else
        {
            GlobalUtill.GameObjectActive(m_EventBtn, false);
            GlobalUtill.GameObjectActive(m_EventIcons, false);
        }
    }

    /// <summary>
    /// Icon.Data holds the boxed ushort id set in AddEventIndun. The dictionary indexer needs that
    /// id to be present, so this handles only icons created by AddEventIndun. Boss clicks go
    /// through even at state 0 and open the ranking window; the other listed types are ignored
    /// while closed.
    /// </summary>
    public override void OnIconClick(CBaseIcon Icon)
    {
        CEventIndun Data = m_EventList[(UInt16)Icon.Data];
        SIndunDEF? Def = IGlobal.DataMgr.GetIndunDef((UInt16)Icon.Data);
        if (Def.HasValue)
        {
            if ((EINDUN_TYPE)Def.Value.Type == EINDUN_TYPE.EINDUN_TYPE_BOSS)
            {
                BossIndun(Data);
            }
            else if ((EINDUN_TYPE)Def.Value.Type == EINDUN_TYPE.EINDUN_TYPE_SIEGEWAR)
            {
                if (Data.State == 0) return;

                Siegewar();
            }
            else if ((EINDUN_TYPE)Def.Value.Type == EINDUN_TYPE.EINDUN_TYPE_PVP)
            {
                if (Data.State == 0) return;

                Pvp(Def);
            }
            else if ((EINDUN_TYPE)Def.Value.Type == EINDUN_TYPE.EINDUN_TYPE_BATTLE)
            {
                if (Data.State == 0) return;

                Battle(Def);
            }
            else if ((EINDUN_TYPE)Def.Value.Type == EINDUN_TYPE.EINDUN_TYPE_GUILD)
            {
                if (Data.State == 0) return;

                GuildPvp(Def);
            }
        }
    }

    /// <summary>
    /// Runs its checks in order: guild membership, then the in-dungeon message, then the matching
    /// check, then the GUILD_WAR contents gate. Only after all of them does it open the hero menu's
    /// guild section, and it sets the guild toggle only if the guild window is active.
    /// </summary>
    void GuildPvp(SIndunDEF? Def)
    {
        if (Global.GuildMgr.IsGuild == false) return;

        if (Global.InDungeonMgr.IsInDun == true)
        {
            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(419), EMSG_BOX_STYLE.Ok, this);
            return;
        }

        if (Global.InDungeonMgr.IsMatching == true)
        {
            SIndunDEF? MatchingIndunDef = IGlobal.DataMgr.GetIndunDef(Global.InDungeonMgr.m_MatchingInDunId);
            if (MatchingIndunDef.HasValue == true)
            {
                if (Def.Value.Type != (short)EINDUN_TYPE.EINDUN_TYPE_GUILD)
                {
                    Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(418), EMSG_BOX_STYLE.Ok, this);
                    return;
                }
            }
        }

        if (Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.GUILD_WAR, true, this) == false)
        {
            return;
        }

        CHeroMenuWindow cHeroMenuWindow = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
        if (null != cHeroMenuWindow)
        {
            cHeroMenuWindow.SetActiveWindow(true);
            cHeroMenuWindow.OnShowGuild();

            CGuildWindow Window = Global.WindowMgr.GetActiveWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);
            if (Window != null && Window.IsActive() == true)
            {
                Window.SetToggle((int)EGUILD_TOGGLE.GUILD);
            }
        }
    }

    /// <summary>
    /// Uses the siege id stored by AddEventIndun. Unlike AddEventIndun, which only refreshes an
    /// already active siege window, this asks for the window through GetDynamicWindow.
    /// </summary>
    void Siegewar()
    {
        if (Global.InDungeonMgr.IsInDun == true)
        {
            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(419), EMSG_BOX_STYLE.Ok, this);
            return;
        }

        CSiegeWindow Window = Global.WindowMgr.GetDynamicWindow<CSiegeWindow>(EWINDOW_ID.SiegeWindow);
        if (Window != null) Window.SetSiegeInfo(Global.InDungeonMgr.SiegeWar.SiegeWarIndunId);
    }

    /// <summary>
    /// Checks run in order: in dungeon, matching, level, then the PVP contents gate. The screen
    /// then opens on the challenge section's normal tab with this dungeon selected.
    /// </summary>
    void Pvp(SIndunDEF? Def)
    {
        if (Global.InDungeonMgr.IsInDun == true)
        {
            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(419), EMSG_BOX_STYLE.Ok, this);
            return;
        }

        if (Global.InDungeonMgr.IsMatching == true)
        {
            SIndunDEF? MatchingIndunDef = IGlobal.DataMgr.GetIndunDef(Global.InDungeonMgr.m_MatchingInDunId);
            if (MatchingIndunDef.HasValue == true)
            {
                if (Def.Value.Type != (short)EINDUN_TYPE.EINDUN_TYPE_PVP)
                {
                    Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(418), EMSG_BOX_STYLE.Ok, this);
                    return;
                }
            }
        }

        if (Def.HasValue)
        {
            // LevMin 0 means there is no level gate. When the hero's level is below it, a message
            // is built from text 274 with the field name and the required level. If no field
            // definition exists for this id, the click still stops, with no message.
            if (Def.Value.LevMin != 0)
            {
                if (Def.Value.LevMin > Global.HERO.ObjectInfo.m_Lev)
                {
                    SFieldDEF? FieldDef = IGlobal.DataMgr.GetFieldDef(Def.Value.Id);
                    if (FieldDef.HasValue)
                    {
                        String Message = String.Format(IGlobal.DataMgr.GetInterFaceText(274), IGlobal.DataMgr.GetNameText(FieldDef.Value.NameId), Def.Value.LevMin);
                        Global.WindowMgr.CreateMsgBox(Message, EMSG_BOX_STYLE.Ok, this);
                    }
                    return;
                }
            }
        }

        if (Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.PVP, true, this) == false)
        {
            return;
        }

        CHeroMenuWindow cHeroMenuWindow = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
        if (null != cHeroMenuWindow)
        {
            cHeroMenuWindow.SetActiveWindow(true);
            cHeroMenuWindow.OnShowChallenge();

            CDungeonEnterWindow cDungeonEnterWindow = Global.WindowMgr.GetActiveWindow<CDungeonEnterWindow>(EWINDOW_ID.DungeonEnterWindow);
            if (cDungeonEnterWindow != null)
            {
                cDungeonEnterWindow.SetChallenge_NormalTab();
                cDungeonEnterWindow.SelectDungeon(Def);
            }
        }
    }

    /// <summary>
    /// Follows the same sequence as Pvp, including the PVP contents gate, but the matching check is
    /// against the battle type.
    /// </summary>
    void Battle(SIndunDEF? Def)
    {
        if (Global.InDungeonMgr.IsInDun == true)
        {
            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(419), EMSG_BOX_STYLE.Ok, this);
            return;
        }

        if (Global.InDungeonMgr.IsMatching == true)
        {
            SIndunDEF? MatchingIndunDef = IGlobal.DataMgr.GetIndunDef(Global.InDungeonMgr.m_MatchingInDunId);
            if (MatchingIndunDef.HasValue == true)
            {
                if (Def.Value.Type != (short)EINDUN_TYPE.EINDUN_TYPE_BATTLE)
                {
                    Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(418), EMSG_BOX_STYLE.Ok, this);
                    return;
                }
            }
        }

        if (Def.HasValue)
        {
            if (Def.Value.LevMin != 0)
            {
                if (Def.Value.LevMin > Global.HERO.ObjectInfo.m_Lev)
                {
                    SFieldDEF? FieldDef = IGlobal.DataMgr.GetFieldDef(Def.Value.Id);
                    if (FieldDef.HasValue)
                    {
                        String Message = String.Format(IGlobal.DataMgr.GetInterFaceText(274), IGlobal.DataMgr.GetNameText(FieldDef.Value.NameId), Def.Value.LevMin);
                        Global.WindowMgr.CreateMsgBox(Message, EMSG_BOX_STYLE.Ok, this);
                    }
                    return;
                }
            }
        }

        if (Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.PVP, true, this) == false)
        {
            return;
        }

        CHeroMenuWindow cHeroMenuWindow = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
        if (null != cHeroMenuWindow)
        {
            cHeroMenuWindow.SetActiveWindow(true);
            cHeroMenuWindow.OnShowChallenge();

            CDungeonEnterWindow cDungeonEnterWindow = Global.WindowMgr.GetActiveWindow<CDungeonEnterWindow>(EWINDOW_ID.DungeonEnterWindow);
            if (cDungeonEnterWindow != null)
            {
                cDungeonEnterWindow.SetChallenge_NormalTab();
                cDungeonEnterWindow.SelectDungeon(Def);
            }
        }
    }

    /// <summary>
    /// Works as a toggle. If the ranking window is already active it is closed; otherwise it is
    /// opened next to the icon, filled from cached rankings, or a ranking request is sent.
    /// </summary>
    void BossIndun(CEventIndun Data)
    {
        CBossRankingWindow BossRankingWindow = Global.WindowMgr.GetActiveWindow<CBossRankingWindow>(EWINDOW_ID.BossRankingWindow);

        if (BossRankingWindow == null)
        {
            BossRankingWindow = Global.WindowMgr.GetDynamicWindow<CBossRankingWindow>(EWINDOW_ID.BossRankingWindow);

            if (BossRankingWindow == null) return;

            // The icon is shifted by (-270,-100) only long enough to read its world position as a
            // screen point, then moved back. For example, an icon at (-80,0) is measured at
            // (-350,-100) and ends at (-80,0) again.
            Transform transform = Data.Icon.transform;
            Vector3 position = transform.localPosition;
            position.x = position.x - 270;
            position.y = position.y - 100;
            transform.localPosition = position;

            Vector2 result = UICamera.currentCamera.WorldToScreenPoint(transform.position);
            position.x = position.x + 270;
            position.y = position.y + 100;
            transform.localPosition = position;

            BossRankingWindow.SetPosition(result);
            BossRankingWindow.SetIndunId(Data.IndunId);

            // The dungeon button is enabled only outside a dungeon and while the event is open.
            if (Global.InDungeonMgr.IsInDun)
            {
                BossRankingWindow.SetDungeonButton(false);
            }
            else if (Data.State > 0)
            {
                BossRankingWindow.SetDungeonButton(true);
            }
            else
            {
                BossRankingWindow.SetDungeonButton(false);
            }

            // A request is sent when no cached list exists or GetDungeonRankingSyn returns true.
            // If the INDUNGEON lock is held at that moment, nothing is requested, and the window
            // is left without ranking data for this opening.
            bool bIsRankingRequest = false;

            List<PacketDataDef.INDUNEVENTRANK_INFO> RankList = Global.InDungeonMgr.GetDungeonRanking(Data.IndunId);
            if (Global.InDungeonMgr.GetDungeonRankingSyn(Data.IndunId) == true)
            {
                bIsRankingRequest = true;
            }
            if (RankList == null)
            {
                bIsRankingRequest = true;
            }
            if (bIsRankingRequest)
            {
                if (Global.NetworkMgr.IsNetLock(ENET_LOCK.INDUNGEON) == false)
                {
                    Global.NetworkMgr.ReqIndunEventRanking(Data.IndunId);
                }
            }
            else
            {
                // The cache path adds the hero's own record when one exists, then every cached
                // entry in list order, and finally refreshes the window.
                PacketDataDef.INDUNEVENTRANK_INFO? info = Global.InDungeonMgr.GetHeroRecord(Data.IndunId);

                if (info != null)
                {
                    BossRankingWindow.HeroRecord(info.Value.Rank, info.Value.Score);
                }

                for (int i = 0; i < RankList.Count; i++)
                {
                    BossRankingWindow.AddRanking(RankList[i].Rank, RankList[i].szName, RankList[i].Score);
                }
                BossRankingWindow.UpdateUI();
            }
        }
        else
        {
            BossRankingWindow.SetActiveWindow(false);
        }
        return;
    }

    /// <summary>
    /// The button is hidden inside a dungeon and when the channel number is 0. Otherwise
    /// GlobalLocal.IsFirstChannelNum decides whether the number goes before or after text 297. For
    /// channel 3, that gives "3" followed by the text, or the text followed by "3".
    /// </summary>
    public void ChannelUpdate()
    {
        if (Global.InDungeonMgr.IsInDun == true)
        {
            m_ChannelBtn.gameObject.SetActive(false);
            return;                
        }

        if (Global.ChannelMgr.m_CurChannelNum != 0)
        {
            if (m_ChannelBtn.gameObject.activeSelf == false)
                m_ChannelBtn.gameObject.SetActive(true);
            
            if (GlobalLocal.IsFirstChannelNum == true)
            {
                m_ChannelLabel.text = string.Format("{0}{1}", Global.ChannelMgr.m_CurChannelNum, IGlobal.DataMgr.GetInterFaceText(297));
            }
            else
            {
                m_ChannelLabel.text = string.Format("{0}{1}", IGlobal.DataMgr.GetInterFaceText(297), Global.ChannelMgr.m_CurChannelNum);
            }
        }
        else
        {
            m_ChannelBtn.gameObject.SetActive(false);
        }
    }
        
    /// <summary>
    /// Blocked with popup text 336 inside a dungeon, or when the current scene's PvpType is
    /// Friendly or above. Otherwise, unless the LOGIN lock is held, the waiting indicator starts
    /// and the server list is requested.
    /// </summary>
    public void OnBtnChannel()
    {
        if (Global.InDungeonMgr.IsInDun == true)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(336));
            return;
        }

        if (Global.SceneMgr.CurrentDef.Value.PvpType >= (int)EPVP_MODE.Friendly)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(336));
            return;
        }

        if (false == Global.NetworkMgr.IsNetLock(ENET_LOCK.LOGIN))
        {
            Global.WindowMgr.WaitingWindow.Play(true);
            Global.NetworkMgr.ReqServerInfoList();
        }
    }    
    public void OnHome()
    {
        // While the minimap is active, the home button does nothing.
        CMapWindow cMapWindow = Global.WindowMgr.GetActiveWindow<CMapWindow>(EWINDOW_ID.MapWindow);

        if (null != cMapWindow && true == cMapWindow.IsActiveMiniMap()) return;
        
        // 영웅창 오픈
        Global.WindowMgr.ShowWindow(EWINDOW_ID.HeroMenuWindow);
    }
    
    public void OnEventBtn()
    {
        // The panel's own active flag decides which way to toggle, and the choice is saved for
        // SetShowEventBtns.
        if (m_EventIcons.activeSelf == true)
        {
            m_EventIconsView = false;
            m_EventIcons.SetActive(false);
            m_EvenTween.PlayReverse();
        }
        else
        {
            m_EventIconsView = true;
            m_EventIcons.SetActive(true);
            m_EvenTween.PlayForward();
        }
    }

    /// <summary>
    /// Returns the active hero menu if there is one, and otherwise the one from GetDynamicWindow.
    /// It activates the window only if it is not already active, and returns null when neither
    /// lookup finds a window.
    /// </summary>
    CHeroMenuWindow ShowHeroWin()
    {
        CHeroMenuWindow cHeroMenuWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
        if (null == cHeroMenuWindow)
        {
            cHeroMenuWindow = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
        }

        if (null == cHeroMenuWindow) return null;

        if (false == cHeroMenuWindow.IsActive())
        {
            cHeroMenuWindow.SetActiveWindow(true);
        }

        return cHeroMenuWindow;
    }

    public void OnShowCashShop()
    {
        CHeroMenuWindow cHeroMenuWindow = ShowHeroWin();
        if (null != cHeroMenuWindow)
        {
            cHeroMenuWindow.OnShowCashShop();
        }
    }

    public void OnShowPost()
    {
        CHeroMenuWindow cHeroMenuWindow = ShowHeroWin();
        if (null != cHeroMenuWindow)
        {
            cHeroMenuWindow.OnShowPost();
        }
    }

    public void OnShowNotice()
    {
        CWebNoticeWindow cWebNoticeWindow = Global.WindowMgr.GetDynamicWindow<CWebNoticeWindow>(EWINDOW_ID.WebNoticeWindow);
        if (null != cWebNoticeWindow)
        {
            // Opens the notice web view with text 790 as its title and the game manager's URL.
            cWebNoticeWindow.Init(EWEB_TYPE.Notice, IGlobal.DataMgr.GetInterFaceText(790), Global.GameMgr.URL);
        }
    }
    /// <summary>
    /// Ignored inside a dungeon. It only opens the system menu and never closes one that is already
    /// active.
    /// </summary>
    public void OnSysBackButton()
    {
        if (Global.InDungeonMgr.IsInDun) return;

        CSystemMenuWindow cSystemMenuWindow = Global.WindowMgr.GetDynamicWindow<CSystemMenuWindow>(EWINDOW_ID.SystemMenuWindow);
        if (null != cSystemMenuWindow && false == cSystemMenuWindow.IsActive())
        {
            cSystemMenuWindow.SetActiveWindow(true);
        }
    }

    public void OnCamera()
    {
        // Moves the option to its next camera view and zooms to that view's configured camera
        // option, passing 0.5f as the first argument.
        int index = Global.GameMgr.m_Option.NextCameraView();
        Global.CurrentCamera.SetZoom(0.5f, Global.GameMgr.m_Option.CameraOptions[index]);
    }

    /// <summary>
    /// One builder is reused for every piece of the status line, so each piece clears it before
    /// use.
    /// </summary>
    StringBuilder SB = new StringBuilder();

    /// <summary>
    /// Cached pieces of the status line. Each is rebuilt only when its source value changes, and
    /// the label is written only when at least one piece changed.
    /// </summary>
    String m_strDeviceTime = String.Empty;
    String m_strSystemTime = String.Empty;
    String m_strNetworkReachability = String.Empty;

    int m_Hour = 0;
    int m_Minute = 0;
    /// <summary>
    /// Starts at 0; the network text is rebuilt only when Application.internetReachability differs
    /// from the stored value.
    /// </summary>
    NetworkReachability m_NetworkReachability = 0;
    UInt32 m_DeviceNetWorkPing = 0;

    public UILabel m_DeviceLabel1 = null;

    /// <summary>
    /// The coroutine is stopped by name before any restart, so at most one copy runs. It is started
    /// only while the ViewTimeNetwork option is on.
    /// </summary>
    public void EnableViewTimeNetwork()
    {
        StopCoroutine("Coroutine_Device1");

        if (Global.GameMgr.m_Option.ViewTimeNetwork == true)
        {
            m_DeviceLabel1.gameObject.SetActive(true);
            StartCoroutine("Coroutine_Device1");
        }
        else
        {
            m_DeviceLabel1.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Checks the clock, reachability and NetworkMgr.SystemTime once per second. For example, 09:05
    /// on WiFi with SystemTime 120 gives "09:05 WiFi   120 ms". With SystemTime below 100, the ms
    /// part is empty.
    /// </summary>
    IEnumerator Coroutine_Device1()
    {
        WaitForSeconds Wait = new WaitForSeconds(1.0f);

        while (true)
        {
            DateTime Time = DateTime.Now;
            bool bUpdate = false;

            if (m_Hour != Time.Hour || m_Minute != Time.Minute)
            {
                m_Hour = Time.Hour;
                m_Minute = Time.Minute;

                SB.Clear();
                SB.AppendFormat("{0:00}:{1:00}", m_Hour, m_Minute);
                m_strDeviceTime = SB.ToString();
                bUpdate = true;
            }

            if (m_NetworkReachability != Application.internetReachability)
            {
                m_NetworkReachability = Application.internetReachability;
                SB.Clear();

                switch (m_NetworkReachability)
                {
                    // Reachability values other than these two cases leave the network part empty.
                    case NetworkReachability.ReachableViaCarrierDataNetwork:
                        {
                            SB.Append(" 3G/4G");
                        }
                        break;
                    case NetworkReachability.ReachableViaLocalAreaNetwork:
                        {
                            SB.Append(" WiFi");
                        }
                        break;
                }
                m_strNetworkReachability = SB.ToString();
                bUpdate = true;
            }

            if (m_DeviceNetWorkPing != Global.NetworkMgr.SystemTime)
            {
                SB.Clear();

                m_DeviceNetWorkPing = Global.NetworkMgr.SystemTime;
                // Values below 100 still update m_DeviceNetWorkPing but produce an empty part.
                if (Global.NetworkMgr.SystemTime >= 100)
                {
                    SB.AppendFormat("   {0} ms", m_DeviceNetWorkPing);
                }
                else
                {
                    SB.Append(String.Empty);
                }
                m_strSystemTime = SB.ToString();
                bUpdate = true;
            }

            if (bUpdate == true)
            {
                // The three cached parts are joined in a fixed order: time, network, then the ms
                // value.
                SB.Clear();
                SB.Append(m_strDeviceTime);
                SB.Append(m_strNetworkReachability);
                SB.Append(m_strSystemTime);

                m_DeviceLabel1.text = SB.ToString();
            }
            yield return Wait;
        }
    }

    /// <summary>
    /// Looks up the home button by its child path under this window. It logs an error and returns
    /// null if the path or the UIButton is missing.
    /// </summary>
    private UIButton GetGuideBtn()
    {
        Transform _trf = transform.Find("WindowBack/Home Button");
        if (_trf == null)
        {
            Debug.LogError("FindChild ... WindowBack/Home Button == null");
            return null;
        }

        UIButton _ub = _trf.GetComponent<UIButton>();

        if (_ub == null)
        {
            Debug.LogError("UB == null");
            return null;
        }
        return _ub;
    }

    //  단계 시작.
    public void EnableGuide(MonoBehaviour target, string FunctionName, out GameObject go, out UIWidget widget)
    {
        // Both outputs stay null when the button cannot be found.
        go = null;
        widget = null;
        UIButton _ub = GetGuideBtn();

        if (_ub != null)
        {
            // The delegate is appended to the end of the button's onClick list. DisableGuide
            // removes the entry at index 1, so this one must be the second entry: the button
            // should have exactly one handler before this call, and EnableGuide should run once
            // per DisableGuide.
            EventDelegate _dele = new EventDelegate(target, FunctionName);
            _ub.onClick.Add(_dele);

            go = _ub.gameObject;
            // GetComponentInChildren also checks the button's own object, so widget can be on the
            // button itself.
            widget = _ub.GetComponentInChildren<UIWidget>();
        }
    }

    public void DisableGuide()
    {
        UIButton _ub = GetGuideBtn();

        if (_ub != null)
        {
            // Removes the second onClick entry, which is the delegate appended by EnableGuide when
            // the precondition above holds.
            _ub.onClick.RemoveAt(1);
        }
    }

}
