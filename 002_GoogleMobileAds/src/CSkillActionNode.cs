/*
 * Base class for a chain of skill action nodes that play a unit's skill visuals: effects, bullets,
 * sound and showing or hiding the weapon. Subclasses supply Init and ActionStart and override the
 * lifecycle hooks. The node whose m_NextNodeCnt is 0 stores the target start position, and later
 * nodes read it through the chain's current skill definition, so every node aims at the same
 * point. Bit flags in the node's SSkillAction (EffectAttrib, SoundAttrib) choose effect placement,
 * scaling and pitch, while bits in the current SSkillDEF's Attrib choose the bullet path and
 * height. Effects and bullets are created through Global.EffectMgr with callbacks that check the
 * models again before playing, and StopEffect ends the kept effect and fires the stored callback
 * once.
 */
using UnityEngine;
using System;

public abstract class CSkillActionNode
{
    /// <summary>
    /// Public link to the following node of the chain.
    /// </summary>
    public CSkillActionNode m_NextNode;
    /// <summary>
    /// Completion callback; StopEffect invokes it at most once and then nulls it.
    /// </summary>
    protected SkillActionCallback m_SkillActCallback;
    protected CBaseModelControl m_BaseModel;
    /// <summary>
    /// Position of this node in the chain, with 0 for the first. It decides whether
    /// TargetStartActionPos is stored locally, and it is the index passed to GetCurSkillDef when
    /// bullets and hit effects look up their skill definition.
    /// </summary>
    protected int m_NextNodeCnt;
    /// <summary>
    /// Backing value for TargetStartActionPos; only meaningful on the node whose m_NextNodeCnt is
    /// 0.
    /// </summary>
    Vector3 m_TargetStartActionPos;

    public ESKILL_ACTION_TYPE m_ActionType;
    /// <summary>
    /// Nullable skill action data. IsAttrib and IsSoundAttrib read its Value, so it must be set
    /// before any effect, bullet or sound helper runs, otherwise Value throws
    /// InvalidOperationException.
    /// </summary>
    public SSkillAction? m_SkillAct;

    /// <summary>
    /// Effect created for the ESKILL_STATE whose value is 0, kept so StopEffect can end it early.
    /// </summary>
    protected CEffect m_PlayEffect;
    /// <summary>
    /// Gates: when m_ViewBullet is false, SetSkillBullet and SetSkillRush return at once; when
    /// m_ViewEffect is false, SetSkillEffect returns true without creating anything.
    /// </summary>
    protected bool m_ViewBullet;
    protected bool m_ViewEffect;

    public abstract void Init(SSkillAction? SkillAct);
    public abstract bool ActionStart(SkillActionCallback callback, int NextNodeCnt);

    /// <summary>
    /// Target position shared by every node of one chain. Example: in a chain of three nodes, node
    /// 0 stores the position, while nodes 1 and 2 read the current skill definition at index 0,
    /// take its ActionId and return that node's value, so all three aim at the same point.
    /// </summary>
    public Vector3 TargetStartActionPos
    {
        get 
        {
            if (this.m_NextNodeCnt == 0)
            {
                return m_TargetStartActionPos;
            }

            // The null checks return Vector3.zero with a warning rather than throwing, so callers
            // receive the origin when the caster is gone.
            if (m_BaseModel == null)
            {
                Debug.LogWarning("Check");
                return Vector3.zero;
            }

            if (m_BaseModel.BaseObject == null)
            {
                Debug.LogWarning("Check");
                return Vector3.zero;
            }

            SSkillDEF? SkillDef = m_BaseModel.BaseObject.SkillAct.SkillActionRun.GetCurSkillDef(0);
            if (SkillDef.HasValue)
            {
                return m_BaseModel.BaseObject.SkillAct.SkillActionRun.GetSkillActionNode(SkillDef.Value.ActionId).TargetStartActionPos;
            }

            Debug.LogWarning("Check");
            return Vector3.zero;
        }
        // Writes are accepted only on the first node; later nodes log and drop the value, so the
        // shared position cannot diverge.
        set 
        {
            if (this.m_NextNodeCnt == 0)
            {
                m_TargetStartActionPos = value;
            }
            else
            {
                Debug.LogWarning("check");
            }
        }
    }

    /// <summary>
    /// The base lifecycle hooks only log a warning, so subclasses override the ones they use. Hit
    /// is also handed to bullets as their Fire callback, so an override runs through that path too.
    /// </summary>
    public virtual void ActionEnd()
    {
        Debug.LogWarning("override me");
    }

