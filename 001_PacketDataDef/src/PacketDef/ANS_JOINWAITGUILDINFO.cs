using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	/// <summary>
	/// Followed by GUILDLIST records, as many as JoinWaitNum.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_JOINWAITGUILDINFO
	{
		public USERPACKET_HEADER Header;
		public ushort JoinWaitNum;
	}
}
