/*
 * A craft row per Id and Grade: ItemId, ItemSubType, ItemCount, a PriceType and a 64-bit Price at
 * offset 12.
 */
using System;
using System.Runtime.InteropServices;
[Serializable][StructLayout(LayoutKind.Sequential, Pack=4)] 
public struct  SItemCraft
{
	public ushort	Id;
	public byte	Grade;
	public ushort	ItemId;
	public ushort	ItemSubType;
	public ushort	ItemCount;
	public ushort	PriceType;
	public long	Price;
}
