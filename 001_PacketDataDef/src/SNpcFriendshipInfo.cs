/*
 * A row per Id and NpcFieldId holding five uint talk ids: salutation, listen, joke, gift talk and
 * friendship talk.
 */
using System;
using System.Runtime.InteropServices;
[Serializable][StructLayout(LayoutKind.Sequential, Pack=4)] 
public struct  SNpcFriendshipInfo
{
	public ushort	Id;
	public ushort	NpcFieldId;
	public uint	SalutationId;
	public uint	ListenId;
	public uint	JokeId;
	public uint	GiftTalkId;
	public uint	friendshipTalkId;
}
