using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	/// <summary>
	/// Followed by CHARACTERINDUNCLEARRANKING records, as many as RankingNum.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_CHARACTERINDUNRANKINGLIST
	{
		public USERPACKET_HEADER Header;
		public ushort Page;
		public ushort PageSize;
		public uint Rank;
		public ushort RankingType;
		public ushort RankingNum;
	}
}
