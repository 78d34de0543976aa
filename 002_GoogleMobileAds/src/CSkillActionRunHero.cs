/*
 * Runs the hero's skills. ExecuteSkill stores the definition and link id, then either fires the
 * skill at once or sets IsAttackFollow so that OnUpdate chases the target each frame until
 * ExecuteSkillTarget reports Execute. Execute plays the action. Cooldown, delay and link-skill
 * updates happen only when SendUseSkill sends the request. During auto hunting a chase stops after
 * three seconds. m_Target, m_CurrentSkillDef and the follow timers are shared between these steps.
 */
using UnityEngine;

public class CSkillActionRunHero : CSkillActionRun
{
	/// <summary>
	/// Time the current chase began; OnUpdate compares against it for the 3-second auto-hunting
	/// timeout, and it is reset to 0 when the chase ends.
	/// </summary>
	float	m_FollowStartTime	= 0.0f;

	public CSkillActionRunHero( CBaseObject BaseObject )
	{
		m_Caster	= BaseObject;
	}

    override public void OnUpdate()
	{
		if( null == m_Caster )
			return;

		if( m_Caster.ObjectState.IsAttackFollow == true )
		{
			float currentTime = Time.time;
			
			// The rest of this frame still runs; with m_Target now null, FollowTarget returns
			// false.
			if( m_Target != m_Caster.GetTarget() )		// 타겟이 바뀌면 초기화
			{
				m_Caster.ObjectState.IsAttackFollow	= false;
				m_Caster.MoveStop();
				
				m_Target	= null;
			}
			
			if( m_Caster.ObjectState.IsAutoHunting == true )
			{
				// Example: a chase started at 10.0 s is abandoned on the first frame after 13.0 s,
				// and the target is cleared too.
				if( ( m_FollowStartTime + 3.0f ) < currentTime )
				{
					m_Caster.ObjectState.IsAttackFollow	= false;
					m_Caster.MoveStop();
					m_Caster.SetTarget( null );
					
					m_Target	= null;
					
					m_FollowStartTime	= 0.0f;
				}
				
				if( Global.HERO.AutoManager.GetUserSelectSkill() != m_CurrentSkillDef.Value.Id )
				{
					Global.HERO.AutoManager.SelectSkillProcess();
				}
			}
			
			// Path requests are throttled to one every 0.25 s and skipped while AutoManager is
			// attacking. A false result ends the frame. A true result means the hero is already in
			// range, so the skill may fire in this same frame.
			if( ( currentTime - m_FollowTime ) > 0.25f )
			{
				if( Global.HERO.AutoManager.IsAttack() == false )
				{
					m_FollowTime	= currentTime;
					
					if( FollowTarget() == false )
						return;
				}
			}
			
			if( ExecuteSkillTarget( m_CurrentSkillDef ) == ESKILL_TARGET_ACT_TYPE.Execute )
			{
				Execute();
				
				m_Caster.ObjectState.IsAttackFollow	= false;
				m_FollowStartTime	= 0.0f;
			}
		}
	}

