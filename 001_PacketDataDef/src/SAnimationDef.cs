/*
 * Animation record: id, name, end-event byte and a return-event time.
 */
using UnityEngine;

public struct SAnimationDEF
{
    public ushort   Id;
    public string   AniName;

    public byte     EndEvent;
    public float    ReturnEventTime;
}
