using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	/// <summary>
	/// Followed by ITEM_INFO records, as many as EquipItemNum.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_VIEWCHARACTERINFO
	{
		public USERPACKET_HEADER Header;
		public byte bCharacter;
		public byte bWingInfo;
		public ushort EquipItemNum;
	}
}
