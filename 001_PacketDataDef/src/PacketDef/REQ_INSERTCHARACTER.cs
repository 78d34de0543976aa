using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct REQ_INSERTCHARACTER
	{
		public PACKET_HEADER Header;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 17)]
		public string szName;
		public int Race;
		public int Class;
		public int Gender;
		public int Country;
		public int Hair;
		public int Face;
	}
}
