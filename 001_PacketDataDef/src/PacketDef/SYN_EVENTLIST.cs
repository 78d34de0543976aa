using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	/// <summary>
	/// Followed by INDUNEVENT_INFO records, as many as IndunEventInfoNum, then ARENAEVENT_INFO
	/// records, as many as ArenaEventInfoNum, then PVPEVENT_INFO records, as many as
	/// PvpEventInfoNum, then GUILDWAREVENT_INFO records, as many as GuildWarEventInfoNum, then
	/// SIEGEWAREVENT_INFO records, as many as SiegeWarEventInfoNum, then BATTLEEVENT_INFO records,
	/// as many as BattleEventInfoNum.
	/// </summary>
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
