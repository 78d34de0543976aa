/*
 * A blittable row of nine fields. With Pack = 4 the offsets run 0, 2, 4, 6, 8, 12, 16, 20 and 24,
 * giving a 28-byte record.
 */
using System;
using System.Runtime.InteropServices;
[Serializable][StructLayout(LayoutKind.Sequential, Pack=4)] 
public struct  SAchieveDEF
{
	public ushort	Id;
	public ushort	Type;
	public ushort	Group;
	public ushort	ProcessId;
	public uint	Category;
	public byte	InitType;
	public uint	Value;
	public uint	NameId;
	public uint	Attrib;
}
