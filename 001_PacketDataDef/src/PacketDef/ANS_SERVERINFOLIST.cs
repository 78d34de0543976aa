using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	/// <summary>
	/// Followed by SERVER_INFO records, as many as ServerNum.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_SERVERINFOLIST
	{
		public USERPACKET_HEADER Header;
		public ushort ServerNum;
	}
}