    public virtual void Hit()
    {
        Debug.LogWarning("override me");
    }

    public virtual void NextAction()
    {
        Debug.LogWarning("override me");
    }

    /// <summary>
    /// Spawns the visual effect for one skill state. It returns false when the caster or target is
    /// incomplete or a definition or state lookup fails, and true otherwise, including when effects
    /// are hidden. The attributes choose one of three placements: a world-position effect when the
    /// state's Effect_* bit is set, an effect attached to the target at weapon height when
    /// Effect_AttachWeapon is set, and otherwise a fixed-position or target-attached effect.
    /// </summary>
    protected virtual bool SetSkillEffect(ESKILL_STATE eSkillState, uint EffectFileId, CBaseModelControl TargetModel)
    {
        if (!m_ViewEffect)
        {
            return true;
        }

        if (m_BaseModel == null || m_BaseModel.BaseObject == null || m_BaseModel.UnitTransform == null)
        {
            return false;
        }

        if (TargetModel == null || TargetModel.BaseObject == null || TargetModel.UnitTransform == null)
        {
            // A missing target also clears the caster's target before the method fails.
            m_BaseModel.BaseObject.SetTarget(null);
            return false;
        }

        ESKILLACTION_ATTRIB StateAttrib = 0;
        // Stays 1 for the target-side states; only Start and Run take the target's attack speed,
        // and only when their IgnoreAttackSpeed bit is clear.
        float AttackSpeed = 1.0f;
        switch (eSkillState)
        {
            case ESKILL_STATE.Start:
                StateAttrib = ESKILLACTION_ATTRIB.Effect_Start;
                if (TargetModel.BaseObject != null && !IsAttrib(ESKILLACTION_ATTRIB.Start_IgnoreAttackSpeed))
                {
                    AttackSpeed = TargetModel.BaseObject.AttackSpeed();
                }
                break;
            case ESKILL_STATE.Run:
                StateAttrib = ESKILLACTION_ATTRIB.Effect_Run;
                if (TargetModel.BaseObject != null && !IsAttrib(ESKILLACTION_ATTRIB.Run_IgnoreAttackSpeed))
                {
                    AttackSpeed = TargetModel.BaseObject.AttackSpeed();
                }
                break;
            case ESKILL_STATE.TargetStart:
                StateAttrib = ESKILLACTION_ATTRIB.Effect_TargetStart;
                break;
            case ESKILL_STATE.TargetRun:
                StateAttrib = ESKILLACTION_ATTRIB.Effect_TargetRun;
                break;
            case ESKILL_STATE.TargetHit:
                StateAttrib = ESKILLACTION_ATTRIB.Effect_TargetHit;
                break;
            // An unknown state leaves StateAttrib at 0, which IsAttrib never reports as set, so
            // control falls to the later branches.
            default:
                Debug.LogError("Out of Range");
                break;
        }

        // World-position branch: each state's FixedPos bit picks TargetStartActionPos over the
        // target's current position.
        if (IsAttrib(StateAttrib))
        {
            Vector3 EffectPos;
            switch (eSkillState)
            {
                case ESKILL_STATE.Start:
                    EffectPos = IsAttrib(ESKILLACTION_ATTRIB.Start_FixedPos) ? TargetStartActionPos : TargetModel.UnitTransform.position;
                    break;
                case ESKILL_STATE.Run:
                    EffectPos = IsAttrib(ESKILLACTION_ATTRIB.Run_FixedPos) ? TargetStartActionPos : TargetModel.UnitTransform.position;
                    break;
                case ESKILL_STATE.TargetStart:
                    EffectPos = IsAttrib(ESKILLACTION_ATTRIB.TargetStart_FixedPos) ? TargetStartActionPos : TargetModel.UnitTransform.position;
                    break;
                case ESKILL_STATE.TargetRun:
                    EffectPos = IsAttrib(ESKILLACTION_ATTRIB.TargetRun_FixedPos) ? TargetStartActionPos : TargetModel.UnitTransform.position;
                    break;
                // TargetHit is handled entirely here and returns early: it never applies
                // AttackSpeed or radius scaling, and its effect is not kept in m_PlayEffect.
                case ESKILL_STATE.TargetHit:
                    {
                        EffectPos = IsAttrib(ESKILLACTION_ATTRIB.TargetHit_FixedPos) ? TargetStartActionPos : TargetModel.UnitTransform.position;

                        SSkillDEF? SkillDef = m_BaseModel.BaseObject.m_SkillAction.GetCurSkillDef(m_NextNodeCnt);
                        if (!SkillDef.HasValue)
                        {
                            return false;
                        }

                        // The height lift uses the current skill definition's Attrib bits, the
                        // same bits bullets use for TargetHeight. Example: target at y 0,
                        // ModelCenter 1.0, ModelHeight 2.0, with both the 4 and 2 bits set, gives
                        // 0 + 1.0 + 1.0 = 2.0.
                        if (!IsAttrib(ESKILLACTION_ATTRIB.Effect_NoHeightOffset))
                        {
                            if ((SkillDef.Value.Attrib & 4u) != 0u)
                            {
                                EffectPos.y += TargetModel.ModelCenter;
                            }
                            if ((SkillDef.Value.Attrib & 2u) != 0u)
                            {
                                EffectPos.y += TargetModel.ModelHeight * 0.5f;
                            }
                        }

                        Global.EffectMgr.CreateEffect(EffectFileId, EffectPos, (CEffect eff) =>
                        {
                            if (eff == null)
                            {
                                return;
                            }

                            if (TargetModel != null)
                            {
                                eff.transform.localRotation = TargetModel.GetModelLocalRotation();
                            }
                            eff.Play();
                        });
                        return true;
                    }
                default:
                    Debug.LogError("Out of Range");
                    return false;
            }

            // The callback checks the target again before use; when the target or its object is
            // gone, the effect is ended instead of played.
            Global.EffectMgr.CreateEffect(EffectFileId, EffectPos, (CEffect eff) =>
            {
                if (eff == null)
                {
                    return;
                }

                if (TargetModel == null || TargetModel.BaseObject == null)
                {
                    eff.EffectEnd(true);
                    return;
                }

                eff.AttackSpeed = AttackSpeed;

                // Only target-side states can scale here; Start and Run leave RadiusScale false.
                bool RadiusScale = false;
                switch (eSkillState)
                {
                    case ESKILL_STATE.TargetStart:
                        RadiusScale = IsAttrib(ESKILLACTION_ATTRIB.TargetStart_RadiusScale);
                        break;
                    case ESKILL_STATE.TargetRun:
                        RadiusScale = IsAttrib(ESKILLACTION_ATTRIB.TargetRun_RadiusScale);
                        break;
                    case ESKILL_STATE.TargetHit:
                        RadiusScale = IsAttrib(ESKILLACTION_ATTRIB.TargetHit_RadiusScale);
                        break;
                }

                // Scaling applies only above radius 1.5. Example: radius 3.0 gives 3.0 * 0.5 * 0.1
                // = 0.15, plus the effect's current x scale of 1.0 and 0.5, for a uniform scale of
                // 1.65. A radius of 1.5 or less leaves the scale unchanged.
                if (RadiusScale)
                {
                    float Radius = TargetModel.BaseObject.ObjectRadius();
                    if (Radius > 1.5f)
                    {
                        float Scale = Radius * 0.5f * 0.1f;
                        Scale += eff.transform.localScale.x + 0.5f;
                        eff.transform.localScale = new Vector3(Scale, Scale, Scale);
                    }
                }

                eff.transform.localRotation = TargetModel.GetModelLocalRotation();
                eff.Play();

                // Only the effect for the state with enum value 0 is remembered, so StopEffect
                // ends that one and no other.
                if (eSkillState == 0)
                {
                    m_PlayEffect = eff;
                }
            });
        }
        else if (IsAttrib(ESKILLACTION_ATTRIB.Effect_AttachWeapon))
        {
            Vector3 EffectPos;
            switch (m_BaseModel.BaseObject.ObjectIdentity.m_Type)
            {
                case EOBJECT_TYPE.Hero:
                case EOBJECT_TYPE.User:
                    {
                        // The costume right weapon takes precedence; the plain right weapon is the
                        // fallback, and after that the unit's own position.
                        GameObject WeaponGo = m_BaseModel.BaseObject.GetEquipmentGameObject(EITEM_EQUIP.ITEM_EQUIP_COSTUME_RWEAPON);
                        if (WeaponGo == null)
                        {
                            WeaponGo = m_BaseModel.BaseObject.GetEquipmentGameObject(EITEM_EQUIP.ITEM_EQUIP_RWEAPON);
                        }

                        if (WeaponGo != null)
                        {
                            EffectPos = WeaponGo.transform.position;
                        }
                        else
                        {
                            EffectPos = m_BaseModel.UnitTransform.position;
                        }

                        // A y of exactly 0 is replaced, not offset, by ModelCenter, so a unit on
                        // the ground plane still gets a mid-body height. Example: with no weapon
                        // found and the unit at (5, 0, 3), a ModelCenter of 1.2 gives (5, 1.2, 3).
                        if (EffectPos.y == 0.0f)
                        {
                            EffectPos.y = m_BaseModel.ModelCenter;
                        }
                    }
                    break;
                case EOBJECT_TYPE.Monster:
                    if (m_BaseModel.m_ModelTransform != null)
                    {
                        // Monsters look up a child transform named weapon directly under the model
                        // transform.
                        Transform WeaponTrans = m_BaseModel.m_ModelTransform.Find("weapon");
                        if (WeaponTrans != null)
                        {
                            EffectPos = WeaponTrans.position;
                            // The EffectAttribTypeValue lift applies only when both the 128 and
                            // 256 bits of EffectAttrib are clear.
                            if ((m_SkillAct.Value.EffectAttrib & 128u) == 0u && (m_SkillAct.Value.EffectAttrib & 256u) == 0u)
                            {
                                EffectPos.y += m_SkillAct.Value.EffectAttribTypeValue;
                            }
                        }
                        else
                        {
                            EffectPos = m_BaseModel.m_ModelTransform.position;
                        }
                    }
                    else
                    {
                        // With no model transform the position starts at the origin, so the y
                        // fallback below then sets it to ModelCenter.
                        EffectPos = Vector3.zero;
                    }

                    if (EffectPos.y == 0.0f)
                    {
                        EffectPos.y = m_BaseModel.ModelCenter;
                    }
                    break;
                default:
                    // Other object types use the model transform's position directly, with the
                    // same y fallback.
                    EffectPos = m_BaseModel.m_ModelTransform.position;
                    if (EffectPos.y == 0.0f)
                    {
                        EffectPos.y = m_BaseModel.ModelCenter;
                    }
                    break;
            }

            Global.EffectMgr.CreateEffect(EffectFileId, TargetModel.AttachTransform, EffectPos, m_BaseModel.BaseObject.ObjectScale(), (CEffect eff) =>
            {
                if (eff == null)
                {
                    return;
                }

                if (TargetModel == null || TargetModel.BaseObject == null)
                {
                    eff.EffectEnd(true);
                    return;
                }

                eff.AttackSpeed = AttackSpeed;
                eff.transform.localRotation = TargetModel.GetModelLocalRotation();
                eff.Play();

                if (eSkillState == 0)
                {
                    m_PlayEffect = eff;
                }
            });
        }
        else
        {
            // Default branch: uses the caster's SkillAct.m_StartActionPos when the state's
            // FixedPos bit is set, and otherwise attaches the effect to the target.
            bool UseFixedPos = false;
            Vector3 FixedPos = Vector3.zero;
            ESKILLACTION_ATTRIB FixedPosAttrib;
            switch (eSkillState)
            {
                case ESKILL_STATE.Start:
                    FixedPosAttrib = ESKILLACTION_ATTRIB.Start_FixedPos;
                    break;
                case ESKILL_STATE.Run:
                    FixedPosAttrib = ESKILLACTION_ATTRIB.Run_FixedPos;
                    break;
                case ESKILL_STATE.TargetStart:
                    FixedPosAttrib = ESKILLACTION_ATTRIB.TargetStart_FixedPos;
                    break;
                case ESKILL_STATE.TargetRun:
                    FixedPosAttrib = ESKILLACTION_ATTRIB.TargetRun_FixedPos;
                    break;
                case ESKILL_STATE.TargetHit:
                    FixedPosAttrib = ESKILLACTION_ATTRIB.TargetHit_FixedPos;
                    break;
                // Unlike the first switch, an unknown state makes the method fail here.
                default:
                    Debug.LogError("Out of Range");
                    return false;
            }

            if (IsAttrib(FixedPosAttrib))
            {
                FixedPos = m_BaseModel.BaseObject.SkillAct.m_StartActionPos;
                UseFixedPos = true;
            }

            if (UseFixedPos)
            {
                Global.EffectMgr.CreateEffect(EffectFileId, FixedPos, (CEffect eff) =>
                {
                    if (eff == null)
                    {
                        return;
                    }

                    if (TargetModel == null || TargetModel.BaseObject == null || m_BaseModel == null || m_BaseModel.BaseObject == null)
                    {
                        eff.EffectEnd(true);
                        return;
                    }

                    eff.AttackSpeed = AttackSpeed;

                    // Unlike the world-position branch, Start and Run scale by the caster's radius
                    // and the target states by the target's; GetRadiusScaleObject makes that
                    // choice.
                    CBaseObject ScaleObject = GetRadiusScaleObject(eSkillState, TargetModel);
                    if (ScaleObject != null)
                    {
                        float Radius = ScaleObject.ObjectRadius();
                        if (Radius > 1.5f)
                        {
                            float Scale = Radius * 0.5f * 0.1f;
                            Scale += eff.transform.localScale.x + 0.5f;
                            eff.transform.localScale = new Vector3(Scale, Scale, Scale);
                        }
                    }

                    eff.transform.localRotation = TargetModel.GetModelLocalRotation();
                    eff.Play();

                    if (eSkillState == 0)
                    {
                        m_PlayEffect = eff;
                    }
                });
            }
            else
            {
                // Attached variant: it also pushes the new scale to the effect's particles through
                // UpdateParticleScale, which the fixed-position variant does not.
                Global.EffectMgr.CreateEffect(EffectFileId, TargetModel.AttachTransform, m_BaseModel.BaseObject.ObjectScale(), (CEffect eff) =>
                {
                    if (eff == null)
                    {
                        return;
                    }

                    if (TargetModel == null || TargetModel.BaseObject == null || m_BaseModel == null || m_BaseModel.BaseObject == null)
                    {
                        eff.EffectEnd(true);
                        return;
                    }

                    eff.AttackSpeed = AttackSpeed;

                    CBaseObject ScaleObject = GetRadiusScaleObject(eSkillState, TargetModel);
                    if (ScaleObject != null)
                    {
                        float Radius = ScaleObject.ObjectRadius();
                        if (Radius > 1.5f)
                        {
                            float Scale = Radius * 0.5f * 0.1f;
                            Scale += eff.transform.localScale.x + 0.5f;
                            eff.transform.localScale = new Vector3(Scale, Scale, Scale);
                            eff.UpdateParticleScale(Scale);
                        }
                    }

                    eff.transform.localRotation = TargetModel.GetModelLocalRotation();
                    eff.Play();

                    if (eSkillState == 0)
                    {
                        m_PlayEffect = eff;
                    }
                });
            }
        }

        // Reaching here means an effect was requested; whether it plays is decided in the
        // callback.
        return true;
    }

