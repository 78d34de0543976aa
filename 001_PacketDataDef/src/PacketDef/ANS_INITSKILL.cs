using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	/// <summary>
	/// Followed by POINT_INFO records, as many as PointNum.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_INITSKILL
	{
		public USERPACKET_HEADER Header;
		public ushort CurSkillId;
		public ushort NextSkillId;
		public int QuickSlotId;
		public ushort PointNum;
	}
}
