using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	/// <summary>
	/// Header of a request: the command only. Cmd sits first in both headers, so the parser can
	/// read any packet's command through this struct.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct PACKET_HEADER
	{
		public short Cmd;                                   // GlobalLocal.PACKET_CMD
	}

	/// <summary>
	/// Header of an answer or a server message: the command and its result (negative is an error
	/// code).
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct USERPACKET_HEADER
	{
		public short Cmd;                                   // GlobalLocal.PACKET_CMD
		public short Rtn;                                   // result
	}
}
