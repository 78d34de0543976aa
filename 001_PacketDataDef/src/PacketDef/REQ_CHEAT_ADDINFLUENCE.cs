/*
 * Header, 17-char Unicode name, 16-bit InfluenceId and 32-bit TargetId; Pack 4 may insert padding
 * before TargetId to align it.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct REQ_CHEAT_ADDINFLUENCE
	{
		public PACKET_HEADER Header;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 17)]
		public string szName;
		public ushort InfluenceId;
		public uint TargetId;
	}
}
