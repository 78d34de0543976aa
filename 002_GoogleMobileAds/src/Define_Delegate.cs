/// <summary>
/// Callback signatures for bullet ends, skill actions and message or number boxes;
/// NumberBoxGetPrice hands its result back through the ref Price argument, not a return value.
/// </summary>
public delegate void EndCallbackBullet();

public delegate void MsgBoxCheckBoxEvent(bool bResult, bool bCheckBox);

public delegate void MsgBoxEvent(bool bResult);

public delegate void NumberBoxBootyEvent(ushort totalCount, long totalPrice);

public delegate void NumberBoxEvent(bool bResult, ushort Number, object ReturnObject);

public delegate void NumberBoxGetPrice(ushort Cnt, ref long Price);

public delegate void SkillActionCallback();
