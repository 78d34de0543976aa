using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	/// <summary>
	/// Followed by PVPINDUNSCORE_INFO records, as many as InfoNum.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct SYN_INDUNSCORE
	{
		public USERPACKET_HEADER Header;
		public ushort FieldId;
		public ushort InfoNum;
	}
}
