/// <summary>
/// Called when an animation that CAniControl plays ends, or is cancelled by the next one.
/// </summary>
public delegate void AniEndEvent(uint AniID, string AniName, EAniEventType AniEventType);
