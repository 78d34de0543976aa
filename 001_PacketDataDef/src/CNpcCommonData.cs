/*
 * Carries an NPC id, communication and talk types, optional gift data and a script id; Index
 * always reads 0 and ignores assignment.
 */
using System;
using UnityEngine;

public class CNpcCommonData : IReuseCellData
{
    public int Index { get { return 0; } set { } }
    public uint m_NpcId;
    public ENPCCOMM_TYPE m_CommType;
    public ENPC_COMM_TALKTYPE m_TalkType;
    
    public System.Nullable<SNpcFriendshipGift> m_GiftData = null;
    public UInt16 m_NpcScriptId;
}
