/*
 * A monster object built on CBaseObject. Init copies identity from the model data, and
 * CreateModelComplete later sets up the name card, shadow, skill action, influence particles,
 * death pose and hurt sound once the model exists. Size and speed are reported as ratios of the
 * live object info to the monster definition. Four status-restriction effects (stun, attack stop,
 * item stop, move stop) are created asynchronously by SynRestricEff, held in fields, and ended on
 * death or destroy. When the parent index equals the hero's index, the name card shows HP and
 * lifetime sliders, and every HP update refreshes the HP slider through a stored callback.
 */
using System;
using UnityEngine;


public class CMonster : CBaseObject
{
  public SMonsterDEF? m_MonsterDef;
  /// <summary>
  /// Idx 0 means no parent: Init and ResetParent write 0. A nonzero Idx equal to the hero's m_Idx
  /// turns on the slider logic in SetParent, the HP callback and ClearRestrictEffect.
  /// </summary>
  PacketDataDef.PARENT_INFO m_ParentInfo;
  /// <summary>
  /// Run by UpdateHpAction after every UpdateHp. Only SetParent assigns it here, and only for a
  /// hero-owned monster with positive max HP.
  /// </summary>
  Action m_HpUpdateAction;

  // ▶ 상태 이상 이펙트 핸들.
  CEffect m_StunEff;        // 기절.
  CEffect m_AttackStopEff;  // 공격 불가.
  CEffect m_ItemStopEff;    // 아이템 사용 불가.
  CEffect m_MoveStopEff;    // 이동 불가.


  public CMonster()
  {
  }

  public override void Init(ref CreateModelData ModelData)
  {
    // Hands this object back to the caller through the ref struct.
    ModelData.m_BaseObject = this;
    m_ObjectIdentity.m_Id = ModelData.m_Id;
    m_ObjectIdentity.m_Name = ModelData.m_Name;
    m_ObjectIdentity.m_Type = EOBJECT_TYPE.MONSTER;
    m_ParentInfo.Idx = 0;
  }

  public override void ModelDestroy()
  {
    // Teardown releases influences, skill data and any restriction effects still attached.
    Global.InfluenceMgr.ClearInfluence(this);
    if(m_SkillAction != null)
      m_SkillAction.ClearData();

    ClearRestrictEffect();
  }

  public override void CreateModelComplete()
  {
    // 이름표 들어가기 전에 이름표 높이값 변경.
    if( m_MonsterDef != null ) {
      if( m_MonsterDef.Value.NameCardHight != 0 )
        Unit.SetNameHeight( m_MonsterDef.Value.NameCardHight );
    }

    SetNameEnable( ( m_MonsterDef.Value.Attrib & ( int )EMONSTER_ATTRIB.NAMED ) != 0 ? true : false );
    SetName( m_ObjectIdentity.m_Name );

    Unit.SetShadow(true);

    // Presumably refreshes m_ObjectInfo from the server-side state before the skill and influence
    // setup below, so it must run early.
    UpdateObjectInfo();

    // Reuses a CSkillAction already on the unit's GameObject and adds one only if none exists, so
    // the GameObject never gets a second one.
    SkillAct = Unit.gameObject.GetComponent<CSkillAction>();
    if( SkillAct == null )
      SkillAct = Unit.gameObject.AddComponent<CSkillAction>();
    if( SkillAct != null )
      SkillAct.Init( this );

    // ▶ Init Influence Particle.
    ObjectInfluence.Init();

    // ▶ 이미 죽어있으면 죽은 상태로.
    if( ObjectState.IsDie )
      Unit.m_AniContorl.Play( Unit.m_AniContorl[EAnimationType.Die] );

    // A hurt sound id of 0 means none, so nothing is registered with the asset bundle manager.
    uint Sound = GetHurtSoundID();
    if( Sound != 0 )
      IGlobal.AssetBundleMgr.AddSoundREF( Sound );

    // Runs last because it reads the death state and writes to the name card set up above.
    SetParent();
  }

