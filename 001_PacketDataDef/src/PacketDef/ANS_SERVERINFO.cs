using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	/// <summary>
	/// Followed by SERVERGROUP_INFO records, as many as ServerNum, then USER_CHARACTERINFO records,
	/// as many as CharacterNum.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_SERVERINFO
	{
		public USERPACKET_HEADER Header;
		public byte bInsert;
		public int KeyId;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 513)]
		public string szKey;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 37)]
		public string szToken;
		public ushort ServerNum;
		public ushort CharacterNum;
	}
}
