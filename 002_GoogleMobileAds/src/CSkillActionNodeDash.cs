/*
 * Runs one dash step of a skill chain for a model. ActionStart stores the target, sets shadow,
 * weapon and effect visibility, spawns the start effects, starts the animation and registers
 * AniEndEvent, AniRunEvent and AniMultiRunEvent with the animation control, then calls ReadDash on
 * the model. The animation control later calls back on Return events to play sound and run
 * effects. Hit sets m_bCallHit, and AniEndEvent waits for that flag before it restores shadow,
 * weapon and idle. ActionEnd hands the stored callback and an incremented count to the next node,
 * or crossfades to idle on the last node, and clears its own reference to any callback it passes
 * on or invokes.
 */
using UnityEngine;

public class CSkillActionNodeDash : CSkillActionNode
{
    /// <summary>
    /// Set by Hit and reset by ActionStart; AniEndEvent ignores every event while it is false, so a
    /// run of this node with no hit never restores shadow, weapon or idle there.
    /// </summary>
    bool m_bCallHit = false;
    public CSkillActionNodeDash(CBaseModelControl BaseModel)
    {
        m_BaseModel = BaseModel;
        m_ActionType = ESKILL_ACTION_TYPE.Dash;
    }

    /// <summary>
    /// If the model or its object is missing, it returns before storing SkillAct, so m_SkillAct
    /// keeps whatever value it held before.
    /// </summary>
    public override void Init(SSkillAction? SkillAct)
    {
        if (m_BaseModel == null || m_BaseModel.BaseObject == null)
        {
            Debug.LogWarning("check");
            return;
        }

        m_SkillAct = SkillAct;

        // Only monster casters register the sound, and only when the data manager returns a
        // non-empty file-list path for SoundId.
        if (m_BaseModel.BaseObject.ObjectIdentity.m_Type == EOBJECT_TYPE.MONSTER)
        {
            //SoundId == SoundPakfileList 
            string sPakList = IGlobal.DataMgr.GetFileListPath(SkillAct.Value.SoundId);
            if (!string.IsNullOrEmpty(sPakList))
            {
                IGlobal.AssetBundleMgr.AddSoundREF(SkillAct.Value.SoundId);
            }
        }
    }

