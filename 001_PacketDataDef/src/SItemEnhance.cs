/*
 * A row per Id and Enhance byte: AbilityId, MaterialListId, and float Prob and DropProb, 16 bytes.
 */
using System;
using System.Runtime.InteropServices;
[Serializable][StructLayout(LayoutKind.Sequential, Pack=4)] 
public struct  SItemEnhance
{
	public ushort	Id;
	public byte	Enhance;
	public ushort	AbilityId;
	public ushort	MaterialListId;
	public float	Prob;
	public float	DropProb;
}
