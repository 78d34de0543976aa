/*
 * Flies a projectile by its Rigidbody toward a target GameObject in one of several modes, then
 * reports the end and returns to the dynamic pool or destroys itself. Callers set state with Init
 * or InitMeteo and then call Fire, which sets the first velocity and starts Co_Update.
 * FireParabola instead gives a ballistic launch under gravity and starts no coroutine. Co_Update
 * steers or tests arrival each frame and calls EndBullet, which runs the callback or, when
 * cancelled, may spawn a hit effect. It then finishes through End, either at once or after the
 * DelayDestroy pause.
 */
using System.Collections;
using UnityEngine;

public class CBullet : MonoBehaviour
{
	/// <summary>
	/// Fire handles every mode except Parabola, which only FireParabola sets and which Co_Update
	/// has no case for.
	/// </summary>
	enum ETARGET_TYPE
	{
		Missile,
		Straight,
		Parabola,
		Meteo,
		MeteoTrigger,
	}

	ETARGET_TYPE m_Type = ETARGET_TYPE.Missile;
	
	float m_Force;
	GameObject m_Target;
	float m_TargetCenterHeight;
	Vector3 m_EndPos;
	bool m_MovePosFixY;
	bool m_FollowTarget;
	bool m_longRange;
	EndCallbackBullet m_EndCallBack = null;

	Transform m_Transform;
	/// <summary>
	/// Squared distance to the aim point at the last recorded frame; Straight mode treats a growing
	/// distance as having passed the closest point. Init and InitMeteo reset it to float.MaxValue.
	/// </summary>
	float m_OldSqrMagnitude;

    [Header("Pooling")]
	bool m_DynamicPoolObject;
	Vector3 m_OriginalSize;

	uint m_TargetHitEffectId;

	/// <summary>
	/// While true, the first frame whose distance is not growing only clears this flag, so
	/// m_OldSqrMagnitude first records a distance one frame later.
	/// </summary>
	bool m_SqrMagnitudePass;

	private Rigidbody m_Rigidbody;
	private BoxCollider m_BoxCollider;

	[Header("Destroy")]
	public float                m_DelayDestroy;
	public GameObject[]     	m_DelayDisable;
	public ParticleSystem[]		m_DelayPS;

	//	Unity Life Cycle Functions
	private void Awake()
	{
		// Cached once so End and Fire know whether to despawn through the pool or Destroy.
		if(this.GetComponent<DynamicPoolObject>() != null)
		{
			m_DynamicPoolObject = true;
		}
		else
		{
			m_DynamicPoolObject = false;
		}

		// Kept so End can undo any scale change before the object goes back to the pool.
		m_OriginalSize = this.transform.localScale;

		m_Rigidbody = this.GetComponent<Rigidbody>();
		if(m_Rigidbody == null)
		{
			Debug.LogError("Rigidbody == null");
		}

		m_BoxCollider = this.GetComponent<Collider>() as BoxCollider;
		if(m_BoxCollider == null)
		{
			Debug.LogError("BoxCollider == null");
		}
	}

	/// <summary>
	/// Only the exact target object ends the bullet, and as a non-cancel, so the end callback runs;
	/// other colliders are ignored.
	/// </summary>
	private void OnTriggerEnter(Collider other)
	{
		if(other.gameObject == m_Target)
		{
			EndBullet();
		}
	}


	//	Public
	public void Init(bool Missile, bool FollowTarget, Vector3 EndPos, float TargetHeightCenter, 
		             GameObject Target, bool MovePosFixY, float Force, uint TargetHitEffectId )
	{
		if(Missile)
		{
			m_Type = ETARGET_TYPE.Missile;
		}
		else
		{
			m_Type = ETARGET_TYPE.Straight;
		}
		m_FollowTarget = FollowTarget;
		m_EndPos = EndPos;
		m_Target = Target;
		m_Force = Force;
		m_TargetCenterHeight = TargetHeightCenter;

		m_TargetHitEffectId = TargetHitEffectId;
		// The collider must be an enabled trigger for OnTriggerEnter to end the flight.
		if(m_BoxCollider != null)
		{
			m_BoxCollider.isTrigger = true;
			m_BoxCollider.enabled = true;
		}

		m_MovePosFixY = MovePosFixY;
		// Fire uses m_Transform, so Init or InitMeteo has to run before it.
		m_Transform = transform;
		m_OldSqrMagnitude = float.MaxValue;
		m_SqrMagnitudePass = true;
	}