    /// <summary>
    /// Returns false after logging on each failure path and true once the animation and sound are
    /// started. Most failure paths go through ActionEnd so the chain still moves on.
    /// </summary>
    public override bool ActionStart(SkillActionCallback callback, int NextNodeCnt)
    {
        if (m_BaseModel == null || m_BaseModel.BaseObject == null)
        {
            Debug.LogWarning("check");
            ActionEnd();
            return false;
        }

        // Clears a hit left over from an earlier run, so AniEndEvent cannot act before this run's
        // Hit.
        m_bCallHit = false;

        m_SkillActCallback = callback;
        m_NextNodeCnt = NextNodeCnt;

        CBaseObject BaseObject = m_BaseModel.BaseObject.GetTarget();

        // Storing the target on SkillAct lets AniRunEvent, AniMultiRunEvent and Hit read the same
        // target even if GetTarget later returns another object.
        m_BaseModel.BaseObject.SkillAct.Target = BaseObject;

        // Only the first node of a chain (count 0) records the caster and target start positions.
        // Later nodes keep the first node's values.
        if (NextNodeCnt == 0)
        {
            if (BaseObject != null && BaseObject.Unit != null)
            {
                TargetStartActionPos = BaseObject.Unit.UnitTransform.position;
            }            
            m_BaseModel.BaseObject.SkillAct.m_StartActionPos = m_BaseModel.UnitTransform.position;
        }

        if (IsAttrib(ESKILLACTION_ATTRIB.ATTACHSHADOW))
        {
            m_BaseModel.ChangeAttachShadow(ESHADOW_ATTACH_TYPE.Base);
        }

        if (IsAttrib(ESKILLACTION_ATTRIB.HIDEWEAPON))
        {
            SetHideWeapon(false);
        }

        // Bullets and effects default to visible. For the user only the effect option applies.
        // Other users and monsters take one option for both. Any other object type ends the action
        // and fails.
        m_ViewBullet = true;
        m_ViewEffect = true;
        switch (m_BaseModel.BaseObject.ObjectIdentity.m_Type)
        {
            case EOBJECT_TYPE.USER:
                m_ViewEffect = Global.GameMgr.m_Option.Effect;
                break;
            case EOBJECT_TYPE.OTHERUSER:
                m_ViewBullet = m_ViewEffect = Global.GameMgr.m_Option.EffectOtherUser;
                break;
            case EOBJECT_TYPE.MONSTER:
                m_ViewBullet = m_ViewEffect = Global.GameMgr.m_Option.EffectMonster;
                break;
            default:
                ActionEnd();
                Debug.LogError("Out of Range");
                return false;
        }

        if (m_SkillAct.Value.StartEffectId != 0)
        {
            if (SetSkillEffect(ESKILL_STATE.Start, m_SkillAct.Value.StartEffectId, m_BaseModel) == false)
            {
                Debug.LogWarning("Error... Dash... SetSkillEffect... Start");
                ActionEnd();
                return false;
            }
        }

        // With no target unit the target start effect is skipped without failing. A failed spawn
        // ends the action.
        if (m_SkillAct.Value.TargetStartEffectId != 0)
        {
            if (BaseObject != null && BaseObject.Unit != null)
            {
                if (SetSkillEffect(ESKILL_STATE.TargetStart, m_SkillAct.Value.TargetStartEffectId, BaseObject.Unit) == false)
                {
                    Debug.LogWarning("Error... Dash... SetSkillEffect... TargetStart");
                    ActionEnd();
                    return false;
                }
            }
        }

        if (m_SkillAct.Value.AniId != 0 && m_BaseModel.m_AniContorl != null)
        {
            // The skill definition is looked up by this node's position in the chain,
            // m_NextNodeCnt.
            SSkillDEF? SkillDef = m_BaseModel.BaseObject.m_SkillAction.GetCurSkillDef(m_NextNodeCnt);

            // The single-play path is used when the clip has return event clips or the skill hits
            // once. Speed is AniSpeed times AttackSpeed, so 1.0 with attack speed 1.5 plays at
            // 1.5.
            if ( m_BaseModel.m_AniContorl.IsReturnEventClips(m_SkillAct.Value.AniId) || SkillDef.Value.Count == 1)
            {
                m_BaseModel.m_AniContorl.SetAnimationSpeed((uint)m_SkillAct.Value.AniId, (float)(m_SkillAct.Value.AniSpeed)* m_BaseModel.BaseObject.AttackSpeed());

                m_BaseModel.m_AniContorl.CrossFade((uint)m_SkillAct.Value.AniId);
            }
            else if (SkillDef.Value.Count > 1)
            {
                // For a multi-hit skill the control is given the casting time, hit count and delay
                // between hits before the crossfade.
                m_BaseModel.m_AniContorl.SetMulitAnimationEvent(m_SkillAct.Value.AniId, (float)(SkillDef.Value.CastingTime), SkillDef.Value.Count, (float)(SkillDef.Value.CountDelayTime));
                m_BaseModel.m_AniContorl.SetAnimationSpeed((uint)m_SkillAct.Value.AniId, m_SkillAct.Value.AniSpeed * m_BaseModel.BaseObject.AttackSpeed());
                m_BaseModel.m_AniContorl.CrossFade((uint)m_SkillAct.Value.AniId);
            }
            // Both paths register the same end and return handlers for this clip.
            m_BaseModel.m_AniContorl.SetAniEndEvent(m_SkillAct.Value.AniId, AniEndEvent, AniRunEvent);
            // One multi-return handler is queued per hit, so a Count of 3 adds AniMultiRunEvent
            // three times.
            if (SkillDef.Value.Count > 1)
            {
                for (uint i = 0; i < SkillDef.Value.Count; ++i)
                {
                    m_BaseModel.m_AniContorl.AddMulitAniReturnEvent(AniMultiRunEvent);
                }
            }
            
        }
        else
        {
            // Without an animation id or control, the callback is invoked only when this is the
            // last node. ActionEnd is not called and false is returned, so no next node is started
            // from here.
            if (m_SkillActCallback != null)
            {
                if (m_NextNode == null)
                {
                    m_SkillActCallback();
                    m_SkillActCallback = null;
                }
            }
            Debug.LogWarning("Critical Error..... Check.......");
            return false;
        }

        // The camera shakes only when this model is the hero's unit.
        if (IsAttrib(ESKILLACTION_ATTRIB.CAMERASHAKE) && Global.HERO.Unit == m_BaseModel && Global.CameraAction != null)
        {
            Global.CameraAction.ShakeCurve((ESHAKE_ID)m_SkillAct.Value.EffectAttribType, m_SkillAct.Value.EffectAttribTypeValue);
        }
        // With the CALLEVENT sound attribute, the sound is held back until AniRunEvent on the
        // Return event.
        if (m_SkillAct.Value.SoundId != 0 &&
            IsSoundAttrib(ESKILLACTION_SOUND_ATTRIB.CALLEVENT) == false)
        {
            SetSkillSound(m_SkillAct.Value.SoundId);
        }
        m_BaseModel.ReadDash();
        return true;
    }

