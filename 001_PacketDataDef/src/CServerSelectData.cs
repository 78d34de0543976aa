/*
 * Pairs an optional server group record with optional character info and a last-selected flag;
 * Index is fixed at 0 and ignores assignment.
 */
using System;
using UnityEngine;

public class CServerSelectData : IReuseCellData
{
    public int Index { get { return 0; } set { } }
    public System.Nullable<PacketDataDef.SERVERGROUP_INFO> ServerGroupList = null;
    public System.Nullable<PacketDataDef.USER_CHARACTERINFO> CharacterInfo = null;
    public bool m_bLastSelectServer = false;
}
