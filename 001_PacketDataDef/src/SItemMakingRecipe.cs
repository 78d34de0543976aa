/*
 * A recipe row per Id listing a Type, an ItemId and a uint Amount.
 */
using System;
using System.Runtime.InteropServices;
[Serializable][StructLayout(LayoutKind.Sequential, Pack=4)] 
public struct  SItemMakingRecipe
{
	public ushort	Id;
	public ushort	Type;
	public ushort	ItemId;
	public uint	Amount;
}
