using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	/// <summary>
	/// Followed by INDUN_INFO records, as many as IndunInfoNum.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_INDUNLIST
	{
		public USERPACKET_HEADER Header;
		public int LeftInitTime;
		public ushort IndunInfoNum;
	}
}
