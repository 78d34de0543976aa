/*
 * A row per Id listing Race, Class and SkillListId, then seven uint part ids: body, hair, hand,
 * foot, foot dummy, weapon and effect.
 */
using System;
using System.Runtime.InteropServices;
[Serializable][StructLayout(LayoutKind.Sequential, Pack=4)] 
public struct  STransformExDEF
{
	public ushort	Id;
	public ushort	Race;
	public ushort	Class;
	public ushort	SkillListId;
	public uint	BodyId;
	public uint	HairId;
	public uint	HandId;
	public uint	FootId;
	public uint	FootDummyId;
	public uint	WeaponId;
	public uint	EffectId;
}
