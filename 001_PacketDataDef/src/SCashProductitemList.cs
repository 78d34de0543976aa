/*
 * A row listing one Type/Id entry and its Amount under a ProductId; 12 bytes, with the uint at
 * offset 8.
 */
using System;
using System.Runtime.InteropServices;
[Serializable][StructLayout(LayoutKind.Sequential, Pack=4)] 
public struct  SCashProductitemList
{
	public ushort	ProductId;
	public ushort	Type;
	public ushort	Id;
	public uint	Amount;
}
