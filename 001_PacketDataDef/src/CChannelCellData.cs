/*
 * Pairs a channel number and an optional SERVER_INFO with a selection flag; Index stays 0 whatever
 * is assigned.
 */
using System;

public class CChannelCellData : IReuseCellData
{
	public int m_ChannelNumber;
	public PacketDataDef.SERVER_INFO? ServerInfo;
	public bool m_bSelect;

	public int Index
	{
		get
		{
			return 0;
		}
		set
		{
		}
	}
}
