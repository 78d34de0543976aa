/*
 * Carries an object type and object id pair for one list cell, with Index stored in m_Idx.
 */
using System;
using UnityEngine;

public class CMapInfoData : IReuseCellData    
{
    private int m_Idx = 0;
    public int Index
    {
        get { return m_Idx; }
        set { m_Idx = value; }
    }
    public UInt16 m_ObjectType = 0;
    public UInt16 m_ObjectId = 0;
    
}
