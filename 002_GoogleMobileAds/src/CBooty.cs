/*
 * Holds one booty entry's id, experience, amount and level, and Init looks up its definition
 * through IGlobal.DataMgr, logging when none exists. GetExpTable reads the experience row for the
 * definition's ExpTableId at the current level, so Init has to run first.
 */
using UnityEngine;

public class CBooty  {

    ushort m_Id;
    ushort m_Exp;
    short m_Amount;
    byte m_Lev;

    SBootyDEF? m_Def;

    public ushort Id
    {
        get{ return m_Id;}
    }

    public SBootyDEF? Def
    {
        get { return m_Def; }
    }

    public void Init(ushort Id, ushort Exp,short Amount, byte Lev)
    {
        m_Id = Id;
        m_Exp = Exp;
        m_Amount = Amount;
        m_Lev = Lev;

        // Re-running Init replaces the definition as well as the counters, which UpdateBooty
        // relies on.
        m_Def = IGlobal.DataMgr.GetBootyDef(m_Id);

        if (!m_Def.HasValue)
        {
            UnityEngine.Debug.Log("Error GetBootyDef Null");
        }
    }

    public void SetLevel(byte Lev)
    {
        m_Lev = Lev;
    }

    public byte GetLevel()
    {
        return m_Lev;
    }

    public void SetAmount(short Amount)
    {
        m_Amount = Amount;
    }

    public short GetAmount()
    {
        return m_Amount;
    }

    public void SetExp(ushort Exp)
    {
        m_Exp = Exp;
    }

    public ushort GetExp()
    {
        return m_Exp;
    }

    public SBootyExp? GetExpTable()
    {
        return IGlobal.DataMgr.GetBootyExpTable(m_Def.Value.ExpTableId, m_Lev);
    }
}
