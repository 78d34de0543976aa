using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	/// <summary>
	/// Followed by ITEM_INFO records, as many as ItemNum.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_CHARACTERRESTEXP
	{
		public USERPACKET_HEADER Header;
		public uint Exp;
		public long PointBalance;
		public ushort PointType;
		public ushort ItemNum;
	}
}