    /// <summary>
    /// Returns the object whose radius scales the effect, or null when the state's RadiusScale bit
    /// is clear or the state is unknown.
    /// </summary>
    CBaseObject GetRadiusScaleObject(ESKILL_STATE eSkillState, CBaseModelControl TargetModel)
    {
        switch (eSkillState)
        {
            case ESKILL_STATE.Start:
                return IsAttrib(ESKILLACTION_ATTRIB.Start_RadiusScale) ? m_BaseModel.BaseObject : null;
            case ESKILL_STATE.Run:
                return IsAttrib(ESKILLACTION_ATTRIB.Run_RadiusScale) ? m_BaseModel.BaseObject : null;
            case ESKILL_STATE.TargetStart:
                return IsAttrib(ESKILLACTION_ATTRIB.TargetStart_RadiusScale) ? TargetModel.BaseObject : null;
            case ESKILL_STATE.TargetRun:
                return IsAttrib(ESKILLACTION_ATTRIB.TargetRun_RadiusScale) ? TargetModel.BaseObject : null;
            case ESKILL_STATE.TargetHit:
                return IsAttrib(ESKILLACTION_ATTRIB.TargetHit_RadiusScale) ? TargetModel.BaseObject : null;
        }
        return null;
    }

    /// <summary>
    /// Chooses where a bullet spawns, checked in this order: Attrib bit 8 of the skill definition
    /// (EndPos raised by SkillDef.Size), Bullet_StartCenter (caster position raised by
    /// ModelCenter), Bullet_StartPosition (caster position), then the weapon position with the same
    /// costume-first lookup and y fallback as the effect code. Example: with bit 8 set, EndPos (2,
    /// 0, 4) and Size 6 give (2, 6, 4).
    /// </summary>
    Vector3 GetBulletStartPos(SSkillDEF SkillDef, Vector3 EndPos)
    {
        Vector3 StartPos;
        if ((SkillDef.Attrib & 8u) != 0u)
        {
            StartPos = EndPos;
            StartPos.y += SkillDef.Size;
        }
        else if (IsAttrib(ESKILLACTION_ATTRIB.Bullet_StartCenter))
        {
            StartPos = m_BaseModel.UnitTransform.position;
            StartPos.y += m_BaseModel.ModelCenter;
        }
        else if (IsAttrib(ESKILLACTION_ATTRIB.Bullet_StartPosition))
        {
            StartPos = m_BaseModel.UnitTransform.position;
        }
        else
        {
            GameObject WeaponGo = m_BaseModel.BaseObject.GetEquipmentGameObject(EITEM_EQUIP.ITEM_EQUIP_COSTUME_RWEAPON);
            if (WeaponGo == null)
            {
                WeaponGo = m_BaseModel.BaseObject.GetEquipmentGameObject(EITEM_EQUIP.ITEM_EQUIP_RWEAPON);
            }

            if (WeaponGo != null)
            {
                StartPos = WeaponGo.transform.position;
            }
            else
            {
                StartPos = m_BaseModel.UnitTransform.position;
            }

            if (StartPos.y == 0.0f)
            {
                StartPos.y = m_BaseModel.ModelCenter;
            }
        }
        return StartPos;
    }

