using UnityEngine;

/// <summary>
/// Ordinal order matters: types from URL on are for in-game use only, so new pre-login types must
/// go before URL.
/// </summary>
public enum EWEB_TYPE
{
    Start,
    Notice,
    //URL 아래 타입은 인게임에서만 보여준다.
    URL,
    Patch,
    WEB_CASHSHOPINFO,
    WEB_LOGIN,
    WEB_ROULETTE,
    // CLoginWindow's notice on a return to login (its close raises the camera, the data being loaded) and its page during
    // the patch download (no back button, the bar left free); the purchase desk's and the payment FAQ's in-game notices
    PATCH_X = WEB_ROULETTE,
    GAME = WEB_CASHSHOPINFO,
    ETYPE_GAMEBUG = WEB_EMBLEMNOTICE,
    GAME_CASH = WEB_EMBLEMNOTICE,
    // CLoginWindow's name for the login notice (its close starts the data load: CWebNoticeWindow.CloseWebView)
    NONE = WEB_LOGIN,
    // The in-game notice, as CWebNoticeWindow names it; the options' web pages (notice, service centre, cafe, Facebook) open as it
    WEB_EMBLEMNOTICE = Notice,
    WEB_TYPE_NO_JOIN = Notice,
}
