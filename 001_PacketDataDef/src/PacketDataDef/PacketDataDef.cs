/*
 * Declares fixed binary layouts for profile, payment, monster, mail, character, guild and team or
 * party member records, so the interop marshaler gives each field a set offset and turns each
 * string into a fixed-length character buffer. Field order is the layout: moving, adding or
 * retyping a field shifts every later offset. Pack = 4 caps alignment at four bytes, and CharSet =
 * Unicode makes each ByValTStr buffer hold UTF-16 units.
 */
using System;
using UnityEngine;
using System.Runtime.InteropServices;

namespace PacketDataDef
{
[Serializable]
[StructLayout( LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode )]
public struct USER_PROFILE
{
	/// <summary>
	/// SizeConst counts characters, including the terminating null, so szName takes 33 UTF-16 units
	/// (66 bytes) and holds at most 32 characters; Gender and Age then sit at offsets 66 and 67
	/// with no padding.
	/// </summary>
	[MarshalAs( UnmanagedType.ByValTStr, SizeConst = 33 )]
	public string					szName;	
	public byte						Gender;
	public byte						Age;
	[MarshalAs( UnmanagedType.ByValTStr, SizeConst = 51 )]
	public string					szEMail;	
};
[Serializable]
[StructLayout(LayoutKind.Sequential, Pack = 4)]
public struct PAYMENTLOG
{
	public ulong Idx;
	public ulong CharacterIdx;
	public ushort ProductId;
	public ushort Store;
	public int Price;
	public float PriceRate;
	public uint EventIdx;
	public float EventBonus;
	/// <summary>
	/// This struct sets no CharSet, so the default Ansi marshaling applies and szCode takes 65
	/// single-byte characters rather than 65 UTF-16 units.
	/// </summary>
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 65)]
	public string szCode;
	public byte State;
	public PAYMENTLOGDT RegDt;
};
[Serializable]
[StructLayout(LayoutKind.Sequential, Pack = 4)]
public struct MONSTER_INFO
{
	public uint Id;
	public ushort Race;
	public ushort Class;
	public ushort Lev;
	public byte State;
	public int CurHp;
	public int MaxHp;
	public ushort FieldId;
	public uint Restrict;
	public uint LifeTime;
	public float MoveSpeed;
	public float AttackSpeed;
	public float Size;
	public float PosX;
	public float PosY;
	public float DirX;
	public float DirY;
	public float DestPosX;
	public float DestPosY;
	public int DestCellIdx;
}
[Serializable]
[StructLayout( LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode )]
public struct POST_INFO
{
	public long Idx;
	public ushort Type;
	[MarshalAs( UnmanagedType.ByValTStr, SizeConst = 33 )]
	public string szSenderName;
	[MarshalAs( UnmanagedType.ByValTStr, SizeConst = 51 )]
	public string szTitle;
	/// <summary>
	/// szContents alone takes 502 bytes in the marshaled layout, which is 251 UTF-16 units
	/// including the terminating null.
	/// </summary>
	[MarshalAs( UnmanagedType.ByValTStr, SizeConst = 251 )]
	public string szContents;
	public byte Read;
};
[Serializable]
[StructLayout( LayoutKind.Sequential, Pack = 4,CharSet = CharSet.Unicode )]
public struct VIEWCHARACTER_INFO
{
	public ulong Idx;
	[MarshalAs( UnmanagedType.ByValTStr, SizeConst = 33 )]
	public string szName;
	[MarshalAs( UnmanagedType.ByValTStr, SizeConst = 17 )]
	public string szGuildName;
	public ushort Race;
	public ushort Class;
	public byte Gender;
	public byte Country;
	public ushort Hair;
	public ushort Face;
	public ushort Lev;
	public ushort Options;
	public uint GearScore;
};
[Serializable]
[StructLayout( LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode )]
public struct MYGUILDINFO
{
	public uint Ranking;
	/// <summary>
	/// Under Pack = 4, Idx starts at offset 4, right after Ranking; with eight-byte alignment it
	/// would start at 8 and shift every later field.
	/// </summary>
	public ulong Idx;
	[MarshalAs( UnmanagedType.ByValTStr, SizeConst = 17 )]
	public string szGuildName;
	public ushort Lev;
	public uint Exp;
	public int ContribPoint;
	[MarshalAs( UnmanagedType.ByValTStr, SizeConst = 101 )]
	public string szNotice;
	public ushort IndunId;
	public ushort MemberCnt;
}
[Serializable]
[StructLayout( LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode )]
public struct POST_LIST
{
	public long Idx;
	public ushort Type;
	[MarshalAs( UnmanagedType.ByValTStr, SizeConst = 33 )]
	public string szSenderName;
	[MarshalAs( UnmanagedType.ByValTStr, SizeConst = 51 )]
	public string szTitle;
	public byte bRead;
	public uint LiftTime;
};
[Serializable]
[StructLayout( LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode )]
public struct PVPTEAMMEMBER_INFO
{
	public ulong UserIdx;
	public ulong Idx;
	[MarshalAs( UnmanagedType.ByValTStr, SizeConst = 33 )]
	public string szName;
	public ushort Race;
	public ushort Class;
	public byte Gender;
	/// <summary>
	/// Gender ends at offset 87, so one padding byte puts Lev at 88, and GearScore is then aligned
	/// up from 90 to 92.
	/// </summary>
	public ushort Lev;
	public uint GearScore;
	public byte bConnect;
};
[Serializable]
[StructLayout( LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode )]
public struct PARTYMEMBER_INFO
{
	public ulong UserIdx;
	public ulong Idx;
	[MarshalAs( UnmanagedType.ByValTStr, SizeConst = 33 )]
	public string szName;
	public ushort Race;
	public ushort Class;
	public byte Gender;
	/// <summary>
	/// Country fills the byte that is padding in PVPTEAMMEMBER_INFO, so Lev still lands at 88 and
	/// the two layouts match from there to bConnect.
	/// </summary>
	public byte Country;
	public ushort Lev;
	public uint GearScore;
	public byte bConnect;
};
}
