/*
 * Runs one animation step of a skill chain that needs a live target. ActionStart fails through
 * ClearCallBack when the model, skill data or target unit is missing. Otherwise it spawns start
 * effects, plays sound and crossfades the clip, registering AniEndEvent and AniRunEvent with the
 * animation control. AniRunEvent spawns run and hit effects on the Return event and can end the
 * step early. AniEndEvent ends the step on completion of its clip. ActionEnd increments
 * m_NextNodeCnt and passes the callback to the next node, or returns the model to idle and clears
 * the target on the last node.
 */
using UnityEngine;

public class CSkillActionNodePlay : CSkillActionNode
{
    public CSkillActionNodePlay(CBaseModelControl BaseModel)
    {
        m_BaseModel = BaseModel;
        m_ActionType = ESKILL_ACTION_TYPE.Play;
    }

    public override void Init(SSkillAction? SkillAct)
    {
        // Unlike the dash node, the skill action is stored before the model checks.
        m_SkillAct = SkillAct;

        if (m_BaseModel == null)
        {
            return;
        }
        if (m_BaseModel.BaseObject == null)
        {
            return;
        }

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
    /// Invokes the chain's callback and drops it, so this field cannot fire the same callback a
    /// second time.
    /// </summary>
    void ClearCallBack()
    {
        if (m_SkillActCallback != null)
        {
            m_SkillActCallback();
            m_SkillActCallback = null;
        }
    }

    public override bool ActionStart(SkillActionCallback callback, int NextNodeCnt)
    {
        // The callback is stored before any check so that every early failure can complete it
        // through ClearCallBack.
        m_SkillActCallback = callback;
        m_NextNodeCnt = NextNodeCnt;
        if (m_BaseModel == null ||  m_BaseModel.BaseObject == null || m_BaseModel.BaseObject.SkillAct == null)
        {
            Debug.LogWarning("check");
            ClearCallBack();
            return false;
        }
        if (m_SkillAct == null)
        {
            ClearCallBack();
            return false;
        }

        CBaseObject BaseObject = m_BaseModel.BaseObject.GetTarget();

        // A missing target or target unit fails the step; the dash node tolerates this case.
        if (BaseObject == null || BaseObject.Unit == null)
        {
            ClearCallBack();
            return false;
        }
        m_BaseModel.BaseObject.SkillAct.Target = BaseObject;

        if (NextNodeCnt == 0)
        {
            TargetStartActionPos = BaseObject.Unit.UnitTransform.position;            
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

        // Only the effect flag is set here, and it stays true when there is no game manager. An
        // unknown object type fails the step.
        m_ViewEffect = true;
        if (Global.GameMgr != null)
        {
            switch (m_BaseModel.BaseObject.ObjectIdentity.m_Type)
            {
                case EOBJECT_TYPE.USER:
                    m_ViewEffect = Global.GameMgr.m_Option.Effect;
                    break;
                case EOBJECT_TYPE.OTHERUSER:
                    m_ViewEffect = Global.GameMgr.m_Option.EffectOtherUser;
                    break;
                case EOBJECT_TYPE.MONSTER:
                    m_ViewEffect = Global.GameMgr.m_Option.EffectMonster;
                    break;
                default:
                    ClearCallBack();
                    Debug.LogError("Out of Range");
                    return false;
            }
        }
        
        if (m_SkillAct.Value.StartEffectId != 0)
        {
            // A failed start effect goes through ActionEnd, which may start the next node, before
            // returning false.
            if (SetSkillEffect(ESKILL_STATE.Start, m_SkillAct.Value.StartEffectId, m_BaseModel) == false)
            {
                Debug.Log("Wait End");
                ActionEnd();
                return false;
            }
        }

        if (m_SkillAct.Value.TargetStartEffectId != 0)
        {
            if (SetSkillEffect(ESKILL_STATE.TargetStart, m_SkillAct.Value.TargetStartEffectId, BaseObject.Unit) == false)
            {
                Debug.Log("Wait End 2");
                ActionEnd();
                return false;
            }
        }

        if (IsAttrib(ESKILLACTION_ATTRIB.CAMERASHAKE) && Global.HERO != null && 
            Global.HERO.Unit == m_BaseModel && Global.CameraAction != null)
        {
            Global.CameraAction.ShakeCurve((ESHAKE_ID)m_SkillAct.Value.EffectAttribType, m_SkillAct.Value.EffectAttribTypeValue);
        }
        if ( m_SkillAct.Value.SoundId != 0 &&
            IsSoundAttrib(ESKILLACTION_SOUND_ATTRIB.CALLEVENT) == false )
        {
            SetSkillSound(m_SkillAct.Value.SoundId);
        }

        // Speed is AniSpeed times the caster's AttackSpeed, so 2.0 at attack speed 0.5 plays at
        // 1.0.
        if (m_SkillAct.Value.AniId != 0 && m_BaseModel.m_AniContorl != null)
        {
            m_BaseModel.m_AniContorl.SetAnimationSpeed((uint)m_SkillAct.Value.AniId, (float)(m_SkillAct.Value.AniSpeed) * m_BaseModel.BaseObject.AttackSpeed());
            if (m_NextNodeCnt > 0)
            {
                SSkillDEF? SkillDef = m_BaseModel.BaseObject.SkillAct.GetCurSkillDef(m_NextNodeCnt - 1);
                if ((SkillDef.Value.Attrib & 32u) != 0)
                {
                    m_BaseModel.m_AniContorl.CrossFade((uint)m_SkillAct.Value.AniId);
                }
                else
                {
                    m_BaseModel.m_AniContorl.CrossFade((uint)m_SkillAct.Value.AniId);
                }
            }
            else
            {
                m_BaseModel.m_AniContorl.CrossFade((uint)m_SkillAct.Value.AniId);
            }

            // With RETURNEDEVENT, AniEndEvent is registered as an unconditional end callback
            // instead of as the clip's end handler, so it fires even when the clip does not
            // complete normally.
            if(IsAttrib(ESKILLACTION_ATTRIB.RETURNEDEVENT))
            {
                m_BaseModel.m_AniContorl.SetAniEndEvent(m_SkillAct.Value.AniId, null, AniRunEvent);                
                m_BaseModel.m_AniContorl.SetUnconditionalEndAniamtionCallBack(AniEndEvent);
            }
            else
            {
                m_BaseModel.m_AniContorl.SetAniEndEvent(m_SkillAct.Value.AniId, AniEndEvent, AniRunEvent);
            }
        }
        else
        {
            // With no clip to play, the step ends at once and still returns true.
            ActionEnd();
        }

        return true;
    }

    /// <summary>
    /// Completion of this clip advances the chain through ActionEnd. Any other event only restores
    /// shadow and weapon. Afterwards a callback still held by the last node is invoked and cleared.
    /// </summary>
    public void AniEndEvent(uint AniID, string AniName, EAniEventType AniEventType)
    {
        if (AniID == m_SkillAct.Value.AniId && AniEventType == EAniEventType.Complete)
        {
            ActionEnd();
        }
        else
        {
            if (IsAttrib(ESKILLACTION_ATTRIB.ATTACHSHADOW) && m_BaseModel != null)
            {
                m_BaseModel.ChangeAttachShadow(ESHADOW_ATTACH_TYPE.FootStep);
            }

            if (IsAttrib(ESKILLACTION_ATTRIB.HIDEWEAPON))
            {
                SetHideWeapon(true);
            }
        }
        if (m_SkillActCallback != null)
        {
            if (m_NextNode == null)
            {
                m_SkillActCallback();
                m_SkillActCallback = null;
            }
        }
    }

    public void AniRunEvent(uint AniID, string AniName, EAniEventType AniEventType)
    {
        if (m_BaseModel == null || m_BaseModel.BaseObject == null)
        {
            Debug.LogWarning("check");
            return;
        }
        if (AniID == m_SkillAct.Value.AniId && AniEventType == EAniEventType.Return)
        {
            // A dead caster finishes the chain's callback at the Return event and skips all
            // effects.
            if (m_BaseModel.BaseObject.ObjectState.IsDie)
            {
                if (m_SkillActCallback != null)
                {
                    m_SkillActCallback();
                    m_SkillActCallback = null;
                }
                return;
            }

            if ( IsAttrib(ESKILLACTION_ATTRIB.HITCAMERASHAKE) && Global.HERO != null && 
                Global.HERO.Unit == m_BaseModel && Global.CameraAction != null)
            {

                Global.CameraAction.ShakeCurve((ESHAKE_ID)m_SkillAct.Value.EffectAttribType, m_SkillAct.Value.EffectAttribTypeValue);
            }
            
            if ( IsSoundAttrib(ESKILLACTION_SOUND_ATTRIB.CALLEVENT) )
            {
                if ( m_SkillAct.Value.SoundId != 0 )
                {
                    SetSkillSound(m_SkillAct.Value.SoundId);
                }
            }

            if (m_SkillAct.Value.RunEffectId != 0)
            {
                // The run effect is spawned through SkillAct's end-of-frame callback rather than
                // immediately.
                m_BaseModel.BaseObject.SkillAct.SetWaitForEndOfFrameCallback(() =>
                {
                    SetSkillEffect(ESKILL_STATE.Run, m_SkillAct.Value.RunEffectId, m_BaseModel);
                });
                
            }

            CBaseObject BaseObject = m_BaseModel.BaseObject.SkillAct.Target;
            if (BaseObject != null && BaseObject.Unit != null)
            {
                if (m_SkillAct.Value.TargetRunEffectId != 0)
                {
                    SetSkillEffect(ESKILL_STATE.TargetRun, m_SkillAct.Value.TargetRunEffectId, BaseObject.Unit);
                }
                if (m_SkillAct.Value.TargetHitEffectId != 0)
                {
                    SetSkillEffect(ESKILL_STATE.TargetHit, m_SkillAct.Value.TargetHitEffectId, BaseObject.Unit);
                }
                
            }
            
            // When bit 32 is set on the current skill definition, the step ends at the return
            // point instead of waiting for the clip to complete.
            if((m_BaseModel.BaseObject.SkillAct.GetCurSkillDef(m_NextNodeCnt).Value.Attrib & 32u) != 0)
            {              
                ActionEnd();
            }

        }
    }

    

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

        // Incremented before the hand-off, so a node at count 0 starts its successor with 1.
        m_NextNodeCnt++;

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
                    // The next node now owns the callback, so this node drops its reference. Stun
                    // or death completes the callback instead.
                    m_NextNode.ActionStart(m_SkillActCallback, m_NextNodeCnt);
                    m_SkillActCallback = null;

                    if (IsAttrib(ESKILLACTION_ATTRIB.EVENTIDLE) && m_BaseModel.m_AniContorl != null )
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
            // Only the last node clears the shared target; intermediate nodes leave it for the
            // next step.
            m_BaseModel.BaseObject.SkillAct.Target = null;
        }
    }
}
