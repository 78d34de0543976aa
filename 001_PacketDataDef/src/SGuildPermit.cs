/*
 * A row per Position with six bytes: AcceptJoin, Notice, Recruit, Reject, ChangePosition and
 * Skill, 8 bytes in total.
 */
using System;
using System.Runtime.InteropServices;
[Serializable][StructLayout(LayoutKind.Sequential, Pack=4)] 
public struct  SGuildPermit
{
	public ushort	Position;
	public byte	AcceptJoin;
	public byte	Notice;
	public byte	Recruit;
	public byte	Reject;
	public byte	ChangePosition;
	public byte	Skill;
}
