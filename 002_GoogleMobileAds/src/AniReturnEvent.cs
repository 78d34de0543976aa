/// <summary>
/// Called at an animation's return point, or with Cancel when the animation is replaced first.
/// </summary>
public delegate void AniReturnEvent(uint AniID, string AniName, EAniEventType AniEventType);
