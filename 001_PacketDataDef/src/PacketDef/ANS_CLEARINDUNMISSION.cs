using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	/// <summary>
	/// Followed by INDUNREWARD_INFO records, as many as RewardNum.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_CLEARINDUNMISSION
	{
		public USERPACKET_HEADER Header;
		public ushort PointType;
		public long PointBalance;
		public ushort IndunId;
		public ushort RegenId;
		public uint Value;
		public uint Progress;
		public ushort RewardNum;
	}
}
