/*
 * Pairs a guild idx with an optional GUILDMEMBER_INFO; Index round-trips through m_Idx.
 */
using System;

public class CGuildMemberCellData : IReuseCellData
{
	private int m_Idx;
	public ulong m_GuildIdx;
	public PacketDataDef.GUILDMEMBER_INFO? MemberInfo;

	public int Index
	{
		get
		{
			return this.m_Idx;
		}
		set
		{
			this.m_Idx = value;
		}
	}
}
