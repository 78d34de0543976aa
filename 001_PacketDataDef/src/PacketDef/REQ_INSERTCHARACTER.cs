/*
 * Header and a 17-char inline Unicode name, then Race and Class as 16-bit fields, Gender and
 * Country as single bytes, and Hair and Face as 16-bit fields.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct REQ_INSERTCHARACTER
	{
		public PACKET_HEADER Header;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 17)]
		public string szName;
		public ushort Race;
		public ushort Class;
		public byte Gender;
		public byte Country;
		public ushort Hair;
		public ushort Face;
	}
}
