/*
 * A row per Enhance value holding three uints, Weapon1 to Weapon3, starting at offset 4.
 */
using System;
using System.Runtime.InteropServices;
[Serializable][StructLayout(LayoutKind.Sequential, Pack=4)] 
public struct  SItemEnhanceEffect
{
	public ushort	Enhance;
	public uint	Weapon1;
	public uint	Weapon2;
	public uint	Weapon3;
}
