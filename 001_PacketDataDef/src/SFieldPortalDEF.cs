/*
 * A row linking SourceFieldId to DestinationFieldId through NpcId, three ushorts totalling 6
 * bytes.
 */
using System;
using System.Runtime.InteropServices;
[Serializable][StructLayout(LayoutKind.Sequential, Pack=4)] 
public struct  SFieldPortalDEF
{
	public ushort	SourceFieldId;
	public ushort	DestinationFieldId;
	public ushort	NpcId;
}
