/*
 * Abstract camera shake behaviour driven by a parent camera action; Create returns a CCameraRunDEF
 * for DEF and logs an error and returns null for any other type.
 */
using UnityEngine;

public abstract class CCameraRun
{
	public CCameraAction		m_ParentCameraAction;
	public ECAMERA_RUN_TYPE		m_RunType;
	public bool					m_bShake;
	
	public static CCameraRun Create(ECAMERA_RUN_TYPE eType, CCameraAction Parent)
	{
		switch (eType)
		{
		case ECAMERA_RUN_TYPE.DEF:	return new CCameraRunDEF(Parent);
		}
		Debug.LogError("Out of Range... ECAMERA_RUN_TYPE: " + eType);
		return null;
	}
	
	public abstract void ShakeCurve(int ShakeID, float fTime);
	
	public abstract void StartShakeLoop(int ShakeID);
	public abstract void StopShakeLoop();
	
	public abstract void UpdateCameraPos(Vector3 CameraPos);
}
