/*
 * Drives the dungeon window through its phases: the entry countdown panel, the clear-result screen
 * with grade sprites and base rewards, the pick-a-box reward choice, and the exit, wait and
 * round-banner panels. ShowResult stores the result data in fields, DefaultClearInfo fills the
 * base reward slots and records base exp, gold and per-item totals, and Coroutine_ShowResult later
 * calls Grade to draw the grade sprites. OnReward checks the box price and requests the reward;
 * SetRewardIcon then shows the chosen reward and compares it with the recorded base totals to
 * light the hit marker. m_bRewardBoxSelect gates every exit path, and isPopupOpen keeps the window
 * from being popped off the display stack more than once.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 던젼 UI
/// </summary>

public class CDungeonWindow : CWindow
{
    //대기 시간
    int m_SelectRewardNum;
    /// <summary>
    /// Seconds left on the entry countdown; Coroutine_InfoTime lowers it every frame until it drops
    /// below zero.
    /// </summary>
    float m_DungeonWaitTime;
    /// <summary>
    /// Seconds left to choose a reward box, set from ShowResult's TimeOut and lowered every frame
    /// by Coroutine_RewardTime.
    /// </summary>
    float m_RewardTime;
    byte m_ClearGrade;
    /// <summary>
    /// Clear time in milliseconds, since DefaultClearInfo passes it to TimeSpan.FromMilliseconds.
    /// </summary>
    float m_ClearTime;
    PacketDataDef.INDUNREWARD_INFO[] m_RewardInfo;
    /// <summary>
    /// Base gold from the last non-fixed gold entry; SetRewardIcon shows the hit marker when a
    /// picked gold reward is at least this much.
    /// </summary>
    uint m_BaseRewardGlod;
    /// <summary>
    /// Sum of non-fixed exp entries; SetRewardIcon compares a picked exp reward against it.
    /// </summary>
    uint m_BaseRewardExp;

    /// <summary>
    /// Item id to summed base amount, created on the first item reward and cleared on each
    /// DefaultClearInfo; SetRewardIcon's default item case reads it.
    /// </summary>
    Dictionary<uint, uint> m_BaseRewardItemDic;

    bool m_bResult;
    /// <summary>
    /// True when ShowResult received a non-zero RewardBox, so the box panel is shown instead of the
    /// exit button.
    /// </summary>
    bool m_bRewardBox;
    /// <summary>
    /// True once exiting is allowed: set at once when no box is offered, or when the player picks a
    /// box; OnExit and AndroidBackBtn only show the wait message while it is false.
    /// </summary>
    bool m_bRewardBoxSelect;
    /// <summary>
    /// When true, OnExit asks for confirmation and leaves the dungeon instead of only switching to
    /// the exit panel.
    /// </summary>
    bool m_bCloseExit;

    //지연 팝업 열기
    bool isPopupOpen;

    //던전 입장 대기시간 오브젝트
    public GameObject m_InputCollider;
    public GameObject m_DungeonInfo;
    public TweenPosition m_DungeonInfoTweenPosition;
    public UI2DSprite m_DungeonSprite;
    public UILabel m_DungeonNameLabel;
    public UILabel m_DungeonTimeLabel;

    //던전 클리어
    public GameObject m_Result;
    public GameObject m_DungeonExitButton;
    public UILabel m_ResultLable;
    public UILabel m_ClearTimeLabel;

    public UILabel m_DefaultClearExpCount;
    public UILabel m_DefaultClearGoldCount;
    public GameObject[] m_BaseItem;
    public UILabel[] m_BaseItemText;
    public UILabel[] m_BaseItemCount;
    public GameObject[] m_BaseItemIconPos;
	/// <summary>
	/// Created on the first DefaultClearInfo call, one icon per base item slot, and reused
	/// afterwards.
	/// </summary>
	CIcon2D[] m_BaseItemIcon;

    public UILabel m_RewardTimeLabel;

    public GameObject m_ResultBox;
    public GameObject m_RewardBox;
    public CButtonControl[] m_RewardBtn;
    public GameObject[] m_RewardIconPos;
    CIcon2D[] m_RewardIcon;
    public GameObject[] m_Hit;
    public UIPlayTween[] m_ResultTween;
    public UILabel m_ResultTweenCount; //3번이하의 단계로 클리어시에 차오르는 횟수를 보여줍니다 ex)5단계 중 3단계 화살
    
    //던전 나가기
    public GameObject m_Exit;
    public GameObject m_GuildSummon;

    //던전 입장 대기
    public GameObject m_Wait;

    //다음 라운드 표시
    public TweenAlpha m_Round;
    public UILabel m_RoundLabel;

    /// <summary>
    /// True from ShowResult until the next HideResult call.
    /// </summary>
    public bool bShowResult
    {
        get; set;
    }

    /// <summary>
    /// Creates one 2D icon at each reward position, then starts with the input collider, result,
    /// wait and guild summon objects hidden.
    /// </summary>
    protected override void            InitWindow()
    {
        m_InputCollider.SetActive(false);


        m_RewardIcon = new CIcon2D[m_RewardIconPos.Length];

        for (int i = 0; i < m_RewardIconPos.Length; ++i)
        {
            if (m_RewardIcon[i] == null)
            {
                m_RewardIcon[i] = Global.WindowMgr.CreateIcon2D(m_RewardIconPos[i], null, null).GetComponent<CIcon2D>();
            }
        }


        m_Result.gameObject.SetActive(false);
        m_Wait.gameObject.SetActive(false);
        m_GuildSummon.SetActive(false);
    }

    /// <summary>
    /// Returns false on every path; the real action is a message box. With a reward chosen (or none
    /// offered) it asks to leave the result and on yes hides the result, shows the exit panel and
    /// pops the window; before a choice it only tells the player to wait for the reward.
    /// isPopupOpen is cleared first, so a later exit path can pop the window again.
    /// </summary>
    public override bool AndroidBackBtn()
    {
        if (isPopupOpen)
        {
            isPopupOpen = false;
        }
        //안드로이드 뒤로가기
        //결과창
        if (m_bRewardBoxSelect)
        {
            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText((int)ETEXT_ID.MSG_EXIT_DUNGEON), EMSG_BOX_STYLE.MBS_YESNO, this, delegate (bool b) 
            {
                if(b)
                {
                    HideResult(false);
                    ShowExitDungeon();
                    Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.DungeonWindow);
                }
            });
        }
        else
        {
            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText((int)(ETEXT_ID.MSG_WAIT_REWEARD)), EMSG_BOX_STYLE.MBS_OK, this);
        }
        return false; 
    }

    /// <summary>
    /// Pops the window from the display stack once and sets isPopupOpen so repeated calls do
    /// nothing.
    /// </summary>
    public void CheckAndroidBackBtn()
    {
        if (!isPopupOpen)
        {
            isPopupOpen = true;
            Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.DungeonWindow);
        }
    }

    /// <summary>
    /// A null Def returns before anything is shown. The window is activated if needed, then the
    /// name and sprite are filled and the countdown starts from WaitTime.
    /// </summary>
    public void ShowDungeonInfo(SIndunDEF? Def, float WaitTime)
    {
        if (Def == null) { return; }

        if (IsActive() == false) { SetActiveWindow(true); }

        m_InputCollider.SetActive(true);
        m_DungeonInfo.SetActive(true);


        m_DungeonWaitTime = WaitTime;

        // The name comes from the field definition with the same id; if none exists the label
        // keeps its previous text.
        SFieldDEF? dt = IGlobal.DataMgr.GetFieldDef(Def.Value.Id);

        if (dt != null)
        {
            m_DungeonNameLabel.text = IGlobal.DataMgr.GetNameText(dt.Value.NameId);
        }
        
        // An AtlasId of 0 leaves the sprite as it was.
        if (Def.Value.AtlasId != 0)
        {
            IGlobal.DataMgr.SetAtlasSprite2D(Def.Value.AtlasId, m_DungeonSprite, true);
        }

        // Stopping before starting keeps a second call from running two countdowns that both lower
        // m_DungeonWaitTime, which would halve the time.
        StopCoroutine("Coroutine_InfoTime");
        StartCoroutine("Coroutine_InfoTime"); 
    }

    /// <summary>
    /// Resetting the slide tween means the next ShowDungeonInfo slides in from its start again;
    /// bDestroy also destroys the whole dynamic window.
    /// </summary>
    public void HideDungeonInfo(bool bDestroy = true)
    {
        m_DungeonInfoTweenPosition.ResetToBeginning();
        StopCoroutine("Coroutine_InfoTime");
        m_DungeonInfo.SetActive(false);
        m_InputCollider.SetActive(false);

        if (bDestroy)
        {
            Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.DungeonWindow);
        }
    }

    /// <summary>
    /// Waits one second, slides the info panel in, then lowers the wait time each frame. The label
    /// is only written while the value is still non-negative, so it stops on the last value at or
    /// above zero; the panel itself stays until hidden.
    /// </summary>
    IEnumerator Coroutine_InfoTime()
    {
        yield return new WaitForSeconds(1.0f);

        m_DungeonInfoTweenPosition.PlayForward();

        while (m_DungeonWaitTime >= 0.0f)
        {
            m_DungeonWaitTime -= Time.deltaTime;
            if (m_DungeonWaitTime >= 0.0f)
            {
                m_DungeonTimeLabel.text = string.Format(IGlobal.DataMgr.GetInterFaceText((int)ETEXT_ID.DUNGEON_WAIT_TIME), m_DungeonWaitTime);
            }

            yield return null;
        }
    }

    /// <summary>
    /// A non-positive amountPerDelta means the tween ran in reverse, so the panel is hidden only
    /// after sliding out; a forward finish leaves it visible.
    /// </summary>
    public void OnTweenPositionFinished()
    {
        if (m_DungeonInfoTweenPosition.amountPerDelta <= 0.0f)
        {
            m_DungeonInfo.SetActive(false);
        }
    }

    //result
    public void ShowResult(Int16 Round,bool Result, float TimeOut, PacketDataDef.INDUNREWARD_INFO[] Info, float ClearTime, byte ClearGrade, byte RewardBox, bool bCloseExit = false)
    {

        bShowResult = true;
        if (isPopupOpen == false)
        {
            isPopupOpen = false;
            Global.WindowMgr.AddDisplayPopup(EWINDOW_ID.DungeonWindow, this);
        }
    
        // Both coroutines are stopped first so a repeated call restarts the delayed panel and the
        // reward timer rather than running them twice.
        StopCoroutine("Coroutine_ShowResult");
        StopCoroutine("Coroutine_RewardTime");
        IGlobal.SoundAction.StopBGM();
        IGlobal.SoundAction.PlaySFX(9019);

        m_bResult = Result;
        m_RewardInfo = Info;
        m_ClearGrade = ClearGrade;
        m_ClearTime = ClearTime;
        m_bCloseExit = bCloseExit;

        m_SelectRewardNum = 0;
        m_RewardTime = TimeOut;

        if (RewardBox == 0)
        {
            m_bRewardBox = false;
            m_bRewardBoxSelect = true;
        }
        else
        {
            m_bRewardBox = true;
            m_bRewardBoxSelect = false;
        }

        if (m_bRewardBox == false)
        {
            m_DungeonExitButton.SetActive(true);
            m_RewardBox.SetActive(false);
        }
        else
        {
            m_DungeonExitButton.SetActive(false);
            m_RewardBox.SetActive(true);
        }


        m_InputCollider.SetActive(true);
        m_RewardTimeLabel.gameObject.SetActive(false);
        m_ResultBox.SetActive(false);

        // Each button is re-enabled and tagged with its index, which OnReward casts back to int.
        for (int i = 0; i < m_RewardBtn.Length; ++i)
        {
            m_RewardBtn[i].SetEnabled(true, true);
            m_RewardBtn[i].m_TempData = (object)i;
        }

        // Icons from a previous result are hidden and their alpha and position tweens reset, so
        // SetRewardIcon's PlayForward animates from the start.
        for (int i = 0; i < m_RewardIcon.Length; ++i)
        {
            m_RewardIconPos[i].gameObject.GetComponent<TweenAlpha>().ResetToBeginning();
            m_RewardIconPos[i].gameObject.GetComponent<TweenPosition>().ResetToBeginning();
            m_RewardIconPos[i].gameObject.SetActive(false);
        }
             
        //무한대전
        if (Round<0)
        {   
            if (m_bResult)
                m_ResultLable.text = IGlobal.DataMgr.GetInterFaceText((int)(ETEXT_ID.MSG_WIN));
            else
                m_ResultLable.text = IGlobal.DataMgr.GetInterFaceText((int)(ETEXT_ID.MSG_LOSE));
            
        }
        //공통
        else
        {
            m_ResultLable.text = string.Format(IGlobal.DataMgr.GetInterFaceText((int)ETEXT_ID.DUNGEONWINDOW_ROUND), (Round+1));
        }

        // Base rewards and clear time are filled straight away, while the result panel itself only
        // appears after Coroutine_ShowResult's one-second delay.
        DefaultClearInfo(m_RewardInfo, m_ClearTime);

        StartCoroutine("Coroutine_ShowResult");
        StartCoroutine("Coroutine_RewardTime");
    }

    /// <summary>
    /// After one second hides the system window, shows the result panel and draws the grade from
    /// m_ClearGrade.
    /// </summary>
    IEnumerator Coroutine_ShowResult()
    {
        yield return new WaitForSeconds(1.0f);

        Global.WindowMgr.HideSystemWindow(this);
        m_Result.SetActive(true);
        Grade(m_ClearGrade);
    }

    /// <summary>
    /// bWait : Ture이면 2초 후에 Hide
    /// </summary>
    /// <param name="bWait"></param>
    public void HideResult(bool bWait = false)
    {
        bShowResult = false;

        if (this.gameObject == null)
        {
            return;
        }

        StopCoroutine("Coroutine_RewardTime");
        StopCoroutine("Coroutine_ShowResult");

        if (bWait)
        {
            if (this.gameObject.activeSelf)
            {
                StartCoroutine("Coroutine_HideResult");
            }
        }
        else
        {
            GlobalUtill.GameObjectActive(m_Result, false);
            GlobalUtill.GameObjectActive(m_InputCollider, false);
        }
    }

    /// <summary>
    /// Two seconds after HideResult(true), hides the result panel and the input collider.
    /// </summary>
    IEnumerator Coroutine_HideResult()
    {
        yield return new WaitForSeconds(2.0f);
        
        m_Result.SetActive(false);
        m_InputCollider.SetActive(false);
    }

    /// <summary>
    /// Draws m_ResultTween sprites for the grade. When the clear reward list has more than one
    /// entry per sprite, each sprite stands for several grades and is partly filled. Example: 11
    /// entries and 5 sprites give fillDeno 2 and lastFillDeno 3; grade 9 gives div 4, quo 1, so
    /// sprites 0 to 3 are full and the last one is filled 1/3, and grade 10 fills all five.
    /// </summary>
    void Grade(byte ClearGrade)
    {
        for (int i = 0; i < m_ResultTween.Length; ++i)
        {
            m_ResultTween[i].gameObject.SetActive(false);
        }

        // Grade 0 refills the base info and returns with every sprite hidden and the result box
        // left inactive.
        if (ClearGrade == (byte)0)
        {
            //클리어에 실패 했을경우
            DefaultClearInfo(m_RewardInfo, m_ClearTime);
            return;
        }

        bool bOverStar = false;
        int lastFillDeno = 0;
        int fillDeno = 0;

        SIndunDEF? indunDef = IGlobal.DataMgr.GetIndunDef(Global.InDungeonMgr.InDunFieldId);

        if (indunDef != null)
        {
            List<SIndunClearReward> indunClearRewardList = IGlobal.DataMgr.GetIndunClearReward(indunDef.Value.RewardId);
            
            // Grouping starts only when Count - 1 exceeds the sprite count: with 5 sprites a list
            // of 6 keeps one sprite per grade, a list of 7 switches to grouping.
            if (indunClearRewardList != null && indunClearRewardList.Count-1 > m_ResultTween.Length)
            {
                int div = indunClearRewardList.Count / m_ResultTween.Length;
                int quo = indunClearRewardList.Count % m_ResultTween.Length;
                // The last sprite absorbs the remainder, so it covers div + quo grades instead of
                // div.
                lastFillDeno = div + quo;
                fillDeno = div;
                bOverStar = true;
                // The count label shows the grade and Count - 1 as the maximum.
                m_ResultTweenCount.text = string.Format(IGlobal.DataMgr.GetInterFaceText((int)ETEXT_ID.INDUN_RESULT_STAR_COUNT), ClearGrade, indunClearRewardList.Count-1);
                
            }
        }


        // One sprite per grade: a grade above the sprite count returns with the box hidden; grade
        // 3 with 5 sprites activates and plays the first three and hides the rest.
        if (bOverStar == false)
        {           
            GlobalUtill.GameObjectActive(m_ResultTweenCount.gameObject, false);

            if(ClearGrade > m_ResultTween.Length)
            {
                return;
            }

            m_ResultBox.SetActive(true);
           
            for (int i = 0; i<m_ResultTween.Length; ++i)
            {
                if (i < ClearGrade)
                {
                    m_ResultTween[i].gameObject.SetActive(true);
                    m_ResultTween[i].Play(true);
             
                }
                else
                {
                    m_ResultTween[i].gameObject.SetActive(false);
                }
            }
        }
        else
        {
            GlobalUtill.GameObjectActive(m_ResultTweenCount.gameObject, true);

            // With fillDeno 2, grade 7 gives div 3 and quo 1. Sprites 0 to 2 are full, and sprite 3
            // is filled 1/fillDeno while later sprites are hidden. Sprite index div is drawn with the
            // remainder, so an exact multiple leaves it shown at zero fill.
            int div = ClearGrade / fillDeno;
            int quo = ClearGrade % fillDeno;
            m_ResultBox.SetActive(true);

            
            for(int i =0;i<m_ResultTween.Length; ++i)
            {
                if(i > div)
                {
                    m_ResultTween[i].gameObject.SetActive(false);
                }
                else
                {
                    m_ResultTween[i].gameObject.SetActive(true);
                    m_ResultTween[i].Play(true);

                    if(i != div)
                    {
                        m_ResultTween[i].GetComponent<UISprite>().fillAmount = 1;
                    }
                    else
                    {
                        // The last sprite is filled against lastFillDeno because it also holds the
                        // remainder grades.
                        if(i == m_ResultTween.Length - 1)
                        {
                            m_ResultTween[i].GetComponent<UISprite>().fillAmount = (float)quo / lastFillDeno;
                        }
                        else
                        {
                            m_ResultTween[i].GetComponent<UISprite>().fillAmount = (float)quo / fillDeno;
                        }
                    }
                } 
            }

        }

    }

    /// <summary>
    /// Resets the base totals and labels, then fills base reward slots from Info in order. The
    /// clear time shows as minutes and seconds, e.g. 125000 ms gives 2 and 5. A null Info returns
    /// with both counts at "0" and the item slots left as they were.
    /// </summary>
    void DefaultClearInfo(PacketDataDef.INDUNREWARD_INFO[] Info, float ClearTime)
    {
        m_BaseRewardGlod = 0;
        m_BaseRewardExp = 0;
        
        m_ClearTimeLabel.text = string.Format(IGlobal.DataMgr.GetInterFaceText((int)ETEXT_ID.MSG_REWAED_TIME), TimeSpan.FromMilliseconds(ClearTime).Minutes, TimeSpan.FromMilliseconds(ClearTime).Seconds);
        
        m_DefaultClearExpCount.text = "0"; 
        m_DefaultClearGoldCount.text = "0";

        if (Info == null)
        {
            return;
        }

        // The reward timer label is only shown for a successful result.
        if (m_bResult)
        {
            m_RewardTimeLabel.gameObject.SetActive(true);
        }

        if (m_BaseItemIcon == null)
        {
            m_BaseItemIcon = new CIcon2D[m_BaseItem.Length];
        }

        // Every slot is hidden first; icons are created and set up once (45x45, count label at the
        // bottom right, count shown even for one) and reused later.
        for (int i = 0; i<m_BaseItem.Length; ++i)
        {
            GlobalUtill.GameObjectActive(m_BaseItem[i], false);
            if (m_BaseItemIcon[i] == null)
            {
                m_BaseItemIcon[i] = Global.WindowMgr.CreateIcon2D(m_BaseItemIconPos[i], null, null).GetComponent<CIcon2D>();

                m_BaseItemIcon[i].SetSize(45, 45);

                m_BaseItemIcon[i].SetMatchingLabel(CBaseIcon.ELABEL.BottomRight, m_BaseItemCount[i]);
                m_BaseItemIcon[i].SetCountStringFormat("x{0:n0}");
				m_BaseItemIcon[i].SetCountShowOne (true);
            }
        }

        // Cleared so item totals from a previous result do not count toward this one's hit checks.
        if(m_BaseRewardItemDic != null)
        {
            m_BaseRewardItemDic.Clear();
        }

        System.Text.StringBuilder stb = new System.Text.StringBuilder();
        int sloatCount = 0;

        // A slot index advances only when an entry takes a slot; once all slots are used the loop
        // stops, so later entries add nothing, including to the exp and gold totals.
        for (int i = 0;i< Info.Length; ++ i)
        {
            if (m_BaseItem.Length <= sloatCount)
            {
                break;
            }

            stb.Clear();

            bool bFixed = false;
            //고정 아이템
            if ((Info[i].Attrib & (byte)EINDUN_REWARDREASON.INDUN_REWARDREASON_FIRSTCLEAR) != 0)
            {
                bFixed = true;
                stb.Append(IGlobal.DataMgr.GetInterFaceText((int)ETEXT_ID.DUNGEONWINDOW_BASEREASERD_FIXEDADV));
                stb.AppendLine();
            }

            switch ((EINDUN_REWARDTYPE)Info[i].Type)
            {
                // Fixed exp takes a slot; non-fixed exp only adds to the base total, e.g. two
                // entries of 100 show 200.
                case EINDUN_REWARDTYPE.INDUN_REWARDTYPE_EXP:
                    if (bFixed)
                    {
                        stb.Append(IGlobal.DataMgr.GetInterFaceText((int)ETEXT_ID.DUNGEONWINDOW_BASEREASERD_EXP));
                        m_BaseItemText[sloatCount].text = stb.ToString();
                        m_BaseItemIcon[sloatCount].SetBackSprite(EICON_SPRITE_ID.ICON_SPRITE_EXPERIENCE);

                        m_BaseItemIcon[sloatCount].SetCount(Info[i].Amount);
                        GlobalUtill.GameObjectActive(m_BaseItem[sloatCount++], true);
                    }
                    else
                    {
                        m_BaseRewardExp += Info[i].Amount;
                        m_DefaultClearExpCount.text = string.Format("{0:n0}", m_BaseRewardExp);
                    }
                    break;

                case EINDUN_REWARDTYPE.INDUN_REWARDTYPE_POINT:
                    //골드는 기본 보상 시스템에 있기 때문에 
                    if (bFixed == false && Info[i].ItemId == (ushort)EPOINT_TYPE.POINT_GOLD)
                    {
                        m_BaseRewardGlod = Info[i].Amount;
                        m_DefaultClearGoldCount.text = string.Format("{0:n0}", m_BaseRewardGlod);
                    }
                    //포인트 종류에 따라 표기법이 다를 수 있으니  data 처리 
                    else
                    {
                        SPointDEF? def1 = IGlobal.DataMgr.GetPointDef((EPOINT_TYPE)Info[i].ItemId);
                        if (def1 != null)
                        {
                            stb.Append(IGlobal.DataMgr.GetGameText(def1.Value.NameId));
                            m_BaseItemIcon[sloatCount].SetPoint(def1, Info[i].Amount);
                            m_BaseItemText[sloatCount].text = stb.ToString();
                            GlobalUtill.GameObjectActive(m_BaseItem[sloatCount++], true);
                        }
                    }
                    break;

                // An item with a definition takes a slot and its amount is added to the dictionary
                // under its id, whether fixed or not; an item without a definition is skipped.
                case EINDUN_REWARDTYPE.INDUN_REWARDTYPE_ITEM:
                    SItemDEF? def = IGlobal.DataMgr.GetItemDef(Info[i].ItemId);
                    if (def != null)
                    {
                        stb.Append(IGlobal.DataMgr.GetNameText(def.Value.NameId));
                        m_BaseItemIcon[sloatCount].SetItem(def, Info[i].Amount, true);
                        m_BaseItemText[sloatCount].text = stb.ToString();
                        GlobalUtill.GameObjectActive(m_BaseItem[sloatCount++], true);

                        if (m_BaseRewardItemDic != null && m_BaseRewardItemDic.ContainsKey(Info[i].ItemId))
                        {
                            m_BaseRewardItemDic[Info[i].ItemId] += Info[i].Amount;
                        }
                        else
                        {
                            if(m_BaseRewardItemDic == null)
                            {
                                m_BaseRewardItemDic = new Dictionary<uint, uint>();
                            }
                            m_BaseRewardItemDic.Add(Info[i].ItemId, Info[i].Amount);
                        }
                    }
                    break;

                case EINDUN_REWARDTYPE.INDUN_REWARDTYPE_BOOTY:
                    SBootyDEF? def2 = IGlobal.DataMgr.GetBootyDef(Info[i].ItemId);
                    if (def2 != null)
                    {
                        stb.Append(IGlobal.DataMgr.GetNameText(def2.Value.NameId));
                        m_BaseItemIcon[sloatCount].SetBooty(def2, Info[i].Amount);
                        m_BaseItemText[sloatCount].text = stb.ToString();
                        GlobalUtill.GameObjectActive(m_BaseItem[sloatCount++], true);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Lowers m_RewardTime every frame and shows it while it is non-negative; the coroutine ends
    /// once it drops below zero.
    /// </summary>
    IEnumerator Coroutine_RewardTime()
    {
        while (m_RewardTime >= 0.0f)
        {
            m_RewardTime -= Time.deltaTime;
            if (m_RewardTime >= 0.0f)
            {
                m_RewardTimeLabel.text = string.Format(IGlobal.DataMgr.GetInterFaceText((int)(ETEXT_ID.MSG_REWARD_WAIT)), m_RewardTime);
            }

            yield return null;
        }
    }

    /// <summary>
    /// 보상창의 동적 UI들을 선택했을경우 발생
    /// </summary>
    public void OnReward(CButtonControl Btn)
    {
        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.INDUNGEON))
        {
            return;
        }

        m_bRewardBoxSelect = true;
        m_SelectRewardNum = (int)Btn.m_TempData;

        SIndunDEF? indunDef = IGlobal.DataMgr.GetIndunDef(Global.InDungeonMgr.InDunFieldId);
        if (indunDef == null)
            return;

        List<SIndunRewardPrice> rewardPuriceList = null;

        ushort tempIndunRewardID = 0;

        // Without the ADASTRA flag the dungeon's RewardId is used. With it, the level list is read
        // in order and the last entry whose Lev is at or below the hero's level wins, stopping at
        // the first higher one: levels 10, 20, 30 and hero level 25 give the level 20 entry; no
        // match leaves the id at 0.
        if ((indunDef.Value.Attrib & (UInt32)EINDUN_ATTRIB.INDUN_ATTRIB_ADASTRA) == 0)
        {
            tempIndunRewardID = indunDef.Value.RewardId;
        }
        else
        {
            //RewardId
            List<SIndunLevReward> tempIndunlistLevReward = IGlobal.DataMgr.GetIndunLevRewardList(indunDef.Value.RewardId);
            if (tempIndunlistLevReward != null)
            {
                ushort nHeroLevel = Global.HERO.ObjectInfo.m_Lev;
                for (int i = 0; i < tempIndunlistLevReward.Count; ++i)
                {
                    if (tempIndunlistLevReward[i].Lev <= nHeroLevel)
                    {
                        tempIndunRewardID = tempIndunlistLevReward[i].RewardId;
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }

        rewardPuriceList = IGlobal.DataMgr.GetIndunRewardPriceList(tempIndunRewardID);

        // With no price list for the reward id, the reward is requested at once with no cost
        // check.
        if (rewardPuriceList == null)
        {
            Global.NetworkMgr.ReqIndunReward(Global.InDungeonMgr.InDunFieldId);
            return;
        }

        SIndunRewardPrice? rewardPrice = null;

        // The price used is the first entry whose Count equals the manager's RewardCount.
        for (int i = 0; i < rewardPuriceList.Count; ++i)
        {
            //선택 값이 설정된 값인가?
            if (rewardPuriceList[i].Count == Global.InDungeonMgr.RewardCount)
            {
                rewardPrice = rewardPuriceList[i];
                break;
            }
        }


        if (rewardPrice != null)
        {
            //0원 또는 0개 일경우
            if(rewardPrice.Value.Price == 0)
            {
                Global.NetworkMgr.ReqIndunReward(Global.InDungeonMgr.InDunFieldId);
            }
            //선택하는 재화값보다 보유 재화값이 적을경우
            //또는
            //HP포션 개수가 충분하지 못할경우
            else if (Global.HERO.Money.GetCurrency((EPOINT_TYPE)rewardPrice.Value.PriceType) < rewardPrice.Value.Price)
            {
                string msg = string.Format(IGlobal.DataMgr.GetInterFaceText((int)ETEXT_ID.MSG_NOT_ENOUGH_MONEY),
                                    IGlobal.DataMgr.GetInterFaceText((uint)(ETEXT_ID.POINT_TYPE_GOLD + rewardPrice.Value.PriceType)),
                                    rewardPrice.Value.Price);

                Global.WindowMgr.CreateMsgBox(msg, EMSG_BOX_STYLE.MBS_OK, this);
            }
            //충분할 경우
            else
            {
                string msg = string.Format(IGlobal.DataMgr.GetInterFaceText((int)(ETEXT_ID.DUNGEONWINDOW_REWARD_MSG)),
                                    IGlobal.DataMgr.GetInterFaceText((uint)(ETEXT_ID.POINT_TYPE_GOLD + rewardPrice.Value.PriceType)),
                                    rewardPrice.Value.Price);

                Global.WindowMgr.CreateMsgBox(msg, EMSG_BOX_STYLE.MBS_YESNO, this, delegate (bool bOk)
                {
                    if (bOk)
                    {
                        Global.NetworkMgr.ReqIndunReward(Global.InDungeonMgr.InDunFieldId);
                    }
                });
            }
        }
        else
        {
            // With no price matching RewardCount, a price mismatch error is shown using the
            // absolute value of the result code.
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(Math.Abs((short)PacketDataDef.EPACKET_RESULT.RESULT_INDUNLOBBY_REWARD_PRICE_MISMATCH)));
        }
    }

    /// <summary>
    /// Shows the reward granted for the picked box: the button is disabled and highlighted and the
    /// icon revealed. The hit marker and its sound play when the reward beats the base reward
    /// recorded by DefaultClearInfo.
    /// </summary>
    public void SetRewardIcon(EINDUN_REWARDTYPE Type, ushort ItemId, uint Amount, byte Lev)
    {
        m_bRewardBoxSelect = true;
        m_RewardBtn[m_SelectRewardNum].SetEnabled(false, true);
        m_RewardBtn[m_SelectRewardNum].SetBackground(false);
        m_RewardBtn[m_SelectRewardNum].SetHighlight(true);

        switch (Type)
        {
            case EINDUN_REWARDTYPE.INDUN_REWARDTYPE_EXP:
                m_RewardIcon[m_SelectRewardNum].SetBackSprite(EICON_SPRITE_ID.ICON_SPRITE_EXPERIENCE);
                m_RewardIcon[m_SelectRewardNum].SetCount(Amount);

                // Exp hits when the amount is at least the base exp total, so with no base exp any
                // exp reward hits.
                if (m_BaseRewardExp <= Amount)
                {
                    m_Hit[m_SelectRewardNum].SetActive(true);
                    //Hit SFX
                    IGlobal.SoundAction.PlaySFX(9026, true);
                }
                break;

            case EINDUN_REWARDTYPE.INDUN_REWARDTYPE_ITEM:
                bool bHit = false;
                SItemDEF? itemDef = IGlobal.DataMgr.GetItemDef(ItemId);
                if (itemDef != null)
                {
                    m_RewardIcon[m_SelectRewardNum].SetItem(itemDef, (EITEM_SUB_GRADE)Lev, Amount, true);
                    switch ((EITEM_TYPE)itemDef.Value.Type)
                    {
                        case EITEM_TYPE.ITEM_TYPE_ARMOR:
                        case EITEM_TYPE.TYPE_ORNAMENT:
                        case EITEM_TYPE.ITEM_TYPE_WEAPON:
                            // Equipment hits when its class limit is 0 or the hero's class and
                            // either nothing is found for limit.Equip or the new item's gear score
                            // is higher; a missing limit never hits.
                            SItemLimit? limit = IGlobal.DataMgr.GetItemLimit(itemDef.Value.LimitId);
                            if (limit != null)
                            {
                                //Level 제한은 클라이언트가 가지고 있지 않음이 검사를 못함
                                if (limit.Value.Class == 0 || limit.Value.Class == Global.HERO.ObjectInfo.m_Class)
                                {
                                    CItem myItem = Global.ItemMgr.FindItem(limit.Value.Equip);
                                    if (myItem != null)
                                    {
                                        SItemOwner owner;
                                        owner.Class = (ECHARACTER_CLASS)Global.HERO.ObjectInfo.m_Class;
                                        owner.Level = Global.HERO.ObjectInfo.m_Lev;

                                        if (Global.ItemMgr.Calculate_ItemGearscore(itemDef, owner) >
                                            Global.ItemMgr.Calculate_ItemGearscore(myItem.ItemDef, owner))
                                        {
                                            bHit = true;
                                        }
                                    }
                                    else
                                    {
                                        bHit = true;
                                    }
                                }
                            }

                            break;

                        // Other items hit only when the same id was a base reward and the picked
                        // amount is larger.
                        default:
                            if (m_BaseRewardItemDic != null
                                && m_BaseRewardItemDic.ContainsKey(ItemId)
                                && m_BaseRewardItemDic[ItemId] < Amount)
                            {
                                bHit = true;
                            }
                            break;
                    }

                    if (bHit)
                    {
                        m_Hit[m_SelectRewardNum].SetActive(true);
                        //Hit SFX
                        IGlobal.SoundAction.PlaySFX(9026, true);
                    }
                }

                break;

            case EINDUN_REWARDTYPE.INDUN_REWARDTYPE_POINT:
                m_RewardIcon[m_SelectRewardNum].SetPointSprite((EPOINT_TYPE)ItemId);
                m_RewardIcon[m_SelectRewardNum].SetCount(Amount);

                //골드
                if (m_BaseRewardGlod <= Amount && ItemId == (ushort)EPOINT_TYPE.POINT_GOLD)
                {
                    m_Hit[m_SelectRewardNum].SetActive(true);
                    //Hit SFX
                    IGlobal.SoundAction.PlaySFX(9026, true);
                }
                break;

            case EINDUN_REWARDTYPE.INDUN_REWARDTYPE_BOOTY:
                SBootyDEF? bootyDef = IGlobal.DataMgr.GetBootyDef(ItemId);
                if (bootyDef != null)
                {
                    // Booty rewards show an icon but never the hit marker.
                    m_RewardIcon[m_SelectRewardNum].SetBooty(bootyDef,0);
                    m_RewardIcon[m_SelectRewardNum].SetCount(Amount);
                }
                break;
        }

        // Reveals the picked icon with tweens reset in ShowResult.
        m_RewardIconPos[m_SelectRewardNum].gameObject.SetActive(true);
        m_RewardIconPos[m_SelectRewardNum].gameObject.GetComponent<TweenAlpha>().PlayForward();
        m_RewardIconPos[m_SelectRewardNum].gameObject.GetComponent<TweenPosition>().PlayForward();
    }

    /// <summary>
    /// 보상창의 좌하단 나가기(던전 밖으로) 버튼을 선택했을경우 발생
    /// </summary>
    public void OnExit()
    {
        //보상 처리가 되어있을때
        if (m_bRewardBoxSelect)
        {
            //캐릭터가 죽어있는 상태에서 나가기시 경고 문구를 출력한다
            if (Global.HERO != null && Global.HERO.ObjectState.IsDie)
            {
              
                Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText((int)(ETEXT_ID.EXIT_DUNGEON)), EMSG_BOX_STYLE.MBS_YESNO, this, delegate (bool bResult)
                {
                    if(bResult)
                    {
                        if (isPopupOpen == false)
                        {
                            isPopupOpen = true;
                            Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.DungeonWindow);
                        }
                        Global.InDungeonMgr.IndunLogout();
                    }
                });
            }
            //close 시에만 보이는 팝업창으로 출력하도록한다
            else if (m_bCloseExit)
            {
                Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText((int)(ETEXT_ID.EXIT_DUNGEON)), EMSG_BOX_STYLE.MBS_YESNO, this, delegate (bool bResult)
                {
                    if (bResult)
                    {
                        if (isPopupOpen == false)
                        {
                            isPopupOpen = true;
                            Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.DungeonWindow);
                        }
                        Global.InDungeonMgr.IndunLogout();
                    }
                });
            }
            else
            {
                if (isPopupOpen == false)
                {
                    isPopupOpen = true;
                    Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.DungeonWindow);
                }

                HideResult();
                ShowExitDungeon();
            }
        }
        else
        {
            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText((int)(ETEXT_ID.MSG_WAIT_REWEARD)), EMSG_BOX_STYLE.MBS_OK, this);
        }
    }

    //exit
    public void ShowExitDungeon()
    {
        if (IsActive() == false) { SetActiveWindow(true); }

        m_InputCollider.SetActive(false);
        m_Exit.SetActive(true);
    }

    /// <summary>
    /// Hides the exit panel; bDestroy also destroys the whole dynamic window.
    /// </summary>
    public void HideExitDungeon(bool bDestroy = true)
    {
        m_Exit.SetActive(false);
        m_InputCollider.SetActive(false);

        if (bDestroy)
        {
            Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.DungeonWindow);
        }

    }

    public void SetGuildSummon(bool bActive)
    {
        m_GuildSummon.SetActive(bActive);
    }

    /// <summary>
    /// A stunned hero gets a notice instead of the exit prompt. On yes the display stack is popped
    /// once with EWINDOW_ID.NONE and the dungeon logout starts.
    /// </summary>
    public void OnExitDungeon()
    {
        if (Global.HERO != null && Global.HERO.ObjectState.IsStun)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText((int)ETEXT_ID.MSG_CANT_OPEN_TEMP));
        }
        else
        {
            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText((int)(ETEXT_ID.EXIT_DUNGEON)), EMSG_BOX_STYLE.MBS_YESNO, this, delegate (bool bResult)
            {
                if (bResult)
                {
                    if (isPopupOpen == false)
                    {
                        isPopupOpen = true;
                        Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.NONE);
                    }
                    Global.InDungeonMgr.IndunLogout();
                }
            });
        }
    }

    /// <summary>
    /// Shows the guild boss window if that dynamic window exists; otherwise nothing happens.
    /// </summary>
    public void OnGuildSummon()
    {
        CGuildBossWindow w1 = Global.WindowMgr.GetDynamicWindow<CGuildBossWindow>(EWINDOW_ID.GuildBossWindow);
        if (null != w1)
        {
            w1.SetActiveWindow(true);
        }
    }

    //wait
    public void ShowDungeonWait()
    {
        if (IsActive() == false) { SetActiveWindow(true); }
        
        m_InputCollider.SetActive(false);
        m_Wait.SetActive(true);

    }

    /// <summary>
    /// Hides the wait panel; bDestroy also destroys the whole dynamic window.
    /// </summary>
    public void HideDungeonWait(bool bDestroy = true)
    {
        m_Wait.SetActive(false);
        m_InputCollider.SetActive(false);

        if (bDestroy)
        {
            Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.DungeonWindow);
        }
    }
    
    /// <summary>
    /// Shows the zero-based round plus one, so Round 0 reads "Round 1". Resetting the fade before
    /// playing lets a repeat call restart it.
    /// </summary>
    public void ShowRound(UInt16 Round)
    {
        m_RoundLabel.text = string.Format("Round {0}", (Round + 1));
        m_Round.ResetToBeginning();

        if (!m_Round.gameObject.activeSelf) 
        {
            m_Round.gameObject.SetActive(true); 
        }

        m_Round.PlayForward();
    }

    /// <summary>
    /// Hides the round banner once its fade finishes, so the next ShowRound turns it on again.
    /// </summary>
    public void OnTweenShowRound()
    {
        if(m_Round.gameObject.activeSelf)
        {
            m_Round.gameObject.SetActive(false);
        }
    }
}
