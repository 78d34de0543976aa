using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_CHARACTERUSESKILL
	{
		public USERPACKET_HEADER Header;
		public ushort SkillId;
		public uint Id;
		public ushort TargetNum;
		public float PosX;
		public float PosY;
		public int CellIdx;
	}
}
