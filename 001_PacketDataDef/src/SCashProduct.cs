/*
 * Lays out one cash-shop product record in declared order with 4-byte packing, so its bytes line
 * up with the native record; Attrib holds ATTRIB bits.
 */
using System;
using System.Runtime.InteropServices;
[Serializable][StructLayout(LayoutKind.Sequential, Pack=4)] 
public struct  SCashProduct
{
	/// <summary>
	/// Bits of Attrib; callers test them with (Attrib & (uint)bit) != 0.
	/// </summary>
	public enum ATTRIB : uint
	{
		E_CASHPRODUCT_ATTRIB_DELETEITEM = 0x00000004,
	}
	public ushort	Id;
	public ushort	Type;
	public ushort	GroupId;
	public ushort	LimitCount;
	public ushort	DiscountImageValue;
	/// <summary>
	/// The five ushorts above take 10 bytes, so 2 bytes of padding put NameId at offset 12.
	/// </summary>
	public uint	NameId;
	public uint	AtlasId;
	public uint	IconWidth;
	public uint	IconHeight;
	public uint	InitTime;
	public long	ProductionCost;
	public uint	Attrib;
}
