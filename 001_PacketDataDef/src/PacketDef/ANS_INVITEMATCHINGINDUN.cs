/*
 * Lays out a USERPACKET_HEADER, a user index, a 16-bit field id, a float Timeout, and then a
 * character name in a fixed 17-char buffer.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_INVITEMATCHINGINDUN
	{
		public USERPACKET_HEADER Header;
		public ulong UserIdx;
		public ushort FieldId;
		public float Timeout;
		/// <summary>
		/// The buffer takes 34 bytes inline (17 UTF-16 chars), with room for 16 characters plus the
		/// terminator.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 17)]
		public string szCharacterName;
	}
}