  public override void Update()
  {
    // 비전투 몬스터는 미니맵 갱신 제외.
    if( Global.MiniMap != null && m_MonsterDef.Value.Class != ( int )EMONSTER_CLASS.非戦闘パッシブ ) {
      Global.MiniMap.UpdateUnitPos( this, Unit.GetPathFinderPos() );
    }
  }

  public override float ObjectScale()
  {
    // Current size over definition size, e.g. m_Size 3 with definition Size 2 gives a scale of
    // 1.5.
    return m_ObjectInfo.m_Size / m_MonsterDef.Value.Size;
  }


  public override float ObjectRadius()
  {
    return m_ObjectInfo.m_Size;
  }

  /// <summary>
  /// Stores the new radius, then rescales the model by the same ratio ObjectScale returns, e.g.
  /// size 4 with definition size 2 doubles the unit's default scale. Without a Unit only the stored
  /// size changes.
  /// </summary>
  public override void SetObjectRadius( float Size )
  {
    m_ObjectInfo.m_Size = Size;
    
    if( Unit != null ) {
      Size = m_ObjectInfo.m_Size / m_MonsterDef.Value.Size;
      Vector3 Scale = Unit.GetDefultScale() * Size;
      Unit.SetScale( Scale, true );
    }
  }

  public override float MoveSpeed()
  {
    // A definition speed of 0 or less yields 1 instead of dividing. Otherwise, e.g. live speed 6
    // over definition 4 gives 1.5.
    return m_MonsterDef.Value.MoveSpeed <= 0 ? 1 : m_ObjectInfo.m_MoveSpeed / m_MonsterDef.Value.MoveSpeed;
  }

  public override float AttackSpeed()
  {
    // Live attack speed over the definition's attack speed, used as a multiplier like MoveSpeed.
    return m_ObjectInfo.m_AttackSpeed / m_MonsterDef.Value.AttackSpeed;
  }

  public override void Die()
  {
    // Base death handling runs before the death animation and the effect cleanup.
    base.Die();

    if( Unit != null )
      Unit.m_AniContorl.Play( Unit.m_AniContorl[ EAnimationType.Die ] );

    ClearRestrictEffect();
  }

  public EMONSTER_CLASS GetClass()
  {
    if( m_MonsterDef != null )
      return ( EMONSTER_CLASS )m_MonsterDef.Value.Class;

    // Without a definition, the class defaults to enum value 0.
    return 0;
  }


  /// <summary>
  /// Returns false for the three classes listed and when there is no definition. SetParent shows no
  /// sliders for these.
  /// </summary>
  public override bool IsLevel()
  {
    if( m_MonsterDef == null )
      return false;

    switch( ( EMONSTER_CLASS )m_MonsterDef.Value.Class )
    {
    case EMONSTER_CLASS.ATTACK_PASSIVE:
    case EMONSTER_CLASS.非戦闘アグレッシブ:
    case EMONSTER_CLASS.非戦闘パッシブ:
      return false;
    }

    return true;
  }


  public override uint GetHurtSoundID()
  {
    if( m_MonsterDef != null )
      return m_MonsterDef.Value.HurtSoundId;

    return 0;
  }

  public float GetHeight()
  {
    return m_MonsterDef != null ? m_MonsterDef.Value.Height : 1;
  }

  public PacketDataDef.PARENT_INFO GetParent()
  {
    return m_ParentInfo;
  }

  public void SetParent( PacketDataDef.PARENT_INFO Info )
  {
    m_ParentInfo = Info;
  }

  public void ResetParent()
  {
    m_ParentInfo.Idx = 0;
  }

  public override bool IsParent( ulong ParentIdx )
  {
    return m_ParentInfo.Idx == ParentIdx;
  }

  public override bool MoveToPosition( Vector3 MovePos, Action<bool> MoveToPositionCallBack )
  {
    // A monster whose definition speed is below the pathfinder minimum refuses every move request
    // with false, and the base move is never called. The same guard heads all four move overloads.
    if( m_MonsterDef.Value.MoveSpeed < Navigation.CPathFinder._SPEED_MIN ) { return false; }
    return base.MoveToPosition( MovePos, MoveToPositionCallBack );
  }

