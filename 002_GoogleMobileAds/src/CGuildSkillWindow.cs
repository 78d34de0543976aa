/*
 * Drives a guild skill panel with two rows of icons: equip slots showing the guild's equipped
 * skills with lock state and remaining cooldown, and a pool of learnable guild skills taken from
 * the data tables. UpdateGuildSkillInfo rebuilds everything in order: Clear resets the widgets and
 * reloads guild level and permission data, SetEquipSkill fills the slots, and LoadLearnSkillList
 * fills the pool. Equipping takes three taps: pick a learnable skill, press the equip button
 * (which enters equip mode and animates the eligible slots), then tap a slot to send the request.
 * Outside equip mode a slot tap only shows that skill's description and price.
 */
using UnityEngine;
using PacketDataDef;
using System.Collections.Generic;

public class CGuildSkillWindow : CWindow
{
    /// <summary>
    /// Equip slots by index; m_EquipSkillTween is indexed in parallel, so element i of each belongs
    /// to the same slot.
    /// </summary>
    public CSkillIcon[] m_EquipSkillIcon;
    public TweenAlpha[] m_EquipSkillTween;
    /// <summary>
    /// Fixed pool of learnable-skill buttons; each one's m_TempData holds the SSkillDEF? it shows,
    /// and unused buttons are hidden.
    /// </summary>
    public CButtonControl[] m_LearnSkillIcon;

    public UISprite m_ExplianSkillIcon;
    public UILabel m_SkillNameLabel;
    public UILabel m_SkillExplainLabel;
    public UILabel m_SkillAbilityExplianLabel;

    public UILabel m_EquipLevLabel;

    public UILabel m_PriceAmount;
    public CButtonControl m_EquipBtn;
    public UI2DSprite m_PriceType;

    /// <summary>
    /// Highlight of the currently selected learnable button; OnLearnSkillClick reassigns it to the
    /// clicked button's m_Highlight, so it always points at the latest selection.
    /// </summary>
    public UISprite m_SelectSprite;

    /// <summary>
    /// Cached permission row for the player's guild position and the guild level row; Clear
    /// refreshes them only while the player has a guild with loaded info, otherwise the previous
    /// values stay.
    /// </summary>
    SGuildPermit ? m_PermitData;
    SGuildLev? m_GuildLevData;

    /// <summary>
    /// Holds the selected skill's Id (0 means nothing selected), not an array index.
    /// </summary>
    ushort m_iSelectSkillIdx = 0;
    /// <summary>
    /// True between a successful OnEquipBtn and the next slot tap; it switches a slot tap from
    /// "describe" to "send equip request" and blocks learnable-skill clicks.
    /// </summary>
    bool m_bEquip = false;

    protected override void InitWindow()
    {

    }

    public override void OnActive(bool bActive)
    {
        // Cooldowns are refreshed on both activation and deactivation; the UI is rebuilt only on
        // activation.
        Global.GuildMgr.UpdateGuildSkillCoolTime();
        if (bActive)
            UpdateGuildSkillInfo();
    }

    public void UpdateGuildSkillInfo()
    {
        Clear();
        SetEquipSkill();
        LoadLearnSkillList();
    }