    /// <summary>
    /// Fires a bullet from the caster toward the shared TargetStartActionPos. Hidden bullets, a
    /// missing caster or target, no skill definition at m_NextNodeCnt, or a Speed of 0 or less each
    /// end the call with nothing fired.
    /// </summary>
    protected virtual void SetSkillBullet(uint BulletFileID, CBaseModelControl TargetModel)
    {
        if (!m_ViewBullet)
        {
            return;
        }

        if (m_BaseModel == null || m_BaseModel.BaseObject == null || TargetModel == null)
        {
            Debug.LogWarning("check null");
            return;
        }

        SSkillDEF? SkillDef = m_BaseModel.BaseObject.m_SkillAction.GetCurSkillDef(m_NextNodeCnt);
        if (!SkillDef.HasValue)
        {
            Debug.LogError("SkillDef is null ");
            return;
        }

        if (SkillDef.Value.Speed <= 0.0f)
        {
            Debug.LogError("SkillDef Speed = 0.0f  ");
            return;
        }

        // Bullets aim at the shared TargetStartActionPos, as SetSkillRush does.
        Vector3 EndPos = TargetStartActionPos;
        Vector3 StartPos = GetBulletStartPos(SkillDef.Value, EndPos);

        Global.EffectMgr.CreateBullet(BulletFileID, (CBullet bullet) =>
        {
            if (bullet == null)
            {
                return;
            }

            if (TargetModel == null || TargetModel.UnitTransform == null)
            {
                bullet.End();
                return;
            }

            // With Attrib bit 8 set, the bullet takes the InitMeteo path and is fired with
            // Vector3.zero as origin; otherwise Init is used with a target height and the bullet
            // is fired from the caster's position. Rotate is true when bit 1 is clear, and Center
            // needs both the 4 and 2 bits.
            if ((SkillDef.Value.Attrib & 8u) != 0u)
            {
                bool Rotate = (SkillDef.Value.Attrib & 1u) == 0u;
                bool Center = (SkillDef.Value.Attrib & 4u) != 0u && (SkillDef.Value.Attrib & 2u) != 0u;

                bullet.InitMeteo(Center, Rotate, EndPos, TargetModel.gameObject, SkillDef.Value.Speed);
                bullet.Fire(Vector3.zero, StartPos, Hit);
            }
            else
            {
                bool Rotate = (SkillDef.Value.Attrib & 1u) == 0u;
                // Ground stays true only when neither height bit is set; each set bit raises
                // TargetHeight above the target's base y.
                bool Ground = true;
                float TargetHeight = TargetModel.UnitTransform.position.y;
                if ((SkillDef.Value.Attrib & 4u) != 0u)
                {
                    Ground = false;
                    TargetHeight += TargetModel.ModelCenter;
                }
                if ((SkillDef.Value.Attrib & 2u) != 0u)
                {
                    Ground = false;
                    TargetHeight += TargetModel.ModelHeight * 0.5f;
                }

                // A HitEffectId of 0 passes no hit effect. With Bullet_HitEffect set, the node's
                // TargetHitEffectId is used, or uint.MaxValue when that id is 0.
                uint HitEffectId = 0;
                if (IsAttrib(ESKILLACTION_ATTRIB.Bullet_HitEffect))
                {
                    if (m_SkillAct.Value.TargetHitEffectId != 0)
                    {
                        HitEffectId = m_SkillAct.Value.TargetHitEffectId;
                    }
                    else
                    {
                        HitEffectId = uint.MaxValue;
                    }
                }

                bullet.Init(false, Rotate, EndPos, TargetHeight, TargetModel.gameObject, Ground, SkillDef.Value.Speed, HitEffectId);
                // This node's Hit is the callback handed to Fire.
                bullet.Fire(m_BaseModel.UnitTransform.position, StartPos, Hit);
            }
        });
    }

