/*
 * Collects item box entries before display, summing the Count of any entry whose Type, Id and
 * RefogeLev all match an earlier one. Get returns null if Insert was never called.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CMsgItemBoxDataMake
{
	List<SMsgItemBoxData>	m_Data = null;

	public CMsgItemBoxDataMake()
	{
	}
	
	public void Insert(EMSGITEMBOX_TYPE Type, ushort Id, long Count, byte RefogeLev = 0)
	{
		if( null == m_Data )
			m_Data = new List<SMsgItemBoxData>(3);

		// 같은 ID가 있을 시 Count를 더해준다
		for( int i = 0 ; i < m_Data.Count ; i++ )
		{
			if( m_Data[i].Type == Type )
			{
				if( m_Data[i].Id == Id )
				{
					if( m_Data[i].RefogeLev == RefogeLev )
					{
						// Entries are structs, so the element is copied, changed and written back;
						// changing the copy alone would leave the list as it was.
						SMsgItemBoxData Temp = m_Data[i];
						Temp.Count += Count;
						m_Data[i] = Temp;
						return;
					}
				}
			}
		}

		// 새로 넣는다
		SMsgItemBoxData _Data;
		_Data.Type = Type;
		_Data.Id = Id;
		_Data.Count = Count;
		_Data.RefogeLev = RefogeLev;
		m_Data.Add(_Data);
	}

	public List<SMsgItemBoxData> Get()
	{
		return m_Data;
	}
}
