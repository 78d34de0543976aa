/*
 * Drives one ranged-attack step of a skill chain. ActionStart chooses bullet and effect visibility
 * from the caster's object type and the game options, plays the start effects and the attack
 * animation, and registers animation callbacks. The clip's Return event fires the bullet at the
 * target, with one more shot per extra count on multi-shot skills. Hit plays the target hit
 * effect, and the animation's end event runs ActionEnd, which either starts m_NextNode with the
 * stored callback or invokes that callback. IsEnd, IsHit and IsFire are reset on each start and
 * let the last node drop its target once end, hit and fire have all happened, in any order.
 */
using System;
using UnityEngine;



public class CSkillActionNodeBullet : CSkillActionNode
{
    /// <summary>
    /// Set by ActionEnd on the last node; together with IsHit and IsFire it decides when m_Target
    /// can be released.
    /// </summary>
    bool IsEnd;
    /// <summary>
    /// Set by Hit; Hit and ActionEnd can arrive in either order, so each one checks the other's
    /// flag.
    /// </summary>
    bool IsHit;
    /// <summary>
    /// Set by AniRunEvent once the Return event has launched the bullet.
    /// </summary>
    bool IsFire;

    /// <summary>
    /// Captured in ActionStart from the caster's current target; bullets and target effects aim at
    /// it, and it is nulled after the caster dies or after end, hit and fire have all happened on
    /// the last node.
    /// </summary>
    CBaseObject m_Target;

    /// <summary>
    /// Binds the node to the caster's model; m_SkillAct stays unset until Init runs.
    /// </summary>
    public CSkillActionNodeBullet(CBaseModelControl BaseModel) : base()
    {
        this.m_BaseModel = BaseModel;
        m_ActionType = ESKILL_ACTION_TYPE.Bullet;
    }

    /// <summary>
    /// Returns before storing the action when the model or its object is missing, so m_SkillAct
    /// then stays unset. For monsters it also adds a reference to the action's sound when the data
    /// manager lists a file for that sound id.
    /// </summary>
    public override void Init(SSkillAction? SkillAct)
    {
        if(m_BaseModel == null || m_BaseModel.BaseObject == null)
        {
            Debug.LogWarning("check");
            return;
        }
        m_SkillAct = SkillAct;
        if (m_BaseModel.BaseObject.ObjectIdentity.m_Type == EOBJECT_TYPE.OBJECT_TYPE_MONSTER)
        {
            string file = IGlobal.DataMgr.GetFileListPath(SkillAct.Value.SoundId);
            if (!String.IsNullOrEmpty(file))
                IGlobal.AssetBundleMgr.AddSoundREF(SkillAct.Value.SoundId);
        }
    }

    /// <summary>
    /// Invokes the pending callback and then drops it, so this node cannot run the same callback
    /// twice; each early failure in ActionStart goes through here.
    /// </summary>
    void ClearCallBack()
    {
        if (m_SkillActCallback != null)
        {
            m_SkillActCallback();
            m_SkillActCallback = null;
        }
    }

