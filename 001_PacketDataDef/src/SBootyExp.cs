/*
 * A row keyed by Id and a byte Lev, holding Exp, a float Rate and a Value.
 */
using System;
using System.Runtime.InteropServices;
[Serializable][StructLayout(LayoutKind.Sequential, Pack=4)] 
public struct  SBootyExp
{
	public ushort	Id;
	public byte	Lev;
	public uint	Exp;
	public float	Rate;
	public uint	Value;
}
