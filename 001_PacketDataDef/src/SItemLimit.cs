/*
 * A row per Id restricting Class, Equip and a MinLev to MaxLev range, five ushorts.
 */
using System;
using System.Runtime.InteropServices;
[Serializable][StructLayout(LayoutKind.Sequential, Pack=4)] 
public struct  SItemLimit
{
	public ushort	Id;
	public ushort	Class;
	public ushort	Equip;
	public ushort	MinLev;
	public ushort	MaxLev;
}
