/*
 * Spins the transform every frame at per-axis degrees per second, in local or world space, scaled
 * by the speed that SetAttackSpeed sets. Play restores the starting local rotation captured in
 * Awake and re-reads the inspector speeds, so edits to those speeds take effect only at Play.
 */
using UnityEngine;

public class Eff_RotateThis : CEffectControl
{
	public float rotationSpeedX;

	public float rotationSpeedY;

	public float rotationSpeedZ = 360f;

	public bool local = true;

	private Vector3 rotationVector;

	private float speed;

	private Transform trans;

	private Vector3 defEulerAngles;

	protected override void Awake()
	{
		base.Awake();
		speed = 1f;
		trans = base.transform;
		defEulerAngles = trans.localEulerAngles;
		rotationVector.Set(rotationSpeedX, rotationSpeedY, rotationSpeedZ);
	}

	private void Update()
	{
		// smoothDeltaTime evens out frame-time spikes so the spin does not jerk.
		float num = Time.smoothDeltaTime;
		if (speed != 1f)
		{
			num *= speed;
		}
		if (local)
		{
			trans.Rotate(rotationVector * num);
		}
		else
		{
			trans.Rotate(rotationVector * num, Space.World);
		}
	}

	public override void Play()
	{
		rotationVector.Set(rotationSpeedX, rotationSpeedY, rotationSpeedZ);
		trans.localEulerAngles = defEulerAngles;
	}

	public override void SetAttackSpeed(float AttackSpeed)
	{
		speed = AttackSpeed;
	}
}
