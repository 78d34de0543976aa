using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct REQ_UPDATECHARACTERSTATUS
	{
		public PACKET_HEADER Header;
		public int InvenPos;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 17)]
		public string szName;
		public int Race;
		public int Hair;
		public int Gender;
		public int Country;
	}
}