    /// <summary>
    /// Returns false when the step cannot run, and on most failure paths the callback has already
    /// been invoked so the caller's chain-end handling still happens. NextNodeCnt is this node's
    /// position in the chain, 0 for the first.
    /// </summary>
    public override bool ActionStart(SkillActionCallback callback , int NextNodeCnt)
    {
        // Flags left from a previous run of this node are cleared so stale hit or fire events
        // cannot release the new target.
        IsEnd = IsHit = IsFire = false;
        m_SkillActCallback = callback;
        m_NextNodeCnt = NextNodeCnt;

        if(m_BaseModel == null || m_BaseModel.BaseObject == null)
        {
            Debug.LogWarning("check");
            ClearCallBack();
            return false;
        }

        m_Target = m_BaseModel.BaseObject.GetTarget();
        // Only the first node records where the caster and the target stood when the chain began.
        if (NextNodeCnt == 0)
        {
            if (m_Target != null && m_Target.Unit != null)
            {
                TargetStartActionPos = m_Target.Unit.UnitTransform.position;
            }
            m_BaseModel.BaseObject.SkillAct.m_StartActionPos = m_BaseModel.UnitTransform.position;
        }


        if (IsAttrib(ESKILLACTION_ATTRIB.BASE_SELECT))
        {
            m_BaseModel.ChangeAttachShadow(ESHADOW_ATTACH_TYPE.Base);
        }

        if (IsAttrib(ESKILLACTION_ATTRIB.HIDE_WEAPON))
        {
            SetHideWeapon(false);
        }

        m_ViewBullet = true;
        m_ViewEffect = true;

        // The hero's own bullets are always shown and only its effects follow the option; other
        // players and monsters tie bullets and effects to one option each. Any other object type
        // aborts the step.
        switch (m_BaseModel.BaseObject.ObjectIdentity.m_Type)
        {
            case EOBJECT_TYPE.OBJECT_TYPE_HERO:
                m_ViewEffect = Global.GameMgr.m_Option.Effect;
                break;
            case EOBJECT_TYPE.OBJECT_TYPE_CHARACTER:
                m_ViewBullet = m_ViewEffect = Global.GameMgr.m_Option.EffectOtherUser;
                break;
            case EOBJECT_TYPE.OBJECT_TYPE_MONSTER:
                m_ViewBullet = m_ViewEffect = Global.GameMgr.m_Option.EffectMonster;
                break;
            default:
                ClearCallBack();
                Debug.LogError("Out of Range");
                return false;
        }



        if (m_SkillAct.Value.StartEffectId != 0)
        {
            if (!SetSkillEffect(ESKILL_STATE.Start, m_SkillAct.Value.StartEffectId, m_BaseModel))
            {
                ClearCallBack();
                return false;
            }
        }

        if (m_SkillAct.Value.TargetStartEffectId != 0 && m_Target != null && m_Target.Unit != null)
        {
            if (!SetSkillEffect(ESKILL_STATE.TargetStart, m_SkillAct.Value.TargetStartEffectId, m_Target.Unit))
            {
                ClearCallBack();
                return false;
            }
        }

        // Without an animation id or animation control there is no Return or end event to drive
        // the bullet, so the else branch ends the step at once.
        if(m_SkillAct.Value.AniId != 0 && m_BaseModel.m_AniContorl != null)
        {
            SSkillDEF? SkillDef = m_BaseModel.BaseObject.m_SkillAction.GetCurSkillDef(m_NextNodeCnt);
            // A clip with its own return events, or a single-count skill, simply plays; with Count
            // above 1 the multi-shot events are first set from casting time, count and delay.
            // Speed is AniSpeed times the caster's attack speed, e.g. 1.0 × 1.5 plays half again
            // as fast.
            if (m_BaseModel.m_AniContorl.IsReturnEventClips(m_SkillAct.Value.AniId) || SkillDef.Value.Count == 1)
            {
                m_BaseModel.m_AniContorl.SetAnimationSpeed((uint)m_SkillAct.Value.AniId, m_SkillAct.Value.AniSpeed * (m_BaseModel.BaseObject.AttackSpeed()));
                m_BaseModel.m_AniContorl.CrossFade((uint)m_SkillAct.Value.AniId);
            }
            else if (SkillDef.Value.Count > 1)
            {
                m_BaseModel.m_AniContorl.SetMulitAnimationEvent(m_SkillAct.Value.AniId, SkillDef.Value.CastingTime, SkillDef.Value.Count, SkillDef.Value.CountDelayTime);
                m_BaseModel.m_AniContorl.SetAnimationSpeed((uint)m_SkillAct.Value.AniId, m_SkillAct.Value.AniSpeed * (m_BaseModel.BaseObject.AttackSpeed()));
                m_BaseModel.m_AniContorl.CrossFade((uint)m_SkillAct.Value.AniId);
            }

            m_BaseModel.m_AniContorl.SetAniEndEvent(m_SkillAct.Value.AniId, AniEndEvent, AniRunEvent);

            // One AniMultiRunEvent handler is queued per count, e.g. Count 3 adds three, and each
            // one launches another bullet.
            if(SkillDef.Value.Count > 1)
            {
                for(uint i =0; i < SkillDef.Value.Count ; ++i)
                {
                    m_BaseModel.m_AniContorl.AddMulitAniReturnEvent(AniMultiRunEvent);
                }
            }
        }
        else
        {
            // The callback is invoked here only when this is the last node of the chain.
            if (m_SkillActCallback != null)
            {
                if (m_NextNode == null)
                {
                    m_SkillActCallback();
                    m_SkillActCallback = null;
                }
            }
            Debug.LogWarning("[          Check        S.B]");
            return false;
        }
 
        // Only the local hero's own model shakes the camera.
        if (IsAttrib(ESKILLACTION_ATTRIB.CAMERA_EVENT) && Global.HERO.Unit == m_BaseModel && Global.CameraAction != null)
        {
            Global.CameraAction.ShakeCurve((ESHAKE_ID)m_SkillAct.Value.EffectAttribType, m_SkillAct.Value.EffectAttribTypeValue);
        }

        // With SOUND_RETURNEVENT set, the sound waits for AniRunEvent so it plays when the bullet
        // fires.
        if (m_SkillAct.Value.SoundId != 0 && !IsSoundAttrib(ESKILLACTION_SOUND_ATTRIB.SOUND_RETURNEVENT))
        {
            SetSkillSound(m_SkillAct.Value.SoundId);
        }
        
        return true;
    }

