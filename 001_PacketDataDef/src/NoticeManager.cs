/*
 * Notice data: a timed message with type, subtype and attached data, and an item entry with its
 * definition, position and count.
 */
using UnityEngine;

/////////////////////////////////////////////////////////////////////////////////////////////////
// 공지 메시지 구조체
public struct SNoticeAlarm
{
    public uint m_Id;
    public string m_NoticeMsg;
    public ENoticeAlarmType m_Type;
    public ENoticeAlarmSubType m_SubType;
    public object m_Data;
    public float m_DeleteTime;
}

/////////////////////////////////////////////////////////////////////////////////////////////////
// 공지 아이템 구조체
public struct SNoticeItem
{
    /// <summary>
    /// Nullable, so an entry may have no item definition.
    /// </summary>
    public SItemDEF? m_Def;
    public ushort m_Pos;
    public ushort m_Count;
}
