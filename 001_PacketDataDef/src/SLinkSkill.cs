/*
 * A row mapping an Id to a SkillId, two ushorts.
 */
using System;
using System.Runtime.InteropServices;
[Serializable][StructLayout(LayoutKind.Sequential, Pack=4)] 
public struct  SLinkSkill
{
	public ushort	Id;
	public ushort	SkillId;
}
