/*
 * Throws a dropped object in an arc from a start point to a destination snapped to the navigation
 * mesh, with a pooled Shadow scaling up beneath it. Init must run before Move, since Move uses the
 * transform, points and callback it caches. Move works out the launch velocity and starts
 * Co_MoveUpdate. On landing, if a hero exists, the object waits, moves toward the hero and calls
 * the callback on contact. With no hero it calls the callback on landing.
 */
using System.Collections;
using UnityEngine;

public class CDropObject : MonoBehaviour
{
	public float m_Force;
	public float m_Delay;
	
	Vector3 m_StartPos;
	Vector3 m_DestPos;

	Vector3 m_Movement;
	float m_MovementTime;

	bool m_bMove = false;
	System.Action m_CallBack = null;

	GameObject m_ShadowPrefab;

	Transform m_Transform;

	float m_Rate = 1.5f;

	private void OnDestroy()
	{
        // The shadow is a child of this object, so it is returned to the pool and moved back under
        // the pool base, except during application quit.
        if (m_ShadowPrefab != null && !GlobalValue.IsApplicationQuit)
        {
            IGlobal.PoolMgr.Despawn(m_ShadowPrefab);
            if (m_ShadowPrefab.transform.parent != IGlobal.PoolMgr.BaseTransform)
            {
                m_ShadowPrefab.transform.parent = IGlobal.PoolMgr.BaseTransform;
            }
            m_ShadowPrefab = null;
        }
	}
	
	public void Init( Vector3 StartPos, Vector3 DestPos, System.Action CallBack)
	{
		// The collider stays off through the throw; EnableCollider turns it back on.
		GetComponent<Collider>().enabled = false;

		m_Transform = gameObject.transform;
		
		// The added Rigidbody is kinematic; all motion comes from setting the position directly.
		if(GetComponent<Rigidbody>() == null)
		{
			var rg = gameObject.AddComponent<Rigidbody>();
			rg.isKinematic = true;
			rg.freezeRotation = true;
		}
		
		m_StartPos = StartPos;
		m_DestPos = DestPos;
		Navigation.CPathFinder.SnapPointToCell(ref Global.NaviMap.m_NaviMesh, ref m_DestPos);
		// The height is forced back to the start height, so dy in Move is normally 0.
		if( m_StartPos.y != m_DestPos.y )
		{

			Debug.Log("Y StartPos != DestPos");
			m_DestPos.y = m_StartPos.y;
		}
		m_CallBack = CallBack;
		
		SetShadow(false);
	}

	/// <summary>
	/// Spawns the shadow the first time it is needed, then only toggles its active state.
	/// </summary>
	public void SetShadow(bool Active)
	{
		if(m_ShadowPrefab == null)
		{
			m_ShadowPrefab = IGlobal.PoolMgr.Spawn("Shadow");
			if(m_ShadowPrefab != null)
			{
				m_ShadowPrefab.transform.parent = m_Transform;
				m_ShadowPrefab.transform.localPosition = Vector3.zero;
				m_ShadowPrefab.transform.localEulerAngles = new Vector3(90, 0, 0);
				m_ShadowPrefab.transform.localScale = Vector3.one;
				m_ShadowPrefab.layer = gameObject.layer;
				if(m_ShadowPrefab.activeSelf != Active)
				{
					m_ShadowPrefab.SetActive(Active);
				}
			}
		}
		else
		{
			if(m_ShadowPrefab.activeSelf != Active)
			{
				m_ShadowPrefab.SetActive(Active);
			}
		}
	}




	public void EnableCollider(bool bEnable)
	{
		GetComponent<Collider>().enabled = bEnable;
	}

