/*
 * Reply of the header, a 17-character UTF-16 sender name taking 34 bytes, then a long PostIdx.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_ADDPOST
	{
		public USERPACKET_HEADER Header;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 17)]
		public string szSenderName;
		public long PostIdx;
	}
}
