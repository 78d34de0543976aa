/*
 * A row per Type giving a PointType and a 64-bit PointBalance at offset 4.
 */
using System;
using System.Runtime.InteropServices;
[Serializable][StructLayout(LayoutKind.Sequential, Pack=4)] 
public struct  SPointUse
{
	public ushort	Type;
	public ushort	PointType;
	public long	PointBalance;
}
