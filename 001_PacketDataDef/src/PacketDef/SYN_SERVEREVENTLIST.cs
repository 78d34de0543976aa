using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	/// <summary>
	/// Followed by SERVEREVENT_INFO records, as many as EventInfoNum.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct SYN_SERVEREVENTLIST
	{
		public USERPACKET_HEADER Header;
		public ushort EventInfoNum;
	}
}
