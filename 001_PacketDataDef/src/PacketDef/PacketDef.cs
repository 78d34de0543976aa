using System;
using System.Runtime.InteropServices;
#pragma warning disable CS0414

namespace PacketDef
{
	// 009 : [필드 Warp]
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct REQ_CHANGEUSERSITE
	{
		public PACKET_HEADER	Header;                             // 패킷 헤더
		public ushort	SId;                                // 월드 서버 번호
		/// <summary>
		/// No CharSet is set, so this marshals as 101 ANSI bytes, leaving 100 characters before the
		/// terminating null.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 101)]
		public string szUId;                               // 사용자 ID
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 101)]
		public string szPwd;                               // 사용자 패스워드
	}

	// 021 : [Guild]
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct REQ_CREATEGUILD
	{
		/// <summary>
		/// Field order is the byte order on the wire.
		/// </summary>
		public PACKET_HEADER	Header;                             // 패킷 헤더
		/// <summary>
		/// Unicode marshaling makes this 34 bytes, leaving room for 16 characters plus the
		/// terminating null.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 17)]
		public string szGuildName;                         // 요청자 길드 명
		/// <summary>
		/// This is 62 bytes, holding 30 characters plus the null.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 31)]
		public string szRecruitMsg;                        // 요청자 가입 문구
	}
}
