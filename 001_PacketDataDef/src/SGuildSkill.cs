/*
 * A row per SkillId and Lev giving a PriceType and a uint Price at offset 8.
 */
using System;
using System.Runtime.InteropServices;
[Serializable][StructLayout(LayoutKind.Sequential, Pack=4)] 
public struct  SGuildSkill
{
	public ushort	SkillId;
	public ushort	Lev;
	public ushort	PriceType;
	public uint	Price;
}
