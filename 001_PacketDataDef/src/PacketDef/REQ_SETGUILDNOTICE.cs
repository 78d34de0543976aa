/*
 * PACKET_HEADER followed by a fixed-width Unicode notice string.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct REQ_SETGUILDNOTICE
	{
		public PACKET_HEADER Header;
		/// <summary>
		/// Always 101 UTF-16 slots, 202 bytes, on the wire; longer text is truncated to fit.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 101)]
		public string szNotice;
	}
}
