using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct SYN_EVENTLIST
	{
		public USERPACKET_HEADER Header;
		public ushort IndunEventInfoNum;
		public ushort ArenaEventInfoNum;
		public ushort PvpEventInfoNum;
		public ushort GuildWarEventInfoNum;
		public ushort SiegeWarEventInfoNum;
		public ushort BattleEventInfoNum;
	}
}
