/*
 * Collects cash shop box entries into a list that is created on the first Insert; Get returns null
 * until then, and afterwards the same live list.
 */
using System.Collections.Generic;
using System;


public class CMsgCashShopBoxDataMake
{
    private List<SMsgCashShopBoxData> m_Data;

    public CMsgCashShopBoxDataMake()
    {

    }

    public void Insert(EPROPERTY_TYPE Type, ushort Id, long Count, string szAddMsg)
    {
        if (m_Data == null)
            m_Data = new List<SMsgCashShopBoxData>();

        SMsgCashShopBoxData sTemp;
        sTemp.Type = Type;
        sTemp.Id = Id;
        sTemp.Count = Count;
        sTemp.szAddMsg = szAddMsg;

        m_Data.Add(sTemp);
    }

    public List<SMsgCashShopBoxData> Get()
    {
        return m_Data;
    }

}