  public override bool MoveToLineofSightPosition( Vector3 MovePos, Action<bool> MoveToPositionCallBack )
  {
    if( m_MonsterDef.Value.MoveSpeed < Navigation.CPathFinder._SPEED_MIN ) { return false; }
    return base.MoveToLineofSightPosition( MovePos, MoveToPositionCallBack );
  }

  public override bool MoveToPosition( Vector3 MovePos, int CellIdx, Action<bool> MoveToPositionCallBack )
  {
    if( m_MonsterDef.Value.MoveSpeed < Navigation.CPathFinder._SPEED_MIN ) { return false; }
    return base.MoveToPosition( MovePos, CellIdx, MoveToPositionCallBack );
  }

  public override bool MoveToLineofSightPosition( Vector3 MovePos, int CellIdx, Action<bool> MoveToPositionCallBack )
  {
    if( m_MonsterDef.Value.MoveSpeed < Navigation.CPathFinder._SPEED_MIN ) { return false; }
    return base.MoveToLineofSightPosition( MovePos, CellIdx, MoveToPositionCallBack );
  }

  /// <summary>
  /// Skills whose scope is not SINGLE play the hurt sound through PlaySFXFromSkill. Single-target
  /// skills and unknown skill ids use plain PlaySFX.
  /// </summary>
  public void PlayHurtSound( ushort SkillId )
  {
    if( m_MonsterDef.Value.HurtSoundId != 0 ) {
     SSkillDEF? StrSkill = IGlobal.DataMgr.GetSkillDef(SkillId);

     if( StrSkill != null && StrSkill.Value.Scope != ( byte )ESKILL_SCOPE.SINGLE )
       IGlobal.SoundAction.PlaySFXFromSkill( m_MonsterDef.Value.HurtSoundId, 1 );
     else
       IGlobal.SoundAction.PlaySFX(m_MonsterDef.Value.HurtSoundId, false);
  }
 }





  /// <summary>
  /// Only runs for a living monster owned by the hero. Slider 0 is the HP bar and slider 1 the
  /// lifetime timer. The count is how many of the two apply, e.g. positive max HP and positive
  /// LifeTime give 2.
  /// </summary>
  void SetParent()
  {
    if( Global.HERO != null && m_ParentInfo.Idx == Global.HERO.ObjectIdentity.m_Idx ) {
      if( IsLevel() == false )
        return;

      if( ObjectState.IsDie )
        return;

      int Slider = 0;
      if( ObjectStatus.m_MaxHP > 0 ) {
        ++Slider;
      }
      if( m_MonsterDef.Value.LifeTime > 0 ) {
        ++Slider;
      }

      Unit.NameCard.SetSlider( Slider );

      if( ObjectStatus.m_MaxHP > 0 ) {
        SetUpdateHpAction( () => {
          // Re-checks ownership on each call, because SetParent(Info) or ResetParent can change
          // the parent after the callback is stored. Example: HP 30 of 120 sets slider 0 to 0.25.
          if( Global.HERO != null && m_ParentInfo.Idx == Global.HERO.ObjectIdentity.m_Idx ) {
            float Per = ( float ) ObjectStatus.m_HP / ObjectStatus.m_MaxHP;
            Unit.NameCard.SetSliderValue( 0, Per );
          }
        });

        // Fills the HP bar right away instead of waiting for the first HP update.
        UpdateHpAction();
      }

      if( m_MonsterDef.Value.LifeTime > 0 ) {
        // The definition's LifeTime is scaled by 0.001 for the timer, so 30000 becomes 30.
        Unit.NameCard.SetTimeEvent( 1, ObjectInfo.m_LifeTime_sec, ( float )m_MonsterDef.Value.LifeTime * 0.001f );
      }
    }
  }

  public void SetUpdateHpAction(Action CallBack)
  {
    m_HpUpdateAction = CallBack;
  }

  public void UpdateHpAction()
  {
    if( m_HpUpdateAction != null )
      m_HpUpdateAction();
  }

