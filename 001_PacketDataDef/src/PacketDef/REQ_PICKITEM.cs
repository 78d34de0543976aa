using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct REQ_PICKITEM
	{
		public PACKET_HEADER Header;
		public int Clear;
		public uint Id;
		public int Add;
		public ushort Count;
		public int RemoveAt;
	}
}
