/*
 * A row of an Id, an InitType byte, and a uint Attrib that starts at offset 4.
 */
using System;
using System.Runtime.InteropServices;
[Serializable][StructLayout(LayoutKind.Sequential, Pack=4)] 
public struct  SAttendDef
{
	public ushort	Id;
	public byte	InitType;
	public uint	Attrib;
}
