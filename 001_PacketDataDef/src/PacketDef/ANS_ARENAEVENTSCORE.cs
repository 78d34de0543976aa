using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_ARENAEVENTSCORE
	{
		public USERPACKET_HEADER Header;
		public int Rank;
		public int RankRate;
		public int Score;
		public int Win;
		public int Total;
		public ushort RankInfoNum;
	}
}
