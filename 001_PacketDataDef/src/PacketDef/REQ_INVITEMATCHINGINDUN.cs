using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	/// <summary>
	/// Followed by USER_INFO records, as many as UserNum.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct REQ_INVITEMATCHINGINDUN
	{
		public PACKET_HEADER Header;
		public ushort UserNum;
	}
}
