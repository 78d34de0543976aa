/*
 * A row linking a BoxId to a GroupId with a Type byte, 6 bytes.
 */
using System;
using System.Runtime.InteropServices;
[Serializable][StructLayout(LayoutKind.Sequential, Pack=4)] 
public struct  SItemBox
{
	public ushort	BoxId;
	public ushort	GroupId;
	public byte	Type;
}
