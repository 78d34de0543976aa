/*
 * An NPC object built on CBaseObject. After Init records identity, CreateModelComplete sets up the
 * name, shadow, job icon and facing, starts the idle animation, and shows a quest marker. Two
 * marker slots hold the effects: slot 0 for quest-receive and slot 1 for reward-receive.
 * SetQuestObject hides both, asks QuestMgr for this NPC's state, then shows the matching slot,
 * creating its effect asynchronously on first use. ModelDestroy ends the markers.
 */
using System;
using UnityEngine;

public class CNpc : CBaseObject
{
  public SNpcDEF? m_NpcDef;

  public CNpc()
  {
  }

  /// <summary>
  /// bCreate marks that creation was requested, so the effect is requested only once. bShow is the
  /// wanted visibility, applied when the effect exists.
  /// </summary>
  struct QuestStateObject
  {
    public bool bCreate;
    public bool bShow;
    public CEffect Effect;
  };

  /// <summary>
  /// Slot 0 is ENPCQUEST_QUESTRECV and slot 1 is ENPCQUEST_REWARDRECV.
  /// </summary>
  QuestStateObject[] m_QuestStateObject = new QuestStateObject[2];

  public override void Init(ref CreateModelData ModelData)
  {
    ModelData.m_BaseObject = this;
    m_ObjectIdentity.m_Id = ModelData.m_Id;
    m_ObjectIdentity.m_Name = ModelData.m_Name; 
    m_ObjectIdentity.m_Type = EOBJECT_TYPE.NPC;
  }

  public override void ModelDestroy()
  {
    Global.InfluenceMgr.ClearInfluence(this);

    // Ends each marker effect and marks its slot as created. A later SetQuestObject then skips
    // CreateQuestEff for both slots.
    for( int i = 0; i < m_QuestStateObject.Length; ++i ) {
      if( m_QuestStateObject[i].Effect != null ) {
        m_QuestStateObject[i].Effect.EffectEnd( false );
        m_QuestStateObject[i].Effect = null;
      }

      m_QuestStateObject[i].bCreate = true;
    }
  }

  public override void CreateModelComplete()
  {
    SetNameEnable( true );
    SetName( m_ObjectIdentity.m_Name );

    Unit.SetShadow(true);

    // Without a definition, only the name and shadow are set up.
    if( m_NpcDef == null ) {
      Debug.LogWarning( "m_NpcDef == null" );
      return;
    }

    UpdateObjectInfo();

    if( m_NpcDef.Value.JobIconId > 0 )
      Unit.NameCard.SetIcon( m_NpcDef.Value.JobIconId, true, new Vector2( 64, 64 ) );

    Unit.LookAt( m_NpcDef.Value.LookAt );

    InitAni();

    SetQuestObject();
  }

  /// <summary>
  /// Models with fewer than 4 clips loop plain Idle. Otherwise, end events are registered for Idle1
  /// to Idle4, and the clip that EAnimationType.Idle maps to is played with IdleEndEvent as its end
  /// handler.
  /// </summary>
  void InitAni() {
    if( Unit != null ) {
      if( Unit.m_AniContorl != null && Unit.m_AniContorl.m_Animation != null && Unit.m_AniContorl.m_Animation.GetClipCount() < 4 )
      {
        Unit.m_AniContorl.Play( ECommonAnimationID.Idle, WrapMode.Loop );
        return;
      }

      for( uint i = ( uint )ECommonAnimationID.Idle1; i <= ( uint )ECommonAnimationID.Idle4; ++i ) {
        Unit.m_AniContorl.AddEndEvent( ( ( ECommonAnimationID )i ).ToString(), i );
      }

      ECommonAnimationID ID = Unit.m_AniContorl[ EAnimationType.Idle ];
      Unit.m_AniContorl.Play( ID, WrapMode.Loop );
      Unit.m_AniContorl.SetAniEndEvent( ( uint )ID, IdleEndEvent, null );
    }
  }

  /// <summary>
  /// When an idle clip ends, the Idle mapping is looked up again and played, and the handler is
  /// re-registered for the clip that ended, so idle playback continues.
  /// </summary>
  void IdleEndEvent( uint AniID, string AniName, EAniEventType AniEventType ) {
    Unit.m_AniContorl.Play( Unit.m_AniContorl[ EAnimationType.Idle ], WrapMode.Loop );
    Unit.m_AniContorl.SetAniEndEvent( AniID, IdleEndEvent, null );
  }

  public override float ObjectRadius()
  {
    return m_NpcDef.Value.Size;
  }

  public override bool IsLevel()
  {
    return false;
  }