	public void InitMeteo( bool Trigger, bool FollowTarget, Vector3 EndPos, GameObject Target, float Force)
	{
		// Only MeteoTrigger keeps the collider on; plain Meteo ends by the height test in
		// Co_Update instead.
		if(Trigger)
		{
			m_Type = ETARGET_TYPE.MeteoTrigger;
			if(m_BoxCollider != null)
			{
				m_BoxCollider.enabled = true;
			}
		}
		else
		{
			m_Type = ETARGET_TYPE.Meteo;
			if(m_BoxCollider != null)
			{
				m_BoxCollider.enabled = false;
			}
		}

		m_FollowTarget = FollowTarget;
		m_EndPos = EndPos;
		m_Target = Target;
		m_Force = Force;
		// A zero id makes a cancelled end spawn no effect.
		m_TargetHitEffectId = 0;

		m_MovePosFixY = false;
		m_Transform = transform;
		m_OldSqrMagnitude = float.MaxValue;
		m_SqrMagnitudePass = true;
	}

	public void Fire(Vector3 StartDirPos, Vector3 StartPos, EndCallbackBullet callback)
	{
		if(m_BoxCollider != null && m_BoxCollider.isTrigger == false)
		{
			m_BoxCollider.isTrigger = true;
		}
		m_EndCallBack = callback;

		Vector3 m_Direction = Vector3.zero;
		m_Transform.position = StartPos;

		switch(m_Type)
		{
		case ETARGET_TYPE.Missile:
		case ETARGET_TYPE.Straight:
		{
			// Direction is measured from StartDirPos, which may differ from the spawn point
			// StartPos.
			m_Direction = m_Target.transform.position - StartDirPos;

			float SqrMagnitude = m_Direction.sqrMagnitude;
			// A squared distance up to 4 means within 2 units. For example, a target 1.5 units
			// away gives 2.25, so the shot is short range and Straight mode never re-aims it.
			if(SqrMagnitude >= 0f && SqrMagnitude <= (4f))
			{
				m_longRange = false;
			}

			else
			{
				m_longRange = true;
			}

			// LookRotation needs a non-zero vector, so a zero direction leaves the rotation
			// unchanged.
			if(m_Direction != Vector3.zero )
				m_Transform.rotation = Quaternion.LookRotation(Vector3.Normalize(m_Direction));

			m_Rigidbody.velocity = m_Transform.forward * m_Force;
			StartCoroutine("Co_Update");
		}
		break;
		case ETARGET_TYPE.Meteo:
		case ETARGET_TYPE.MeteoTrigger:
		{
			m_Direction = Vector3.down;
			m_Transform.rotation = Quaternion.LookRotation(Vector3.Normalize(m_Direction));
			m_Rigidbody.velocity = m_Transform.forward * m_Force;
			StartCoroutine("Co_Update");
		}
		break;
		default:
		{
			// Parabola lands here: the object is despawned or destroyed at once and the callback
			// is never run.
			if(m_DynamicPoolObject == true)
			{
				if(Global.DynamicPoolMgr.BaseTransform != m_Transform.parent)
				{
					m_Transform.parent = Global.DynamicPoolMgr.BaseTransform;
				}
				if(m_Transform.localScale != m_OriginalSize)
				{
					m_Transform.localScale = m_OriginalSize;
				}
				Global.DynamicPoolMgr.Despawn(this.gameObject);
			}
			else
			{
				Destroy(this.gameObject);
			}
			Debug.LogError("Out of Range... ETARGET_TYPE: " + m_Type);
			return;
		}
		}
	}

	public void FireParabola(Vector3 StartPos, GameObject Target, float StartAngle)
	{
		if(m_BoxCollider != null && m_BoxCollider.isTrigger == false)
		{
			m_BoxCollider.isTrigger = true;
		}

		m_Transform = transform;
		m_Type = ETARGET_TYPE.Parabola;
		
		m_Target = Target;
		
		Vector3 TargetPos = m_Target.transform.position;
		// The launch keeps the bullet's current height; the height gap to the target is handled
		// below.
		StartPos.y = m_Transform.position.y;
		m_Transform.position = StartPos;
		
		// calc and setting max distance height
		Vector3 DirVec = TargetPos - StartPos;
		
		// DirVec로 방향을 구했으니 시작점 높이로 평행하게 만듦
		float height = DirVec.y;
		DirVec.y = 0;
		float target_distance = DirVec.magnitude;
		
		float Rad = StartAngle * Mathf.Deg2Rad;
		DirVec.y = target_distance * Mathf.Tan(Rad);
		// Converts the horizontal distance to the equivalent level range, to account for the target
		// not being level with the start.
		target_distance = target_distance * DirVec.y / ( DirVec.y - height );
		
		// Level range formula v = sqrt(R·g / sin 2θ). For example, at 45° with a target 10 units
		// away and level: DirVec.y = 10, range stays 10·10/(10−0) = 10, v = sqrt(10·9.81/1) ≈ 9.9.
		float velocity = Mathf.Sqrt( target_distance * Physics.gravity.magnitude / Mathf.Sin(2 * Rad) ) ;
		
		//	math calculation complte

		m_Rigidbody.useGravity = true;
		// DirVec now rises at StartAngle, so its normalized form is the launch direction; gravity
		// then bends the path.
		m_Rigidbody.velocity = velocity * DirVec.normalized;
	}