    /// <summary>
    /// Clears any earlier chase first, so a new skill always replaces it. Returns true if the skill
    /// ran or a chase began, and false otherwise.
    /// </summary>
    override public bool ExecuteSkill( SSkillDEF? SkillDef, ushort LinkId )
	{
		if( null == m_Caster )
		{
			Debug.LogWarning( "Check" );
			return false;
		}
		
		m_Caster.ObjectState.IsAttackFollow	= false;
		
		m_CurrentSkillDef	= SkillDef;
		m_CurrentLinkId		= LinkId;

		ESKILL_TARGET_ACT_TYPE	teskillTargetActType	= ExecuteSkillTarget( m_CurrentSkillDef );
		if( teskillTargetActType == ESKILL_TARGET_ACT_TYPE.Execute )
		{
			return Execute();
		}
		else if( teskillTargetActType == ESKILL_TARGET_ACT_TYPE.Follow )
		{
			m_Caster.ObjectState.IsAttackFollow	= true;

			m_FollowStartTime	= Time.time;
			
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Returns true whenever the action plays, even if the request was not sent and no cooldown was
	/// applied.
	/// </summary>
	private bool Execute()
	{
		if( null == m_Caster )
		{
			Debug.LogWarning( "Check" );
			return false;
		}

		if( IsAction( m_CurrentSkillDef.Value.ActionId ) == false )
		{
			CreateAction( m_CurrentSkillDef.Value.ActionId );
		}

		if( m_Caster.Unit != null && m_Caster.IsMove() == true)
		{
			m_Caster.Unit.MoveStop();
		}
		
		if( ExecuteAction( m_CurrentSkillDef.Value.ActionId, true ) == true )
		{
			if( true == SendUseSkill() )
			{
				HeroSkillCoolTime();
			
				UpdateHeroLinkSkill();
			}
				
			m_Target	= null;
				
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Returns true only when the caster is already in range. A false result covers both a new move
	/// order and the case where no move is needed. Range = skill Distance + 0.9 × caster radius +
	/// target radius − height gap. For example, 2 + 0.45 + 1 − 0.3 = 3.15.
	/// </summary>
	private bool FollowTarget()
	{
		if( null == m_Target || null == m_Caster )
			return false;
		
		if( null == m_Target.Unit || null == m_Caster.Unit )
			return false;

		Vector3	CasterPosition	= m_Caster.Unit.UnitTransform.position;

		Vector3	TargetPosition	= m_Target.Unit.UnitTransform.position;

		float distance = m_CurrentSkillDef.Value.Distance + m_Caster.ObjectRadius() * 0.9f + m_Target.ObjectRadius();
		distance -= System.Math.Abs(TargetPosition[1] - CasterPosition[1]);

		Navigation.SCircle2 circle = new Navigation.SCircle2(TargetPosition[0], TargetPosition[2], distance);
		if (circle.PointIn(CasterPosition, Navigation.CPathFinder._MOVEMENT_THRESHOLD))
		{
			m_Caster.MoveStop();
			m_Caster.SetRandPos();
			return true;
		}

		// The current path already ends inside the range, so no new move is issued.
		if (circle.PointIn(m_Caster.Unit.GetPathFinderMovePos(), Navigation.CPathFinder._MOVEMENT_THRESHOLD))
			return false;

		// The circle shrinks by how far the target can move in one 0.25 s follow step. Example:
		// speed 4 gives 1, so 3.15 becomes 2.15. It is left unchanged if it would become too
		// small.
		float targetRadius = m_Target.ObjectInfo.m_MoveSpeed * 0.25f;
		if (distance > targetRadius)
		{
			distance -= targetRadius;
			circle.SetRadius(distance);
		}
		
		Vector2	castPos;
		castPos.x = CasterPosition[0];
		castPos.y = CasterPosition[2];

		castPos = m_Caster.GetRandPos(castPos);

		Vector3 tempCasterPosition = CasterPosition;
		tempCasterPosition.x = castPos.x;
		tempCasterPosition.z = castPos.y;

		// If the random spot lies farther from the target than the caster does, the circle shrinks
		// by the difference.
		float currDist = Vector3.Distance(CasterPosition, TargetPosition);
		float realDist = Vector3.Distance(tempCasterPosition, TargetPosition);
		if (realDist > currDist)
		{
			circle.SetRadius(distance - (realDist - currDist));
		}

		// When Intersection succeeds, the x/z it writes into castPos becomes the destination,
		// keeping the target's height.
		if ( circle.Intersection(castPos, Navigation.CPathFinder._MOVEMENT_THRESHOLD, ref castPos) == true)
		{
			TargetPosition[0]	= castPos[0];
			TargetPosition[2]	= castPos[1];
		}

		if( null != m_Caster.Unit )
		{
			// If the computed point cannot be reached, the move falls back to the target's own
			// position.
			if( false == m_Caster.MoveToPosition( TargetPosition, null ) )
			{
				TargetPosition	= m_Target.Unit.UnitTransform.position;

				m_Caster.MoveToPosition( TargetPosition, null );
			}
		}
		
		return false;
	}
	
	private bool SendUseSkill()
	{
		if( null == m_Caster )
		{
			Debug.LogWarning( "Check" );
			return false;
		}
		
		if( m_Caster.GetObjectType() != EOBJECT_TYPE.EOT_HERO )
			return false;

		ushort			SkillId		= m_CurrentSkillDef.Value.Id;

		uint			TargetId	= m_Target.GetId();

		byte			TargetType	= ( byte )m_Target.GetObjectType();

		// Player targets are reported with the AI-player type.
		if( EOBJECT_TYPE.EOT_PLAYER == ( EOBJECT_TYPE )TargetType )
		{
			TargetType	= ( byte )EOBJECT_TYPE.EOT_AI_PLAYER;
		}
		
		CSkill			heroSkill	= Global.SkillMgr.GetHeroSkillLearnList( SkillId );
		if( null == heroSkill )
			return false;
		
		if( false == Global.SkillMgr.CheckHeroSkillCoolTime( heroSkill ) )
			return false;

		Global.NetworkMgr.ReqUseSkill( SkillId, TargetId, TargetType );
		
		return true;
	}
	
	/// <summary>
	/// AttackSpeedRate acts as a percentage cut. Example: cooldown 1000 at rate 20 gives 1000 − 200
	/// = 800, truncated to a whole uint. Delay and casting are divided by AttackSpeed, but only the
	/// delay also gets the percentage cut.
	/// </summary>
	private void HeroSkillCoolTime()
	{
		if( null == m_Caster )
		{
			Debug.LogWarning( "Check" );
			return;
		}
		
		if( m_Caster.GetObjectType() != EOBJECT_TYPE.EOT_HERO )
			return;
		
		CSkill	heroSkill	= Global.SkillMgr.GetHeroSkillLearnList( m_CurrentSkillDef.Value.Id );
		if( null != heroSkill )
		{
			float	AttackSpeedRate		= Global.HERO.ObjectStatusEx.GetStatus( ESTATUS_TYPE.EST_ATTACK_SPEED );
			
			// ------------------------- CoolTime
			if( 0 != heroSkill.m_SkillDef.Value.CoolTime )
			{
				uint	coolTime	= heroSkill.m_SkillDef.Value.CoolTime;
				if( AttackSpeedRate > 0.0f )
					coolTime	-= ( uint )( ( float )coolTime * AttackSpeedRate / 100.0f );
				
				Global.SkillMgr.SetHeroSkillCoolTime( heroSkill, coolTime );
			}
			
			// ------------------------- DelayTime
			float	delayTime	= ( float )heroSkill.m_SkillDef.Value.DelayTime / m_Caster.AttackSpeed();
			if( AttackSpeedRate > 0.0f )
				delayTime	-= delayTime * AttackSpeedRate / 100.0f;
			
			float	castingTime	= ( float )heroSkill.m_SkillDef.Value.CastingTime / m_Caster.AttackSpeed();
			
			Global.HERO.SetSkillDelay( delayTime, castingTime );
			
			// ------------------------- Child
			if( delayTime <= 0.0f )
			{
				SSkillDEF?	skillDef	= IGlobal.DataMgr.GetSkillDef( heroSkill.m_SkillDef.Value.ChildSkillId );
				if( skillDef.HasValue == true )
				{
					delayTime	= ( float )skillDef.Value.DelayTime / m_Caster.AttackSpeed();
					if( AttackSpeedRate > 0.0f )
						delayTime	-= delayTime * AttackSpeedRate / 100.0f;
					
					castingTime	= ( float )skillDef.Value.CastingTime / m_Caster.AttackSpeed();
					
					Global.HERO.SetSkillDelay( delayTime, castingTime );
				}
			}
			
			// Clears the auto-select for this skill and for its parent, if it has one.
			Global.HERO.AutoManager.ResetSelectSkill( heroSkill.m_SkillDef.Value.Id );
			
			if( heroSkill.m_ParentSkill != null )
			{
				Global.HERO.AutoManager.ResetSelectSkill( heroSkill.m_ParentSkill.m_SkillDef.Value.Id );
			}
		}
	}
	
	private void UpdateHeroLinkSkill()
	{
		if( null == m_Caster )
		{
			Debug.LogWarning( "Check" );
			return;
		}
		
		if( m_Caster.GetObjectType() != EOBJECT_TYPE.EOT_HERO )
			return;
		
		// A link id of 0 is never forwarded.
		if( m_CurrentLinkId > 0 )
		{
			Global.SkillMgr.UpdateHeroLinkSkill( m_CurrentLinkId );
		}
	}
}
