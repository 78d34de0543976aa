/*
 * Lays out a PACKET_HEADER, a 16-bit Store, then szPayload in a fixed 33-char buffer.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct REQ_CANCELPAYMENTPURCHASE
	{
		public PACKET_HEADER Header;
		public ushort Store;
		/// <summary>
		/// Only 32 characters fit before the terminator; anything longer is cut off when
		/// marshalled.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
		public string szPayload;
	}
}
