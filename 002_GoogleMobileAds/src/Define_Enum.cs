/// <summary>
/// Shared enums for bundling, camera, character parts, effects, network locks, quests, skills and
/// UI selection. Several use explicit values as markers rather than plain sequences. ECHAR_PARTS
/// brackets its slots with BEGIN and END sentinels, ENET_LOCK holds bit flags meant to be combined
/// in a uint mask, and EFRIEND, EPARTY and EQUEST_CHEK each carry a single constant. No member has
/// behaviour of its own.
/// </summary>
public enum EBUNDLE_TYPE
{
    pack,
    one_by_one,
    folder,
}

public enum ECAMERA_RUN_TYPE
{
    DEF,
}

public enum ECHAR_PARTS
{
    NONE = 0,
    /// <summary>
    /// SMR_BEGIN and SMR_END enclose body through hand (2 to 6), and DUMMY_BEGIN and DUMMY_END
    /// enclose the attachment dummies (11 to 18); 8 and 9 are unassigned, so a check strictly
    /// between one pair of markers selects one group only.
    /// </summary>
    SMR_BEGIN = 1,
    body = 2,
    face = 3,
    foot = 4,
    hair = 5,
    hand = 6,
    SMR_END = 7,
    DUMMY_BEGIN = 10,
    L_Weapon_Dummy = 11,
    R_Weapon_Dummy = 12,
    hair_Dummy = 13,
    L_Shoulder_Dummy = 14,
    R_Shoulder_Dummy = 15,
    Back_Dummy = 16,
    Tail_Dummy = 17,
    foot_Dummy = 18,
    DUMMY_END = 19,
}

public enum ECOLLIDER_TYPE
{
    Capsule,
    Box,
}

public enum ECRAFT_NUM
{
    ECRAFT_NUM_SLOT0,
    ECRAFT_NUM_SLOT1,
    ECRAFT_NUM_SLOT2,
    ECRAFT_NUM_SLOT3,
    /// <summary>
    /// ECRAFT_NUM_MAX equals 4, the count of slots 0 to 3, so it can size an array indexed by the
    /// slot members.
    /// </summary>
    ECRAFT_NUM_MAX,
}

public enum ECameraViewType
{
    Long = 0,
    Short = 1,
    Front = 2,
    Front_Long = 3,
    CharacterScreenShot = 4,
    UIHide = 5,
    /// <summary>
    /// MaxViewMode shares 4 with CharacterScreenShot and Max shares 5 with UIHide, so turning 4 or
    /// 5 back into a name can give either member.
    /// </summary>
    MaxViewMode = 4,
    Max = 5,
}

public enum EDYNAMIC_POOL_STATE
{
    EmptyPool,
    LoadAsset,
    Complete,
}

public enum EDYNAMIC_POOL_TYPE
{
    ModelFile,
    File,
}

public enum EEFFECT_LIFE_TYPE
{
    NONE,
    ANI_EVENT,
    LIFE_TIME_EVENT,
    FADE_IN_FADE_OUT,
    LIFE_TIME,
}

public enum EFRAME_RATE_STATE
{
    Bad_00_10,
    Bad_11_20,
    Bad_21_25,
    Good,
    VeryGood,
}

public enum EFRIEND
{
    EFRIEND_MAX = 50,
}

public enum EIGNORE_TYPE
{
    None,
    CSV,
}

public enum EINPUT_SYSTEM
{
    Joystick,
    Touch,
}

public enum EMOVE_STATE
{
    Def,
    PushPull,
    DashWait,
    Dash,
}

/// <summary>
/// Every member other than NONE and ALL is a single bit, so locks combine with | and are tested
/// with &amp;; for example ITEM | MAIL is 1025. Bits 2, 4, 8 and 32 are unassigned, and ALL sets
/// all 32 bits.
/// </summary>
public enum ENET_LOCK : uint
{
    NONE = 0u,
    ITEM = 1u,
    ITEM_PICK = 16u,
    TRANSFORM = 64u,
    INDUNGEON = 128u,
    GUILD = 256u,
    PKMODE = 512u,
    MAIL = 1024u,
    ACHIEVE = 2048u,
    WING = 4096u,
    NPC = 8192u,
    TERRITORY = 16384u,
    QUEST = 32768u,
    EXCHANGE = 65536u,
    VIEW = 131072u,
    CASH = 262144u,
    LOGIN = 524288u,
    SKILL = 1048576u,
    POINT = 2097152u,
    ALL = 0xFFFFFFFFu,
}

public enum ENPCQUEST_STATE
{
    NONE,
    ENPCQUEST_REWARDRECV,
    ENPCQUEST_QUESTRECV,
}

public enum ENightPush
{
    NONE,
    OFF,
    ON,
}

public enum EPARTY
{
    PARTY_MAX_COUNT = 4,
}

public enum EQUALITY_STATE
{
    VeryLow,
    Low,
    Normal,
    High,
    VeryHigh,
}

public enum EQUEST_CHEK
{
    EQUEST_CHEK_USEITEM_RANGE = 15,
}

public enum ESELECTBTN_ID
{
    /// <summary>
    /// NONE is -1, outside the 0 to 2 button range, so it cannot be mistaken for a button index.
    /// </summary>
    NONE = -1,
    SELECT_BTN1 = 0,
    SELECT_BTN2 = 1,
    SELECT_BTN3 = 2,
}

public enum ESHADOW_ATTACH_TYPE
{
    Base,
    FootStep,
    FootStep_LocalPosYNotZero,
    FootStep_TargetEffScaleType3,
    None,
}

public enum ESHAKE_ID
{
    Damaged,
    Critical,
    Side,
    UpDown,
    Max,
}

public enum ESKILLLEARN_STATE
{
    NOT_LEARN,
    LEARN,
    MAX_STEP,
}

public enum ESKILL_ACTION_TYPE
{
    None,
    Play,
    Bullet,
    Dash,
}

public enum ESKILL_STATE
{
    Start,
    Run,
    TargetStart,
    TargetRun,
    TargetHit,
}

public enum ESKILL_TARGET_ACT_TYPE
{
    None,
    Execute,
    Follow,
}

internal enum ESTATE
{
    Run,
    Move,
    Recv,
    Complete,
}

public enum EWINDOW_SELECT
{
    None,
    GameOptionRestore,
    AccountGPS,
}
