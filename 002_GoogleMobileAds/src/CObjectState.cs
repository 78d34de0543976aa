
/// <summary>
/// 객체 상태 셋
/// </summary>
public class CObjectState
{
	public bool						IsMove;						///< 이동중
	public bool						IsAutoMove;					///< 오토로 이동중
	public bool						IsMoveStop;					///< 이동 불가능
	
	public bool						IsAttack;					///< 공격중
	public bool						IsAttackFollow;				///< 공격 추적중
	public bool						IsAttackStop;				///< 공격 불가능
	
	public bool						IsItemStop;					///< 아이템 사용 불가능
	
	public bool						IsMapchange;				///< 맵이동중
	public bool						IsDie;						///< 죽었어요
	public bool						IsTransform;				///< 변신중
	public bool						IsAutoHunting;				///< 오토 사냥중
	public bool						IsPlayerView;				///< 마우스로 맵 클릭하여 플레이어 시점변경중
	protected ECHARACTER_OPTION		ChaOption;					///< 운영자 옵션
	public EOBJECT_PVPSTATE			PVPState;					///< PvP 상태
	public EOBJECT_FRIENDLY			Friendly;					///< 우호도

	public void SetCharacterOption( ECHARACTER_OPTION Option )	///< 캐릭터 옵션 셋
	{
		ChaOption = Option;
	}

	public ECHARACTER_OPTION GetCharacterOption()				///< 캐릭터 옵션 겟
	{
		return ChaOption;
	}

	/// <summary>
	/// Returns the first flag that differs between NewOption and the current option, checked in the
	/// order target, attack, move, party, force attack, vendor; OPTION_NONE means none of these
	/// changed.
	/// </summary>
	public ECHARACTER_OPTION CheckChaOption(ECHARACTER_OPTION NewOption)
	{
		if (IsCharacterOptionFlag(NewOption, ECHARACTER_OPTION.OPTION_TARGET) != IsCharacterOptionFlag(ECHARACTER_OPTION.OPTION_TARGET))
		{
			return ECHARACTER_OPTION.OPTION_TARGET;
		}
		else if (IsCharacterOptionFlag(NewOption, ECHARACTER_OPTION.OPTION_ATTACK) != IsCharacterOptionFlag(ECHARACTER_OPTION.OPTION_ATTACK))
		{
			return ECHARACTER_OPTION.OPTION_ATTACK;
		}
		else if (IsCharacterOptionFlag(NewOption, ECHARACTER_OPTION.OPTION_MOVE) != IsCharacterOptionFlag(ECHARACTER_OPTION.OPTION_MOVE))
		{
			return ECHARACTER_OPTION.OPTION_MOVE;
		}
		else if (IsCharacterOptionFlag(NewOption, ECHARACTER_OPTION.OPTION_PARTY) != IsCharacterOptionFlag(ECHARACTER_OPTION.OPTION_PARTY))
		{
			return ECHARACTER_OPTION.OPTION_PARTY;
		}
		else if (IsCharacterOptionFlag(NewOption, ECHARACTER_OPTION.OPTION_FORCE_ATTACK) != IsCharacterOptionFlag(ECHARACTER_OPTION.OPTION_FORCE_ATTACK))
		{
			return ECHARACTER_OPTION.OPTION_FORCE_ATTACK;
		}
		else if (IsCharacterOptionFlag(NewOption, ECHARACTER_OPTION.OPTION_VENDOR) != IsCharacterOptionFlag(ECHARACTER_OPTION.OPTION_VENDOR))
		{
			return ECHARACTER_OPTION.OPTION_VENDOR;
		}
		return ECHARACTER_OPTION.OPTION_NONE;
	}

	private bool IsCharacterOptionFlag(ECHARACTER_OPTION Option, ECHARACTER_OPTION flag)
	{
		if ((Option & flag) != ECHARACTER_OPTION.OPTION_NONE)
		{
			return true;
		}

		return false;
	}

	public bool IsCharacterOptionFlag(ECHARACTER_OPTION flag)
	{
		if ((ChaOption & flag) != ECHARACTER_OPTION.OPTION_NONE)
		{
			return true;
		}

		return false;
	}

	public void SetState(EOBJECT_STATE State)
	{
		// Only ST_DIE sets anything, and no state here clears IsDie.
		switch (State)
		{
			case EOBJECT_STATE.ST_DIE:
				{
					IsDie = true;
				}
				break;
			default:
				{
				}
				break;
		}
	}

	public bool IsPvpState(EOBJECT_PVPSTATE State)
	{
		// True when any bit of State is set, so a mask with several bits matches when just one of
		// them is set.
		return (PVPState & State) != 0 ? true : false;
	}

	public bool IsStun
	{
		// Stunned only when move, attack and item use are all blocked at once.
		get
		{
			if (IsAttackStop == true && IsMoveStop == true && IsItemStop == true)
			{
				return true;
			}
			
			return false;
		}
	}

    /// <summary>
    /// 액션타입 4일때 state를 벗어나면 다시 취소 가능하게함.
    /// </summary>
    public bool CanCancel = true;

    /// <summary>
    /// 사망상태
    /// </summary>
    public bool m_bDead = false;
    /// <summary>
    /// 스킬들을 쓸수 있는지
    /// </summary>
    public bool IsSkillEnable = true;

    /// <summary>
    /// 이동요청 성공여부
    /// </summary>
    public bool IsRequestMove = false;
    /// <summary>
    /// 패시브 타입 스킬 사용중인지 아닌지
    /// </summary>
    public bool Passive = false;



    /// <summary>
    /// 스킬 사용후 멈추기까지 시간
    /// </summary>
    public uint PauseMsec = 0;

    /// <summary> 
    /// 마지막 스킬 캔슬 시간
    /// </summary>
    public uint LastSkillCancelTick = 0;
    /// <summary> 
    /// 마지막 사용 일반 공격 버튼 타입
    /// </summary>
    public int LastAttackButtomIdx = 0;
    /// <summary> 
    /// 착지 상태 인지 아닌지
    /// </summary>
    public bool LandState = false;
    public bool LegGravity = false;
    public ulong IdleTime = 0;

    /// <summary>
    /// Stun상태 설정 (isStun - 바쁨(리스트중 사용 가능한 스킬이 없다. 스킬 사용을 요청함.), isStunTimer - 스턴에 걸려 있다.)
    /// </summary>
    public bool isStun = false;
    public bool isStunTimer = false;
}
