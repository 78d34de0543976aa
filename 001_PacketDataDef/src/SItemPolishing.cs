/*
 * A row per Id with byte AbilityId and Type, then float Value and MaxValue from offset 4.
 */
using System;
using System.Runtime.InteropServices;
[Serializable][StructLayout(LayoutKind.Sequential, Pack=4)] 
public struct  SItemPolishing
{
	public ushort	Id;
	public byte	AbilityId;
	public byte	Type;
	public float	Value;
	public float	MaxValue;
}
