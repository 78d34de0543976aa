/// <summary>
/// アニメーションイベントタイプ
/// </summary>
public enum EAniEventType
{
    None,           //!< なし
    Return,         //!< 通常アニメ
    Complete,       //!< 復帰アニメ
    Cancel          //!< 途中で止める
}

/// <summary>
/// Begin and End pairs mark two adjacent ID bands, monster 9 to 9999 and play 10000 to 19999, with
/// Play_Begin exactly Monster_End + 1 so no value falls between them.
/// </summary>
public enum EAniIDRange
{
    Monster_Begin = 9,
    Monster_End = 9999,
    Play_Begin = 10000,
    Play_End = 19999,
}

public enum EAnimationState
{
    Attack,
    AttackAnimation80_Over,
    Hit,
    Move,
    Other,
}

public enum EAnimationType
{
    Idle,
    Run,
    Die,
    Hit,
    CritcalHit,
}

public enum ECommonAnimationID
{
    None = 0,
    /// <summary>
    /// CommonAniStart is 65536 (2^16), well above Play_End, so the common IDs from here on lie
    /// outside both EAniIDRange bands; each following member counts up by one, from Idle at 65537
    /// to Select13_Choose at 65570.
    /// </summary>
    CommonAniStart = 65536,
    Idle = 65537,
    Idle1 = 65538,
    Idle2 = 65539,
    Idle3 = 65540,
    Idle4 = 65541,
    Run = 65542,
    Die = 65543,
    Die11 = 65544,
    Die12 = 65545,
    Die13 = 65546,
    Die14 = 65547,
    Hit11 = 65548,
    Hit12 = 65549,
    Hit13 = 65550,
    Hit14 = 65551,
    Idle11 = 65552,
    Idle12 = 65553,
    Idle13 = 65554,
    Idle14 = 65555,
    Run11 = 65556,
    Run12 = 65557,
    Run13 = 65558,
    Run14 = 65559,
    Run21 = 65560,
    Run22 = 65561,
    Run23 = 65562,
    Run24 = 65563,
    Stun11 = 65564,
    Select11 = 65565,
    Select12 = 65566,
    Select13 = 65567,
    Select11_Choose = 65568,
    Select12_Choose = 65569,
    Select13_Choose = 65570,
    /// <summary>
    /// Hit breaks that block with the value 1, which sits below Monster_Begin and outside the 65536
    /// range.
    /// </summary>
    Hit = 1,
}
