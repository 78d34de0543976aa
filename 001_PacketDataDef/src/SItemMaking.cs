/*
 * A row per Id and Type linking an ItemId to a RecipeId, with a PriceType and a Price at offset
 * 12.
 */
using System;
using System.Runtime.InteropServices;
[Serializable][StructLayout(LayoutKind.Sequential, Pack=4)] 
public struct  SItemMaking
{
	public ushort	Id;
	public byte	Type;
	public ushort	ItemId;
	public ushort	RecipeId;
	public ushort	PriceType;
	public uint	Price;
}
