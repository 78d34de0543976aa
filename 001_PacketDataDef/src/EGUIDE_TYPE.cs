using UnityEngine;

/// <summary>
/// Values start at 1, not 0, so 0 is not a valid type.
/// </summary>
public enum EGUIDE_TYPE
{
	EGUIDE_TYPE_CLOSE_LEVEL = 1,
	EGUIDE_TYPE_NPCTALK,				///2
	EGUIDE_TYPE_ITEM_EQUIP,				///3
	EGUIDE_TYPE_ITEM_QUICKSLOT,			///4
	EGUIDE_TYPE_LEARN_SKILL,			///5
	/// <summary>
	/// No member has the value 6; the explicit 7 restarts the count for the members that follow.
	/// </summary>
	EGUIDE_TYPE_ITEM_ENHANCED = 7,		///7
	EGUIDE_TYPE_ITEM_DECOMPOSE,			///8
	EGUIDE_TYPE_WING,					///9
	EGUIDE_TYPE_TERRITORY,				///10 영지전
	EGUIDE_TYPE_DUNGEON,				///11 던전
	EGUIDE_TYPE_EVENT_DUNGEON,			///12 이벤트 던전
	EGUIDE_TYPE_ASTRA,					///13 아스트라
	EGUIDE_TYPE_ITEM_CRAFT,				///14 아이템 제조
	EGUIDE_TYPE_QUEST_NAVIGATION,		///15 네비게이션퀘스트 야매정책1
	EGUIDE_TYPE_TRANS_BUTTON,			///16 트랜스! 버튼이벤트
	EGUIDE_TYPE_LINK_BUTTON,			///17 링크 버튼이벤트
	EGUIDE_TYPE_MONSTER_COLLECT,		///18 몬스터 장부 버튼이벤트
	EGUIDE_TYPE_PET,					///19 펫 버튼이벤트
	/// <summary>
	/// Members after the explicit 7 count upward from it, which puts this one at 20.
	/// </summary>
	EGUIDE_TYPE_DESCENT,				///20 방어구 강림 버튼이벤트,
	BASIC,
	ENHANCE = EGUIDE_TYPE_ITEM_ENHANCED,		// the guide window's names for the guides above
	QUESTNAVI = EGUIDE_TYPE_QUEST_NAVIGATION,
	TRANS = EGUIDE_TYPE_TRANS_BUTTON,
	LINK = EGUIDE_TYPE_LINK_BUTTON,
	QUEST = BASIC + 5,
}
