using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct SYN_DROPITEMLIST
	{
		public USERPACKET_HEADER Header;
		public uint Id;
		public ushort ItemNum;
		public float PosX;
		public float PosY;
		public int LifeTime;
	}
}
