/*
 * A row per MonsterId with a PointType, a 64-bit PointBalance at offset 4, and an ImageId.
 */
using System;
using System.Runtime.InteropServices;
[Serializable][StructLayout(LayoutKind.Sequential, Pack=4)] 
public struct  SGuildBoss
{
	public ushort	MonsterId;
	public ushort	PointType;
	public long	PointBalance;
	public uint	ImageId;
}
