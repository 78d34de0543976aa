using UnityEngine;

/// <summary>
/// 메인 하단에 있는 버튼 페이지
/// </summary>
public enum EBOTTOM_PAGE
{
    /// <summary>
    /// START and END are sentinels; the real pages lie strictly between them, so loops should use
    /// START+1 up to END.
    /// </summary>
    EBOTTOM_PAGE_START,

    EBOTTOM_PAGE_0,             //인벤토리
    EBOTTOM_PAGE_1,             //캐릭터 정보
    EBOTTOM_PAGE_2,             //스킬 습득
    EBOTTOM_PAGE_3,             //장비 별호
    EBOTTOM_PAGE_4,             //커뮤니티
    /// <summary>
    /// Adding a page before END keeps any loop up to END correct.
    /// </summary>
    EBOTTOM_PAGE_END,
}

/// <summary>
/// 메인 하단 버튼 착용 상태
/// </summary>
public enum EEQUIP_STATE
{
    /// <summary>
    /// Zero is NON, so the default state is unequipped.
    /// </summary>
    EEQUIP_STATE_NON,
    EEQUIP_STATE_1,
};

/// <summary>
/// The combined members pair a scale animation with a fade-in.
/// </summary>
public enum EWINOW_ACTIVE_ANIMATION_TYPE
{
    None,
    ScaleHV,
    ScaleHorizontal,
    ScaleVertical,
    FadeIn,
    FadeOut,
    ScaleHV_FadeIn,
    ScaleHorizontal_FadeIn,
    ScaleVertical_FadeIn,
    EWAT_HORIZENTAL,
    EWAT_HORIZENTAL_DELUTE,
    EWAT_VERTICAL,
    EWAT_HORIZENTAL_FADEIN,
    EWAT_DELUTE_FADEIN,
    EWAT_VERTICAL_FADEIN,
}

// 타이머 UI 타입 갯수
public enum ETIMERWIN_TYPE
{
    Normal,
    Top,
    TIMEOUT,
    TYPE_BIGTIMER,
    TYPE_SIMPLE,
    TYPE_TIMER = TYPE_BIGTIMER,
}

/// <summary>
/// MAX equals the number of tabs (8) and can size arrays; new tabs must go before it.
/// </summary>
public enum EWAREHOUSE_TAB
{
    ETAB_0,
    ETAB_1,
    ETAB_2,
    ETAB_3,
    ETAB_4,
    ETAB_5,
    ETAB_6,
    ETAB_7,
	MAX,
}

public enum ETOSPOPUP_TYPE
{
    ETOSPOPUP_TYPE_WITHDRAW,
    ETOSPOPUP_TYPE_MILEAGE,
}

public enum EUSER_TYPE
{
    /// <summary>
    /// Zero is UNKNOWN, so an unset user type is not treated as normal.
    /// </summary>
    USER_TYPE_UNKNOWN,
    USER_TYPE_NORMAL,
    /// <summary>
    /// GM and ADMIN use explicit high values, so ordinary types can be added below 99 without
    /// clashing.
    /// </summary>
    USER_TYPE_GM = 99,
    USER_TYPE_ADMIN = 100,
}

public enum EUSER_STATE
{
    USER_STATE_NORMAL,             // 정상
    USER_STATE_BLOCK,                       // 차단유저(계쩡차단) - 로그인해서 게임못하도록 신청이 들어옴.
    USER_STATE_BLOCKCHAT,                   // 채팅차단 유저 - 길드외의 채팅 차단(길드 채팅은 가능)
}

public enum EVIP_TYPE
{
    /// <summary>
    /// NONE comes after the tiers (value 4) and is not zero, so a default value means NORMAL, not
    /// "no VIP".
    /// </summary>
    NORMAL = 0,
    RARE,
    UNIQUE,
    LEGEND,
    NONE,
    GOLD_VIP = 0,
    PREMIUM_VIP = 1,
    VIP = 7,
    PLATINUM,
    DIAMOND,
    GOLD,
    SILVER,
    VT_GENERAL,
    BRONZE,
    EVT_GOLD,
    EVIP_TYPE_PERMANENT = PREMIUM_VIP,
    EVIP_TYPE_DATE = GOLD_VIP,
}

public enum ETRANSFORMBOX_RESULTTYPE
{
    /// <summary>
    /// Numbering starts at 1; zero matches no result type.
    /// </summary>
    ETRANSFORMBOX_RESULTTYPE_ITEM = 1,
    ETRANSFORMBOX_RESULTTYPE_POINT = 2,
    ETRANSFORMBOX_RESULTTYPE_TRANSFORM = 3,
}

/// <summary>
/// 변신창 스킬 타입
/// </summary>
public enum ETRANSFORM_SKILLTYPE
{
    ETRANSFORM_SKILLTYPE_ACTIVE,          //액티브
    ETRANSFORM_SKILLTYPE_PASSIVE,         //패시브
    ETRANSFORM_SKILLTYPE_INVOKE,        //소환
}

/// <summary>
/// 1:1문의， 구매문의， 환불문의
/// </summary>
public enum EWEB_INQUIRY_TYPE
{
    /// <summary>
    /// Starts at 1, so BUY is 2 and WITHDRAW is 3.
    /// </summary>
    EWEB_INQUIRY_TYPE_CUSTOMER = 1,
    EWEB_INQUIRY_TYPE_BUY,
    EWEB_INQUIRY_TYPE_WITHDRAW,
}
