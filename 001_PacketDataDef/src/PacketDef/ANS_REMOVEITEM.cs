using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	/// <summary>
	/// Followed by ushort values, as many as InvenPosNum.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_REMOVEITEM
	{
		public USERPACKET_HEADER Header;
		public ushort InvenPosNum;
	}
}