    public void Clear()
    {
        m_SkillNameLabel.text = string.Empty;
        m_SkillExplainLabel.text = string.Empty;
        m_SkillAbilityExplianLabel.text = string.Empty;
        m_PriceAmount.text = string.Empty;
        m_EquipLevLabel.text = string.Empty;
        m_PriceType.gameObject.SetActive(false);
        m_ExplianSkillIcon.gameObject.SetActive(false);

        // UnBindSkill then Init wipes each slot, and its button is re-enabled because OnEquipBtn
        // may have disabled it.
        for (int i = 0; i < m_EquipSkillIcon.Length; ++i)
        {
            m_EquipSkillIcon[i].UnBindSkill();
            m_EquipSkillIcon[i].Init();
            m_EquipSkillIcon[i].m_Button.enabled = true;
            
        }

        for (int i = 0; i < m_EquipSkillTween.Length; ++i)
        {
            if (true == m_EquipSkillTween[i].enabled)
                m_EquipSkillTween[i].enabled = false;

            if (true == m_EquipSkillTween[i].gameObject.activeSelf)
                m_EquipSkillTween[i].gameObject.SetActive(false);
        }
        if (null != m_SelectSprite && true == m_SelectSprite.gameObject.activeSelf)
            m_SelectSprite.gameObject.SetActive(false);

        m_iSelectSkillIdx = 0;
        m_bEquip = false;
        m_EquipBtn.SetText(114);
        m_EquipBtn.SetEnabled(false);

        // GuildId 0 means no guild; then the cached level and permit data are left as they were.
        if (0 != Global.GuildMgr.GuildId)
        {
            if (true == Global.GuildMgr.GuildInfo.HasValue)
            {
                m_GuildLevData = IGlobal.DataMgr.GetGuildLev(Global.GuildMgr.GuildInfo.Value.Lev);
                m_PermitData = IGlobal.DataMgr.GetGuildPermit(Global.GuildMgr.MyPosition);
            }
        }
    }

    
    public void SetEquipSkill()
    {
        if (true == m_GuildLevData.HasValue)
        {
            for (int i = 0; i < m_EquipSkillIcon.Length; ++i)
            {
                // Slots at or past the guild level's SkillNum are locked and show the level text
                // for the 1-based slot number; with SkillNum 2 and four slots, slots 0 and 1
                // unlock and slots 2 and 3 show the opening text for slots 3 and 4.
                if (i >= m_GuildLevData.Value.SkillNum)
                {
                    m_EquipSkillIcon[i].SetLock();
                    m_EquipSkillIcon[i].SetCountText(string.Format( IGlobal.DataMgr.GetInterFaceText(7115), IGlobal.DataMgr.GetGuildSkillSlotOpen((ushort)(i + 1))));
                }
                else
                {
                    m_EquipSkillIcon[i].SetLock(false, true);
                    m_EquipSkillIcon[i].SetCountText(string.Empty);
                }
            }

           
        }


        // Equipped skills map to slots by list position; entries beyond the slot count or in
        // locked slots are not shown.
        for ( int i= 0; i < Global.GuildMgr.GuildSkillList.Count; ++i )
        {
            if( i >= m_EquipSkillIcon.Length)
                break;

            if (i >= m_GuildLevData.Value.SkillNum)
                continue;

            SSkillDEF? skill = IGlobal.DataMgr.GetSkillDef(Global.GuildMgr.GuildSkillList[i].SkillId);
            if(true == skill.HasValue)
            {
                m_EquipSkillIcon[i].m_SkillDef = skill;
                m_EquipSkillIcon[i].SetBackSprite(skill.Value.IconId);

                // Integer division, so 30500 becomes 30 and any remainder is dropped.
                uint fCoolTime = skill.Value.CoolTime/1000;

                // The stored value is treated as time already elapsed: once it reaches the full
                // cooldown the slot is ready, else the remainder is shown, e.g. full 30 and stored
                // 12 gives SetCoolTime(30, 18, true).
                if (Global.GuildMgr.GuildSkillList[i].CoolTime >= fCoolTime)
                {
                    m_EquipSkillIcon[i].ResetCoolTime();
                }
                else
                {
                    ulong fcooltemp = fCoolTime;
                    float ftemp = (long)fcooltemp - Global.GuildMgr.GuildSkillList[i].CoolTime;
                    m_EquipSkillIcon[i].SetCoolTime((float)fCoolTime, ftemp, true);
                }


            }
        }
    }