    /// <summary>
    /// Reacts only to the Return event of this node's clip. Events from other clips are ignored.
    /// </summary>
    public void AniRunEvent(uint AniID, string AniName, EAniEventType AniEventType)
    {
        
        if (AniID == m_SkillAct.Value.AniId && AniEventType == EAniEventType.Return)
        {
            if (IsSoundAttrib(ESKILLACTION_SOUND_ATTRIB.CALLEVENT))
            {
                
                // The deferred sound plays before the model check below, so it still plays when
                // the model object is gone.
                if ( m_SkillAct.Value.SoundId != 0)
                {
                    SetSkillSound(m_SkillAct.Value.SoundId);
                }
            }

            if (m_BaseModel == null || m_BaseModel.BaseObject == null)
            {
                return;
            }

            CBaseObject BaseObject = m_BaseModel.BaseObject.SkillAct.Target;
            if (m_SkillAct.Value.RunEffectId != 0)
            {
                if (BaseObject != null && BaseObject.Unit != null)
                {
                    // The run effect is attached to the caster, but it is spawned only while a
                    // target with a unit is stored.
                    SetSkillEffect(ESKILL_STATE.Run, m_SkillAct.Value.RunEffectId, m_BaseModel);
                }
                else
                {
                    Debug.LogWarning("AniRunEvent... Target == null");
                }
            }

            // The target start effect is spawned again at the return point, in addition to the
            // spawn in ActionStart.
            if (m_SkillAct.Value.TargetStartEffectId != 0)
            {
                if (BaseObject != null && BaseObject.Unit != null)
                {
                    SetSkillEffect(ESKILL_STATE.TargetStart, m_SkillAct.Value.TargetStartEffectId, BaseObject.Unit);
                }
            }

        }
    }

    /// <summary>
    /// Called once per queued multi-return handler. Each call spawns the run effect on the caster
    /// while the stored target still has a unit.
    /// </summary>
    public void AniMultiRunEvent(uint AniID, string AniName, EAniEventType AniEventType)
    {
        if (AniID == m_SkillAct.Value.AniId && AniEventType == EAniEventType.Return)
        {
            if (m_SkillAct.Value.RunEffectId != 0)
            {
                if (m_BaseModel == null || m_BaseModel.BaseObject == null)
                {
                    Debug.LogWarning("check");
                    return;
                }

                CBaseObject BaseObject = m_BaseModel.BaseObject.SkillAct.Target;

                if (BaseObject != null && BaseObject.Unit != null)
                {
                    SetSkillEffect(ESKILL_STATE.Run, m_SkillAct.Value.RunEffectId, m_BaseModel);
                }
                else
                {
                    Debug.Log("Target == null or Target.Unit == null");
                }
            }
        }
    }

