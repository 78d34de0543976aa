/*
 * A country row: a byte Id, a uint AtlasId at offset 4, then an inline 250-char Unicode Name of
 * 500 bytes with 249 usable characters.
 */
using System;
using System.Runtime.InteropServices;
[Serializable][StructLayout(LayoutKind.Sequential, Pack=4, CharSet = CharSet.Unicode)] 
public struct  SCountryDef
{
	public byte	Id;
	public uint	AtlasId;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 250)]
	public string	Name;
}
