using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	/// <summary>
	/// Followed by TARGET_INFO records, as many as TargetNum.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct REQ_CHARACTERUSESKILL
	{
		public PACKET_HEADER Header;
		public ushort SkillId;
		public float PosX;
		public float PosY;
		public int CellIdx;
		public ushort TargetNum;
	}
}