  public override void UpdateHp( int Hp, byte Rtn )
  {
    // The base runs first so the callback reads the new HP.
    base.UpdateHp( Hp, Rtn );
    UpdateHpAction();
  }

  // Restrict 해제.
  void ClearRestrictEffect() {
    // Each effect is ended and its field cleared, so a later sync creates a fresh effect instead
    // of reusing a dead one.
    if( m_StunEff != null ) {
      m_StunEff.EffectEnd( false );
      m_StunEff = null;
    }

    if( m_AttackStopEff != null ) {
      m_AttackStopEff.EffectEnd( false );
      m_AttackStopEff = null;
    }

    if( m_ItemStopEff != null ) {
      m_ItemStopEff.EffectEnd( false );
      m_ItemStopEff = null;
    }

    if( m_MoveStopEff != null ) {
      m_MoveStopEff.EffectEnd( false );
      m_MoveStopEff = null;
    }

    // Sliders exist only for hero-owned monsters, so only those get hidden.
    if( Global.HERO != null && m_ParentInfo.Idx == Global.HERO.ObjectIdentity.m_Idx && Unit != null )
      Unit.NameCard.HideSlider();    
  }

  public override void SynRestricEff() {
    // StunEff returns true only when it has just requested a new stun effect. Then attack-stop and
    // item-stop effects are only removed once their flags clear, and move-stop is left as is. On
    // every other call, including while an existing stun effect persists, all three are synced to
    // their flags.
    if( StunEff() == true ) {
      if( ObjectState.IsAttackStop == false && null != m_AttackStopEff ) {
        m_AttackStopEff.EffectEnd( false );
        m_AttackStopEff = null;
      }

      if( ObjectState.IsItemStop == false && null != m_ItemStopEff ) {
        m_ItemStopEff.EffectEnd( false );
        m_ItemStopEff = null;
      }
    }
    else {   
      AttackStopEff();
      ItemStopEff();
      MoveStopEff();
    }
  }

  // 기절.
  bool StunEff() {
    // Returns false when a stun effect already exists or there is no unit control. When not
    // stunned, it ends any existing stun effect and also returns false.
    if( ObjectState.IsStun == true ) {
      if( null != m_StunEff )
        return false;

      if( m_UnitControl == null )
        return false;

      // Creation is asynchronous. The field is set only in the callback, and the effect is dropped
      // if the unit control is gone by then. The effect sits at model height plus 0.25 at double
      // scale.
      Global.EffectMgr.CreateEffect( 83, m_UnitControl.AttachTransform, ( CEffect eff ) => {
        if( eff == null ) {
          return;
        }

        if( m_UnitControl == null ) {
          eff.EffectEnd( false );
          return;
        }

        m_StunEff = eff;
        Vector3 vLocalPos = m_StunEff.transform.localPosition;
        vLocalPos.y = ( ( float )m_UnitControl.ModelHeight ) + 0.25f;
        m_StunEff.transform.localPosition = vLocalPos;
        m_StunEff.transform.localScale = new Vector3( 2, 2, 2 );
        m_StunEff.Play();
      });

      return true;
    }

    if( null != m_StunEff ) {
      m_StunEff.EffectEnd( false );
      m_StunEff = null;
    }
    return false;
  }

  // 이동 불가.
  void MoveStopEff() {
    // Same pattern as the stun effect: create once while the flag is set, placed at model height
    // plus 0.4, and end it when the flag clears.
    if( ObjectState.IsMoveStop == true ) {
      if( null != m_MoveStopEff )
        return;

      if( m_UnitControl == null )
        return;

      Global.EffectMgr.CreateEffect( 81, m_UnitControl.AttachTransform, ( CEffect eff ) => {
        if( eff == null ) {
          return;
        }

        if( m_UnitControl == null ) {
          eff.EffectEnd( false );
          return;
        }

        m_MoveStopEff = eff;
        Vector3 vLocalPos = m_MoveStopEff.transform.localPosition;
        vLocalPos.y = ( ( float )m_UnitControl.ModelHeight ) + 0.4f;
        m_MoveStopEff.transform.localPosition = vLocalPos;
        m_MoveStopEff.transform.localScale = new Vector3( 2, 2, 2 );
        m_MoveStopEff.Play();
      });
    }
    else {
      if( null != m_MoveStopEff ) {
        m_MoveStopEff.EffectEnd( false );
        m_MoveStopEff = null;
      }
    }
  }

