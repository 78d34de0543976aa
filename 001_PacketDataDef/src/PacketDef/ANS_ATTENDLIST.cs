using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	/// <summary>
	/// Followed by ATTEND_INFO records, as many as AttendInfoNum.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_ATTENDLIST
	{
		public USERPACKET_HEADER Header;
		public ushort AttendInfoNum;
	}
}
