/*
 * Lays out a USERPACKET_HEADER, a 16-bit ProductId, and then szPayload in a fixed 33-char buffer.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_PAYMENTPAYLOAD
	{
		public USERPACKET_HEADER Header;
		public ushort ProductId;
		/// <summary>
		/// At most 32 characters survive marshalling; the last of the 33 slots holds the
		/// terminator.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
		public string szPayload;
	}
}
