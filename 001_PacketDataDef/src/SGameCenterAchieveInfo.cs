using UnityEngine;

/// <summary>
/// Plain strings with no marshalling attributes, so this struct is filled in code and not read as a
/// binary record.
/// </summary>
public struct SGameCenterAchieveInfo
{
    public string	Id                  ; //- 획득한 achievement ID
    public string	Title               ; //- 획득한 achievement Title
    public string	Description         ; //- 획득한 achievement 내용
    public ushort	iAchieveLev         ; //- 업적 단계
}
