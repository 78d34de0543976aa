using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct SYN_INDUNCLEAR
	{
		public USERPACKET_HEADER Header;
		public ushort RewardNum;
		public ushort FieldId;
		public byte bClear;
		public ushort InfoNum;
		public ushort Round;
		public float Timeout;
		public int ClearTime;
		public int ClearGrade;
		public uint Score;
		public byte bReward;
	}
}
