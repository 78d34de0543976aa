/*
 * Pairs an unsigned 16-bit REF value with a float RefTime.
 */
using UnityEngine;

public struct EquipmentREF
{
	public ushort REF;
	public float RefTime;
}