	/// <summary>
	/// Loops once per frame and has no exit of its own; DelayDestroy stops it by name.
	/// </summary>
	IEnumerator Co_Update()
	{
		while( true )
		{
			switch(m_Type)
			{
			case ETARGET_TYPE.Missile:
			{
				if(m_Target != null)
				{
					Vector3 TargetPos = m_Target.transform.position;
					
					// default NO Missile
					if(m_MovePosFixY == false)
					{
						TargetPos.y = m_TargetCenterHeight;
					}
					
					// The aim point uses the target's x and z with y set to m_TargetCenterHeight
					// unless m_MovePosFixY. Facing turns at most 20 degrees per frame and velocity
					// follows it.
					Quaternion MissileRot = Quaternion.LookRotation(TargetPos - m_Transform.position);
					
					var RotValue = Quaternion.RotateTowards(m_Transform.rotation, MissileRot, 20f);
					
					m_Rigidbody.MoveRotation(RotValue);
					m_Rigidbody.velocity = RotValue * Vector3.forward * m_Force;
				}
			}
			break;
			case ETARGET_TYPE.Straight:
			{
				if(m_Target != null)
				{
					Vector3 TargetPos;
					if(m_FollowTarget)
					{
						TargetPos = m_Target.transform.position;
						// default NO Missile
						if(m_MovePosFixY == false)
						{
							TargetPos.y = m_TargetCenterHeight;
						}
						Vector3 direction = TargetPos - m_Transform.position;

						float SqrMagnitude = direction.sqrMagnitude;

						// Re-aims only on long-range shots and while more than sqrt(3) units away;
						// closer in, the heading is kept.
						if(m_longRange == true && direction != Vector3.zero && SqrMagnitude > (3f))
						{

							m_Transform.rotation = Quaternion.LookRotation(direction);
						}
						m_Rigidbody.velocity = m_Transform.forward * m_Force;


						// The distance grew, so the closest point has passed. It ends only within
						// 2 units (sq ≤ 4) or at 20 or more (sq ≥ 400). For example, old 9 and now
						// 3.5 ends; old 9 and now 25 keeps flying without updating the old value.
						if(m_OldSqrMagnitude < SqrMagnitude)
						{
							if(SqrMagnitude <= (4f))
							{
								EndBullet();
							}

							if(SqrMagnitude >= (400f))
							{
								EndBullet();
							}
						}
						else
						{
							if(m_SqrMagnitudePass == true)
							{
								m_SqrMagnitudePass = false;
							}
							else
							{
								m_OldSqrMagnitude = SqrMagnitude;
							}
						}
					}
					else
					{
						TargetPos = m_EndPos;
						// default NO Missile
						if(m_MovePosFixY == false)
						{
							TargetPos.y = m_TargetCenterHeight;
						}
						Vector3 direction = TargetPos - m_Transform.position;

						float SqrMagnitude = direction.sqrMagnitude;

						if(m_OldSqrMagnitude < SqrMagnitude)
						{
							// With a hit effect set, any growing distance ends the flight as a
							// cancel, playing the effect at the bullet's own position.
							if(m_TargetHitEffectId != 0)
							{
								EndBullet(true);
							}
							else
							{
								if(SqrMagnitude <= (4f))
								{
									EndBullet(true);
								}

								if(SqrMagnitude >= (400f))
								{
									EndBullet(true);
								}
							}
						}
						else
						{
							if(m_SqrMagnitudePass == true)
							{
								m_SqrMagnitudePass = false;
							}
							else
							{
								m_OldSqrMagnitude = SqrMagnitude;
							}
						}
					}
				}
			}
			break;
			case ETARGET_TYPE.Meteo:
			{
				if(m_Target != null)
				{
					Vector3 TargetPos;
					
					if(m_FollowTarget)
					{
						TargetPos = m_Target.transform.position;
					}
					else
					{
						TargetPos = m_EndPos;
					}
					Vector3 direction = TargetPos - m_Transform.position;
					
					float SqrMagnitude = direction.sqrMagnitude;

					// Meteo ends once it is at or below the aim point's height; the tracked
					// distance does not decide the end.
					if(m_Transform.position.y <= TargetPos.y)
					{
						EndBullet();
					}
					else
					{
						if(m_SqrMagnitudePass == true)
						{
							m_SqrMagnitudePass = false;
						}
						else
						{
							m_OldSqrMagnitude = SqrMagnitude;
						}
					}
				}
			}
			break;
			case ETARGET_TYPE.MeteoTrigger:
			{
				if(m_Target != null)
				{
					Vector3 TargetPos;
					
					if(m_FollowTarget)
					{
						TargetPos = m_Target.transform.position;
					}
					else
					{
						TargetPos = m_EndPos;
					}
					// Homes like Missile, but toward the full target position without the
					// centre-height override, and ends only on trigger contact.
					Quaternion MissileRot = Quaternion.LookRotation(TargetPos - m_Transform.position);
					
					var RotValue = Quaternion.RotateTowards(m_Transform.rotation, MissileRot, 20f);
					
					m_Rigidbody.MoveRotation(RotValue);
					m_Rigidbody.velocity = RotValue * Vector3.forward * m_Force;
				}
			}
			break;
			}
			
			if(m_FollowTarget && m_Target != null)
			{
				// A followed target that was deactivated cancels the shot.
				if(!m_Target.activeSelf)
				{
					EndBullet(true);
				}
			}

			// Unity's overloaded null check also catches a destroyed target; the shot is cancelled
			// only while a callback is still pending.
			if(m_EndCallBack != null && m_Target == null)
			{
				Debug.LogWarning("---------------------------m_Target == null----------------------------");
				EndBullet(true);
			}

			yield return (object)0;
		}
	}