    /// <summary>
    /// Same flow and guards as SetSkillBullet, but the bullet never carries a hit effect id, and
    /// the callback only checks that the target model exists.
    /// </summary>
    protected virtual void SetSkillRush(uint BulletFileID, CBaseModelControl TargetModel)
    {
        if (!m_ViewBullet)
        {
            return;
        }

        if (m_BaseModel == null || m_BaseModel.BaseObject == null || TargetModel == null)
        {
            Debug.LogWarning("null");
            return;
        }

        SSkillDEF? SkillDef = m_BaseModel.BaseObject.m_SkillAction.GetCurSkillDef(m_NextNodeCnt);
        if (!SkillDef.HasValue)
        {
            Debug.LogError("SkillDef is null ");
            return;
        }

        if (SkillDef.Value.Speed <= 0.0f)
        {
            Debug.LogError("SkillDef Speed = 0.0f  ");
            return;
        }

        Vector3 EndPos = TargetStartActionPos;
        Vector3 StartPos = GetBulletStartPos(SkillDef.Value, EndPos);

        Global.EffectMgr.CreateBullet(BulletFileID, (CBullet bullet) =>
        {
            if (bullet == null)
            {
                return;
            }

            if (TargetModel == null)
            {
                bullet.End();
                return;
            }

            if ((SkillDef.Value.Attrib & 8u) != 0u)
            {
                bool Rotate = (SkillDef.Value.Attrib & 1u) == 0u;
                bool Center = (SkillDef.Value.Attrib & 4u) != 0u && (SkillDef.Value.Attrib & 2u) != 0u;

                bullet.InitMeteo(Center, Rotate, EndPos, TargetModel.gameObject, SkillDef.Value.Speed);
                bullet.Fire(Vector3.zero, StartPos, Hit);
            }
            else
            {
                bool Rotate = (SkillDef.Value.Attrib & 1u) == 0u;
                bool Ground = true;
                float TargetHeight = TargetModel.UnitTransform.position.y;
                if ((SkillDef.Value.Attrib & 4u) != 0u)
                {
                    Ground = false;
                    TargetHeight += TargetModel.ModelCenter;
                }
                if ((SkillDef.Value.Attrib & 2u) != 0u)
                {
                    Ground = false;
                    TargetHeight += TargetModel.ModelHeight * 0.5f;
                }

                bullet.Init(false, Rotate, EndPos, TargetHeight, TargetModel.gameObject, Ground, SkillDef.Value.Speed, 0);
                bullet.Fire(m_BaseModel.UnitTransform.position, StartPos, Hit);
            }
        });
    }

