/*
 * Holds an optional CHATCHARACTER_INFO; Index reads 0 and discards assigned values.
 */
using System;

public class CBookmarkCellData : IReuseCellData
{
	public PacketDataDef.CHATCHARACTER_INFO? m_Info;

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
