/*
 * An extended notice packet: the header, ushort Type, a 17-char name, int TargetObjectId, a
 * 17-char target name and ushort ObjectId. Each inline Unicode name keeps one slot for the
 * terminator.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct SYN_SYSTEMNOTICEEX
	{
		public USERPACKET_HEADER Header;
		public ushort Type;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 17)]
		public string szName;
		public int TargetObjectId;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 17)]
		public string szTargetName;
		public ushort ObjectId;
	}
}
