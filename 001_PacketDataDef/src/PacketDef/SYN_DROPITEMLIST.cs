using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	/// <summary>
	/// Followed by DROPITEM_INFO records, as many as ItemNum.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct SYN_DROPITEMLIST
	{
		public USERPACKET_HEADER Header;
		public uint Id;
		public float PosX;
		public float PosY;
		public uint LifeTime;
		public ushort ItemNum;
	}
}
