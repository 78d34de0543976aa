/*
 * Runs the bottom HUD window: the joystick, skill slots, HP and MP quick item slots, the transform
 * button and its gauge, auto-hunting and auto-move signs, the experience bar, pet revive and a
 * low-potion alarm. InitWindow puts every slot into an empty state, and OnActive refreshes the
 * alarm, the content lock and the lock overlays, then restarts Coroutine_Update. That coroutine
 * calls OnUpdate every frame, updates the exp bar and counts down the transform gauge.
 * SetTransform and the coroutine share the countdown fields. SetNoticeAlarm, OnPotionAlarmClick
 * and AndroidBackBtn share isPopupOpen, which records whether the potion alarm popup sits on the
 * window manager's display stack.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Most public methods read Global.HERO without a null check, so they expect a hero to exist; only
/// OnUpdate, UpdateTP, CheckState and OnClickNextTargeting test for it.
/// </summary>
public class CBottomWindow : CWindow
{
	public UIJoystick        m_UIJoystick;
    public GameObject        m_JoyStickLock;
    public UISprite          m_AutoHuntingBack;
    public UISprite          m_AutoHuntingHighlight;
    public UISprite          m_AutoSkillHighlight;
	public UILabel           m_AutoHunting;		// 자동전투신호
    public UILabel           m_AutoMove;
    public CQuickItemIcon2D[]  m_QuickItemIcon;    // HP Item icons
    public GameObject[]      m_QuilckSlotLock;
    public TweenRotation[]   m_TweenRotation;
	public CSkillIcon[]      m_SkillIcon;           // Skill icons
    public GameObject        m_Transform;
    public GameObject        m_TransformLock;
    public UIButton          m_TransformBtn;
    public UISprite          m_TransformCoolTime;
    public UISprite          m_TransformActive;
    public CSkillIcon[]      m_TransformSkill;
    public TweenRotation[]   m_TransformSkillRotation;

    public GameObject        m_PotionAlarm;
    public GameObject        m_PotionNotice;
    public CButtonControl    m_PetReviveBtn;

    public UILabel           m_ExpLabel;
    public UISlider          m_ExpBar;

    /// <summary>
    /// Starts at ulong.MaxValue so the first coroutine tick sees a change and draws the bar even
    /// when the hero has 0 exp.
    /// </summary>
    ulong                    m_Exp = ulong.MaxValue;

    /// <summary>
    /// While true, Coroutine_Update drains m_TransformCoolTime from 1 to 0 over m_TransformLifeTime
    /// seconds, measured from m_TransformStartTime.
    /// </summary>
    bool                     m_bTransformCoolTime;
    float                    m_TransformLifeTime;
    float                    m_TransformStartTime;

    public GameObject        m_AttendBtn;

    /// <summary>
    /// True means the next low-stock check may open the notice and start its auto-hide timer; it is
    /// cleared once the notice has been shown.
    /// </summary>
    bool                     m_bPotionNoticeCheck = true;
    /// <summary>
    /// Set to false once the user dismisses the notice; after that SetNoticeAlarm leaves the notice
    /// alone until stock recovers or the potion slot is emptied.
    /// </summary>
    bool                     m_bPotionNoticeReOpenCheck = true;

    // 최소 활성화 아이템 개수가 된거라 판단하는 기준
    uint m_iItemNoticeCnt = (uint)11;

    // 물약 상점 npcID
    ushort m_PotionNpcId    = 203;
    /// <summary>
    /// Field ID passed to MoveToNPC together with m_PotionNpcId when the potion shortcut walks the
    /// hero to the shop.
    /// </summary>
    ushort m_PotionNpcFieldId = 1000;

    /// <summary>
    /// Seconds before Coroutine_PotionAlarm hides the notice; checks run every 0.1 s, so with 10
    /// the notice goes off just after 10 s.
    /// </summary>
    float                   m_fNoticeOffTime = 10;

    /// <summary>
    /// Shared by the pet timer text and the exp label; each use clears it first, so the two never
    /// mix text.
    /// </summary>
    StringBuilder           SB = new StringBuilder();
    /// <summary>
    /// Keeps AddDisplayPopup and PopDisplayStack paired, so the potion alarm is pushed at most once
    /// and popped only when it was pushed.
    /// </summary>
    bool isPopupOpen = false;

	protected override void InitWindow()
	{
		// Gives the input manager this window's joystick so movement input is read from it.
		Global.InputMgr.m_UIJoystick = m_UIJoystick;

        // Init Skill slot icons
        for (int i = 0; i < m_SkillIcon.Length; i++)
        {
            m_SkillIcon[i].UnBindSkill(true);
        }

        for(int i = 0; i < m_TweenRotation.Length;i++)
        {
            m_TweenRotation[i].gameObject.SetActive(false);
        }

        for(int i = 0; i < m_TransformSkillRotation.Length;i++)
        {
            m_TransformSkillRotation[i].gameObject.SetActive(false);
        }

        // Init QuickSlot icons
        for (int i = 0; i < m_QuickItemIcon.Length; i++)
        {
            m_QuickItemIcon[i].UnBindQuickItem();
        }
        // Slot order is fixed here: index 0 is life, index 1 is mana. BindQuickItem,
        // UnBindQuickItem and LockQuickSlot all rely on that order.
        m_QuickItemIcon[0].Data = EQUICK_SLOT.QUICK_INLIFE;
        m_QuickItemIcon[1].Data = EQUICK_SLOT.QUICK_INMANA;

		// Auto Hunting signal prohibition..
		m_AutoHunting.gameObject.SetActive(false);
        m_AutoMove.gameObject.SetActive(false);

        for(int i=0 ;i < m_TransformSkill.Length; i++)
        {
            m_TransformSkill[i].gameObject.SetActive(false);
        }
        m_TransformActive.gameObject.SetActive(false);

        GlobalUtill.GameObjectActive(m_PetReviveBtn.gameObject, false);

        // StopCoroutine with a string only stops coroutines started with the same string, which is
        // how this class starts its coroutines.
        StopCoroutine("Coroutine_PotionAlarm");
    }

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);
        if( bActive )
        {
            // Clears any leftover auto-skill selection marker before the frame loop resumes.
            ResetTween();
            SetNoticeAlarm();
            CheckContentsLimit();
            UpdateAttendBtnState();

            CheckState();
            // Stopping first means a second activation cannot leave two update loops running at
            // once.
            StopCoroutine("Coroutine_Update");
            StartCoroutine("Coroutine_Update");
        }
    }

    /// <summary>
    /// Hides every rotation marker on normal and transform skill slots; OnIconClick calls it before
    /// marking the newly selected skill.
    /// </summary>
    public void ResetTween()
    {
        for(int i=0;i<m_TweenRotation.Length;i++)
        {
            if( m_TweenRotation[i].gameObject != null )
            {
                m_TweenRotation[i].gameObject.SetActive(false);
            }
        }
        for(int i=0;i<m_TransformSkillRotation.Length;i++)
        {
            if( m_TransformSkillRotation[i].gameObject != null )
            {
                m_TransformSkillRotation[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Called every frame by Coroutine_Update. It refreshes the TP gauge, the auto-hunt and
    /// auto-move signs and the pet revive button from the hero's current state.
    /// </summary>
    void OnUpdate()
    {
		if (null != Global.HERO)
		{
            UpdateTP();
			// Auto Hunting sign listened to
            if (Global.HERO.ObjectState.IsAutoHunting)
			{
                GlobalUtill.GameObjectActive(m_AutoHunting.gameObject, true);
                GlobalUtill.GameObjectActive(m_AutoHuntingHighlight.gameObject, true);
                // The skill highlight and the back sprite are kept opposite: when SKillRotation is
                // false the highlight shows and the back sprite is off, and when it is true the
                // reverse holds.
                GlobalUtill.GameObjectActive(m_AutoSkillHighlight.gameObject, !Global.HERO.AutoManager.SKillRotation);
                if ( !Global.HERO.AutoManager.SKillRotation )
                {
                    if( m_AutoHuntingBack.enabled == true)
                    {
                        m_AutoHuntingBack.enabled = false;
                    }
                }
                else
                {
                    if( m_AutoHuntingBack.enabled == false)
                    {
                        m_AutoHuntingBack.enabled = true;
                    }
                }
                
            }
            else
            {
                GlobalUtill.GameObjectActive(m_AutoHunting.gameObject, false);
                GlobalUtill.GameObjectActive(m_AutoHuntingHighlight.gameObject, false);
                GlobalUtill.GameObjectActive(m_AutoSkillHighlight.gameObject, false);
                // Outside auto-hunting the back sprite is always enabled; the enabled checks only
                // avoid setting a value that is already set.
                if( !m_AutoHuntingBack.enabled )
                {
                    m_AutoHuntingBack.enabled = true;
                }
            }

            if (Global.HERO.ObjectState.IsAutoMove)
            {
                GlobalUtill.GameObjectActive(m_AutoMove.gameObject, true);
            }
            else
            {
                GlobalUtill.GameObjectActive(m_AutoMove.gameObject, false);
            }

            // The item in the support slot is only treated as a pet when its definition type is
            // ITEM_TYPE_PET; any other item there hides the revive button.
            CItem PetItem = Global.ItemMgr.FindItem((byte)EPOS_TYPE.EPOS_SUPPORT);
            if (PetItem != null)
            {
                if(PetItem.ItemDef.Value.Type == (byte)EITEM_TYPE.ITEM_TYPE_PET)
                {
                    // The button shows only while the pet has remaining life time, so a pet at 0
                    // cannot be offered a revive here.
                    GlobalUtill.GameObjectActive(m_PetReviveBtn.gameObject, PetItem.GetLifeTime() > 0 ? true : false);

                    if (PetItem.GetLifeTime() > 0)
                    {
                        // The largest non-zero unit picks the format and its next unit goes with
                        // it: 90061 s is 1 day 1 h 1 min 1 s and uses the day/hour text with (1,
                        // 1); 3725 s uses the hour/minute text with (1, 2); 59 s uses the
                        // seconds-only text.
                        TimeSpan lifeTime = TimeSpan.FromSeconds(PetItem.GetLifeTime());
                        int lifeDay = lifeTime.Days;
                        int lifeHour = lifeTime.Hours;
                        int lifeMinute = lifeTime.Minutes;
                        int lifeSecond = lifeTime.Seconds;    

                        SB.Clear();
                        SB.Append(IGlobal.DataMgr.GetInterFaceText(1265));       // text 파일에 적힌 펫 이름
                        SB.AppendLine();
                        if(lifeDay != 0)
                        {
                            SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText(325), lifeDay, lifeHour);
                        }
                        else if(lifeHour != 0)
                        {
                            SB.AppendFormat((IGlobal.DataMgr.GetInterFaceText(326)), lifeHour, lifeMinute);
                        }
                        else if(lifeMinute != 0)
                        {
                            SB.AppendFormat((IGlobal.DataMgr.GetInterFaceText(327)), lifeMinute, lifeSecond);
                        }
                        else
                        {
                            SB.AppendFormat((IGlobal.DataMgr.GetInterFaceText(323)), lifeSecond);
                        }
                        m_PetReviveBtn.SetText(SB.ToString());
                    }
                }
                else
                {
                    GlobalUtill.GameObjectActive(m_PetReviveBtn.gameObject, false);
                }
            }
            else
            {
                GlobalUtill.GameObjectActive(m_PetReviveBtn.gameObject, false);
            }
        }

    }

    /// <summary>
    /// Skill slot click handler. During auto-hunting it picks a skill for the auto manager instead
    /// of casting; otherwise it casts the skill directly once the cool-time and state checks pass.
    /// </summary>
    public override void OnIconClick(CBaseIcon Icon)
    {
        if( Global.InputMgr.IsInputStop )
        {
            return;
        }
        if( Global.HERO.ObjectState.IsAttackStop )
        {
            return;
        }

        CSkillIcon skillIcon = Icon as CSkillIcon;
        if ( skillIcon != null && skillIcon.m_Skill != null )
        {
            if (Global.HERO.ObjectState.IsAutoHunting)
            {
                // The clicked skill becomes the auto manager's chosen skill. The matching marker
                // is found by index, so m_TweenRotation must line up with m_SkillIcon, and
                // m_TransformSkillRotation with m_TransformSkill.
                Global.HERO.AutoManager.SetUserSelectSkill(skillIcon.m_Skill.m_SkillId);

                ResetTween();

                for(int i=0;i<m_SkillIcon.Length;i++)
                {
                    if( m_SkillIcon[i] == skillIcon )
                    {
                        m_TweenRotation[i].gameObject.SetActive(true);
                        return;
                    }
                }
                for(int i=0;i<m_TransformSkill.Length;i++)
                {
                    if( m_TransformSkill[i] == skillIcon )
                    {
                        m_TransformSkillRotation[i].gameObject.SetActive(true);
                        return;
                    }
                }
            }
            else
            {
                // Manual casts stop silently when the skill is still cooling down or the hero's
                // state does not allow that skill ID.
                if( !Global.SkillMgr.CheckHeroSkillCoolTime(skillIcon.m_Skill) )
                {
                    return;
                }
                if( !Global.HERO.CheckStateSkill(skillIcon.m_Skill.m_SkillId) )
                {
                    return;
                }

                Global.SkillMgr.ExecuteSkill(Global.HERO,skillIcon.m_Skill.m_SkillId);
            }
        }
    }
    /// <summary>
    /// Always unbinds first, so passing a null Skill clears the slot; an index at or past the array
    /// length is ignored.
    /// </summary>
    public void BindSkill(CSkill Skill, int Idx)
	{
        if (Idx >= m_SkillIcon.Length)
        {
            return;
        }

        m_SkillIcon[Idx].UnBindSkill(true);
        if( Skill != null )
        {
            m_SkillIcon[Idx].BindSkill(Skill,true);
        }
    }
    /// <summary>
    /// Only active icons are examined, and their m_Skill is read without a null check, so an active
    /// icon is expected to hold a bound skill.
    /// </summary>
    public bool IsBindSkill(ushort SkillId)
    {
        for( int i=0;i<m_SkillIcon.Length;++i )
        {
            if( m_SkillIcon[i].gameObject.activeSelf == true )
            {
                if( m_SkillIcon[i].m_Skill.m_SkillId == SkillId )
                {
                    return true;
                }
            }
        }
        
        return false;
    }
    /// <summary>
    /// Applies a shared delay, given in milliseconds, to every visible normal and transform skill
    /// that is not already cooling; for example 1500 becomes a 1.5 s cool time. Icons already in
    /// cool time keep their own timer. Since DelayTime is unsigned, the early return covers only 0.
    /// </summary>
    public void SkillDelayTime(uint DelayTime)
    {
        if (DelayTime <= 0)
            return;
        
        for (int i = 0; i < m_SkillIcon.Length; i++)
        {
            if (m_SkillIcon[i].gameObject.activeSelf == true)
            {
                if( m_SkillIcon[i].IsCoolTime() == false )
                {
                    float fDelayTime = (float)DelayTime * 0.001f;
                    m_SkillIcon[i].SetCoolTime(fDelayTime,true);
                }
            }
        }

        for(int i=0;i<m_TransformSkill.Length;i++)
        {
            if( m_TransformSkill[i].gameObject.activeSelf == true )
            {
                if( m_TransformSkill[i].IsCoolTime() == false )
                {
                    float fDelayTime = (float)DelayTime * 0.001f;
                    m_TransformSkill[i].SetCoolTime(fDelayTime,true);
                }
            }
        }
    }
    public void UnBindSkill(int Idx)
	{
        if (Idx >= m_SkillIcon.Length)
        {
            return;
        }
        m_SkillIcon[Idx].UnBindSkill(true);
    }
    /// <summary>
    /// Only slot 0, the life potion slot, feeds the low-potion alarm, so only changes there re-run
    /// SetNoticeAlarm.
    /// </summary>
    public void BindQuickItem(ushort IDX, ushort ItemDefID)
    {
        m_QuickItemIcon[(int)IDX].BindQuickItem(ItemDefID);
        if( IDX == 0 )
        {
            SetNoticeAlarm();
        }
    }
    public void UnBindQuickItem(ushort IDX)
    {
        m_QuickItemIcon[(int)IDX].UnBindQuickItem();
        if (IDX == 0)
        {
            SetNoticeAlarm();
        }
    }
    /// <summary>
    /// In PvP the input time is stamped before the item-stop check, so a press counts as player
    /// input even when the item cannot be used.
    /// </summary>
    public void OnQuickItemIcon(CQuickItemIcon2D Icon)
    {
        if (Global.InDungeonMgr.Pvp.IsPvp)
        {
            Global.InDungeonMgr.Pvp.PvpInputTime = Time.time;
        }

        if (Global.HERO.ObjectState.IsItemStop)
        {
            return;
        }

        // Data was set to the slot enum in InitWindow, so slot 0 uses the life potion and slot 1
        // the mana potion.
        EQUICK_SLOT slot = (EQUICK_SLOT)Icon.Data;
        Icon.UseItem(slot);
    }

	/// <summary>
	/// 퀵슬롯 검색..
	/// </summary>
    public bool IsQuickSlot(ushort IDX, ushort ItemID)
    {
        if(m_QuickItemIcon[IDX].m_ItemDefID == ItemID)
            return true;
        
        return false;
    }
    /// <summary>
    /// Builds the transform skill bar from the class's skill list and starts the gauge countdown;
    /// passing no definitions clears the bar and the countdown. Only the first two skills of the
    /// active type are placed. If either is missing, SetTransformSkill clears the bar instead.
    /// </summary>
    public void SetTransform(STransformDEF? Def, STransformExDEF? ClassDef, uint LifeTime)
    {
        if( Def.HasValue && ClassDef.HasValue )
        {
            List<STransformSkillDEF> skillList = IGlobal.DataMgr.GetTransformSkillDef(ClassDef.Value.SkillListId);
            if( skillList == null )
            {
                return;
            }

            // heroSkill holds at most TransformSkill_Max entries; further active skills are
            // skipped so idx cannot run past the array.
            const int Max = (int)ETransform_Skill.TransformSkill_Max;
            CSkill[] heroSkill = new CSkill[Max];
            int idx = 0;
            for( int i=0;i<skillList.Count;++i )
            {
                if( skillList[i].Type == (byte)ETransformSkill_Type.eTransformSkill_Type_Active )
                {
                    if( idx >= Max )
                    {
                        break;
                    }
                    heroSkill[idx++] = Global.SkillMgr.GetHeroSkillLearnList(skillList[i].SkillId);
                }
            }
            SetTransformSkill(heroSkill[(int)ETransform_Skill.TransformSkill_One],heroSkill[(int)ETransform_Skill.TransformSkill_Two]);

            // The definition's LifeTime only decides whether a countdown runs; its length comes
            // from the LifeTime argument in milliseconds, for example 30000 becomes 30 s.
            if( Def.Value.LifeTime != 0 )
            {
                m_bTransformCoolTime = true;
                m_TransformLifeTime = (float)LifeTime / 1000.0f;
                m_TransformStartTime = Time.time;
                m_TransformActive.gameObject.SetActive(false);
                m_TransformCoolTime.fillAmount = 1;
            }
        }
        else
        {
            SetTransformSkill(null,null);
            m_TransformLifeTime = 0;
            m_TransformStartTime = 0;
            m_bTransformCoolTime = false;
            m_TransformActive.gameObject.SetActive(false);
        }
    }

	/// <summary>
	/// Runs once per frame for as long as the window is active; OnActive restarts it and InitWindow
	/// never stops it.
	/// </summary>
	IEnumerator Coroutine_Update()
	{
		while(true)
		{
            OnUpdate();
            
            if( Global.HERO != null && m_ExpBar != null )
            {
                if(m_Exp != Global.HERO.ObjectInfo.m_Exp)
                {
                    m_Exp = Global.HERO.ObjectInfo.m_Exp;
                    // The exp label is rebuilt only when the exp value changes, so the string is
                    // not rebuilt every frame. For example, 250 of 1000 gives a bar value of 0.25
                    // and the text "Exp 25%"; 1234 of 10000 shows "Exp 12.34%" because the format
                    // keeps at most two decimals.
                    float expRatio = (float)Global.HERO.ObjectInfo.m_Exp / (float)Global.HERO.ObjectInfo.m_MaxExp;
                    if(m_ExpBar!= null)
                    {
                        m_ExpBar.value = expRatio;
                    }
                    expRatio *= 100.0f;
                    SB.Clear();
                    SB.AppendFormat("Exp {0:0.##}%", expRatio);
                    m_ExpLabel.text = SB.ToString();
                }
            }

            // Lerp clamps its factor, so fill falls linearly and stays at 0 once the time has
            // passed; with a 30 s life and 15 s elapsed it is 0.5. The countdown fields are reset
            // on the tick after fill reaches 0.
            if( m_bTransformCoolTime )
            {
                if( m_TransformCoolTime.fillAmount <= 0.0f )
                {
                    m_TransformLifeTime = 0;
                    m_TransformStartTime = 0;
                    m_bTransformCoolTime = false;
                }
                else
                {
                    m_TransformCoolTime.fillAmount = Mathf.Lerp(1.0f,0.0f,(Time.time - m_TransformStartTime) / m_TransformLifeTime);
                }
            }
            yield return null;
		}
	}

    /// <summary>
    /// Both skills must be present to show the transform bar; if either is null, every transform
    /// slot is unbound and hidden.
    /// </summary>
    void SetTransformSkill(CSkill Skill1, CSkill Skill2)
    {
        if( Skill1 != null && Skill2 != null )
        {
            m_TransformSkill[0].UnBindSkill(false);
            m_TransformSkill[0].BindSkill(Skill1,true);

            m_TransformSkill[1].UnBindSkill(false);
            m_TransformSkill[1].BindSkill(Skill2,true);
            for (int i = 0; i < m_TransformSkill.Length; ++i)
            {
                m_TransformSkill[i].gameObject.SetActive(true);
            }
        }
        else
        {
            for (int i = 0; i < m_TransformSkill.Length; ++i)
            {
                m_TransformSkill[i].UnBindSkill(true);
            }

            for (int i = 0; i < m_TransformSkill.Length; ++i)
            {
                m_TransformSkill[i].gameObject.SetActive(false);
            }
        }

        // Re-applies the lock overlays so newly shown transform icons pick up the current
        // attack-stop state.
        CheckState();
    }

    /// <summary>
    /// Sends a transform request only if the hero can attack, is alive, is not already transformed,
    /// has a full TP gauge and no transform request is pending on the network lock.
    /// </summary>
    public void OnTransform()
    {
        if( Global.HERO.ObjectState.IsAttackStop )
        {
            return;
        }
        if( Global.HERO.ObjectState.IsDie )
        {
            return;
        }
        if( Global.NetworkMgr.IsNetLock(ENET_LOCK.TRANSFORM) )
        {
            return;
        }
        if( Global.HERO.ObjectStatus.m_TP < Global.HERO.ObjectStatus.m_MaxTP )
        {
            return;
        }
        if( Global.HERO.ObjectState.IsTransform )
        {
            return;
        }
        Global.NetworkMgr.ReqTransform();
    }

    /// <summary>
    /// The gauge shows TP while the hero is not transformed; for example 40 of 100 TP gives 0.4
    /// fill. While transformed it returns early, which leaves the gauge to the countdown in
    /// Coroutine_Update.
    /// </summary>
    public void UpdateTP()
    {
        if (Global.HERO == null)
            return;
        
        if(Global.HERO.ObjectState.IsTransform)
        {
            return;
        }

        if( !Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.eCONTENTS_LIMIT_TYPE_TRANSFORMATION) )
        {
            if( m_TransformActive.gameObject.activeSelf == true )
            {
                m_TransformActive.gameObject.SetActive(false);
            }
            return;
        }
        
        m_TransformCoolTime.fillAmount = (float)Global.HERO.ObjectStatus.m_TP / (float)Global.HERO.ObjectStatus.m_MaxTP;
        // This method only turns the ready glow on at a full gauge; it is turned off in
        // SetTransform or here when transformation content is inactive.
        if(m_TransformCoolTime.fillAmount >= 1.0f && m_TransformActive.gameObject.activeSelf == false)
        {
            m_TransformActive.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Each press moves auto-hunting one step through three states. When auto-hunting is off it
    /// starts. When it is on with skill rotation, the press turns rotation off and shows a notice.
    /// When it is on without rotation, the press resets FixedAuto and rotation, then stops
    /// auto-hunting.
    /// </summary>
    public void OnAutoHuntingBtn()
    {
        // Without an equipped weapon a notice is shown and nothing else happens, so the PvP input
        // stamp is not recorded either.
        if (!Global.ItemMgr.IsEquipWeapon(Global.HERO))
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(276));
            return;
        }

        if(Global.InDungeonMgr.Pvp.IsPvp)
        {
            Global.InDungeonMgr.Pvp.PvpInputTime = Time.time;
        }

        CLeftQuestWindow leftQuestWindow = Global.WindowMgr.GetActiveWindow<CLeftQuestWindow>(EWINDOW_ID.LeftQuestWindow);
        if (null != leftQuestWindow)
        {
            // Quest selection highlights are cleared whenever the button is pressed with a weapon
            // equipped.
            leftQuestWindow.AllSelectSpriteOff();
        }
        if ( !Global.HERO.ObjectState.IsAutoHunting)
        {
			Global.HERO.AutoManager.AutoHunting();
        }
        else
        {
            if (Global.HERO.AutoManager.SKillRotation)
            {
                Global.HERO.AutoManager.SKillRotation = false;
                Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(1083));
            }
            else
            {
                Global.HERO.FixedAuto = false;
                Global.HERO.AutoManager.SKillRotation = true;
                Global.HERO.AutoManager.StopAutoHunting();
            }

        }
    }


    /// <summary>
    /// Updates the potion alarm from the life potion slot. If no item is set, or the inventory
    /// holds at least m_iItemNoticeCnt of it, the alarm, the notice and any pushed popup are
    /// cleared and both flags reset. Below the threshold, for example 10 potions against 11, the
    /// alarm icon shows.
    /// </summary>
    public void SetNoticeAlarm()
    {
        if (IsActive() == false)
        {
            return;
        }

        if (!Global.SlotMgr.IsSetQuitSlotItem(EQUICK_SLOT.QUICK_INLIFE))
        {
            m_bPotionNoticeCheck = true;
            m_bPotionNoticeReOpenCheck = true;
            if (m_PotionAlarm.activeSelf == true)
            {
                m_PotionAlarm.SetActive(false);
            }
            if (m_PotionNotice.activeSelf == true)
            {
                m_PotionNotice.SetActive(false);
            }
            if(isPopupOpen)
            {
                isPopupOpen = false;
                Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.EWINDOW_ID_POTION_ALARM);
            }
        }
        else
        {
            if (m_iItemNoticeCnt > Global.ItemMgr.GetItemCount_Inven(Global.SlotMgr.GetQuitSlotItemID(EQUICK_SLOT.QUICK_INLIFE)))
            {
                m_PotionAlarm.SetActive(true);
                // The first low-stock check after a reset shows the notice, pushes the popup and
                // starts the auto-hide timer. Clearing m_bPotionNoticeCheck makes later calls take
                // the else branch.
                if (m_bPotionNoticeCheck)
                {
                    if (m_PotionNotice.activeSelf == false)
                    {
                        if(isPopupOpen == false)
                        {
                            isPopupOpen = true;
                            Global.WindowMgr.AddDisplayPopup(EWINDOW_ID.EWINDOW_ID_POTION_ALARM, this);
                        }
                        m_PotionNotice.SetActive(true);
                    }
                    StartCoroutine("Coroutine_PotionAlarm");
                    m_bPotionNoticeCheck = false;
                }
                else
                {
                    // On later calls the notice is closed unless the user already dismissed it, in
                    // which case m_bPotionNoticeReOpenCheck is false and nothing here changes.
                    if( m_bPotionNoticeReOpenCheck == true )
                    {
                        if( m_PotionNotice.activeSelf == true )
                        {
                            m_PotionNotice.SetActive(false);
                        }
                        if(isPopupOpen)
                        {
                            isPopupOpen = false;
                            Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.EWINDOW_ID_POTION_ALARM);
                        }
                    }
                    StopCoroutine("Coroutine_PotionAlarm");
                }
            }
            else
            {
                if (m_PotionAlarm.activeSelf)
                {
                    m_PotionAlarm.SetActive(false);
                }
                if (m_PotionNotice.activeSelf)
                {
                    m_PotionNotice.SetActive(false);
                }
                m_bPotionNoticeCheck = true;
                m_bPotionNoticeReOpenCheck = true;
                if(isPopupOpen)
                {
                    isPopupOpen = false;
                    Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.EWINDOW_ID_POTION_ALARM);
                }
            }
        }
    }

    // 윈도우 스택에서 물약 알림 사라졌으므로 끈다
    public override bool AndroidBackBtn()
    {
        if( this == null )
        {
            Debug.LogWarning("this null");
        }
        // isPopupOpen is cleared without a pop call, and m_bPotionNoticeReOpenCheck is set to
        // false as if the user had clicked the notice away.
        isPopupOpen = false;
        
        if(m_PotionNotice != null)
        {
            m_PotionNotice.SetActive(false);
        }
        
        StopCoroutine("Coroutine_PotionAlarm");
        m_bPotionNoticeReOpenCheck = false;
        
        return true;
    }

    /// <summary>
    /// Toggles the notice when the alarm icon is clicked. Closing it stops the auto-hide timer and
    /// marks it as dismissed; opening it pushes the popup only if it is not already pushed.
    /// </summary>
    public void OnPotionAlarmClick()
    {
        if (m_PotionNotice.activeSelf)
        {
            m_PotionNotice.SetActive(false);
            StopCoroutine("Coroutine_PotionAlarm");
            m_bPotionNoticeReOpenCheck = false;
            if(isPopupOpen)
            {
                isPopupOpen = false;
                Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.EWINDOW_ID_POTION_ALARM);
            }
        }
        else
        {
            m_PotionNotice.SetActive(true);
            if(isPopupOpen == false)
            {
                isPopupOpen = true;
                Global.WindowMgr.AddDisplayPopup(EWINDOW_ID.EWINDOW_ID_POTION_ALARM, this);                
            }
        }
    }

    /// <summary>
    /// General VIP players get the consumption merchant's shop list requested where they stand, if
    /// such an NPC is defined. Other VIP types are sent walking to a fixed potion NPC instead,
    /// which is refused inside a dungeon.
    /// </summary>
    public void OnPotionAlarmMoveClick()
    {
        if (Global.VipMgr.GetVipType() == EVIP_TYPE.VT_GENERAL)
        {
            ushort npcId = IGlobal.DataMgr.GetNpcFuncByType((ushort)eMerchantType.eMerchantType_Normal, (uint)eMerchantItemType.eMerchantItemType_Consumption);

            if (npcId != 0)
            {
                Global.NetworkMgr.ReqNpcShopItemList(0, npcId);
            }
        }


        else 
        {
            if (Global.InDungeonMgr.IsInDun)
            {
                Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(662));
                return;
            }

            SNpcDEF? npcdef = IGlobal.DataMgr.GetNpcDef(m_PotionNpcId);

            if (npcdef == null)
            {
                UnityEngine.Debug.LogError("npcdef == null");
                return;
            }

            // Auto-hunting is stopped before the NPC move is started.
            if (Global.HERO.ObjectState.IsAutoHunting)
            {
                Global.HERO.AutoManager.StopAutoHunting();
            }

            // 자동 이동 사용
            Global.WindowMgr.HideSystemWindow();
            Global.HERO.AutoManager.MoveToNPC(m_PotionNpcId, m_PotionNpcFieldId);
        }
    }

    /// <summary>
    /// Checks elapsed time every 0.1 s and hides only the notice object after m_fNoticeOffTime;
    /// isPopupOpen and the display stack are left unchanged.
    /// </summary>
    IEnumerator Coroutine_PotionAlarm()
    {
        float fStartTime = Time.time;
        WaitForSeconds Wait = new WaitForSeconds(0.1f);
        while (true)
        {
            float fTime = Time.time;
            if (m_fNoticeOffTime < fTime - fStartTime)
            {
                GlobalUtill.GameObjectActive(m_PotionNotice, false);
                yield break;
            }

            yield return Wait;
        }
    }

    /// <summary>
    /// Cycles to the next target by distance. If none is found and the hero is in field 1000, it
    /// targets an NPC instead and auto-moves to it in the current scene field.
    /// </summary>
    public void OnClickNextTargeting()
    {
        if(Global.HERO == null)
        {
            return;
        }

        if (!(Global.SkillMgr.NextTargetSearch_Distance(Global.HERO)))
        {
            if (Global.HERO.ObjectInfo.m_FieldId == 1000) // 마을
            {
                Global.SkillMgr.TargetSearch_Type(Global.HERO, EOBJECT_TYPE.eOBJECT_TYPE_NPC);
                CBaseObject TargetObject = Global.HERO.GetTarget();
                if(TargetObject != null)
                {
                    CNpc targetNpc = TargetObject as CNpc;
                    if(targetNpc != null)
                    {
                        Global.HERO.AutoManager.MoveToNPC(targetNpc.m_NpcDef.Value.Id, Global.SceneMgr.CurrentFieldID);
                    }
                }
            }
        }
    }

	public void OnClickAttendance()
	{
		Global.AttendanceMgr.OpenAttendUI();
	}

	/// <summary>
	/// Shows the attendance button once attendance data has been received and the count is
	/// positive, and hides it while no data is received. A received count of 0 leaves the button as
	/// it is.
	/// </summary>
	public void UpdateAttendBtnState()
	{
		if(Global.AttendanceMgr.IsRecv())
		{
			if(0 >= Global.AttendanceMgr.AttandCnt)
			{
				return;
			}

			if(!m_AttendBtn.activeSelf)
			{
				m_AttendBtn.SetActive(true);
			}
		}
		else
		{
			if(m_AttendBtn.activeSelf)
			{
				m_AttendBtn.SetActive(false);
			}
		}
	}

    /// <summary>
    /// Counts skill slots that hold a skill; item quick slots are not included.
    /// </summary>
    public int GetSetQuickSlotCnt()
    {
        int iSetCnt = 0;
        for (int iLoop = 0; iLoop < m_SkillIcon.Length; ++iLoop)
        {
            if (m_SkillIcon[iLoop].m_Skill != null)
            {
                ++iSetCnt;
            }
        }
        return iSetCnt;
    }

    public void CheckContentsLimit()
    {
        bool bNew;
        // bNew reports that the unlock is new to the player; SetNew is called only on the unlocked
        // path.
        switch(Global.ContentsMgr.GetContentsLimtType(ECONTENTS_LIMIT_TYPE.eCONTENTS_LIMIT_TYPE_TRANSFORMATION, out bNew))
        {
            // Unlocked shows a usable button, Locked shows it with the lock overlay and disabled,
            // and None hides the whole transform group.
            case ECONTENTS_LIMIT_SUB_TYPE.eCONTENTS_LIMIT_UNLOCK:
                {
                    m_Transform.SetActive(true);
                    m_TransformLock.SetActive(false);
                    m_TransformBtn.isEnabled = true;

                    if(bNew)
                    {
                        Global.ContentsMgr.SetNew(ECONTENTS_LIMIT_TYPE.eCONTENTS_LIMIT_TYPE_TRANSFORMATION);
                    }
                }
                break;
            case ECONTENTS_LIMIT_SUB_TYPE.eCONTENTS_LIMIT_LOCK:
                {
                    m_Transform.SetActive(true);
                    m_TransformLock.SetActive(true);
                    m_TransformBtn.isEnabled = false;
                }
                break;
            case ECONTENTS_LIMIT_SUB_TYPE.eCONTENTS_LIMIT_NONE:
                {
                    m_Transform.SetActive(false);
                    m_TransformLock.SetActive(false);
                    m_TransformBtn.isEnabled = false;
                }
                break;
        }
    }

    /// <summary>
    /// Applies the hero's movement, attack and item stop states to the joystick, skill, quick slot
    /// and transform lock overlays; without a hero nothing changes.
    /// </summary>
    public void CheckState()
    {
        if (Global.HERO != null)
        {
            LockMoveStop();
            LockSkill();
            LockQuickSlot();
            LockTransformBtn();
        }
    }

    void LockMoveStop()
    {
        if( Global.HERO.ObjectState.IsMoveStop == true )
        {
            if( m_JoyStickLock.activeSelf == false  )
            {
                m_JoyStickLock.SetActive(true);
            }   
        }
        else
        {
            if( m_JoyStickLock.activeSelf == true )
            {
                m_JoyStickLock.SetActive(false);
            }   
        }
    }

    void LockSkill()
    {
        bool bLock = false;
        bool bCoolTime = true;
        // When attacks are stopped, icons are locked and passed false for the cool-time flag;
        // otherwise they are unlocked with true.
        if( Global.HERO.ObjectState.IsAttackStop )
        {
            bLock = true;
            bCoolTime = false;
        }

        for ( int i = 0; i < m_SkillIcon.Length; i++ )
        {
            if( m_SkillIcon[i].gameObject.activeSelf )
            {
                m_SkillIcon[i].SetLock(bLock,bCoolTime);
            }
        }

        for( int i=0;i<m_TransformSkill.Length;i++ )
        {
            if( m_TransformSkill[i].gameObject.activeSelf )
            {
                m_TransformSkill[i].SetLock(bLock,bCoolTime);
            }
        }
    }
    void LockQuickSlot()
    {
        // 아이템 퀵슬롯
        if( Global.HERO.ObjectState.IsItemStop && Global.SlotMgr.IsSetQuitSlotItem(EQUICK_SLOT.QUICK_INLIFE) )
        {
            if( m_QuilckSlotLock[0].gameObject.activeSelf == false  )
            {
                m_QuilckSlotLock[0].gameObject.SetActive(true);
            }        
        }
        else
        {
            if( m_QuilckSlotLock[0].gameObject.activeSelf == true  )
            {
                m_QuilckSlotLock[0].gameObject.SetActive(false);
            }
        }

        if(Global.HERO.ObjectState.IsItemStop && Global.SlotMgr.IsSetQuitSlotItem(EQUICK_SLOT.QUICK_INMANA) )
        {
            if( m_QuilckSlotLock[1].gameObject.activeSelf == false  )
            {
                m_QuilckSlotLock[1].gameObject.SetActive(true);
            }  
        }
        else
        {
            if( m_QuilckSlotLock[1].gameObject.activeSelf == true  )
            {
                m_QuilckSlotLock[1].gameObject.SetActive(false);
            }
        }
    }
    void LockTransformBtn()
    {
        // Returns when transformation content is inactive, so the overlay set by
        // CheckContentsLimit for a locked feature stays as it is.
        if( Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.eCONTENTS_LIMIT_TYPE_TRANSFORMATION) == false )
        {
            return;
        }

        if( Global.HERO.ObjectState.IsAttackStop )
        {
            if( m_TransformLock.activeSelf == false  )
            {
                m_TransformLock.gameObject.SetActive(true);
            } 
        }
        else
        {
            if( m_TransformLock.gameObject.activeSelf == true  )
            {
                m_TransformLock.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// For the transform-button guide step it returns the button, its first child widget and adds
    /// the guide callback to the button's onClick list. For any other step it returns false and
    /// nulls.
    /// </summary>
    public bool EnableGuide(EGUIDE_STEP curStep, MonoBehaviour target, string FunctionName, out GameObject go, out UIWidget widget)
    {
        widget = null;
        go = null;
        if ( curStep == EGUIDE_STEP.eGUIDE_TRANSFORM_BTN)
        {
            go = m_TransformBtn.gameObject;
            widget = m_TransformBtn.transform.GetComponentInChildren<UIWidget>();
            UIButton uiButton = m_TransformBtn;
            if (uiButton != null)
            {
                EventDelegate EventD = new EventDelegate(target, FunctionName);

                uiButton.onClick.Add(EventD);
                return true;
            }
        }

        return false;
    }

    public void DisableGuide(EGUIDE_STEP curStep)
    {
       
        // Removes the entry at index 1, which is the guide callback that EnableGuide added when
        // the button had exactly one handler before; a list of one or none is left alone.
        if ( curStep == EGUIDE_STEP.eGUIDE_TRANSFORM_BTN_OPEN)
        {
            UIButton uiButton = m_TransformBtn;
            if (uiButton != null)
            {
                if (uiButton.onClick.Count > 1)
                {
                    uiButton.onClick.RemoveAt(1);
                }
            }
        }
    }

    /// <summary>
    /// Revive is offered only for an unlocked pet item in the support slot that still has life
    /// time, and only when no item request is pending. A confirmation box shows the configured
    /// point cost, and the life time update is requested only if the player confirms.
    /// </summary>
    public void OnPetReviveBtn()
    {
        CItem PetItem = Global.ItemMgr.FindItem((byte)EPOS_TYPE.EPOS_SUPPORT);

        if (PetItem == null)
        {
            return;
        }

        if (PetItem.ItemDef.Value.Type != (byte)EITEM_TYPE.ITEM_TYPE_PET)
        {
            return;
        }

        if (PetItem.IsLock())
        {
            return;
        }

        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.ITEM))
        {
            return;
        }

        if (PetItem.GetLifeTime() <= 0)
        {
            return;
        }

        SPointUse? pointUse = IGlobal.DataMgr.GetPointUse(EPOINTUSE_TYPE.POINTUSE_PETREVIVE);
        if (pointUse != null)
        {
            Global.WindowMgr.CreateMsgBoxPoint(null, IGlobal.DataMgr.GetInterFaceText(1270), (EPOINT_TYPE)pointUse.Value.PointType, pointUse.Value.PointBalance, null, delegate (bool b)
            {
                if (b)
                {
                    Global.NetworkMgr.ReqUpdateItemLifeTime(PetItem.m_SlotPos);
                }
            });
        }
    }
}