    /// <summary>
    /// Plays the skill's sound effect, filtered by which units the hero should hear.
    /// </summary>
    protected virtual void SetSkillSound(uint SoundPathIdx)
    {
        if (m_BaseModel == null || m_BaseModel.BaseObject == null)
        {
            Debug.LogWarning("check");
            return;
        }

        if (Global.HERO == null || Global.GameMgr == null)
        {
            return;
        }

        // With the SEOtherUser option set, a monster plays only when it is parented to the hero's
        // index or targets the hero, and any other unit plays only when it is the hero itself or
        // an arena is active. With the option clear, the same monster filter applies and all other
        // units play.
        if (Global.GameMgr.m_Option.SEOtherUser)
        {
            if (m_BaseModel.BaseObject.GetObjectType() == EOBJECT_TYPE.Monster)
            {
                // The (object) casts make these plain reference comparisons, bypassing any ==
                // overload on the compared types.
                if (!m_BaseModel.BaseObject.IsParent(Global.HERO.GetIdx()) && (object)m_BaseModel.BaseObject.GetTarget() != (object)Global.HERO)
                {
                    return;
                }
            }
            else if ((object)m_BaseModel.BaseObject != (object)Global.HERO && !Global.InDungeonMgr.Arena.IsArena)
            {
                return;
            }
        }
        else if (m_BaseModel.BaseObject.GetObjectType() == EOBJECT_TYPE.Monster && !m_BaseModel.BaseObject.IsParent(Global.HERO.GetIdx()) && (object)m_BaseModel.BaseObject.GetTarget() != (object)Global.HERO)
        {
            return;
        }

        // Example: with ApplyAttackSpeed set and an attack speed of 1.25, the sound plays at pitch
        // 1.25; otherwise it plays at 1.0.
        float Pitch = 1.0f;
        if (IsSoundAttrib(ESKILLACTION_SOUND_ATTRIB.ApplyAttackSpeed))
        {
            Pitch = m_BaseModel.BaseObject.AttackSpeed();
        }

        IGlobal.SoundAction.PlaySFX(IGlobal.DataMgr.GetFileListPath(SoundPathIdx), Pitch);
    }

