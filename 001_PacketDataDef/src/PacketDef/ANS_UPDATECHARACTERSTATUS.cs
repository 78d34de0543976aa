/*
 * Lays out a USERPACKET_HEADER, a PacketDataDef.ITEM_INFO field, a name in a 17-char buffer, then
 * Country, Race, Hair and Gender.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_UPDATECHARACTERSTATUS
	{
		public USERPACKET_HEADER Header;
		public PacketDataDef.ITEM_INFO ItemInfo;
		/// <summary>
		/// A longer name is cut to 16 characters plus the terminator when marshalled.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 17)]
		public string szName;
		public byte Country;
		public ushort Race;
		public ushort Hair;
		public byte Gender;
	}
}
