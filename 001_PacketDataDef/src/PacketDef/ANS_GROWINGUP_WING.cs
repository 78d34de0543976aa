using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_GROWINGUP_WING
	{
		public USERPACKET_HEADER Header;
		public ushort WingGrade;
		public ushort WingExp;
		public ushort ItemNum;
		public ushort PointNum;
	}
}
