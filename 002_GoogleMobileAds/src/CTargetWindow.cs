/*
 * Shows the selected target's name, icons and health, using one of three layouts: a boss layout, a
 * normal layout, or an arena panel with HP and MP numbers. SetTarget picks the layout through
 * SetMonster or SetCharacter and resets the bars with Reset. It then starts Coroutine_HP, which
 * checks the target at the end of each frame and tweens a bar only when HP or MP changed. The boss
 * bar splits total HP across the stacked m_BossHpBarBack layers, each worth m_BossRate.
 * OnFunctionBtn copies target data into fields that most of the popup-menu callbacks read later.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;

public class CTargetWindow : CWindow
{
    public GameObject m_Normal = null;
    public GameObject m_Boss = null;

    public UILabel m_NameLabel = null;
    public UISprite m_RaceSprite = null;

    public UILabel m_BossNameLabel = null;
    public UISprite m_BossRaceSprite = null;

    public TweenSlider m_TweenHpBar = null;
    public UISlider m_BossHpBar = null;
    public TweenSlider m_TweenBossHpBar = null;
    public UISprite[] m_BossHpBarBack = null;

    public UI2DSprite m_MonterSprite = null;

    public CButtonControl m_FunctionBtn = null;

    public GameObject m_Arena = null;
    public UILabel m_ArenaLevelLabel = null;
    public TweenSlider m_ArenaHpBar = null;
    public TweenSlider m_ArenaMpBar = null;
    public TweenCountPoint m_ArenaHpLabel = null;
    public TweenCountPoint m_ArenaMpLabel = null;
    public TweenCountPoint m_ArenaMaxHpLabel = null;
    public TweenCountPoint m_ArenaMaxMpLabel = null;
    public UISprite m_ArenaFace = null;



    /// <summary>
    /// Fraction of total HP that one boss bar layer stands for, e.g. 4 layers give 0.25.
    /// </summary>
    private float m_BossRate = 0.0f;
    /// <summary>
    /// Set by SetMonster and cleared by SetCharacter. It decides whether Reset, Coroutine_HP and
    /// CheckTargetState use the layered boss bar or the single bar.
    /// </summary>
    private bool m_IsBoss = false;
    /// <summary>
    /// Index of the layer currently bound as the boss bar foreground. ResetBossHpBar sets it to -1,
    /// so the next SetBossHpBar that computes a real layer always rebinds.
    /// </summary>
    private int m_BackId = -1;
    /// <summary>
    /// Last HP and MP values applied by Coroutine_HP. Reset zeroes them so a new target with
    /// nonzero values updates the bars on the first poll.
    /// </summary>
    protected int m_Hp = 0;
    protected int m_Mp = 0;
    protected CBaseObject m_Target = null;
    /// <summary>
    /// Copied from m_Target in OnFunctionBtn. Every popup callback except ReqInviteGuild reads
    /// these copies instead of m_Target.
    /// </summary>
    private string m_TargetUserName = null;
    private ulong m_TargetCharacterIdx = 0;
    private ushort m_TargetClass = 0;
    private ushort m_TargetRace = 0;

    /// <summary>
    /// Shared builder; each use clears it first.
    /// </summary>
    protected StringBuilder SB = new StringBuilder();

    protected override void InitWindow()
    {
        // hp bar
        m_TweenHpBar.value = 1.0f;
        m_TweenHpBar.from = 1.0f;
        m_TweenHpBar.to = 1.0f;
        // For example, 4 layers give 0.25 per layer.
        m_BossRate = 1.0f / m_BossHpBarBack.Length;

        // 처음에 보스Hp바 숨긴다
        m_BossHpBar.gameObject.SetActive(false);

        // Btn
        m_FunctionBtn.gameObject.SetActive(false);

        // Arena
        m_Arena.SetActive(false);
    }

    public override void OnActive(bool bActive)
    {
        // When the window reopens, SetTarget runs again so the target is refreshed. This also
        // restarts Coroutine_HP, which SetTarget starts only while the window is active.
        base.OnActive(bActive);
        if (bActive == true)
        {
            if (m_Target != null)
            {
                // 다시메시지창 열렸을때 타겟 정보 갱신
                SetTarget(m_Target);
            }
        }
    }

    public void SetTarget(CBaseObject BaseObject)
    {
        // Stops the previous poll so only one Coroutine_HP runs. Stopping by name matches the
        // string-based StartCoroutine call.
        StopCoroutine("Coroutine_HP");

        m_Target = BaseObject;
        if (m_Target != null)
        {
            if (m_Target.ObjectIdentity.m_Type == EOBJECT_TYPE.EOT_MONSTER)
            {
                SetMonster();
            }
            else
            {
                SetCharacter();
            }

            // reset
            Reset(m_IsBoss);

            // 이름표에서는 HP 갱신 안하기
            if (m_Target.GetObjectType() != EOBJECT_TYPE.EOT_NAME && IsActive() == true)
            {
                // Name-tag targets get no HP polling. If the window is inactive, polling waits
                // until OnActive calls SetTarget again.
                StartCoroutine("Coroutine_HP");
            }
        }
        else
        {
            // With a null target the window hides, and OnActive will not refresh it later.
            SetActiveWindow(false);
        }
    }

    private void SetMonster()
    {
        m_Arena.SetActive(false);
        m_FunctionBtn.gameObject.SetActive(false);

        if (m_Target == null)
        {
            return;
        }

        // Elite and boss classes use the layered boss bar. Any other class, a missing definition
        // or a target that is not a CMonster uses the normal bar.
        SMonsterDEF? OrigDef = null;
        CMonster Monster = m_Target as CMonster;
        if (Monster != null)
        {
            OrigDef = Monster.m_MonsterDef;
            if (OrigDef != null)
            {
                switch ((EMONSTER_CLASS)Monster.m_MonsterDef.Value.Class)
                {
                    case EMONSTER_CLASS.EMONSTER_CLASS_ELITE:
                    case EMONSTER_CLASS.EMONSTER_CLASS_BOSS:
                        m_IsBoss = true;
                        break;

                    default:
                        m_IsBoss = false;
                        break;
                }
            }
            else
            {
                m_IsBoss = false;
            }
        }
        else
        {
            m_IsBoss = false;
        }

        if (m_IsBoss == true)
        {
            m_Boss.SetActive(true);
            m_Normal.SetActive(false);

            // name
            SetBossName(m_Target.ObjectIdentity.m_Name, m_Target.ObjectInfo.m_Lev);

            // sprite
            if(Monster.m_MonsterDef.Value.AtlasId == 0)
            {
                // An AtlasId of 0 clears the portrait so the previous target's image does not
                // remain.
                m_MonterSprite.sprite2D = null;
            }
            else
            {
                IGlobal.DataMgr.SetAtlasSprite2D(Monster.m_MonsterDef.Value.AtlasId, m_MonterSprite);
            }

            if (Monster.m_MonsterDef.Value.Race != 0)
            {
                // The race icon id is the ERI_MONSTER base plus the race, e.g. base + 3 for race
                // 3. Race 0 falls back to a fixed icon id.
                IGlobal.DataMgr.SetAtlasSprite((uint)(ERACE_ICON_TABLE.ERI_MONSTER + Monster.m_MonsterDef.Value.Race), m_BossRaceSprite);
            }
            else
            {
                IGlobal.DataMgr.SetAtlasSprite(81, m_BossRaceSprite);
            }
        }
        else
        {
            m_Boss.SetActive(false);
            m_Normal.SetActive(true);

            // name
            SetName(m_Target.ObjectIdentity.m_Name, m_Target.ObjectInfo.m_Lev);
            // race icon
            if (Monster.m_MonsterDef.Value.Race != 0 && Monster.IsLevel() == true)
            {
                // Normal monsters show their race icon only when they have a race and IsLevel is
                // true; otherwise a fixed icon id is used.
                IGlobal.DataMgr.SetAtlasSprite((uint)(ERACE_ICON_TABLE.ERI_MONSTER + Monster.m_MonsterDef.Value.Race), m_RaceSprite);
            }
            else
            {
                IGlobal.DataMgr.SetAtlasSprite(90, m_RaceSprite);
            }
        }
    }

    private void SetCharacter()
    {
        // Characters never use the boss bar.
        m_IsBoss = false;
        m_Boss.SetActive(false);

        // 아레나 체크
        if (Global.InDungeonMgr.Arena.IsArena == false)
        {
            // Outside the arena the normal layout shows, with a name label and an icon.
            m_Arena.SetActive(false);
            m_Normal.SetActive(true);

            if (m_Target == null)
            {
                Debug.LogWarning("check");
                return;
            }

            EOBJECT_TYPE type = m_Target.GetObjectType();
            switch (type)
            {
                case EOBJECT_TYPE.EOT_OTHER_PC:
                    {
                        // btn
                        if (m_Target.ObjectInfo.m_Gender == 0) // male
                        {
                            // The button sprite depends on gender and race: gender 0 uses 300 plus
                            // race, any other gender 400 plus race, so race 2 with a nonzero
                            // gender gives 402.
                            m_FunctionBtn.SetSprite(300u + m_Target.ObjectInfo.m_Race);
                        }
                        else
                        {
                            m_FunctionBtn.SetSprite(400u + m_Target.ObjectInfo.m_Race);
                        }

                        // 클래스 아이콘
                        IGlobal.DataMgr.SetAtlasSprite(104 + (uint)m_Target.ObjectInfo.m_Class, m_RaceSprite);

                        // 이름
                        string name = m_Target.ObjectIdentity.m_Name;
                        // bActive controls the function button. The button hides when no scene
                        // definition exists. It also hides in championship PvP for anyone outside
                        // the player's party; that target's name is replaced by a template filled
                        // with m_Id + 1000, e.g. id 5 gives 1005.
                        bool bActive = true;
                        if (Global.SceneMgr.CurrentDef != null)
                        {
                            // pvp 전투모드 일때 다른 플레이어 이름 비공개
                            if (Global.SceneMgr.CurrentDef.Value.PvpType == (ushort)EPvpType.CHAMPIONSHIP)
                            {
                                if (Global.PartyMgr.IsParty == false || Global.PartyMgr.IsPartyMember(m_Target.ObjectIdentity.m_Idx) == false)
                                {
                                    name = string.Format(IGlobal.DataMgr.GetInterFaceText(447), m_Target.ObjectIdentity.m_Id + 1000);
                                    bActive = false;
                                }
                            }
                        }
                        else
                        {
                            bActive = false;
                        }
                        m_FunctionBtn.gameObject.SetActive(bActive);

                        SetName(name, m_Target.ObjectInfo.m_Lev);
                    }
                    break;

                default:
                    {
                        m_FunctionBtn.gameObject.SetActive(false);
                        IGlobal.DataMgr.SetAtlasSprite(90, m_RaceSprite);
                        SetName(m_Target.ObjectIdentity.m_Name, m_Target.ObjectInfo.m_Lev);
                    }
                    break;
            }
        }
        else
        {
            // In the arena only the arena panel shows. Its bars are set directly from current HP
            // and MP without tweening, and a max of 0 shows a full bar.
            m_Arena.SetActive(true);
            m_Normal.SetActive(false);
            m_FunctionBtn.gameObject.SetActive(false);

            if (m_Target == null)
            {
                Debug.LogWarning("check");
                return;
            }

            // 프로필
            SetArenaFace(m_Target.ObjectInfo);
            // 레벨
            SetArenaLevel(m_Target.ObjectInfo.m_Lev);
            // HP
            if (m_Target.ObjectStatus.m_MaxHP > 0)
            {
                // For example, 300 of 1200 HP gives 0.25.
                m_ArenaHpBar.value = (float)m_Target.ObjectStatus.m_HP / (float)m_Target.ObjectStatus.m_MaxHP;
            }
            else
            {
                m_ArenaHpBar.value = 1.0f;
            }
            // MP
            if (m_Target.ObjectStatus.m_MaxMP > 0)
            {
                m_ArenaMpBar.value = (float)m_Target.ObjectStatus.m_MP / (float)m_Target.ObjectStatus.m_MaxMP;
            }
            else
            {
                m_ArenaMpBar.value = 1.0f;
            }
        }
    }

    private void Reset(bool bBoss)
    {
        // Zeroing m_Hp and m_Mp makes Coroutine_HP treat the next nonzero values as a change.
        m_Hp = 0;
        m_Mp = 0;
        if (bBoss == true)
        {
            ResetBossHpBar();

            m_BossHpBar.gameObject.SetActive(true);
            m_TweenHpBar.gameObject.SetActive(false);
        }
        else
        {
            // Setting from and to both to 1 keeps a replayed tween at full instead of animating an
            // old range.
            m_TweenHpBar.value = 1.0f;
            m_TweenHpBar.from = 1.0f;
            m_TweenHpBar.to = 1.0f;

            m_TweenHpBar.gameObject.SetActive(true);
            m_BossHpBar.gameObject.SetActive(false);
        }
    }

    public void SetName(string Name, ushort Level)
    {
        if (m_Target == null)
        {
            Debug.LogWarning("check");
            return;
        }

        string color = NameCardColor.GetNameColor(m_Target.GetObjectType());
        // An empty or null name leaves the label showing its previous text.
        if (string.IsNullOrEmpty(Name) == false)
        {
            // Newlines are flattened so the name stays on one line.
            Name = Name.Replace("\n", " ");

            SB.Clear();
            if (m_Target.IsLevel() == true)
            {
                // Produces the color prefix followed by text such as "Lv.12 Name"; targets whose
                // IsLevel is false get no level.
                SB.AppendFormat("{0}Lv.{1} {2}", color, Level, Name);
            }
            else
            {
                SB.AppendFormat("{0}{1}", color, Name);
            }
            m_NameLabel.text = SB.ToString();
        }
    }

    public void SetBossName(string Name, ushort Level)
    {
        if (m_Target == null)
        {
            Debug.LogWarning("check");
            return;
        }

        // Unlike SetName, this always prints the level and neither flattens newlines nor skips
        // empty names.
        string color = NameCardColor.GetNameColor(m_Target.GetObjectType());
        SB.Clear();
        SB.AppendFormat("{0}Lv.{1} {2}", color, Level, Name);
        m_BossNameLabel.text = SB.ToString();
    }

    public void SetHpBar(float value)
    {
        // The tween starts from the value currently shown, so a change mid-animation continues
        // from there instead of jumping.
        m_TweenHpBar.from = m_TweenHpBar.value;
        m_TweenHpBar.to = value;
        m_TweenHpBar.ResetToBeginning();
        m_TweenHpBar.PlayForward();
    }

    public void SetBossHpBar(float value)
    {
        // hpBar is the HP left inside the current layer. A negative remainder, which only a
        // negative value can give, counts as a full layer.
        float hpBar = value % m_BossRate;
        if (hpBar < 0.0f)
        {
            hpBar = m_BossRate;
        }

        // Layers are counted from the back: more HP gives a lower index. With 4 layers, value 0.6
        // gives 4 - 2 - 1 = 1, and value 0 gives the last index, 3.
        int backId = m_BossHpBarBack.Length - (int)(value / m_BossRate) - 1;

        // back을 변경할경우(죽을경우)
        if (m_BackId != backId)
        {
            // Crossing into another layer refills the bar and binds that layer. Layers before it
            // are hidden; it and all later ones are shown.
            m_BossHpBar.value = 1.0f;
            m_BossHpBar.foregroundWidget = m_BossHpBarBack[backId];

            m_BackId = backId;

            // back 마다 HP가 0이면 따라오도록하기위함
            for (int i = 0; i < m_BossHpBarBack.Length; i++)
            {
                // 뒤에있는 백들
                if (i < backId)
                {
                    if (m_BossHpBarBack[i].gameObject.activeSelf == true)
                    {
                        m_BossHpBarBack[i].gameObject.SetActive(false);
                    }
                }
                else
                {
                    if (m_BossHpBarBack[i].gameObject.activeSelf == false)
                    {
                        m_BossHpBarBack[i].gameObject.SetActive(true);
                    }
                }
            }
        }

        // Scales the in-layer remainder to 0..1, e.g. 0.6 % 0.25 = 0.1 and 0.1 / 0.25 = 0.4.
        hpBar /= m_BossRate;

        // The tween starts at the larger of the shown value and the new value. A drop therefore
        // animates downward, while a rise jumps straight to the new value.
        m_TweenBossHpBar.from = UnityEngine.Mathf.Max(m_TweenBossHpBar.value, hpBar);
        m_TweenBossHpBar.to = hpBar;
        m_TweenBossHpBar.ResetToBeginning();
        m_TweenBossHpBar.PlayForward();
    }

    private void ResetBossHpBar()
    {
        // Shows every layer and binds layer 0 as the foreground. After this, the next SetBossHpBar
        // that computes a layer other than -1 rebinds.
        m_BackId = -1;

        m_BossHpBar.value = 1.0f;
        m_TweenBossHpBar.from = 1.0f;
        m_TweenBossHpBar.to = 1.0f;
        for (int i = 0; i < m_BossHpBarBack.Length; i++)
        {
            if (m_BossHpBarBack[i].gameObject.activeSelf == false)
            {
                m_BossHpBarBack[i].gameObject.SetActive(true);
            }
        }
        m_BossHpBar.foregroundWidget = m_BossHpBarBack[0];
    }

    private bool CheckTargetState()
    {
        // Returns false only for a dead monster whose bar has drained to 0, so the drain finishes
        // before the window closes. Live targets and dead non-monsters keep returning true.
        if (m_Target.ObjectState.IsDie == true)
        {
            if (m_IsBoss == true)
            {
                // 보스몹
                if (m_BossHpBar.value <= 0)
                {
                    return false;
                }
            }
            else if (m_Target.ObjectIdentity.m_Type == EOBJECT_TYPE.EOT_MONSTER)
            {
                // 일반몹
                if (m_TweenHpBar.value <= 0)
                {
                    return false;
                }
            }
        }
        return true;
    }

    private IEnumerator Coroutine_HP()
    {
        // One WaitForEndOfFrame instance is reused for every iteration of the loop.
        WaitForEndOfFrame endofFrame = new WaitForEndOfFrame();
        while (m_Target != null)
        {
            // 죽으면 안보이게 끄고 타겟 null
            if (CheckTargetState() == false)
            {
                // Clearing m_Target ends the loop and lets the window close below.
                m_Target = null;
                break;
            }

            // Hp, Mp 갱신
            if (m_Target.ObjectStatus.m_MaxHP > 0)
            {
                if (m_Hp != m_Target.ObjectStatus.m_HP)
                {
                    m_Hp = m_Target.ObjectStatus.m_HP;
                    if (m_IsBoss == false)
                    {
                        // 아레나
                        if (m_Target.ObjectIdentity.m_Type == EOBJECT_TYPE.EOT_OTHER_PC && Global.InDungeonMgr.Arena.IsArena == true)
                        {
                            // Arena players get bar and number tweens. Other non-boss targets get
                            // the plain ratio, e.g. 450 of 900 gives 0.5.
                            SetArenaHpBar(m_Hp, m_Target.ObjectStatus.m_MaxHP);
                        }
                        else
                        {
                            SetHpBar((float)m_Hp / (float)m_Target.ObjectStatus.m_MaxHP);
                        }
                    }
                    else
                    {
                        SetBossHpBar((float)m_Hp / (float)m_Target.ObjectStatus.m_MaxHP);
                    }
                }
                if (m_Mp != m_Target.ObjectStatus.m_MP)
                {
                    // MP is tracked for every target but displayed only for arena players.
                    m_Mp = m_Target.ObjectStatus.m_MP;
                    // 아레나
                    if (m_Target.ObjectIdentity.m_Type == EOBJECT_TYPE.EOT_OTHER_PC && Global.InDungeonMgr.Arena.IsArena == true)
                    {
                        SetArenaMpBar(m_Mp, m_Target.ObjectStatus.m_MaxMP);
                    }
                }
            }

            yield return endofFrame;
        }

        // 타겟이 없으면 창이 닫혀있다
        if (m_Target == null && IsActive() == true)
        {
            // Reached when the loop exits because m_Target became null. SetTarget stopping the
            // coroutine never gets here.
            SetActiveWindow(false);
        }
    }

    public void SetArenaFace(CBaseObjectInfo Targe)
    {
        IGlobal.DataMgr.SetAtlasSprite(199u + Targe.m_Race, m_ArenaFace);
    }

    public void SetArenaLevel(ushort Level)
    {
        m_ArenaLevelLabel.text = string.Format("Lv.{0}", Level);
    }

    public void SetArenaHpBar(float Hp, float MaxHP)
    {
        // The bar tweens from its shown value to Hp / MaxHP, e.g. 200 / 800 gives 0.25. Each
        // number label restarts only when its new value differs from its current tween end, so an
        // unchanged max does not re-animate.
        m_ArenaHpBar.from = m_ArenaHpBar.value;
        m_ArenaHpBar.to = Hp / MaxHP;
        m_ArenaHpBar.ResetToBeginning();
        m_ArenaHpBar.PlayForward();

        if(Hp != m_ArenaHpLabel.to)
        {
            m_ArenaHpLabel.from = m_ArenaHpLabel.value;
            m_ArenaHpLabel.to = Hp;
            m_ArenaHpLabel.ResetToBeginning();
            m_ArenaHpLabel.PlayForward();
        }

        if(MaxHP != m_ArenaMaxHpLabel.to)
        {
            m_ArenaMaxHpLabel.from = m_ArenaMaxHpLabel.value;
            m_ArenaMaxHpLabel.to = MaxHP;
            m_ArenaMaxHpLabel.ResetToBeginning();
            m_ArenaMaxHpLabel.PlayForward();
        }
    }

    public void SetArenaMpBar(float Mp, float MaxMP)
    {
        // Uses the same scheme as SetArenaHpBar, applied to MP.
        m_ArenaMpBar.from = m_ArenaMpBar.value;
        m_ArenaMpBar.to = Mp / MaxMP;
        m_ArenaMpBar.ResetToBeginning();
        m_ArenaMpBar.PlayForward();

        if (Mp != m_ArenaMpLabel.to)
        {
            m_ArenaMpLabel.from = m_ArenaMpLabel.value;
            m_ArenaMpLabel.to = Mp;
            m_ArenaMpLabel.ResetToBeginning();
            m_ArenaMpLabel.PlayForward();
        }

        if (MaxMP != m_ArenaMaxMpLabel.to)
        {
            m_ArenaMaxMpLabel.from = m_ArenaMaxMpLabel.value;
            m_ArenaMaxMpLabel.to = MaxMP;
            m_ArenaMaxMpLabel.ResetToBeginning();
            m_ArenaMaxMpLabel.PlayForward();
        }
    }

    public void OnFunctionBtn()
    {
        if (m_Target == null)
        {
            Debug.LogWarning("check");
            return;
        }
        // Caches the target so the menu callbacks act on it even after m_Target changes.
        m_TargetCharacterIdx = m_Target.ObjectIdentity.m_Idx;
        m_TargetUserName = m_Target.ObjectIdentity.m_Name;
        m_TargetClass = m_Target.ObjectInfo.m_Class;
        m_TargetRace = m_Target.ObjectInfo.m_Race;

        CPopUpMenuWindow window = Global.WindowMgr.GetDynamicWindow<CPopUpMenuWindow>(EWINDOW_ID.PopUpMenuWindow);

        System.Collections.ArrayList list = new System.Collections.ArrayList();

        SPopUpMenuBtn menu;
        menu.InterfaceMsgID = 669;
        menu.ClickCallBack = ReqTargetInfo;
        list.Add(menu);

        // Whisper, and for non-friends also friend invite and block, appear only when the target
        // is not blocked. Party invite appears when the player has no party, or owns a non-full
        // party that the target is not in.
        if (Global.FriendMgr.IsBlockUser(m_Target.ObjectIdentity.m_Idx) == false)
        {
            // 귓말
            SPopUpMenuBtn whisperBtn;
            whisperBtn.InterfaceMsgID = 3004;
            whisperBtn.ClickCallBack = SetWhisper;
            list.Add(whisperBtn);

            if (Global.FriendMgr.IsFriend(m_Target.ObjectIdentity.m_Idx) == false)
            {
                // 친구초대
                SPopUpMenuBtn inviteFriendBtn;
                inviteFriendBtn.InterfaceMsgID = 3022;
                inviteFriendBtn.ClickCallBack = ReqInviteFriend;
                list.Add(inviteFriendBtn);

                // 차단
                SPopUpMenuBtn blocBtn;
                blocBtn.InterfaceMsgID = 3029;
                blocBtn.ClickCallBack = BlocUser;
                list.Add(blocBtn);
            }

            // 파티 초대
            if (Global.PartyMgr.IsParty == false || (Global.PartyMgr.IsPartyOwner == true &&
                Global.PartyMgr.IsPartyMember(m_Target.ObjectIdentity.m_Idx) == false && Global.PartyMgr.IsPartyMax() == false))
            {
                SPopUpMenuBtn partyMenu;
                partyMenu.InterfaceMsgID = 670;
                partyMenu.ClickCallBack = ReqParty;
                list.Add(partyMenu);
            }
        }

        // 길드 초대
        if (Global.GuildMgr.GuildId != 0 && m_Target.ObjectIdentity.m_GuildId == 0)
        {
            SGuildPermit? Permit = IGlobal.DataMgr.GetGuildPermit(Global.GuildMgr.MyPosition);
            if (Permit != null && Permit.Value.AcceptJoin == 1)
            {
                SPopUpMenuBtn guildInviteBtn;
                guildInviteBtn.InterfaceMsgID = 3024;
                guildInviteBtn.ClickCallBack = ReqInviteGuild;
                list.Add(guildInviteBtn);
            }
        }

        // Menu buttons are 120 by 45, and the menu is offset down by half a button height (22.5)
        // from the function button.
        UnityEngine.Vector2 MiniSize = new UnityEngine.Vector2(120, 45);
        UnityEngine.Vector3 offset = UnityEngine.Vector3.zero;
        offset.y -= MiniSize.y / 2.0f;

        window.SetPopUpMenu(list.ToArray(typeof(SPopUpMenuBtn)) as SPopUpMenuBtn[], MiniSize, m_FunctionBtn.transform, offset);
    }

    public void ReqTargetInfo()
    {
        // Nothing is sent while the VIEW network lock is on. Otherwise the request uses the cached
        // index and the cached name is then cleared.
        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.VIEW) == false)
        {
            Global.NetworkMgr.ReqViewCharacterInfo(m_TargetCharacterIdx);
            m_TargetUserName = null;
        }
    }

    public void SetWhisper()
    {
        // Opens the chat window if needed and closes an open hero menu. It then switches to the
        // small size in whisper mode with the cached name as recipient.
        CChatWindow window = Global.WindowMgr.GetDynamicWindow<CChatWindow>(EWINDOW_ID.ChatWindow);

        // 귓말창으로 이동
        if (null != window)
        {
            if (window.IsActive() == false)
            {
                window.SetActiveWindow(true);
            }

            CHeroMenuWindow HeroMenu = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
            if (null != HeroMenu && HeroMenu.IsActive() == true)
            {
                HeroMenu.OnClose();
            }

            window.SetChatWin(ECAHTWIN_SIZE_TYPE.ECHATWIN_SIZE_TYPE_SMALL);
            window.SetBigMode(EChatTab.whisper);
            window.SetWhisperInput(m_TargetUserName);
        }
    }

    public void ReqParty()
    {
        // With 4 or more party members only a notice shows. Otherwise a confirm box asks first,
        // the join request goes out only on OK, and the cached name is cleared either way.
        if (Global.PartyMgr.PartyCount >= 4)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(3053));
        }
        else
        {
            SB.Clear();
            SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText(674), m_TargetUserName);
            Global.WindowMgr.CreateMsgBox(SB.ToString(), EMSG_BOX_STYLE.MSG_BOX_OKCANCEL, this, (bool bResult) =>
                {
                    if (bResult == true)
                    {
                        Global.NetworkMgr.ReqJoinParty(m_TargetCharacterIdx);
                    }
                    m_TargetUserName = null;
                });
        }
    }

    public void ReqInviteGuild()
    {
        if (m_Target == null)
        {
            return;
        }
        // Uses the live m_Target rather than the cached index, and does nothing if the target was
        // cleared.
        Global.NetworkMgr.ReqInviteGuild(m_Target.ObjectIdentity.m_Idx);
    }

    public void ReqInviteFriend()
    {
        // A full friend list only shows a notice. Otherwise a notice names the target and the
        // friend request is sent by the cached name.
        if (Global.FriendMgr.IsFriendMax() == true)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(3072));
        }
        else
        {
            SB.Clear();
            SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText(686), m_TargetUserName);
            Global.NoticeMgr.AddPopUpNotice(SB.ToString());
            Global.NetworkMgr.ReqInsertFriend(m_TargetUserName);
        }
    }

    public void BlocUser() // 유저 차단
    {
        // Adds the cached target to the block list and shows a notice naming it.
        Global.FriendMgr.InsertBlock(m_TargetClass, m_TargetRace, m_TargetUserName, m_TargetCharacterIdx);
        SB.Clear();
        SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText(688), m_TargetUserName);
        Global.NoticeMgr.AddPopUpNotice(SB.ToString());
    }
}
