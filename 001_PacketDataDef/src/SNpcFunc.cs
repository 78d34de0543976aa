/*
 * A row per Id with FuncId, ListId and a uint Attrib at offset 8.
 */
using System;
using System.Runtime.InteropServices;
[Serializable][StructLayout(LayoutKind.Sequential, Pack=4)] 
public struct  SNpcFunc
{
	public ushort	Id;
	public ushort	FuncId;
	public ushort	ListId;
	public uint	Attrib;
}
