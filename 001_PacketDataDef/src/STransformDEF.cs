/*
 * A row per Id and Lev giving ExId, IndunId, a uint LifeTime and two atlas ids, 20 bytes.
 */
using System;
using System.Runtime.InteropServices;
[Serializable][StructLayout(LayoutKind.Sequential, Pack=4)] 
public struct  STransformDEF
{
	public ushort	Id;
	public byte	Lev;
	public ushort	ExId;
	public ushort	IndunId;
	public uint	LifeTime;
	public uint	AtlasId1;
	public uint	AtlasId2;
}
