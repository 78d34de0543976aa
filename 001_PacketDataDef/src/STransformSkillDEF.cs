/*
 * A row per Id and Type byte linking a GroupId to a SkillId, 8 bytes.
 */
using System;
using System.Runtime.InteropServices;
[Serializable][StructLayout(LayoutKind.Sequential, Pack=4)] 
public struct  STransformSkillDEF
{
	public ushort	Id;
	public byte	Type;
	public ushort	GroupId;
	public ushort	SkillId;
}
