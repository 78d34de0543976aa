/*
 * Sequential, 4-byte-packed message: USERPACKET_HEADER then an embedded SYN_ACHIEVE_INFO struct.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct SYN_ACHIEVEINFO
	{
		public USERPACKET_HEADER Header;
		public PacketDataDef.SYN_ACHIEVE_INFO AchieveInfo;
	}
}