  // 공격 불가.
  void AttackStopEff() {
    // Same create-once and end-on-clear pattern for attack stop, at model height plus 0.4.
    if( ObjectState.IsAttackStop == true ) {
      if( null != m_AttackStopEff )
        return;

      if( m_UnitControl == null )
        return;

      Global.EffectMgr.CreateEffect( 82, m_UnitControl.AttachTransform, ( CEffect eff ) => {
        if( eff == null ) {
          return;
        }

        if( m_UnitControl == null ) {
          eff.EffectEnd( false );
          return;
        }

        m_AttackStopEff = eff;
        Vector3 vLocalPos = m_AttackStopEff.transform.localPosition;
        vLocalPos.y = ( ( float )m_UnitControl.ModelHeight ) + 0.4f;
        m_AttackStopEff.transform.localPosition = vLocalPos;
        m_AttackStopEff.transform.localScale = new Vector3( 2, 2, 2 );
        m_AttackStopEff.Play();
      });
    }
    else {
      if( null != m_AttackStopEff ) {
        m_AttackStopEff.EffectEnd( false );
        m_AttackStopEff = null;
      }
    }
  }

  // 아이템 사용 불가.
  void ItemStopEff() {
    // Item stop uses height plus 0.25 and a 2.5 scale instead of 2.
    if( ObjectState.IsItemStop == true ) {
      if( null != m_ItemStopEff )
        return;

      if( m_UnitControl == null )
        return;

      Global.EffectMgr.CreateEffect( 84, m_UnitControl.AttachTransform, ( CEffect eff ) => {
        if( eff == null ) {
          return;
        }

        if( m_UnitControl == null ) {
          eff.EffectEnd( false );
          return;
        }

        m_ItemStopEff = eff;
        Vector3 vLocalPos = m_ItemStopEff.transform.localPosition;
        vLocalPos.y = ( ( float )m_UnitControl.ModelHeight ) + 0.25f;
        m_ItemStopEff.transform.localPosition = vLocalPos;
        m_ItemStopEff.transform.localScale = new Vector3( 2.5f, 2.5f, 2.5f );
        m_ItemStopEff.Play();
      });
    }
    else {
      if( null != m_ItemStopEff ) {
        m_ItemStopEff.EffectEnd( false );
        m_ItemStopEff = null;
      }
    }
  }

  public override void UpdateAniAccordingToRestrictStun( bool stun ) {
    // ▶ Idle애니 재생. 
    if( stun == true ) {
      if( m_UnitControl != null && m_UnitControl.m_AniContorl != null ) {
        m_UnitControl.m_AniContorl.Play( ECommonAnimationID.Idle, WrapMode.Loop );
        m_UnitControl.m_AniContorl.SetAnimationSpeed( ECommonAnimationID.Idle.ToString(), 0 );
      }

      if( m_SkillAction != null ) {
        m_SkillAction.StopEffect();
      }
    }
    else{
      if ( m_UnitControl != null && m_UnitControl.m_AniContorl != null ){
        // Idle is restarted on unstun only if it is the current clip and the monster is not dead,
        // attacking or moving. Idle speed always goes back to 1.
        if ( m_UnitControl.m_AniContorl.PlayAnimationID == ( uint )ECommonAnimationID.Idle && ObjectState.IsDie == false && ObjectState.IsAttack == false && ObjectState.IsMove == false ){
          m_UnitControl.m_AniContorl.Play( ECommonAnimationID.Idle, WrapMode.Loop );
        }
        m_UnitControl.m_AniContorl.SetAnimationSpeed( ECommonAnimationID.Idle.ToString(), 1.0f );
      }
    }
  }
}
