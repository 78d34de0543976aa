/*
 * Lists instanced dungeons and challenge dungeons, shows the details of the one picked, and sends
 * entry, matching, mission and cancel requests to the network manager. Dungeon mode fills three
 * tab button lists from the data manager's dungeon definitions, while challenge mode fills each
 * challenge button from the dungeon id it already carries. A button click goes through
 * OnClickDungeonBtn to SelectDungeon, which stores the definition in m_Def and opens either the
 * base detail panel or the mission panel; most later handlers read m_Def.Value, so they need a
 * selection first. Matching state lives in Global.InDungeonMgr and is mirrored here by m_Matching,
 * m_BlockBack and a coroutine that refreshes the invite countdown once a second. Mission results
 * come in through UpdateMission, which applies them half a second later in SetMission.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Window behaviour built on CWindow: it overrides InitWindow, OnActive, OnIconClick and
/// OnHeroMenuBack, and exposes public handlers that the scene's buttons and toggles call by name.
/// </summary>
public class CDungeonEnterWindow : CWindow
{
    /// <summary>
    /// Root of the dungeon view. SetDungeonMode and SetChallengeMode turn on one root and turn off
    /// the other, and UpdateData reads both activeSelf flags to decide which list to rebuild.
    /// </summary>
    public GameObject       m_Dungeon;
    /// <summary>
    /// Root of the challenge view; while it is active, m_eType should be the challenge value so
    /// that help and the time dot act on this view.
    /// </summary>
    public GameObject       m_Challenge;

    /// <summary>
    /// Detail panel opened by BaseEnter or MissionEnter. UpdateData re-selects m_Def only while
    /// this panel is showing, and OnHeroMenuBack closes it before going back further.
    /// </summary>
    public GameObject       m_Enter;
    /// <summary>
    /// Shown while matching is in progress. OnActive and UpdateMatching set it from
    /// Global.InDungeonMgr.IsMatching instead of from their own state.
    /// </summary>
    public GameObject       m_Matching;
    /// <summary>
    /// Popup for group entry opened by OtherEnter; OnRandomMatching, OnInviteMatching and
    /// OnOtherEnterClose each hide it.
    /// </summary>
    public GameObject       m_OtherEnter;

    /// <summary>
    /// Background for the normal tab. The three tab handlers turn on exactly one of these three
    /// backgrounds.
    /// </summary>
    public GameObject       m_NormalBack;
    public GameObject       m_EliteBack;
    public GameObject       m_ChaosBack;

    /// <summary>
    /// Tab buttons are shown only when InitDataDungeon finds at least one definition of their type,
    /// and SetDungeonMode packs the visible ones from the left.
    /// </summary>
    public GameObject       m_NormalTabBtn;
    public GameObject       m_EliteTabBtn;
    public GameObject       m_ChaosTabBtn;

    public GameObject       m_ChallengeBack01;
    public GameObject       m_ChallengeBack02;

    /// <summary>
    /// Buttons filled in ascending LevMin order by InitDataDungeon; buttons past the number of
    /// matching definitions are disabled, not hidden.
    /// </summary>
    public CDungeonBtn[]    m_NormalBtn;
    public CDungeonBtn[]    m_EliteBtn;
    public CDungeonBtn[]    m_ChaosBtn;

    /// <summary>
    /// Challenge buttons are not filled by type. Each one already holds a dungeon id in m_Data, and
    /// the single-button InitDataDungeon overload uses that id to look it up.
    /// </summary>
    public CDungeonBtn[]    m_ChallengeBtn01;
    public CDungeonBtn[]    m_ChallengeBtn02;

    /// <summary>
    /// Grid of base rewards. InitRewardData rebuilds it and leaves out repeated type and item
    /// pairs.
    /// </summary>
    public UIReuseGrid      m_RewardGrid;
    /// <summary>
    /// Base detail labels. ClearData empties them every time a dungeon is selected, before
    /// BaseEnter fills them again.
    /// </summary>
    public UILabel          m_IndunLevel;
    public UILabel          m_IndunInfo;
    public UILabel          m_IndunCost;
    public UILabel          m_IndunGearscore;
    public UILabel          m_IndunName;
    public UI2DSprite       m_PointSprite;
    public UI2DSprite       m_DungeonSprite;
    public UI2DSprite       m_TextSprite;
    public UILabel          m_TextLabel1;
    public UILabel          m_TextLabel2;
    public UILabel          m_MatchingLabel;
    /// <summary>
    /// Overlay that blocks input while matching runs or the group entry popup is open.
    /// </summary>
    public GameObject       m_BlockBack;

    // Clear Reward
    public GameObject       m_ClearReward;
    /// <summary>
    /// Anchors for the clear count reward icons. InitWindow creates one CIcon2D per anchor, so
    /// m_ClearRewardIcon always has the same length as this array.
    /// </summary>
    public GameObject[]     m_IconPos;
    /// <summary>
    /// Created in InitWindow, so ClearData and InitClearCountReward can only run after InitWindow.
    /// </summary>
    CIcon2D[]               m_ClearRewardIcon = null;
    /// <summary>
    /// Amount, threshold and completed markers for each clear reward slot. InitClearCountReward
    /// checks each array's length on its own, so the arrays may be shorter than the icon array.
    /// </summary>
    public UILabel[]        m_CountLabel = null;
    public UILabel[]        m_RepeatLabel = null;
    public UISprite[]       m_CompleteSprite = null;
    /// <summary>
    /// Shows the current clear count within one reward cycle against the largest threshold, as
    /// worked out at the end of InitClearCountReward.
    /// </summary>
    public UILabel          m_ClearCountLabel;


    // Misson
    public GameObject       m_BaseEnterBack;
    public GameObject       m_MissionEnterBack;

    /// <summary>
    /// Mission monster display. SetMission fills it only after a regen entry has been rolled, and
    /// MissionEnter and the clear confirmation empty it.
    /// </summary>
    public UI2DSprite       m_MissionMonsterSprite;
    public UILabel          m_MissionMonsterLabel;
    public UILabel          m_MissionCountLabel;      
    public UILabel          m_MissionPointLabel;      

    /// <summary>
    /// Label per mission reward slot. MissionEnter indexes m_MissionRewardIcon with this array's
    /// length when the reward list is null, so it must not be longer than the icon anchors.
    /// </summary>
    public UILabel[]        m_MissionRewardLabel;
    public UILabel          m_MissionProgressLabel;
    public GameObject[]     m_MissionRewardIconPos;
    /// <summary>
    /// Created on the first MissionEnter, not in InitWindow, and wired to OnMissionIconClick rather
    /// than to OnIconClick.
    /// </summary>
    CIcon2D[]               m_MissionRewardIcon = null;

    /// <summary>
    /// The three mission buttons. SetMission picks which ones are enabled: none when finished, only
    /// random when nothing is rolled yet, and enter plus clear once a monster is rolled.
    /// </summary>
    public CButtonControl   m_MissionRandomButton;
    public CButtonControl   m_MissionEnterButton;        
    public CButtonControl   m_MissionClearButton;

    /// <summary>
    /// Anchors for the question mark effect. m_MissionEff is indexed in parallel and must have at
    /// least as many entries as this array.
    /// </summary>
    public GameObject[]     m_MissionEffPos;
    /// <summary>
    /// Holds the effect instances created by MissionEffect; OnDestroy destroys them through
    /// DestroyMissionEffect.
    /// </summary>
    public UnityEngine.Object[] m_MissionEff;

    /// <summary>
    /// Entry buttons on the base panel. ClearData hides both, and BaseEnter shows each again
    /// according to the dungeon's attribute bits.
    /// </summary>
    public GameObject       m_OneEnterButton;
    public GameObject       m_OtherEnterButton;

    // Tab Button
    public UIToggle[]       m_DungeonTab;
    /// <summary>
    /// Challenge toggles: index 0 is the normal challenge tab and index 1 is the time tab.
    /// </summary>
    public UIToggle[]       m_ChallengeTab;

    // Label
    public UILabel          m_MatchingCancelLabel;
    public UILabel          m_OneEnterLabel;

    // Help
    public TweenColor       m_HelpBtn;
    public GameObject       m_HelpDungeonPanel;
    public GameObject       m_HelpChallangePanel;

    /// <summary>
    /// While true, OnClickDungeonBtn shows the button's tip instead of selecting the dungeon.
    /// OnHelpButtonClick turns it on and off together with the help panels.
    /// </summary>
    bool                    m_IsHelp = false;

    // Challenge Time New 빨간 점
    public GameObject       m_ChallengeTimeNewSprite;

    /// <summary>
    /// Set at the end of SetDungeonMode and SetChallengeMode. It decides which help panel
    /// OnHelpButtonClick toggles and whether the time dot can show.
    /// </summary>
    EDUNGEON_UI_TYPE m_eType = EDUNGEON_UI_TYPE.EDUNGEON_UI_TYPE_DUNGEON;
    public GameObject m_NormalHelp;
    public GameObject m_EliteHelp;
    public GameObject m_ChaosHelp;
    /// <summary>
    /// Read-only access to the current selection; it returns the same value as GetSelectDef.
    /// </summary>
    public System.Nullable<SIndunDEF> SelectDef
    {
        get
        {
            return m_Def;
        }

    }
    /// <summary>
    /// Null until the first SelectDungeon. Entry, mission and cancel handlers read m_Def.Value
    /// without checking, so they expect a dungeon to be selected.
    /// </summary>
    System.Nullable<SIndunDEF >         m_Def = null;
    /// <summary>
    /// One-based index into the dungeon's regen list, stored by SetMission; 0 means no monster has
    /// been rolled yet. OnMissionClearButton reads the entry at m_RegenId - 1.
    /// </summary>
    private ushort m_RegenId;
        
    /// <summary>
    /// Destroys the effect objects that MissionEffect instantiated, so they do not outlive the
    /// window.
    /// </summary>
    void        OnDestroy()
    {
        DestroyMissionEffect();
    }


    /// <summary>
    /// Puts every panel into its hidden start state, creates the clear reward icons and binds every
    /// dungeon and challenge button to OnClickDungeonBtn. The binding is by method name, so
    /// renaming that handler breaks the buttons without a compile error.
    /// </summary>
    protected override void InitWindow()
    {
        m_Dungeon.SetActive(false);
        m_Challenge.SetActive(false);

        m_Enter.SetActive(false);
        m_Matching.SetActive(false);
        m_OtherEnter.SetActive(false);

        // Starts the grid with no data; InitRewardData fills it later through ClearItem and
        // AddItem.
        m_RewardGrid.InitData(null);
        m_BlockBack.SetActive(false);

        // One icon per anchor. ClearData loops over m_IconPos.Length while indexing this array,
        // which relies on the two lengths being equal.
        m_ClearRewardIcon = new CIcon2D[m_IconPos.Length];

        for (int i = 0; i < m_IconPos.Length; ++i)
        {
            m_ClearRewardIcon[i] = Global.WindowMgr.CreateIcon2D(m_IconPos[i], this).GetComponent<CIcon2D>();
        }

        for (int i = 0; i < m_CompleteSprite.Length; ++i)
        {
            m_CompleteSprite[i].gameObject.SetActive(false);
        }

        for(int i = 0; i < m_NormalBtn.Length; ++i)
        {
            m_NormalBtn[i].CreateEventDelegate(this, "OnClickDungeonBtn");
        }
        for (int i = 0; i < m_EliteBtn.Length; ++i)
        {
            m_EliteBtn[i].CreateEventDelegate(this, "OnClickDungeonBtn");
        }
        for (int i = 0; i < m_ChaosBtn.Length; ++i)
        {
            m_ChaosBtn[i].CreateEventDelegate(this, "OnClickDungeonBtn");
        }
        for (int i = 0; i < m_ChallengeBtn01.Length; ++i)
        {
            m_ChallengeBtn01[i].CreateEventDelegate(this, "OnClickDungeonBtn");
        }
        for (int i = 0; i < m_ChallengeBtn02.Length; ++i)
        {
            m_ChallengeBtn02[i].CreateEventDelegate(this, "OnClickDungeonBtn");
        }
    }
           
    
    /// <summary>
    /// On activation, rebuilds the matching layout if matching is still running after the player
    /// visited other UI, and sets the help button pulse according to the advice record.
    /// </summary>
    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);
        if (bActive == true)
        {
            if (Global.InDungeonMgr.IsMatching == true)           // 다른 UI갔다가 돌아온 경우 다시 레이아웃 잡아주기
            {
                {
                    m_Matching.SetActive(true);                 // 매칭중 상태인지
                    m_BlockBack.SetActive(true);                
                    // Starts the invite countdown by name; it only changes the label while
                    // InviteTime is non-zero.
                    StartCoroutine("C0_MatchingInviteText");


                    // Looks up the dungeon being matched rather than the last selection, so the
                    // matching dungeon's tab is chosen and SelectDungeon also makes it the current
                    // m_Def.
                    System.Nullable<SIndunDEF> Def = IGlobal.DataMgr.GetIndunDef(Global.InDungeonMgr.m_MatchingInDunId);
                    if (Def.HasValue == true)
                    {
                        if (Def.Value.Type == (int)EINDUN_TYPE.IN_CLASS )
                        {
                            SetNormalTab();
                        }
                        else if (Def.Value.Type == (int)EINDUN_TYPE.IN_CLASS_HARD)
                        {
                            SetHardTab();
                        }
                        else if (Def.Value.Type == (int)EINDUN_TYPE.EINDUN_TYPE_CHAOS)
                        {
                            SetChaosTab();
                        }
                        // Reopens the detail panel for the matching dungeon, so OnMatchingCancel
                        // and the other handlers now read this definition.
                        SelectDungeon(Def );
                            
                    }
                }                
            }
            else
            {
                m_Matching.SetActive(false);                    // 다른 UI갔을 때 매칭중 상태가 아니라면
                m_BlockBack.SetActive(false);
            }

            // IsFirst false means the dungeon advice has already been seen: setting to and value
            // to from stops the pulse visibly. Otherwise the tween restarts from the beginning.
            if(Global.GameMgr.m_AdviceData.IsFirst(CAdviceData.EADVICE_NAME.EADVICE_NAME_DUNGEON) == false)
            {
                m_HelpBtn.to = m_HelpBtn.from;
                m_HelpBtn.value = m_HelpBtn.from;
            }            
            else
            {
                m_HelpBtn.ResetToBeginning();
                m_HelpBtn.PlayForward();
            }
        }
    }

    /// <summary>
    /// Fills the three dungeon lists, shows only the tabs and help buttons that have dungeons,
    /// packs those tabs left to right, and selects the first tab that has data.
    /// </summary>
    public void SetDungeonMode()
    {
        m_Dungeon.SetActive(true);
        m_Challenge.SetActive(false);

        // Records the first tab with data as 1 (normal), 2 (elite) or 3 (chaos), and 0 if none.
        // For example, with no normal dungeons but elite and chaos present, it becomes 2 at the
        // elite step and the chaos step keeps it at 2.
        ushort LabelTab = 0;

        // X offset for the next visible tab, advanced by 100 after each one. With normal hidden,
        // elite goes to x 0 and chaos to x 100.
        int betweenPos = 0;
        int Cnt = 0;
        var position = new Vector3();
        bool hasInfo;

        hasInfo = InitDataDungeon(EINDUN_TYPE.IN_CLASS, EINDUN_SUBTYPE.EINDUN_SUBTYPE_NONE, m_NormalBtn);
        GlobalUtill.GameObjectActive(m_NormalTabBtn, hasInfo);
        GlobalUtill.GameObjectActive(m_NormalHelp, hasInfo);
        Cnt = hasInfo == true ? Cnt + 1 : Cnt;
        // Sets LabelTab only while it is still 0, so the earliest type with data wins.
        LabelTab = hasInfo == true ? (LabelTab == 0? (ushort)1 : LabelTab) : LabelTab;

        hasInfo = InitDataDungeon(EINDUN_TYPE.IN_CLASS_HARD, EINDUN_SUBTYPE.EINDUN_SUBTYPE_NONE, m_EliteBtn);
        GlobalUtill.GameObjectActive(m_EliteTabBtn, hasInfo);
        GlobalUtill.GameObjectActive(m_EliteHelp, hasInfo);
        Cnt = hasInfo == true ? Cnt + 1 : Cnt;
        LabelTab = hasInfo == true ? (LabelTab == 0 ? (ushort)2 : LabelTab) : LabelTab;

        hasInfo = InitDataDungeon(EINDUN_TYPE.EINDUN_TYPE_CHAOS, EINDUN_SUBTYPE.EINDUN_SUBTYPE_NONE, m_ChaosBtn);
        GlobalUtill.GameObjectActive(m_ChaosTabBtn, hasInfo);
        GlobalUtill.GameObjectActive(m_ChaosHelp, hasInfo);
        Cnt = hasInfo == true ? Cnt + 1 : Cnt;
        LabelTab = hasInfo == true ? (LabelTab == 0 ? (ushort)3 : LabelTab) : LabelTab;

        // Each visible tab takes y and z from the normal tab's current local position and gets its
        // x from betweenPos.
        if (m_NormalTabBtn.gameObject.activeSelf == true)
        {
            position = m_NormalTabBtn.transform.localPosition;
            position.x = betweenPos;
            m_NormalTabBtn.transform.localPosition = position;
            betweenPos += 100;
        }

        if (m_EliteTabBtn.gameObject.activeSelf == true)
        {
            position = m_NormalTabBtn.transform.localPosition;
            position.x = betweenPos;
            m_EliteTabBtn.transform.localPosition = position;
            betweenPos += 100;
        }

        if (m_ChaosTabBtn.gameObject.activeSelf == true)
        {
            position = m_NormalTabBtn.transform.localPosition;
            position.x = betweenPos;
            m_ChaosTabBtn.transform.localPosition = position;
            betweenPos += 100;
        }

        // When LabelTab is 0, no tab is selected and the toggles stay as they were.
        if (LabelTab == 1)
        {
            SetNormalTab();
        }
        else if(LabelTab == 2)
        {
            SetHardTab();
        }
        else if (LabelTab == 3)
        {
            SetChaosTab();
        }

        m_eType = EDUNGEON_UI_TYPE.EDUNGEON_UI_TYPE_DUNGEON;
    }

    /// <summary>
    /// Shows the challenge view and shows or hides each challenge button according to whether its
    /// stored dungeon id resolves to a definition with a field definition.
    /// </summary>
    public void SetChallengeMode()
    {
        m_Dungeon.SetActive(false);
        m_Challenge.SetActive(true);

        for (int i = 0; i < m_ChallengeBtn01.Length; ++i)
        {
            InitDataDungeon(m_ChallengeBtn01[i]);
        }

        for (int i = 0; i < m_ChallengeBtn02.Length; ++i)
        {
            InitDataDungeon(m_ChallengeBtn02[i]);
        }
      
        // Set after the buttons are filled; SetChallengeTimeNewSprite and OnHelpButtonClick read
        // this value.
        m_eType = EDUNGEON_UI_TYPE.EDUNGEON_UI_TYPE_CHALLANGE;
    }

    // 도전시간 반짝이 표시
    void SetChallengeTimeNewSprite()
    {
        if (m_eType != EDUNGEON_UI_TYPE.EDUNGEON_UI_TYPE_CHALLANGE
            || m_ChallengeBack02.activeSelf == true)
        {
            m_ChallengeTimeNewSprite.SetActive(false);
            return;
        }

        // 도전시간포인트가 1개라도 있을 경우 반짝이 표시
        var pointDef = IGlobal.DataMgr.GetPointDef((EPOINT_TYPE)11); // 11은 도전시간
        bool flag = false;
        if (pointDef.HasValue == true && 0 < Global.HERO.Money.GetCurrency((EPOINT_TYPE)11))
        {
            flag = true;
        }

        // SetActive is called only when the wanted state differs from the current one.
        if (flag != m_ChallengeTimeNewSprite.activeSelf)
        {
            m_ChallengeTimeNewSprite.SetActive(flag);
        }
        return;
    }

    /// <summary>
    /// Re-runs whichever mode is showing and then refreshes the open detail panel from m_Def, so
    /// new definitions, counts and currencies appear without closing the window.
    /// </summary>
    public void UpdateData()
    {
        if (m_Dungeon.activeSelf == true)
        {
            SetDungeonMode();
        }
        if (m_Challenge.activeSelf == true)
        {
            SetChallengeMode();
        }

        if (m_Enter.activeSelf == true)
        {
            // Only reached while m_Enter is active, which happens after SelectDungeon has stored
            // m_Def.
            SelectDungeon(m_Def);
        }
    }
    

    /// <summary>
    /// Empties every field of the base detail panel, resets the clear reward icons and completed
    /// markers, and hides both entry buttons; BaseEnter calls this first, so nothing from the
    /// previous dungeon stays visible.
    /// </summary>
    public void ClearData()
    {
        m_RewardGrid.ClearItem();
        m_IndunLevel.text       = string.Empty;
        m_IndunInfo.text        = string.Empty;
        m_IndunCost.text        = string.Empty;
        m_IndunGearscore.text   = string.Empty;
        m_IndunName.text        = string.Empty;
        m_DungeonSprite.sprite2D = null;

        for(int i = 0; i < m_CountLabel.Length; ++i)
        {
            m_CountLabel[i].text = string.Empty;
        }

        for (int i = 0; i < m_RepeatLabel.Length; ++i)
        {
            m_RepeatLabel[i].text = string.Empty;
        }

        for(int i = 0; i < m_CompleteSprite.Length; ++i)
        {
            m_CompleteSprite[i].gameObject.SetActive(false);
        }

        for(int i = 0; i < m_IconPos.Length; ++i)
        {
            m_ClearRewardIcon[i].SetDefaultSprite();
        }

        m_OneEnterButton.SetActive(false);
        m_OtherEnterButton.SetActive(false);
    }

    /// <summary>
    /// Collects definitions whose Type and SubType both match and that also have a field definition
    /// with the same id, sorts them by LevMin, and gives them to Btns in that order. It returns
    /// true when at least one matched.
    /// </summary>
    public bool InitDataDungeon(EINDUN_TYPE Type, EINDUN_SUBTYPE SubType, CDungeonBtn[] Btns)
    {
        bool flag = false;
        List<System.Nullable<SIndunDEF> > TempList = new List<System.Nullable<SIndunDEF> >();

        Dictionary<ushort, SIndunDEF> ListTemp = IGlobal.DataMgr.GetIndunDef();
        foreach (KeyValuePair<ushort, SIndunDEF> Pair in ListTemp)
        {
            System.Nullable<SIndunDEF > Def = Pair.Value as System.Nullable<SIndunDEF>;
            if (Def.HasValue == false)
                continue;

            if (Type != (EINDUN_TYPE )Def.Value.Type )
                continue;

            if(SubType != (EINDUN_SUBTYPE )Def.Value.SubType )
                continue;

            // 퀘스트에 필요하지 않은 던전.........인필 차단            
            System.Nullable<SFieldDEF> FieldDef = IGlobal.DataMgr.GetFieldDef( Def.Value.Id );
            if( FieldDef.HasValue == false)
                continue;
            
            TempList.Add(Def);
        }

        if(TempList.Count > 0)
        {
            flag = true;
            // Sorted only when there is something to sort. IndunSort compares LevMin alone, and
            // List.Sort is not stable, so dungeons with equal LevMin may come out in any order.
            TempList.Sort(IndunSort);               // 던전 순서 소트
        }
                

        // Example: five buttons and three matches fill buttons 0 to 2 and disable buttons 3 and 4.
        // With more matches than buttons, the extra definitions get no button.
        for(int i = 0; i < Btns.Length; ++i)
        {   
            if(i >= TempList.Count)
            {
                Btns[i].SetEnabled(false);
            }
            else
            {
                Btns[i].SetInfo(TempList[i]);
            }
        }
        return flag;
    }
    /// <summary>
    /// Fills one challenge button from the definition whose Id equals the button's m_Data. The
    /// button is shown only when that definition exists and has a field definition; otherwise it is
    /// hidden.
    /// </summary>
    public void InitDataDungeon(CDungeonBtn Btns)
    {
        bool flag = false;
        Dictionary<ushort, SIndunDEF> ListTemp = IGlobal.DataMgr.GetIndunDef();
        foreach (KeyValuePair<ushort, SIndunDEF> Pair in ListTemp)
        {
            System.Nullable<SIndunDEF> Def = Pair.Value as System.Nullable<SIndunDEF>;
            if (Def.HasValue == false)
                continue;

            if ((ushort)Btns.m_Data != Def.Value.Id)
                continue;

            // Stops the search at the first id match even when the field definition is missing, so
            // flag stays false and the button is hidden.
            if (IGlobal.DataMgr.GetFieldDef((ushort)Btns.m_Data).HasValue == false)
                break;
            
            Btns.SetInfo(Def);          
            flag = true;
            break;           
        }

        if (flag == false)
            Btns.gameObject.SetActive(false);
        else
            Btns.gameObject.SetActive(true);

        return;
    }
    /// <summary>
    /// Comparison for List.Sort: it orders by LevMin ascending, returning -1 or 1, and returns 0
    /// when LevMin is equal or either side is null.
    /// </summary>
    public int IndunSort(System.Nullable<SIndunDEF> x, System.Nullable<SIndunDEF> y)
    {
        if (x.HasValue && y.HasValue)
        {
            if (x.Value.LevMin < y.Value.LevMin)
            {
                return -1;
            }
            else if (x.Value.LevMin > y.Value.LevMin)
            {
                return 1;
            }
        }
        return 0;
    }


    /// <summary>
    /// Closes the detail panel only; m_Def is kept, so later handlers still read the last
    /// selection.
    /// </summary>
    public void     OnClickCloseEnter()
    {
        m_Enter.SetActive(false);
    }

    /// <summary>
    /// Click handler bound in InitWindow. It ignores ids with no definition, shows the button's tip
    /// text while help mode is on, and otherwise selects the dungeon.
    /// </summary>
    public void OnClickDungeonBtn(CDungeonBtn Btn)
    {
        System.Nullable<SIndunDEF> Def = IGlobal.DataMgr.GetIndunDef(Btn.DungeonID);
        if (Def.HasValue == false)
            return;

        // 도움말 띄우기
        if(m_IsHelp == true)
        {
            string Text = IGlobal.DataMgr.GetInterFaceText((uint)Btn.m_TipId);
            CGameToolTip.Show(Text, true);
            return;
        }
        
        SelectDungeon(Def);
    }


    /// <summary>
    /// Stores the selection first, because BaseEnter and MissionEnter read m_Def instead of taking
    /// a parameter. A dungeon listed in the mission table opens the mission panel; any other opens
    /// the base panel. Def must have a value here.
    /// </summary>
    public void SelectDungeon(System.Nullable<SIndunDEF> Def )
    {
        m_Def = Def;

        System.Nullable<SIndunMissionDef> indunMission = IGlobal.DataMgr.GetIndunMission(Def.Value.Id);
        if (indunMission.HasValue == false)
        {
            // 일반 던전
            BaseEnter();
        }
        else
        {
            // 미션 던전
            MissionEnter();
        }

        return;
    }

    #region mission
    /// <summary>
    /// Fills the base detail panel from m_Def: name, image, recommended level, party size, cost or
    /// entry count, gear score colour, entry buttons, rewards, clear count rewards and description
    /// texts.
    /// </summary>
    void BaseEnter()
    {
        m_Enter.SetActive(true);
        m_BaseEnterBack.SetActive(true);
        m_MissionEnterBack.SetActive(false);

        // The question mark effect belongs to the mission panel, so it is hidden before the base
        // panel shows.
        MissionEffect(false);

        ClearData();

        if (m_Def.HasValue)
        {
            // Name
            System.Nullable<SFieldDEF> FieldDef = IGlobal.DataMgr.GetFieldDef(m_Def.Value.Id);
            if (FieldDef.HasValue == true)
            {
                m_IndunName.text = IGlobal.DataMgr.GetNameText(FieldDef.Value.NameId);
            }

            if (m_Def.Value.AtlasId != 0)
                IGlobal.DataMgr.SetAtlasSprite2D(m_Def.Value.AtlasId, m_DungeonSprite , true);

            m_IndunLevel.text = string.Format(IGlobal.DataMgr.GetInterFaceText(152), m_Def.Value.LevRecd);


            // Shows a range only when the recommended and maximum party sizes differ and the
            // recommended size is set. For example, 2 and 4 give "2 ~ 4", while 4 and 4, or a
            // recommended size of 0, show only the recommended number.
            if (m_Def.Value.UserRecd != 0 && m_Def.Value.UserRecd != m_Def.Value.UserMax)
            {
                string TempString = string.Format("{0} ~ {1}", m_Def.Value.UserRecd , m_Def.Value.UserMax);                   
                m_IndunInfo.text = string.Format(IGlobal.DataMgr.GetInterFaceText(153), TempString );
            }
            else
                m_IndunInfo.text = string.Format(IGlobal.DataMgr.GetInterFaceText(153), m_Def.Value.UserRecd);

            // ---------------------------------- Cost
            bool bLimitClear = false;
            // bLimitClear means entry is limited by a count instead of a price. With LevLimit 30,
            // hero level 35, EnterLimit 3 and 1 entry so far, it is true and the count text shows;
            // after 3 entries it turns false and the price shows instead. When LevLimit is not
            // positive, any positive EnterLimit makes it true whatever the count.
            if (m_Def.Value.LevLimit > 0)
            {
                if (m_Def.Value.LevLimit <= Global.HERO.ObjectInfo.m_Lev)
                {
                    if (m_Def.Value.EnterLimit > 0)
                    {
                        if (m_Def.Value.EnterLimit > Global.InDungeonMgr.GetEnterCount(m_Def.Value.Id))
                        {
                            bLimitClear = true;
                        }
                    }
                }
            }
            else
            {
                if (m_Def.Value.LevLimit <= 0)
                {
                    if (m_Def.Value.EnterLimit > 0)
                    {
                        bLimitClear = true;
                    }
                }
            }

            if (bLimitClear == true)
            {
                m_PointSprite.gameObject.SetActive(false);
                if((m_Def.Value.Attrib & (int)EINDUN_ATTRIB.EIA_SOLODODGE1STGOOD) == 0)
                {
                    m_IndunCost.text = string.Format(
                        IGlobal.DataMgr.GetInterFaceText(750), // [a5f2ff]{0}회[-] (일일 최대 {1}회)
                        Global.InDungeonMgr.GetEnterCount(m_Def.Value.Id),
                        m_Def.Value.EnterLimit);
                }
                else
                {
                    m_IndunCost.text = string.Format(
                        IGlobal.DataMgr.GetInterFaceText(760), // [a5f2ff]{0}회[-] (주간 최대 {1}회)
                        Global.InDungeonMgr.GetEnterCount(m_Def.Value.Id),
                        m_Def.Value.EnterLimit);
                }
            }
            else
            {
                // Without a count limit, the price shows with its currency icon and digit
                // grouping, so 12000 displays as "12,000" under an English culture; a price of 0
                // shows nothing.
                if (m_Def.Value.Price != 0)
                {
                    m_PointSprite.gameObject.SetActive(true);
                    IGlobal.DataMgr.SetPointSprite2D((EPOINT_TYPE)m_Def.Value.PriceType, m_PointSprite);
                    m_IndunCost.text = string.Format("{0:n0}", m_Def.Value.Price);
                }
                else
                {
                    m_PointSprite.gameObject.SetActive(false);
                    m_IndunCost.text = string.Empty;
                }
            }

            // The hero's score is the sum of five status scores, and the tolerance is 20% of the
            // recommended score, cut down to a whole number. With a recommendation of 1000 the
            // tolerance is 200: 1150 is yellow, 1300 is green and 750 is red. A recommendation of
            // 0 shows red with "????".
            StringBuilder SB = new StringBuilder(); 
            if (m_Def.Value.GearscoreRecd != 0)
            {
                uint myGearScore = (Global.HERO.ObjectStatus.LevScore + Global.HERO.ObjectStatus.SkillScore + Global.HERO.ObjectStatus.ItemScore + Global.HERO.ObjectStatus.AstraScore + Global.HERO.ObjectStatus.WingScore );
                uint value = (uint)((float)m_Def.Value.GearscoreRecd * 0.2f);
                if (m_Def.Value.GearscoreRecd <= myGearScore)
                {                    
                    if(value >= myGearScore - m_Def.Value.GearscoreRecd)
                        SB.Append("[ffff00]");      // 노랑
                    else
                        SB.Append("[00ff00]");      // 녹색
                }
                else
                {
                    if(value >= m_Def.Value.GearscoreRecd - myGearScore)
                        SB.Append("[ffff00]");      // 노랑
                    else
                        SB.Append("[ff0000]");      // 빨강
                }
                SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText(182) ,m_Def.Value.GearscoreRecd);                
                m_IndunGearscore.text = SB.ToString();
            }
            else
            {
                SB.Append("[ff0000]");      // 빨강                
                SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText(182) ,"????" );                
                m_IndunGearscore.text = SB.ToString();

            }

            // The group attribute bit shows the party entry button, and the near check bit hides
            // the solo entry button; the two are set on their own, so both or neither can show.
            bool TempBool = (m_Def.Value.Attrib & (int)EINDUN_ATTRIB.EIA_GROUP) != 0 ? true : false;
            m_OtherEnterButton.SetActive(TempBool);

            TempBool = (m_Def.Value.Attrib & (int)EINDUN_ATTRIB.EIA_NEARCHECK) != 0 ? false : true;
            m_OneEnterButton.SetActive(TempBool);


            // PvP and battle dungeons use a different interface text on the solo entry label from
            // all other types.
            if(m_Def.Value.Type == (int)EINDUN_TYPE.EINDUN_TYPE_PVP || m_Def.Value.Type == (int)EINDUN_TYPE.EINDUN_TYPE_BATTLE)
            {
                m_OneEnterLabel.text = IGlobal.DataMgr.GetInterFaceText(440);
            }
            else
            {
                m_OneEnterLabel.text = IGlobal.DataMgr.GetInterFaceText(156);
            }
            


            // 보상
            ushort RewardId = 0;

            if ((m_Def.Value.Attrib & (int)EINDUN_ATTRIB.EIA_LEVELREWARD) == 0)
            {
                RewardId = m_Def.Value.RewardId;
            }
            else
            {
                RewardId = m_Def.Value.RewardId;

                // Level reward path: from the clear reward list, takes the last entry's id, looks
                // up the level clear reward list with it, and takes that list's last entry's id as
                // the level reward list to use.
                List<SIndunClearReward> indunClearReward = IGlobal.DataMgr.GetIndunClearReward(RewardId);

                // Reset so that when either lookup returns null, the fallback branch below uses
                // the definition's own RewardId list.
                RewardId = 0;

                if (indunClearReward != null)
                {
                    List<SIndunLevClearReward> indunLevClearReward = IGlobal.DataMgr.GetIndunLevClearReward(indunClearReward[indunClearReward.Count - 1].RewardId);
                    if (indunLevClearReward != null)
                    {
                        RewardId = indunLevClearReward[indunLevClearReward.Count - 1].RewardId;
                    }
                }

                // Picks the last entry whose Lev is at or below the hero's level, stopping at the
                // first higher entry, so the list is read as sorted by Lev. Entries 10, 20 and 30
                // with a hero at 25 pick the entry for 20. If even the first entry is too high,
                // RewardId keeps the level clear reward id.
                if (RewardId > 0)
                {
                    List<SIndunLevReward> indunLevReward = IGlobal.DataMgr.GetIndunLevRewardList(RewardId);
                    if (indunLevReward != null)
                    {
                        ushort level = Global.HERO.ObjectInfo.m_Lev;
                        for (int i = 0; i < indunLevReward.Count; ++i)
                        {
                            if (indunLevReward[i].Lev <= level)
                            {
                                RewardId = indunLevReward[i].RewardId;
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // Fallback with the same level rule applied to the definition's own RewardId
                    // list; if no entry qualifies, RewardId stays 0 and InitRewardData clears the
                    // grid.
                    List<SIndunLevReward> indunLevReward = IGlobal.DataMgr.GetIndunLevRewardList(m_Def.Value.RewardId);
                    if (indunLevReward != null)
                    {
                        ushort level = Global.HERO.ObjectInfo.m_Lev;
                        for (int i = 0; i < indunLevReward.Count; ++i)
                        {
                            if (indunLevReward[i].Lev <= level)
                            {
                                RewardId = indunLevReward[i].RewardId;
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                }
            }


            // Shows the level-resolved reward list in the grid; the clear count rewards below
            // always use the definition's own RewardId.
            InitRewardData(RewardId);

            // ---------------------------------- Clear Reward
            InitClearCountReward(m_Def.Value.Id, m_Def.Value.RewardId );

            // 던전 설명
            if (m_Def.Value.TextAtlasId != 0)
            {                
                // The description image shows only when TextAtlasId is non-zero; the two text
                // lines work the same way with their own ids.
                IGlobal.DataMgr.SetAtlasSprite2D( m_Def.Value.TextAtlasId , m_TextSprite, true);
                m_TextSprite.gameObject.SetActive(true);
            }
            else
            {
                m_TextSprite.gameObject.SetActive(false);
            }

            if(m_Def.Value.GameTextId1 != 0)
            {
                m_TextLabel1.text = IGlobal.DataMgr.GetGameText(m_Def.Value.GameTextId1);
            }
            else
            {
                m_TextLabel1.text = string.Empty;
            }

            if (m_Def.Value.GameTextId2 != 0)
            {
                m_TextLabel2.text = IGlobal.DataMgr.GetGameText(m_Def.Value.GameTextId2);
            }
            else
            {
                m_TextLabel2.text = string.Empty;
            }
        }
    }

    /// <summary>
    /// Opens the mission panel. It disables all three mission buttons and empties the monster
    /// fields, shows the mission rewards, then asks the server for the mission state. SetMission
    /// enables the buttons once the reply comes in through UpdateMission.
    /// </summary>
    void MissionEnter()
    {
        System.Nullable<SIndunMissionDef> indunMission = IGlobal.DataMgr.GetIndunMission(m_Def.Value.Id);
        if (indunMission.HasValue == false)
        {
            return;
        }

        // The icons are created once, with OnMissionIconClick as their click handler; later
        // selections reuse them.
        if (m_MissionRewardIcon == null)
        {
            m_MissionRewardIcon = new CIcon2D[m_MissionRewardIconPos.Length];

            for (int i = 0; i < m_MissionRewardIconPos.Length; ++i)
            {
                m_MissionRewardIcon[i] = Global.WindowMgr.CreateIcon2D(m_MissionRewardIconPos[i], this , "OnMissionIconClick").GetComponent<CIcon2D>();
            }

        }
                
        m_Enter.SetActive(true);
        m_BaseEnterBack.SetActive(false);
        m_MissionEnterBack.SetActive(true);

        // All three buttons stay disabled until SetMission runs, so no mission action can be sent
        // before the server state is known.
        m_MissionRandomButton.SetEnabled(false, true);
        m_MissionEnterButton.SetEnabled(false, true);
        m_MissionClearButton.SetEnabled(false, true);

        m_MissionMonsterLabel.text = string.Empty;
        m_MissionCountLabel.text = string.Empty;
        m_MissionPointLabel.text = string.Empty;        
        m_MissionMonsterSprite.sprite2D = null;

        for (int i = 0; i < m_MissionRewardLabel.Length; ++i)
        {
            m_MissionRewardLabel[i].text = string.Empty;
        }
        m_MissionProgressLabel.text = string.Empty;

        if (m_Def.HasValue)
        {
            // Name
            System.Nullable<SFieldDEF> FieldDef = IGlobal.DataMgr.GetFieldDef(m_Def.Value.Id);
            if (FieldDef.HasValue == true)
            {
                m_IndunName.text = IGlobal.DataMgr.GetNameText(FieldDef.Value.NameId);


                ushort rewardId = 0;

                // Uses the same level rule as BaseEnter's fallback, but on the mission's RewardId;
                // if no entry qualifies, rewardId stays 0.
                if((m_Def.Value.Attrib & (int)EINDUN_ATTRIB.EIA_LEVELREWARD) == 0)
                {
                    rewardId = indunMission.Value.RewardId;
                }
                else
                {
                    List<SIndunLevReward> indunLevReward = IGlobal.DataMgr.GetIndunLevRewardList(indunMission.Value.RewardId);
                    if(indunLevReward != null)
                    {
                        ushort level = Global.HERO.ObjectInfo.m_Lev;
                        for(int i = 0; i < indunLevReward.Count; ++i)
                        {
                            if(indunLevReward[i].Lev <= level)
                            {
                                rewardId = indunLevReward[i].RewardId;
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                }

                List<SIndunReward> indunReward = IGlobal.DataMgr.GetIndunRewardList(rewardId);
                {
                    // A null list clears the slots, using the label count as the slot count.
                    if (indunReward == null)
                    {
                        for (int i = 0; i < m_MissionRewardLabel.Length; ++i)
                        {
                            m_MissionRewardLabel[i].text = string.Empty;
                            m_MissionRewardIcon[i].SetDefaultSprite();
                        }
                    }
                    else
                    {
                        // Fills slots up to the smaller of the icon count and the reward count.
                        // Each icon keeps the SIndunReward in Data, which OnMissionIconClick casts
                        // back.
                        for (int i = 0; i < m_MissionRewardIcon.Length; ++i)
                        {
                            if (indunReward.Count <= i)
                                break;

                            m_MissionRewardIcon[i].Data = indunReward[i];
                            switch ((EINDUN_REWARDTYPE)indunReward[i].Type)
                            {
                                case EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_ITEM:
                                    {
                                        System.Nullable<SItemDEF> ItemDef = IGlobal.DataMgr.GetItemDef(indunReward[i].ItemId);
                                        if (ItemDef.HasValue == true)
                                        {
                                            m_MissionRewardIcon[i].SetItem(ItemDef, 0, true);
                                            m_MissionRewardLabel[i].text = IGlobal.DataMgr.GetNameText(ItemDef.Value.NameId);
                                        }
                                    }
                                    break;

                                case EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_BOOTY:
                                    {
                                        System.Nullable<SBootyDEF> BootyDef = IGlobal.DataMgr.GetBootyDef(indunReward[i].ItemId);
                                        if (BootyDef.HasValue == true)
                                        {                                        
                                            m_MissionRewardIcon[i].SetBooty(BootyDef);
                                            m_MissionRewardLabel[i].text = IGlobal.DataMgr.GetNameText(BootyDef.Value.NameId);
                                        }
                                    }
                                    break;

                                case EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_POINT:
                                    {
                                        System.Nullable<SPointDEF> PointDef = IGlobal.DataMgr.GetPointDef((EPOINT_TYPE)indunReward[i].ItemId);
                                        if (PointDef.HasValue == true)
                                        {
                                            m_MissionRewardIcon[i].SetPoint(PointDef, 0);
                                            m_MissionRewardLabel[i].text = IGlobal.DataMgr.GetGameText(PointDef.Value.NameId);
                                        }
                                    }
                                    break;
                                // Experience rewards have no definition to look up, so the icon
                                // only gets the experience sprite and a fixed label text.
                                case EINDUN_REWARDTYPE.EIR_EXPERIENCE:
                                    {
                                        m_MissionRewardIcon[i].SetBackSprite(EICON_SPRITE_ID.SPR_ICON_EXP);
                                        m_MissionRewardLabel[i].text = IGlobal.DataMgr.GetInterFaceText(13);
                                    }
                                    break;
                            }
                        }
                    }
                }
            }


            // When the dungeon network lock is set, no request is sent and no waiting window
            // shows, so the mission buttons stay disabled until the dungeon is selected again.
            if (Global.NetworkMgr.IsNetLock(ENET_LOCK.INDUNGEON) == true)
                return;

            Global.NetworkMgr.ReqIndunMission(m_Def.Value.Id);
            Global.WindowMgr.WaitingWindow.Play(true, true, false, null);
        }
    }

    /// <summary>
    /// Shows a tooltip for a mission reward icon from the SIndunReward stored in Data; experience
    /// rewards show no tooltip here.
    /// </summary>
    public void OnMissionIconClick(CBaseIcon Icon)
    {
        SIndunReward tempData = ((SIndunReward)Icon.Data);
        switch ((EINDUN_REWARDTYPE)tempData.Type)
        {
            case EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_ITEM:
                {
                    System.Nullable<SItemDEF> ItemDef = IGlobal.DataMgr.GetItemDef(tempData.ItemId);
                    if (ItemDef.HasValue == true)
                    {
                        Global.ItemMgr.ShowSimpleToolTip(ItemDef);
                    }
                }
                break;

            case EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_BOOTY:
                {
                    System.Nullable<SBootyDEF> BootyDef = IGlobal.DataMgr.GetBootyDef(tempData.ItemId);
                    if (BootyDef.HasValue == true)
                    {
                        Global.BootyMgr.ShowToolTip(BootyDef);
                    }
                }
                break;

            case EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_POINT:
                {
                    CCurrencyManager.ShowToolTip((EPOINT_TYPE)tempData.ItemId);
                }
                break;
        }
    }

    /// <summary>
    /// 처음일 때 설정, regenId는 문제가 있으면 안된다. 
    /// </summary>
    /// <param name="IndunId"></param>
    /// <param name="RegenId"></param>
    /// <param name="Value"></param>
    /// <param name="Progress"></param>
    public void SetMission(ushort IndunId, ushort RegenId, uint Value , uint Progress )
    {
        // Applies a mission state to the panel only if it is for the selected dungeon. There are
        // three states: finished (progress at or above the required amount), not rolled (RegenId
        // 0), and rolled, which shows the monster, its count and the point value.
        if (m_Def.Value.Id != IndunId)
            return;
        
        System.Nullable<SIndunMissionDef> indunMission = IGlobal.DataMgr.GetIndunMission(m_Def.Value.Id);
        if (indunMission.HasValue == false)
        {
            return;
        }

        m_RegenId = RegenId;

        m_MissionProgressLabel.text = string.Format("{0} / {1}", Progress, indunMission.Value.Progress);

        
        // Once finished, every button is disabled and the label is capped at the required amount:
        // progress 7 against 5 reads "5 / 5".
        if( Progress >= indunMission.Value.Progress)
        {
            // 클리어 완료 상태, 버튼 비활성화
            m_MissionRandomButton.SetEnabled(false, true);
            m_MissionEnterButton.SetEnabled(false, true);
            m_MissionClearButton.SetEnabled(false, true);

            MissionEffect(false);

            m_MissionProgressLabel.text = string.Format("{0} / {1}", indunMission.Value.Progress, indunMission.Value.Progress);
            return;
        }

        if(RegenId == 0)    // 처음 진입한 상태, 버튼은 활성, 물음표 이펙트 표시
        {
            m_MissionRandomButton.SetEnabled(true, true);
            m_MissionEnterButton.SetEnabled(false, true);
            m_MissionClearButton.SetEnabled(false, true);

            MissionEffect(true);
            return;
        }        

        // RegenId is one-based: 3 reads regenList[2]. An id larger than the list length is
        // ignored, and the buttons then keep their previous state.
        List<SIndunRegen> regenList = IGlobal.DataMgr.GetIndunRegenList(m_Def.Value.Id);
        if (regenList == null)
            return;

        if (RegenId > regenList.Count)
            return;

        // TempData1 is cast to a monster id and TempData2 is shown as the number of monsters.
        uint monsterid = regenList[RegenId - 1].TempData1;
        uint monsterCount = regenList[RegenId - 1].TempData2;
        
        System.Nullable<SMonsterDEF> MonDef = IGlobal.DataMgr.GetMonsterDef((ushort)monsterid);
        if (MonDef.HasValue == true)
        {
            IGlobal.DataMgr.SetAtlasSprite2D(MonDef.Value.AtlasId, m_MissionMonsterSprite, true);
            m_MissionMonsterLabel.text = IGlobal.DataMgr.GetNameText(MonDef.Value.NameId);
        }
        m_MissionCountLabel.text = monsterCount.ToString();

        // The value from the server is shown as it is in the point label.
        m_MissionPointLabel.text = Value.ToString();
        
        MissionEffect(false);
        m_MissionRandomButton.SetEnabled( false, true);
        // Only in this rolled state are the enter and clear buttons enabled, so
        // OnMissionClearButton always finds m_RegenId at 1 or more.
        m_MissionEnterButton.SetEnabled(true, true);
        m_MissionClearButton.SetEnabled(true, true);
    }
    
    /// <summary>
    /// Entry point for mission updates. It applies the state through a coroutine half a second
    /// later, not right away.
    /// </summary>
    public void UpdateMission(ushort IndunId, ushort RegenId, uint Value, uint Progress)
    {
        StopCoroutine("Coroutine_UpdateMission");
        StartCoroutine(Coroutine_UpdateMission(IndunId, RegenId, Value, Progress));
    }

    /// <summary>
    /// Waits 0.5 seconds and then applies the state with SetMission, which checks again that the
    /// dungeon is still the selected one.
    /// </summary>
    IEnumerator Coroutine_UpdateMission(ushort indunId, ushort regenId, uint value , uint progress)
    {
        yield return new WaitForSeconds(0.5f);
        SetMission(indunId, regenId, value , progress );
    }

    #endregion

    /// <summary>
    /// Fills the reward grid from the reward list, keeping only the first entry for each pair of
    /// type and item id. For example, [item 5, booty 2, item 5] makes two cells. A null list just
    /// clears the grid. All cells are refreshed once at the end.
    /// </summary>
    public void         InitRewardData(ushort RewardId)
    {
        List<SIndunReward> RewardList = IGlobal.DataMgr.GetIndunRewardList(RewardId);
        if (RewardList == null)
        {
            m_RewardGrid.ClearItem();
            return;
        }

        List<SIndunReward> TempList = new List<SIndunReward>();
        m_RewardGrid.ClearItem(false);
        
        for (int i = 0; i < RewardList.Count; ++i)
        {
            bool add = false;
            // Linear scan over the rewards already kept, which makes the whole build quadratic in
            // list length; the lists here are reward tables.
            for (int j = 0; j < TempList.Count; ++j)
            {
                if (TempList[j].Type == RewardList[i].Type)
                {
                    if (TempList[j].ItemId == RewardList[i].ItemId)
                    {
                        add = true;
                        break;
                    }
                }
            }

            if (add == true)
                continue;

            TempList.Add(RewardList[i]);


            CDungeonRewardCellData Temp = new CDungeonRewardCellData();
            Temp.m_IndunReward = RewardList[i];
            m_RewardGrid.AddItem(Temp , false);
        }
        m_RewardGrid.UpdateAllCellData();            
    }
    /// <summary>
    /// Shows the rewards earned after a number of clears. The section stays hidden when there is no
    /// list; otherwise each slot gets its icon, threshold, amount and completed marker, and the
    /// footer shows progress through the current cycle.
    /// </summary>
    public void         InitClearCountReward(ushort Id , ushort RewardId)
    {
        m_ClearReward.SetActive(false);
        List< SIndunClearCountReward > DataList = IGlobal.DataMgr.GetIndunClearCountRewardList(RewardId);
        if (DataList == null)
        {
            return;
        }

        for (int i = 0; i < m_CompleteSprite.Length; ++i)
        {
            m_CompleteSprite[i].gameObject.SetActive(false);
        }

        // maxCount is the largest threshold, which is the length of one reward cycle.
        int maxCount = 0;
        for (int i = 0; i < DataList.Count; ++i)
        {
            maxCount = Math.Max(maxCount, DataList[i].Count);
        }
        
        for (int i = 0; i < DataList.Count; ++i)
        {
            // Data entries past the number of icons are dropped; the marker and labels are each
            // checked against their own array length.
            if (m_ClearRewardIcon.Length <= i)
                break;

            m_ClearRewardIcon[i].Data = DataList[i];
            if(m_CompleteSprite.Length > i)
            {
                // Marks the slot as completed when the in-dungeon manager reports this dungeon
                // cleared for that threshold.
                if (Global.InDungeonMgr.IsClearIndun( Id , DataList[i].Count ) == true)
                {
                    m_CompleteSprite[i].gameObject.SetActive(true);
                }                
            }
            if (m_RepeatLabel.Length > i)
                m_RepeatLabel[i].text = DataList[i].Count.ToString();

            if (m_CountLabel.Length > i)
                m_CountLabel[i].text = string.Format("x{0:n0}", DataList[i].Amount);

            switch ((EINDUN_REWARDTYPE)DataList[i].Type)
            {
                case EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_ITEM:
                    {
                        System.Nullable<SItemDEF> ItemDef = IGlobal.DataMgr.GetItemDef(DataList[i].ItemId);
                        if (ItemDef.HasValue == true)
                        {
                            m_ClearRewardIcon[i].SetItem(ItemDef, 0 , true);
                        }
                    }
                    break;

                case EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_BOOTY:
                    {
                        System.Nullable<SBootyDEF> BootyDef = IGlobal.DataMgr.GetBootyDef(DataList[i].ItemId);
                        if (BootyDef.HasValue == true)
                        {
                            m_ClearRewardIcon[i].SetBooty(BootyDef);
                        }
                    }
                    break;

                case EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_POINT:
                    {
                        m_ClearRewardIcon[i].SetPointSprite((EPOINT_TYPE)DataList[i].ItemId);
                    }
                    break;
                case EINDUN_REWARDTYPE.EIR_EXPERIENCE:
                    {
                        m_ClearRewardIcon[i].SetBackSprite ( EICON_SPRITE_ID.SPR_ICON_EXP);                        
                    }
                    break;

            }
        }
                        
        // Reads m_Def's id instead of the Id parameter, so a dungeon must be selected; BaseEnter
        // passes the same id.
        int totalClearCount = (int)Global.InDungeonMgr.GetClearCount(m_Def.Value.Id);

        // Wraps the total into the current cycle. An exact multiple shows as a full cycle: with
        // maxCount 10, a total of 23 shows 3, 20 shows 10 and 7 shows 7. A total of 0 or a
        // maxCount of 0 is shown unchanged.
        if (totalClearCount > 0 && maxCount > 0)
        {
            if (totalClearCount > maxCount)
            {
                totalClearCount = totalClearCount % maxCount == 0 ? maxCount : (totalClearCount % maxCount);
            }
        }
        
        m_ClearCountLabel.text = string.Format("{0} ({1}/{2})", IGlobal.DataMgr.GetInterFaceText(184), totalClearCount, maxCount);                     
        m_ClearReward.SetActive(true);
    }
    
    /// <summary>
    /// Click handler for the clear count reward icons; it casts Data to the SIndunClearCountReward
    /// that InitClearCountReward stored. Point and experience tooltips also show the reward amount.
    /// </summary>
    public override void OnIconClick(CBaseIcon Icon)
    {
        SIndunClearCountReward TempData = ((SIndunClearCountReward)Icon.Data);
        switch ((EINDUN_REWARDTYPE)TempData.Type)
        {
            case EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_ITEM:
                {
                    System.Nullable<SItemDEF> ItemDef = IGlobal.DataMgr.GetItemDef(TempData.ItemId);
                    if (ItemDef.HasValue == true)
                    {
                        Global.ItemMgr.ShowSimpleToolTip(ItemDef);
                    }
                }
                break;

            case EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_BOOTY:
                {
                    System.Nullable<SBootyDEF> BootyDef = IGlobal.DataMgr.GetBootyDef(TempData.ItemId);
                    if (BootyDef.HasValue == true)
                    {
                        Global.BootyMgr.ShowToolTip(BootyDef);
                    }
                }
                break;

            case EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_POINT:
                {
                    CCurrencyManager.ShowToolTip((EPOINT_TYPE)TempData.ItemId , (long)TempData.Amount );
                }
                break;

            case EINDUN_REWARDTYPE.EIR_EXPERIENCE:
                {
                    CCurrencyManager.ShowToolTipExp((long)TempData.Amount);                    
                }
                break;
        }
    }



    /// <summary>
    /// Ui 내에서 Ui변환
    /// </summary>
    public void OnTabNormal()
    {
        // Toggle callbacks fire on both select and deselect, so only the toggle being turned on,
        // read from UIToggle.current, does any work.
        if (UIToggle.current == null)
            return;

        if (UIToggle.current.value == false)
            return;

        m_NormalBack.SetActive(true);
        m_EliteBack.SetActive(false);
        m_ChaosBack.SetActive(false);

        // Normal and hard tabs show the action point display in the hero menu; chaos swaps it for
        // the chaos point display.
        CHeroMenuWindow HeroMenu = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
        if (HeroMenu != null && HeroMenu.IsActive() == true)
        {
            HeroMenu.m_ActionPoint.gameObject.SetActive(true);
            HeroMenu.m_ChaosPoint.gameObject.SetActive(false);
        }
    }

    public void OnTabHard()
    {
        if (UIToggle.current == null)
            return;

        if (UIToggle.current.value == false)
            return;

        m_NormalBack.SetActive(false);
        m_EliteBack.SetActive(true);
        m_ChaosBack.SetActive(false);

        CHeroMenuWindow HeroMenu = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
        if (HeroMenu != null && HeroMenu.IsActive() == true)
        {
            HeroMenu.m_ActionPoint.gameObject.SetActive(true);
            HeroMenu.m_ChaosPoint.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Same pattern as the other tabs, but shows the chaos background and the chaos point display.
    /// </summary>
    public void OnTabChaos()
    {
        if (UIToggle.current == null)
            return;

        if (UIToggle.current.value == false)
            return;


        m_NormalBack.SetActive(false);
        m_EliteBack.SetActive(false);
        m_ChaosBack.SetActive(true);

        CHeroMenuWindow HeroMenu = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
        if (HeroMenu != null && HeroMenu.IsActive() == true)
        {
            HeroMenu.m_ActionPoint.gameObject.SetActive(false);
            HeroMenu.m_ChaosPoint.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// The normal challenge tab hides the hero menu's time point display and then updates the time
    /// dot.
    /// </summary>
    public void OnTabChallengeNormal()
    {
        if (UIToggle.current == null)
            return;

        if (UIToggle.current.value == false)
            return;

        m_ChallengeBack01.SetActive(true);
        m_ChallengeBack02.SetActive(false);
        CHeroMenuWindow HeroMenu = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
        if (HeroMenu != null && HeroMenu.IsActive() == true)
        {
            HeroMenu.m_TimePoint.gameObject.SetActive(false);
        }
        SetChallengeTimeNewSprite();
    }
    /// <summary>
    /// The time tab re-initialises the hero menu points before showing the time point display.
    /// Because m_ChallengeBack02 is now active, SetChallengeTimeNewSprite hides the dot.
    /// </summary>
    public void OnTabChallengeTime()
    {
        if (UIToggle.current == null)
            return;

        if (UIToggle.current.value == false)
            return;

        m_ChallengeBack01.SetActive(false);
        m_ChallengeBack02.SetActive(true);
        CHeroMenuWindow HeroMenu = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
        if (HeroMenu != null && HeroMenu.IsActive() == true)
        {
            HeroMenu.PointInit();
            HeroMenu.m_TimePoint.gameObject.SetActive(true);
        }
        SetChallengeTimeNewSprite();
    }

    /// <summary>
    /// Unsets every toggle and then sets index 0; this relies on m_DungeonTab being ordered normal,
    /// hard, chaos and holding at least three entries for the sibling methods.
    /// </summary>
    public void SetNormalTab()
    {
        for(int i = 0; i < m_DungeonTab.Length; ++i)
        {
            m_DungeonTab[i].Set(false);
        }
        m_DungeonTab[0].Set(true);
    }
    public void SetHardTab()
    {
        for (int i = 0; i < m_DungeonTab.Length; ++i)
        {
            m_DungeonTab[i].Set(false);
        }
        m_DungeonTab[1].Set(true);
    }
    public void SetChaosTab()
    {
        for (int i = 0; i < m_DungeonTab.Length; ++i)
        {
            m_DungeonTab[i].Set(false);
        }
        m_DungeonTab[2].Set(true);
    }

    /// <summary>
    /// Same pattern for the challenge toggles, which need at least two entries.
    /// </summary>
    public void SetChallenge_NormalTab()
    {
        for (int i = 0; i < m_ChallengeTab.Length; ++i)
        {
            m_ChallengeTab[i].Set(false);
        }
        m_ChallengeTab[0].Set(true);
    }
    public void SetChallenge_TimeTab()
    {
        
        for (int i = 0; i < m_ChallengeTab.Length; ++i)
        {
            m_ChallengeTab[i].Set(false);
        }
        m_ChallengeTab[1].Set(true);
    }

    /// <summary>
    /// Closing this window closes the hero menu window when one is found.
    /// </summary>
    public void OnClose()
    {
        CHeroMenuWindow HeroMenu = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
        if(HeroMenu != null )
            HeroMenu.OnClose();

    }



    /// <summary>
    /// Returns the last dungeon passed to SelectDungeon, or null if none was.
    /// </summary>
    public System.Nullable< SIndunDEF > GetSelectDef()
    {
        return m_Def;
    }



    /// <summary>
    /// Solo entry. It stops when the network lock is set, when matching is already running, or when
    /// the dungeon is closed by an event (shown as an error notice). If the hero's gear score is
    /// below the recommendation and the warning has not been muted for today, it asks first;
    /// otherwise it enters at once.
    /// </summary>
    public void OnOneEnter()
    {
        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.INDUNGEON) == true)
            return;

        if (Global.InDungeonMgr.IsMatching == true)
            return;

        if (Global.InDungeonMgr.IsEventCloseDungeon( m_Def.Value.Id ) )
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(Math.Abs((short)(-2110))));
            return;
        }

        uint myGearScore =  (Global.HERO.ObjectStatus.LevScore ) + 
                            (Global.HERO.ObjectStatus.SkillScore) + 
                            (Global.HERO.ObjectStatus.ItemScore ) + 
                            (Global.HERO.ObjectStatus.AstraScore) +
                            (Global.HERO.ObjectStatus.WingScore );

        // The box's check result is saved together with the current time, so
        // IsTodayNotOpen_DungeonGearScore can skip the warning for the rest of that day.
        if (m_Def.Value.GearscoreRecd > myGearScore && Global.GameMgr.m_GameConfig.m_CharacterOption.IsTodayNotOpen_DungeonGearScore() == false)
        {
            Global.WindowMgr.CreateMsgBoxCheckBox(IGlobal.DataMgr.GetInterFaceText(550), IGlobal.DataMgr.GetInterFaceText(551) ,
                                                        EMSG_BOX_STYLE.EMSGBOX_STYLE_OK_CANCEL, 
                                                        this, (bool bResult, bool bCheckTodayNotOpen) =>
                {
                    if (bResult == true)
                    {
                        OneEnter();
                    }

                    if (bCheckTodayNotOpen == true)
                    {
                        Global.GameMgr.m_GameConfig.m_CharacterOption.SaveDungeonGearScoreNotice(DateTime.Now);
                        Global.GameMgr.m_GameConfig.m_CharacterOption.Save();
                    }
                });
        }
        else
        {
            OneEnter();
        }
    }
    
    /// <summary>
    /// Checks the minimum level and then decides whether the entry costs currency. TempBool false
    /// means a free counted entry is left: LevLimit is positive, the hero has reached it, and the
    /// count is below EnterLimit. Otherwise a non-zero price needs a confirmation box before the
    /// request. The request depends on the type: PvP event, battle event, or normal matching with
    /// both extra arguments 0.
    /// </summary>
    void OneEnter()
    {
        if(Global.InDungeonMgr.IsMatching == false)
        {
            if (m_Def.Value.LevMin != 0)
            {
                if (m_Def.Value.LevMin > Global.HERO.ObjectInfo.m_Lev)
                {
                    Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(610), EMSG_BOX_STYLE.EMSGBOX_STYLE_OK);
                    return;
                }
            }

            // 돈 이나 횟수 체크
            bool TempBool = true;
            if (m_Def.Value.LevLimit > 0)
            {
                if (m_Def.Value.LevLimit <= Global.HERO.ObjectInfo.m_Lev)
                {
                    if( m_Def.Value.EnterLimit > 0 )
                    {
                        if (m_Def.Value.EnterLimit > Global.InDungeonMgr.GetEnterCount(m_Def.Value.Id))
                        {
                            TempBool = false;
                        }
                    }
                }
            }

            // This check has no separate case for a LevLimit of 0 or less, unlike BaseEnter's
            // display, so such a dungeon with a price always asks for confirmation here.
            if ( m_Def.Value.Price != 0 && TempBool == true)
            {                                
                uint Tips = 177;
                // The attribute bit 0x00002000 picks interface text 1380 instead of 177 for the
                // confirmation wording.
                if ((m_Def.Value.Attrib & 0x00002000) != 0)
                {
                    Tips = 1380;
                }

                string strInfo = string.Format( IGlobal.DataMgr.GetInterFaceText( Tips ) , 
                                                CCurrencyManager.GetPointName((EPOINT_TYPE)m_Def.Value.PriceType), 
                                                m_Def.Value.Price);
                    
                Global.WindowMgr.CreateMsgBoxPoint(string.Empty, strInfo , (EPOINT_TYPE)m_Def.Value.PriceType, m_Def.Value.Price, this , (bool b) =>
                    {
                        if (b == true)
                        {
                            switch ((EINDUN_TYPE)m_Def.Value.Type)
                            {
                                case EINDUN_TYPE.EINDUN_TYPE_PVP: 
                                    Global.NetworkMgr.ReqPvpEventMatching(m_Def.Value.Id);
                                    break;
                                case EINDUN_TYPE.EINDUN_TYPE_BATTLE: 
                                    Global.NetworkMgr.ReqBattleEventMatching(m_Def.Value.Id); 
                                    break;
                                default:
                                    Global.NetworkMgr.ReqMatchingIndun(m_Def.Value.Id, 0, 0);
                                    break;
                            }
                        }
                    });
                return;
            }

            switch ((EINDUN_TYPE)m_Def.Value.Type)
            {
                case EINDUN_TYPE.EINDUN_TYPE_PVP:
                    Global.NetworkMgr.ReqPvpEventMatching(m_Def.Value.Id);
                    break;
                case EINDUN_TYPE.EINDUN_TYPE_BATTLE:
                    Global.NetworkMgr.ReqBattleEventMatching(m_Def.Value.Id);
                    break;
                default:
                    Global.NetworkMgr.ReqMatchingIndun(m_Def.Value.Id, 0, 0);
                    break;
            }            
        }
    }
    /// <summary>
    /// Party entry. It uses the same lock and matching guards, checks the minimum level before the
    /// gear score warning, then opens the group popup through OtherEnter.
    /// </summary>
    public void OnOtherEnter()
    {
        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.INDUNGEON) == true)
            return;

        if (Global.InDungeonMgr.IsMatching == true)
            return;

        if (m_Def.Value.LevMin != 0)
        {
            if (m_Def.Value.LevMin > Global.HERO.ObjectInfo.m_Lev)
            {
                Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(610), EMSG_BOX_STYLE.EMSGBOX_STYLE_OK);
                return;
            }
        }

        uint myGearScore = (Global.HERO.ObjectStatus.LevScore) + 
                           (Global.HERO.ObjectStatus.SkillScore) + 
                           (Global.HERO.ObjectStatus.ItemScore) + 
                           (Global.HERO.ObjectStatus.AstraScore)+
                           (Global.HERO.ObjectStatus.WingScore);

        if (m_Def.Value.GearscoreRecd > myGearScore  && Global.GameMgr.m_GameConfig.m_CharacterOption.IsTodayNotOpen_DungeonGearScore() == false)
        {
            Global.WindowMgr.CreateMsgBoxCheckBox(IGlobal.DataMgr.GetInterFaceText(550), IGlobal.DataMgr.GetInterFaceText(551),
                                                        EMSG_BOX_STYLE.EMSGBOX_STYLE_OK_CANCEL,
                                                        this, (bool bResult, bool bCheckTodayNotOpen) => 
                                                        {
                                                            if (bResult == true)
                                                            {
                                                                OtherEnter();
                                                            }

                                                            if (bCheckTodayNotOpen == true)
                                                            {
                                                                Global.GameMgr.m_GameConfig.m_CharacterOption.SaveDungeonGearScoreNotice(DateTime.Now);
                                                                Global.GameMgr.m_GameConfig.m_CharacterOption.Save();
                                                            }
                                                        });                                                  
        }
        else
        {
            OtherEnter();
        }
    }

    /// <summary>
    /// Shows the group popup and the blocking overlay; OnRandomMatching, OnInviteMatching or
    /// OnOtherEnterClose must be called to remove them.
    /// </summary>
    void OtherEnter()
    {
        m_OtherEnter.SetActive(true);
        m_BlockBack.SetActive(true);
    }


    /// <summary>
    /// Random party matching from the group popup. It uses the same free-count and price rule as
    /// OneEnter and sends a matching request with 1 and 0 as the extra arguments. The overlay is
    /// removed whether the box is confirmed or not, or at once when there is no price.
    /// </summary>
    public void OnRandomMatching()
    {
        m_OtherEnter.SetActive(false);
        // 돈 이나 횟수 체크
        bool TempBool = true;
        if (m_Def.Value.LevLimit > 0)
        {
            if (m_Def.Value.LevLimit <= Global.HERO.ObjectInfo.m_Lev)
            {
                if (m_Def.Value.EnterLimit > 0)
                {
                    if (m_Def.Value.EnterLimit > Global.InDungeonMgr.GetEnterCount(m_Def.Value.Id))
                    {
                        TempBool = false;
                    }
                }
            }
        }

        if (m_Def.Value.Price != 0 && TempBool == true)
        {
            uint Tips = 177;
            if ((m_Def.Value.Attrib & 0x00002000) != 0)
            {
                Tips = 1380;
            }
            string strInfo = string.Format(IGlobal.DataMgr.GetInterFaceText( Tips) , 
                                            CCurrencyManager.GetPointName((EPOINT_TYPE)m_Def.Value.PriceType), 
                                            m_Def.Value.Price);

            Global.WindowMgr.CreateMsgBoxPoint(string.Empty,
                                                strInfo,
                                                (EPOINT_TYPE)m_Def.Value.PriceType, 
                                                m_Def.Value.Price, 
                                                this, (bool b) => 
                                                {
                                                    if( b == true)
                                                    {
                                                        Global.NetworkMgr.ReqMatchingIndun(m_Def.Value.Id, 1, 0);
                                                    }
                                                    m_BlockBack.SetActive(false);
                                                });
            return;
        }

        Global.NetworkMgr.ReqMatchingIndun(m_Def.Value.Id, 1, 0);
        m_BlockBack.SetActive(false);   
    }

    /// <summary>
    /// Invite matching sends 1 and 1 as the extra arguments and asks no price question.
    /// </summary>
    public void OnInviteMatching()
    {
        m_BlockBack.SetActive(false);
        m_OtherEnter.SetActive(false);
        Global.NetworkMgr.ReqMatchingIndun(m_Def.Value.Id, 1, 1);
    }

    public void OnOtherEnterClose()
    {
        m_BlockBack.SetActive(false);
        m_OtherEnter.SetActive(false);
    }


    /// <summary>
    /// Cancels only while matching is running and the matching dungeon has a definition. The
    /// request kind is chosen from m_Def's type, and the id sent is the matching dungeon's id;
    /// OnActive makes m_Def the matching dungeon when the window comes back.
    /// </summary>
    public void OnMatchingCancel()
    {
        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.INDUNGEON) == true)
            return;

        if (Global.InDungeonMgr.IsMatching == true)
        {
            if (IGlobal.DataMgr.GetIndunDef(Global.InDungeonMgr.m_MatchingInDunId) != null)
            {
                switch ((EINDUN_TYPE)m_Def.Value.Type)
                {
                    case EINDUN_TYPE.EINDUN_TYPE_PVP:
                        Global.NetworkMgr.ReqCancelPvpEventMatching(Global.InDungeonMgr.m_MatchingInDunId);
                        break;
                    case EINDUN_TYPE.EINDUN_TYPE_BATTLE:
                        Global.NetworkMgr.ReqCancelBattleEventMatching(Global.InDungeonMgr.m_MatchingInDunId);
                        break;
                    default:
                        Global.NetworkMgr.ReqCancelMatchingIndun();
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Mirrors the matching flag in the panel and overlay. While an invite timer is set, it shows
    /// the invite count and the remaining seconds and starts the countdown coroutine; otherwise it
    /// shows the plain matching text and stops the coroutine by name.
    /// </summary>
    public void UpdateMatching()
    {
        m_Matching.SetActive(Global.InDungeonMgr.IsMatching);               // 매칭중 상태인지
        m_BlockBack.SetActive(Global.InDungeonMgr.IsMatching);


        if(Global.InDungeonMgr.IsMatching == true && Global.InDungeonMgr.InviteTime != 0)
        {
            StringBuilder SB = new StringBuilder();
            // Remaining seconds are rounded to the nearest whole number: 4.6 shows 5 and 4.4 shows
            // 4.
            SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText(385), Global.InDungeonMgr.InviteCount , (int)(Mathf.RoundToInt(Global.InDungeonMgr.InviteTime - Time.time)));
            m_MatchingLabel.text = SB.ToString();

            
            StartCoroutine("C0_MatchingInviteText");
        }
        else
        {
            m_MatchingLabel.text = IGlobal.DataMgr.GetInterFaceText(168);
            StopCoroutine("C0_MatchingInviteText");
        }
    }
    
    /// <summary>
    /// Refreshes the invite label once a second while matching runs with a non-zero InviteTime.
    /// When the rounded remainder reaches 0 or less, it calls SetMatching(true) on the manager and
    /// ends; the loop also ends as soon as either condition stops holding.
    /// </summary>
    IEnumerator C0_MatchingInviteText()
    {
        WaitForSeconds Wait = new WaitForSeconds(1f);
        while (Global.InDungeonMgr.IsMatching == true && Global.InDungeonMgr.InviteTime != 0)
        {
            yield return Wait;
           
            int time = Mathf.RoundToInt(Global.InDungeonMgr.InviteTime - Time.time);
            if (time <= 0)
            {
                Global.InDungeonMgr.SetMatching(true);
                yield break;
            }

            StringBuilder SB = new StringBuilder();
            SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText(385), Global.InDungeonMgr.InviteCount, time);
            m_MatchingLabel.text = SB.ToString();
            
        }

    }

    public void OnActionBtn()
    {
    }


    /// <summary>
    /// Asks the server to roll a mission monster and shows the waiting window; nothing is sent
    /// while the network lock is set.
    /// </summary>
    public void OnMissionRandomButton()
    {
        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.INDUNGEON) == true)
            return;

        Global.NetworkMgr.ReqConfirmIndunMission(m_Def.Value.Id);        
        Global.WindowMgr.WaitingWindow.Play(true, true, false, null);
    }

    

    /// <summary>
    /// Asks before paying the regen entry's clear cost in its point type, then sends the clear
    /// request. On confirm it also resets the panel to the not-rolled look, with every button
    /// disabled and the question effect shown, until the next SetMission.
    /// </summary>
    public void OnMissionClearButton()
    {
        System.Nullable<SIndunMissionDef> indunMission = IGlobal.DataMgr.GetIndunMission(m_Def.Value.Id);
        if (indunMission.HasValue == false)
        {
            return;
        }

        List<SIndunRegen > regenList = IGlobal.DataMgr.GetIndunRegenList(m_Def.Value.Id);
        if (regenList == null)
            return;

        if (m_RegenId > regenList.Count)
            return;

        // m_RegenId is at least 1 here, because the clear button is enabled only in SetMission's
        // rolled state.
        ushort clearPointType = regenList[m_RegenId-1].ClearPointType;
        int clearPoint = regenList[m_RegenId-1].ClearPoint;

        System.Nullable<SPointDEF> PointDef = IGlobal.DataMgr.GetPointDef((EPOINT_TYPE)clearPointType);
        if (PointDef.HasValue == false)
        {
            return;
        }

        string strInfo = string.Format(IGlobal.DataMgr.GetInterFaceText(349), IGlobal.DataMgr.GetGameText(PointDef.Value.NameId),clearPoint);
        Global.WindowMgr.CreateMsgBoxPoint(string.Empty, strInfo, (EPOINT_TYPE)clearPointType, clearPoint, this, (bool b) =>
        {
            if (b == true)
            {
                // The lock is checked again inside the callback because the box can stay open
                // while another request starts.
                if (Global.NetworkMgr.IsNetLock(ENET_LOCK.INDUNGEON) == false)
                {
                    Global.NetworkMgr.ReqClearIndunMission(m_Def.Value.Id);

                    m_MissionEnterButton.SetEnabled(false, true);
                    m_MissionClearButton.SetEnabled(false, true);
                    m_MissionRandomButton.SetEnabled(false, true);                    
                    m_MissionMonsterLabel.text = string.Empty;
                    m_MissionCountLabel.text = string.Empty;
                    m_MissionPointLabel.text = string.Empty;
                    m_MissionMonsterSprite.sprite2D = null;
                    MissionEffect(true);
                }
            }
        });
    }

    /// <summary>
    /// true shows the question effect at each anchor: the first time, it instantiates "FX_Question"
    /// under the anchor at unit scale and zero offset, and after that it reactivates the anchor.
    /// false deactivates the anchors and keeps the instances for reuse.
    /// </summary>
    void MissionEffect(bool active)
    {
        if(active == true)
        {
            for(int i = 0; i < m_MissionEffPos.Length; ++i)
            {
                if(m_MissionEff[i] == null)
                {
                    var Obj = IGlobal.ResMgr.Resources_Load(ERESOURCE_PATH.Prefabs, "FX_Question");
                    if (Obj != null)
                    {
                        m_MissionEff[i] = Instantiate(Obj);
                        if (m_MissionEff[i] != null)
                        {
                            GameObject eff = m_MissionEff[i] as GameObject;
                            if (eff != null)
                            {
                                eff.transform.parent = m_MissionEffPos[i].transform;
                                eff.transform.localScale = Vector3.one;
                                eff.transform.localPosition = Vector3.zero;
                            }
                        }
                    }
                }
                else
                {
                    m_MissionEffPos[i].SetActive(true);
                }
            }
        }
        else
        {
            for (int i = 0; i < m_MissionEffPos.Length; ++i)
            {
                m_MissionEffPos[i].SetActive(false);
            }           
        }
    }

    /// <summary>
    /// Destroys each effect instance and clears its slot, so a later MissionEffect(true) would
    /// create new instances.
    /// </summary>
    void DestroyMissionEffect()
    {
        for(int i = 0; i < m_MissionEff.Length; ++i)
        {
            if(m_MissionEff[i] != null)
            {
                Destroy(m_MissionEff[i]);
                m_MissionEff[i] = null;
            }
        }
    }

    /// <summary>
    /// The mission enter button goes through the same checks and requests as solo entry.
    /// </summary>
    public void OnMissionEnterButton()
    {
        OnOneEnter();
    }

    /// <summary>
    /// If a tooltip is showing, the click only hides it. Otherwise it stops the pulse, marks the
    /// dungeon advice as seen, and switches the help panel for the current mode, with m_IsHelp
    /// following the panel.
    /// </summary>
    public void OnHelpButtonClick()
    {
        CGameToolTip ToolTip = Global.WindowMgr.GetActiveWindow<CGameToolTip>(EWINDOW_ID.GameToolTip);
        if(ToolTip != null && ToolTip.IsActive() == true )
        {
            ToolTip.HideTip();
            return;
        }
        
        m_HelpBtn.to = m_HelpBtn.from;
        m_HelpBtn.value = m_HelpBtn.from; 
        if (Global.GameMgr.m_AdviceData.IsFirst(CAdviceData.EADVICE_NAME.EADVICE_NAME_DUNGEON) == true)
        {
            Global.GameMgr.m_AdviceData.FirstLock(CAdviceData.EADVICE_NAME.EADVICE_NAME_DUNGEON);
        }

        switch (m_eType)
        {
            case EDUNGEON_UI_TYPE.EDUNGEON_UI_TYPE_DUNGEON:
                if(m_HelpDungeonPanel.gameObject.activeSelf== true)
                {
                    m_HelpDungeonPanel.gameObject.SetActive(false);
                    m_HelpChallangePanel.gameObject.SetActive(false);
                    m_IsHelp = false;
                }
                else
                {
                    m_HelpDungeonPanel.gameObject.SetActive(true);
                    m_HelpChallangePanel.gameObject.SetActive(false);
                    m_IsHelp = true;

                    // Entering help hides any item tooltip so it does not cover the help panel.
                    Global.ItemMgr.HideToolTip();                    
                }
            break;

            case EDUNGEON_UI_TYPE.EDUNGEON_UI_TYPE_CHALLANGE:
                if (m_HelpChallangePanel.gameObject.activeSelf == true)
                {
                    m_HelpDungeonPanel.gameObject.SetActive(false);
                    m_HelpChallangePanel.gameObject.SetActive(false);
                    m_IsHelp = false;

                    // Leaving challenge help restores each challenge button's default enabled
                    // state.
                    for (int i = 0; i < m_ChallengeBtn01.Length; ++i)
                    {
                        m_ChallengeBtn01[i].SetDefaultEnabled();
                    }
                }
                else
                {
                    m_HelpDungeonPanel.gameObject.SetActive(false);
                    m_HelpChallangePanel.gameObject.SetActive(true);      
                    m_IsHelp = true;
                    
                    Global.ItemMgr.HideToolTip();

                    // In challenge help, every first-row challenge button is enabled so that its
                    // tip can be clicked even if it is normally locked.
                    for (int i = 0; i < m_ChallengeBtn01.Length; ++i)
                    {
                        // 던전버튼 블락 풀어줌....
                        m_ChallengeBtn01[i].SetEnabled(true);                        
                    }

                }
            break;
        }        
    }

    /// <summary>
    /// Shows the interface text whose id is in the button's m_InspectorTempData; an id of 0 does
    /// nothing.
    /// </summary>
    public void OnDungeonHelpBtnClick(CButtonControl Btn)
    {
        if (((uint)Btn.m_InspectorTempData) != 0)            
        {
            string Text = IGlobal.DataMgr.GetInterFaceText((uint)Btn.m_InspectorTempData);
            CGameToolTip.Show(Text, true);
        }
    }

    /// <summary>
    /// Back navigation from the hero menu, checked in this order: while matching, go to the main
    /// menu; close the group popup or the detail panel and push the action page onto the back
    /// stack; otherwise go to the main menu. Nothing happens while the hero menu is inactive.
    /// </summary>
    public override void OnHeroMenuBack(CHeroMenuWindow HeroMenuWindow, EHEROMENUWIN_TYPE BeforType)
    {
        if (HeroMenuWindow.IsActive() == false)
            return;

        if (m_Matching.activeSelf == true)
        {
            HeroMenuWindow.OnShowMain();
        }
        else if (m_OtherEnter.activeSelf == true)
        {
            OnOtherEnterClose();
            HeroMenuWindow.PushBeforStack(EHEROMENUWIN_TYPE.HEROMENU_ACTION);
        }        
        else if(m_Enter.activeSelf == true)
        {
            OnClickCloseEnter();
            HeroMenuWindow.PushBeforStack(EHEROMENUWIN_TYPE.HEROMENU_ACTION);
        }
        else
        {
            HeroMenuWindow.OnShowMain();
        }
    }

    /// <summary>
    /// For the help click guide step only, adds the target's handler to the help button's onClick
    /// and returns the button object and its Background widget. For any other step, both outputs
    /// are null.
    /// </summary>
    public void EnableGuide(EGUIDE_STEP step, MonoBehaviour target, string FunctionName, out GameObject go, out UIWidget widget)
    { 
        widget = null;
        go = null;
        if (step == EGUIDE_STEP.DUNGEON_HELP_CLICK)
        {
            UIButton btn = FindButton("Help/HelpBtn", out widget);
            if (btn != null)
            {
                EventDelegate newEvent = new EventDelegate(target, FunctionName);
                btn.onClick.Add(newEvent);
                go = btn.gameObject;
            }
        }
    }

    /// <summary>
    /// At the help exit guide step, removes the onClick entry at index 1 of the help button.
    /// </summary>
    public void DisableGuide(EGUIDE_STEP curStep)
    {
        if (curStep == EGUIDE_STEP.DUNGEON_HELP_EXIT)
        {
            UIWidget widget = null;
            UIButton helpBtn = FindButton("Help/HelpBtn", out widget); 
            if (helpBtn != null)
            {
                if (helpBtn.onClick.Count >= 1)
                {
                    helpBtn.onClick.RemoveAt(1);
                }
            }
        }
    }


    /// <summary>
    /// Finds childName under this window and its "Background" child. It logs an error and returns
    /// null when either is missing, and widget then stays null.
    /// </summary>
    private UIButton FindButton(string childName, out UIWidget widget)
    {
        widget = null;
        Transform btn = transform.Find(childName);
        if (btn == null)
        {
            Debug.LogError("FindChild() == null");
            return null;
        }
        var btnComponent = btn.GetComponent<UIButton>();
        Transform bg = btnComponent.transform.Find("Background");
        if (bg == null)
        {
            Debug.LogError("FindChild() == null");
            return null;
        }

        widget = bg.GetComponent<UIWidget>();
        return btnComponent;
    }
}
