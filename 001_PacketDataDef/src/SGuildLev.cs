/*
 * A row per Lev with TotalMemberCnt, a uint Exp and SkillNum; trailing padding makes it 12 bytes.
 */
using System;
using System.Runtime.InteropServices;
[Serializable][StructLayout(LayoutKind.Sequential, Pack=4)] 
public struct  SGuildLev
{
	public ushort	Lev;
	public ushort	TotalMemberCnt;
	public uint	Exp;
	public ushort	SkillNum;
}
