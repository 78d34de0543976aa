/*
 * A row in a material list: a Type byte, an Id and a uint Amount.
 */
using System;
using System.Runtime.InteropServices;
[Serializable][StructLayout(LayoutKind.Sequential, Pack=4)] 
public struct  STerritoryMaterialList
{
	public ushort	MaterialListId;
	public byte	Type;
	public ushort	Id;
	public uint	Amount;
}