    /// <summary>
    /// Completion of this node's own clip does nothing here. Any other event restores state, but
    /// only after Hit. This method never invokes the callback and never starts the next node.
    /// </summary>
    public void AniEndEvent(uint AniID, string AniName, EAniEventType AniEventType)
    {
        if (AniID == m_SkillAct.Value.AniId && AniEventType == EAniEventType.Complete)
        {
        }
        else
        {
            if (m_bCallHit == false)
            {
                return;
            }
                
            if (m_BaseModel == null || m_BaseModel.BaseObject == null)
            {
                Debug.LogWarning("check... Dash AniEndEvent");
                return;
            }

            if (IsAttrib(ESKILLACTION_ATTRIB.ATTACHSHADOW))
            {
                m_BaseModel.ChangeAttachShadow(ESHADOW_ATTACH_TYPE.FootStep);
            }

            if (IsAttrib(ESKILLACTION_ATTRIB.HIDEWEAPON))
            {
                SetHideWeapon(true);
            }
            
            if (m_NextNode != null)
            {
                // With a next node, idle is crossfaded only for EVENTIDLE on a living model.
                if (IsAttrib(ESKILLACTION_ATTRIB.EVENTIDLE) && m_BaseModel.BaseObject.ObjectState.IsDie == false && m_BaseModel.m_AniContorl != null)
                {
                    m_BaseModel.m_AniContorl.CrossFade(m_BaseModel.m_AniContorl[EAnimationType.Idle]);
                }
                
            }
            else
            {
                if (m_BaseModel.BaseObject.ObjectState.IsDie == false)
                {
                    // On the last node a living model returns to idle if it played a clip or has
                    // EVENTIDLE.
                    if (m_SkillAct.Value.AniId != 0 || IsAttrib(ESKILLACTION_ATTRIB.EVENTIDLE))
                    {
                        if (m_BaseModel.m_AniContorl != null)
                        {
                            m_BaseModel.m_AniContorl.CrossFade(m_BaseModel.m_AniContorl[EAnimationType.Idle]);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Does nothing when the model object is missing, so shadow, weapon and the callback are left
    /// untouched.
    /// </summary>
    public override void ActionEnd()
    {
        if (m_BaseModel == null || m_BaseModel.BaseObject == null)
        {
            Debug.LogWarning("check");
            return;
        }
        if (IsAttrib(ESKILLACTION_ATTRIB.ATTACHSHADOW))
        {
            m_BaseModel.ChangeAttachShadow(ESHADOW_ATTACH_TYPE.FootStep);
        }

        if (IsAttrib(ESKILLACTION_ATTRIB.HIDEWEAPON))
        {
            SetHideWeapon(true);
        }

        // A next node is started only when the caster is alive and not stunned. Stun or death
        // invokes the callback instead, which ends the chain there.
        if (m_NextNode != null)
        {
            if (m_BaseModel.BaseObject.ObjectState.IsDie == false)
            {
                if (m_BaseModel.BaseObject.ObjectState.IsStun)
                {
                    if (m_SkillActCallback != null)
                    {
                        m_SkillActCallback();
                        m_SkillActCallback = null;
                    }
                }
                else
                {
                    // The count is incremented in place before it is passed, so node 0 starts its
                    // successor with 1. The reference is cleared because the next node now owns
                    // the callback.
                    m_NextNode.ActionStart(m_SkillActCallback, ++m_NextNodeCnt);
                    m_SkillActCallback = null;
                    if (IsAttrib(ESKILLACTION_ATTRIB.EVENTIDLE) && m_BaseModel.m_AniContorl != null)
                    {
                            m_BaseModel.m_AniContorl.CrossFade(m_BaseModel.m_AniContorl[EAnimationType.Idle]);
                    }
                }
            }
            else
            {
                if (m_SkillActCallback != null)
                {
                    m_SkillActCallback();
                    m_SkillActCallback = null;
                }
            }
        }
        else
        {
            // The last node does not invoke the callback here. NextAction does that after calling
            // ActionEnd.
            if (m_BaseModel.BaseObject.ObjectState.IsDie == false)
            {
                if (m_SkillAct.Value.AniId != 0 || IsAttrib(ESKILLACTION_ATTRIB.EVENTIDLE))
                {
                    if (m_BaseModel.m_AniContorl != null)
                    {
                        m_BaseModel.m_AniContorl.CrossFade(m_BaseModel.m_AniContorl[EAnimationType.Idle]);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Ends the step, then completes the chain's callback if this is the last node and nothing
    /// consumed it.
    /// </summary>
    public override void NextAction()
    {
        ActionEnd();
        if (m_SkillActCallback != null)
        {
            if (m_NextNode == null)
            {
                m_SkillActCallback();
                m_SkillActCallback = null;
            }
        }
    }

    /// <summary>
    /// Does nothing when no skill action was stored.
    /// </summary>
    public override void Hit()
    {
        if (m_SkillAct == null)
        {
            return;
        }
        m_bCallHit = true;

        // When bit 256 of EffectAttrib is set, the camera shakes for the hero's own unit only.
        if ((m_SkillAct.Value.EffectAttrib & 256u) != 0)
        {
            if (Global.HERO != null && Global.HERO.Unit == m_BaseModel && Global.CameraAction != null)
            {
                Global.CameraAction.ShakeCurve((ESHAKE_ID)m_SkillAct.Value.EffectAttribType, m_SkillAct.Value.EffectAttribTypeValue);
            }
        }

        if (m_BaseModel == null || m_BaseModel.BaseObject == null)
        {
            if (m_SkillActCallback != null)
            {
                m_SkillActCallback();
                m_SkillActCallback = null;
            }
            return;
        }

        // A stunned caster gets no hit effect, and its callback is invoked, ending the chain.
        if (m_BaseModel.BaseObject.ObjectState != null && m_BaseModel.BaseObject.ObjectState.IsStun )
        {
            
            if (m_SkillActCallback != null)
            {
                m_SkillActCallback();
                m_SkillActCallback = null;
            }
        }
        else
        {
            CBaseObject BaseObject = null;

            if (m_BaseModel.BaseObject.SkillAct != null)
            {
                BaseObject = m_BaseModel.BaseObject.SkillAct.Target;

                if (m_SkillAct.Value.TargetHitEffectId != 0)
                {
                    if (BaseObject != null)
                    {
                        SetSkillEffect(ESKILL_STATE.TargetHit, m_SkillAct.Value.TargetHitEffectId, BaseObject.Unit);
                    }
                }
            }
        }
        // The target is cleared after the hit, so later run events for this step find no target
        // and skip their target-bound effects.
        if (m_BaseModel.BaseObject.SkillAct != null)
            m_BaseModel.BaseObject.SkillAct.Target = null;
    }
}
