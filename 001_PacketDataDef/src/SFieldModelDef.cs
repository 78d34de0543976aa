/*
 * A row mapping a FieldId and an ObjectType byte to a uint ModelId at offset 4.
 */
using System;
using System.Runtime.InteropServices;
[Serializable][StructLayout(LayoutKind.Sequential, Pack=4)] 
public struct  SFieldModelDef
{
	public ushort	FieldId;
	public byte	ObjectType;
	public uint	ModelId;
}
