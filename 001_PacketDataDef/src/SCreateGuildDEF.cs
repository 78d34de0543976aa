/*
 * A row per Lev giving LimitLev, a PointType and a 64-bit PointBalance at offset 8.
 */
using System;
using System.Runtime.InteropServices;
[Serializable][StructLayout(LayoutKind.Sequential, Pack=4)] 
public struct  SCreateGuildDEF
{
	public ushort	Lev;
	public ushort	LimitLev;
	public ushort	PointType;
	public long	PointBalance;
}
