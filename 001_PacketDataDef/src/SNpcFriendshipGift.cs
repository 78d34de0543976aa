/*
 * A gift row per GiftId: Type, ItemId, Amount, and a MinFriendship to MaxFriendship range, 20
 * bytes.
 */
using System;
using System.Runtime.InteropServices;
[Serializable][StructLayout(LayoutKind.Sequential, Pack=4)] 
public struct  SNpcFriendshipGift
{
	public ushort	GiftId;
	public byte	Type;
	public ushort	ItemId;
	public uint	Amount;
	public uint	MinFriendship;
	public uint	MaxFriendship;
}
