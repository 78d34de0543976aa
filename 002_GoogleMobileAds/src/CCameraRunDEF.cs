/*
 * Shakes the camera by adding X and Z offsets from the parent's shake curves, once for a fixed
 * duration or in a loop until stopped.
 */
using UnityEngine;

public class CCameraRunDEF : CCameraRun
{
	/// <summary>
	/// m_LifeTime is an absolute Time.time deadline; 0 marks a looping shake that never expires by
	/// itself.
	/// </summary>
	private bool	m_bLoop;
	private int		m_ShakeID;
	private float	m_timeCounter;
	private float	m_LifeTime;
	
	
	public CCameraRunDEF(CCameraAction Parent)
	{
		m_ParentCameraAction = Parent;
		m_RunType = ECAMERA_RUN_TYPE.DEF;
	}

	/// <summary>
	/// Starts a timed shake of fTime seconds and applies the first offset at once; ignored while a
	/// loop is running.
	/// </summary>
	public override void ShakeCurve(int ShakeID, float fTime)
	{
		if(m_bLoop == true)
			return;

		m_ShakeID = ShakeID;
		m_bShake = true;
		m_timeCounter = 0.0f;
		
		m_LifeTime = Time.time + fTime;
		
		UpdateCameraPos(m_ParentCameraAction.m_CameraTrans.position);
	}
	
	public override void StartShakeLoop(int ShakeID)
	{
		if(m_bLoop == true)
			return;
		
		m_ShakeID = ShakeID;
		m_LifeTime = 0.0f;
		
		m_bShake = true;
		m_timeCounter = 0.0f;
		
		UpdateCameraPos(m_ParentCameraAction.m_CameraTrans.position);
		
		m_bLoop = true;
	}
	
	public override void StopShakeLoop()
	{
		m_bLoop = false;
		m_bShake = false;
	}
	
	/// <summary>
	/// Adds curve offsets read at m_timeCounter to CameraPos, writes the result to the parent's
	/// camera transform and advances the counter by the frame time; Y is not changed. After the
	/// deadline, m_bShake is cleared and nothing moves.
	/// </summary>
	public override void UpdateCameraPos(Vector3 CameraPos)
	{
		if(m_LifeTime == 0.0f)
		{
			Vector3 vCameraPos = CameraPos;
			
			vCameraPos.x += m_ParentCameraAction.m_ShakesPosX[m_ShakeID].Evaluate(m_timeCounter);
			vCameraPos.z += m_ParentCameraAction.m_ShakesPosZ[m_ShakeID].Evaluate(m_timeCounter);
			
			m_ParentCameraAction.m_CameraTrans.position = vCameraPos;
			m_timeCounter += Time.deltaTime;
		}
		else if(Time.time < m_LifeTime)
		{
			Vector3 vCameraPos = CameraPos;
			
			vCameraPos.x += m_ParentCameraAction.m_ShakesPosX[m_ShakeID].Evaluate(m_timeCounter);
			vCameraPos.z += m_ParentCameraAction.m_ShakesPosZ[m_ShakeID].Evaluate(m_timeCounter);
			
			m_ParentCameraAction.m_CameraTrans.position = vCameraPos;
			m_timeCounter += Time.deltaTime;
		}
		else
		{
			m_bShake = false;
		}
	}
	
}
