/*
 * A material row per Id and Type: ObjectId, a uint Amount, and a signed MinAmount to MaxAmount
 * range, 20 bytes.
 */
using System;
using System.Runtime.InteropServices;
[Serializable][StructLayout(LayoutKind.Sequential, Pack=4)] 
public struct  SItemEnhanceMaterial
{
	public ushort	Id;
	public byte	Type;
	public ushort	ObjectId;
	public uint	Amount;
	public int	MinAmount;
	public int	MaxAmount;
}
