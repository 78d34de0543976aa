/*
 * Wraps one party member's info for a list cell, with Index kept in m_Idx.
 */
using System;
using UnityEngine;

public class CLeftPartyData : IReuseCellData
{
    private int m_Idx = 0;
    public int Index
    {
        get { return m_Idx; }
        set { m_Idx = value; }
    }

    public PacketDataDef.PARTYMEMBER_INFO m_PartyData;
}
