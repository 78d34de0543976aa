using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	/// <summary>
	/// Followed by TARGET_INFO records, as many as TargetNum.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_CHARACTERUSESKILL
	{
		public USERPACKET_HEADER Header;
		public ushort SkillId;
		public uint Id;
		public float PosX;
		public float PosY;
		public int CellIdx;
		public ushort TargetNum;
	}
}
