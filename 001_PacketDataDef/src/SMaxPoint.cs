/*
 * A row per Type giving a 64-bit MaxPoint placed at offset 4.
 */
using System;
using System.Runtime.InteropServices;
[Serializable][StructLayout(LayoutKind.Sequential, Pack=4)] 
public struct  SMaxPoint
{
	public ushort	Type;
	public long	MaxPoint;
}
