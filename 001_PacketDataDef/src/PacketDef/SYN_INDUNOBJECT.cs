using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	/// <summary>
	/// Followed by INDUNOBJECT_INFO records, as many as ObjectNum.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct SYN_INDUNOBJECT
	{
		public USERPACKET_HEADER Header;
		public ushort FieldId;
		public ushort ObjectNum;
	}
}