  public void SetQuestObject() {

    // Both markers are hidden first so that at most the current state's marker shows. On NONE both
    // stay hidden.
    for ( int i = 0; i < m_QuestStateObject.Length; ++i ) {
      m_QuestStateObject[i].bShow = false;
      if( m_QuestStateObject[i].Effect != null )
        m_QuestStateObject[i].Effect.gameObject.SetActive( false );
    }

    ushort QuestID = 0;
    ENPCQUEST_STATE ENpcState = Global.QuestMgr.NpcQuestState( ObjectInfo.m_Race, ref QuestID );
    switch( ENpcState ) {
    case ENPCQUEST_STATE.NONE:
      return;
    case ENPCQUEST_STATE.ENPCQUEST_QUESTRECV:
      {
        m_QuestStateObject[0].bShow = true;

        // If creation was already requested, visibility is applied directly. ShowQuestObject skips
        // a null effect, and for an effect still loading the creation callback applies bShow when
        // it arrives.
        if( m_QuestStateObject[0].bCreate == true )
          ShowQuestObject( ENpcState );
        else
          CreateQuestEff( ENpcState, () => {
            ShowQuestObject( ENpcState );
          });
      }
      break;
    case ENPCQUEST_STATE.ENPCQUEST_REWARDRECV:
      {
        m_QuestStateObject[1].bShow = true;
        if( m_QuestStateObject[1].bCreate == true )
          ShowQuestObject( ENpcState );
        else
          CreateQuestEff( ENpcState, () => {
            ShowQuestObject( ENpcState );
          });
      }
      break;
    default:
      Debug.LogError( "Out of Range npc q state" ); 
      break;
    }
  }

  /// <summary>
  /// Applies the slot's bShow to its effect, if the effect exists.
  /// </summary>
  void ShowQuestObject( ENPCQUEST_STATE ENpcState ) {
    switch( ENpcState ) {
    case ENPCQUEST_STATE.NONE:
      return;
    case ENPCQUEST_STATE.ENPCQUEST_QUESTRECV:
      {
        if( m_QuestStateObject[0].Effect != null )
          m_QuestStateObject[0].Effect.gameObject.SetActive( m_QuestStateObject[0].bShow );
      }
      break;
    case ENPCQUEST_STATE.ENPCQUEST_REWARDRECV:
      {
        if( m_QuestStateObject[1].Effect != null )
          m_QuestStateObject[1].Effect.gameObject.SetActive( m_QuestStateObject[1].bShow );
      }
      break;
    default:
      Debug.LogError( "Out of Range" );
      break;
    }
  }

  /// <summary>
  /// EndCallback runs on every path: no unit control, a null effect, a unit lost while loading, or
  /// success. bCreate is set before the asynchronous request, so repeat calls do not request twice.
  /// </summary>
  void CreateQuestEff( ENPCQUEST_STATE ENpcState, Action EndCallback ) {
    if( m_UnitControl == null ) {
      if( EndCallback != null )
        EndCallback();
      return;
    }

    switch( ENpcState ) {
    case ENPCQUEST_STATE.ENPCQUEST_QUESTRECV:
      {
        m_QuestStateObject[0].bCreate = true;

        Global.EffectMgr.CreateEffect( 72, m_UnitControl.m_ModelTransform.position, ( CEffect eff ) => {
          if( eff == null ) {
            if( EndCallback != null )
              EndCallback();
            return;
          }

          if( m_UnitControl == null ) {
            eff.EffectEnd( false );
            if( EndCallback != null )
              EndCallback();
            return;
          }

          // The effect is parented to the unit, and its local height is divided by the unit's x
          // scale, e.g. ModelHeight 2 at scale 2 gives y 1 + 1 = 2. It plays while inactive, and
          // the callback then sets its visibility.
          eff.gameObject.transform.parent = m_UnitControl.UnitTransform;
          Vector3 vPos = Vector3.zero;
          float fUnitScaleX = m_UnitControl.transform.localScale.x;
          vPos.y = ( ( float )m_UnitControl.ModelHeight / fUnitScaleX ) + 1;
          eff.transform.localPosition = vPos;
          eff.gameObject.SetActive( false );

          m_QuestStateObject[0].Effect = eff;
          eff.Play();

          if( EndCallback != null )
            EndCallback();
        });
      }
      break;
    case ENPCQUEST_STATE.ENPCQUEST_REWARDRECV:
      {
        // Same steps as the slot 0 case, for slot 1.
        m_QuestStateObject[1].bCreate = true;

        Global.EffectMgr.CreateEffect( 73, m_UnitControl.m_ModelTransform.position, ( CEffect eff ) => {
          if( eff == null ) {
            if( EndCallback != null )
              EndCallback();
            return;
          }

          if( m_UnitControl == null ) {
            eff.EffectEnd( false );
            if( EndCallback != null )
              EndCallback();
            return;
          }

          eff.gameObject.transform.parent = m_UnitControl.UnitTransform;
          Vector3 vPos = Vector3.zero;
          float fUnitScaleX = m_UnitControl.transform.localScale.x;
          vPos.y = ( ( float )m_UnitControl.ModelHeight / fUnitScaleX ) + 1;
          eff.transform.localPosition = vPos;
          eff.gameObject.SetActive( false );

          m_QuestStateObject[1].Effect = eff;
          eff.Play();

          if( EndCallback != null )
            EndCallback();
        });
      }
      break;
    }
  }
}
