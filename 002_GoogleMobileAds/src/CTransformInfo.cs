/*
 * Holds one transformation's id, definition, step and cooldown end time.
 */
using UnityEngine;

public class CTransformInfo
{
	public ushort TransformId;
	public STransformDEF? TransformDef;
	public ushort Step;
	public float EndCoolTime;
}