	public void Move(float Height)
	{
		StopCoroutine("Co_MoveUpdate");

		m_Transform.position = m_StartPos;
		m_bMove = false;
		
		// Flight time runs 1.8 times faster than real time.
		m_Rate = 1.8f;
		
		// y = 4 + Height
		// time = 0.7 ( FixTime )
		// force = 2y / (time^2)
		// Vx = (dx/time)
		// Vy^2 = 2*force*y
		
		float y = 4 + Height;
		float time = 0.7f;
		m_Force = 2 * y / (time * time);
		
		float dy = m_DestPos.y - m_StartPos.y;
		float Vy = Mathf.Sqrt(2 * m_Force * y);
		
		// Later root of a landing at height dy. For example, at Height 0: y = 4, force ≈ 16.33, Vy
		// ≈ 11.43, dy = 0, giving time = 2·Vy/force ≈ 1.4, with a peak of 4 units.
		m_MovementTime = ( 2 * Vy + Mathf.Sqrt(4 * (Vy * Vy - 2 * m_Force * dy) ) )  / ( 2 * m_Force );
		m_Movement.x = (m_DestPos.x-m_StartPos.x)/m_MovementTime;
		m_Movement.y = + Vy;
		m_Movement.z = (m_DestPos.z-m_StartPos.z)/m_MovementTime;
		
		SetShadow(true);
		StartCoroutine("Co_MoveUpdate");
	}

	IEnumerator Co_MoveUpdate()
	{
		float DeltaTime = 0f;


		while(true)
		{
			if(m_bMove == false)
			{
				DeltaTime += Time.smoothDeltaTime * m_Rate;
				if(DeltaTime < m_MovementTime)
				{
					Vector3 Pos;
					Pos.x = m_StartPos.x + m_Movement.x * DeltaTime;
					Pos.y = m_StartPos.y + m_Movement.y * DeltaTime - 0.5f * m_Force * DeltaTime * DeltaTime ;
					Pos.z = m_StartPos.z + m_Movement.z * DeltaTime;
					
					m_Transform.position = Pos;
					
					if(m_ShadowPrefab)
					{
						Pos.y = m_StartPos.y;
						m_ShadowPrefab.transform.position = Pos;
						
						// The shadow stays at ground height and grows from 0.2 to 1.0 scale as the
						// flight progresses.
						Pos.x = Pos.y = (DeltaTime / m_MovementTime) * 0.8f + 0.2f;
						Pos.z = 1.0f;
						m_ShadowPrefab.transform.localScale = Pos;
					}
				}
				else
				{
					// DeltaTime becomes the wait timer, starting at a random 0 to 20% of m_Delay,
					// so the wait lasts between 80% and 100% of m_Delay.
					DeltaTime = UnityEngine.Random.Range(0f, m_Delay *0.2f);
					
					m_Transform.position = m_DestPos;
					
					if(m_ShadowPrefab)
					{
						m_ShadowPrefab.transform.localPosition = Vector3.zero;
					}
					
					if(Global.HERO != null)
					{
						m_bMove = true;
						
						m_DestPos = this.transform.position;
						// m_Rate becomes the chase speed: the hero's move speed, at least 10,
						// times 1.8. For example, speed 5 gives 18 units per second.
						m_Rate = Mathf.Max(Global.HERO.Unit.GetMoveSpeed(),10f) * m_Rate ;
					}
					else
					{
						if(m_CallBack != null)
						{
							m_CallBack();
						}
					 	yield break;
					}
				}
			}
			else
			{
				DeltaTime += Time.deltaTime;
				if(DeltaTime > m_Delay)
				{
					if(Global.HERO != null)
					{
						SetShadow(false);

						float moveRange = m_Rate * Time.smoothDeltaTime;
						Vector3 diffPos = Global.HERO.Unit.transform.position - m_DestPos;
						var diffMag = diffPos.magnitude;

						// The step is capped per frame; once within one step, the object jumps
						// straight to the hero's position.
						if(diffMag > moveRange)
						{
							diffPos.Normalize();
							diffPos *= moveRange;
						}

						m_Transform.position = m_DestPos = m_DestPos + diffPos;

						// Contact is judged by the distance before this frame's step, against the
						// hero's radius.
						if(diffMag < Global.HERO.ObjectRadius())
						{
							if(m_CallBack != null)
							{
								m_CallBack();
							}
							yield break;
						}
					}
					else
					{
						if(m_CallBack != null)
						{
							m_CallBack();
						}
					 	yield break;
					}
				}
				
				
				
			}
		
			yield return null;
		}
	}
}
