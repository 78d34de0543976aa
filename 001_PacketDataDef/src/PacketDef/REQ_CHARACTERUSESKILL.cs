using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct REQ_CHARACTERUSESKILL
	{
		public PACKET_HEADER Header;
		public int SkillId;
		public int PosX;
		public int PosY;
		public int CellIdx;
		public ushort TargetNum;
	}
}
