using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	/// <summary>
	/// Followed by CHARACTER_TERRITORY records, as many as TerritoryInfoNum.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_TERRITORYLIST
	{
		public USERPACKET_HEADER Header;
		public int InitTime;
		public ushort TerritoryInfoNum;
	}
}
