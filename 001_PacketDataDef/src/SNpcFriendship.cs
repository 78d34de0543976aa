/*
 * A row linking ListId and GiftId to an int Friendship value, 8 bytes.
 */
using System;
using System.Runtime.InteropServices;
[Serializable][StructLayout(LayoutKind.Sequential, Pack=4)] 
public struct  SNpcFriendship
{
	public ushort	ListId;
	public ushort	GiftId;
	public int	Friendship;
}
