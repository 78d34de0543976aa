/*
 * A row of Class and Id ushorts with Type and Pos bytes, 6 bytes long.
 */
using System;
using System.Runtime.InteropServices;
[Serializable][StructLayout(LayoutKind.Sequential, Pack=4)] 
public struct  SCharacterDefault
{
	public ushort	Class;
	public ushort	Id;
	public byte	Type;
	public byte	Pos;
}