	/// <summary>
	/// A cancel skips the callback and may spawn the hit effect; the effect is only considered
	/// while a callback is pending. Clearing the callback keeps a second call from running it
	/// again.
	/// </summary>
	private void EndBullet(bool cancel = false)
	{
		if(m_EndCallBack != null)
		{
			if(cancel == true)
			{
				// Both 0 and uint.MaxValue mean no effect.
				if(m_TargetHitEffectId != 0 && m_TargetHitEffectId != uint.MaxValue)
				{
					var EffectPos = m_Transform.position;
					if(m_FollowTarget && m_Target != null)
					{
						EffectPos = m_Target.transform.position;
						EffectPos.y = m_TargetCenterHeight;
					}
					Global.EffectMgr.CreateEffect(m_TargetHitEffectId, EffectPos, (CEffect eff)=> 
					{
						if(eff == null) return;

						eff.Play();
					});
				}
			}
			else
			{
				m_EndCallBack();
			}

			m_EndCallBack = null;
		}
		// A non-zero m_DelayDestroy gives trailing visuals time to finish before End.
		if( 0 != m_DelayDestroy )
		{
			StartCoroutine("DelayDestroy");
		}
		else
		{
			End();
		}
	}

	/// <summary>
	/// Pooled objects are stopped, reparented to the pool base, given back their original scale and
	/// released from the target before Despawn.
	/// </summary>
	public void End()
	{
		if(m_DynamicPoolObject == true)
		{
			if(m_Rigidbody != null)
			{
				m_Rigidbody.velocity = Vector3.zero;
			}
			if(m_Transform != null)
			{
				if(Global.DynamicPoolMgr.BaseTransform != m_Transform.parent)
				{
					m_Transform.parent = Global.DynamicPoolMgr.BaseTransform;
				}
				if(m_Transform.localScale != m_OriginalSize)
				{
					m_Transform.localScale = m_OriginalSize;
				}
			}
			if(m_Target != null)
			{
				m_Target = null;
			}
			Global.DynamicPoolMgr.Despawn(this.gameObject);
		}
		else
		{
			Destroy(this.gameObject);
		}
	}

	/// <summary>
	/// Hides m_DelayDisable objects and stops particle looping so live particles play out, then
	/// halts movement and collision. After the delay it ends, then restores those objects and
	/// looping so a pooled copy comes back as it was.
	/// </summary>
	IEnumerator DelayDestroy()
	{
		for (int i = 0; i < m_DelayDisable.Length; ++i)
		{
			m_DelayDisable[i].SetActive(false);
		}
		
		for ( int i = 0; i < m_DelayPS.Length; ++i )
		{
			var main = m_DelayPS[i].main;
			main.loop = false;
		}
		
		StopCoroutine("Co_Update");
		if (m_BoxCollider != null)
		{
			m_BoxCollider.enabled = false;
		}
		if (m_Rigidbody != null)
		{
			m_Rigidbody.velocity = Vector3.zero;
		}
		yield return (object)new WaitForSeconds(m_DelayDestroy);
		
		End();
		
		for (int i = 0; i < m_DelayDisable.Length; ++i)
		{
			m_DelayDisable[i].SetActive(true);
		}
		for (int i = 0; i < m_DelayPS.Length; ++i)
		{
			var psm = m_DelayPS[i].main;
			psm.loop = true;
		}
	}
}
