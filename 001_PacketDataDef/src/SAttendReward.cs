/*
 * A row keyed by Id and Attend giving a reward item and Amount, plus TicketGrade and a float
 * TicketBonus at offset 16.
 */
using System;
using System.Runtime.InteropServices;
[Serializable][StructLayout(LayoutKind.Sequential, Pack=4)] 
public struct  SAttendReward
{
	public ushort	Id;
	public ushort	Attend;
	public ushort	Type;
	public ushort	ItemId;
	public uint	Amount;
	public byte	TicketGrade;
	public float	TicketBonus;
}
