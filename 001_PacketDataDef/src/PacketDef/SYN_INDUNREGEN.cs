using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	/// <summary>
	/// Followed by INDUNREGEN_INFO records, as many as RegenNum.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct SYN_INDUNREGEN
	{
		public USERPACKET_HEADER Header;
		public ushort FieldId;
		public ushort RegenNum;
	}
}
