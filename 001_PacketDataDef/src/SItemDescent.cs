/*
 * A row per EnhanceId naming an ItemId and a uint Amount, 8 bytes.
 */
using System;
using System.Runtime.InteropServices;
[Serializable][StructLayout(LayoutKind.Sequential, Pack=4)] 
public struct  SItemDescent
{
	public ushort	EnhanceId;
	public ushort	ItemId;
	public uint	Amount;
}