    void LoadLearnSkillList()
    {
        // Buttons are filled in the dictionary's enumeration order; count advances only for skills
        // whose definition exists, so missing definitions leave no gaps.
        Dictionary<ushort, SGuildSkill> skillList = IGlobal.DataMgr.GetGuildSkill();

        var iter = skillList.GetEnumerator();
        int count = 0;
        while (iter.MoveNext())
        {
            if (count >= m_LearnSkillIcon.Length )
                break;

            SSkillDEF? skill = IGlobal.DataMgr.GetSkillDef(iter.Current.Value.SkillId);
            if (true == skill.HasValue)
            {
                if (false == m_LearnSkillIcon[count].gameObject.activeSelf)
                    m_LearnSkillIcon[count].gameObject.SetActive(true);

                m_LearnSkillIcon[count].SetBackground(true);
                m_LearnSkillIcon[count].SetSprite(skill.Value.IconId);
                m_LearnSkillIcon[count].m_TempData = skill;

                // Skills above the guild's level stay clickable so their details can be read, but
                // are tinted as disabled.
                if (iter.Current.Value.Lev > Global.GuildMgr.GuildInfo.Value.Lev)
                {
                    m_LearnSkillIcon[count].SetDisabledColor(true);
                }
                else
                {
                    m_LearnSkillIcon[count].SetDisabledColor(false);
                }
                
                count++;
            }
        }
        // Buttons beyond the last filled one are hidden so stale entries from an earlier fill
        // don't remain.
        for (int i = 0; i < m_LearnSkillIcon.Length; ++i)
        {
            if(i >= count)
            {
                m_LearnSkillIcon[i].gameObject.SetActive(false);
            }
        }
    }

    public void OnEquipSkillClick(CSkillIcon Icon)
    {
        // The equip button is disabled first, so it only comes back through a new learnable-skill
        // selection.
        m_EquipBtn.SetEnabled(false);
        if(false == m_bEquip)
        {
            SetExplain(Icon);
        }
        else
        {
            ReqInsertGuildSkill(Icon);
        }
    }

