/*
 * PACKET_HEADER, inventory position, a fixed-width name, then Race, Hair, Gender and Country in
 * that order.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct REQ_UPDATECHARACTERSTATUS
	{
		public PACKET_HEADER Header;
		public ushort InvenPos;
		/// <summary>
		/// Always 17 UTF-16 slots, 34 bytes, on the wire; longer names are truncated.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 17)]
		public string szName;
		public ushort Race;
		public ushort Hair;
		public byte Gender;
		public byte Country;
	}
}
