using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	/// <summary>
	/// Followed by INDUNEVENTRANK_INFO records, as many as RankInfoNum.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_INDUNEVENTRANKING
	{
		public USERPACKET_HEADER Header;
		public uint Rank;
		public uint Score;
		public ushort IndunId;
		public ushort RankInfoNum;
	}
}