    void SetExplain(CSkillIcon Icon)
    {
        if (null == Icon)
        {
            return;
        }

        SSkillDEF? skillDef = Icon.m_SkillDef;

        if (false == skillDef.HasValue)
        {
            return;
        }


        //최초 설명 창 UV 초기화
        if (null != m_SelectSprite && true == m_SelectSprite.gameObject.activeSelf)
            m_SelectSprite.gameObject.SetActive(false);

        if(null != m_SelectSprite && true == m_SelectSprite.gameObject.activeSelf)
            m_SelectSprite.gameObject.SetActive(false);

        // Learnable highlights are cleared so only the tapped slot's skill appears selected.
        for (int i = 0; i < m_LearnSkillIcon.Length; ++i )
        {
            if (true == m_LearnSkillIcon[i].m_Highlight.gameObject.activeSelf)
                m_LearnSkillIcon[i].m_Highlight.gameObject.SetActive(false);
        }


        if (false == m_ExplianSkillIcon.gameObject.activeSelf)
            m_ExplianSkillIcon.gameObject.SetActive(true);


        IGlobal.DataMgr.SetAtlasSprite((ushort)Icon.m_SkillDef.Value.IconId, m_ExplianSkillIcon);
        m_SkillNameLabel.text = IGlobal.DataMgr.GetNameText((ushort)Icon.m_SkillDef.Value.NameId);
        m_SkillExplainLabel.text = IGlobal.DataMgr.GetGameText((ushort)Icon.m_SkillDef.Value.SkillExplainId);
        m_SkillAbilityExplianLabel.text = IGlobal.DataMgr.GetGameText((ushort)Icon.m_SkillDef.Value.SkillAbilityExplainId);

        SGuildSkill? guildSkill = IGlobal.DataMgr.GetGuildSkill(Icon.m_SkillDef.Value.Id);
        SPointDEF? point = IGlobal.DataMgr.GetPointDef((EPOINT_TYPE)guildSkill.Value.PriceType);

        // Price, required level and currency icon are shown only for skills with a nonzero price;
        // 4300 is used when the guild is still below the required level and 4301 otherwise.
        if(true == guildSkill.HasValue && true == point.HasValue)
        {
            if (0 != guildSkill.Value.Price)
            {
                if (Global.GuildMgr.GuildInfo.Value.Lev < guildSkill.Value.Lev)
                {
                    m_EquipLevLabel.text = string.Format(IGlobal.DataMgr.GetInterFaceText(4300), guildSkill.Value.Lev);//Lv
                }
                else
                {
                    m_EquipLevLabel.text = string.Format(IGlobal.DataMgr.GetInterFaceText(4301), guildSkill.Value.Lev);//Lv
                }
                m_PriceAmount.text = string.Format("{0:n0}", guildSkill.Value.Price);

                if (false == m_PriceType.gameObject.activeSelf)
                    m_PriceType.gameObject.SetActive(true);
                    IGlobal.DataMgr.SetAtlasSprite2D((ushort)point.Value.IconId, m_PriceType, true);
            }
        }

        // Selecting a slot also replaces the selected Id with the equipped skill's Id.
        m_iSelectSkillIdx = Icon.m_SkillDef.Value.Id;
    }
    void ReqInsertGuildSkill(CSkillIcon Icon)
    {
        if (null == Icon)
        {
            return;
        }

        // The price check and the guild network lock both abort before anything is sent, leaving
        // equip mode and the panel unchanged.
        if (false == CheckEquipPrice())
            return;

        if (true == Global.NetworkMgr.IsNetLock(ENET_LOCK.GUILD))
            return;

        Global.WindowMgr.WaitingWindow.Play(true);

        SSkillDEF? skillDef = Icon.m_SkillDef;

        // Sends the learnable skill chosen before OnEquipBtn plus the Id of the skill already in
        // the tapped slot, or 0 for an empty slot.
        if (false == skillDef.HasValue)
        {
            Global.NetworkMgr.ReqInsertGuildSkill(m_iSelectSkillIdx, 0);
        }
        else
        {
            Global.NetworkMgr.ReqInsertGuildSkill(m_iSelectSkillIdx, (ushort)Icon.m_SkillDef.Value.Id);
        }


        // After sending, the panel resets much like Clear but without unbinding slots or reloading
        // guild data, and equip mode ends.
        m_SkillNameLabel.text = string.Empty;
        m_SkillExplainLabel.text = string.Empty;
        m_SkillAbilityExplianLabel.text = string.Empty;
        m_PriceAmount.text = string.Empty;
        m_EquipLevLabel.text = string.Empty;
        m_PriceType.gameObject.SetActive(false);
        m_ExplianSkillIcon.gameObject.SetActive(false);

        for (int i = 0; i < m_EquipSkillTween.Length; ++i)
        {
            if (true == m_EquipSkillTween[i].enabled)
                m_EquipSkillTween[i].enabled = false;

            if (true == m_EquipSkillTween[i].gameObject.activeSelf)
                m_EquipSkillTween[i].gameObject.SetActive(false);
        }

        for(int i = 0; i < m_EquipSkillIcon.Length; ++i)
        {
            m_EquipSkillIcon[i].Init();
            m_EquipSkillIcon[i].m_Button.enabled = true;
        }

        if (null != m_SelectSprite && true == m_SelectSprite.gameObject.activeSelf)
            m_SelectSprite.gameObject.SetActive(false);

        m_iSelectSkillIdx = 0;
        m_bEquip = false;
        m_EquipBtn.SetText(114);
        m_EquipBtn.SetEnabled(false);
    }

    /// <summary>
    /// Returns true only when the price is strictly below the hero's balance in the matching
    /// currency, so a balance equal to the price is refused with a popup naming the currency.
    /// </summary>
    bool CheckEquipPrice()
    {
        SGuildSkill? guildSkill = IGlobal.DataMgr.GetGuildSkill(m_iSelectSkillIdx);

        if (false == guildSkill.HasValue)
            return false;

        SPointDEF? point = IGlobal.DataMgr.GetPointDef((EPOINT_TYPE)guildSkill.Value.PriceType);

        if (false == point.HasValue)
            return false;

        if (guildSkill.Value.Price < (ulong)Global.HERO.Money.GetCurrency((EPOINT_TYPE)guildSkill.Value.PriceType))
        {
            return true;
        }

        Global.NoticeMgr.AddPopUpNotice(string.Format(IGlobal.DataMgr.GetInterFaceText(4314), IGlobal.DataMgr.GetGameText((ushort)point.Value.NameId)));

        return false;
    }

