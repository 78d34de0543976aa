/*
 * Keeps the hero's learned skills and their cooldowns, works out which skill group step can be
 * learned next, checks and launches skills, picks targets and applies server skill, HP, MP and
 * damage messages to game objects. Learned skills sit in one dictionary keyed by skill id. Steps
 * of a link chain are added next to their root skill and point to it as parent, so cooldowns are
 * set and checked on both. A hero skill press goes through ExecuteSkill, then ExecuteSkill_Hero,
 * which swaps in the current chain step, then CheckHeroSkill, which ends in CheckSkillTarget.
 * CheckSkillTarget may call NextTargetSearch, which runs a physics sphere overlap, sorts the hits
 * by distance and steps through them with the caster's target index. A single StringBuilder is
 * shared by every floating-text method.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;


/// <summary>
/// Hero checks read Global.HERO directly, and several of them dereference it without a null test,
/// so those paths need a loaded hero.
/// </summary>
public class CSkillManager
{
	/// <summary>
	/// The caster that CompareCollider measures distances from. A Comparison delegate takes no
	/// extra argument, so TargetSearch_Layer sets this field around its Array.Sort call.
	/// </summary>
	private CBaseObject m_CompareTarget = null;
	/// <summary>
	/// Learned skills by id. Root entries have a null m_ParentSkill, and link-chain entries point
	/// at their root. IsHeroSkillLearnList counts only roots, while GetHeroSkillLearnList returns
	/// either kind.
	/// </summary>
	private Dictionary<UInt16, CSkill> m_HeroSkillLearnList = new Dictionary<UInt16, CSkill>();
	/// <summary>
	/// For each link id, the index into the data manager's link list of the chain step to cast
	/// next. A missing key is read as index 0.
	/// </summary>
	private Dictionary<UInt16, UInt16> m_HeroLinkSkillList = new Dictionary<ushort, ushort>();
	// 적을 검출할 대상 타입
	private EOBJECT_TYPE[] m_EnemyType = new EOBJECT_TYPE[2];
	/// <summary>
	/// Every floating-text method clears this before appending, so text from one call never carries
	/// into the next.
	/// </summary>
	private StringBuilder m_StringBuilder = new StringBuilder();
	/// <summary>
	/// World-space radius of the sphere overlap used by target searches.
	/// </summary>
	private float m_Radius = 24.0f;
	/// <summary>
	/// When true, NextTargetSearch sorts units and monsters together in one pass. When false, it
	/// searches units first and monsters afterwards.
	/// </summary>
	private bool m_bSearchDistance = true;
	//-------------------------------------------------------------------------------------------------------
	public bool SearchDistance
	{
		get
		{
			return m_bSearchDistance;
		}
		set
		{
			m_bSearchDistance = value;
		}
	}
	//-------------------------------------------------------------------------------------------------------
	
	public void Init()
	{
		// Empties the learned list and the chain progress. AddHeroSkillLearnList refuses ids that
		// are already present, so rebuilding the list needs this call first.
		m_HeroSkillLearnList.Clear();
		m_HeroLinkSkillList.Clear();
        m_EnemyType[0] = EOBJECT_TYPE.OT_UNIT;
		m_EnemyType[1] = EOBJECT_TYPE.OT_MONSTER;
	}

	//-------------------------------------------------------------------------------------------------------
	public bool AddHeroSkillLearnList( UInt16 SkillId, UInt32 SkillCoolTime )
	{
		// A duplicate id and an unknown skill both return false, and the list stays unchanged in
		// both cases.
		if( m_HeroSkillLearnList.ContainsKey(SkillId) == true )
			return false;

		SSkillDEF? SkillDef = IGlobal.DataMgr.GetSkillDef( SkillId );
		if( SkillDef.HasValue == false )
			return false;

		// The root entry has no parent, so CheckHeroSkillCoolTime reads only its own m_CoolTime.
		CSkill SkillLearn = new CSkill();
		SkillLearn.m_SkillId	= SkillDef.Value.Id;
		SkillLearn.m_SkillDef	= SkillDef;
		SkillLearn.m_ParentSkill = null;
		m_HeroSkillLearnList.Add( SkillId, SkillLearn );
		
		// A non-zero LinkId pulls each step of the chain into the list. This lets
		// GetHeroSkillLearnList find the step that ExecuteSkill_Hero swaps in.
		if( SkillDef.Value.LinkId > 0 )
		{
			List<SLinkSkill> LinkSkillList = IGlobal.DataMgr.GetLinkSkillList( SkillDef.Value.LinkId );
			
			// The null test sits in the loop condition, so a missing list simply skips the loop.
			for( int i=0; LinkSkillList != null && i<LinkSkillList.Count; ++i )
			{
				SkillDef = IGlobal.DataMgr.GetSkillDef( LinkSkillList[i].SkillId );
				if( SkillDef.HasValue == true )
				{
					// A step already in the list keeps its existing entry and parent, for example
					// one that was learned as a root of its own.
					if( m_HeroSkillLearnList.ContainsKey(SkillDef.Value.Id) == false )
					{
						CSkill NewSkillLearn = new CSkill();
						NewSkillLearn.m_SkillId = SkillDef.Value.Id;
						NewSkillLearn.m_SkillDef = SkillDef;
						NewSkillLearn.m_ParentSkill = SkillLearn;		// 링크 스킬은 부모의 쿨타임을 참조함.
						m_HeroSkillLearnList.Add( NewSkillLearn.m_SkillId, NewSkillLearn );
					}
				}
			}
		}

		// Only the root gets the cooldown here. Chain entries keep whatever a new CSkill holds,
		// but they still wait on the root through the parent check.
		SetHeroSkillCoolTime( SkillLearn, SkillCoolTime );

		return true;
	}

	//-------------------------------------------------------------------------------------------------------
	public void SetHeroSkillCoolTime( CSkill SkillLearn
									, UInt32 SkillCoolTime )
	{
		// The icon gets the value divided by 1000, so 2500 becomes 2.5. m_CoolTime adds the raw
		// value to SystemTime, which makes it an absolute end time in SystemTime's units.
		float fSkillCoolTime = (float)(SkillCoolTime) / 1000.0f;
		SkillLearn.m_CoolTime = CSyncTimer.g_Instance.SystemTime + SkillCoolTime;

		// 현재 스킬 쿨타임
		if( SkillLearn.m_Icon != null )
		{
			SkillLearn.m_Icon.SetCoolTime( fSkillCoolTime, true );
		}

		// Casting a chain step restarts its root's cooldown too. Every step of that chain checks
		// the root through its parent, so the whole chain cools down together.
		if( SkillLearn.m_ParentSkill != null )
		{
			SkillLearn.m_ParentSkill.m_CoolTime = CSyncTimer.g_Instance.SystemTime + SkillCoolTime;
			if( SkillLearn.m_ParentSkill.m_Icon != null )
			{
				SkillLearn.m_ParentSkill.m_Icon.SetCoolTime( fSkillCoolTime, true );
			}
		}
	}

	//-------------------------------------------------------------------------------------------------------
	public void SynSkillCoolTime( UInt32 SkillCoolTime )
	{
		// 모든 스킬 쿨타임 적용
		foreach( KeyValuePair<UInt16, CSkill>  idPair in m_HeroSkillLearnList )
		{
			// Applies the same duration to each learned entry. Chain entries push it onto their
			// root again, which just writes the same end time.
			SSkillDEF? SkillDef = idPair.Value.m_SkillDef;
			if( SkillDef.HasValue == true )
			{
				SetHeroSkillCoolTime( idPair.Value, SkillCoolTime );
			}
		}
	}

	//-------------------------------------------------------------------------------------------------------
	public bool CheckHeroSkillCoolTime( CSkill SkillLearn )
	{
		// The do/while(false) lets either break drop through to return false. A skill is ready
		// only when its own end time, and its parent's end time if it has a parent, are strictly
		// earlier than now. At an equal time it is still cooling.
		do
		{
			if( SkillLearn.m_CoolTime >= CSyncTimer.g_Instance.SystemTime )
				break;

			if( SkillLearn.m_ParentSkill != null && SkillLearn.m_ParentSkill.m_CoolTime >= CSyncTimer.g_Instance.SystemTime )
				break;

			return true;

		}
		while(false);

		return false;
	}

	//-------------------------------------------------------------------------------------------------------
	public void DeleteHeroSkillLearnList( UInt16 SkillId )
	{
		// Unknown ids are ignored.
		if( m_HeroSkillLearnList.ContainsKey(SkillId) == false )
			return;

        CSkill Skill = m_HeroSkillLearnList[SkillId];
		// Removes every step of the skill's link chain along with the skill, including steps that
		// also exist as roots. The Value access relies on each stored entry having a definition,
		// which AddHeroSkillLearnList requires before it adds anything.
		if( Skill.m_SkillDef.Value.LinkId > 0 )
		{
			List<SLinkSkill> LinkSkillList = IGlobal.DataMgr.GetLinkSkillList( Skill.m_SkillDef.Value.LinkId );
			for( int i=0; LinkSkillList != null && i<LinkSkillList.Count; ++i )
			{
				if( m_HeroSkillLearnList.ContainsKey(LinkSkillList[i].SkillId) == true )
				{
					m_HeroSkillLearnList.Remove(LinkSkillList[i].SkillId);
				}
			}
		}

		m_HeroSkillLearnList.Remove( SkillId );
	}

	//-------------------------------------------------------------------------------------------------------
	public bool IsHeroSkillLearnList( UInt16 SkillId )
	{
		if( m_HeroSkillLearnList.ContainsKey(SkillId) == true )
		{
			CSkill Skill = m_HeroSkillLearnList[SkillId];
			// Chain entries, which have a non-null parent, do not count as learned here.
			// GetSkillLearnList builds group progress only from roots because of this.
			if( Skill.m_ParentSkill == null )
			{
				return true;
			}
		}

		return false;
	}

	//-------------------------------------------------------------------------------------------------------
	public CSkill GetHeroSkillLearnList( UInt16 SkillId )
	{
		// Returns the stored entry, root or chain step, or null when the id is absent.
		if( m_HeroSkillLearnList.ContainsKey(SkillId) == true )
		{
			return m_HeroSkillLearnList[SkillId];
		}

		return null;
	}
	//-------------------------------------------------------------------------------------------------------
	public void UpdateSkillNoticeAlarm( bool bShowNoticePopup=false )
	{
		// Does nothing while the learn window is active or the alarm is already raised, so
		// repeated calls never stack alarms.
		CSkilllearnWindow SkilllearnWindow = Global.WindowMgr.GetActiveWindow<CSkilllearnWindow>( EWINDOW_ID.SkilllearnWindow );
		if( SkilllearnWindow != null )
		{
			if( SkilllearnWindow.IsActive() == true )
				return;
		}

		// 이미 노티스가 떠 있는 경우.
		if( Global.NoticeMgr.IsNoticeAlarm( ENoticeAlarmType.WINDOW, ENoticeAlarmSubType.WINDOW_SKILL_LEARN_EXIST ) == true )
			return;

		// 배울수 있는 스킬 리스트를 얻는다
		List<SSkillLearnList> LearnList;
		// LearnList comes back null when there is no hero, no character definition or class 0.
		GetSkillLearnList( out LearnList );
		if( null == LearnList )
			return;

		// 배울 수 있는 스킬을 하나 발견하면 루프 종료
		for( int i=0; i<LearnList.Count; ++i )
		{
			// A group not yet learned offers its first step, and a learned group offers the step
			// after its current one. A group at its last step offers nothing.
			SSkillLearnList? NextLearnList = null;

			switch( LearnList[i].m_LearnState )
			{
				case ESKILLLEARN_STATE.NOT_LEARN:
				{	NextLearnList = LearnList[i];		}
				break;

				case ESKILLLEARN_STATE.LEARN:
				{	NextLearnList = GetNextGroupStepData( LearnList[i].m_SkillGroupId, LearnList[i].m_SkilllGroupStep );	}
				break;

				case ESKILLLEARN_STATE.MAX_STEP:
				default:
				{	NextLearnList = null;	}
				break;
			}

			if( NextLearnList != null )
			{
				// The next step needs learn data, and the hero must cover its skill points, money
				// and level. Each check uses <=, so a cost of 3 points, 500 money and level 10
				// passes with exactly 3 points, 500 money and level 10.
				if( NextLearnList.Value.m_SkillLean != null )
				{
					if( NextLearnList.Value.m_SkillLean.Value.SkillPoint <= Global.HERO.Money.GetCurrency( EPOINT_TYPE.SKILL_POINT )
						&& NextLearnList.Value.m_SkillLean.Value.Money <= Global.HERO.Money.GetCurrency( EPOINT_TYPE.MONEY )
						&& NextLearnList.Value.m_SkillLean.Value.Lev <= Global.HERO.ObjectInfo.m_Lev )
					{
						// Only the first affordable group raises the alarm. The popup is shown
						// only when requested and only for a group never learned, with that
						// group's first step's name and icon, so upgrades never get a popup.
						Global.NoticeMgr.AddNoticeAlarm( ENoticeAlarmType.WINDOW, ENoticeAlarmSubType.WINDOW_SKILL_LEARN_EXIST, IGlobal.DataMgr.GetInterFaceText( 1302 ) );

						if( bShowNoticePopup == true )
						{
							if( LearnList[i].m_LearnState == ESKILLLEARN_STATE.NOT_LEARN )
							{
								Global.NoticePopupMgr.AddSystemNoticePopup( IGlobal.DataMgr.GetNameText(LearnList[i].m_SkillDef.Value.NameId)
																			, ESYSTEMNOTICE_UI_TYPE.SKILL
																			, LearnList[i].m_SkillDef.Value.Id
																			, LearnList[i].m_SkillDef.Value.IconId
																			, 0
																			, 0.0f );
							}
						}

						break;
					}
				}
			}
		}
	}

	//-------------------------------------------------------------------------------------------------------
	public bool IsSkillLearnState()
	{
		// 배울수 있는 스킬 리스트를 얻는다
		List<SSkillLearnList> LearnList;
		GetSkillLearnList( out LearnList );
		if( null == LearnList )
			return false;
		// 배울 수 있는 스킬을 하나 발견하면 루프 종료
		for( int i=0; i<LearnList.Count; ++i )
		{
			SSkillLearnList? NextLearnList = null;
			
			// Runs the same scan as UpdateSkillNoticeAlarm but has no window, alarm or popup side
			// effects. It returns true at the first group whose next step is affordable.
			switch( LearnList[i].m_LearnState )
			{
				case ESKILLLEARN_STATE.NOT_LEARN:
				{	NextLearnList = LearnList[i];		}
				break;
				
				case ESKILLLEARN_STATE.LEARN:
				{	NextLearnList = GetNextGroupStepData( LearnList[i].m_SkillGroupId, LearnList[i].m_SkilllGroupStep );	}
				break;
				
				case ESKILLLEARN_STATE.MAX_STEP:
				default:
				{	NextLearnList = null;	}
				break;
			}
			
			if( NextLearnList != null )
			{
				if( NextLearnList.Value.m_SkillLean != null )
				{
					if( NextLearnList.Value.m_SkillLean.Value.SkillPoint <= Global.HERO.Money.GetCurrency( EPOINT_TYPE.SKILL_POINT )
					   && NextLearnList.Value.m_SkillLean.Value.Money <= Global.HERO.Money.GetCurrency( EPOINT_TYPE.MONEY )
					   && NextLearnList.Value.m_SkillLean.Value.Lev <= Global.HERO.ObjectInfo.m_Lev )
					{
						return true;
					}
				}
			}
		}
		return false;
	}
	//-------------------------------------------------------------------------------------------------------
	public UInt16 GetSkillLearnCnt()
	{
		// Adds the GroupStep of every entry, chain entries included, so the result is a sum of
		// step numbers rather than a count of entries. A root at step 3 and another at step 1 give
		// 4.
		UInt16 nSlkillCnt = 0;
		foreach( KeyValuePair<UInt16, CSkill>  idPair in m_HeroSkillLearnList )
		{
			SSkillDEF? SkillDef = idPair.Value.m_SkillDef;
			if( SkillDef.HasValue == true )
			{
				nSlkillCnt += idPair.Value.m_SkillDef.Value.GroupStep;
			}
		}
		return nSlkillCnt;
	}
	//-------------------------------------------------------------------------------------------------------
	public void GetSkillLearnList( out List<SSkillLearnList> LearnList )
	{
		// Each of the three early exits leaves LearnList null, and callers read that as nothing to
		// learn.
		if( Global.HERO == null )
		{
			LearnList = null;
			return;
		}

		SCharacterDEF? CharacterDef = Global.HERO.m_CharacterDef;
		if ( !CharacterDef.HasValue )
		{
			LearnList = null; 
			return;
		}

		if( Global.HERO.m_CharacterDef.Value.Class == 0 )
		{
			LearnList = null;
			return;
		}

		// From here on LearnList is non-null, and it stays empty when the class has no groups.
		LearnList = new List<SSkillLearnList>();
		List<UInt16> GroupList = null;
		IGlobal.DataMgr.FindSkillLearnGroupOfClass( Global.HERO.m_CharacterDef.Value.Class, out GroupList );
		if( GroupList == null)
		{
			return;
		}
        // Produces at most one entry per group of the hero's class, in the order the data manager
        // returns the groups.
        for( int i=0; i<GroupList.Count; ++i )
		{
			List<SSkillDEF?> GroupSkillList = IGlobal.DataMgr.GetGroupSkillDefList( GroupList[i] );
			bool bFind = false;
			// Treats the group list as sorted by step, with the last entry the highest. The first
			// learned root found marks the group's current step, and it is MAX_STEP when it is the
			// last entry.
			for( int j=0; GroupSkillList !=null && j<GroupSkillList.Count; ++j )
			{
				if( IsHeroSkillLearnList( GroupSkillList[j].Value.Id ) == true )
				{
					SSkillLearnList SkilllaernList;
					SkilllaernList.m_SkillGroupId = GroupSkillList[j].Value.GroupId;
					SkilllaernList.m_SkilllGroupStep = GroupSkillList[j].Value.GroupStep;
					SkilllaernList.m_SkillDef = GroupSkillList[j].Value;
					SkilllaernList.m_SkillLean = IGlobal.DataMgr.GetSkillLearnBySkillId(GroupSkillList[j].Value.Id);
					SkilllaernList.m_LearnState = (j == (GroupSkillList.Count-1)) ? ESKILLLEARN_STATE.MAX_STEP : ESKILLLEARN_STATE.LEARN;
					LearnList.Add( SkilllaernList );
					bFind = true;
					break;
				}           
			}

            // When no step is learned, the group is reported at its first listed step as
            // NOT_LEARN. An empty or missing group list adds no entry.
            if( bFind == false && GroupSkillList != null && GroupSkillList.Count > 0 )
			{
				SSkillLearnList SkilllaernList;
				SkilllaernList.m_SkillGroupId = GroupSkillList[0].Value.GroupId;
				SkilllaernList.m_SkilllGroupStep = GroupSkillList[0].Value.GroupStep;
				SkilllaernList.m_SkillDef = GroupSkillList[0].Value;
				SkilllaernList.m_SkillLean = IGlobal.DataMgr.GetSkillLearnBySkillId(GroupSkillList[0].Value.Id);
				SkilllaernList.m_LearnState = ESKILLLEARN_STATE.NOT_LEARN;
				LearnList.Add( SkilllaernList );
			}
		}
	}

	//-------------------------------------------------------------------------------------------------------
	public UInt16 GetMaxGroupStep( UInt16 GroupId )
	{
		// Takes the step of the last entry as the maximum, the same ordering GetSkillLearnList
		// relies on.
		List<SSkillDEF?> GroupSkillList = IGlobal.DataMgr.GetGroupSkillDefList( GroupId );
		return GroupSkillList[GroupSkillList.Count-1].Value.GroupStep;
	}

	//-------------------------------------------------------------------------------------------------------
	public UInt16 GetBeforeGroupStepSkillId( UInt16 GroupId, UInt16 GroupStep )
	{
		// Returns 0 when the group is missing or no entry has step GroupStep-1. GroupStep 3
		// returns the id at step 2. GroupStep is promoted to int, so 0 looks for step -1 and finds
		// nothing.
		List<SSkillDEF?> GroupSkillList = IGlobal.DataMgr.GetGroupSkillDefList( GroupId );
		if( GroupSkillList == null )
			return 0;

		for( int i=0; i<GroupSkillList.Count; ++i )
		{
			if( GroupStep-1 == GroupSkillList[i].Value.GroupStep )
			{
				return GroupSkillList[i].Value.Id;
			}
		}
		return 0;
	}

	//-------------------------------------------------------------------------------------------------------
	public SSkillLearnList? GetNextGroupStepData( UInt16 GroupId, UInt16 GroupStep )
	{
		// Searches for step GroupStep+1 and marks it MAX_STEP when it equals the last entry's
		// step. It returns null when no such step exists, and callers read that as nothing further
		// to learn.
		List<SSkillDEF?> GroupSkillList = IGlobal.DataMgr.GetGroupSkillDefList( GroupId );
		if( GroupSkillList != null )
		{
			for( int i=0; i<GroupSkillList.Count; ++i )
			{
				if( GroupStep+1 == GroupSkillList[i].Value.GroupStep )
				{
					SSkillLearnList SkillLearn;
					SkillLearn.m_SkillGroupId = GroupSkillList[i].Value.GroupId;
					SkillLearn.m_SkilllGroupStep = GroupSkillList[i].Value.GroupStep;
					SkillLearn.m_SkillDef = GroupSkillList[i].Value;
					SkillLearn.m_SkillLean = IGlobal.DataMgr.GetSkillLearnBySkillId(GroupSkillList[i].Value.Id);
					
					if( (GroupStep+1) == GroupSkillList[GroupSkillList.Count-1].Value.GroupStep )
					{
						SkillLearn.m_LearnState = ESKILLLEARN_STATE.MAX_STEP;
					}
					else
					{
						SkillLearn.m_LearnState = ESKILLLEARN_STATE.LEARN;
					}

					return SkillLearn;
				}
			}
		}
		return null;
	}
	//-------------------------------------------------------------------------------------------------------
	public bool ExecuteSkill( CBaseObject Caster
							, UInt16 SkillId )
	{
		if( Caster == null )
			return false;

		if( Caster.SkillAct == null )
			return false;

		// Resolves the definition once. Only the hero then goes through chain substitution,
		// weapon, MP, cooldown and target checks, while every other caster plays the skill
		// directly.
		SSkillDEF? SkillDef = IGlobal.DataMgr.GetSkillDef( SkillId );
		if( !SkillDef.HasValue )
			return false;

		if( Caster.GetObjectType() == EOBJECT_TYPE.OT_HERO )
		{
			return ExecuteSkill_Hero( Caster, SkillDef );
		}

		return ExecuteSkill( Caster, SkillDef );
	}

	//-------------------------------------------------------------------------------------------------------
	public bool ExecuteInvokeSkill( CBaseObject Caster
		, UInt16 SkillId )
	{
		if( Caster == null )
			return false;
		
		if( Caster.SkillAct == null )
			return false;
		
		SSkillDEF? SkillDef = IGlobal.DataMgr.GetSkillDef( SkillId );
		if( !SkillDef.HasValue )
			return false;
		
		// Skips all hero checks and chain substitution, and hands the definition straight to the
		// caster's skill actor with 0 as the link argument.
		return Caster.SkillAct.ExecuteInvokeSkill( SkillDef, 0 );
	}

	//-------------------------------------------------------------------------------------------------------
	protected bool ExecuteSkill( CBaseObject Caster
								, SSkillDEF? SkillDef )
	{
		if( Caster == null )
			return false;

		if( Caster.SkillAct == null )
			return false;

		if( SkillDef == null )
			return false;

		// A unit whose model is still loading reports success without casting. Nothing here
		// retries the cast.
		if( Caster.Unit != null )
		{
			if( Caster.Unit.LoadModelComplete == false )
				return true;
		}

		Caster.SkillAct.ExecuteSkill( SkillDef.Value, 0 );
		return true;
	}

	//-------------------------------------------------------------------------------------------------------
	protected bool ExecuteSkill_Hero( CBaseObject Caster, SSkillDEF? SkillDef )
	{
		if( Caster == null )
			return false;

		if( Caster.SkillAct == null )
			return false;
		
		if( SkillDef == null )
			return false;

		// When the pressed skill heads a link chain, the current chain step is cast instead. The
		// later checks use that step's id, and the original LinkId goes to the skill actor.
		UInt16 LinkId = SkillDef.Value.LinkId;
		if( LinkId > 0 )
		{
			SkillDef = GetHeroLinkSkill( LinkId );
			if( !SkillDef.HasValue )
				return false;
		}	

		if( CheckHeroSkill( Caster, SkillDef.Value.Id, SkillDef ) == false )
		{
			return false;
		}

		// The PVP input time is stamped only after every check has passed, just before the cast.
		if( Global.InDungeonMgr.Pvp.IsPvp )
			Global.InDungeonMgr.Pvp.PvpInputTime = Time.time;

		if( Caster.SkillAct.ExecuteSkill( SkillDef.Value, LinkId) == true )
		{
			return true;
		}

		return false;
	}

	//------------------------------------------------------------------------------------------------------
	public SSkillDEF? GetHeroLinkSkill( UInt16 LinkId )
	{
		// A chain with no stored index returns its first step.
		if( LinkId > 0 )
		{
			List<SLinkSkill> LinkSkillList = IGlobal.DataMgr.GetLinkSkillList( LinkId );
			if( LinkSkillList != null )
			{
				UInt16 LinkSkillIndex = 0;
				if( m_HeroLinkSkillList.ContainsKey(LinkId) == true )
				{
					LinkSkillIndex = m_HeroLinkSkillList[LinkId];
				}

				return IGlobal.DataMgr.GetSkillDef( LinkSkillList[LinkSkillIndex].SkillId );
			}
		}

		return null;
	}

	//------------------------------------------------------------------------------------------------------
	public void UpdateHeroLinkSkill( UInt16 LinkId )
	{
		if( LinkId > 0 )
		{
			List<SLinkSkill> LinkSkillList = IGlobal.DataMgr.GetLinkSkillList( LinkId );
			if( LinkSkillList != null )
			{
				// The first call for a link id only stores index 0, so reaching step 1 takes two
				// calls. After that each call advances and wraps at the list length, so three
				// steps go 0, 1, 2, 0.
				UInt16 LinkSkillIndex = 0;
				if( m_HeroLinkSkillList.ContainsKey(LinkId) == true )
				{
					LinkSkillIndex = m_HeroLinkSkillList[LinkId];	
					
					if( ++LinkSkillIndex >= LinkSkillList.Count )
					{
						LinkSkillIndex = 0;
					}
					
					m_HeroLinkSkillList[LinkId] = LinkSkillIndex;					
				}
				else
				{	
					m_HeroLinkSkillList.Add( LinkId, LinkSkillIndex );
				}

            }
		}
	}

	//------------------------------------------------------------------------------------------------------
	protected bool CheckHeroSkill(CBaseObject Caster, UInt16 SkillId, SSkillDEF? SkillDef )
	{
		if( Caster == null )
			return false;


		// The order matters. State, learned entry, weapon, MP and cooldown are checked first, and
		// CheckSkillTarget comes last because it can change the caster's target. Only the weapon
		// and MP failures show a popup.
		if( Global.HERO.CheckStateSkill(SkillId)== false)
		{
			// 스턴이나 사망상태에 미사일 공격시 충돌 발생.
			return false;
		}


		// The entry is looked up through Global.SkillMgr, and its cooldown, plus its root's
		// cooldown for a chain step, is what gets checked below.
		CSkill Skill = Global.SkillMgr.GetHeroSkillLearnList( SkillId );
		if( Skill == null )
		{
			return false;
		}

        if( Global.ItemMgr.IsEquipWeapon( (CBaseObject)Global.HERO, SkillDef.Value.Weapon ) == false )
        {
			Global.NoticeMgr.AddPopUpNotice( IGlobal.DataMgr.GetErrorText( (int)ERROR_CODE.NEED_MORE_WEAPON ) );
			return false;
		}

		// An MP cost of 0 skips the check. Otherwise the cost must not exceed current MP, so a
		// cost of 30 with 30 MP passes.
		if( SkillDef.Value.Mp > 0 )
		{
			if( SkillDef.Value.Mp > Global.HERO.ObjectStatus.m_MP )
			{
				Global.NoticeMgr.AddPopUpNotice( IGlobal.DataMgr.GetErrorText( (int)ERROR_CODE.NEED_MORE_MP ) );
				return false;
			}
		}

		if( CheckHeroSkillCoolTime( Skill ) == false )
		{
			return false;
		}

        if( CheckSkillTarget( Caster, SkillDef ) == false )
        {
            return false;
        }

		return true;
	}

	//------------------------------------------------------------------------------------------------------
	public bool CheckHeroSkillDistance( CBaseObject Caster, SSkillDEF? SkillDef )
	{
		if( SkillDef == null )
			return false;

		// Skills without the TARGETRANGE attribute always pass. Ranged skills need a living
		// target, and both objects need a model.
		if( (SkillDef.Value.Attrib & (int)ESKILL_ATTRIB.TARGETRANGE) == 0 )
		{
			return true;
		}

		CBaseObject Target = Caster.GetTarget();
		if( Target == null )
		{
			return false;
		}

		if( Target.ObjectState.IsDie == true )
		{
			return false;
		}

		if( Caster.Unit == null )
		{
			return false;
		}

		if( Target.Unit == null )
		{
			return false;
		}

		float Distance = Mathf.Abs( Vector3.Distance( Caster.Unit.UnitTransform.position, Target.Unit.UnitTransform.position ) );
		// Reach is the skill distance plus both object radii. At distance 10 with reach
		// 5+0.5+0.5=6, the caster would have 4 left to move, and the check fails if that exceeds
		// the pathfinder's movement threshold.
		float SkillDistance = SkillDef.Value.Distance + Caster.ObjectRadius() + Target.ObjectRadius();

		//스킬 사용 시전 시 움직여야 할 거리
		Distance -= SkillDistance;
		if( Distance > Navigation.CPathFinder._MOVEMENT_THRESHOLD )
		{
			return false;
		}

		return true;
	}

	//-------------------------------------------------------------------------------------------------------
	public bool CheckSkillTarget(CBaseObject Caster, SSkillDEF? SkillDef )
	{
		// 타겟이 올바른지 검증
		if (Caster == null)
		{
			return false;
		}

		// A dead current target is cleared on the caster before any branch runs, so no branch
		// below ever keeps it.
		CBaseObject CurrentTarget = Caster.GetTarget();
		if( CurrentTarget != null )
		{
			if( CurrentTarget.ObjectState.IsDie == true)
			{
				Caster.SetTarget(null);
				CurrentTarget = null;
			}
		}

		// Target이 Friend 이면
		if((SkillDef.Value.Target & GlobalDefine.TARGET_FRIEND) != 0)
		{
			if( (CurrentTarget != null) && (CurrentTarget.GetObjectType() == EOBJECT_TYPE.OT_HERO) )
			{
				return true;
			}

			Caster.SetTarget( Global.HERO );
			Caster.FixedTarget = CurrentTarget;
			return true;	
		}
		else if((SkillDef.Value.Target & GlobalDefine.TARGET_SELF) != 0)
		{
			// 나이면
			if( (CurrentTarget != null) && (CurrentTarget.GetObjectType() == EOBJECT_TYPE.OT_HERO) )
			{
				return true;
			}
			
			Caster.SetTarget( Global.HERO );
			Caster.FixedTarget = CurrentTarget;
			return true;
		}
		else if( SkillDef.Value.Target == GlobalDefine.TARGET_ENEMY )
		{
			// 대상이 범위가 멀어 졌거나 하면 소멸시킨다.
			if( CurrentTarget != null )
			{
				if( CurrentTarget.Unit != null )
				{
					// Compares squared lengths to avoid a square root. A target more than 24 units
					// away (576 squared) is dropped, as is one with no model. This reads
					// Caster.Unit directly, so the caster needs a model here.
					if( (Caster.Unit.UnitTransform.position - CurrentTarget.Unit.UnitTransform.position).sqrMagnitude > 24 * 24 )
					{
						Caster.SetTarget( null );
						CurrentTarget = null;
					}
				}
				else
				{
					Caster.SetTarget( null );
					CurrentTarget = null;
				}
			}

			// PVP 맵이 아니면.
			if( Global.SceneMgr.IsPvpMap() == false )
			{
				if( (CurrentTarget != null) && (CurrentTarget.GetObjectType() == EOBJECT_TYPE.OT_MONSTER) )
				{
					CMonster Monster = CurrentTarget as CMonster;
					if( CheckPvpStateMonster( Caster, Monster ) == true )
					{	
						return true;
					}
					return NextTargetSearch( Caster );
				}
				else
				{
					if( (Caster.FixedTarget != null) && (Caster.FixedTarget.GetObjectType() == EOBJECT_TYPE.OT_MONSTER) )
					{
						if( true == Caster.RecoveryFixedTarget() )
						{	
							return true;
						}
					}	
                    return NextTargetSearch( Caster );
				}	
			}
			else
			{
				// On PVP maps, having no target or a hero target first tries to restore
				// FixedTarget. Monster and unit targets are checked against PVP rules and replaced
				// by a search when they cannot be attacked.
				if( (CurrentTarget == null) ||	(CurrentTarget.GetObjectType() == EOBJECT_TYPE.OT_HERO) )
				{
					if( true == Caster.RecoveryFixedTarget() )
					{
						return true;
					}
					return NextTargetSearch( Caster );
				}
				
				switch( CurrentTarget.GetObjectType() )
				{
					case EOBJECT_TYPE.OT_MONSTER :
					{
						CMonster Monster = CurrentTarget as CMonster;
						if( Monster != null )
						{
							if( CheckPvpStateMonster( Caster, Monster ) == true )
							{
								return true;
							}
							return NextTargetSearch( Caster );
						}
					}
					// An NPC target, or a monster-typed object that is not a CMonster, leaves the
					// switch and returns false.
					break;

					case EOBJECT_TYPE.OT_UNIT :
					{
						if( CheckPvpState( Caster, CurrentTarget ) == true )
						{
							return true;
						}
						return NextTargetSearch( Caster );
					}
				}
			}
		}

		return false;
	}

	//-------------------------------------------------------------------------------------------------------
    public bool NextTargetSearch(CBaseObject Caster, bool bUserTargetIDX = false)
	{
		if( m_bSearchDistance == true )
		{
			return NextTargetSearch_Distance( Caster, bUserTargetIDX );
		}

		return NextTargetSearch_Character( Caster, bUserTargetIDX );
	}

	//-------------------------------------------------------------------------------------------------------
	public bool NextTargetSearch_Character(CBaseObject Caster, bool bUserTargetIDX=false)
	{
		// Returns true without searching when the state is not listed, or after a successful unit
		// search. In PVP_FREE on a PVP map, units are tried before monsters. On other maps only
		// monsters are searched.
		switch( Caster.ObjectState.PVPState )
		{
			case EOBJECT_PVPSTATE.PVP_FREE:
				{
					if (Global.SceneMgr.IsPvpMap() == true)
					{
						if (TargetSearch_Character(Caster, bUserTargetIDX) == false)
						{
							return TargetSearch_Type(Caster, EOBJECT_TYPE.OT_MONSTER, bUserTargetIDX);
						}
					}
					else//일반 필드
					{
						return TargetSearch_Type(Caster, EOBJECT_TYPE.OT_MONSTER, bUserTargetIDX);
					}
				}
				break;
				
			case EOBJECT_PVPSTATE.PVP_ALL:
			case EOBJECT_PVPSTATE.PVP_PARTY:
			case EOBJECT_PVPSTATE.PVP_GUILD:
			case EOBJECT_PVPSTATE.PVP_TEAM:
				{
					// 유닛들을 먼저 검색해 적 살아 있는지 확인
					if (TargetSearch_Character(Caster, bUserTargetIDX) == false)
					{
						// 유닛이 없으면 몬스터 검색
						return TargetSearch_Type(Caster, EOBJECT_TYPE.OT_MONSTER, bUserTargetIDX);
					}
				}
				break;
		}

		return true;
	}

	//-------------------------------------------------------------------------------------------------------
	public bool NextTargetSearch_Distance(CBaseObject Caster, bool bUserTargetIDX=false)
	{
		// Works like NextTargetSearch_Character, but the first pass sorts units and monsters
		// together by distance. A monster-only pass follows when that pass finds nothing.
		switch( Caster.ObjectState.PVPState )
		{
			case EOBJECT_PVPSTATE.PVP_FREE:
				{
					if (Global.SceneMgr.IsPvpMap() == true)
					{
						if (TargetSearch_Character_Monster(Caster, bUserTargetIDX) == false)
						{
							return TargetSearch_Type(Caster, EOBJECT_TYPE.OT_MONSTER, bUserTargetIDX);
						}
					}
					else//일반 필드
					{
						return TargetSearch_Type(Caster, EOBJECT_TYPE.OT_MONSTER, bUserTargetIDX);
					}
				}
				break;
				
			case EOBJECT_PVPSTATE.PVP_ALL:
			case EOBJECT_PVPSTATE.PVP_PARTY:
			case EOBJECT_PVPSTATE.PVP_GUILD:
			case EOBJECT_PVPSTATE.PVP_TEAM:
				{
					// 유닛/몬스터들을 동시에 검색해 살아있는 적 확인
					if (TargetSearch_Character_Monster(Caster, bUserTargetIDX) == false)
					{
						return TargetSearch_Type(Caster, EOBJECT_TYPE.OT_MONSTER, bUserTargetIDX);
					}
				}
				break;
		}

		return true;
	}

	//-------------------------------------------------------------------------------------------------------
	public bool TargetSearch_Type( CBaseObject Caster, EOBJECT_TYPE ObjType, bool bUserTargetIDX = false )
	{
		int LayerMask = 0;			

		// Maps a type to its physics layer mask. Any other type searches all four layers at once.
		switch( ObjType )				
		{
			case EOBJECT_TYPE.OT_HERO:	{	LayerMask = GlobalValue.MaskHero;		}	break;
			case EOBJECT_TYPE.OT_UNIT:	{	LayerMask = GlobalValue.MaskUnit;		}	break;
			case EOBJECT_TYPE.OT_MONSTER:	{	LayerMask = GlobalValue.MaskMonster;	}	break;
			case EOBJECT_TYPE.OT_NPC:	{	LayerMask = GlobalValue.MaskNpc;		}	break;
			default:
				{
					LayerMask |= GlobalValue.MaskMonster;
					LayerMask |= GlobalValue.MaskNpc;
					LayerMask |= GlobalValue.MaskHero;
					LayerMask |= GlobalValue.MaskUnit;
					break;
				}
		}

		return TargetSearch_Layer( LayerMask, Caster, bUserTargetIDX );
	}

	//-------------------------------------------------------------------------------------------------------
	private bool TargetSearch_Layer( int LayerMask, CBaseObject Caster, bool bUserTargetIDX )
	{
		// The overlap is centred on the caster's model, so the caster needs a Unit.
		Collider[] Targets = Physics.OverlapSphere( Caster.Unit.UnitTransform.position,
													m_Radius,
													LayerMask );

		m_CompareTarget = Caster;
		if( Targets.Length != 0 )
		{
			// Sorts the hits nearest first using CompareCollider, which reads m_CompareTarget.
			Array.Sort( Targets, CompareCollider );
		}
		else
		{
			return false;
		}
		m_CompareTarget = null;

		// Without bUserTargetIDX the count is set to 0. That never matches a non-empty hit list,
		// so the index restarts at 0 and the nearest valid object is chosen.
		if( bUserTargetIDX == false )
		{
			// 버튼 누르면 0으로, 또는 SynObject할때 0으로, 죽으면 0으로, 타겟 강제 설정 
			Caster.m_TargetIndex = 0;
			Caster.m_TargetCount = 0;
		}

		// With bUserTargetIDX, an unchanged hit count steps to the next-nearest object. With 3
		// hits, index 2 wraps to 0. A changed count restarts at 0.
		if( Caster.m_TargetCount != Targets.Length )
		{
			// SynObj에서 Object가 태어났을때 또는 SetTarget에서 NULL,몬스터외 NULL가 아니게 되었을 때
			Caster.m_TargetCount = Targets.Length;
			Caster.m_TargetIndex = 0;
		}
		else
		{
			++Caster.m_TargetIndex;

			if( Caster.m_TargetIndex >= Targets.Length )
			{
				// 버튼 클릭마다 가장 가까운 대상을 선택하기 위해
				Caster.m_TargetIndex = 0;
			}
		}

		// Scans only from the index to the end of the sorted list. Earlier entries are not
		// revisited in this call.
		for( int i=Caster.m_TargetIndex; i<Targets.Length; ++i )
		{
			CBaseModelControl MonoBe = Targets[i].gameObject.GetComponent<CBaseModelControl>();
			if( MonoBe == null || MonoBe.BaseObject == null )
				continue;

			if( MonoBe.BaseObject.ObjectState.IsDie == true)
				continue;

			// Skipping the current target makes each call move on to a different object.
			if( Caster.GetTarget() == MonoBe.BaseObject )
				continue;

			// 몬스터일 경우
			bool bCheck = false;
			// Monsters must pass CheckPvpStateMonster, and NPCs qualify only when
			// CheckObjectFriendlyState returns true. Every other type, heroes and units included,
			// must pass CheckPvpState.
			switch( MonoBe.BaseObject.GetObjectType() )
			{
				case EOBJECT_TYPE.OT_MONSTER:
				{
					CMonster Monster = ((CBaseObject)MonoBe.BaseObject) as CMonster;
					if( Monster != null )
					{
						if( CheckPvpStateMonster( Caster, Monster ) == false )
						{
							continue;
						}

						bCheck = true;
					}
				}
				break;
				
				case EOBJECT_TYPE.OT_NPC:
				{
					if( CheckObjectFriendlyState( MonoBe.BaseObject ) == false )
					{	continue;	}

					bCheck = true;
				}
				break;

				default:
				{
					if( CheckPvpState( Caster, MonoBe.BaseObject ) == false )
					{	continue;	}

					bCheck = true;
				}
				break;
			}
			
			if( bCheck == true )
			{
				Caster.SetTarget( MonoBe.BaseObject );
				return true;
			}
		}

		return false;
	}

	//-------------------------------------------------------------------------------------------------------
	public bool TargetSearch_Character( CBaseObject Caster, bool bUserTargetIDX )
	{
		int LayerMask = GlobalValue.MaskUnit;	

		return TargetSearch_Layer( LayerMask, Caster, bUserTargetIDX );
	}

	//-------------------------------------------------------------------------------------------------------
	public bool TargetSearch_Character_Monster( CBaseObject Caster, bool bUserTargetIDX )
	{
		int LayerMask = GlobalValue.MaskUnit;	
		LayerMask |= GlobalValue.MaskMonster;

		return TargetSearch_Layer( LayerMask, Caster, bUserTargetIDX );
	}

	//-------------------------------------------------------------------------------------------------------
	public bool CheckObjectFriendlyState( CBaseObject Target )
	{
		if( Target == null )
			return false;

		// Only NPCs and monsters are classified, and every other type returns false.
		if( Target.GetObjectType() != EOBJECT_TYPE.OT_NPC )
		{
			if( Target.GetObjectType() != EOBJECT_TYPE.OT_MONSTER)
				return false;
		}

		// NPC_ENEMY counts only for NPCs, and not during a siege war. NPC_FRIENDLY counts for both
		// NPCs and monsters. Neutral and unlisted states return false. The PVP checks treat a true
		// result as not attackable, while TargetSearch_Layer requires true to pick an NPC.
		switch( Target.ObjectState.Friendly )
		{
			case EOBJECT_FRIENDLY.NPC_ENEMY:
			{
				if( Target.GetObjectType() != EOBJECT_TYPE.OT_NPC )
				{	return false;	}
				else
				{// 공성전중엔, 적 검색에서 성문 안검색
					if (Global.InDungeonMgr.SiegeWar.IsSiegeWar == true)
						return false;

					return true;	
				}
			}
			
			case EOBJECT_FRIENDLY.NPC_FRIENDLY:
			{	return true;	}

			case EOBJECT_FRIENDLY.NPC_NEUTRALITY:
			{	return false;	}
		}

		return false;
	}
	
	//-------------------------------------------------------------------------------------------------------
	public bool CheckPvpState( CBaseObject Caster, CBaseObject Target )
	{
		EOBJECT_PVPSTATE PvpState = Caster.ObjectState.PVPState;

		// 내가 길드가 있는지.
		UInt64 CasterGuildId = Caster.ObjectIdentity.m_GuildId;

		// NPC 체크
		if (CheckObjectFriendlyState(Target) == true)
			return false;
	
		// Returns true when the target may be attacked, and the caster's mode picks the rule. In
		// PVP_FREE the target's own mode decides instead, and two PVP_FREE objects never fight.
		// Party, guild and team modes exclude allies of that kind.
		switch( PvpState )
		{
			case EOBJECT_PVPSTATE.PVP_FREE:
			{
				switch( Target.ObjectState.PVPState )
				{
					case EOBJECT_PVPSTATE.PVP_FREE:		
					{	return false;	}
					
					case EOBJECT_PVPSTATE.PVP_PARTY:
					{
						if( Global.PartyMgr.IsPartyMember( Target.ObjectIdentity.m_Idx ) ==true )
							return false;

						break;
					}
					
					case EOBJECT_PVPSTATE.PVP_GUILD:
					{
                        // 길드 ID가 0인 캐릭터도 존재함.
						if( CasterGuildId != 0 && CasterGuildId == Target.ObjectIdentity.m_GuildId)
						{
							return false;
						}
						break;
					}
					case EOBJECT_PVPSTATE.PVP_TEAM:
						{
							if (Global.InDungeonMgr.Pvp.IsTeamMember(Target.ObjectIdentity.m_Idx) == true)
								return false;
							break;
						}
				}
			}
			break;
			
			case EOBJECT_PVPSTATE.PVP_PARTY:
			{
				if( Global.PartyMgr.IsPartyMember( Target.ObjectIdentity.m_Idx ) == true )
					return false;
			}
			break;
			
			case EOBJECT_PVPSTATE.PVP_GUILD:
			{
				if( CasterGuildId != 0 && CasterGuildId == Target.ObjectIdentity.m_GuildId )
				{
					return false;
				}
			}
			break;
				
			case EOBJECT_PVPSTATE.PVP_TEAM:
			{
				if( Global.InDungeonMgr.Pvp.IsTeamMember( Target.ObjectIdentity.m_Idx ) == true )
					return false;
			}
			break;

			// PVP_ALL accepts anyone who passed the NPC check. Unlisted modes also end at true.
			case EOBJECT_PVPSTATE.PVP_ALL:
			{
				return true;
			}
		}

		return true;
	}

	//-------------------------------------------------------------------------------------------------------
	public bool CheckPvpStateMonster( CBaseObject Caster, CMonster Target )
	{
		EOBJECT_PVPSTATE PvpState = Caster.ObjectState.PVPState;

		// 내가 길드가 있는지.
		UInt64 CasterGuildId = Caster.ObjectIdentity.m_GuildId;

		PacketDataDef.PARENT_INFO OwnerInfo = Target.GetParent();

		// NPC 체크
		if (CheckObjectFriendlyState(Target) == true)
			return false;

		// Ownership decides. A monster with no owner (Idx 0) can always be attacked and the
		// caster's own can never be. An owned monster follows CheckPvpState's rules, applied to
		// the owner's recorded mode, party, guild and team.
		if( OwnerInfo.Idx == 0 )
		{
			return true;
		}

		if( Caster.ObjectIdentity.m_Idx == OwnerInfo.Idx )
		{ 
			return false;
		}

		switch( PvpState )
		{
			case EOBJECT_PVPSTATE.PVP_FREE:
			{
				switch( (EOBJECT_PVPSTATE)OwnerInfo.PvpState )
				{
					case EOBJECT_PVPSTATE.PVP_FREE:		
					{	
						return false;
					}
					
					case EOBJECT_PVPSTATE.PVP_PARTY:
					{
						if( Global.PartyMgr.IsPartyMember( OwnerInfo.Idx ) ==true )
							return false;
					
						break;
					}
					
					case EOBJECT_PVPSTATE.PVP_GUILD:
					{
                        // 캐릭터 길드 ID가 0인 경우가 있음.
						if( CasterGuildId != 0 && CasterGuildId == OwnerInfo.GuildIdx )
						{
							return false;
						}
						break;
					}
					case EOBJECT_PVPSTATE.PVP_TEAM:
						{
							if (Global.InDungeonMgr.Pvp.IsTeamMember(OwnerInfo.Idx) == true)
								return false;
							break;
						}
				}
			}
			break;
			
			case EOBJECT_PVPSTATE.PVP_PARTY:
			{
				if( Global.PartyMgr.IsPartyMember( OwnerInfo.Idx ) == true )
					return false;
			}
			break;
				
			case EOBJECT_PVPSTATE.PVP_GUILD:
			{
				if( CasterGuildId != 0 && CasterGuildId == OwnerInfo.GuildIdx )
				{
					return false;
				}
			}
			break;
				
			case EOBJECT_PVPSTATE.PVP_TEAM:
			{
				if( Global.InDungeonMgr.Pvp.IsTeamMember( OwnerInfo.Idx ) == true )
					return false;
			}
			break;

			case EOBJECT_PVPSTATE.PVP_ALL:
			{
				return true;
			}
		}

		return true;
	}

	//-------------------------------------------------------------------------------------------------------
	private int CompareCollider( Collider x, Collider y )
	{
		// The sort key is squared distance from m_CompareTarget minus twice the object radius, so
		// bigger objects sort slightly nearer. Squared distance 16 with radius 1 gives 14. If
		// either side lacks a model control or base object, the method returns 1.
		CBaseModelControl F = x.gameObject.GetComponent<CBaseModelControl>(); 
		CBaseModelControl S = y.gameObject.GetComponent<CBaseModelControl>(); 

		if( F == null || S == null )
			return 1;
		
		if( F.BaseObject == null || S.BaseObject == null )
			return 1;

		float fFirst = (m_CompareTarget.Unit.UnitTransform.position - F.UnitTransform.position).sqrMagnitude - (F.BaseObject.ObjectRadius()*2.0f);
		float fSecond = (m_CompareTarget.Unit.UnitTransform.position - S.UnitTransform.position).sqrMagnitude - (S.BaseObject.ObjectRadius()*2.0f);

		if( fFirst > fSecond )
			return 1;

		if( fFirst == fSecond )
			return 0;

		return -1;
	}

	//-------------------------------------------------------------------------------------------------------
	public bool Net_SynCharacterUseSKill( PacketDef.ANS_CHARACTERUSESKILL Data, PacketDataDef.TARGET_INFO[] TargetInfo )
	{
		// Applies another character's skill use. The caster is moved to the sent position and
		// takes the first target still known locally. The cast then happens only if its move
		// destination lies inside the PC rect's skill area.
		CBaseObject Caster = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OT_UNIT, Data.Id );
		if( Caster != null )
		{
			// A (0,0) position means no move, and the packet's Y becomes world Z.
			if( (Data.PosX != 0) || (Data.PosY != 0) )
			{
				if( Caster.Unit != null )
				{
					Vector3 vMove = new Vector3( Data.PosX, 0, Data.PosY );
					Caster.MoveToPosition( vMove, Data.CellIdx, null );
				}
			}
			
			if( TargetInfo != null )
			{
				// The first target id found locally wins, and later ones are ignored.
				for( int i=0; i<TargetInfo.Length; ++i )
				{
					CBaseObject Target = Global.ObjectMgr.GetObject( (EOBJECT_TYPE)TargetInfo[i].Type, TargetInfo[i].Id );
					if( Target != null )
					{
						Caster.SetTarget( Target );
						break;
					}
				}
			}

			if( Caster.Unit != null )
			{
				Vector3 vMove = Caster.Unit.GetMoveWorldPos();
				if( Global.ObjectMgr.GetPCRect().ContainsFromSkill( vMove.x, vMove.z ) )
				{
					// Uses the public id overload, so a unit caster that is not OT_HERO skips
					// every hero check.
					Global.SkillMgr.ExecuteSkill( Caster , Data.SkillId );
				}
			}
		}
		// Returns true even when the caster is not known locally.
		return true;
	}
	
	//-------------------------------------------------------------------------------------------------------
	public bool Net_SynMonsterUseSKill( PacketDef.SYN_MONSTERUSESKILL Data, PacketDataDef.TARGET_INFO[] TargetInfo )
	{
		CBaseObject Caster = Global.ObjectMgr.GetObject( EOBJECT_TYPE.OT_MONSTER, Data.Id );
		if( Caster != null )
		{
			if( (Data.PosX != 0) || (Data.PosY != 0) )
			{
				if( Caster.Unit != null )
				{
					Vector3 vMove = new Vector3( Data.PosX, 0, Data.PosY );
					Caster.MoveToPosition( vMove, Data.CellIdx, null );
				}
			}
			
			if( TargetInfo != null )
			{
				for( int i=0; i<TargetInfo.Length; ++i )
				{
					CBaseObject Target = Global.ObjectMgr.GetObject( (EOBJECT_TYPE)TargetInfo[i].Type, TargetInfo[i].Id );
					if( Target != null )
					{
						Caster.SetTarget( Target );
						break;
					}
				}
			}
			
			if( Caster.Unit != null )
			{
				Vector3 vMove = Caster.Unit.GetMoveWorldPos();
				if( Global.ObjectMgr.GetPCRect().ContainsFromSkill( vMove.x, vMove.z ) )
				{
					// Same flow as the character handler, but the cast goes through this instance
					// instead of Global.SkillMgr.
					ExecuteSkill( Caster , Data.SkillId );
				}
			}
		}
		return true;
	}
	
	//-------------------------------------------------------------------------------------------------------
	public bool Net_SynCharacterHp( PacketDef.SYN_CHARACTERHP Data )
	{
		CBaseObject Target = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OT_UNIT, Data.Id );
		if( Target != null )
		{			
			// The old HP is kept so only increases get a floating text. Going from 80 to 120 shows
			// the text 70 prefix followed by 40.
			int nPrevHP = Target.ObjectStatus.m_HP;
			Target.ObjectStatus.m_HP = Data.CurHp;
			Target.ObjectStatus.m_MaxHP = Data.MaxHp;

			if( Data.CurHp > nPrevHP )
			{
				m_StringBuilder.Clear();
				m_StringBuilder.Append( IGlobal.DataMgr.GetInterFaceText( 70 ) );		// +
				m_StringBuilder.Append( Data.CurHp - nPrevHP );

				// 객체 상세 옵션 처리
				if( Global.GameMgr.m_Option.EffectDamage == true )
				{
					// Shown only with the damage effect option on, and only over the hero or a
					// party member. HeroId is 0 when there is no hero.
					UInt32 HeroId = Global.HERO != null ? Global.HERO.GetId() : 0;
					if( Data.Id == HeroId )
					{
						if( Global.HERO.Unit != null )
						{
							Global.HERO.Unit.NameCard.DamageText( m_StringBuilder.ToString(), ENAME_CARD_COLOR_TYPE.HP);
						}
					}
					else if( Global.PartyMgr.IsParty && Global.PartyMgr.IsPartyMember(Target.ObjectIdentity.m_Idx) )
					{
						if( Target.Unit != null )
						{
							Target.Unit.NameCard.DamageText( m_StringBuilder.ToString(), ENAME_CARD_COLOR_TYPE.HP);
						}
					}
				}
			}
		}

		return true;
	}
	
	//-------------------------------------------------------------------------------------------------------
	public bool Net_SynCharacterMp( PacketDef.SYN_CHARACTERMP Data )
	{
		CBaseObject Target = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OT_UNIT, Data.Id );
		if( Target != null )
		{			
			int nPrevMp = Target.ObjectStatus.m_MP;
			Target.ObjectStatus.m_MP = Data.CurMp;
			Target.ObjectStatus.m_MaxMP = Data.MaxMp;

			// Same as the HP handler, applied to MP with MP colouring and text 72.
			if( Data.CurMp > nPrevMp )
			{
				m_StringBuilder.Clear();
				m_StringBuilder.Append( IGlobal.DataMgr.GetInterFaceText( 72 ) );		// +
				m_StringBuilder.Append( Data.CurMp - nPrevMp );

				// 객체 상세 옵션 처리
				if( Global.GameMgr.m_Option.EffectDamage == true )
				{
					UInt32 HeroId = Global.HERO != null ? Global.HERO.GetId() : 0;
					if( Data.Id == HeroId )
					{
						if( Global.HERO.Unit != null )
						{
							Global.HERO.Unit.NameCard.DamageText( m_StringBuilder.ToString(), ENAME_CARD_COLOR_TYPE.MP );
						}
					}
					else if( Global.PartyMgr.IsParty && Global.PartyMgr.IsPartyMember(Target.ObjectIdentity.m_Idx) )
					{
						if( Target.Unit != null )
						{
							Target.Unit.NameCard.DamageText( m_StringBuilder.ToString(), ENAME_CARD_COLOR_TYPE.MP );
						}
					}
				}
			}
		}

		return true;
	}
	
	//-------------------------------------------------------------------------------------------------------
	public bool Net_SynCharacterDamage( PacketDef.SYN_CHARACTERDAMAGE Data )
	{
		// The low six bits of Rtn hold the attack result. Bit 0x40 is tested separately below, and
		// the whole Rtn is passed to UpdateHp.
		EATTACK_RESULT Result = (EATTACK_RESULT)(Data.Rtn & 0x3f);

		CBaseObject Target = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OT_UNIT, Data.TargetId );
		if( Target != null )
		{
			if( Data.Damage != 0 )
			{
				Target.UpdateHp( Data.Damage, Data.Rtn );
				// RANGE results skip the hit effect and animation, but still update HP and clear
				// influences removed by damage.
				if( Result != EATTACK_RESULT.RANGE )
				{
					// The effect is suppressed for INSTALATTACK skills and for a non-positive
					// attacker id. With the other-user option off, it is also suppressed for
					// attacks not made by the hero.
					bool bSound = true;
					SSkillDEF? SkillDef = IGlobal.DataMgr.GetSkillDef( Data.SkillId );
					if( SkillDef.HasValue == true )
					{
						if( (SkillDef.Value.Attrib & (int)ESKILL_ATTRIB.INSTALATTACK) != 0 )
						{
							bSound = false;
						}
					}
					if( Data.Id <= 0 )
					{
						bSound = false;
					}

                    if (!Global.GameMgr.m_Option.EffectOtherUser && Global.HERO != null && Global.HERO.ObjectIdentity.m_Id != Data.Id)
                    {
                        bSound = false;
                    }

					bool bAni = false;

					// bAni means the target's move destination lies inside the PC rect skill area.
					// The animation needs only that, while the hit effect needs the sound
					// conditions as well.
					if( Target.Unit != null )
					{
						Vector3 vMove = Target.Unit.GetMoveWorldPos();
						if( Global.ObjectMgr.GetPCRect().ContainsFromSkill( vMove.x, vMove.z ) )
						{
							bAni = true;
						}
					}

					if( bSound == true && bAni == true )
					{
						// Bit 0x40 selects the extended hit effect over the normal or critical
						// one.
						if( (Data.Rtn & 0x40) != 0)
						{
							Target.SetHitEffectEX();
                        }
						else
						{
							if( Result == EATTACK_RESULT.CRITICAL )
                            {
                                Target.SetHitEffect(true);
                            }
                            else
                            {
                                Target.SetHitEffect(false);
                            }
                        }
					}

					if( bAni == true)
					{
						Target.PlayHitAnimation();
					}
				}

				Global.InfluenceMgr.DeletebyAttrib( EINFLUENCE_ATTRIB.DEL_DAMAGE, Target );
			}

			// Attacks by the hero, or by monsters whose parent includes the hero, show in hero
			// style. A party member's attack shows in hero style unless the target is the hero.
			// Anything else shows in the other style, and only when the target is the hero or a
			// party member.
			if( Global.GameMgr.m_Option.EffectDamage == true && Global.HERO != null )
			{
				bool bCDamage = false;

				if( Data.Type == 2 )	// Character
				{
					if( Data.Id == Global.HERO.GetId())	// 나를 포함하는 그룹이면 나로 처리
					{
						ShowAttackResultTargetGradient( Target, Data.Damage, Result, true );
						bCDamage = true;
					}
					else if( Global.PartyMgr.IsParty == true )
					{
						CBaseObject Caster = Global.ObjectMgr.GetObject( EOBJECT_TYPE.OT_UNIT, Data.Id );
						if( (Caster != null) && (Global.PartyMgr.IsPartyMember( Caster.GetIdx() ) == true) )
						{
							ShowAttackResultTargetGradient( Target, Data.Damage, Result, Target.GetIdx() != Global.HERO.GetIdx() ? true : false );
							bCDamage = true;
						}
					}
				}
				else if( Data.Type == 3 )	// Monster
				{
					CMonster Monster = Global.ObjectMgr.GetObject( EOBJECT_TYPE.OT_MONSTER, Data.Id ) as CMonster;
					if( Monster != null )
					{
						if( Monster.IsParent( Global.HERO.GetIdx()) == true )	// 나를 포함하는 그룹이면 나로 처리
						{
							ShowAttackResultTargetGradient( Target, Data.Damage, Result, true );
							bCDamage = true;
						}
					}
				}

				if( bCDamage == false )
				{
					if( Data.TargetId == Global.HERO.GetId())	// 나를 포함하는 그룹이면 나로 처리
					{
						ShowAttackResultTargetGradient( Target, Data.Damage, Result, false );
					}
					else if( Global.PartyMgr.IsParty == true )
					{
						if( Global.PartyMgr.IsPartyMember( Target.GetIdx() ) == true )
						{
							ShowAttackResultTargetGradient( Target, Data.Damage, Result, false );
						}
					}
				}
			}

			// Death is applied last, after HP, effects and text, and it also clears influences
			// removed on death.
			EOBJECT_STATE TargetState = (EOBJECT_STATE)Data.TargetState;
            switch (TargetState)
            {
                case EOBJECT_STATE.Die:
                    {
                        Target.Die();
                        Global.InfluenceMgr.DeletebyAttrib(EINFLUENCE_ATTRIB.DEL_DIE, Target);
                        break;
                    }
            }
		}

		if( Global.InDungeonMgr.GuildWar.IsGuildWar == true )
		{	
			//적 길드전 진영 기지 Id가 0이다. 치료를 방해하지 말자..
			if( Data.Id == 0 && Data.TargetId == Global.HERO.GetId())
			{
				//기지 방어중....
				Global.NoticeMgr.AddPopUpNotice( IGlobal.DataMgr.GetInterFaceText( 589 ) );
			}
		}

		if( Global.HERO == null )
			return true;

		// Auto-hunt counter-targeting applies only on PVP maps. In FREE-type scenes it follows the
		// auto manager's CounterAttack setting, and elsewhere it always applies.
		if( Data.TargetId == Global.HERO.GetId() && Global.HERO.ObjectState.IsDie == false && Global.HERO.ObjectState.IsAutoHunting == true )
		{
			//오토중일때 몬스터 이외에 공격을 받았을 경우..
			if( Global.SceneMgr.IsPvpMap() == true ) // PVP맵에서만 적용 한다.
			{
				//현재 이샌드 타운, 파멸의 시공 맵만 PVP맵인데, PVPNONE만 이샌드에서 설정 가능...
				//파멸의 시공 -> 이샌드 타운 이동 처리시 문제 발생.... PVPFREE 로 되는 상황도 존재
				bool bReturn = true;
				if( Global.SceneMgr.CurrentDef.Value.PvpType == (int)ESCENE_PVP_TYPE.FREE )
				{
					bReturn = Global.HERO.AutoManager.CounterAttack;
				}

				if(bReturn == true)
				{
					if((EOBJECT_TYPE)Data.Type == EOBJECT_TYPE.OT_UNIT)
					{
						//캐릭터이고 살아있을 경우..
						CBaseObject Attacker = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OT_UNIT, Data.Id );
						if( Attacker != null && Attacker.ObjectState.IsDie == false )
						{
							// With no target, the hero takes the living unit attacker if
							// CheckPvpState allows it. With a monster target that is not herb, ore
							// or treasure, it switches to the attacker when CheckPvpStateMonster
							// passes for that monster. Other targets are kept.
							CBaseObject CurrentTarget = Global.HERO.GetTarget();
							//내 타겟이 없는경우 겉이 PVP면 맞은 놈을 타겟으로 잡음.
							if( CurrentTarget == null )
							{
								if(Global.SkillMgr.CheckPvpState(Global.HERO,Attacker) == true)
								{
									Global.HERO.SetTarget(Attacker);
								}
							}
							//내타겟이있는데
							else
							{
								if( CurrentTarget.GetObjectType() == EOBJECT_TYPE.OT_MONSTER )
								{
									CMonster TargetMonster = CurrentTarget as CMonster;
									if( TargetMonster != null )
									{
										System.Nullable<SMonsterDEF> MonsterDef = TargetMonster.m_MonsterDef;
										if(MonsterDef != null)
										{
											if( (int)ECLASSTYPE.MONSTER_HERB != TargetMonster.m_MonsterDef.Value.Class
												&& (int)ECLASSTYPE.MONSTER_ORE != TargetMonster.m_MonsterDef.Value.Class 
												&& (int)ECLASSTYPE.MONSTER_TREASURE != TargetMonster.m_MonsterDef.Value.Class )
											{
												if(Global.SkillMgr.CheckPvpStateMonster(Global.HERO,TargetMonster) == true)
												{
													Global.HERO.SetTarget(Attacker);
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}

		return true;
	}
	
	//-------------------------------------------------------------------------------------------------------
	public bool Net_SynMonsterHp( PacketDef.SYN_MONSTERHP Data )
	{
		CBaseObject Target = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OT_MONSTER, Data.Id );
		if( Target != null )
		{		
			int nPrevHP = Target.ObjectStatus.m_HP;
			Target.ObjectStatus.m_HP = Data.CurHp;
			Target.ObjectStatus.m_MaxHP = Data.MaxHp;

			// UpdateHpAction runs on every HP sync, and only increases produce a floating number.
			CMonster Monster = Target as CMonster;
			if( Monster != null )
			{
				Monster.UpdateHpAction();
			}

			if( Data.CurHp > nPrevHP )
			{
				m_StringBuilder.Clear();
				m_StringBuilder.Append( IGlobal.DataMgr.GetInterFaceText( 72 ) );		// +
				m_StringBuilder.Append( Data.CurHp - nPrevHP );
	
				if( Target.Unit != null )
				{
					Target.Unit.NameCard.DamageText( m_StringBuilder.ToString(), ENAME_CARD_COLOR_TYPE.HP );
				}
			}
		}

		return true;
	}	

	//-------------------------------------------------------------------------------------------------------
	public bool Net_SynMonsterDamage( PacketDef.SYN_MONSTERDAMAGE Data )
	{
		// Decodes Rtn the same way as the character damage handler. The monster hit animation
		// receives the sound flag itself, and the extended 0x40 effect appears only when sound is
		// allowed.
		EATTACK_RESULT Result = (EATTACK_RESULT)(Data.Rtn & 0x3f);

		CBaseObject Target = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OT_MONSTER, Data.TargetId );
		if( Target != null )
		{
			if( Data.Damage != 0 )
			{
				Target.UpdateHp( Data.Damage, Data.Rtn );
				if( Result != EATTACK_RESULT.RANGE )
				{
					bool bSound = true;
					SSkillDEF? SkillDef = IGlobal.DataMgr.GetSkillDef( Data.SkillId );
					if( SkillDef.HasValue == true )
					{
						if( (SkillDef.Value.Attrib & (int)ESKILL_ATTRIB.INSTALATTACK) != 0 )
						{
							bSound = false;
						}
					}
					if( Data.Id <= 0 )
					{
						bSound = false;
					}

					if( Global.GameMgr != null )
					{
						if( !Global.GameMgr.m_Option.EffectOtherUser && Global.HERO != null && Global.HERO.ObjectIdentity.m_Id != Data.Id)
						{
							bSound = false;
						}
					}

					if( Target.Unit != null )
					{
						Vector3 vMove = Target.Unit.GetMoveWorldPos();
						if( Global.ObjectMgr.GetPCRect().ContainsFromSkill( vMove.x, vMove.z ) )
						{
							if( (Data.Rtn & 0x40) != 0)
							{
								if( bSound == true )
								{
									Target.SetHitEffectEX();
								}
							}
							else
							{
								if( Result == EATTACK_RESULT.CRITICAL )
									Target.PlayMonsterHitAnimation( true, bSound );
								else
									Target.PlayMonsterHitAnimation( false, bSound );
							}
						}

						// For monster attackers, the target's hurt sound plays when the target's
						// parent includes the hero.
						if(Data.Type == 3)
						{
							CMonster tempMonster = Target as CMonster;
							if( tempMonster != null )
							{
								if( tempMonster.IsParent(Global.HERO.GetIdx())== true )
								{
									tempMonster.PlayHurtSound(Data.SkillId);
								}
							}
						}
					}
				}

				Global.InfluenceMgr.DeletebyAttrib( EINFLUENCE_ATTRIB.DEL_DAMAGE, Target );
			}

			if( Global.GameMgr != null && Global.GameMgr.m_Option.EffectDamage == true && Global.HERO != null )
			{
				bool bCDamage = false;

				// A hero attack shows hero style and plays the hurt sound. A party member's attack
				// shows the other style on the hero's own monster and hero style otherwise.
				// Hero-owned attacking monsters show hero style.
				if( Data.Type == 2 )	// Character
				{
					if( Data.Id == Global.HERO.GetId())	// 나를 포함하는 그룹이면 나로 처리
					{
						ShowAttackResultTargetGradient( Target, Data.Damage, Result, true );
						bCDamage = true;

						CMonster tempMonster = Target as CMonster;
						if( tempMonster != null )
						{
							tempMonster.PlayHurtSound(Data.SkillId);
						}
					}
					else if( Global.PartyMgr.IsParty == true )
					{
						CBaseObject Caster = Global.ObjectMgr.GetObject( EOBJECT_TYPE.OT_UNIT, Data.Id );
						if( (Caster != null) && (Global.PartyMgr.IsPartyMember( Caster.ObjectIdentity.m_Idx ) == true) )
						{
							CMonster tempMonster = Target as CMonster;
							if( tempMonster != null )
							{
								ShowAttackResultTargetGradient( Target, Data.Damage, Result, tempMonster.IsParent(Global.HERO.GetIdx()) ? false : true );
								bCDamage = true;
							}
						}
					}
				}
				else if( Data.Type == 3 )	// Monster
				{
					CMonster Monster = Global.ObjectMgr.GetObject( EOBJECT_TYPE.OT_MONSTER, Data.Id ) as CMonster;
					if( Monster != null )
					{
						if( Monster.IsParent( Global.HERO.GetIdx()) == true )	// 나를 포함하는 그룹이면 나로 처리
						{
							ShowAttackResultTargetGradient( Target, Data.Damage, Result, true );
							bCDamage = true;
						}
					}
				}

				// When nothing matched above, numbers appear only on monsters whose parent
				// includes the hero, in the other style.
				if( bCDamage == false )
				{
					// 몬스터는 소유자만.
					CMonster tempMonster = Target as CMonster;
					if( tempMonster != null && tempMonster.IsParent(Global.HERO.GetIdx())== true )
					{
						ShowAttackResultTargetGradient( Target, Data.Damage, Result, false );
					}
				}
			}

            EOBJECT_STATE TargetState = (EOBJECT_STATE)Data.TargetState;

            switch (TargetState)
            {
                case EOBJECT_STATE.Die:
                    {
                        Target.Die();
                        Global.InfluenceMgr.DeletebyAttrib(EINFLUENCE_ATTRIB.DEL_DIE, Target);
                        break;
                    }
            }
		}

		return true;
	}

	//-------------------------------------------------------------------------------------------------------
	public void ShowAttackResultTargetGradient( CBaseObject Target, int Damage, EATTACK_RESULT Result, bool bHero )
	{
		if( Target == null || Target.Unit == null )
			return;

		if (!Target.IsLevel())
			return;

		// The hero uses base 60 and others use base 50. Miss, block and critical labels are read
		// at base+1, +2 and +3.
		UInt32 dwStartInterFaceTextId = 0;

		if( true == bHero )
		{
			dwStartInterFaceTextId = 60;
		}
		else
		{
			dwStartInterFaceTextId = 50;
		}

		int nNameCardColorType = 0;

		// The colour starts at the normal or critical type for hero or others, and each result
		// adds an offset: block +1, critical +2, guard +3, pierce +4. A hero critical therefore
		// uses DAMAGE_CRITICAL+2.
		if( Result == EATTACK_RESULT.CRITICAL )
		{
			if( !bHero ) //타인
			{
				nNameCardColorType = (int)ENAME_CARD_COLOR_TYPE.MONDAMAGE_CRITI;
			}
			else
			{
				nNameCardColorType = (int)ENAME_CARD_COLOR_TYPE.DAMAGE_CRITICAL;
			}
		}
		else
		{
			if( !bHero ) //타인
			{
				nNameCardColorType = (int)ENAME_CARD_COLOR_TYPE.MONDAMAGE_NORMAL;
			}
			else
			{
				nNameCardColorType = (int)ENAME_CARD_COLOR_TYPE.DAMAGE_NORMAL;
			}
		}

		m_StringBuilder.Clear();

		switch( Result )
		{
			case EATTACK_RESULT.MISS:		//회피
			{
				// A miss shows only its label, never a number. Results not handled in this switch
				// produce no text.
				m_StringBuilder.Append( IGlobal.DataMgr.GetInterFaceText( dwStartInterFaceTextId + 1 ) );

				Target.Unit.NameCard.DamageText( m_StringBuilder.ToString(), nNameCardColorType );
			}
			break;

			case EATTACK_RESULT.BLOCK:		//방어
			{
				// A block shows its label with or without the damage number.
				if( Damage != 0 )
				{
					m_StringBuilder.Append( IGlobal.DataMgr.GetInterFaceText( dwStartInterFaceTextId + 2 ) );
					m_StringBuilder.Append( Damage );
				
					Target.Unit.NameCard.DamageText( m_StringBuilder.ToString(), nNameCardColorType + 1 );
				}
				else
				{
					m_StringBuilder.Append( IGlobal.DataMgr.GetInterFaceText( dwStartInterFaceTextId + 2 ) );
				
					Target.Unit.NameCard.DamageText( m_StringBuilder.ToString(), nNameCardColorType + 1 );
				}
			}
			break;

			case EATTACK_RESULT.RANGE:		//사각(타겟 설정범위)
			{
				if( Damage != 0 )
				{
					m_StringBuilder.Append( Damage );
					
					Target.Unit.NameCard.DamageText( m_StringBuilder.ToString(), nNameCardColorType );
				}
			}
			break;
				
			case EATTACK_RESULT.CRITICAL:	//크리
			{
				if( Damage != 0 )
				{
					m_StringBuilder.Append( IGlobal.DataMgr.GetInterFaceText( dwStartInterFaceTextId + 3 ) );
					m_StringBuilder.Append( Damage );
					
					Target.Unit.NameCard.DamageText( m_StringBuilder.ToString(), nNameCardColorType + 2 );
				}
			}
			break;
				
			case EATTACK_RESULT.GUARD:		//가드(데미지 0)
			{
				if( Damage != 0 )
				{
					// GUARD negates the amount before printing, so 15 shows as -15.
					Damage = -1 * Damage;

					m_StringBuilder.Append( Damage );
					
					Target.Unit.NameCard.DamageText( m_StringBuilder.ToString(), nNameCardColorType + 3 );
				}
			}
			break;

			case EATTACK_RESULT.PIERCE:
			{
				if( Damage != 0 )
				{
					m_StringBuilder.Append( Damage );
					
					Target.Unit.NameCard.DamageText( m_StringBuilder.ToString(), nNameCardColorType + 4 );
				}
			}
			break;	
		}
	}

	//-------------------------------------------------------------------------------------------------------
	public void ShowInfluenceResultTargetGradient( CBaseObject Target, bool bHero )
	{
		if( Target == null || Target.Unit == null )
			return;

		// Shows one label, text 64 for the hero or 54 for others, coloured one past the normal
		// damage type. Unlike the attack version it does not check IsLevel.
		UInt32 dwStartInterFaceTextId = 0;

		if( true == bHero )
		{
			dwStartInterFaceTextId = 64;
		}
		else
		{
			dwStartInterFaceTextId = 54;
		}

		int nNameCardColorType = 0;

		if( !bHero ) //타인
		{
			nNameCardColorType = (int)ENAME_CARD_COLOR_TYPE.MONDAMAGE_NORMAL + 1;
		}
		else
		{
			nNameCardColorType = (int)ENAME_CARD_COLOR_TYPE.DAMAGE_NORMAL + 1;
		}
		
		m_StringBuilder.Clear();
		
		m_StringBuilder.Append( IGlobal.DataMgr.GetInterFaceText( dwStartInterFaceTextId ) );
		Target.Unit.NameCard.DamageText( m_StringBuilder.ToString(), nNameCardColorType );
	}
}