    /// <summary>
    /// Reacts only to the Return event of this action's clip: plays any deferred sound, marks the
    /// bullet fired, and launches RunEffectId toward the target.
    /// </summary>
    public void AniRunEvent(uint AniID, string AniName, EAniEventType AniEventType)
    {
        if (AniID == m_SkillAct.Value.AniId && AniEventType == EAniEventType.Return)
        {
            if (IsSoundAttrib(ESKILLACTION_SOUND_ATTRIB.SOUND_RETURNEVENT))
            {
                if (m_SkillAct.Value.SoundId != 0)
                    SetSkillSound(m_SkillAct.Value.SoundId);
            }
            IsFire = true;
            if (m_SkillAct.Value.RunEffectId != 0)
            {
                if (m_Target != null && m_Target.Unit != null)
                {
                    SetSkillBullet(m_SkillAct.Value.RunEffectId, m_Target.Unit);
                }
                else
                {
                    Debug.Log("Target == null or Target.Unit == null");
                }
            }

            if (m_SkillAct.Value.TargetStartEffectId != 0 && m_Target != null && m_Target.Unit != null)
            {
                SetSkillEffect(ESKILL_STATE.TargetStart, m_SkillAct.Value.TargetStartEffectId, m_Target.Unit);
            }
        }
    }

    /// <summary>
    /// Queued once per count on multi-shot skills; it only launches another bullet, with no sound
    /// and without touching IsFire.
    /// </summary>
    public void AniMultiRunEvent(uint AniID, string AniName, EAniEventType AniEventType)
    {
        if (AniID == m_SkillAct.Value.AniId && AniEventType == EAniEventType.Return)
        {
            if (m_SkillAct.Value.RunEffectId != 0)
            {
                if (m_Target != null && m_Target.Unit != null)
                {
                    SetSkillBullet(m_SkillAct.Value.RunEffectId, m_Target.Unit);
                }
                else
                {
                    Debug.Log("Target == null or Target.Unit == null");
                }
            }
        }
    }

    /// <summary>
    /// A cancelled animation does not end the step, so neither the next node nor the callback runs
    /// from this event.
    /// </summary>
    public void AniEndEvent(uint AniID, string AniName, EAniEventType AniEventType)
    {
        if (AniEventType != EAniEventType.Cancel)
        {
            ActionEnd();
        }
    }