    public void OnLearnSkillClick(CButtonControl BtnCtrl)
    {
        // Learnable selections are ignored while waiting for a slot tap in equip mode.
        if ( true == m_bEquip) 
            return;

        m_EquipBtn.SetEnabled(false);
        if (null == BtnCtrl)
        {
            return;
        }

        if (null == BtnCtrl.m_TempData)
        {
            return;
        }


        m_SkillNameLabel.text = string.Empty;
        m_SkillExplainLabel.text = string.Empty;
        m_SkillAbilityExplianLabel.text = string.Empty;
        m_PriceAmount.text = string.Empty;
        m_EquipLevLabel.text = string.Empty;
        m_PriceType.gameObject.SetActive(false);
        m_ExplianSkillIcon.gameObject.SetActive(false);

        // Unboxes the SSkillDEF that LoadLearnSkillList stored in m_TempData.
        SSkillDEF? skillDef = (SSkillDEF)BtnCtrl.m_TempData;

        if (true == skillDef.HasValue)
        {
            //최초 설명 창 UV 초기화
            if (null != m_SelectSprite && true == m_SelectSprite.gameObject.activeSelf)
                m_SelectSprite.gameObject.SetActive(false);

            m_SelectSprite = BtnCtrl.m_Highlight;
            m_SelectSprite.gameObject.SetActive(true);

            if (false == m_ExplianSkillIcon.gameObject.activeSelf)
                m_ExplianSkillIcon.gameObject.SetActive(true);


            IGlobal.DataMgr.SetAtlasSprite((ushort)skillDef.Value.IconId, m_ExplianSkillIcon);
            m_SkillNameLabel.text = IGlobal.DataMgr.GetNameText((ushort)skillDef.Value.NameId);
            m_SkillExplainLabel.text = IGlobal.DataMgr.GetGameText((ushort)skillDef.Value.SkillExplainId);
            m_SkillAbilityExplianLabel.text = IGlobal.DataMgr.GetGameText((ushort)skillDef.Value.SkillAbilityExplainId);

            // The equip button is enabled only if the permit row exists, the skill is not already
            // equipped, IsSkillCanEuip allows it, the position's Skill permission is nonzero, and
            // the guild level reaches the skill's nonzero learn level.
            if(true == m_PermitData.HasValue)
            {
                Global.GuildMgr.UpdateGuildSkillCoolTime();
                if (true == Global.GuildMgr.IsEquipSkill(skillDef.Value.Id))
                {
                    m_EquipBtn.SetEnabled(false);
                }
                else if (false == Global.GuildMgr.IsSkillCanEuip())
                {
                    m_EquipBtn.SetEnabled(false);
                }
                else if (0 == m_PermitData.Value.Skill)
                {
                    m_EquipBtn.SetEnabled(false);
                }
                else
                {
                    ushort lev = IGlobal.DataMgr.GetGuildSkillLev(skillDef.Value.Id);
                    if (0 < lev)
                    {
                        if (Global.GuildMgr.GuildInfo.Value.Lev >= lev)
                        {
                            m_EquipBtn.SetEnabled(true);
                        }
                        else
                        {
                            m_EquipBtn.SetEnabled(false);
                        }
                    }
                    else
                    {
                        m_EquipBtn.SetEnabled(false);
                    }
                }
            }
            

            SGuildSkill? guildSkill = IGlobal.DataMgr.GetGuildSkill(skillDef.Value.Id);
            SPointDEF? point = IGlobal.DataMgr.GetPointDef((EPOINT_TYPE)guildSkill.Value.PriceType);

            if (true == guildSkill.HasValue && true == point.HasValue)
            {
                if (0 != guildSkill.Value.Price)
                {
                    if (Global.GuildMgr.GuildInfo.Value.Lev < guildSkill.Value.Lev)
                    {
                        m_EquipLevLabel.text = string.Format(IGlobal.DataMgr.GetInterFaceText(4300), guildSkill.Value.Lev);//Lv
                    }
                    else
                    {
                       m_EquipLevLabel.text = string.Format(IGlobal.DataMgr.GetInterFaceText(4301), guildSkill.Value.Lev);//Lv
                    }
                    m_PriceAmount.text = string.Format("{0:n0}", guildSkill.Value.Price);

                    if (false == m_PriceType.gameObject.activeSelf)
                        m_PriceType.gameObject.SetActive(true);
                    IGlobal.DataMgr.SetAtlasSprite2D((ushort)point.Value.IconId, m_PriceType, true);
                }
            }
            m_iSelectSkillIdx = skillDef.Value.Id;
        }
    }