    /// <summary>
    /// True when any bit of the given flag is set in EffectAttrib; a zero flag always gives false.
    /// </summary>
    public bool IsAttrib(ESKILLACTION_ATTRIB eAttrib)
    {
        return (m_SkillAct.Value.EffectAttrib & (uint)eAttrib) != 0u;
    }

    public bool IsSoundAttrib(ESKILLACTION_SOUND_ATTRIB eAttrib)
    {
        return (m_SkillAct.Value.SoundAttrib & (uint)eAttrib) != 0u;
    }

    /// <summary>
    /// Shows or hides the caster's right weapon object.
    /// </summary>
    protected void SetHideWeapon(bool Active)
    {
        if (m_BaseModel == null || m_BaseModel.BaseObject == null)
        {
            Debug.LogWarning("check");
            return;
        }

        // While the unit is transformed, the R_Weapon_Dummy part is toggled. If that part is not
        // available, hiding starts the Co_WaitHideWeapon coroutine on the model and showing stops
        // it.
        if (m_BaseModel.BaseObject.ObjectState.IsTransform)
        {
            CTransformManager.CTransPartsInfo TransParts = m_BaseModel.BaseObject.TransformMgr[ECHAR_PARTS.R_Weapon_Dummy];
            if (TransParts != null && TransParts.PartsInfo != null)
            {
                if (TransParts.PartsInfo.m_Go != null)
                {
                    TransParts.PartsInfo.m_Go.SetActive(Active);
                }
            }
            else if (!Active)
            {
                m_BaseModel.StartCoroutine("Co_WaitHideWeapon");
            }
            else
            {
                m_BaseModel.StopCoroutine("Co_WaitHideWeapon");
            }
        }
        else
        {
            // Otherwise the costume right weapon is toggled when equipped, else the plain right
            // weapon; with neither equipped nothing changes.
            CEquipItemInfo.CItemInfo ItemInfo = m_BaseModel.BaseObject.EquipItemInfo[EITEM_EQUIP.ITEM_EQUIP_COSTUME_RWEAPON];
            if (ItemInfo == null)
            {
                ItemInfo = m_BaseModel.BaseObject.EquipItemInfo[EITEM_EQUIP.ITEM_EQUIP_RWEAPON];
                if (ItemInfo == null)
                {
                    return;
                }
            }

            if (ItemInfo.PartsInfo != null && ItemInfo.PartsInfo.m_Go != null)
            {
                ItemInfo.PartsInfo.m_Go.SetActive(Active);
            }
        }
    }

    /// <summary>
    /// Drops the reference without ending the effect, unlike StopEffect, so the effect keeps
    /// playing on its own.
    /// </summary>
    protected void ClearEffect()
    {
        if (m_PlayEffect != null)
        {
            m_PlayEffect = null;
        }
    }

    /// <summary>
    /// Ends the kept effect with EffectEnd(false), then fires and clears the completion callback,
    /// so repeated calls invoke it only once.
    /// </summary>
    public void StopEffect()
    {
        if (m_PlayEffect != null)
        {
            m_PlayEffect.EffectEnd(false);
            m_PlayEffect = null;
        }

        if (m_SkillActCallback != null)
        {
            m_SkillActCallback();
            m_SkillActCallback = null;
        }
    }
}
