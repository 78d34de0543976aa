/*
 * A row per SkillId, Class and Lev giving the Money and SkillPoint amounts.
 */
using System;
using System.Runtime.InteropServices;
[Serializable][StructLayout(LayoutKind.Sequential, Pack=4)] 
public struct  SSkillLearn
{
	public ushort	SkillId;
	public ushort	Class;
	public ushort	Lev;
	public uint	Money;
	public uint	SkillPoint;
}