    public void OnEquipBtn()
    {
        if (0 == m_iSelectSkillIdx)
            return;

        // Recomputes every condition from OnLearnSkillClick, since the button state may be stale
        // by the time it is pressed.
        SSkillDEF? skillDef = IGlobal.DataMgr.GetSkillDef(m_iSelectSkillIdx);

        if (false == skillDef.HasValue)
            return;

        ushort learnLev = IGlobal.DataMgr.GetGuildSkillLev(skillDef.Value.Id);

        if (0 == learnLev)
            return;

        if(Global.GuildMgr.GuildInfo.Value.Lev < learnLev)
        {
            m_EquipBtn.SetEnabled(false);
            return;
        }

        // Equip mode is set early and cleared again on each rejecting branch below.
        m_bEquip = true;
        int Slotcount = Global.GuildMgr.GetGuildSKillSlotCount();
        Global.GuildMgr.UpdateGuildSkillCoolTime();

        if (true == m_GuildLevData.HasValue)
        {
            if (true == m_PermitData.HasValue)
            {
                if (true == Global.GuildMgr.IsEquipSkill(skillDef.Value.Id))
                {
                    m_EquipBtn.SetEnabled(false);
                    m_bEquip = false;
                    return;
                }
                else if (false == Global.GuildMgr.IsSkillCanEuip())
                {
                    m_EquipBtn.SetEnabled(false);
                    m_bEquip = false;
                    return;
                }
                else if (0 == m_PermitData.Value.Skill)
                {
                    Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(4312));
                    m_EquipBtn.SetEnabled(false);
                    m_bEquip = false;
                    return;
                }

                // Slots past SkillNum are left as they are; slots with index greater than
                // Slotcount or still cooling down get their button disabled and tween hidden, and
                // the rest replay their tween from the start to mark them as targets.
                for (int i = 0; i < m_EquipSkillTween.Length; ++i)
                {
                    if (i >=m_EquipSkillIcon.Length)
                    {
                        break;
                    }

                    if (i >= m_GuildLevData.Value.SkillNum)
                        continue;


                    if (i > Slotcount || true == m_EquipSkillIcon[i].IsCoolTime())
                    {
                        m_EquipSkillIcon[i].m_Button.enabled = false;
                        if (true == m_EquipSkillTween[i].enabled)
                            m_EquipSkillTween[i].enabled = false;

                        m_EquipSkillTween[i].gameObject.SetActive(false);
                    }
                    else
                    {
                        if (i < m_EquipSkillIcon.Length)
                            m_EquipSkillIcon[i].m_Button.enabled = true;

                        if (false == m_EquipSkillTween[i].gameObject.activeSelf)
                            m_EquipSkillTween[i].gameObject.SetActive(true);

                        if (false == m_EquipSkillTween[i].enabled)
                            m_EquipSkillTween[i].enabled = true;

                        m_EquipSkillTween[i].ResetToBeginning();
                        m_EquipSkillTween[i].PlayForward();
                    }
                }
                m_EquipBtn.SetEnabled(false);
                return;
            }
        }

        // Reached only when the guild level data or the permit data is missing.
        Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(4313));
    }

}
