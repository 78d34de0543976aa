using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	/// <summary>
	/// Followed by ARENAEVENTRANK_INFO records, as many as RankInfoNum.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_ARENAEVENTRANKING
	{
		public USERPACKET_HEADER Header;
		public ushort Page;
		public ushort RankInfoNum;
	}
}
