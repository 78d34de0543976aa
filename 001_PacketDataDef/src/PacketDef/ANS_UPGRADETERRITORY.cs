using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_UPGRADETERRITORY
	{
		public USERPACKET_HEADER Header;
		public ushort Type;
		public ushort Grade;
		public ushort PointNum;
		public ushort ItemNum;
		public ushort BootyNum;
	}
}
