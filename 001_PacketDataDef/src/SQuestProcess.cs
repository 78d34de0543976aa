/*
 * A row per ProcessId: SubjectType and SubjectValue, a FieldId, an ItemId, and integer PosX and
 * PosY.
 */
using System;
using System.Runtime.InteropServices;
[Serializable][StructLayout(LayoutKind.Sequential, Pack=4)] 
public struct  SQuestProcess
{
	public ushort	ProcessId;
	public ushort	SubjectType;
	public uint	SubjectValue;
	public ushort	FieldId;
	public ushort	ItemId;
	public int	PosX;
	public int	PosY;
}
