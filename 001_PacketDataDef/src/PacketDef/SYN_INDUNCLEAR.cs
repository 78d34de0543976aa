using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	/// <summary>
	/// Followed by INDUNREWARD_INFO records, as many as RewardNum, then PVPINDUNTEAM_INFO records,
	/// as many as InfoNum.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct SYN_INDUNCLEAR
	{
		public USERPACKET_HEADER Header;
		public ushort FieldId;
		public byte bClear;
		public ushort Round;
		public float Timeout;
		public int ClearTime;
		public int ClearGrade;
		public uint Score;
		public byte bReward;
		public ushort RewardNum;
		public ushort InfoNum;
	}
}
