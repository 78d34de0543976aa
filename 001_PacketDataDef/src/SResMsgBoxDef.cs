/// <summary>
/// Message-box kinds numbered 0 (MSG) to 8, followed by text-id constants.
/// </summary>
public enum EMsgBox
{
    MSG,
    CUSTOM,
    TEXT,
    NUMBER,
    TIME,
    CASHSHOP,
    EDIT,
    EDITCHECK,
    CHECKBOX,
}

/// <summary>
/// Text ids; ITEM_TYPE and ITEM_SUBTYPE share 120000, so they compare equal.
/// </summary>
public enum ETEXT_INTERFACE
{
    ITEM_TYPE = 120000,
    ITEM_SUBTYPE = 120000,

    NPC_MAIN_BTN = 1400,
    /// <summary>
    /// Later members count up from here: LIMIT_COUNT is 14301 and PRODUCT_TIME_OUT is 14312.
    /// </summary>
    IDS_CASH_SHOP_ITEM_AMOUNT = 14300,
    IDS_CASH_SHOP_LIMIT_COUNT,
    IDS_CASH_SHOP_LIMIT_COUNT_NO_TIME_FULL,
    IDS_CASH_SHOP_LIMIT_COUNT_TIME,
    IDS_CASH_SHOP_LIMIT_TIME,
    IDS_CASH_SHOP_LIMIT_TIME_EVENT_DAY,
    IDS_CASH_SHOP_LIMIT_TIME_EVENT_HOUR,
    IDS_CASH_SHOP_LIMIT_TIME_EVENT_MINUTE,
    IDS_CASH_SHOP_LIMIT_TIME_SET_DAY,
    IDS_CASH_SHOP_LIMIT_TIME_SET_HOUR,
    IDS_CASH_SHOP_LIMIT_TIME_SET_MINUTE,
    IDS_CASH_SHOP_LIMIT_TIME_SET_SECOND,
    IDS_CASH_SHOP_PRODUCT_TIME_OUT,
}
