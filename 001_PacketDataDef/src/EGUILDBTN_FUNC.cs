using UnityEngine;

/// <summary>
/// 길드 버튼 펑션종류.
/// </summary>
public enum EGUILDBTN_FUNC
{
	/// <summary>
	/// NONE is 0, so the default value is a button with no function.
	/// </summary>
	EGUILDBTN_FUNC_NONE = 0				///< 기능없음
	, EGUILDBTN_FUNC_CREATE					///< 기사단 창설
	, EGUILDBTN_FUNC_RANK					///< 기사단 명단 보기
	, EGUILDBTN_FUNC_FIND					///< 기사단 찾기
	, EGUILDBTN_FUNC_SUBSCRIPTION		///< 원정대 신청
	, EGUILDBTN_FUNC_MY_GUILDINFO		///< 원정대 제명
	, EGUILDBTN_FUNC_MANAGEMENT			///< 원정대 관리
	, EGUILDBTN_FUNC_EVENT				///< 기사단 이벤트
	, EGUILDBTN_FUNC_HISTORY				///< 기사단 기록
	, EGUILDBTN_FUNC_SKILL				///< 기사단 스킬
	, EGUILDBTN_FUNC_ACHIEVE				///< 기사단 업적
	, EGUILDBTN_FUNC_GUILDSHOP			///> 기사단 상점

	, EGUILDBTN_FUNC_MAX,
	CREATE_GUILD,
	RANKING,
	GUILD_SERACH,
	INFORMATION,
	GUILD_SKILL,
	GUILD_SHOP_REAL,
	REQUEST_LIST,
}
