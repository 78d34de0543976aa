using UnityEngine;

// @brief 튜토리얼의 상태를 처리하기위한 CLASS
public class CAdviceData
{
    public enum EADIVCE_REF_NAME
    {
        AdviceState = 0,
    }
	public enum EADVICE_NAME
	{
		// @brief	해당없음
		EADVICE_NAME_NONE						= 0,

		
		// @brief	아스트라
		EADVICE_NAME_ASTRA						= 1<<0,

		
		// @brief	날개
		EADVICE_NAME_WING						= 1<<4,
		
		// @brief	변신
		EADVICE_NAME_TRANSFORM					= 1<<6,

		// @brief	강화
		EADVICE_NAME_ENHANCED					= 1<<7,

		
		
		// @brief	강하
		EADVICE_NAME_DESCENT					= 1<<8,
		
		// @brief	새기기
		EADVICE_NAME_CRAFT						= 1<<9,


		// @brief	연마
		EADVICE_NAME_POLISHING					= 1<<10,

		// @brief	분해
		EADVICE_NAME_DECOMMPOSE					= 1<<11,
	
		// @brief	제작
		EADVICE_NAME_MAKING						= 1<<12,

		// @brief	연금
		EADVICE_NAME_ALCHEMY					= 1<<13,

		// @brief	던전
		EADVICE_NAME_DUNGEON					= 1<<14,


		// @brief	코스튬제작
		EADVICE_NAME_CRAFTCOSTUME				= 1<<15,
		// @brief	추출
		EADVICE_NAME_EXTRACT					= 1<<16,

		// @brief	재련
		EADVICE_NAME_REFORGE					= 1<<17,

		// @brief	몬스터도감
		EADVICE_NAME_MONSTER_COLLECT			= 1<<18
        
	};

	private int m_AdviceState;

	public CAdviceData()
	{
	}
	#region GET/SET
    
    /// <summary>
    /// 튜토리얼상태를 불러옴
    /// </summary>
	public void LoadData()
	{
		// Missing key reads as 0, meaning every hint is still unseen.
		m_AdviceState = PlayerPrefs.GetInt(EADIVCE_REF_NAME.AdviceState.ToString(), 0);
	}

    /// <summary>
    /// 튜토리얼상태를 저장
    /// </summary>
	public void SaveData()
	{	
		// The key is the enum member's name, so renaming AdviceState would orphan saved progress.
		PlayerPrefs.SetInt(EADIVCE_REF_NAME.AdviceState.ToString(), m_AdviceState);
	}
    
    /// <summary>
    /// 튜토리얼상태를 초기화
    /// </summary>
	public void ReSet()
    {	
		m_AdviceState = 0;

		// Clearing is persisted at once so all hints show again after restart.
		SaveData();
	}

    /// <summary>
    /// 돌입한 튜토리얼은 다음부터는 않보이도록 설정
    /// </summary>
	public void FirstLock(EADVICE_NAME eAdviceType)
	{
		if( IsFirst(eAdviceType) ) // 첫번째~!
		{
			// Each hint value is a distinct single bit, so OR-ing marks only that hint as seen and
			// keeps the others.
			m_AdviceState |= (int)eAdviceType;
			
			// Saved only when the bit was newly set, so repeated calls cause no extra writes.
			SaveData();
		}
		
	}
	    
    /// <summary>
    /// 바로 튜토리얼 진행이 가능한지 체크
    /// </summary>
	public bool IsFirst(EADVICE_NAME eAdviceType)
	{
		// A hint counts as unseen while its bit is clear; NONE is zero, so IsFirst(NONE) is always
		// true.
		return ( m_AdviceState & (int)eAdviceType ) == (int)(EADVICE_NAME.EADVICE_NAME_NONE ) ? true : false;
	}

    #endregion GET/SET
};
