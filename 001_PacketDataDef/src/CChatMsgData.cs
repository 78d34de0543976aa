using System;
using UnityEngine;

public class CChatMsgData : IReuseCellData
{
    public int Index { get { return 0; } set { } }
    
    public SChatData    m_ChatData;
	public string		m_CellText;

	public bool			m_bSelectCell	= false;
	
	/// <summary>
	/// Long messages span several cells; these mark where a message's cells start and end.
	/// </summary>
	public bool			m_bCellStart	= false;	//셀의 시작지점을 가르킨다
	public int			m_CellEndNo		= 0;		//셀의 끝 지점을 가르킨다 
}
