/*
 * Animates a cut-scene camera's distance, height and rotation fields toward given targets over a
 * set delay, setting near and far clip planes at once.
 */
using UnityEngine;
using System.Collections;

public class CCutSceneCamera : MonoBehaviour
{
	//
	// Variables Area
	//
	
	public float m_Dist				= 10.0f;		// distance from target
	public float m_Height			= 10.0f;		// height from target
	public Vector3 m_CamRot			= new Vector3(45, 0, 0);
	
	private float m_DistRate;
	private float m_HeightRate;
	private float m_RotRate;
	
	private float m_ZoomDist;
	private float m_ZoomHeight;
	private Vector3 m_ZoomRot;
	
	private float m_ZoomStartDist;
	private float m_ZoomStartHeight;
	private Vector3 m_ZoomStartRot;
	
	/// <summary>
	/// The last delay passed to SetZoom, reused by ResetZoom.
	/// </summary>
	private float m_ZoomDelayTime;
	
	private bool m_bZoom = false;
	
	//
	// Function Area
	//
	
	public void SetZoom(float ZoomDelayTime, 
						float Near,		
						float Far,
						float ZoomDist, 
						float ZoomHeight, 
						Vector3 ZoomRot)
	{
		if (m_bZoom == true)
			return;
		
		m_ZoomDist = ZoomDist;
		m_ZoomHeight = ZoomHeight;
		m_ZoomRot = ZoomRot;
		m_ZoomDelayTime = ZoomDelayTime;
		
		m_ZoomStartDist = m_Dist;
		m_ZoomStartHeight = m_Height;
		m_ZoomStartRot = m_CamRot;

		// Each rate simplifies to 1 / ZoomDelayTime, so every value reaches progress 1 after
		// ZoomDelayTime seconds.
		m_DistRate = 1.0f / Mathf.Abs(m_ZoomStartDist - ZoomDist) * (Mathf.Abs(m_ZoomStartDist - ZoomDist) / ZoomDelayTime);
		m_HeightRate = 1.0f / Mathf.Abs(m_ZoomStartHeight - ZoomHeight) * (Mathf.Abs(m_ZoomStartHeight - ZoomHeight) / ZoomDelayTime);
		m_RotRate = 1.0f / Vector3.Distance(m_ZoomStartRot, ZoomRot) * (Vector3.Distance(m_ZoomStartRot, ZoomRot) / ZoomDelayTime);
		
		Camera.main.farClipPlane = Far;
		Camera.main.nearClipPlane = Near;
		
		m_bZoom = true;
		StartCoroutine("Co_ZoomUpdate");
	}
	
	/// <summary>
	/// Animates back to the index-0 preset using the previous zoom's delay; ignored while a zoom is
	/// running.
	/// </summary>
	public void ResetZoom()
	{
		if (m_bZoom == true)
			return;
		
		SCameraOption CO = Global.GameMgr.m_Option.CameraOptions[0];
		
		SetZoom(m_ZoomDelayTime, 
				CO.Near, 
				CO.Far,
				CO.FollowDist, 
				CO.FollowHeight, 
				new Vector3(CO.FollowRot, 0.0f, 0.0f));
	}
	
	/// <summary>
	/// Advances all three values one step per frame; once each counter reaches 1 it stops updating,
	/// and the loop ends when all three have stopped. No final assignment follows, so each value
	/// keeps its last interpolated step.
	/// </summary>
	IEnumerator Co_ZoomUpdate()
	{
		float DistDelta = 0.0f;
		float HeightDelta = 0.0f;
		float RotDelta = 0.0f;
		
		bool bDist = false;
		bool bHeight = false;
		bool bRot = false;
		
		while(m_bZoom == true)
		{
			DistDelta += Time.deltaTime * m_DistRate;
			HeightDelta += Time.deltaTime * m_HeightRate;
			RotDelta += Time.deltaTime * m_RotRate;
			
			if(DistDelta < 1.0f)
				m_Dist = Mathf.Lerp(m_ZoomStartDist, m_ZoomDist, DistDelta);
			else
				bDist = true;
			
			if(HeightDelta < 1.0f)
				m_Height = Mathf.Lerp(m_ZoomStartHeight, m_ZoomHeight, HeightDelta);
			else
				bHeight = true;
			
			if(RotDelta < 1.0f)
				m_CamRot = Vector3.Lerp(m_ZoomStartRot, m_ZoomRot, RotDelta);
			else
				bRot = true;
			
			if(bDist == true && bHeight == true && bRot == true)
			{
				m_bZoom = false;
			}
			
			yield return null;
		}
	}
}