    /// <summary>
    /// Reverses the shadow and weapon changes made in ActionStart, then decides how the chain
    /// continues.
    /// </summary>
    public override void ActionEnd()
    {
        if(m_BaseModel == null || m_BaseModel.BaseObject == null)
        {
            Debug.LogWarning("check");
            return;
        }

        if (IsAttrib(ESKILLACTION_ATTRIB.BASE_SELECT))
        {
            m_BaseModel.ChangeAttachShadow(ESHADOW_ATTACH_TYPE.FootStep);
        }

        if (IsAttrib(ESKILLACTION_ATTRIB.HIDE_WEAPON))
        {
            SetHideWeapon(true);
        }

        // A living, unstunned caster moves on to the next node, which inherits the callback. A
        // stun ends the chain by invoking the callback now, and a dead caster also invokes it and
        // drops the target.
        if (m_NextNode != null)
        {
            if (m_BaseModel.BaseObject.ObjectState.IsDie == false)
            {
                if (m_BaseModel.BaseObject.ObjectState.IsStun == true)
                {
                    if (m_SkillActCallback != null)
                    {
                        m_SkillActCallback();
                        m_SkillActCallback = null;
                    }
                }
                else
                {
                    // The chain-end callback is handed to the next node and no longer held here.
                    SkillActionCallback nextCallback = m_SkillActCallback;
                    m_SkillActCallback = null;
                    // The += also updates this node's own count; e.g. the first node (0) starts
                    // the next one with 1, which GetCurSkillDef uses to pick the child skill
                    // definition.
                    m_NextNode.ActionStart(nextCallback, m_NextNodeCnt += 1);
                }
            }
            else
            {
                if (m_SkillActCallback != null)
                {
                    m_SkillActCallback();
                    m_SkillActCallback = null;
                }
                if (m_Target != null)
                {
                    m_Target = null;
                }
            }            
        }
        else
        {
            // On the last node, a living caster that played an animation returns to its idle clip.
            if (m_BaseModel.BaseObject.ObjectState.IsDie == false)
            {
                if (m_SkillAct.Value.AniId != 0 && m_BaseModel.m_AniContorl != null)
                {
                    m_BaseModel.m_AniContorl.CrossFade(m_BaseModel.m_AniContorl[EAnimationType.Idle]);
                }
            }

            IsEnd = true;

            // If the hit has already landed the target is released now; otherwise Hit releases it
            // when it arrives.
            if (IsHit && IsFire)
            {
                m_Target = null;
            }
 
            if (m_SkillActCallback != null)
            {
                m_SkillActCallback();
                m_SkillActCallback = null;
            }
        }
    }

    /// <summary>
    /// Called when the bullet lands; it is ignored until Init has stored action data.
    /// </summary>
    public override void Hit()
    {
        if (m_SkillAct == null)
        {
            return;
        }
        
        // When bit 256 of EffectAttrib is set, a hit by the local hero shakes the camera, using
        // the same shake fields as the start-time shake.
        if ((m_SkillAct.Value.EffectAttrib & 256u) != 0)
        {
            if (Global.HERO != null && Global.HERO.Unit == m_BaseModel && Global.CameraAction != null)
            {
                Global.CameraAction.ShakeCurve((ESHAKE_ID)m_SkillAct.Value.EffectAttribType, m_SkillAct.Value.EffectAttribTypeValue);
            }
        }

        if (m_SkillAct.Value.TargetHitEffectId != 0 && m_Target != null && m_Target.Unit != null)
        {
            SetSkillEffect(ESKILL_STATE.TargetHit, m_SkillAct.Value.TargetHitEffectId, m_Target.Unit);
        }
        IsHit = true;

        // Only the last node releases the target, and only after ActionEnd has run and the bullet
        // was fired.
        if (m_NextNode == null)
        {
            if (IsEnd && IsFire)
            {
                m_Target = null;
            }
        }
    }
}
