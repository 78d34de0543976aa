/*
 * A row per ContribType giving a PointType and a 64-bit PointBalance; Pack = 4 puts the long at
 * offset 4.
 */
using System;
using System.Runtime.InteropServices;
[Serializable][StructLayout(LayoutKind.Sequential, Pack=4)] 
public struct  SGuildContrib
{
	public ushort	ContribType;
	public ushort	PointType;
	public long	PointBalance;
}
